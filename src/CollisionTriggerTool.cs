using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Sits beside a UGUIDrag. On every drag event, while the drag is live, it looks for one of
/// colliders under its trigger point (dragTarget position minus orginToTriggerOffset); while one is
/// there it becomes currentCollider and onTrigger is raised. Handlers that act once turn the drag off.
/// </summary>
public class CollisionTriggerTool : BaseTool
{
    [Serializable]
    public class TriggerEvent : UnityEvent<CollisionTriggerTool>
    {
    }

    public UGUIDrag drager;
    public Collider2D[] colliders;
    public TriggerEvent onTrigger = new TriggerEvent();

    public Collider2D currentCollider;

    /// <summary>
    /// Shown while dragging; draggingTips entries set to null stop showing.
    /// </summary>
    public GameObject draggingTip;
    public GameObject[] draggingTips;

    public string startDragVoicePath;

    private void Awake()
    {
        if (!drager)
        {
            drager = GetComponent<UGUIDrag>();
        }
    }

    private void OnDisable()
    {
        HideDraggingTip();
    }

    public void SetDragEnable(bool flag)
    {
        drager.enabled = flag;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        if (!enabled || IsLocked || !drager.enabled)
        {
            return;
        }
        SetTipsActive(true);
        if (!string.IsNullOrEmpty(startDragVoicePath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragVoicePath);
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (!enabled || IsLocked || !drager.enabled || colliders == null)
        {
            return;
        }
        Vector3 trigger = drager.dragTarget.position - drager.orginToTriggerOffset;
        foreach (var hit in Physics2D.OverlapPointAll(trigger))
        {
            if (Array.IndexOf(colliders, hit) >= 0)
            {
                currentCollider = hit;
                onTrigger.Invoke(this);
                return;
            }
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        HideDraggingTip();
    }

    public void HideDraggingTip()
    {
        SetTipsActive(false);
    }

    private void SetTipsActive(bool active)
    {
        if (draggingTip)
        {
            draggingTip.SetActive(active);
        }
        if (draggingTips != null)
        {
            foreach (var tip in draggingTips)
            {
                if (tip)
                {
                    tip.SetActive(active);
                }
            }
        }
    }
}
