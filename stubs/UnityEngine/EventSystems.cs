// Stand-in for UnityEngine.EventSystems: pointer events over screen-space UI, dispatched from the host's frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The eventSystem argument is dropped here; Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector2 screenPosition;
        public Vector3 worldPosition;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            eligibleForClick = false;
            useDragThreshold = true;
        }

        /// <summary>
        /// Stays 0 here, as nothing sets it; Unity's constructor gives -1, which is also the
        /// pointer id Unity uses for the left mouse button.
        /// </summary>
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public bool useDragThreshold { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }
    }

    // One pointer (the mouse or first touch the host injects), as Unity's standalone input module runs it.
    public class EventSystem
    {
        const float k_DragThreshold = 10f;

        /// <summary>
        /// Never null here; Unity's EventSystem.current is null while no EventSystem is enabled in
        /// the scene.
        /// </summary>
        static readonly EventSystem s_current = new EventSystem();
        public static EventSystem current { get { return s_current; } }

        PointerEventData m_data;
        Vector2 m_lastPosition;
        int m_lastFrame = -1;

        public bool IsPointerOverGameObject()
        {
            return UI.Graphic.StandInRaycast(Input.mousePosition).Count > 0;
        }

        // Topmost first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (UI.Graphic g in UI.Graphic.StandInRaycast(eventData.position))
            {
                raycastResults.Add(new RaycastResult { gameObject = g.gameObject, screenPosition = eventData.position, worldPosition = eventData.position });
            }
        }

        internal static void StandInReset()
        {
            s_current.m_data = null;
        }

        internal static void StandInTick()
        {
            s_current.Tick();
        }

        void Tick()
        {
            // A reset world restarts the frame count: forget the old pointer.
            if (m_data == null || Time.frameCount < m_lastFrame)
            {
                m_data = new PointerEventData(this);
                m_lastPosition = Input.mousePosition;
            }
            m_lastFrame = Time.frameCount;

            PointerEventData data = m_data;
            Vector2 pos = Input.mousePosition;
            data.position = pos;
            data.delta = pos - m_lastPosition;
            m_lastPosition = pos;
            // Only the left button is handled; Unity's standalone input module also runs press,
            // click and drag for the right and middle buttons.
            data.button = PointerEventData.InputButton.Left;
            List<UI.Graphic> hits = UI.Graphic.StandInRaycast(pos);
            GameObject over = hits.Count > 0 ? hits[0].gameObject : null;
            data.pointerCurrentRaycast = new RaycastResult { gameObject = over, screenPosition = pos, worldPosition = pos };

            if (Input.GetMouseButtonDown(0))
            {
                data.eligibleForClick = true;
                data.delta = Vector2.zero;
                data.dragging = false;
                data.useDragThreshold = true;
                data.pressPosition = pos;
                data.pointerPressRaycast = data.pointerCurrentRaycast;
                GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(over, h => h.OnPointerDown(data));
                data.pointerPress = pressed ?? GetEventHandler<IPointerClickHandler>(over);
                data.rawPointerPress = over;
                data.pointerDrag = GetEventHandler<IDragHandler>(over);
            }

            if (Input.GetMouseButtonUp(0))
            {
                Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                GameObject clickHandler = GetEventHandler<IPointerClickHandler>(over);
                if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
                {
                    Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
                }
                if (data.pointerDrag != null && data.dragging)
                {
                    Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
                }
                data.eligibleForClick = false;
                data.pointerPress = null;
                data.rawPointerPress = null;
                data.dragging = false;
                data.pointerDrag = null;
            }
            else if (Input.GetMouseButton(0) && data.pointerDrag != null && data.delta.sqrMagnitude > 0)
            {
                if (!data.dragging && (data.pressPosition - pos).sqrMagnitude >= k_DragThreshold * k_DragThreshold)
                {
                    Execute<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
                    data.dragging = true;
                }
                if (data.dragging)
                {
                    // A drag on another object than the pressed one cancels the press and its click.
                    if (data.pointerPress != data.pointerDrag)
                    {
                        Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                        data.eligibleForClick = false;
                        data.pointerPress = null;
                        data.rawPointerPress = null;
                    }
                    Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
                }
            }
        }

        static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> list = new List<T>();
            if (go == null || !go.activeInHierarchy)
            {
                return list;
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                T handler = c as T;
                Behaviour b = c as Behaviour;
                if (handler != null && (b == null || b.isActiveAndEnabled))
                {
                    list.Add(handler);
                }
            }
            return list;
        }

        /// <summary>
        /// An exception from a handler propagates and skips the remaining handlers; Unity's
        /// ExecuteEvents catches and logs each handler's exception and goes on.
        /// </summary>
        static bool Execute<T>(GameObject go, Action<T> call) where T : class
        {
            List<T> handlers = Handlers<T>(go);
            foreach (T h in handlers)
            {
                call(h);
            }
            return handlers.Count > 0;
        }

        static GameObject GetEventHandler<T>(GameObject root) where T : class
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> call) where T : class
        {
            GameObject handler = GetEventHandler<T>(root);
            if (handler != null)
            {
                Execute(handler, call);
            }
            return handler;
        }
    }
}
