// Stands in for Unity's audio: AudioSource, AudioClip, AudioListener and UnityEngine.Audio's AudioMixer,
// AudioMixerSnapshot, AudioMixerGroup. Nothing is heard: sources keep their state (clip, playing, time,
// one-shots) and stop when their clip ends; AudioSource.nowPlaying lists what a player would hear.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float m_Length;

        public float length { get { return m_Length; } }

        /// <summary>Host-facing: a silent clip of `length` seconds (a clip is an asset the host stands in for).</summary>
        public static AudioClip Create(string name, float length)
        {
            return new AudioClip { name = name, m_Length = length };
        }
    }

    public class AudioListener : Behaviour
    {
        /// <summary>Master volume (0..1); kept only.</summary>
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        [Serializable]
        private class OneShot
        {
            public AudioClip clip;
            public float remaining;
        }

        private static readonly List<AudioSource> s_All = new List<AudioSource>();

        private AudioClip m_Clip;
        private bool m_Playing;
        private bool m_Paused;
        private float m_Time;
        private bool m_Live;
        private List<OneShot> m_OneShots = new List<OneShot>();

        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        /// <summary>As Unity: the source plays its clip whenever it becomes active and enabled.</summary>
        public bool playOnAwake = true;
        public AudioMixerGroup outputAudioMixerGroup;

        /// <summary>Assigning another clip stops the one playing.</summary>
        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (value != m_Clip)
                {
                    m_Playing = false;
                    m_Time = 0f;
                }
                m_Clip = value;
            }
        }
        public bool isPlaying { get { Sync(); return !m_Paused && (m_Playing || m_OneShots.Count > 0); } }
        public float time { get { return m_Time; } set { m_Time = Mathf.Max(0f, value); } }

        /// <summary>Host-facing: names of the clips playing now on every active source (one-shots included), with the volume when below 1, for `show`.</summary>
        public static IReadOnlyList<string> nowPlaying
        {
            get
            {
                var names = new List<string>();
                foreach (var source in s_All)
                {
                    if (source == null || !source.isPlaying)
                        continue;
                    string volume = source.volume < 1f ? string.Format(System.Globalization.CultureInfo.InvariantCulture, " (volume {0:0.00})", source.volume) : "";
                    if (source.m_Playing && source.m_Clip != null)
                        names.Add(source.m_Clip.name + volume);
                    foreach (var shot in source.m_OneShots)
                        names.Add(shot.clip.name + volume);
                }
                return names;
            }
        }

        public void Play()
        {
            Sync();
            if (m_Clip == null || !m_Live)
                return;
            m_Playing = true;
            m_Paused = false;
            m_Time = 0f;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            Sync();
            if (clip == null || !m_Live)
                return;
            m_OneShots.Add(new OneShot { clip = clip, remaining = clip.length });
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
            m_OneShots.Clear();
        }

        public void Pause()
        {
            if (m_Playing || m_OneShots.Count > 0)
                m_Paused = true;
        }

        public void UnPause()
        {
            m_Paused = false;
        }

        internal override void OnAdded()
        {
            base.OnAdded();
            m_Live = false;
            m_Playing = false;
            m_Paused = false;
            m_OneShots = new List<OneShot>();
            if (!s_All.Contains(this))
                s_All.Add(this);
        }

        /// <summary>Once per frame: sources run on unscaled time (Unity's audio ignores Time.timeScale) and a
        /// non-looping clip stops at its end (its length over the pitch).</summary>
        internal static void UpdateAll()
        {
            for (int i = s_All.Count - 1; i >= 0; --i)
                if (s_All[i] == null)
                    s_All.RemoveAt(i);
            float dt = AudioListener.pause ? 0f : Time.unscaledDeltaTime;
            foreach (var source in s_All.ToArray())
            {
                source.Sync();
                if (!source.m_Live || source.m_Paused)
                    continue;
                float step = dt * Mathf.Abs(source.pitch);
                if (source.m_Playing && source.m_Clip != null)
                {
                    source.m_Time += step;
                    if (source.m_Time >= source.m_Clip.length)
                    {
                        if (source.loop && source.m_Clip.length > 0f)
                            source.m_Time %= source.m_Clip.length;
                        else
                            source.Stop();
                    }
                }
                for (int i = source.m_OneShots.Count - 1; i >= 0; --i)
                {
                    source.m_OneShots[i].remaining -= step;
                    if (source.m_OneShots[i].remaining <= 0f)
                        source.m_OneShots.RemoveAt(i);
                }
            }
        }

        // A source stops when its object or itself is disabled, and plays on enabling when playOnAwake is set.
        internal override void OnLiveChanged() { Sync(); }

        private void Sync()
        {
            bool live = this != null && isActiveAndEnabled && !gameObject.m_Asset;
            if (live && !m_Live)
            {
                m_Live = true;
                if (playOnAwake && m_Clip != null)
                    Play();
            }
            else if (!live && m_Live)
            {
                Stop();
            }
            m_Live = live;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }

    public class AudioMixer : Object
    {
        private Dictionary<string, float> m_Exposed = new Dictionary<string, float>();

        /// <summary>The snapshot last transitioned to (null until one is).</summary>
        public AudioMixerSnapshot currentSnapshot { get; internal set; }

        /// <summary>Host-facing: exposes a float parameter (e.g. "MasterVolume" in dB) with its start value.</summary>
        public void ExposeParameter(string name, float value)
        {
            m_Exposed[name] = value;
        }

        /// <summary>False when no exposed parameter has that name.</summary>
        public bool SetFloat(string name, float value)
        {
            if (!m_Exposed.ContainsKey(name))
                return false;
            m_Exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_Exposed.TryGetValue(name, out value);
        }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; private set; }

        /// <summary>Host-facing: a named snapshot of `mixer`.</summary>
        public AudioMixerSnapshot(AudioMixer mixer, string name)
        {
            audioMixer = mixer;
            this.name = name;
        }

        /// <summary>Makes this the mixer's current snapshot (the blend over `timeToReach` is not modelled).</summary>
        public void TransitionTo(float timeToReach)
        {
            if (audioMixer != null)
                audioMixer.currentSnapshot = this;
        }
    }
}
