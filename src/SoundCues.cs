/*
 * Plays footstep and hit sounds from lists of clips that rotate, so clips take turns: the front
 * clip plays and moves to the end. Footsteps use the first idle source in an array, with a slight
 * random pitch. Hits and injured hits share one source and restart it. Disabling stops every
 * AudioSource found under the object at Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class SoundCues : MonoBehaviour
{
  // Constants
  public const string logPrefix = "<color=green>SoundCues: </color>";


  // Fields
  public UnityEngine.AudioSource[] footstepSources;
  public List<AudioClip> footstepClips;

  public UnityEngine.AudioSource hitSource;
  public List<AudioClip> hitClips;
  public List<AudioClip> injuredHitClips;

  List<AudioSource> allAudioSources;
  public enum SoundClipType { footstep, hit, injuredHit }


  // Methods
  protected virtual void Awake()
  {
    // Inactive children are included, so sources on disabled objects are stopped too.
    allAudioSources = new List<AudioSource>(GetComponentsInChildren<AudioSource>(true));

    // Each list is shuffled, so each instance starts its rotation at a different clip.
    AudioEffectsUtility.RandomizeClipList(hitClips);
    AudioEffectsUtility.RandomizeClipList(injuredHitClips);
    AudioEffectsUtility.RandomizeClipList(footstepClips);
  }

  protected virtual void OnDisable()
  {
    // Stop any sounds we might have left hanging
    if (allAudioSources != null)
    {
      for (int i = 0, count = allAudioSources.Count; i < count; i++) allAudioSources[i].Stop();
    }
  }

  public virtual void PlayFootstep()
  {
    var source = PlaySoundUsingAvaliableSource(footstepClips, footstepSources);
    // The pitch varies by up to 7.5% either way and is set right after the source starts playing;
    // a null result means nothing played.
    if (source != null) source.pitch = Random.Range(0.925f, 1.075f);
  }

  public virtual void PlayHit()
  {
    PlaySoundUsingSource(hitClips, hitSource);
  }

  public virtual void PlayInjuredHit()
  {
    PlaySoundUsingSource(injuredHitClips, hitSource);
  }

  protected virtual void PlaySoundUsingSource(AudioClip audioClip, AudioSource audioSource)
  {
    if (audioSource == null || audioClip == null) return;

    audioSource.clip = audioClip;
    audioSource.Play();
  }

  protected virtual void PlaySoundUsingSource(List<AudioClip> audioClips, AudioSource audioSource)
  {
    if (audioSource == null || audioClips == null) return;

    var clipCount = audioClips.Count;

    if (clipCount == 0)
    {
      Debug.LogWarning(logPrefix + "Could not play sound because there are no AudioClips (" + audioSource.name + ")");
      return; // Abort!
    }
    else if (clipCount == 1)
    {
      audioSource.clip = audioClips[0];
      audioSource.Play();
    }
    else if (clipCount > 1)
    {
      // With clips A, B, C, A plays and the list becomes B, C, A, so the next call plays B.
      audioSource.clip = audioClips[0];
      audioClips.RemoveAt(0);
      audioClips.Add(audioSource.clip);
      audioSource.Play();
    }
  }

  protected virtual AudioSource PlaySoundUsingAvaliableSource(List<AudioClip> audioClips, AudioSource[] audioSources)
  {
    if (audioSources == null || audioClips == null) return null;

    int sourceCount = audioSources.Length;
    int clipCount = audioClips.Count;

    // An empty clip list or no sources returns null without logging, unlike the single-source
    // overload, which warns on an empty list.
    if (clipCount == 0 || sourceCount == 0) return null;

    // Find an avaliable AudioSource
    AudioSource source = null;
    for (int i = 0; i < sourceCount; i++)
    {
      // Sources are checked in array order, so the earliest idle one is reused first; when all are
      // busy the footstep is dropped rather than cutting another off.
      if (!audioSources[i].isPlaying)
      {
        source = audioSources[i];
        break;
      }
    }
    if (source == null)
    {
      if (Debug.isDebugBuild && !Profiler.enabled) Debug.Log(logPrefix + "Could not play sound because no AudioSources were avaliable");
      return null; // Abort!
    }

    // Set the sound clip and then order it to the end 
    if (clipCount == 1)
    {
        source.clip = audioClips[0];
        source.Play();
    }
    else if (clipCount > 1)
    {
        source.clip = audioClips[0];
        audioClips.RemoveAt(0);
        audioClips.Add(source.clip);
        source.Play();
    }

    return source;
  }
}
