// Stands in for the DragonBones Unity runtime: an armature plays host-declared animations by name over simulated time and logs each play.
using System;
using System.Collections.Generic;
using UnityEngine;
using StandIn;

namespace DragonBones
{
    public class AnimationData
    {
        public string name;
        public float duration;
        // 0 loops forever.
        public uint playTimes;
    }

    public class Animation
    {
        private readonly UnityArmatureComponent m_owner;
        private Dictionary<string, AnimationData> m_animations;
        private AnimationData m_current;
        private float m_time;
        private int m_playTimes;
        private bool m_paused;

        internal Animation(UnityArmatureComponent owner)
        {
            m_owner = owner;
        }

        public Dictionary<string, AnimationData> animations
        {
            get
            {
                if (m_animations == null)
                {
                    m_animations = new Dictionary<string, AnimationData>();
                    for (int i = 0; i < m_owner.animationNames.Count; i++)
                    {
                        var data = new AnimationData();
                        data.name = m_owner.animationNames[i];
                        data.duration = m_owner.animationDurations[i];
                        data.playTimes = (uint)m_owner.animationPlayTimes[i];
                        m_animations[data.name] = data;
                    }
                }
                return m_animations;
            }
        }

        public string lastAnimationName
        {
            get { return m_current != null ? m_current.name : string.Empty; }
        }

        public bool isCompleted
        {
            get { return m_current != null && m_playTimes > 0 && m_time >= m_current.duration * m_playTimes; }
        }

        public bool isPlaying
        {
            get { return m_current != null && !m_paused && !isCompleted; }
        }

        // playTimes: -1 uses the animation data's own count, 0 loops, N plays N times.
        public void Play(string animationName, int playTimes = -1)
        {
            AnimationData data;
            // A null animationName makes this dictionary lookup throw, whereas DragonBones treats
            // a null name as playing the default animation or resuming the paused one. Also unlike
            // DragonBones, Play returns nothing instead of an animation state.
            if (!animations.TryGetValue(animationName, out data))
            {
                Host.Write("error: DragonBones: non-existent animation " + animationName + " in " + m_owner.gameObject.name);
                return;
            }
            m_current = data;
            m_time = 0f;
            m_playTimes = playTimes < 0 ? (int)data.playTimes : playTimes;
            m_paused = false;
            Host.Write("anim: " + m_owner.gameObject.name + ": " + animationName);
        }

        // Shows the animation at progress (0..1) of one pass and stops there.
        public void GotoAndStopByProgress(string animationName, float progress = 0f)
        {
            AnimationData data;
            if (!animations.TryGetValue(animationName, out data))
            {
                Host.Write("error: DragonBones: non-existent animation " + animationName + " in " + m_owner.gameObject.name);
                return;
            }
            m_current = data;
            m_playTimes = 1;
            m_time = data.duration * Mathf.Clamp01(progress);
            m_paused = true;
        }

        internal void Advance(float deltaTime)
        {
            if (m_current != null && !m_paused && !isCompleted)
            {
                m_time += deltaTime;
            }
        }

        internal void Invalidate()
        {
            m_animations = null;
        }
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        // The armature data as the host declares it (parallel lists, serialized so Instantiate copies them).
        public List<string> animationNames = new List<string>();
        public List<float> animationDurations = new List<float>();
        public List<int> animationPlayTimes = new List<int>();

        [NonSerialized] private Animation m_animation;

        public Animation animation
        {
            get
            {
                if (m_animation == null)
                {
                    m_animation = new Animation(this);
                }
                return m_animation;
            }
        }

        // Host side: declares an animation of the armature data; playTimes 0 loops.
        public void AddAnimation(string animationName, float duration, int playTimes = 1)
        {
            animationNames.Add(animationName);
            animationDurations.Add(duration);
            animationPlayTimes.Add(playTimes);
            if (m_animation != null)
            {
                m_animation.Invalidate();
            }
        }

        void Update()
        {
            if (m_animation != null)
            {
                m_animation.Advance(Time.deltaTime);
            }
        }
    }
}
