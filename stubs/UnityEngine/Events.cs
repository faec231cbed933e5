// Stand-in for UnityEngine.Events: UnityAction, UnityEvent with runtime and persistent (editor-wired) listeners.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase : StandIn.ICloneRemappable
    {
        // An editor-wired call: a method on a Unity object, with an optional fixed argument.
        class PersistentCall
        {
            public Object target;
            public MethodInfo method;
            public bool hasArgument;
            public object argument;
        }

        List<PersistentCall> m_persistent;
        List<Delegate> m_runtime;

        List<PersistentCall> Persistent { get { return m_persistent ?? (m_persistent = new List<PersistentCall>()); } }
        List<Delegate> Runtime { get { return m_runtime ?? (m_runtime = new List<Delegate>()); } }

        protected void AddRuntime(Delegate call) { Runtime.Add(call); }

        protected void RemoveRuntime(Delegate call)
        {
            Runtime.RemoveAll(d => d.Target == call.Target && d.Method == call.Method);
        }

        public void RemoveAllListeners() { Runtime.Clear(); }

        protected void AddPersistent(Delegate call, bool hasArgument, object argument)
        {
            Object target = call.Target as Object;
            if (ReferenceEquals(target, null))
            {
                throw new ArgumentException("A persistent listener must be a method of a UnityEngine.Object: " + call.Method.Name);
            }
            Persistent.Add(new PersistentCall { target = target, method = call.Method, hasArgument = hasArgument, argument = argument });
        }

        public int GetPersistentEventCount() { return Persistent.Count; }
        public Object GetPersistentTarget(int index) { return Persistent[index].target; }
        public string GetPersistentMethodName(int index) { return Persistent[index].method.Name; }

        // Persistent calls first, then runtime ones, over a snapshot; a destroyed target is skipped.
        protected void InvokeAll(object[] args)
        {
            PersistentCall[] persistent = Persistent.ToArray();
            Delegate[] runtime = Runtime.ToArray();
            foreach (PersistentCall call in persistent)
            {
                if (call.target == null)
                {
                    continue;
                }
                object[] callArgs = call.hasArgument ? new object[] { call.argument } : (call.method.GetParameters().Length == 0 ? null : args);
                Call(call.method, call.target, callArgs);
            }
            foreach (Delegate d in runtime)
            {
                Object unityTarget = d.Target as Object;
                if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
                {
                    continue;
                }
                Call(d.Method, d.Target, args);
            }
        }

        static void Call(MethodInfo method, object target, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        // A copy for a clone made by Instantiate: persistent calls only, their objects remapped to the clone's.
        public object CloneRemapped(Func<Object, Object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (PersistentCall call in Persistent)
            {
                object argument = call.argument is Object ? remap((Object)call.argument) : call.argument;
                copy.Persistent.Add(new PersistentCall { target = remap(call.target), method = call.method, hasArgument = call.hasArgument, argument = argument });
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddRuntime(call); }
        public void RemoveListener(UnityAction call) { RemoveRuntime(call); }
        public void Invoke() { InvokeAll(null); }

        // Editor wiring (host side): a call to a method of a Unity object, kept by Instantiate.
        public void AddPersistentListener(UnityAction call) { AddPersistent(call, false, null); }

        // Editor wiring with a fixed argument (an object, int, float, string or bool set in the inspector).
        public void AddPersistentListener<T>(UnityAction<T> call, T argument) { AddPersistent(call, true, argument); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddRuntime(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveRuntime(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }

        // Editor wiring (host side): a dynamic call that receives the event's argument.
        public void AddPersistentListener(UnityAction<T0> call) { AddPersistent(call, false, null); }

        // Editor wiring with a fixed argument in place of the event's.
        public void AddPersistentListener<T>(UnityAction<T> call, T argument) { AddPersistent(call, true, argument); }

        // Editor wiring of a method that takes no argument.
        public void AddPersistentListener(UnityAction call) { AddPersistent(call, false, null); }
    }
}
