// Stands in for UnityEngine.Object: null-when-destroyed, Destroy, DontDestroyOnLoad and Instantiate (hierarchy clone with serialized fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal string m_name = "";
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] internal bool m_destroying;
        /// <summary>Loaded from Resources: a project asset, which Destroy refuses.</summary>
        [NonSerialized] internal bool m_asset;

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() => m_name;
        internal virtual void SetName(string value) => m_name = value;
        static bool IsNull(Object o) => o is null || o.m_destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        /// <summary>Destroys at the end of the frame in which delay has passed.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj) && !RefusedAsset(obj, false))
            {
                Host.QueueDestroy(obj, t);
            }
        }

        /// <summary>Unity's old name for Destroy.</summary>
        public static void DestroyObject(Object obj) => Destroy(obj, 0f);
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!RefusedAsset(obj, allowDestroyingAssets))
            {
                DestroyNow(obj);
            }
        }

        /// <summary>As Unity: an asset is destroyed only by DestroyImmediate(asset, true); else an error.</summary>
        static bool RefusedAsset(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj) || !obj.m_asset || allowDestroyingAssets)
            {
                return false;
            }
            Host.EngineError("Destroying assets is not permitted to avoid data loss (" + obj.name + ").");
            return true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go is null && target is Component)
            {
                go = ((Component)target).m_gameObject;
            }
            if (go is not null)
            {
                go.transform.root.gameObject.m_dontDestroy = true;
            }
        }

        /// <summary>The scripts and components (not transforms) of active scene objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            // Only components are searched, so asking for GameObject finds nothing here, unlike
            // Unity, which also returns the active GameObjects.
            foreach (Component c in Host.s_components)
            {
                if (c is T && !c.m_destroyed && c.m_gameObject.activeInHierarchy)
                {
                    found.Add((T)(Object)c);
                }
            }
            return found.ToArray();
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.m_destroyed || o.m_destroying)
            {
                return;
            }
            if (o is GameObject)
            {
                DestroyGameObject((GameObject)o);
            }
            else if (o is Transform)
            {
                Host.EngineError("Can't destroy Transform component of '" + o.name + "'. If you want to destroy the game object,"
                    + " please call 'Destroy' on the game object instead.");
            }
            else if (o is Component)
            {
                var c = (Component)o;
                c.m_destroying = true;
                c.Retire(true);
                c.Retire(false);
                c.m_destroyed = true;
                c.m_gameObject.m_components.Remove(c);
                Host.s_components.Remove(c);
                Host.PruneCoroutines();
            }
            else
            {
                o.m_destroyed = true;
            }
        }

        /// <summary>OnDisable then OnDestroy for the whole hierarchy, then gone.</summary>
        static void DestroyGameObject(GameObject root)
        {
            var all = new List<GameObject>();
            root.CollectHierarchy(all);
            foreach (GameObject go in all)
            {
                go.m_destroying = true;
                foreach (Component c in go.m_components)
                {
                    c.m_destroying = true;
                }
            }
            Host.PruneCoroutines();
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    c.Retire(true);
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    c.Retire(false);
                }
            }
            root.m_transform.SetParentRaw(null);
            foreach (GameObject go in all)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components)
                {
                    c.m_destroyed = true;
                }
            }
            Host.s_objects.RemoveAll(g => g.m_destroyed);
            Host.s_components.RemoveAll(c => c.m_destroyed);
        }

        public static Object Instantiate(Object original) => Clone(original, null, true, false, Vector3.zero, Quaternion.identity);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, false, Vector3.zero, Quaternion.identity);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
            => Clone(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, true, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Instantiate((Object)original, position, rotation, parent);

        static Object Clone(Object original, Transform parent, bool worldStays, bool setPose, Vector3 pos, Quaternion rot)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original as Component)?.m_gameObject;
            if (src is null)
            {
                // A shallow copy: fields holding collections or other objects are shared with the
                // original, so changing such data on the clone changes the original too, unlike
                // Unity, where an instantiated object is independent of its source.
                var copy = (Object)original.MemberwiseClone();
                copy.m_name = original.m_name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(src, map);
            Func<Object, Object> remap = o =>
            {
                Object mapped;
                return o is not null && map.TryGetValue(o, out mapped) ? mapped : o;
            };
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    Serialization.CopyFields(pair.Key, pair.Value, remap);
                }
            }
            root.m_name = src.m_name + "(Clone)";
            Transform t = root.m_transform;
            Transform st = src.m_transform;
            t.SetParentRaw(parent);
            if (setPose)
            {
                t.position = pos;
                t.rotation = rot;
            }
            else if (worldStays)
            {
                t.position = st.position;
                t.rotation = st.rotation;
            }
            if (!root.m_template && Host.s_buildDepth == 0)
            {
                GameObject.Activate(root);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.m_name);
            go.m_activeSelf = src.m_activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            if (src.m_transform is RectTransform)
            {
                go.ToRectTransform();
            }
            map[src] = go;
            map[src.m_transform] = go.m_transform;
            foreach (Component c in src.m_components)
            {
                if (!(c is Transform))
                {
                    var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(clone);
                    map[c] = clone;
                }
            }
            foreach (Transform child in src.m_transform.m_children)
            {
                CloneTree(child.m_gameObject, map).m_transform.SetParentRaw(go.m_transform);
            }
            return go;
        }
    }

    /// <summary>Which fields Unity would serialize, and copying them as Instantiate does.</summary>
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly s_stubs = typeof(Object).Assembly;

        /// <summary>Serialized fields up the class chain: all but [NonSerialized] for stand-in types, public or
        /// [SerializeField] ones of serializable types for the game's.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (s_fields.TryGetValue(type, out result))
            {
                return result;
            }
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (t.Assembly == s_stubs || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && IsSerializable(f.FieldType)))
                    {
                        list.Add(f);
                    }
                }
            }
            result = list.ToArray();
            s_fields[type] = result;
            return result;
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(ICloneRemappable).IsAssignableFrom(t))
            {
                return true;
            }
            // Arrays of arrays and lists of lists pass this check by recursion, unlike Unity,
            // which does not serialize a collection whose elements are themselves collections.
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0]);
            }
            return IsPlainSerializable(t) || (t.IsValueType && t.Assembly == s_stubs);
        }

        /// <summary>A [Serializable] class or struct of the game or the stand-ins.</summary>
        static bool IsPlainSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        internal static void CopyFields(object src, object dst, Func<Object, Object> remap, int depth = 0)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                f.SetValue(dst, CloneValue(f.GetValue(src), remap, depth));
            }
        }

        static object CloneValue(object v, Func<Object, Object> remap, int depth)
        {
            if (v == null)
            {
                return null;
            }
            if (v is Object)
            {
                return remap((Object)v);
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string)
            {
                return v;
            }
            if (v is ICloneRemappable)
            {
                return ((ICloneRemappable)v).CloneRemapped(remap);
            }
            if (v is Array)
            {
                var a = (Array)v;
                Array b = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    b.SetValue(CloneValue(a.GetValue(i), remap, depth), i);
                }
                return b;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                {
                    list.Add(CloneValue(e, remap, depth));
                }
                return list;
            }
            if (IsPlainSerializable(t) && depth < 10)
            {
                object copy = t.IsValueType ? v : New(t);
                CopyFields(v, copy, remap, depth + 1);
                return copy;
            }
            return v;
        }

        static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>Deserialized fields are never null: strings "", arrays and lists empty, plain classes new.</summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                Type t = f.FieldType;
                if (f.DeclaringType.Assembly == s_stubs || t.IsValueType || t.IsAbstract || typeof(Object).IsAssignableFrom(t)
                    || f.GetValue(target) != null || depth >= 7)
                {
                    continue;
                }
                object value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t);
                f.SetValue(target, value);
                if (IsPlainSerializable(t))
                {
                    FillDefaults(value, depth + 1);
                }
            }
        }
    }
}
