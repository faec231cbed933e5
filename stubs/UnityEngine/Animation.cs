// Stand-in for Unity's legacy Animation, Animator and clips: named clips of a given length that play over simulated time and fire their events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public float length { get; private set; }
        public bool isLooping { get; private set; }
        public AnimationEvent[] events { get { return m_Events.ToArray(); } }

        public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }

        // Host side: a clip with a name and a length in seconds.
        public static AnimationClip StandInCreate(string name, float length, bool loop = false)
        {
            return new AnimationClip { name = name, length = length, isLooping = loop };
        }

        // Advances a playhead from 'from' to 'to' (forward only fires events); returns false when a non-looping clip has ended.
        internal bool StandInAdvance(ref float time, float delta, GameObject receiver)
        {
            float from = time;
            time += delta;
            if (delta < 0)
            {
                return time > 0;
            }
            bool end = time >= length;
            foreach (AnimationEvent e in m_Events.ToArray())
            {
                if (e.time >= from && (e.time < time || (end && e.time <= length)))
                {
                    Fire(e, receiver);
                }
            }
            if (end && isLooping && length > 0)
            {
                time %= length;
                return true;
            }
            return !end;
        }

        static void Fire(AnimationEvent e, GameObject receiver)
        {
            if (receiver == null)
            {
                return;
            }
            // Only a string parameter is passed on, unlike Unity's AnimationEvent, which can also
            // carry int, float and object parameters.
            if (e.stringParameter != null)
            {
                // DontRequireReceiver makes an event whose function no component has pass
                // silently, unlike Unity, which logs an error that the event has no receiver.
                receiver.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                receiver.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public class AnimationState
    {
        internal AnimationClip clip;
        internal bool playing;

        public string name { get { return clip.name; } }
        public float length { get { return clip.length; } }
        public float speed = 1f;
        public float time;
        public bool enabled { get { return playing; } set { playing = value; } }
    }

    public class Animation : Behaviour
    {
        [SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
        [SerializeField] AnimationClip m_Clip;
        public bool playAutomatically = true;
        [NonSerialized] Dictionary<string, AnimationState> m_States;

        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }

        Dictionary<string, AnimationState> States
        {
            get
            {
                if (m_States == null)
                {
                    m_States = new Dictionary<string, AnimationState>();
                    foreach (AnimationClip c in m_Clips)
                    {
                        m_States[c.name] = new AnimationState { clip = c };
                    }
                }
                return m_States;
            }
        }

        // The first clip added becomes the default clip.
        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationClip named = clip.name == newName ? clip : AnimationClip.StandInCreate(newName, clip.length, clip.isLooping);
            m_Clips.Add(named);
            States[newName] = new AnimationState { clip = named };
            if (m_Clip == null)
            {
                m_Clip = named;
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                return States.TryGetValue(name, out s) ? s : null;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in States.Values)
                {
                    if (s.playing)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.playing;
        }

        public bool Play()
        {
            return m_Clip != null && Play(m_Clip.name);
        }

        // Stops the other clips; a clip already playing is not rewound.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in States.Values)
            {
                if (s != state && s.playing)
                {
                    s.playing = false;
                    s.time = 0;
                }
            }
            state.playing = true;
            StandIn.Host.Write("anim: " + gameObject.name + ": " + animation);
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in States.Values)
            {
                s.playing = false;
                s.time = 0;
            }
        }

        void OnEnable()
        {
            if (playAutomatically && m_Clip != null)
            {
                Play();
            }
        }

        void OnDisable()
        {
            Stop();
        }

        void Update()
        {
            foreach (AnimationState s in new List<AnimationState>(States.Values))
            {
                if (s.playing && !s.clip.StandInAdvance(ref s.time, Time.deltaTime * s.speed, gameObject))
                {
                    s.playing = false;
                    s.time = 0;
                }
            }
        }
    }

    // Plays states by name; the host gives it the states it knows (others play with no length and no events).
    public class Animator : Behaviour
    {
        [SerializeField] List<AnimationClip> m_States = new List<AnimationClip>();
        [SerializeField] string m_EntryState;
        public float speed = 1f;
        [NonSerialized] string m_Current;
        [NonSerialized] float m_Time;
        [NonSerialized] bool m_Playing;

        // Host side: a state of the controller, and the one it enters when enabled.
        public void StandInAddState(AnimationClip clip, bool isEntry = false)
        {
            m_States.Add(clip);
            if (isEntry)
            {
                m_EntryState = clip.name;
            }
        }

        // The state last played (the stand-in's own reading).
        public string StandInCurrentState { get { return m_Current; } }

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        // On an inactive object nothing plays, as Unity's.
        public void Play(string stateName, int layer, float normalizedTime = float.NegativeInfinity)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            // A name no state matches is still taken as the current state. Unity's Animator
            // instead logs that the state could not be found and keeps its state.
            if (stateName != m_Current || !float.IsNegativeInfinity(normalizedTime))
            {
                AnimationClip clip = Find(stateName);
                m_Time = float.IsNegativeInfinity(normalizedTime) || clip == null ? 0 : normalizedTime * clip.length;
            }
            m_Current = stateName;
            m_Playing = true;
            StandIn.Host.Write("anim: " + gameObject.name + ": " + stateName);
        }

        AnimationClip Find(string stateName)
        {
            foreach (AnimationClip c in m_States)
            {
                if (c != null && c.name == stateName)
                {
                    return c;
                }
            }
            return null;
        }

        void OnEnable()
        {
            if (!string.IsNullOrEmpty(m_EntryState))
            {
                m_Current = null;
                Play(m_EntryState);
            }
        }

        void Update()
        {
            AnimationClip clip = m_Playing ? Find(m_Current) : null;
            if (clip != null && !clip.StandInAdvance(ref m_Time, Time.deltaTime * speed, gameObject))
            {
                // A finished state holds its last frame.
                m_Playing = false;
                m_Time = clip.length;
            }
        }
    }
}
