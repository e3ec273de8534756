/*
 * Drives background music from one surviving instance. Wave, dead-state and cutscene music are
 * switched by moving audio mixer snapshots and starting or stopping two sources, while victory and
 * defeat stings use a third source. An ambient source starts once FastPoolManager reports it is
 * initialized. Each music request stops any running transition coroutine before starting its own.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using System.Collections;

public class SwarmBackgroundMusic : MonoBehaviour
{
    public enum TransitionType
    {
        WaveToDead,
        DeadToWave,
        WaveToCutscene
    }
    private static SwarmBackgroundMusic s_Instance;
    public static SwarmBackgroundMusic Instance { get { return s_Instance; } }

    [SerializeField] AudioClip[] waveClip;
    [SerializeField] AudioClip cutsceneClip;
    [SerializeField] AudioSource waveSource;
    [SerializeField] AudioMixerSnapshot waveSilent;
    [SerializeField] AudioMixerSnapshot waveLoud;
    [SerializeField] AudioClip deadClip;
    [SerializeField] AudioSource deadSource;
    [SerializeField] AudioMixerSnapshot deadSilent;
    [SerializeField] AudioMixerSnapshot deadLoud;
    [SerializeField] AudioClip victoryClip;
    [SerializeField] AudioClip defeatClip;
    [SerializeField] AudioSource stingSource;

	[SerializeField] AudioSource ambientSource;

    [SerializeField] float waveFadeInTime = 0.3f;
    [SerializeField] float waveFadeOutTime = 0.15f;
    [SerializeField] float deadFadeInTime = 0.15f;
    [SerializeField] float deadFadeOutTime = 0.25f;
    [SerializeField] float deadDelayTime = 3.8f;


    void Awake()
    {
        // A second copy destroys its whole GameObject and returns before touching any sources, so
        // the first instance keeps playing.
        if (s_Instance == null) s_Instance = this;
        else
        {
            Destroy(gameObject);
            return;
        }

        deadSource.clip = deadClip;
        // The array needs an entry for every scene build index this runs in; scene 2 plays
        // waveClip[2], and a shorter array throws here.
        waveSource.clip = waveClip[SceneManager.GetActiveScene().buildIndex];

		StartCoroutine(PlayAmbient());
    }

    void Update()
    {
        // The music follows the volume settings, also while a slider moves; the cutscene keeps
        // its reduced share of it.
        deadSource.volume = stingSource.volume = AudioPrefs.musicVolume;
        // The check is by clip, so whenever the cutscene clip sits on the wave source it plays at
        // 0.3 of the music volume, for example 0.3 × 0.8 = 0.24.
        waveSource.volume = (waveSource.clip == cutsceneClip ? 0.3f : 1f) * AudioPrefs.musicVolume;
    }

	IEnumerator PlayAmbient() {
		while ( !FastPoolManager.Initialized ) yield return null;

		ambientSource.Play();
	}
	
    public void PlayVictoryClip()
    {
        stingSource.clip = victoryClip;
        stingSource.Play();
    }

    public void PlayDefeatClip()
    {
        stingSource.clip = defeatClip;
        stingSource.Play();
    }

    public void StopWaveMusic()
    {
        StartCoroutine(TransitionToStop(waveSilent, waveSource, waveFadeOutTime));
    }

    /// <summary>
    /// The source is stopped only after the full fade time, so it goes quiet through the snapshot
    /// rather than abruptly.
    /// </summary>
    IEnumerator TransitionToStop(AudioMixerSnapshot audioMixerSnapshot, AudioSource audioSource, float duration)
    {
        audioMixerSnapshot.TransitionTo(duration);
        yield return new WaitForSeconds(duration);
        audioSource.Stop();
    }

    public void PlayWaveMusic()
    {
        // Coroutines started by name can only be stopped by name, so the string must match the
        // method; stopping first cuts off a transition still waiting partway through.
        StopCoroutine("TransitionBackgroundMusic");
        StartCoroutine("TransitionBackgroundMusic", TransitionType.DeadToWave);
    }

    public void PlayCutsceneMusic()
    {
        StopCoroutine("TransitionBackgroundMusic");
        StartCoroutine("TransitionBackgroundMusic", TransitionType.WaveToCutscene);
    }

    public void PlayDeadMusic()
    {
        StopCoroutine("TransitionBackgroundMusic");
        StartCoroutine("TransitionBackgroundMusic", TransitionType.WaveToDead);
    }

    IEnumerator TransitionBackgroundMusic(TransitionType transitionType)
    {
    switch ( transitionType ) {
      case TransitionType.WaveToDead:
        waveSilent.TransitionTo(waveFadeOutTime);
            // The wave mix fades out in 0.15 s, but the wave source keeps running until 3.8 s have
            // passed; then the dead music fades in over 0.15 s.
            yield return new WaitForSeconds(deadDelayTime);
            waveSource.Stop();
            deadLoud.TransitionTo(deadFadeInTime);
            deadSource.Play();
        break;
      case TransitionType.DeadToWave:
        deadSilent.TransitionTo(deadFadeOutTime);
        waveLoud.TransitionTo(waveFadeInTime);
            waveSource.clip = waveClip[SceneManager.GetActiveScene().buildIndex];
            waveSource.Play();
            // Wave music starts at once; the dead source is stopped after its 0.25 s fade-out.
            yield return new WaitForSeconds(deadFadeOutTime);
        deadSource.Stop();
        break;
      case TransitionType.WaveToCutscene:
        deadSilent.TransitionTo(deadFadeOutTime);
        waveLoud.TransitionTo(waveFadeInTime);
            // The cutscene reuses the wave source at reduced volume (Update keeps it, scaled by the
            // music volume).
            waveSource.volume = 0.3f;
            waveSource.clip = cutsceneClip;
            waveSource.Play();
            yield return new WaitForSeconds(deadFadeOutTime);
        deadSource.Stop();
        break;

    default:
        break;
        }

    }
}
