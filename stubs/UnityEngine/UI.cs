// Stand-in for UnityEngine.UI: graphics (hit-tested, never drawn), Button, Toggle, ScrollRect, Mask, mesh effects.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        static readonly List<Graphic> s_enabled = new List<Graphic>();

        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        [SerializeField] Material m_Material;

        /// <summary>
        /// This setter only stores the colour. Unity's setter also marks the vertices dirty so the
        /// graphic redraws.
        /// </summary>
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public Canvas canvas
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null && c.isActiveAndEnabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public virtual void SetNativeSize()
        {
        }

        protected void StandInSetSize(float width, float height)
        {
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(width, height);
        }

        protected virtual void OnEnable()
        {
            s_enabled.Add(this);
        }

        protected virtual void OnDisable()
        {
            s_enabled.Remove(this);
        }

        // The enabled raycast-target graphics under a screen point, topmost first (canvas sorting order, then hierarchy order).
        internal static List<Graphic> StandInRaycast(Vector2 screenPoint)
        {
            s_enabled.RemoveAll(g => g == null);
            List<Graphic> hits = new List<Graphic>();
            foreach (Graphic g in s_enabled)
            {
                if (g.isActiveAndEnabled && g.raycastTarget && g.rectTransform != null && g.canvas != null
                    && RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, screenPoint) && Mask.StandInAllows(g.transform, screenPoint))
                {
                    hits.Add(g);
                }
            }
            List<Graphic> registered = new List<Graphic>(s_enabled);
            hits.Sort((a, b) =>
            {
                int c = b.canvas.sortingOrder.CompareTo(a.canvas.sortingOrder);
                if (c == 0)
                {
                    c = CompareHierarchy(b.transform, a.transform);
                }
                return c != 0 ? c : registered.IndexOf(b).CompareTo(registered.IndexOf(a));
            });
            return hits;
        }

        static List<int> HierarchyPath(Transform t)
        {
            List<int> path = new List<int>();
            for (; t != null; t = t.parent)
            {
                path.Insert(0, t.GetSiblingIndex());
            }
            return path;
        }

        static int CompareHierarchy(Transform a, Transform b)
        {
            List<int> pa = HierarchyPath(a), pb = HierarchyPath(b);
            for (int i = 0; i < pa.Count && i < pb.Count; i++)
            {
                if (pa[i] != pb[i])
                {
                    return pa[i].CompareTo(pb[i]);
                }
            }
            return pa.Count.CompareTo(pb.Count);
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        [SerializeField] int m_FillOrigin;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public int fillOrigin { get { return m_FillOrigin; } set { m_FillOrigin = value; } }

        // Sprite pixels at the canvas's 100 reference pixels per unit.
        public override void SetNativeSize()
        {
            if (m_Sprite != null)
            {
                float scale = 100f / m_Sprite.pixelsPerUnit;
                StandInSetSize(m_Sprite.rect.width * scale, m_Sprite.rect.height * scale);
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }

        public override void SetNativeSize()
        {
            if (m_Texture != null)
            {
                // This takes the whole texture. Unity's RawImage scales width and height by its
                // uvRect and rounds them.
                StandInSetSize(m_Texture.width, m_Texture.height);
            }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = string.Empty;
        [SerializeField] int m_FontSize = 14;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        /// <summary>
        /// Parent CanvasGroups are ignored here. In Unity, a CanvasGroup with interactable off also
        /// makes this false.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        /// <summary>
        /// This does nothing in the stub. Unity's Selectable selects the object in the EventSystem
        /// and switches to its pressed state here.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }

    // Normalized positions come from the content's rect against the viewport's; a drag moves the content within them.
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;

        RectTransform View { get { return viewport != null ? viewport : transform as RectTransform; } }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalized(0); }
            set { SetNormalized(0, value); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalized(1); }
            set { SetNormalized(1, value); }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                horizontalNormalizedPosition = value.x;
                verticalNormalizedPosition = value.y;
            }
        }

        static float Min(Rect r, int axis) { return axis == 0 ? r.xMin : r.yMin; }
        static float Size(Rect r, int axis) { return axis == 0 ? r.width : r.height; }

        float GetNormalized(int axis)
        {
            if (content == null)
            {
                return 0;
            }
            Rect view = RectTransformUtility.StandInWorldRect(View), c = RectTransformUtility.StandInWorldRect(content);
            float hidden = Size(c, axis) - Size(view, axis);
            if (hidden <= 0)
            {
                return Min(view, axis) > Min(c, axis) ? 1 : 0;
            }
            return (Min(view, axis) - Min(c, axis)) / hidden;
        }

        void SetNormalized(int axis, float value)
        {
            if (content == null)
            {
                return;
            }
            Rect view = RectTransformUtility.StandInWorldRect(View), c = RectTransformUtility.StandInWorldRect(content);
            float hidden = Size(c, axis) - Size(view, axis);
            float shift = Min(view, axis) - value * hidden - Min(c, axis);
            content.position += axis == 0 ? new Vector3(shift, 0, 0) : new Vector3(0, shift, 0);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null || !IsActive() || eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            Rect view = RectTransformUtility.StandInWorldRect(View), c = RectTransformUtility.StandInWorldRect(content);
            if (horizontal && c.width > view.width)
            {
                // Content stops at either edge, as with Unity's Clamped movement type. Unity's
                // default Elastic type lets content overshoot and spring back, and its inertia
                // keeps content moving after release; neither happens here.
                float h = horizontalNormalizedPosition - eventData.delta.x / (c.width - view.width);
                horizontalNormalizedPosition = Mathf.Clamp01(h);
            }
            if (vertical && c.height > view.height)
            {
                float v = verticalNormalizedPosition - eventData.delta.y / (c.height - view.height);
                verticalNormalizedPosition = Mathf.Clamp01(v);
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }

    // Clips raycasts to its rect.
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour
    {
        /// <summary>
        /// This has no effect here, since nothing is drawn. In Unity it decides whether the mask's
        /// own graphic renders.
        /// </summary>
        public bool showMaskGraphic = true;

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        internal static bool StandInAllows(Transform from, Vector2 screenPoint)
        {
            for (Transform t = from; t != null; t = t.parent)
            {
                Mask m = t.GetComponent<Mask>();
                if (m != null && m.isActiveAndEnabled && !RectTransformUtility.RectangleContainsScreenPoint(m.rectTransform, screenPoint))
                {
                    return false;
                }
            }
            return true;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio = 1f;
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }

    // Vertices and triangle indices of a graphic's mesh, as Unity's mesh effects see them.
    public class VertexHelper
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();

        public int currentVertCount { get { return m_Verts.Count; } }
        public int currentIndexCount { get { return m_Indices.Count; } }

        // Four corners as two triangles 0,1,2 and 2,3,0.
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = m_Verts.Count;
            for (int i = 0; i < 4; i++)
            {
                m_Verts.Add(verts[i]);
            }
            m_Indices.AddRange(new[] { start, start + 1, start + 2, start + 2, start + 3, start });
        }

        public void SetUIVertex(UIVertex vertex, int i) { m_Verts[i] = vertex; }

        // One vertex per triangle corner.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in m_Indices)
            {
                stream.Add(m_Verts[i]);
            }
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
