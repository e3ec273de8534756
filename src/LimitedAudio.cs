/*
 * Plays one clip from a list on one of several AudioSources, with an optional per-cue cooldown and
 * random pitch, built on AudioEffectsUtility helpers. Each play method first sets every source to
 * the effects volume, then checks the cooldown, then asks the utility to choose a source and play.
 * PlayIfAvailable reports whether it succeeded, while Play returns nothing. With pitch shifting
 * on, the chosen source comes back in UsedSource and gets a random pitch. Init, run once by the
 * owning cue set, shuffles the clip list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LimitedAudio
{
    /// <summary>
    /// Shared by all instances, but it is only a scratch copy of Time.time taken before each
    /// cooldown check. Each instance keeps its own cooldown in m_LastPlayTime.
    /// </summary>
    private static float m_Time = 0;

    public List<AudioSource> audioSources { get { return m_audioSources; } }

    /// <summary>
    /// Passed as an out argument, so every pitch-shifting play call assigns it, whether or not it
    /// succeeds. Non-pitch-shifted calls leave it unchanged.
    /// </summary>
    [System.NonSerialized]
    public AudioSource UsedSource = null;

    [Tooltip("If true, this LimitedAudio will prevent the playing of another AudioClip until the specified time has passed after playing an AudioClip (even if a source is available or Play() is called)")]
    public bool usePreventionTimer = false;

    [Tooltip("Will randomly sort the AudioClip list on Start")]
    public bool randomizeOrder = false;

    public List<AudioClip> audioClips;

    [SerializeField] private List<AudioSource> m_audioSources;
    /// <summary>
    /// Time of the last accepted play. Because it starts at 0, any call with the timer on is
    /// refused while Time.time is still under preventPlayDuration.
    /// </summary>
    private float m_LastPlayTime = 0.0F;
    public float preventPlayDuration = 0.3F;

    [Tooltip("If true, will set the pitch randomly between the min and max given for the playing AudioSource")]
    public bool usePitchShifting = true;
    public float minPitch = 0.95F;
    public float maxPitch = 1.05F;


    /// <summary>
    /// Shuffles the clip list once.
    /// </summary>
    public void Init()
    {
        if (randomizeOrder)
        {
            AudioEffectsUtility.RandomizeClipList(audioClips);
        }
    }

    public bool PlayIfAvailable()
    {
        // Runs before the cooldown check, so even a refused call resets the volume of every
        // source, including sources already playing.
        SetVolume();

        // Example with preventPlayDuration 0.3 and the last play at 10.0: a call at 10.2 gives
        // 0.2, returns false and keeps the old time. A call at 10.35 gives 0.35, stores 10.35 and
        // goes on. The time is stored before a source is found, so a call that then finds no
        // source still starts a new cooldown.
        if (usePreventionTimer)
        {
            m_Time = Time.time;
            if (Mathf.Abs(m_Time - m_LastPlayTime) >= preventPlayDuration)
            {
                m_LastPlayTime = m_Time;
            }
            else
            {
                return false;
            }
        }

        if (usePitchShifting)
        {
            if (AudioEffectsUtility.PlaySoundUsingAvailableSource(audioClips, audioSources, out UsedSource))
            {
                // Random.Range on floats includes both ends, so with the defaults the pitch lies
                // from 0.95 to 1.05.
                UsedSource.pitch = Random.Range(minPitch, maxPitch);
                return true;
            }
        }
        else
        {
            // Without pitch shifting, the utility's result is returned as is and the source keeps
            // its current pitch.
            return AudioEffectsUtility.PlaySoundUsingAvailableSource(audioClips, audioSources);
        }

        return false;
    }

    public bool PlayIfAvailable(Vector3 position)
    {
        SetVolume();

        if (usePreventionTimer)
        {
            m_Time = Time.time;
            if (Mathf.Abs(m_Time - m_LastPlayTime) >= preventPlayDuration)
            {
                m_LastPlayTime = m_Time;
            }
            else
            {
                return false;
            }
        }

        if (usePitchShifting)
        {
            if (AudioEffectsUtility.PlaySoundUsingAvailableSource(audioClips, audioSources, position, out UsedSource))
            {
                UsedSource.pitch = Random.Range(minPitch, maxPitch);
                return true;
            }
        }
        else
        {
            return AudioEffectsUtility.PlaySoundUsingAvailableSource(audioClips, audioSources, position);
        }

        return false;
    }

    /// <summary>
    /// Uses the same volume and cooldown steps as PlayIfAvailable, but plays through
    /// PlaySoundUsingSource and reports no result.
    /// </summary>
    public void Play()
    {
        SetVolume();

        if (usePreventionTimer)
        {
            m_Time = Time.time;
            if (Mathf.Abs(m_Time - m_LastPlayTime) >= preventPlayDuration)
            {
                m_LastPlayTime = m_Time;
            }
            else
            {
                return;
            }
        }

        if (usePitchShifting)
        {
            if (AudioEffectsUtility.PlaySoundUsingSource(audioClips, audioSources, out UsedSource))
            {
                UsedSource.pitch = Random.Range(minPitch, maxPitch);
            }
        }
        else
        {
            AudioEffectsUtility.PlaySoundUsingSource(audioClips, audioSources);
        }
    }

    public void Play(Vector3 position)
    {
        SetVolume();

        if (usePreventionTimer)
        {
            m_Time = Time.time;
            if (Mathf.Abs(m_Time - m_LastPlayTime) >= preventPlayDuration)
            {
                m_LastPlayTime = m_Time;
            }
            else
            {
                return;
            }
        }

        if (usePitchShifting)
        {
            if (AudioEffectsUtility.PlaySoundUsingSource(audioClips, audioSources, position, out UsedSource))
            {
                UsedSource.pitch = Random.Range(minPitch, maxPitch);
            }
        }
        else
        {
            AudioEffectsUtility.PlaySoundUsingSource(audioClips, audioSources, position);
        }
    }

    /// <summary>
    /// The cue plays at the effects volume of the settings.
    /// </summary>
    private void SetVolume()
    {
        // AudioPrefs.fxVolume is read again on every play, so a settings change applies from the
        // cue's next play.
        for (int i = 0; i < audioSources.Count; ++i)
        {
            audioSources[i].volume = AudioPrefs.fxVolume;
        }
    }

    /// <summary>
    /// These act on all of this cue's sources, whichever caller or clip started them.
    /// </summary>
    public void PauseAll()
    {
        for(int i = 0; i < audioSources.Count; ++i)
        {
            audioSources[i].Pause();
        }
    }

    public void UnpauseAll()
    {
        for (int i = 0; i < audioSources.Count; ++i)
        {
            audioSources[i].UnPause();
        }
    }

    public void StopAll()
    {
        for (int i = 0; i < audioSources.Count; ++i)
        {
            audioSources[i].Stop();
        }
    }
}
