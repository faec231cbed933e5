/*
 * Adds a press animation, a click sound and two UnityEvents to a UI element. Pointer-down invokes
 * onTouchDown and starts Anim, and pointer-click invokes onTouchClick. The sound plays on exactly
 * one of the two, chosen by downPlaySound. Both handlers first check that this component, and any
 * Button or Toggle on the target, are enabled and interactable.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class UITouchScale : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
    public Transform target;
    public float changeScale = 0.14f;//0.1-0.4
    public float during = 0.5f;
    public bool animable = true;
    public bool onlyScale = false;
    public Vector3 baseScale = Vector3.one;

    private Button m_btn = null;

    private Toggle m_Toggle = null;
    public string clickSound = "Sounds/UI/button_common";
    public UnityEvent onTouchDown;
    public UnityEvent onTouchClick;
    public bool downPlaySound;
    // Use this for initialization

    void Start()
    {
        if (!target)
        {
            target = transform;
        }
        // The Button and Toggle are looked up on target, which may be a different object from this
        // one.
        m_btn = target.GetComponent<UnityEngine.UI.Button>();
        m_Toggle = target.GetComponent<UnityEngine.UI.Toggle>();
    }

    #region 实现IPointerDown IPointerClick接口

    public void OnPointerDown(PointerEventData eventData)
    {
        if (CheckEnable())
        {
            onTouchDown.Invoke();
            if (animable)
            {
                Anim();
            }
            if (downPlaySound && !string.IsNullOrEmpty(clickSound))
                AudioManager.Instance.PlaySoundEffect(clickSound);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (CheckEnable())
        {
            if (!downPlaySound && !string.IsNullOrEmpty(clickSound))
                AudioManager.Instance.PlaySoundEffect(clickSound);
            onTouchClick.Invoke();
        }
    }

    #endregion 实现IPointerDown IPointerClick接口

    private bool CheckEnable()
    {
        if (!this.enabled)
        {
            return false;
        }
        // A missing Toggle or Button does not block input; only the ones present are checked.
        if (m_Toggle != null)
        {
            if (!m_Toggle.IsInteractable() || !m_Toggle.enabled)
            {
                return false;
            }
        }
        if (m_btn != null)
        {
            if (!m_btn.IsInteractable() || !m_btn.enabled)
            {
                return false;
            }
        }
        return true;
    }

    public void Anim()
    {
        if (onlyScale)
        {
            var seq = DOTween.Sequence();
            // For example, with baseScale 1, changeScale 0.14 and during 0.5, the target grows to
            // 1.14 in 0.25 s and returns in 0.25 s. The return forces z to 1.
            seq.Append(target.DOScale(baseScale * (1 + changeScale), during / 2));
            seq.Append(target.DOScale(new Vector3(baseScale.x, baseScale.y, 1), during / 2));
            seq.Play();
        }
        else
        {
            var seq = DOTween.Sequence();
            // When x and y have the same sign, the target goes wide and then tall directly. With a
            // mirrored axis, say x = -1 and y = 1, subtracting from both gives -1.14 and 0.86,
            // which in magnitude is also wide and then tall.
            if (baseScale.x * baseScale.y > 0)
            {
                seq.Append(target.DOScale(new Vector3(baseScale.x + changeScale, baseScale.y - changeScale, 1), during / 4));
                seq.Append(target.DOScale(new Vector3(baseScale.x - changeScale, baseScale.y + changeScale, 1), during / 4));
            }
            else
            {
                seq.Append(target.DOScale(new Vector3(baseScale.x - changeScale, baseScale.y - changeScale, 1), during / 4));
                seq.Append(target.DOScale(new Vector3(baseScale.x + changeScale, baseScale.y + changeScale, 1), during / 4));
            }

            // The settle step takes during / 3, so the whole squash lasts 5/6 of during, about
            // 0.42 s for 0.5.
            seq.Append(target.DOScale(new Vector3(baseScale.x, baseScale.y, 1), during / 3));
            seq.Play();
        }
    }
}
