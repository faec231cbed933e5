// Stands in for UnityEngine.GameObject: components, activation (Awake/OnEnable/OnDisable), Find and tags.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal Transform m_transform;
        [NonSerialized] internal bool m_activeSelf = true;
        [NonSerialized] internal bool m_template;
        [NonSerialized] internal bool m_dontDestroy;
        [NonSerialized] string m_tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            m_name = name;
            m_template = Host.s_prefabDepth > 0;
            m_transform = new Transform();
            Attach(m_transform);
            if (!m_template)
            {
                Host.s_objects.Add(this);
                if (Host.s_buildDepth > 0)
                {
                    Host.s_built.Add(this);
                }
            }
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted; Unity throws a UnityException when setting a tag that is not
        /// defined in the tag manager.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value; } }
        /// <summary>
        /// Any int is kept; Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => !m_template && !m_destroyed && ActiveChain;

        /// <summary>activeSelf of this and every parent (what a prefab template has too).</summary>
        internal bool ActiveChain
        {
            get
            {
                for (Transform t = m_transform; t is not null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal bool Live => !m_template && Host.s_buildDepth == 0;

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_activeSelf = value;
            Reactivate(this, was);
        }

        /// <summary>Sends OnEnable/OnDisable when go's activeInHierarchy changed from was.</summary>
        internal static void Reactivate(GameObject go, bool was)
        {
            if (!go.Live || was == go.activeInHierarchy)
            {
                return;
            }
            if (was)
            {
                Deactivate(go);
                Host.PruneCoroutines();
            }
            else
            {
                Activate(go);
            }
        }

        /// <summary>Awake and OnEnable, script by script, down the active hierarchy.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                c.Wake();
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                if (child.m_gameObject.m_activeSelf)
                {
                    Activate(child.m_gameObject);
                }
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                c.Retire(true);
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                if (child.m_gameObject.m_activeSelf)
                {
                    Deactivate(child.m_gameObject);
                }
            }
        }

        internal void CollectHierarchy(List<GameObject> into)
        {
            into.Add(this);
            foreach (Transform child in m_transform.m_children)
            {
                child.m_gameObject.CollectHierarchy(into);
            }
        }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            if (!m_template && !(c is Transform))
            {
                Host.s_components.Add(c);
            }
        }

        /// <summary>Swaps the plain Transform for a RectTransform in place (as adding a UI component does).</summary>
        internal RectTransform ToRectTransform()
        {
            if (m_transform is RectTransform)
            {
                return (RectTransform)m_transform;
            }
            Transform old = m_transform;
            var rt = new RectTransform();
            rt.m_gameObject = this;
            rt.m_localRotation = old.m_localRotation;
            rt.m_localScale = old.m_localScale;
            rt.m_children = old.m_children;
            foreach (Transform child in rt.m_children)
            {
                child.m_parent = rt;
            }
            rt.m_parent = old.m_parent;
            if (old.m_parent is not null)
            {
                List<Transform> siblings = old.m_parent.m_children;
                siblings[siblings.IndexOf(old)] = rt;
            }
            rt.localPosition = old.m_localPosition;
            m_components[0] = rt;
            m_transform = rt;
            old.m_destroyed = true;
            return rt;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                return ToRectTransform();
            }
            if (componentType == typeof(Transform))
            {
                return m_transform;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (t != null && GetComponent(t) is null)
                    {
                        AddComponent(t);
                    }
                }
            }
            // An abstract componentType makes this throw; Unity logs an error and returns null
            // instead.
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            Serialization.FillDefaults(c);
            if (Live && activeInHierarchy)
            {
                c.Wake();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            Collect(list, false, true);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || ActiveChain)
            {
                Collect(list, includeInactive, false);
            }
            return list.ToArray();
        }

        void Collect<T>(List<T> into, bool includeInactive, bool selfOnly)
        {
            foreach (Component c in m_components)
            {
                if (c is T)
                {
                    into.Add((T)(object)c);
                }
            }
            if (selfOnly)
            {
                return;
            }
            foreach (Transform child in m_transform.m_children)
            {
                if (includeInactive || child.m_gameObject.m_activeSelf)
                {
                    child.m_gameObject.Collect(into, includeInactive, false);
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t is not null; t = t.m_parent)
            {
                T c = t.m_gameObject.GetComponent<T>();
                if (c != null && t.m_gameObject.ActiveChain)
                {
                    return c;
                }
            }
            return default(T);
        }

        /// <summary>
        /// A tag that is not defined just gives false here; Unity also logs an error for it.
        /// </summary>
        public bool CompareTag(string tag) => m_tag == tag;

        /// <summary>Calls methodName on every MonoBehaviour here (active objects only).</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in m_components.ToArray())
                {
                    if (c is MonoBehaviour && !c.m_destroyed && Messages.Send(c, methodName, value))
                    {
                        received = true;
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Host.EngineError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        /// <summary>An active scene object by name, or by path ("a/b", "/Root/b").</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in Host.s_objects)
            {
                if (go.m_name != parts[0] || (name.StartsWith("/") && go.m_transform.m_parent is not null))
                {
                    continue;
                }
                Transform t = parts.Length == 1 ? go.m_transform : go.m_transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                if (t is not null && t.m_gameObject.activeInHierarchy)
                {
                    return t.m_gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Any string is matched as a tag here and in FindGameObjectsWithTag; Unity throws a
        /// UnityException for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Host.s_objects)
            {
                if (go.m_tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.s_objects.FindAll(go => go.m_tag == tag && go.activeInHierarchy).ToArray();
    }
}
