// Stands in for DOTween (DG.Tweening): tweens, sequences, eases, settings and the engine that ticks them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Holds only some of DOTween's ease types. DOTween also has Unset and the Quad, Cubic, Quint,
    /// Expo, Circ, Elastic and Bounce families, so these numeric values differ from the real enum.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        OutQuad,
        InQuart,
        OutQuart,
        InOutQuart,
        InBack,
        OutBack,
        InOutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            TweenEngine.Add(s);
            return s;
        }
    }

    public abstract class Tween
    {
        internal UnityEngine.Object m_Target;
        internal float m_Delay;
        internal float m_Duration;
        internal int m_Loops = 1;
        internal LoopType m_LoopType = LoopType.Restart;
        internal Ease m_Ease = Ease.OutQuad;
        internal TweenCallback m_OnComplete;
        internal Sequence m_Parent;
        internal bool m_Active = true;
        internal bool m_Started;
        internal bool m_Complete;
        internal float m_Position;
        int m_Loop;

        // Seconds from start (delay included) to the end of the last loop; infinite with -1 loops.
        internal float FullDuration
        {
            get { return m_Loops < 0 ? float.PositiveInfinity : m_Delay + m_Duration * m_Loops; }
        }

        internal bool TargetDestroyed
        {
            get { return (object)m_Target != null && m_Target == null; }
        }

        // Reads the start value(s), once, when the tween first starts after its delay.
        internal virtual void Startup()
        {
        }

        // Applies the state at 'time' seconds into the current loop (0..m_Duration, yoyo already folded in).
        internal abstract void Apply(float time);

        // A new loop begins (sequences rewind their content).
        internal virtual void OnLoopStart()
        {
        }

        // Goes to 'position' seconds after the tween began (delay included); true once it is complete.
        internal bool Goto(float position)
        {
            if (position < m_Delay)
            {
                return false;
            }
            if (!m_Started)
            {
                m_Started = true;
                Startup();
            }
            float t = position - m_Delay;
            bool done = m_Loops >= 0 && (m_Duration <= 0f || t >= m_Duration * m_Loops);
            int loop = 0;
            float local = m_Duration;
            if (done)
            {
                loop = Math.Max(m_Loops - 1, 0);
            }
            else if (m_Duration > 0f)
            {
                loop = (int)(t / m_Duration);
                local = t - loop * m_Duration;
            }
            if (loop != m_Loop)
            {
                // Finish the loop being left (so a sequence's last steps and callbacks still happen).
                Apply(m_LoopType == LoopType.Yoyo && m_Loop % 2 == 1 ? 0f : m_Duration);
                m_Loop = loop;
                OnLoopStart();
            }
            bool reversed = m_LoopType == LoopType.Yoyo && loop % 2 == 1;
            Apply(reversed ? m_Duration - local : local);
            if (done && !m_Complete)
            {
                m_Complete = true;
                TweenEngine.Invoke(m_OnComplete);
            }
            return done;
        }

        // Back to the start values of the first loop (used when a looping sequence restarts).
        internal void Rewind()
        {
            if (m_Started)
            {
                m_Complete = false;
                m_Loop = 0;
                Apply(0f);
            }
        }

        internal void DoKill(bool complete)
        {
            if (!m_Active)
            {
                return;
            }
            if (complete && m_Loops >= 0 && !m_Complete)
            {
                Goto(FullDuration);
            }
            m_Active = false;
        }
    }

    public class Tweener : Tween
    {
        internal Action m_Capture;
        internal Action<float> m_Set;

        internal override void Startup()
        {
            m_Capture();
        }

        internal override void Apply(float time)
        {
            float fraction = m_Duration > 0f ? time / m_Duration : 1f;
            m_Set(TweenEngine.Evaluate(m_Ease, fraction));
        }
    }

    public sealed class Sequence : Tween
    {
        // A nested tween or a callback placed at a time on the sequence's timeline.
        struct Item
        {
            public float At;
            public Tween Tween;
            public TweenCallback Callback;
        }

        readonly List<Item> m_Items = new List<Item>();
        float m_LastTime = -1f;

        internal Sequence()
        {
            m_Ease = Ease.Linear;
        }

        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            m_Items.Add(new Item { At = at, Tween = tween, Callback = callback });
        }

        internal override void Apply(float time)
        {
            foreach (Item item in m_Items)
            {
                if (time < item.At)
                {
                    continue;
                }
                if (item.Tween == null)
                {
                    if (m_LastTime < item.At)
                    {
                        TweenEngine.Invoke(item.Callback);
                    }
                }
                else if (!item.Tween.m_Complete && !item.Tween.TargetDestroyed)
                {
                    item.Tween.Goto(time - item.At);
                }
            }
            m_LastTime = time;
        }

        internal override void OnLoopStart()
        {
            m_LastTime = -1f;
            for (int i = m_Items.Count - 1; i >= 0; i--)
            {
                if (m_Items[i].Tween != null && !m_Items[i].Tween.TargetDestroyed)
                {
                    m_Items[i].Tween.Rewind();
                }
            }
        }

        internal void KillNested()
        {
            foreach (Item item in m_Items)
            {
                if (item.Tween != null)
                {
                    item.Tween.m_Active = false;
                }
            }
        }
    }

    // Ticked once per frame by the stand-in engine after Update and coroutines.
    internal static class TweenEngine
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            s_Tweens.Add(t);
        }

        internal static Tweener To(UnityEngine.Object target, float duration, Action capture, Action<float> set)
        {
            Tweener t = new Tweener();
            t.m_Target = target;
            t.m_Duration = duration;
            t.m_Capture = capture;
            t.m_Set = set;
            Add(t);
            return t;
        }

        internal static void Tick(float scaledDelta, float unscaledDelta)
        {
            // Tweens created during this tick (in callbacks) start on the next one.
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.m_Active || t.m_Parent != null)
                {
                    continue;
                }
                if (t.TargetDestroyed)
                {
                    t.m_Active = false;
                    continue;
                }
                // Only scaledDelta is used, so every tween runs on scaled time. That matches
                // DOTween's default, but there is no SetUpdate here to move a tween to unscaled
                // time, so unscaledDelta is ignored.
                t.m_Position += scaledDelta;
                if (t.Goto(t.m_Position))
                {
                    Kill(t, false);
                }
            }
            s_Tweens.RemoveAll(t => !t.m_Active || t.m_Parent != null);
        }

        internal static void Reset()
        {
            foreach (Tween t in s_Tweens)
            {
                Kill(t, false);
            }
            s_Tweens.Clear();
        }

        internal static void Kill(Tween t, bool complete)
        {
            t.DoKill(complete);
            Sequence s = t as Sequence;
            if (s != null)
            {
                s.KillNested();
            }
        }

        // Kills the running top-level tweens whose target is 'target'; returns how many.
        internal static int KillTarget(UnityEngine.Object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (t.m_Active && t.m_Parent == null && ReferenceEquals(t.m_Target, target))
                {
                    Kill(t, complete);
                    count++;
                }
            }
            return count;
        }

        // Callbacks are guarded like DOTween's safe mode: an error is logged, the tweens go on.
        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogError("tween callback: " + e.Message);
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            const float s = 1.70158f;
            const float s2 = s * 1.525f;
            const float halfPi = (float)(Math.PI / 2);
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * halfPi);
                case Ease.OutSine:
                    return (float)Math.Sin(t * halfPi);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuart:
                    return t * t * t * t;
                case Ease.OutQuart:
                    t -= 1f;
                    return 1f - t * t * t * t;
                case Ease.InOutQuart:
                    if (t < 0.5f)
                    {
                        return 8f * t * t * t * t;
                    }
                    t -= 1f;
                    return 1f - 8f * t * t * t * t;
                case Ease.InBack:
                    return t * t * ((s + 1f) * t - s);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.InOutBack:
                    t *= 2f;
                    if (t < 1f)
                    {
                        return 0.5f * (t * t * ((s2 + 1f) * t - s2));
                    }
                    t -= 2f;
                    return 0.5f * (t * t * ((s2 + 1f) * t + s2) + 2f);
                default:
                    return -t * (t - 2f);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_Delay = delay;
            return t;
        }

        // loops = -1 repeats forever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.m_Loops = loops == 0 ? 1 : loops;
            t.m_LoopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            t.m_Parent = s;
            s.Add(s.m_Duration, t, null);
            s.m_Duration += t.FullDuration;
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.m_Duration += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(s.m_Duration, null, callback);
            return s;
        }
    }

    public static class TweenExtensions
    {
        // Tweens autoplay, so Play only hands the tween back for chaining.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        // Like DOTween, a null tween is ignored.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                TweenEngine.Kill(t, complete);
            }
        }

        /// <summary>
        /// DOTween returns a YieldInstruction here, while this returns a CustomYieldInstruction;
        /// both keep a coroutine waiting when yielded.
        /// </summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new TweenWait(t);
        }

        // Keeps a coroutine waiting until the tween completes or is killed.
        sealed class TweenWait : CustomYieldInstruction
        {
            readonly Tween m_Tween;

            public TweenWait(Tween tween)
            {
                m_Tween = tween;
            }

            public override bool keepWaiting
            {
                get { return m_Tween.m_Active && !m_Tween.m_Complete; }
            }
        }
    }
}
