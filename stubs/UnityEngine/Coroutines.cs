// Stands in for Unity's coroutine types and scheduler: yield null, WaitForSeconds, WaitForEndOfFrame, nesting, async operations.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds) => m_seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Waits while keepWaiting, polled once a frame.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_additive;

        public bool isDone { get; internal set; }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>A running coroutine: a stack of iterators (nested IEnumerators) and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        int m_frame;
        float m_time;
        bool m_endOfFrame;
        Func<bool> m_until;
        Coroutine m_waitOn;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            Host.s_coroutines.Add(co);
            co.Advance();
            return co;
        }

        /// <summary>Resumes every coroutine whose wait is over, in the end-of-frame phase or the normal one.</summary>
        internal static void Tick(bool endOfFrame)
        {
            foreach (Coroutine co in Host.s_coroutines.ToArray())
            {
                if (!co.m_done && co.m_endOfFrame == endOfFrame && co.Due())
                {
                    co.Advance();
                }
            }
            Host.s_coroutines.RemoveAll(c => c.m_done);
        }

        bool Due()
        {
            try
            {
                return Time.frameCount >= m_frame && Time.time + 1e-5f >= m_time && (m_waitOn == null || m_waitOn.m_done)
                    && (m_until == null || m_until());
            }
            catch (Exception e)
            {
                Host.ReportException(e);
                m_done = true;
                return false;
            }
        }

        void Advance()
        {
            while (!m_done)
            {
                if (m_stack.Count == 0)
                {
                    m_done = true;
                    // A coroutine waiting on this one resumes at once, as in Unity.
                    foreach (Coroutine waiter in Host.s_coroutines.ToArray())
                    {
                        if (waiter.m_waitOn == this && !waiter.m_done)
                        {
                            waiter.m_waitOn = null;
                            waiter.Advance();
                        }
                    }
                    return;
                }
                IEnumerator top = m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Host.ReportException(e);
                    m_done = true;
                    return;
                }
                if (!more)
                {
                    m_stack.Pop();
                }
                else if (top.Current is IEnumerator && !(top.Current is CustomYieldInstruction))
                {
                    m_stack.Push((IEnumerator)top.Current);
                }
                else
                {
                    Wait(top.Current);
                    return;
                }
            }
        }

        void Wait(object y)
        {
            m_frame = Time.frameCount + 1;
            m_time = float.MinValue;
            m_endOfFrame = false;
            m_until = null;
            m_waitOn = null;
            if (y is WaitForSeconds)
            {
                m_time = Time.time + ((WaitForSeconds)y).m_seconds;
            }
            else if (y is WaitForEndOfFrame)
            {
                m_endOfFrame = true;
                m_frame = Host.s_inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
            }
            else if (y is Coroutine)
            {
                m_waitOn = (Coroutine)y;
            }
            else if (y is AsyncOperation)
            {
                var op = (AsyncOperation)y;
                m_until = () => op.isDone;
            }
            else if (y is CustomYieldInstruction)
            {
                var custom = (CustomYieldInstruction)y;
                m_until = () => !custom.keepWaiting;
            }
        }
    }
}
