/*
 * Button handlers for the shared UI bar. They open popups through BasePopUp.Show, load scenes
 * through Loading.Create, and ask for confirmation before going to the map. They also switch audio
 * on and off.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class CommUIButtonController : MonoBehaviour
{
	private static Action<bool> lb;

	private void Start ()
	{
	}

	public void OnClickCameraButton ()
	{
		BasePopUp.Show<PhotoPopUp> ("PhotoPopUp");
	}

	public void OnClickHomeButton ()
	{
		Loading.Create ("HomePage", 1.0f);
	}

	public void OnClickMapButton ()
	{
		var alert = ConfirmPopUpController.CreateAlert ();
		// An empty info string keeps the prefab's text. On yes, each character instance that
		// exists is saved before MapPage loads, and on no nothing happens.
		alert.Show (string.Empty, (flag) => {
			if (flag) {
				if (CharactorDordania.Instance != null) {
					CharactorDordania.Instance.SaveChractor ();
				}
				if (CharactorHarry.Instance != null) {
					CharactorHarry.Instance.SaveChractor ();
				}
				Loading.Create ("MapPage", 0.0f);
			}
		});
	}

	public void OnAudioChange (Transform sound)
	{
		// If the "off" child was visible, audio turns on (1) and the child is hidden. Otherwise it
		// shows and audio turns off (0). The value is saved under "audio" and used as the listener
		// volume.
		int open = 0;
		if (sound.Find ("off").gameObject.activeSelf) {
			open = 1;
			sound.Find ("off").gameObject.SetActive (false);
		} else {
			sound.Find ("off").gameObject.SetActive (true);
			open = 0;
		}
		PlayerPrefs.SetInt ("audio", open);
		AudioListener.volume = open;
		PlayerPrefs.Save ();
	}

	public void OnClickStore ()
	{
		BasePopUp.Show<IapPopUp> ("IapPopUp");
	}

	public void OnClickRateUs ()
	{
		BasePopUp.Show<RateUsPopUp> ("RateUsPopUp");
	}
}
