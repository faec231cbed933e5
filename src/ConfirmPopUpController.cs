/*
 * Provides a yes/no dialog instantiated from the Resources prefab "ConfirmPopUp" under the root
 * "/Canvas". Awake hides it, and Show sets the text, dispatches "event_popup", subscribes the
 * callback and animates it in. A click records the result, and Close disables input, animates out,
 * then passes the result to every subscriber and destroys the dialog. The static instance holds
 * the most recently awakened dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class ConfirmPopUpController : MonoBehaviour
{
	public static ConfirmPopUpController instance;

	public static ConfirmPopUpController CreateAlert ()
	{
		RectTransform prefab = Resources.Load<RectTransform>("ConfirmPopUp");
		if (prefab) {
			RectTransform rt = Instantiate<RectTransform>(prefab);
			rt.SetParent(UnityEngine.GameObject.Find("/Canvas").transform);
			rt.localScale = Vector3.one;
			rt.localPosition = Vector3.zero;
			return rt.GetComponent<ConfirmPopUpController>();
		}
		// Returns null when the prefab can't be loaded.
		return null;
	}

	public Image mask;
	public RectTransform container;
	public Text txtInfo;

    public event Action<bool> OnCallBack;

    private bool m_result;

	private void Awake ()
	{
		instance = this;
		Color color = mask.color;
		color.a = 0;
		mask.color = color;
		container.localScale = Vector3.zero;
	}

	public void Show (string info, Action<bool> callBack)
	{
        if (!string.IsNullOrEmpty(info))
        {
            txtInfo.text = info;
        }
        Messenger.DispatchEvent("event_popup");
        container.localScale = Vector3.zero;
        // Subscriptions add up, so calling Show twice makes both callbacks receive the result.
        OnCallBack += callBack;
        mask.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/pop up open", 1f, 0.5f);
        container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutQuart).SetDelay(0.5f);
    }

	public void OnClickYES ()
	{
        // Close sets enabled to false first, so a second click on either button is ignored.
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0);
            m_result = true;
            Close();
        }
    }

	public void OnClickNO ()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0);
            m_result = false;
            Close();
        }
    }

    private void Close()
    {
        enabled = false;
        var buttons = GetComponentsInChildren<UnityEngine.UI.Button>();
        foreach(var item in buttons)
        {
            item.enabled = false;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/pop up close", 1f, 0.5f);
        container.DOScale(0, 0.7f).SetDelay(0.5f).SetEase(Ease.InQuart);
        // Timeline from the click: the container shrinks from 0.5 s to 1.2 s and the mask fades
        // from 1.0 s to 1.3 s. Only then do the callbacks run and the object is destroyed.
        mask.DOFade(0, 0.3f).SetDelay(1f).OnComplete(()=> {
            if (OnCallBack != null)
            {
                OnCallBack(m_result);
            }
            OnCallBack = null;
            Destroy(gameObject);
        });
    }

    private void OnDestroy ()
	{
		// Cleared whenever this dialog is destroyed.
		instance = null;
	}
}
