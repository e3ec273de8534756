/*
 * Plays audio clips through pools of AudioSources that callers keep in their own lists.
 * CreateSourceClones fills such a list from one template source. The PlaySoundUsingSource
 * overloads take the front source, give it a clip, start it and move it to the back, so successive
 * calls cycle round-robin through the pool. The PlaySoundUsingAvailableSource overloads instead
 * take the first source that is not playing, and play nothing while every source is busy.
 * Overloads taking a clip list rotate the clips the same way, so clips play in list order, which
 * RandomizeClipList can shuffle beforehand.
 */
using UnityEngine;
using System.Collections.Generic;

public static class AudioEffectsUtility
{
    public const string logPrefix = "AudioEffectsUtility: ";

    /// <summary>
    /// Scratch slot for the source being played, shared by every method. Each method sets it back
    /// to null when done, so the static field holds no pooled source between calls.
    /// </summary>
    private static AudioSource m_TempSource = null;
    /// <summary>
    /// Scratch index from FindIndex. It is -1 when idle, the same value FindIndex returns when no
    /// source matches, so a failed search leaves it already reset.
    /// </summary>
    private static int m_TempIndex = -1;

    /// <summary>
    /// Matches a source that is not currently playing. It is held as one static delegate that every
    /// FindIndex call below reuses.
    /// </summary>
    private static readonly System.Predicate<AudioSource> m_AudioSourceNotPlaying = (obj) => { return !obj.isPlaying; };

    /// <summary>
    /// Randomize a list of AudioClips.
    /// </summary>
    public static void RandomizeClipList(List<AudioClip> list)
    {
        // Shuffles the list in place, each clip swapped with one at random from those not yet
        // placed, so every order is equally likely.
        for (int i = list.Count - 1; i > 0; i--)
        {
            // Random.Range with ints excludes the upper bound, so i + 1 lets j equal i and the
            // clip may stay put. With 4 clips, the first pass picks j from 0 to 3 for slot 3.
            int j = Random.Range(0, i + 1);
            AudioClip clip = list[i];
            list[i] = list[j];
            list[j] = clip;
        }
    }

    /// <summary>
    /// Replaces sourceList with a new list through ref, so any list the caller passed in is
    /// dropped. With a source, the list holds that source plus sourceCloneCount - 1 clones: a count
    /// of 3 gives the source and 2 clones, and 0 or 1 gives the source alone. Without one, it holds
    /// a new bare source plus sourceCloneCount clones of it, so a count of 3 gives 4 entries.
    /// </summary>
    public static void CreateSourceClones(AudioSource source, int sourceCloneCount, ref List<AudioSource> sourceList)
    {
        Transform parent = null;
        sourceList = new List<AudioSource>(1 + sourceCloneCount);

        if (source != null)
        {
            // Clones are given the template's parent so they sit beside it in the hierarchy,
            // because Instantiate without a parent leaves them at the scene root.
            parent = source.transform.parent;
            sourceList.Add(source);

            // Starts at 1 because the template itself is the first pool entry.
            for (int iClone = 1; iClone < sourceCloneCount; ++iClone)
            {
                AudioSource inst = GameObject.Instantiate(source);
                sourceList.Add(inst);
                inst.transform.SetParent(parent);
            }
        }
        else
        {
            Debug.LogWarning("AudioEffectsUtility: A LimitAudio is missing its source, this may not be intentional.");
            // Fallback source on a new GameObject with default AudioSource settings. Neither it
            // nor its clones get a parent.
            AudioSource inst = new GameObject("AudioSource (inst)", typeof(AudioSource)).GetComponent<AudioSource>();
            sourceList.Add(inst);

            for (int iClone = 0; iClone < sourceCloneCount; ++iClone)
            {
                AudioSource instClone = GameObject.Instantiate(inst);
                sourceList.Add(instClone);
            }
        }
    }

