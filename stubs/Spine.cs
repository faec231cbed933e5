// Stands in for the Spine runtime (spine-csharp and spine-unity): a skeleton with host-declared animations and slots, played by name over simulated time and logged.
using System;
using System.Collections.Generic;
using UnityEngine;
using StandIn;

namespace Spine
{
    public class Animation
    {
        public string Name { get; internal set; }
        public float Duration { get; internal set; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        // Seconds played, scaled by the SkeletonAnimation's timeScale.
        public float TrackTime { get; internal set; }
    }

    public class AnimationState
    {
        private readonly Dictionary<int, TrackEntry> m_tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            m_tracks.TryGetValue(trackIndex, out entry);
            return entry;
        }

        internal TrackEntry SetAnimation(int trackIndex, Animation animation)
        {
            var entry = new TrackEntry();
            entry.Animation = animation;
            m_tracks[trackIndex] = entry;
            return entry;
        }

        internal void Update(float delta)
        {
            foreach (var entry in m_tracks.Values)
            {
                entry.TrackTime += delta;
            }
        }
    }

    public class Slot
    {
        public string Name { get; internal set; }
        public bool Visible { get; set; }
    }

    public class Skeleton
    {
        private readonly List<Slot> m_slots = new List<Slot>();

        internal Skeleton(List<string> slotNames)
        {
            foreach (var slotName in slotNames)
            {
                var slot = new Slot();
                slot.Name = slotName;
                slot.Visible = true;
                m_slots.Add(slot);
            }
        }

        // Null when the skeleton has no such slot, as in Spine.
        public Slot FindSlot(string slotName)
        {
            return m_slots.Find(s => s.Name == slotName);
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        // The skeleton data as the host declares it (serialized so Instantiate copies them).
        public List<string> animationNames = new List<string>();
        public List<float> animationDurations = new List<float>();
        public List<string> slotNames = new List<string>();
        public float timeScale = 1f;

        [NonSerialized] private Skeleton m_skeleton;
        [NonSerialized] private AnimationState m_state;

        public Skeleton skeleton
        {
            get
            {
                if (m_skeleton == null)
                {
                    m_skeleton = new Skeleton(slotNames);
                }
                return m_skeleton;
            }
        }

        public AnimationState state
        {
            get
            {
                if (m_state == null)
                {
                    m_state = new AnimationState();
                }
                return m_state;
            }
        }

        // Setting a name plays it on track 0; an unknown name plays nothing; the name already on track 0 is not restarted.
        public string AnimationName
        {
            get
            {
                var entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                if (AnimationName == value && value != null)
                {
                    return;
                }
                int index = animationNames.IndexOf(value);
                if (index < 0)
                {
                    return;
                }
                var animation = new Spine.Animation();
                animation.Name = value;
                animation.Duration = animationDurations[index];
                state.SetAnimation(0, animation);
                Host.Write("anim: " + gameObject.name + ": " + value);
            }
        }

        // Host side: declares an animation of the skeleton data.
        public void AddAnimation(string animationName, float duration)
        {
            animationNames.Add(animationName);
            animationDurations.Add(duration);
        }

        // Host side: declares a slot of the skeleton data (visible at start).
        public void AddSlot(string slotName)
        {
            slotNames.Add(slotName);
            m_skeleton = null;
        }

        void Update()
        {
            if (m_state != null)
            {
                m_state.Update(Time.deltaTime * timeScale);
            }
        }
    }
}
