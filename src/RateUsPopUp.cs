/*
 * Asks the player to rate the app, with a second page explaining why. Rating records the choice,
 * opens the platform rating prompt and closes the popup. Every close resets the level-completion
 * count.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RateUsPopUp : BasePopUp
{

	public Image bg;
	public Image btnRateus;
	public Image btnNotNow;
	public Image btnClose;
    public Image topTxt;
    public Image bottomTxt;
    public GameObject firstPage;
    public GameObject whyPage;
    protected override void OnStart()
	{
		base.OnStart();


	}

	public void OnClickRateUs(){
		if(this.enabled){
			// The choice is saved before the rating prompt opens.
			UnlockManager.instance.SaveRateused();
			PluginManager.Instance.internalSDk.rateUs();
			Close();

		}
	}
    /// <summary>
    /// This runs on every close, including Not Now and the close button, so the count restarts
    /// whichever way the popup is dismissed.
    /// </summary>
    public override void Close()
    {
        base.Close();
        UnlockManager.instance.ResetLvCompleteCount();
    }

    public void OnclickWhy(){
        firstPage.SetActive(false);
        whyPage.SetActive(true);
    }
}