    /// <summary>
    /// Round-robin play at a point: with sources [A, B, C], a call plays A and leaves [B, C, A], so
    /// the next call uses the source started longest ago. If more sounds overlap than the pool
    /// holds, a source still playing comes round again and Play restarts it with the new clip. Null
    /// or empty input plays nothing and leaves the list untouched.
    /// </summary>
    public static void PlaySoundUsingSource(AudioClip clip, List<AudioSource> sources, Vector3 position)
    {
        if (sources != null && clip != null && sources.Count > 0)
        {
            m_TempSource = sources[0];
            sources.RemoveAt(0);
            m_TempSource.clip = clip;
            m_TempSource.transform.position = position;
            m_TempSource.Play();
            sources.Add(m_TempSource);
            m_TempSource = null;
        }
    }

    /// <summary>
    /// Same rotation as above, but the source plays wherever its transform already is.
    /// </summary>
    public static void PlaySoundUsingSource(AudioClip clip, List<AudioSource> sources)
    {
        if (sources != null && clip != null && sources.Count > 0)
        {
            m_TempSource = sources[0];
            sources.RemoveAt(0);
            m_TempSource.clip = clip;
            m_TempSource.Play();
            sources.Add(m_TempSource);
            m_TempSource = null;
        }
    }

    /// <summary>
    /// Returns true with the source it started, so the caller can act on that sound afterward. On
    /// null or empty input it returns false with usedSource null.
    /// </summary>
    public static bool PlaySoundUsingSource(AudioClip clip, List<AudioSource> sources, Vector3 position, out AudioSource usedSource)
    {
        if (sources != null && clip != null && sources.Count > 0)
        {
            m_TempSource = sources[0];
            sources.RemoveAt(0);
            m_TempSource.clip = clip;
            m_TempSource.transform.position = position;
            m_TempSource.Play();
            sources.Add(m_TempSource);
            usedSource = m_TempSource;
            m_TempSource = null;

            return true;
        }

        usedSource = null;
        return false;
    }

    public static bool PlaySoundUsingSource(AudioClip clip, List<AudioSource> sources, out AudioSource usedSource)
    {
        if (sources != null && clip != null && sources.Count > 0)
        {
            m_TempSource = sources[0];
            sources.RemoveAt(0);
            m_TempSource.clip = clip;
            m_TempSource.Play();
            sources.Add(m_TempSource);
            usedSource = m_TempSource;
            m_TempSource = null;

            return true;
        }

        usedSource = null;
        return false;
    }

    /// <summary>
    /// Rotates clips alongside sources. With clips [x, y] and sources [A, B, C], a call plays x on
    /// A and leaves clips [y, x] and sources [B, C, A]. Both caller lists therefore change on every
    /// play, and the clips repeat in order after the last one.
    /// </summary>
    public static void PlaySoundUsingSource(List<AudioClip> clips, List<AudioSource> sources, Vector3 position)
    {
        if (sources != null && clips != null && clips.Count > 0 && sources.Count > 0)
        {
            m_TempSource = sources[0];
            sources.RemoveAt(0);
            m_TempSource.clip = clips[0];
            clips.RemoveAt(0);
            m_TempSource.transform.position = position;
            m_TempSource.Play();
            sources.Add(m_TempSource);
            // Re-adds the clip just taken from clips[0], putting it at the back of the clip list.
            clips.Add(m_TempSource.clip);
            m_TempSource = null;
        }
    }

    public static void PlaySoundUsingSource(List<AudioClip> clips, List<AudioSource> sources)
    {
        if (sources != null && clips != null && clips.Count > 0 && sources.Count > 0)
        {
            m_TempSource = sources[0];
            sources.RemoveAt(0);
            m_TempSource.clip = clips[0];
            clips.RemoveAt(0);
            m_TempSource.Play();
            sources.Add(m_TempSource);
            clips.Add(m_TempSource.clip);
            m_TempSource = null;
        }
    }

