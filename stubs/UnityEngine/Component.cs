// Stands in for UnityEngine.Component, Behaviour and MonoBehaviour: lifecycle messages, coroutines, Invoke, SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;
        [NonSerialized] internal bool m_awoken;
        [NonSerialized] internal bool m_started;
        /// <summary>OnEnable sent and OnDisable not yet.</summary>
        [NonSerialized] internal bool m_enabledState;
        [NonSerialized] Messages.FrameSet m_frame;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.m_transform;
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
        internal override string GetName() => m_gameObject.m_name;
        internal override void SetName(string value) => m_gameObject.m_name = value;
        internal virtual bool IsEnabled => true;
        internal Messages.FrameSet Frame => m_frame ?? (m_frame = Messages.Frame(GetType()));

        /// <summary>Gets Start/Update: alive, enabled, on an active object.</summary>
        internal bool IsRunnable => !m_destroyed && !m_destroying && IsEnabled && m_gameObject.activeInHierarchy;

        internal bool SendLifecycle(string message)
        {
            MethodInfo m = Messages.Find(GetType(), message);
            if (m == null)
            {
                return false;
            }
            Messages.Call(this, m, null);
            return true;
        }

        /// <summary>Awake once, then OnEnable when enabled.</summary>
        internal void Wake()
        {
            if (!m_awoken)
            {
                m_awoken = true;
                SendLifecycle("Awake");
            }
            if (!m_enabledState && IsRunnable)
            {
                m_enabledState = true;
                SendLifecycle("OnEnable");
            }
        }

        /// <summary>OnDisable (disable) or OnDestroy (!disable) when due.</summary>
        internal void Retire(bool disable)
        {
            if (disable && m_enabledState)
            {
                m_enabledState = false;
                SendLifecycle("OnDisable");
            }
            else if (!disable && m_awoken)
            {
                m_awoken = false;
                SendLifecycle("OnDestroy");
            }
        }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
        public bool CompareTag(string tag) => m_gameObject.CompareTag(tag);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => m_gameObject.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => m_gameObject.SendMessage(methodName, null, options);
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                if (!m_awoken || !m_gameObject.Live)
                {
                    return;
                }
                if (value)
                {
                    Wake();
                }
                else
                {
                    Retire(true);
                }
            }
        }

        public bool isActiveAndEnabled => m_enabled && m_gameObject.activeInHierarchy;
        internal override bool IsEnabled => m_enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs routine up to its first yield now; null (with an error) on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_gameObject.activeInHierarchy || m_destroying)
            {
                Host.EngineError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Host.s_coroutines)
            {
                if (ReferenceEquals(co.m_owner, this))
                {
                    co.m_done = true;
                }
            }
        }

        public void Invoke(string methodName, float time) => Host.s_invokes.Add(new Invocation { target = this, method = methodName, time = Time.time + time });
        public void CancelInvoke() => Host.s_invokes.RemoveAll(i => ReferenceEquals(i.target, this));
        public void CancelInvoke(string methodName) => Host.s_invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.method == methodName);
        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>Script messages by name: the most-derived declaration, private or not, up the class chain.</summary>
    internal static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        /// <summary>The per-frame messages of a type, looked up once.</summary>
        internal sealed class FrameSet
        {
            public MethodInfo update;
            public MethodInfo lateUpdate;
        }

        static readonly Dictionary<Type, FrameSet> s_frame = new Dictionary<Type, FrameSet>();

        internal static FrameSet Frame(Type type)
        {
            FrameSet set;
            if (!s_frame.TryGetValue(type, out set))
            {
                set = new FrameSet { update = Find(type, "Update"), lateUpdate = Find(type, "LateUpdate") };
                s_frame[type] = set;
            }
            return set;
        }

        /// <summary>The parameterless method called name, or null.</summary>
        internal static MethodInfo Find(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!s_cache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                s_cache[type] = byName;
            }
            MethodInfo found;
            if (!byName.TryGetValue(name, out found))
            {
                found = Lookup(type, name, m => m.GetParameters().Length == 0);
                byName[name] = found;
            }
            return found;
        }

        static MethodInfo Lookup(Type type, string name, Func<MethodInfo, bool> fits)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && fits(m))
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        /// <summary>SendMessage: a one-parameter method taking value, else a parameterless one.</summary>
        internal static bool Send(Component target, string name, object value)
        {
            MethodInfo m = Lookup(target.GetType(), name, f =>
            {
                ParameterInfo[] ps = f.GetParameters();
                return ps.Length == 0 || (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)));
            });
            if (m == null)
            {
                return false;
            }
            Call(target, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            return true;
        }

        /// <summary>Calls a message; an IEnumerator result runs as a coroutine; exceptions are logged.</summary>
        internal static void Call(Component target, MethodInfo m, object[] args)
        {
            try
            {
                var routine = m.Invoke(target, args) as IEnumerator;
                if (routine != null && target is MonoBehaviour)
                {
                    ((MonoBehaviour)target).StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                Host.ReportException(e);
            }
        }
    }
}
