/*
 * Exercises the store, rate-us, photo, present and confirm popups and the lock icons on an empty
 * stage scene. Purchases, restores and rewarded videos are driven through PluginManager's simulate
 * calls, and the tests check saved keys, log lines and popup lifetimes. The constructor registers
 * prefabs and two scenes and loads Stage; a few tests switch to real levels through
 * Program.Register. CountUnlockEvents hooks two counters to the Messenger unlock events, and
 * Dispose unhooks them before the base teardown.
 */
using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J19-J24: store, locks, rate us, photo, present and confirm popups.
public class StorePopupTests : WorldTest
{
    UnlockManager Unlocks { get { return UnlockManager.instance; } }

    public StorePopupTests()
    {
        Prefabs.Register();
        Host.RegisterScene("Stage", () => Kit.Stage());
        Host.RegisterScene("MapPage", () => Kit.Stage());
        Host.LoadScene("Stage");
    }

    /// <summary>
    /// Count event_unlock_content and event_unlock_level dispatches, but only after
    /// CountUnlockEvents has subscribed.
    /// </summary>
    int m_content, m_level;

    void CountUnlockEvents()
    {
        Messenger.AddListener("event_unlock_content", OnContent);
        Messenger.AddListener("event_unlock_level", OnLevel);
    }

    void OnContent()
    {
        m_content++;
    }

    void OnLevel()
    {
        m_level++;
    }

    public override void Dispose()
    {
        // The handlers are instance methods, so leaving them on Messenger would keep this finished
        // instance counting events raised by later tests.
        Messenger.RemoveListener("event_unlock_content", OnContent);
        Messenger.RemoveListener("event_unlock_level", OnLevel);
        base.Dispose();
    }

    static T Open<T>(string prefab, Action<T> set = null) where T : BasePopUp
    {
        // set runs right after Show and before any frame passes, so fields such as shopType or
        // callBack are in place before the popup's first frames; the two seconds after let it
        // settle before the test touches it.
        T p = BasePopUp.Show<T>(prefab);
        if (set != null)
        {
            set(p);
        }
        Host.Run(2);
        return p;
    }

    static void Click(Component popup, string path)
    {
        // Buttons are found under the popup's container child, and onClick is invoked directly,
        // bypassing pointer hit tests and the button's interactable state.
        popup.transform.Find("container/" + path).GetComponent<Button>().onClick.Invoke();
    }

    static bool Greyed(Button b)
    {
        // An owned item must be both disabled and tinted exactly gray; either one alone doesn't
        // count.
        return !b.enabled && b.GetComponent<Image>().color == Color.gray;
    }

    static ToolIconButton Icon(string name, ToolIconButton.LockType type, float x)
    {
        // Builds a lock icon on the Canvas at x, 0 with blank unlock sprites. Its id is also the
        // PlayerPrefs key holding the unlock time, which the 24-hour check in the video test
        // writes directly.
        var icon = Kit.Image(name, GameObject.Find("Canvas").transform, x, 0).gameObject.AddComponent<ToolIconButton>();
        icon.id = name;
        icon.lockType = type;
        icon.adUnlockSprite = Kit.Blank();
        icon.iapUnlockSprite = Kit.Blank();
        return icon;
    }

