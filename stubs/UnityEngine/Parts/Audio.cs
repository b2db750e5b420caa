// Stand-in for the Unity engine (UnityEngine): AudioClip, AudioSource and AudioListener, silent, with playback timed on the game clock.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        float m_Length;
        int m_Frequency = 44100, m_Channels = 1;

        // A named silent clip of the given length in seconds (for the host's placeholder sounds).
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, m_Length = length };

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, m_Length = (float)lengthSamples / frequency, m_Channels = channels, m_Frequency = frequency };

        public float length => m_Length;
        public int frequency => m_Frequency;
        public int channels => m_Channels;
        public int samples => (int)(m_Length * m_Frequency);
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        [SerializeField] bool m_PlayOnAwake = true;

        // Playback, not copied: the game time at which the clip was (or will be) at position 0.
        [NonSerialized] bool m_Playing, m_Paused;
        [NonSerialized] float m_StartedAt, m_PausedAt, m_OneShotsEndAt;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }

        float Speed => Math.Max(Math.Abs(m_Pitch), 1e-4f);
        float Raw => (Time.time - m_StartedAt) * Speed;

        public bool isPlaying
        {
            get
            {
                if (m_Playing && !m_Paused && !m_Loop && (m_Clip == null || Raw >= m_Clip.length)) m_Playing = false;
                return (m_Playing && !m_Paused) || Time.time < m_OneShotsEndAt;
            }
        }

        // Position in the clip, in seconds.
        public float time
        {
            get
            {
                if (!isPlaying && !m_Paused) return 0f;
                float t = m_Paused ? m_PausedAt : Math.Max(0f, Raw);
                return m_Loop && m_Clip != null && m_Clip.length > 0 ? t % m_Clip.length : t;
            }
            set
            {
                if (m_Paused) m_PausedAt = value;
                else m_StartedAt = Time.time - value / Speed;
            }
        }

        // The engine sends these when the source becomes active and enabled, or stops being so.
        void OnEnable() { if (m_PlayOnAwake && m_Clip != null) Play(); }
        void OnDisable() { Stop(); }

        bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            if (!CanPlay()) return;
            m_Playing = true;
            m_Paused = false;
            m_StartedAt = Time.time + delay;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        // One-shots mix over the main clip; only their end time is kept.
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !CanPlay()) return;
            m_OneShotsEndAt = Math.Max(m_OneShotsEndAt, Time.time + clip.length / Speed);
        }

        public void Stop()
        {
            m_Playing = m_Paused = false;
            m_OneShotsEndAt = 0f;
        }

        public void Pause()
        {
            if (!isPlaying || !m_Playing) return;
            m_PausedAt = Math.Max(0f, Raw);
            m_Paused = true;
        }

        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_StartedAt = Time.time - m_PausedAt / Speed;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
