/*
 * Makes an endlessly looping horizontal row from the children of Content. Each drag event shifts
 * every child by the pointer's x movement. A child that strays far enough past one edge moves to
 * the other end and becomes the first or last sibling, so sibling order must stay in left-to-right
 * order. Tapping an item away from the centre slot, at x = ItemWidth + ItemSpace, starts an eased
 * one-slot scroll in Update. That scroll locks dragging and the item buttons until it settles.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class LoopView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public bool CanDrag = true;

    public string DragSound;
    public Transform Content;
    public float ItemWidth;
    public float ItemSpace;

    [HideInInspector]
    public Transform CurrentItem;

    public GameObject Tips;

    /// <summary>
    /// 鼠标滑动速度
    /// </summary>
    public float FixMoveSpeed = 10f;

    private Vector2 DragStart;
    int MoveDirect = 1;
    float fixDis;
    bool IsNeedFix;
    bool IsClickMove;
    float smoothVelocity;
    float smoothTime = 0.3f;
    /// <summary>
    /// currentValue and lastValue track the eased progress of a click scroll; their difference is
    /// the step applied each frame.
    /// </summary>
    float currentValue;
    float lastValue;

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!CanDrag)
        {
            return;
        }
        var item = Content.GetChild(0);
        var dis = Mathf.Abs(item.localPosition.x) % (ItemWidth) - ItemSpace;
        if (dis > ItemWidth / 2)
            dis = ItemWidth - dis;
    }

    /// <summary>
    /// Folds the first item's offset from the slot grid toward the nearer slot. With ItemWidth 200
    /// and ItemSpace 10, x = -230 gives 20, and x = -350 gives 140, which is over 100, so fixDis =
    /// -60.
    /// </summary>
    void CheckPos()
    {
        var item = Content.GetChild(0);
        var dis = Mathf.Abs(item.localPosition.x) % (ItemWidth) - ItemSpace;
        if (dis > ItemWidth / 2)
            dis = -(ItemWidth - dis);
        fixDis = dis;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!CanDrag)
            return;
        // DragStart is reset after every event, so this is the movement since the previous drag
        // event, not since the drag began.
        float dragDelta = eventData.position.x - DragStart.x;

        RefresItemPos(dragDelta);

        if (dragDelta < 0)
        {
            CheckFirstItem();
        }
        else
        {
            CheckLastItem();
        }
        DragStart = eventData.position;
        AudioManager.Instance.PlayMusic(DragSound);
    }
    void CheckFirstItem()
    {
        Transform item = Content.GetChild(0);
        // With ItemWidth 200 the first item recycles once x < -300, landing one slot past the
        // current last item.
        if (item.localPosition.x < -(ItemWidth * 2 - ItemWidth / 2))
        {
            var pos = item.localPosition;
            pos.x = Content.GetChild(Content.childCount - 1).localPosition.x + ItemSpace + ItemWidth;
            item.localPosition = pos;
            item.SetAsLastSibling();
        }
    }

    void CheckLastItem()
    {
        Transform item = Content.GetChild(Content.childCount - 1);
        // With ItemWidth 200 the last item recycles once x > 900, landing one slot before the
        // current first item.
        if (item.localPosition.x > ItemWidth * 4 + ItemWidth / 2)
        {
            var pos = item.localPosition;
            pos.x = Content.GetChild(0).localPosition.x - ItemSpace - ItemWidth;
            item.localPosition = pos;
            item.SetAsFirstSibling();
        }
    }

    //刷新子物体位置
    void RefresItemPos(float delx)
    {
        for (int i = 0; i < Content.childCount; ++i)
        {
            Transform item = Content.GetChild(i);
            var pos = item.localPosition;
            pos.x += delx;
            item.localPosition = pos;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (Tips != null)
        {
            Tips.SetActive(false);
        }
        if (!CanDrag)
        {
            return;
        }

        DragStart = eventData.position;
    }


    /// <summary>
    /// 启用或停用button
    /// </summary>
    public void EnableItem(bool fag)
    {
        // Every child needs a ToolIconButton somewhere beneath it, or GetComponentInChildren
        // returns null and this throws.
        for (int i = 0; i < Content.childCount; i++)
        {
            Content.GetChild(i).GetComponentInChildren<ToolIconButton>().enabled = fag;
        }
    }

    public bool OnClickPositionCheck(Transform trans)
    {
        // A tap within 5 units of the centre slot counts as centred; otherwise the row scrolls
        // exactly one slot toward it, whatever the distance.
        if (Mathf.Abs(trans.localPosition.x - (ItemWidth + ItemSpace)) < 5)
        {
            return true;
        }
        EnableItem(false);
        CanDrag = false;
        if (trans.localPosition.x < ItemWidth + ItemSpace)
            MoveDirect = 1;
        else
            MoveDirect = -1;
        IsClickMove = true;
        return false;
    }
    void Start()
    {
        EnableItem(false);
        StartCoroutine(PlayItemMoveDelay());
        // Needs at least two children; the second one starts in the centre slot.
        CurrentItem = Content.GetChild(1);
    }

    IEnumerator PlayItemMoveDelay()
    {
        yield return new WaitForSeconds(1f);
        var pos = Content.localPosition;
        Content.localPosition = pos;
        Content.DOLocalMoveX(-550, 1.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(1f);
        Content.DOKill();
        Content.DOLocalMoveX(0, 1.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            if (Tips != null)
            {
                Tips.gameObject.SetActive(true);
            }
            EnableItem(true);
        });
    }

    void Update()
    {
        if (IsClickMove)
        {
            // With ItemWidth 200 and ItemSpace 10 this heads for 210, and the scroll ends once it
            // passes 209.
            currentValue = Mathf.SmoothDamp(currentValue, ItemWidth + ItemSpace, ref smoothVelocity, smoothTime);
            var tmpdis = MoveDirect * (currentValue - lastValue);
            // tmpdis was taken before this reset, so the final step is still applied below, after
            // drag and buttons come back on.
            if (Mathf.Abs(currentValue - ItemSpace - ItemWidth) < 1)
            {
                IsClickMove = false;
                currentValue = 0;
                lastValue = 0;
                EnableItem(true);
                CanDrag = true;
                CheckPos();
            }
            for (int i = 0; i < Content.childCount; ++i)
            {
                Transform item = Content.GetChild(i);
                var pos = item.localPosition;
                pos.x += tmpdis;
                item.localPosition = pos;
            }
            lastValue = currentValue;
            if (MoveDirect > 0)
                CheckLastItem();
            else
                CheckFirstItem();
        }
    }
}
