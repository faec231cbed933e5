/*
 * Handles the map's menu and settings buttons: it opens and closes the animated menu, switches
 * sound, opens popups, and goes home or resets progress. Both of those last two save the character
 * and then load HomePage. Sound state is kept in the PlayerPrefs key audio, where 0 means muted,
 * and ShowUI reads it back to set the off icon.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class MapUIController : MonoBehaviour {

	public Toggle btnSound;
	public RectTransform btnHome;
	public RectTransform btnMoregame;
	public RectTransform btnStore;

	public RectTransform menu;
	public RectTransform sound;
	/// <summary>
	/// Starts true, so the first OnClickMenu closes the menu.
	/// </summary>
	bool isMenuOpen = true;

	public void Init() {
		
    }


	public void OnClickMenu()
	{
		StartCoroutine(playMenuAnim());
	}

	/// <summary>
	/// Each call flips isMenuOpen and plays menuanim forward to open or backward to close.
	/// BlockLayer blocks input until the step finishes.
	/// </summary>
	IEnumerator playMenuAnim()
	{
        BlockLayer.Show("BlockLayer2");
		if (isMenuOpen)
		{
			isMenuOpen = false;
            AudioManager.Instance.PlaySoundEffect("Sounds/UI/menu close");
            Animation anim = menu.GetComponent<Animation>();

			// A negative speed with time set to the clip length plays the clip in reverse from its
			// end.
			anim["menuanim"].speed = -1;
			anim["menuanim"].time = anim["menuanim"].length;
			anim.Play();

			yield return new WaitForSeconds(0.2f);

            // Once the closing animation has played for 0.2 seconds, every child except the last
            // is hidden, and the last child stays visible.
            for (int i = 0; i < menu.childCount - 1; i++)
            {
                menu.GetChild(i).gameObject.SetActive(false);
            }
        }
        else
		{
			isMenuOpen = true;
            AudioManager.Instance.PlaySoundEffect("Sounds/UI/menu open");
            Animation anim = menu.GetComponent<Animation>();
            // All children are re-enabled before the animation plays forward, so they are visible
            // while it runs.
            for (int i = 0; i < menu.childCount; i++)
            {
                menu.GetChild(i).gameObject.SetActive(true);
            }
            anim["menuanim"].speed = 1;
			anim.Play();

			yield return new WaitForSeconds(0.1f);
        }

        BlockLayer.Remove();

    }

	public void OnClickSoundOn()
	{
		sound.transform.Find("off").gameObject.SetActive(false);
		sound.transform.Find("on").gameObject.SetActive(true);
		PlayerPrefs.SetInt("audio", 1);
		AudioListener.volume = 1;
        PlayerPrefs.Save();
	}

	public void OnClickSoundOff()
	{
		sound.transform.Find("off").gameObject.SetActive(true);
		PlayerPrefs.SetInt("audio", 0);
		AudioListener.volume = 0;
        PlayerPrefs.Save();
	}

	public void OnClickLike()
	{
		Application.OpenURL("https://www.facebook.com/dorlavik");
	}

	public void OnClickRateUs()
	{
		BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
	}

    public void OnClickStore()
    {
        BasePopUp.Show<IapPopUp>("IapPopUp");
    }

	public void OnClickHome()
	{
		CharactorDordania.Instance.SaveChractor();
		Loading.Create("HomePage", 1f);
	}


	public void OnClickReset()
	{
		ConfirmPopUpController ctrl = ConfirmPopUpController.CreateAlert();
		ctrl.txtInfo.fontSize += 5;
		// Progress is reset only when the user confirms; cancelling changes nothing.
		ctrl.Show("Reset all progress?",(bool confirmed) => {
			if (confirmed)
			{
				UnlockManager.instance.ResetMapLevel();
				CharactorDordania.Instance.SaveChractor();
				Loading.Create("HomePage", 1f);
			}
		});
	}


    public IEnumerator ShowUI()
	{
		yield return new WaitForSeconds(1f);
        // A missing key returns -1 and counts as sound on; only a stored 0 shows the off icon.
        if (PlayerPrefs.GetInt("audio", -1) == 0)
        {
            sound.transform.Find("off").gameObject.SetActive(true);
        }
        else
        {
            sound.transform.Find("off").gameObject.SetActive(false);
        }
	}

    void OnAudioChange(bool flag)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnSound.GetComponent<Toggle>().isOn = flag;

        PlayerPrefs.SetInt("audio", flag ? 0 : 1);
        AudioListener.volume = flag ? 0 : 1;

        PlayerPrefs.Save();
    }
}