    /// <summary>
    /// Clip-list rotation that also reports the source used. It returns false and null when either
    /// list is null or empty.
    /// </summary>
    public static bool PlaySoundUsingSource(List<AudioClip> clips, List<AudioSource> sources, Vector3 position, out AudioSource usedSource)
    {
        if (sources != null && clips != null && clips.Count > 0 && sources.Count > 0)
        {
            m_TempSource = sources[0];
            sources.RemoveAt(0);
            m_TempSource.clip = clips[0];
            clips.RemoveAt(0);
            m_TempSource.transform.position = position;
            m_TempSource.Play();
            sources.Add(m_TempSource);
            clips.Add(m_TempSource.clip);
            usedSource = m_TempSource;
            m_TempSource = null;

            return true;
        }

        usedSource = null;
        return false;
    }

    public static bool PlaySoundUsingSource(List<AudioClip> clips, List<AudioSource> sources, out AudioSource usedSource)
    {
        if (sources != null && clips != null && clips.Count > 0 && sources.Count > 0)
        {
            m_TempSource = sources[0];
            sources.RemoveAt(0);
            m_TempSource.clip = clips[0];
            clips.RemoveAt(0);
            m_TempSource.Play();
            sources.Add(m_TempSource);
            clips.Add(m_TempSource.clip);
            usedSource = m_TempSource;
            m_TempSource = null;

            return true;
        }

        usedSource = null;
        return false;
    }

    /// <summary>
    /// Plays only on an idle source. FindIndex returns the first source not playing, or -1 when all
    /// are busy, in which case nothing plays and the list keeps its order. The chosen source moves
    /// to the back, so idle sources nearer the front are tried first next time: [A playing, B idle,
    /// C idle] plays on B and becomes [A, C, B].
    /// </summary>
    public static void PlaySoundUsingAvailableSource(AudioClip clip, List<AudioSource> sources, Vector3 position)
    {
        if (sources != null && clip != null && sources.Count > 0)
        {
            m_TempIndex = sources.FindIndex(m_AudioSourceNotPlaying);

            // A negative index means every source is playing, so the sound is dropped rather than
            // cutting one off.
            if (m_TempIndex >= 0 && m_TempIndex < sources.Count)
            {
                m_TempSource = sources[m_TempIndex];
                sources.RemoveAt(m_TempIndex);
                m_TempSource.clip = clip;
                m_TempSource.transform.position = position;
                m_TempSource.Play();
                sources.Add(m_TempSource);
                m_TempSource = null;
                m_TempIndex = -1;
            }
        }
    }

    public static void PlaySoundUsingAvailableSource(AudioClip clip, List<AudioSource> sources)
    {
        if (sources != null && clip != null && sources.Count > 0)
        {
            m_TempIndex = sources.FindIndex(m_AudioSourceNotPlaying);

            if (m_TempIndex >= 0 && m_TempIndex < sources.Count)
            {
                m_TempSource = sources[m_TempIndex];
                sources.RemoveAt(m_TempIndex);
                m_TempSource.clip = clip;
                m_TempSource.Play();
                sources.Add(m_TempSource);
                m_TempSource = null;
                m_TempIndex = -1;
            }
        }
    }

    /// <summary>
    /// Returns false with usedSource null when input is null or empty or every source is busy, so
    /// callers can tell a dropped sound from a played one.
    /// </summary>
    public static bool PlaySoundUsingAvailableSource(AudioClip clip, List<AudioSource> sources, Vector3 position, out AudioSource usedSource)
    {
        if (sources != null && clip != null && sources.Count > 0)
        {
            m_TempIndex = sources.FindIndex(m_AudioSourceNotPlaying);

            if (m_TempIndex >= 0 && m_TempIndex < sources.Count)
            {
                m_TempSource = sources[m_TempIndex];
                sources.RemoveAt(m_TempIndex);
                m_TempSource.clip = clip;
                m_TempSource.transform.position = position;
                m_TempSource.Play();
                sources.Add(m_TempSource);
                usedSource = m_TempSource;
                m_TempSource = null;
                m_TempIndex = -1;
                return true;
            }
        }

        usedSource = null;
        return false;
    }

