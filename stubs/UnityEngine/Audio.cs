// Stand-in for Unity's audio: silent clips with a length, sources that "play" over unscaled time and log it.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        // A silent clip of lengthSamples / frequency seconds.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = lengthSamples / (float)frequency };
        }

        // The silent placeholder the stand-in's Resources gives for a path: 1 s.
        internal static AudioClip StandInPlaceholder(string path)
        {
            return new AudioClip { name = path, length = 1f };
        }
    }

    public static class AudioListener
    {
        static float s_volume = 1f;

        public static float volume { get { return s_volume; } set { s_volume = Mathf.Clamp01(value); } }

        internal static void StandInReset()
        {
            s_volume = 1f;
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        /// <summary>
        /// This is a plain field with no 0 to 1 clamp, unlike Unity's volume property.
        /// </summary>
        public float volume = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        [NonSerialized] float m_StartAt = -1f;
        [NonSerialized] float m_EndAt = -1f;
        [NonSerialized] float m_OneShotEndAt = -1f;
        [NonSerialized] bool m_Started;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }

        static float Now { get { return Time.unscaledTime; } }

        public bool isPlaying
        {
            get
            {
                bool main = m_Started && (loop || Now < m_EndAt);
                return isActiveAndEnabled && (main || Now < m_OneShotEndAt);
            }
        }

        public void Play()
        {
            PlayDelayed(0);
        }

        public void PlayDelayed(float delay)
        {
            // This returns silently where Unity warns that a disabled audio source cannot play.
            if (m_Clip == null || !isActiveAndEnabled)
            {
                return;
            }
            m_Started = false;
            m_StartAt = Now + delay;
            if (delay <= 0)
            {
                Begin();
            }
        }

        void Begin()
        {
            m_Started = true;
            m_StartAt = -1f;
            m_EndAt = Now + m_Clip.length;
            StandIn.Host.Write("audio play: " + m_Clip.name);
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            // Unity logs an error for a null clip here, while the stub just returns.
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }
            m_OneShotEndAt = Math.Max(m_OneShotEndAt, Now + clip.length);
            StandIn.Host.Write("audio play: " + clip.name);
        }

        // Logged only when something was playing or waiting to.
        public void Stop()
        {
            bool wasOn = isPlaying || m_StartAt >= 0;
            m_Started = false;
            m_StartAt = -1f;
            m_OneShotEndAt = -1f;
            if (wasOn && m_Clip != null)
            {
                StandIn.Host.Write("audio stop: " + m_Clip.name);
            }
        }

        void OnEnable()
        {
            if (playOnAwake && m_Clip != null)
            {
                Play();
            }
        }

        // A disabled source goes silent without a stop being asked.
        void OnDisable()
        {
            m_Started = false;
            m_StartAt = -1f;
            m_OneShotEndAt = -1f;
        }

        void Update()
        {
            if (m_StartAt >= 0 && Now >= m_StartAt && m_Clip != null)
            {
                Begin();
            }
        }
    }
}
