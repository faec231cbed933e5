// Stand-in for Unity's ParticleSystem: no particles, only playing state over scaled time, logged on Play.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // Unity's module proxy: reads and writes go to the system.
        public struct MainModule
        {
            readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
            public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
            public bool playOnAwake { get { return m_System.m_PlayOnAwake; } set { m_System.m_PlayOnAwake = value; } }
        }

        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] bool m_PlayOnAwake = true;
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_StartTime;

        public MainModule main { get { return new MainModule(this); } }
        public float duration { get { return m_Duration; } }

        public bool isPlaying { get { return m_Playing && (m_Loop || Time.time < m_StartTime + m_Duration); } }

        public void Play()
        {
            Play(true);
        }

        // Child systems are not started; nothing plays on an inactive object.
        public void Play(bool withChildren)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            m_Playing = true;
            m_StartTime = Time.time;
            StandIn.Host.Write("particle: " + gameObject.name);
        }

        public void Stop()
        {
            m_Playing = false;
        }

        /// <summary>
        /// Empty: no particles exist here, whereas Unity's Clear removes the system's live
        /// particles.
        /// </summary>
        public void Clear()
        {
        }

        void OnEnable()
        {
            if (m_PlayOnAwake)
            {
                Play();
            }
        }

        void OnDisable()
        {
            m_Playing = false;
        }
    }
}
