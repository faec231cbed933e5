/*
 * Makes an icon act as a button or toggle that can be locked behind a purchase or a video. Start
 * adds a lock overlay and disables the toggle when UnlockManager reports the icon as locked.
 * Clicking a locked icon opens the video unlock popup or the purchase popup, and a completed video
 * unlock runs OnUnlock. Clicking an unlocked icon fires onClickEvent directly, or through the
 * Toggle when one exists, and then only on switching on.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToolIconButton : MonoBehaviour, IPointerClickHandler
{
    #region Unlock Setting

    [Header("Unlock Setting")]
    public string id;
    public LockType lockType = LockType.None;
    public Sprite iapUnlockSprite;
    public Sprite adUnlockSprite;
    public Material unlockMat;
    public Vector2 lockImgPos;
    private Toggle m_tg;
    /// <summary>
    /// Last toggle value seen, so OnToggleChange fires only on off-to-on changes.
    /// </summary>
    private bool m_tg_default;
    /// <summary>
    /// Set in Start while the icon is locked and nulled by Unlock; OnPointerClick uses it to choose
    /// the locked path.
    /// </summary>
    private Image m_lockImg;
    public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.Full_Decora;
    public float lockImgScale = 1.0f;

    public enum LockType
    {
        None = 0,
        Iap = 1,
        Video = 2
    }

    #endregion

    #region Button Event

    [Header("Call Funtions")]
    [SerializeField]
    UnityEvent m_onClick = new UnityEvent();

    public UnityEvent onClickEvent
    {
        get { return m_onClick; }
    }

    #endregion

    #region MouseEvent

    private void Start()
    {
        m_tg = GetComponent<Toggle>();
        if (m_tg)
        {
            m_tg.onValueChanged.AddListener(OnToggleChange);
            m_tg_default = m_tg.isOn;
        }

        if (lockType != LockType.None)
        {
            // Video locks show adUnlockSprite; Iap locks show iapUnlockSprite.
            Sprite lockSprite = lockType == LockType.Iap ? iapUnlockSprite : adUnlockSprite;

            if (!UnlockManager.instance.GetSideIconUnlockStatus(this))
            {
                var lockImgGo = new GameObject("lockImg");
                m_lockImg = lockImgGo.AddComponent<Image>();
                // The overlay does not catch raycasts, so clicks still reach this icon.
                m_lockImg.raycastTarget = false;
                m_lockImg.sprite = lockSprite;
                m_lockImg.material = unlockMat;
                m_lockImg.rectTransform.SetParent(transform);
                // The small negative z puts the overlay just in front of the icon.
                m_lockImg.transform.localPosition = new Vector3(lockImgPos.x, lockImgPos.y, -0.01f);
                m_lockImg.transform.localScale = Vector3.one * lockImgScale;
                // Native size comes from the sprite's pixels, and lockImgScale then multiplies it
                // through localScale.
                m_lockImg.SetNativeSize();
                if (m_tg)
                {
                    // A locked toggle cannot switch on, but clicks still reach OnPointerClick.
                    m_tg.interactable = false;
                }
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks are ignored while this component is disabled.
        if (gameObject.GetComponent<ToolIconButton>().enabled == true)
        {
            if (m_lockImg != null && lockType != LockType.None)
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");

                // Releasing after a drag does not open a popup.
                if (lockType == LockType.Video && m_lockImg.sprite == adUnlockSprite)
                {
                    if (!eventData.dragging)
                        ShowVideoAlert();
                }
                else if (lockType == LockType.Iap && m_lockImg.sprite == iapUnlockSprite) //弹出IAP
                {
                    if (!eventData.dragging)
                        ShowIapPopUp();
                }
            }
            else
            {
                // With a Toggle present the event comes from OnToggleChange instead, so it never
                // fires twice for one click.
                if (m_tg == null)
                {
                    onClickEvent.Invoke();
                }
            }
        }
    }

    void ShowVideoAlert()
    {
        var popUp = BasePopUp.Show<IapPopUp>("MiniIapPopup");
        popUp.shopType = iapShopType;
        // OnUnlock is handed to the popup as the callback for a finished video unlock.
        popUp.SetVideoUnlockCallback(id, OnUnlock);
    }

    void ShowIapPopUp()
    {
        // Loads the purchase popup from Resources and places it under the object tagged Canvas;
        // this path does not call Unlock.
        var iapPopUpGo = Instantiate(Resources.Load<Transform>("IapPopUp"));
        iapPopUpGo.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        iapPopUpGo.localScale = Vector3.one;
        iapPopUpGo.localPosition = Vector3.zero;
    }

    void OnUnlock()
    {
        Unlock();
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/KeyUnlock");
        var iconParticle = Instantiate(Resources.Load<Transform>("IconParticle"));
        iconParticle.transform.SetParent(transform);
        iconParticle.transform.localScale = Vector3.one;
        iconParticle.transform.localPosition = Vector3.zero;
        // The particle removes itself after 3 seconds.
        Destroy(iconParticle.gameObject, 3);
        var seq = DOTween.Sequence();
        // Bounce uses the scale read when the sequence is built: 1 → 1.2 over 0.2 s, then back to
        // 1.
        seq.Append(transform.DOScale(transform.localScale.x + 0.2f, 0.2f));
        seq.Append(transform.DOScale(transform.localScale.x, 0.2f));
        seq.Play();
    }

    /// <summary>
    /// Passing false removes the lock without saving the unlock through UnlockManager.
    /// </summary>
    public void Unlock(bool save = true)
    {
        if (save)
        {
            UnlockManager.instance.SaveSideIconUnlock(this);
        }

        if (m_lockImg)
        {
            Destroy(m_lockImg.gameObject);
        }

        if (m_tg)
        {
            m_tg.interactable = true;
        }
        m_lockImg = null;
    }

    void OnToggleChange(bool flag)
    {
        // Fires only on a switch from off to on, and m_tg_default follows every change.
        if (flag && m_tg_default != flag)
        {
            onClickEvent.Invoke();
        }
        m_tg_default = flag;
    }

    #endregion
}
