using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A tool the player drags. It may be locked behind a purchase or a video: while locked it cannot be
/// dragged (UGUIDrag asks IsLocked) and a tap opens the mini store of its shop type.
/// </summary>
public class BaseTool : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
    public enum LockType
    {
        None = 0,
        Iap = 1,
        Video = 2
    }

    [Header("Unlock Setting")]
    public string id;
    public LockType lockType = LockType.None;
    public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.Full_Decora;

    private bool m_locked;

    public bool IsLocked
    {
        get { return m_locked; }
    }

    protected virtual void Start()
    {
        m_locked = lockType != LockType.None && !UnlockManager.instance.GetToolUnlockStatus(this);
    }

    public void Unlock()
    {
        UnlockManager.instance.SaveToolUnlock(this);
        m_locked = false;
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!m_locked || eventData.dragging)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");
        var popUp = BasePopUp.Show<IapPopUp>("MiniIapPopup");
        popUp.shopType = iapShopType;
        if (lockType == LockType.Video)
        {
            popUp.SetVideoUnlockCallback(id, Unlock);
        }
    }
}
