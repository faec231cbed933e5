using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Drags a world sprite by its 2D collider: a press over the collider and not over UI starts the
/// drag (the nearest SpriteDrag wins when several overlap), moves follow the pointer keeping the
/// grab offset, and the release ends it and, with releaseAutoBack, tweens it back.
/// </summary>
public class SpriteDrag : MonoBehaviour
{
    [Serializable]
    public class DragEvent : UnityEvent<SpriteDrag>
    {
    }

    public Transform dragTarget;
    /// <summary>
    /// The tool's tip, where it acts; tools fall back to dragTarget without one.
    /// </summary>
    public Transform triggerPos;
    public bool canDrag = true;
    public bool releaseAutoBack = true;
    public float backDuration = 0.3f;

    /// <summary>
    /// Raised when a drag begins (the touch on the sprite).
    /// </summary>
    public DragEvent onBeginDrag = new DragEvent();

    public event Action<SpriteDrag> OnBeginDragAction;
    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;
    public event Action<SpriteDrag> OnTweenBackAction;

    private Vector3 m_startLocalPos;
    private Vector3 m_grabOffset;
    private bool m_dragging;
    private bool m_goingBack;

    private void Awake()
    {
        if (!dragTarget)
        {
            dragTarget = transform;
        }
        m_startLocalPos = dragTarget.localPosition;
    }

    private void OnDisable()
    {
        m_dragging = false;
    }

    private void Update()
    {
        Vector3 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        pointer.z = dragTarget.position.z;
        if (!m_dragging)
        {
            if (canDrag && Input.GetMouseButtonDown(0) && !InputUtil.CheckMouseOnUI()
                && IsTopmostUnder(pointer))
            {
                BeginDrag(pointer);
            }
            return;
        }
        if (!canDrag)
        {
            m_dragging = false;
        }
        else if (Input.GetMouseButton(0))
        {
            dragTarget.position = pointer + m_grabOffset;
            if (OnDragAction != null)
            {
                OnDragAction(this);
            }
        }
        else
        {
            m_dragging = false;
            if (OnEndDragAction != null)
            {
                OnEndDragAction(this);
            }
            if (releaseAutoBack)
            {
                BackPosition();
            }
        }
    }

    // OverlapPointAll lists the nearest collider first: only the nearest draggable one starts.
    private bool IsTopmostUnder(Vector3 pointer)
    {
        foreach (var hit in Physics2D.OverlapPointAll(pointer))
        {
            var drag = hit.GetComponent<SpriteDrag>();
            if (drag && drag.enabled && drag.canDrag)
            {
                return drag == this;
            }
        }
        return false;
    }

    private void BeginDrag(Vector3 pointer)
    {
        // A drag that interrupts the way back keeps the spot it was going back to.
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
        m_grabOffset = dragTarget.position - pointer;
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this);
        }
        onBeginDrag.Invoke(this);
    }

    public void BackPosition()
    {
        m_dragging = false;
        m_goingBack = true;
        dragTarget.DOLocalMove(m_startLocalPos, backDuration).OnComplete(() =>
        {
            m_goingBack = false;
            if (OnTweenBackAction != null)
            {
                OnTweenBackAction(this);
            }
        });
    }
}
