using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a UI element with the pointer (screen-space overlay: world position is screen pixels) and,
/// when released, tweens it back to where the drag began unless releaseAutoBack is off.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RectTransform dragTarget;
    public bool releaseAutoBack = true;
    public float backDuration = 0.3f;

    /// <summary>
    /// dragTarget's position minus the point where the tool acts (its trigger), so that moving
    /// dragTarget to spot + orginToTriggerOffset puts the trigger on the spot.
    /// </summary>
    public Vector3 orginToTriggerOffset;

    public UnityEvent onBeginDrag = new UnityEvent();
    public UnityEvent onEndDrag = new UnityEvent();

    public event Action<UGUIDrag> OnTweenOverAction;

    private BaseTool m_tool;
    private Vector3 m_startLocalPos;
    private Vector2 m_lastPointer;
    private bool m_dragging;
    private bool m_goingBack;

    public bool IsDragging
    {
        get { return m_dragging; }
    }

    private void Awake()
    {
        if (!dragTarget)
        {
            dragTarget = transform as RectTransform;
        }
        m_tool = GetComponent<BaseTool>();
        m_startLocalPos = dragTarget.localPosition;
    }

    private void OnDisable()
    {
        m_dragging = false;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enabled || (m_tool && m_tool.IsLocked))
        {
            return;
        }
        // A drag that interrupts the way back keeps the slot it was going back to.
        if (m_goingBack)
        {
            dragTarget.DOKill();
            m_goingBack = false;
        }
        else
        {
            m_startLocalPos = dragTarget.localPosition;
        }
        m_dragging = true;
        m_lastPointer = eventData.position;
        onBeginDrag.Invoke();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!enabled || !m_dragging)
        {
            return;
        }
        Vector2 delta = eventData.position - m_lastPointer;
        m_lastPointer = eventData.position;
        dragTarget.position += new Vector3(delta.x, delta.y, 0);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!enabled || !m_dragging)
        {
            return;
        }
        m_dragging = false;
        onEndDrag.Invoke();
        if (releaseAutoBack)
        {
            BackPosition();
        }
    }

    /// <summary>
    /// Tweens dragTarget back to its start; a negative duration means backDuration.
    /// </summary>
    public void BackPosition(float duration = -1)
    {
        m_dragging = false;
        m_goingBack = true;
        dragTarget.DOLocalMove(m_startLocalPos, duration < 0 ? backDuration : duration).OnComplete(() =>
        {
            m_goingBack = false;
            if (OnTweenOverAction != null)
            {
                OnTweenOverAction(this);
            }
        });
    }
}
