// Stand-in for Unity's engine (audio), not the real engine.
// Written from Unity's public documentation and from how the project calls it. Nothing is heard:
// a source keeps its settings and play state (Play sets isPlaying until the clip's length has run
// out in unscaled time, or Stop), PlayOneShot records the clips it was given, and a mixer stores
// the exposed parameters set on it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioReverbPreset
    {
        Off = 0,
        Underwater = 23,
        User = 27,
    }

    public sealed class AudioClip : Object
    {
        private int m_Frequency = 44100;

        private AudioClip() { }

        /// <summary>Clips are blank placeholders: no samples.</summary>
        public int samples => 0;
        public int frequency => m_Frequency;
        public float length => (float)samples / m_Frequency;
    }

    public sealed class AudioSource : Behaviour
    {
        private static readonly List<AudioSource> s_Sources = new List<AudioSource>();

        private AudioClip m_Clip;
        private float m_Volume = 1f;
        private float m_Pitch = 1f;
        private bool m_Loop;
        private bool m_PlayOnAwake = true;
        private int m_Priority = 128;
        private float m_SpatialBlend;
        private float m_DopplerLevel = 1f;
        private bool m_IgnoreListenerPause;

        [NonSerialized] private bool m_Playing;
        [NonSerialized] private float m_Position;     // seconds into the clip
        [NonSerialized] private float m_LastUpdate;   // unscaled time of the last advance
        /// <summary>Stand-in only: every clip given to PlayOneShot, in order.</summary>
        [NonSerialized] internal List<AudioClip> m_OneShots = new List<AudioClip>();

        public AudioSource()
        {
            lock (s_Sources) s_Sources.Add(this);
        }

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = Mathf.Clamp(value, -3f, 3f); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public int priority { get => m_Priority; set => m_Priority = Mathf.Clamp(value, 0, 256); }
        public float spatialBlend { get => m_SpatialBlend; set => m_SpatialBlend = Mathf.Clamp01(value); }
        public float dopplerLevel { get => m_DopplerLevel; set => m_DopplerLevel = Mathf.Clamp(value, 0f, 5f); }
        public bool ignoreListenerPause { get => m_IgnoreListenerPause; set => m_IgnoreListenerPause = value; }

        public bool isPlaying
        {
            get
            {
                Advance();
                return m_Playing;
            }
        }

        /// <summary>Playback position in samples of the clip.</summary>
        public int timeSamples
        {
            get
            {
                Advance();
                return m_Clip != null ? (int)(m_Position * m_Clip.frequency) : 0;
            }
            set
            {
                Advance();
                m_Position = m_Clip != null ? Math.Max(0, value) / (float)m_Clip.frequency : 0f;
            }
        }

        /// <summary>Plays the clip from the start (nothing happens without a clip).</summary>
        public void Play()
        {
            if (m_Clip == null) { m_Playing = false; return; }
            m_Playing = true;
            m_Position = 0f;
            m_LastUpdate = Time.unscaledTime;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Position = 0f;
        }

        /// <summary>Plays clip once over whatever is playing; the stand-in records it.</summary>
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            m_OneShots.Add(clip);
        }

        /// <summary>Plays clip at position from a temporary object removed when the clip ends.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1f);

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.spatialBlend = 1f;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }

        /// <summary>Moves the play position on by the unscaled time passed while audible.</summary>
        private void Advance()
        {
            float now = Time.unscaledTime;
            float dt = now - m_LastUpdate;
            m_LastUpdate = now;
            if (!m_Playing || m_Clip == null) { m_Playing = m_Playing && m_Clip != null; return; }
            if (AudioListener.pause && !m_IgnoreListenerPause) return;
            if (dt > 0f) m_Position += dt * Math.Abs(m_Pitch);
            float length = m_Clip.length;
            if (m_Loop)
            {
                if (length > 0f && m_Position >= length) m_Position %= length;
            }
            else if (m_Position > length)
            {
                m_Playing = false;
                m_Position = 0f;
            }
        }

        /// <summary>Brings every live source up to date (before the listener pause changes).</summary>
        internal static void AdvanceAll()
        {
            AudioSource[] all;
            lock (s_Sources)
            {
                s_Sources.RemoveAll(s => s.m_Destroyed);
                all = s_Sources.ToArray();
            }
            foreach (var s in all) s.Advance();
        }
    }

    public sealed class AudioListener : Behaviour
    {
        private static bool s_Pause;

        /// <summary>Pauses every source that does not ignore the listener pause.</summary>
        public static bool pause
        {
            get => s_Pause;
            set
            {
                if (s_Pause == value) return;
                AudioSource.AdvanceAll();
                s_Pause = value;
            }
        }
    }

    public sealed class AudioReverbFilter : Behaviour
    {
        private AudioReverbPreset m_ReverbPreset = AudioReverbPreset.User;

        public AudioReverbPreset reverbPreset { get => m_ReverbPreset; set => m_ReverbPreset = value; }
    }

    public sealed class AudioLowPassFilter : Behaviour
    {
        private float m_CutoffFrequency = 5000f;

        public float cutoffFrequency { get => m_CutoffFrequency; set => m_CutoffFrequency = Mathf.Clamp(value, 10f, 22000f); }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer asset: exposed parameters are stored as they are set.</summary>
    public class AudioMixer : Object
    {
        private Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            if (string.IsNullOrEmpty(name)) return false;
            m_Parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            if (name != null && m_Parameters.TryGetValue(name, out value)) return true;
            value = 0f;
            return false;
        }
    }
}