    public static bool PlaySoundUsingAvailableSource(AudioClip clip, List<AudioSource> sources, out AudioSource usedSource)
    {
        if (sources != null && clip != null && sources.Count > 0)
        {
            m_TempIndex = sources.FindIndex(m_AudioSourceNotPlaying);

            if (m_TempIndex >= 0 && m_TempIndex < sources.Count)
            {
                m_TempSource = sources[m_TempIndex];
                sources.RemoveAt(m_TempIndex);
                m_TempSource.clip = clip;
                m_TempSource.Play();
                sources.Add(m_TempSource);
                usedSource = m_TempSource;
                m_TempSource = null;
                m_TempIndex = -1;
                return true;
            }
        }

        usedSource = null;
        return false;
    }

    /// <summary>
    /// Advances the clip list only when a source was free, so a dropped sound does not skip a clip;
    /// the next successful call plays the same front clip.
    /// </summary>
    public static bool PlaySoundUsingAvailableSource(List<AudioClip> clips, List<AudioSource> sources, Vector3 position)
    {
        if (sources != null && clips != null && clips.Count > 0 && sources.Count > 0)
        {
            m_TempIndex = sources.FindIndex(m_AudioSourceNotPlaying);

            if (m_TempIndex >= 0 && m_TempIndex < sources.Count)
            {
                m_TempSource = sources[m_TempIndex];
                sources.RemoveAt(m_TempIndex);
                m_TempSource.clip = clips[0];
                clips.RemoveAt(0);
                m_TempSource.transform.position = position;
                m_TempSource.Play();
                sources.Add(m_TempSource);
                clips.Add(m_TempSource.clip);
                m_TempSource = null;
                m_TempIndex = -1;
                return true;
            }
        }

        return false;
    }

    public static bool PlaySoundUsingAvailableSource(List<AudioClip> clips, List<AudioSource> sources)
    {
        if (sources != null && clips != null && clips.Count > 0 && sources.Count > 0)
        {
            m_TempIndex = sources.FindIndex(m_AudioSourceNotPlaying);

            if (m_TempIndex >= 0 && m_TempIndex < sources.Count)
            {
                m_TempSource = sources[m_TempIndex];
                sources.RemoveAt(m_TempIndex);
                m_TempSource.clip = clips[0];
                clips.RemoveAt(0);
                m_TempSource.Play();
                sources.Add(m_TempSource);
                clips.Add(m_TempSource.clip);
                m_TempSource = null;
                m_TempIndex = -1;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Like the overload above, but it also returns the source used, or null on false.
    /// </summary>
    public static bool PlaySoundUsingAvailableSource(List<AudioClip> clips, List<AudioSource> sources, Vector3 position, out AudioSource usedSource)
    {
        if (sources != null && clips != null && clips.Count > 0 && sources.Count > 0)
        {
            m_TempIndex = sources.FindIndex(m_AudioSourceNotPlaying);

            if (m_TempIndex >= 0 && m_TempIndex < sources.Count)
            {
                m_TempSource = sources[m_TempIndex];
                sources.RemoveAt(m_TempIndex);
                m_TempSource.clip = clips[0];
                clips.RemoveAt(0);
                m_TempSource.transform.position = position;
                m_TempSource.Play();
                sources.Add(m_TempSource);
                clips.Add(m_TempSource.clip);
                usedSource = m_TempSource;
                m_TempSource = null;
                m_TempIndex = -1;
                return true;
            }
        }

        usedSource = null;
        return false;
    }

    public static bool PlaySoundUsingAvailableSource(List<AudioClip> clips, List<AudioSource> sources, out AudioSource usedSource)
    {
        if (sources != null && clips != null && clips.Count > 0 && sources.Count > 0)
        {
            m_TempIndex = sources.FindIndex(m_AudioSourceNotPlaying);

            if (m_TempIndex >= 0 && m_TempIndex < sources.Count)
            {
                m_TempSource = sources[m_TempIndex];
                sources.RemoveAt(m_TempIndex);
                m_TempSource.clip = clips[0];
                clips.RemoveAt(0);
                m_TempSource.Play();
                sources.Add(m_TempSource);
                clips.Add(m_TempSource.clip);
                usedSource = m_TempSource;
                m_TempSource = null;
                m_TempIndex = -1;
                return true;
            }
        }

        usedSource = null;
        return false;
    }
}
