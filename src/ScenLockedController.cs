/*
 * Overlays a locked map scene with a dimmed mask and a pulsing lock button. Start fades in the
 * mask, scales in the button, starts a pulse and opens a level-only mini IAP popup wired to unlock
 * this scene by video. The lock is removed, with a fade-out and self-destruction, either when the
 * video unlock succeeds or when the level unlock event is broadcast.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class ScenLockedController : MonoBehaviour
{
	public static ScenLockedController Instance;
	Tween m_yoyoTween;
	public Image mask;
	public Transform lockBtn;
	[HideInInspector]
	public string unlockId;
	public System.Action removed;
    Vector3 m_LockSc;
	/// <summary>
	/// Runs the intro in sequence: 0.25 seconds of mask fade, 0.5 seconds of button scale-in, the
	/// pulse, then a 0.25 second pause. The button is clickable only after all of that.
	/// </summary>
	IEnumerator Start ()
	{
		Instance = this;
        // The prefab scale is captured before it is zeroed, so it can serve as the scale-in target
        // and the base for the pulse.
        m_LockSc = lockBtn.localScale;

		mask.color = new Color (0, 0, 0, 0);
        lockBtn.localScale = Vector3.zero;
		lockBtn.GetComponent<Button>().enabled =false;
		yield return mask.DOFade (0.7f, 0.25f).WaitForCompletion ();
        yield return lockBtn.DOScale (m_LockSc, 0.5f).SetEase (Ease.OutBack).WaitForCompletion ();
        m_yoyoTween =lockBtn.transform.DOScale (m_LockSc*1.1f,1f).SetLoops (-1,LoopType.Yoyo);
        yield return new WaitForSeconds(0.25f);
        ShowVideoAlert();

        lockBtn.GetComponent<Button>().enabled =true;
		// Subscribes only after the intro, so the listener exists only while the lock is shown and
		// interactive.
		Messenger.AddListener ("event_unlock_level",Remove);
	}


    void ShowVideoAlert()
    {
        string miniAlertPath = "MiniIapPopup";
        // The popup is placed under this object's parent, so it sits beside the lock rather than
        // inside it and is not destroyed with it.
        var alert = Instantiate(Resources.Load<Transform>(miniAlertPath));
        alert.SetParent(transform.parent);
        alert.localScale = Vector3.one;
        alert.localPosition = Vector3.zero;

        var iapPopUp = alert.GetComponent<IapPopUp>();
        iapPopUp.shopType = IapPopUp.IapShopType.Full_Level;
        // Passes unlockId as the video item, so a finished video calls OnUnlock after that popup
        // closes.
        iapPopUp.SetVideoUnlockCallback(unlockId, OnUnlock);
    }

    /// <summary>
    /// Saves this scene as unlocked, then plays the removal.
    /// </summary>
    void OnUnlock()
    {

        UnlockManager.instance.SaveMapSceneUnlocked(unlockId);
        Remove();
    }


	public void OnClickLock(){
		// m_yoyoTween is set only after the intro and cleared by Remove, so clicks are ignored
		// before the intro finishes and after removal starts.
		if(this.enabled&&m_yoyoTween!=null){
            AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");

            ShowVideoAlert();
        }
	}

	/// <summary>
	/// Unsubscribes and disables the component first, so further clicks or events do nothing. The
	/// lock then shrinks over 0.4 seconds, and the mask fades after 0.3 seconds. When the fade
	/// finishes, removed runs, the object is destroyed and Instance is cleared.
	/// </summary>
	public void Remove(){
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/KeyUnlock");
        Messenger.RemoveListener ("event_unlock_level",Remove);
        this.enabled = false;
        m_yoyoTween.Kill (false);
		m_yoyoTween = null;
        lockBtn.DOScale (0, 0.4f).SetEase (Ease.InBack);
		mask.DOFade (0, 0.25f).SetDelay (0.3f).OnComplete (()=>{
			if(removed!=null){
				removed();
			}
			Destroy (gameObject);
			Instance=null;
		});
	}

}
