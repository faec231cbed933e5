/*
 * Drives the launch and home scenes end to end through the test host. Each test registers the
 * program, loads a scene, advances time, and taps screen points or invokes buttons. It then checks
 * the host log, PlayerPrefs, the static managers and the host's error list. Dispose restores the
 * UnlockManager product identifiers, because launching rewrites these statics and they outlive a
 * single test. Home tests that tap start from HomeAfterIntro, so the intro's input block is
 * already lifted.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J1-J4: the launch page and the home page.
public class LaunchHomeTests : WorldTest
{
    public override void Dispose()
    {
        // The launch test asserts these statics take new values, so without this later tests would
        // start from the launch's values.
        UnlockManager.full_version = "full_version";
        UnlockManager.all_content = "all_content";
        UnlockManager.all_level = "all_level";
        UnlockManager.no_ads = "no_ads";
        base.Dispose();
    }

    /// <summary>
    /// The default of -1 leaves the audio setting unset. Zero or more is stored first, so the scene
    /// reads it on load.
    /// </summary>
    static void Home(int audio = -1)
    {
        if (audio >= 0)
        {
            PlayerPrefs.SetInt("audio", audio);
        }
        Program.Register();
        Host.LoadScene("HomePage");
    }

    // The intro lifts its input block about 5 s in.
    static void HomeAfterIntro()
    {
        Home();
        // Runs one second past that point to leave a margin.
        Host.Run(6);
    }

    static void Click(string path)
    {
        GameObject.Find(path).GetComponent<Button>().onClick.Invoke();
    }

    static Vector2 Screen(GameObject go)
    {
        // Converting to Vector2 drops the depth and keeps the pixel coordinates that Host.Tap
        // takes.
        return Camera.main.WorldToScreenPoint(go.transform.position);
    }

    [Fact]
    public void LaunchSetsUpAndLoadsHomeAfterFourSeconds()
    {
        PlayerPrefs.SetInt("audio", 0);
        PlayerPrefs.SetInt("CurrentLv", 3);
        Program.Register();
        Host.LoadScene("LaunchPage");
        // Half a second is enough for the launch setup: ids, saved level, volume, music level, ad
        // module and both character singletons.
        Host.Run(0.5f);

        Assert.Equal("com.dordania.fullversion", UnlockManager.full_version);
        Assert.Equal("com.dordania.noads", UnlockManager.no_ads);
        Assert.Equal(3, UnlockManager.currentLv);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(0.6f, AudioManager.Instance.bgMusicVolume);
        Assert.Contains("ad module: comb1.0_studio", Host.Log);
        Assert.NotNull(CharactorDordania.Instance);
        Assert.NotNull(CharactorHarry.Instance);
        // At 3.9 s the home scene must not be loaded yet, and by 4.4 s it must be, which brackets
        // the four-second switch.
        Host.Run(3.4f);
        Assert.DoesNotContain("scene: HomePage", Host.Log);
        Host.Run(0.5f);
        Assert.Contains("scene: HomePage", Host.Log);
        // The character singleton created at launch survives the change to the home scene.
        Assert.NotNull(CharactorDordania.Instance);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HomeIntroPlaysInOrderThenLiftsTheBlock()
    {
        Home(0);
        // The camera culls every layer on the first frame and shows all of them (-1) after one
        // step.
        Assert.Equal(0, Camera.main.cullingMask);
        Host.Step();
        Assert.Equal(-1, Camera.main.cullingMask);
        Assert.True(GameObject.Find("/Canvas/sound").transform.Find("off").gameObject.activeSelf);
        // The intro holds exactly one input block until it ends.
        Assert.Single(BlockLayer.blocks);
        Host.Run(5);

        string[] intro = { "ad module: dailycare1.0_home (ads on)", "anim: dordania_home: dordania_home_cry",
            "anim: dordania_home: dordania_cry_breath", "anim: playbutton: playbutton_1", "audio play: Sounds/UI/button_common",
            "anim: playbutton: playbutton_2", "audio play: Home/title", "anim: Canvas: home_ui_in" };
        // Where keeps only the intro lines and Distinct keeps each one's first occurrence.
        // Equality therefore means every line was logged and their first occurrences come in this
        // order, while later repeats are allowed.
        Assert.Equal(intro, Host.Log.Where(intro.Contains).Distinct());
        Assert.Empty(BlockLayer.blocks);
        Assert.Equal(Vector3.one * 0.5f, GameObject.Find("title").transform.localScale);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void IntroSkipsAdsRemovedByPurchase()
    {
        // The flag is set before the scene loads so that the intro reads it.
        PluginManager.Instance.IsAdRemovedByIAP = true;
        Home();
        Host.Step();
        Assert.Contains("ad module: dailycare1.0_home (ads off)", Host.Log);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TappingPlayBoomsAndLoadsStoryThroughTheLoadingScreen()
    {
        HomeAfterIntro();
        GameObject play = GameObject.Find("playbutton");
        Host.Tap(Screen(play));
        // Within 0.1 s the tap plays the button sound and the boom. By 1.1 s the button is hidden
        // and a loading screen exists. By 2.6 s the story scene is loaded with exactly one
        // manager.
        Host.Run(0.1f);
        Assert.Contains("audio play: Sounds/UI/button_play", Host.Log);
        Assert.Contains("anim: playbutton: playbutton_boom", Host.Log);
        Host.Run(1f);
        Assert.False(play.activeSelf);
        Assert.NotNull(Loading.current);
        Host.Run(1.5f);
        Assert.Contains("scene: StoryPage", Host.Log);
        Assert.Single(Object.FindObjectsOfType<StoryPageManager>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TappingTheLogosPlaysMusicAndBouncesOnce()
    {
        HomeAfterIntro();
        Host.Tap(Screen(GameObject.Find("logo")));
        // Searching only after the last home_ui_in line means the title sound must come from this
        // tap, since the intro logs it earlier.
        Assert.Contains("audio play: Home/title", Host.Log.Skip(Host.Log.LastIndexOf("anim: Canvas: home_ui_in")));

        var logo = GameObject.Find("/Canvas/femalelogo").GetComponent<LogoController>();
        Host.Tap(logo.transform.position);
        // The logo disables itself and is off its normal scale while bouncing, so further taps are
        // ignored. 0.6 s later it is enabled again at scale one.
        Assert.False(logo.enabled);
        Assert.NotEqual(Vector3.one, logo.transform.localScale);
        Assert.Contains("audio play: Home/femalelogo0014", Host.Log);
        Assert.Contains("audio play: Home/logohit", Host.Log);
        Host.Run(0.6f);
        Assert.True(logo.enabled);
        Assert.Equal(Vector3.one, logo.transform.localScale);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ResetAsksAndOnlyYesResetsMapProgress()
    {
        HomeAfterIntro();
        // Sets a map level, the full-version purchase and a saved item, so the test can tell what
        // a reset clears.
        UnlockManager.instance.SetMapLevel(4);
        UnlockManager.instance.SaveUnlockFullVersion();
        UnlockManager.instance.SaveById("pizza_ham");

        Click("/Canvas/reset");
        Click("/Canvas/ConfirmPopUp(Clone)/container/btnNo");
        Host.Run(2);
        // Answering No leaves the level at 4.
        Assert.Equal(4, UnlockManager.instance.GetUnlockMapLevel());

        Click("/Canvas/reset");
        Assert.Equal("Reset all progress?", ConfirmPopUpController.instance.txtInfo.text);
        Click("/Canvas/ConfirmPopUp(Clone)/container/btnYes");
        Host.Run(2);
        Assert.Null(ConfirmPopUpController.instance);
        // Answering Yes closes the popup within 2 s and puts the map back to level 1. The purchase
        // and the saved item are kept.
        Assert.Equal(1, UnlockManager.instance.GetUnlockMapLevel());
        Assert.True(UnlockManager.instance.GetUnlockFullVersion());
        Assert.NotEqual(0, PlayerPrefs.GetInt("pizza_ham", 0));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RatePrivacyAndSoundButtons()
    {
        HomeAfterIntro();
        Click("/Canvas/rate");
        Assert.NotNull(GameObject.Find("/Canvas/RateUsPopUp(Clone)").GetComponent<RateUsPopUp>());
        Click("/Canvas/privacy");
        Assert.Contains("url: https://www.example.com/privacy", Host.Log);

        GameObject off = GameObject.Find("/Canvas/sound").transform.Find("off").gameObject;
        // The first click mutes: off icon shown, setting 0, volume 0. The second click sets all
        // three back to sound on.
        Click("/Canvas/sound");
        Assert.True(off.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("audio"));
        Assert.Equal(0f, AudioListener.volume);
        Click("/Canvas/sound");
        Assert.False(off.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("audio"));
        Assert.Equal(1f, AudioListener.volume);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EscapeAsksToQuitAndYesQuits()
    {
        HomeAfterIntro();
        Host.PressKey(KeyCode.Escape);
        // One step lets the frame read the pressed key.
        Host.Step();
        Assert.Equal("Are you sure you want to quit this game?", ConfirmPopUpController.instance.txtInfo.text);
        Click("/Canvas/ConfirmPopUp(Clone)/container/btnYes");
        Host.Run(2);
        Assert.Contains("quit", Host.Log);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EscapeDoesNothingUnderALoadingScreenOrAConfirm()
    {
        HomeAfterIntro();
        Click("/Canvas/reset");
        var confirm = ConfirmPopUpController.instance;
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        // With a confirm already open, Escape must not add a second one.
        Assert.Single(Object.FindObjectsOfType<ConfirmPopUpController>());
        Click("/Canvas/ConfirmPopUp(Clone)/container/btnNo");
        Host.Run(2);

        Host.Tap(Screen(GameObject.Find("playbutton")));
        Host.Run(1f);
        Assert.NotNull(Loading.current);
        // Under the loading screen Escape opens no confirm at all.
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.Null(ConfirmPopUpController.instance);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MissingAudioSettingCountsAsSoundOn()
    {
        Program.Register();
        Host.LoadScene("LaunchPage");
        Host.Run(0.5f);
        Assert.Equal(1f, AudioListener.volume);
        // 4.5 s after launch the home scene is in, and one more step lets the sound button read
        // the setting.
        Host.Run(4f);
        Host.Step();
        Assert.False(GameObject.Find("/Canvas/sound").transform.Find("off").gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
