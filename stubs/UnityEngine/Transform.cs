// Stands in for UnityEngine.Transform and RectTransform: hierarchy, sibling order, local/world pose, anchors.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        // For a RectTransform, x and y hold anchoredPosition (see RectTransform.LocalPosition).
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal List<Transform> m_children = new List<Transform>();

        internal Transform()
        {
        }

        internal virtual Vector3 LocalPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
        public Transform root => m_parent is null ? this : m_parent.root;
        public int childCount => m_children.Count;
        public Vector3 localPosition { get { return LocalPosition; } set { LocalPosition = value; } }

        public Vector3 position
        {
            get { return m_parent is null ? LocalPosition : m_parent.TransformPoint(LocalPosition); }
            set { LocalPosition = m_parent is null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }

        public Quaternion rotation
        {
            get { return m_parent is null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        public Vector3 lossyScale => m_parent is null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = LocalPosition + m_localRotation * Vector3.Scale(m_localScale, point);
            return m_parent is null ? p : m_parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = m_parent is null ? point : m_parent.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(m_localRotation) * (p - LocalPosition), m_localScale);
        }

        static Vector3 Divide(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool was = m_gameObject.activeInHierarchy;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                m_localScale = p is null ? scale : Divide(scale, p.lossyScale);
            }
            GameObject.Reactivate(m_gameObject, was);
        }

        /// <summary>Moves this to the end of p's children, no messages, local values kept.</summary>
        internal void SetParentRaw(Transform p)
        {
            if (m_parent is not null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = p;
            if (p is not null)
            {
                p.m_children.Add(this);
            }
        }

        public Transform GetChild(int index) => m_children[index];

        /// <summary>A descendant by path of child names ("a/b"), inactive ones included.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.m_children)
                {
                    if (child.m_gameObject.m_name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next is null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        /// <summary>
        /// Every root object reports 0 here, whereas Unity gives a root's place in its scene's root
        /// list.
        /// </summary>
        public int GetSiblingIndex() => m_parent is null ? 0 : m_parent.m_children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            // A root keeps its place here, unlike Unity, which reorders root objects within the
            // scene.
            if (m_parent is null)
            {
                return;
            }
            List<Transform> siblings = m_parent.m_children;
            siblings.Remove(this);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        /// <summary>
        /// This enumerates a copy of the child list, so children moved during a foreach are still
        /// visited, whereas Unity walks the live list by index, where such moves can skip children.
        /// </summary>
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
    }

    /// <summary>anchoredPosition is the pivot's offset from the anchor reference point in the parent's rect;
    /// it is what is stored, so it stays put when the parent resizes, as in Unity.</summary>
    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        internal override Vector3 LocalPosition
        {
            get
            {
                Vector2 a = AnchorReference();
                return new Vector3(m_localPosition.x + a.x, m_localPosition.y + a.y, m_localPosition.z);
            }
            set
            {
                Vector2 a = AnchorReference();
                m_localPosition = new Vector3(value.x - a.x, value.y - a.y, value.z);
            }
        }

        Rect ParentRect => m_parent is RectTransform ? ((RectTransform)m_parent).rect : new Rect(0f, 0f, 0f, 0f);

        /// <summary>The anchors' point for the pivot, relative to the parent's pivot.</summary>
        Vector2 AnchorReference()
        {
            Rect pr = ParentRect;
            Vector2 min = pr.min + Vector2.Scale(pr.size, anchorMin);
            Vector2 max = pr.min + Vector2.Scale(pr.size, anchorMax);
            return min + Vector2.Scale(max - min, pivot);
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_localPosition.x, m_localPosition.y); }
            set { m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
        }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>In local space, relative to the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta + Vector2.Scale(ParentRect.size, anchorMax - anchorMin);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