    [Fact]
    public void StoreGreysOwnedAndBuyingOnlyAsksTheBillingStandIn()
    {
        // With all levels saved, only that button greys out, and clicks on the others just log
        // purchase requests. A second all-levels request alerts that it is already bought, restore
        // is only logged, and with the network off the request becomes an alert. None of these
        // requests saves an unlock.
        Unlocks.SaveUnlockAllLevel();
        var store = Open<IapPopUp>("IapPopUp");
        Assert.True(Greyed(store.btnAllLevel));
        Assert.False(Greyed(store.btnFullVersion) || Greyed(store.btnAllContent) || Greyed(store.btnNoAds));

        Click(store, "btnFullVersion");
        Click(store, "btnAllContent");
        Click(store, "btnNoAds");
        store.OnClickGetAllLevel();
        Click(store, "btnRestore");
        PluginManager.StandInNetworkAvailable = false;
        Click(store, "btnAllContent");
        Host.Run(1);

        Assert.Equal(new[] { "purchase: full_version", "purchase: all_content", "purchase: no_ads",
            "alert: You've already purchased this item.", "restore purchases", "alert: Network is NOT available." },
            Host.Log.Where(l => l.StartsWith("purchase") || l.StartsWith("alert") || l.StartsWith("restore")));
        Assert.False(Unlocks.GetUnlockFullVersion() || Unlocks.GetUnlockAllContent() || PluginManager.Instance.IsAdRemovedByIAP);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PaidPurchasesSaveSendUnlockEventsAndRemoveAds()
    {
        CountUnlockEvents();
        var store = Open<IapPopUp>("IapPopUp");

        // Each simulated purchase saves its unlock and greys its button while the store is open;
        // all_content sends the content event and all_level the level event, once each.
        PluginManager.Instance.StandInSimulatePurchase("no_ads");
        Assert.True(PluginManager.Instance.IsAdRemovedByIAP && Greyed(store.btnNoAds));
        PluginManager.Instance.StandInSimulatePurchase("all_content");
        Assert.True(Unlocks.GetUnlockAllContent() && Greyed(store.btnAllContent));
        Assert.Equal((1, 0), (m_content, m_level));
        // With no ads and all content, all levels completes the full version.
        PluginManager.Instance.StandInSimulatePurchase("all_level");
        Assert.True(Unlocks.GetUnlockAllLevel() && Greyed(store.btnAllLevel) && Greyed(store.btnFullVersion));
        Assert.Equal((1, 1), (m_content, m_level));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RestoreWithFullVersionStopsThere()
    {
        CountUnlockEvents();
        Open<IapPopUp>("IapPopUp");
        // Restoring full_version first unlocks everything and removes ads, sending each event
        // once; the all_content that follows isn't stored under its own key, which stays 0.
        PluginManager.Instance.StandInSimulateRestore("full_version", "all_content");
        Assert.True(Unlocks.GetUnlockFullVersion() && PluginManager.Instance.IsAdRemovedByIAP);
        Assert.Equal((1, 1), (m_content, m_level));
        Assert.Equal(0, PlayerPrefs.GetInt("all_content"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MiniStoreShowsItsShopTypeAndClosesAfterAPurchase()
    {
        // The mini store shows the root that matches its shop type, and a level purchase unlocks
        // all levels and closes it. Its btnStore closes it and opens the full store with shop type
        // All, reached through IapPopUp.Instance.
        var mini = Open<IapPopUp>("MiniIapPopup", p => p.shopType = IapPopUp.IapShopType.Full_Level);
        Assert.True(mini.levelRoot.activeSelf);
        Assert.False(mini.DecoraRoot.activeSelf);
        PluginManager.Instance.StandInSimulatePurchase("all_level");
        Host.Run(2);
        Assert.True(Unlocks.GetUnlockAllLevel());
        Assert.True(mini == null);

        mini = Open<IapPopUp>("MiniIapPopup", p => p.shopType = IapPopUp.IapShopType.Full_Decora);
        Assert.True(mini.DecoraRoot.activeSelf);
        Assert.False(mini.levelRoot.activeSelf);
        Click(mini, "btnStore");
        Host.Run(2);
        Assert.True(mini == null);
        Assert.Equal(IapPopUp.IapShopType.All, IapPopUp.Instance.shopType);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AClosedStoreNoLongerListens()
    {
        // Once the closed store is destroyed, a later purchase saves nothing.
        var store = Open<IapPopUp>("IapPopUp");
        Click(store, "btnClose");
        Host.Run(2);
        Assert.True(store == null);
        PluginManager.Instance.StandInSimulatePurchase("all_content");
        Assert.False(Unlocks.GetUnlockAllContent());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LockedIconsOpenTheirPopupAndAWatchedVideoUnlocksFor24Hours()
    {
        int clicks = 0;
        var video = Icon("video_icon", ToolIconButton.LockType.Video, -200);
        var iap = Icon("iap_icon", ToolIconButton.LockType.Iap, 200);
        video.onClickEvent.AddListener(() => clicks++);
        // One frame gives the video icon time to add its lockImg child.
        Host.Step();
        Assert.NotNull(video.transform.Find("lockImg"));

        // The Iap icon opens the full store and the Video icon the mini one, told apart by their
        // clone names.
        Host.Tap(iap.transform.position);
        Host.Run(2);
        var store = IapPopUp.Instance;
        Assert.Equal("IapPopUp(Clone)", store.name);
        Click(store, "btnClose");
        Host.Run(2);

        Host.Tap(video.transform.position);
        Host.Run(2);
        Assert.Equal("MiniIapPopup(Clone)", IapPopUp.Instance.name);
        // The icon's own onClickEvent stays silent while the icon is locked and fires once after
        // the video unlocks it.
        PluginManager.StandInRewardedVideoReady = true;
        Click(IapPopUp.Instance, "btnVideo");
        PluginManager.Instance.StandInSimulateRewardedVideo();
        Host.Run(2);
        Assert.Null(video.transform.Find("lockImg"));
        Assert.Contains("audio play: Sounds/Tools/KeyUnlock", Host.Log);
        Assert.Contains("particle: IconParticle(Clone)", Host.Log);
        Assert.Equal(0, clicks);
        Host.Tap(video.transform.position);
        Assert.Equal(1, clicks);

        // The saved value is a minute stamp of the unlock: one from 23 hours ago still counts as
        // unlocked, one from 25 hours ago no longer does.
        PlayerPrefs.SetInt("video_icon", NowMinutes() - 23 * 60);
        Assert.True(Unlocks.GetSideIconUnlockStatus(video));
        PlayerPrefs.SetInt("video_icon", NowMinutes() - 25 * 60);
        Assert.False(Unlocks.GetSideIconUnlockStatus(video));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AnUnlockEventRemovesThePagesBadges()
    {
        // On the real Level1 page, opening the Night menu shows a lock badge on pajamas3, and an
        // all-content purchase clears it within one frame.
        Program.Register();
        Host.LoadScene("Level1");
        Host.Run(7.5f);
        var ui = DordaniaRoomPageManager.Instance.uiController;
        Host.Tap(ui.firstMenu.Find("Night").position);
        Host.Run(4.5f);
        Transform locked = ui.conten1.Find("pajamas3");
        Assert.NotNull(locked.Find("lockImg"));

        Open<IapPopUp>("IapPopUp");
        PluginManager.Instance.StandInSimulatePurchase("all_content");
        Host.Step();
        Assert.Null(locked.Find("lockImg"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RateUsRatesOrClosesAndShowsWhy()
    {
        Unlocks.SaveLvCompleteCount();
        var rate = Open<RateUsPopUp>("RateUsPopUp");
        // btnWhy swaps the first page for the why page; rating then logs, saves the rated flag and
        // closes the popup.
        Click(rate, "firstPage/btnWhy");
        Assert.True(rate.whyPage.activeSelf && !rate.firstPage.activeSelf);
        Click(rate, "firstPage/btnRateus");
        Host.Run(2);
        Assert.Contains("rate us", Host.Log);
        Assert.True(Unlocks.GetRateused());
        Assert.True(rate == null);

        // Deleting rate_us clears the flag; Not now then zeroes the level-complete count without
        // rating.
        PlayerPrefs.DeleteKey("rate_us");
        Unlocks.SaveLvCompleteCount();
        rate = Open<RateUsPopUp>("RateUsPopUp");
        Click(rate, "firstPage/btnNotNow");
        Assert.Equal(0, Unlocks.GetLvCompleteCount());
        Assert.False(Unlocks.GetRateused());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PhotoCapturesSavesAJpegAndSharesItsPath()
    {
        // The capture is 1280 by 720 both as a texture and as the JPEG under persistentDataPath,
        // which StbImageSharp decodes from the file's bytes.
        var photo = Open<PhotoPopUp>("PhotoPopUp");
        Host.Run(1);
        var pic = (Texture2D)photo.pic.texture;
        Assert.Equal((1280, 720), (pic.width, pic.height));
        string path = Application.persistentDataPath + "/screenshot.jpg";
        var jpeg = StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(path));
        Assert.Equal((1280, 720), (jpeg.Width, jpeg.Height));

        // Download asks for album permission and saves the image; each share button passes that
        // same file path, and no alert is raised.
        Click(photo, "btnDown");
        Click(photo, "btnFacebook");
        Click(photo, "btnTwitter");
        Click(photo, "btnEmail");
        Assert.Equal(new[] { "permission: photo album", "share: facebook: " + path, "share: twitter: " + path,
            "share: email: " + path }, Host.Log.Where(l => l.StartsWith("permission") || l.StartsWith("share")));
        Assert.Contains(Host.Log, l => l.StartsWith("save image: "));
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("alert"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PresentOpensABoxUnlocksItsRewardThenGoesToTheMap()
    {
        var present = Open<PresentPopupController>("PresentPopup");
        Host.Run(2);
        Assert.True(present.box2.GetComponent<Button>().interactable);
        // Clicking one box disables the others. Three seconds later it shows its open sprite,
        // exactly one reward's id key is saved, and that reward's image is shown. Four more
        // seconds and the map loads.
        present.box2.GetComponent<Button>().onClick.Invoke();
        Assert.False(present.box1.GetComponent<Button>().interactable);
        Host.Run(3);
        Assert.Equal("comm/box/box2_1.png", present.box2.sprite.texture.name);
        var reward = present.datas.Single(d => PlayerPrefs.HasKey(d.id));
        Assert.True(Unlocks.GetFoodContentUnlockStatus(reward.id));
        Assert.Equal("rewards/" + reward.img + ".png", present.reward.sprite.texture.name);
        Assert.Contains("particle: paticle", Host.Log);
        Host.Run(4);
        Assert.Contains("scene: MapPage", Host.Log);

        bool called = false;
        // Given a callBack, the popup calls it instead of loading the map, so the log still holds
        // a single map scene line.
        present = Open<PresentPopupController>("PresentPopup", p => p.callBack = () => called = true);
        Host.Run(2);
        present.box1.GetComponent<Button>().onClick.Invoke();
        Host.Run(7);
        Assert.True(called);
        Assert.Single(Host.Log, l => l == "scene: MapPage");
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ConfirmAnswersOnceAfterItsCloseAnimation()
    {
        var answers = new System.Collections.Generic.List<bool>();
        var confirm = ConfirmPopUpController.CreateAlert();
        confirm.Show("Sure?", answers.Add);
        Host.Run(1.5f);
        // Yes then No, both clicked before the close finishes, give only the first answer, and it
        // arrives between 1 and 1.5 s later, by which time the popup is gone.
        Click(confirm, "btnYes");
        Click(confirm, "btnNo");
        Host.Run(1);
        Assert.Empty(answers);
        Host.Run(0.5f);
        Assert.Equal(new[] { true }, answers);
        Assert.True(confirm == null);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LevelCameraButtonOpensThePhotoAndMapButtonAsksFirst()
    {
        // On the real Level4 the camera button opens exactly one photo popup; the map button asks
        // for confirmation first and loads the map on yes.
        Program.Register();
        Host.LoadScene("Level4");
        Host.Run(1);
        GameObject.Find("btnCamera").GetComponent<Button>().onClick.Invoke();
        Host.Run(2);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<PhotoPopUp>());
        GameObject.Find("btnMap").GetComponent<Button>().onClick.Invoke();
        Host.Run(2);
        ConfirmPopUpController.instance.OnClickYES();
        Host.Run(3);
        Assert.Contains("scene: MapPage", Host.Log);
        Assert.Empty(Host.Errors);
    }
}
