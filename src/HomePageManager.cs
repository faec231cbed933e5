/*
 * Drives the home screen: it renders nothing until preloading ends, then plays an intro once the
 * loading overlay is gone. It also handles the play, reset, rate, privacy and back-key actions.
 * The overridden GamePageManager hooks Init, PreLoadComplete and OnLoadingRemoved set the sound
 * icon, restore rendering and start the intro. The intro and play coroutines each show a
 * BlockLayer while their animations run, and progress reset goes through UnlockManager.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class HomePageManager : GamePageManager
{
    [Space]
    public SpriteRenderer bg;

    public GameObject title;
    public string privacyUrl;
    public GameObject canvas;
    public GameObject sound;

    public DragonBones.UnityArmatureComponent charactorAnim;

    public DragonBones.UnityArmatureComponent tearAnim;

    private void Awake()
    {
        // A culling mask of 0 renders no layers, so the scene stays blank until PreLoadComplete
        // sets the mask back to -1, which turns on every layer.
        Camera.main.cullingMask = 0;
    }

    protected override void Init()
    {
        // Only a stored value of exactly 0 shows the "off" icon; a missing key (default -1) or any
        // other value hides it.
        if (PlayerPrefs.GetInt("audio", -1) == 0)
        {
            sound.transform.Find("off").gameObject.SetActive(true);
        }
        else
        {
            sound.transform.Find("off").gameObject.SetActive(false);
        }
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
        Camera.main.cullingMask = -1;
    }

    protected override void OnLoadingRemoved()
    {
        // The second argument is true only when ads have not been removed by in-app purchase.
        ModuleManager.Instance.EnterModule("dailycare1.0_home", !PluginManager.Instance.IsAdRemovedByIAP);
        StartCoroutine(ShowAnim());
    }

    private IEnumerator ShowAnim()
    {
        // The block layer stays up for the whole intro and is removed only after the final
        // 2-second wait.
        BlockLayer.Show("BlockLayer2");

        charactorAnim.animation.Play("dordania_home_cry");
        // Each wait uses the clip's own duration from the armature, so the next clip starts as the
        // previous one ends.
        yield return new WaitForSeconds(charactorAnim.animation.animations["dordania_home_cry"].duration);
        charactorAnim.animation.Play("dordania_cry_breath");
        tearAnim.gameObject.SetActive(true);
        tearAnim.gameObject.transform.DOLocalMoveY(3.05f, 1f);
        tearAnim.animation.Play("playbutton_1");
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");
        yield return new WaitForSeconds(tearAnim.animation.animations["playbutton_1"].duration);
        tearAnim.animation.Play("playbutton_2");
        AudioManager.Instance.PlaySoundEffect("Home/title");
        // The title shrinks to half scale in 0.5 s. The extra sounds and the canvas Animation
        // start only when that tween completes, which falls inside the 2-second wait below.
        title.transform.DOScale(Vector3.one * 0.5f, 0.5f).SetEase(Ease.InOutBack).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");
            AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common", 1, 0.1f);
            AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common", 1, 0.1f);
            AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common", 1, 0.1f);
            canvas.GetComponent<Animation>().Play();
        });
        yield return new WaitForSeconds(2);
        BlockLayer.Remove();
    }

    public void TearAnimEnd()
    {
    }

    public void OnClickPlay()
    {
    }

    private IEnumerator PlayTearEnd()
    {
        BlockLayer.Show("BlockLayer2");
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_play");
        tearAnim.animation.Play("playbutton_boom");
        // Waiting 0.2 s less than the burst clip hides the tear just before the clip ends. The
        // block layer is not removed in this method before StoryPage loading starts.
        yield return new WaitForSeconds(tearAnim.animation.animations["playbutton_boom"].duration - 0.2f);
        tearAnim.gameObject.SetActive(false);
        Loading.Create("StoryPage", 1.2f);
    }

    private void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        // Dispatch is by GameObject name, so renaming "playbutton" or "logo" in the scene stops
        // these branches from matching.
        if (evt.pressObject.gameObject.name.Equals("playbutton"))
        {
            //进入游戏
            StartCoroutine(PlayTearEnd());
        }
        else if (evt.pressObject.gameObject.name.Equals("logo"))
        {
            AudioManager.Instance.PlayMusic("Home/title", 1, false, false);
        }
    }

    public void OnClickReset()
    {
        var popUp = ConfirmPopUpController.CreateAlert();
        popUp.txtInfo.fontSize += 5;
        popUp.Show("Reset all progress?", (confirmed) =>
        {
            if (confirmed)
            {
                // Progress is reset only on a confirmed answer; cancelling leaves every saved key
                // as it is.
                UnlockManager.instance.ResetMapLevel();
            }
        });
    }

    public void OnClickRateus()
    {
        BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
    }

    public void OnClickPrivacy()
    {
        Application.OpenURL(privacyUrl);
    }

    private void Update()
    {
        // The quit prompt opens only when no loading screen is current and
        // ConfirmPopUpController.instance is null.
        if (Loading.current == null && Input.GetKeyDown(KeyCode.Escape) && ConfirmPopUpController.instance == null)
        {
            var popUp = ConfirmPopUpController.CreateAlert();
            popUp.Show("Are you sure you want to quit this game?", (result) =>
            {
                if (result)
                {
                    PluginManager.Instance.QuitGame();
                }
            });
        }
    }
}
