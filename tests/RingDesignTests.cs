/*
 * Drives the Level5 ring design page through simulated pointer input on Host, advancing time with
 * Step, Run and RunUntil and checking Host.Log lines, Host.Errors and live objects. The helpers
 * build on each other. Grab presses and drags a tool, and Rub and Release continue that same drag.
 * Hit and Wipe repeat it over spot lists from Spots. ReachTools unlocks the scene, polishes the
 * stone and picks a style, and ReachDecoration runs every later tool step. Page, Ui and View read
 * the page singleton on each use, so they follow whichever scene is loaded.
 */
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue 9: the ring design page (Level5), its checklist, storyboard and scene lock (J17, J18, J25, J26).</summary>
public class RingDesignTests : WorldTest
{
    // A drag starts 12 px from the press, so the tool trails the pointer by that much.
    static readonly Vector2 Lag = new Vector2(12, 0);

    /// <summary>
    /// xUnit builds a new instance for each test, so Program.Register runs before every test's
    /// first scene load.
    /// </summary>
    public RingDesignTests()
    {
        Program.Register();
    }

    static RingDesignManager Page => RingDesignManager.Instance;
    static RingDesignUIcontroller Ui => Page.uiController;
    static RingDesignViewController View => Page.viewController;
    /// <summary>
    /// Only exact log lines are counted, so a partial or prefixed line counts as zero; repeated
    /// particles or sounds can be checked by number.
    /// </summary>
    static int Count(string line) => Host.Log.Count(l => l == line);
    /// <summary>
    /// Searches only under the first object tagged Canvas and yields null when no active component
    /// of that type is there, which the tests use to tell whether a popup opened.
    /// </summary>
    static T OnCanvas<T>() where T : Component => GameObject.FindGameObjectWithTag("Canvas").GetComponentInChildren<T>();
    static void Tap(Component c) => Host.Tap(c.transform.position);
    /// <summary>
    /// Tools are found by object name under firstBigBar; a wrong name makes Find return null and
    /// GetComponent then throws.
    /// </summary>
    static CollisionTriggerTool Tool(string name) => Ui.firstBigBar.Find(name).GetComponent<CollisionTriggerTool>();

    /// <summary>Presses the tool and drags it onto a spot.</summary>
    static void Grab(Component tool, Vector3 spot)
    {
        // The press and the first 12 px move are in separate frames, so the drag starts only after
        // the press has registered; the final move then puts the trailing tool on the spot itself.
        Vector2 from = tool.transform.position;
        Host.PointerDown(from);
        Host.Step();
        Host.PointerMove(from + Lag);
        Host.Step();
        Host.PointerMove((Vector2)spot + Lag);
        Host.Step();
    }

    /// <summary>Moves the held tool a pixel to and fro over the spot: one drag event a frame.</summary>
    static void Rub(Func<Vector3> spot, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            // Time.frameCount % 2 + 1 alternates the x offset between 1 and 2 px, so the pointer
            // really moves every frame and the tool gets a fresh drag event while the spot stays
            // still.
            Host.PointerMove((Vector2)spot() + Lag + new Vector2(Time.frameCount % 2 + 1, 0));
            Host.Step();
        }
    }

    static void Release()
    {
        // Releases wherever the pointer last was, read back from Input.mousePosition, so callers
        // need not pass the spot again.
        Host.PointerUp(Input.mousePosition);
        Host.Step();
    }

    static Vector3[] Spots(string prefix, int count, bool foam = false)
    {
        var spots = new Vector3[count];
        for (int i = 0; i < count; i++)
        {
            // Spots are named by prefix and a 1-based index, e.g. Piece1 to Piece3, sought under
            // newRing first and then under the ring; a name found in neither leaves t null and the
            // next line throws.
            Transform t = View.newRing.Find(prefix + (i + 1)) ?? View.ring.transform.Find(prefix + (i + 1));
            // With foam set, each spot's first child is used instead of the spot: the foam that
            // Tool6 wipes.
            spots[i] = (foam ? t.GetChild(0) : t).position;
        }
        return spots;
    }

    /// <summary>Drops the tool on each spot in turn and waits for its animation and return.</summary>
    static void Hit(CollisionTriggerTool tool, Vector3[] spots, float wait)
    {
        // Each spot is a new drag starting from the tool's current position, so wait must cover
        // the tool's animation and its way back, or the next press would miss the tool.
        foreach (Vector3 spot in spots)
        {
            Grab(tool, spot);
            Release();
            Host.Run(wait);
        }
    }

    static void Wipe(CollisionTriggerTool tool, Vector3[] spots, int frames)
    {
        // One drag covers every spot: the tool stays down over each spot for frames frames in turn
        // and is released only after the last.
        Grab(tool, spots[0]);
        foreach (Vector3 spot in spots)
        {
            Rub(() => spot, frames);
        }
        Release();
        Host.Run(0.5f);
    }

    /// <summary>Unlocked page: storyboard, the stone polished (the bar after each stage), a style, the tool bar.</summary>
    static float[] ReachTools()
    {
        // Level4 is saved as unlocked first, otherwise the scene lock and its offer appear instead
        // of the page, as J26 shows; the wait ends when the view is active and BlockLayer.blocks
        // is empty.
        UnlockManager.instance.SaveMapSceneUnlocked("Level4");
        Host.LoadScene("Level5");
        Assert.True(Host.RunUntil(() => View.gameObject.activeSelf && BlockLayer.blocks.Count == 0, 10));
        Host.Run(1);
        var stages = new float[4];
        // Tool0 from the small bar stays held through all four polish stages, and the bar is read
        // after each: first after 80 frames, then after each further 81. J17 expects the readings
        // 0.4, 0.6, 0.8 and 1.
        Grab(Ui.firstSmallBar.Find("Tool0"), View.stone.transform.position);
        for (int i = 0; i < 4; i++)
        {
            Rub(() => View.stone.transform.position, i == 0 ? 80 : 81);
            stages[i] = Ui.proBar.progress;
        }
        Release();
        // Once polishing ends the new ring appears; style 2 is then tapped and confirmed with
        // BtnOk, which J17 checks through the Ringstyle_2 texture.
        Assert.True(Host.RunUntil(() => View.newRing.gameObject.activeSelf, 3));
        Host.Run(2);
        Tap(Ui.ringStyleIcons.Find("Style_2"));
        Tap(Ui.secondBar.Find("BtnOk"));
        Host.Run(3.5f);
        return stages;
    }

    /// <summary>
    /// Tool1 goes on the three Piece spots, then Tool2 on the four Fire spots, each drop waiting
    /// for the tool to come back.
    /// </summary>
    static void Step1And2()
    {
        Hit(Tool("Tool1"), Spots("Piece", 3), 2.5f);
        Hit(Tool("Tool2"), Spots("Fire", 4), 2.4f);
    }

    static float[] ReachDecoration()
    {
        // Order matters: Tool3 sprays the four Spray spots, Tool6 wipes the foam left under each
        // of them, Tool4 wipes four Dirt spots and Tool5 hits five Hole spots.
        float[] stages = ReachTools();
        Step1And2();
        Hit(Tool("Tool3"), Spots("Spray", 4), 2f);
        Wipe(Tool("Tool6"), Spots("Spray", 4, true), 50);
        Wipe(Tool("Tool4"), Spots("Dirt", 4), 65);
        Hit(Tool("Tool5"), Spots("Hole", 5), 2f);
        Host.Run(4);
        return stages;
    }

    /// <summary>
    /// Reads the sprite on a gem button's Icon child, so a picked gem can be compared with the one
    /// drawn on the ring.
    /// </summary>
    static Sprite Gem(Transform set, string name) => set.Find(name).Find("Icon").GetComponent<Image>().sprite;

    [Fact]
    public void J17_RingIsPolishedMadeDecoratedAndEndsInThePresent()
    {
        // Once polishing ends, the stone and the progress bar are destroyed, which Unity's
        // overloaded equality reports as null.
        Assert.Equal(new[] { 0.4f, 0.6f, 0.8f, 1f }, ReachDecoration());
        Assert.True(View.stone == null && Ui.proBar == null);
        Assert.Equal(3, Count("particle: quanpingsmallParticle"));
        Assert.Contains("anim: ringAnim: animation", Host.Log);
        Assert.Equal("Level4/rings/Ringstyle_2.png", View.ring.sprite.texture.name);
        // Spray gave way to tool 6, which wiped its foam; each step completed once.
        Assert.True(!Tool("Tool3").gameObject.activeSelf && View.newRing.Find("Spray1") == null);
        Assert.True(Page.STEP_1 && Page.STEP_2 && Page.STEP_3 && Page.STEP_4 && Page.STEP_5 && Page.IsLevelComplete);
        Assert.Equal(6, Count("particle: quanpingParticle"));

        // Tabs are tapped by name, but gem buttons come from GetComponentsInChildren, which skips
        // inactive objects, so each tab must be opened before its gem is looked up. Big_1,
        // Medium_2 and Small_1 then land on the big, right medium and left small gems.
        foreach (string pick in new[] { "TabBig", "Big_1", "TabMedium", "Medium_2", "TabSmall", "Small_1" })
        {
            Tap(pick.StartsWith("Tab") ? Ui.bottomBar.Find(pick) : Ui.bottomBar.GetComponentsInChildren<ToolIconButton>().First(t => t.name == pick));
        }
        Host.Run(0.5f);
        Assert.Equal(Gem(Ui.bigDiamodIcons, "Big_1"), View.bigDiamod.sprite);
        Assert.Equal(Gem(Ui.mediumDiamodIcons, "Medium_2"), View.rightMediumDiamod.sprite);
        Assert.Equal(Gem(Ui.smallDiamodIcons, "Small_1"), View.leftSmallDiamod.sprite);
        Assert.Equal("Level4/Ringcare.png", View.ringCare.sprite.texture.name);
        // Of the five Hole children, only Hole3 is still on the ring at this point.
        Assert.Equal(new[] { "Hole3" }, Enumerable.Range(1, 5).Select(i => "Hole" + i).Where(n => View.ring.transform.Find(n) != null));

        // Completing hides the ring view and starts the story. Skipping it unlocks map level 5,
        // plays the finish particle and opens the present popup.
        Tap(Ui.bottomBar.Find("btnComplete"));
        Assert.True(Host.RunUntil(() => Page.storyViewController.btnSkip.gameObject.activeSelf, 5));
        Assert.False(View.gameObject.activeSelf);
        Host.Run(1);
        Tap(Page.storyViewController.btnSkip);
        Host.Run(3);
        Assert.Equal(5, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Contains("particle: levelfinishParticle", Host.Log);
        Assert.NotNull(OnCanvas<PresentPopupController>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J18_ChecklistPopsTheFinishedStepsInTurn()
    {
        ReachTools();
        Step1And2();
        // The checklist ticks finished steps in turn, each with a pencil sound. One frame after
        // the first sound, step 1 has started to scale while step 2 is still at zero. A second
        // later both are full, and steps 3 to 5 stay at zero.
        Tap(Ui.btnProgress);
        var list = OnCanvas<CheckListPopup>();
        Assert.True(Host.RunUntil(() => Count("audio play: UI/pencil") == 1, 5));
        Host.Step();
        Assert.True(list.step1.transform.localScale.x > 0 && list.step2.transform.localScale.x == 0);
        Host.Run(1);
        Assert.Equal(new[] { 1f, 1f, 0f, 0f, 0f }, new[] { list.step1, list.step2, list.step3, list.step4, list.step5 }.Select(i => i.transform.localScale.x));
        Assert.Equal(2, Count("audio play: UI/pencil"));
        // The popup keeps loaded sprites by path, and the open book image must be among them.
        Assert.True(list.loadedSprite.ContainsKey("comm/openBook.png"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J25_StoryboardShowsPictureTextAndVoiceThenClosesIntoTheRing()
    {
        UnlockManager.instance.SaveMapSceneUnlocked("Level4");
        Host.LoadScene("Level5");
        Host.Step();
        var board = OnCanvas<StoryBoardPopup>();
        Assert.True(Host.RunUntil(() => Host.Log.Contains("audio play: lv4/lv4story"), 3));
        Assert.Equal("Level4/storyboard.png", board.bg.texture.name);
        Assert.StartsWith("Using these diamonds make yourself a ring", board.txtInfo.text);
        // After 4.9 more seconds the board is still up and the ring view still hidden; within
        // three further seconds the board is destroyed and the view comes up.
        Host.Run(4.9f);
        Assert.True(board != null && !View.gameObject.activeSelf);
        Assert.True(Host.RunUntil(() => board == null, 3));
        Assert.True(View.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J26_WatchedVideoSavesTheSceneUnlockedAndRemovesTheLock()
    {
        // With no unlock saved, the lock is keyed to Level4, and within three seconds a Full_Level
        // offer appears over a mask at 0.7 alpha.
        Host.LoadScene("Level5");
        Host.Step();
        var sceneLock = OnCanvas<ScenLockedController>();
        Assert.Equal("Level4", sceneLock.unlockId);
        Assert.True(Host.RunUntil(() => OnCanvas<IapPopUp>() != null, 3));
        Assert.Equal(0.7f, sceneLock.mask.color.a, 3);
        var offer = OnCanvas<IapPopUp>();
        Assert.Equal(IapPopUp.IapShopType.Full_Level, offer.shopType);
        Host.Run(2);
        // The video button goes ahead only when a rewarded video is reported ready. The simulated
        // video then saves the unlock, plays the key sound and destroys the lock, and the
        // storyboard follows.
        PluginManager.StandInRewardedVideoReady = true;
        offer.btnVideo.onClick.Invoke();
        PluginManager.Instance.StandInSimulateRewardedVideo();
        Assert.True(Host.RunUntil(() => sceneLock == null, 5));
        Assert.True(UnlockManager.instance.GetMapSceneUnlockStatus("Level4"));
        Assert.Contains("audio play: Sounds/Tools/KeyUnlock", Host.Log);
        Assert.NotNull(OnCanvas<StoryBoardPopup>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SceneLock_UnlockLevelsEventRemovesIt()
    {
        Host.LoadScene("Level5");
        Host.Run(2);
        var sceneLock = OnCanvas<ScenLockedController>();
        Assert.Null(OnCanvas<StoryBoardPopup>());
        // The level unlock event alone removes the lock, with no save needed, and the storyboard
        // starts in its place.
        Messenger.DispatchEvent("event_unlock_level");
        Assert.True(Host.RunUntil(() => sceneLock == null, 2));
        Assert.NotNull(OnCanvas<StoryBoardPopup>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void UnlockedScene_SkipsTheLockAndOffersNoVideo()
    {
        UnlockManager.instance.SaveMapSceneUnlocked("Level4");
        Host.LoadScene("Level5");
        Host.Run(2);
        Assert.Null(OnCanvas<ScenLockedController>());
        Assert.Null(OnCanvas<IapPopUp>());
        Assert.NotNull(OnCanvas<StoryBoardPopup>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Storyboard_ShowsItsSecondTextAfterItsDelay()
    {
        Host.RegisterScene("Board", () => Kit.Stage());
        Host.LoadScene("Board");
        // The final argument is the delay for the second text: 1.9 s after the voice starts the
        // first text still shows, and by 2.1 s the second has replaced it.
        var board = StoryBoardPopup.ShowStoyBoard("Level4/storyboard.png", "first", "lv4/lv4story", 6, "second", 2);
        Assert.True(Host.RunUntil(() => Host.Log.Contains("audio play: lv4/lv4story"), 3));
        Host.Run(1.9f);
        Assert.Equal("first", board.txtInfo.text);
        Host.Run(0.2f);
        Assert.Equal("second", board.txtInfo.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StepCompletion_FiresOnceHoweverOftenItsToolReturns()
    {
        ReachTools();
        Step1And2();
        // Dropping Tool1 and Tool2 again twice each on the ring's centre must play no further
        // magic sound, and the level stays incomplete because steps 3 to 5 were never done.
        int magic = Count("audio play: UI/magic");
        for (int i = 0; i < 2; i++)
        {
            foreach (string name in new[] { "Tool1", "Tool2" })
            {
                Grab(Tool(name), View.ring.transform.position);
                Release();
                Host.Run(1);
            }
        }
        Assert.Equal(magic, Count("audio play: UI/magic"));
        Assert.Equal(2, Count("particle: quanpingParticle") - 1);
        Assert.False(Page.IsLevelComplete);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RingColour_IsPickedByTheButtonNamesSuffix()
    {
        ReachDecoration();
        // The colour comes from the suffix after the underscore: Color_2 tints the ring 200, 255,
        // 158 and Color_0 restores white. Casting to Color32 compares bytes, so float rounding
        // can't fail the check.
        Tap(Ui.ringColorIcons.Find("Color_2"));
        Assert.Equal(new Color32(200, 255, 158, 255), (Color32)View.ring.color);
        Tap(Ui.ringColorIcons.Find("Color_0"));
        Assert.Equal(new Color32(255, 255, 255, 255), (Color32)View.ring.color);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Story_UnskippedEndsAfterItsDuration()
    {
        ReachDecoration();
        Tap(Ui.bottomBar.Find("btnComplete"));
        Assert.True(Host.RunUntil(() => Page.storyViewController.btnSkip.gameObject.activeSelf, 5));
        // At 9.5 s the story is still running and the map level is still 1. By 12.5 s it has ended
        // on its own, unlocking level 5 and opening the present popup just as a skip does.
        Host.Run(9.5f);
        Assert.Equal(1, UnlockManager.instance.GetUnlockMapLevel());
        Host.Run(3);
        Assert.Equal(5, UnlockManager.instance.GetUnlockMapLevel());
        Assert.NotNull(OnCanvas<PresentPopupController>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Story_EachStartEndsOnceAndASkipFreezesOnlyItsOwnStory()
    {
        UnlockManager.instance.SaveMapSceneUnlocked("Level4");
        Host.LoadScene("Level5");
        Assert.True(Host.RunUntil(() => View.gameObject.activeSelf && BlockLayer.blocks.Count == 0, 10));
        StoryViewController story = Page.storyViewController;
        int ends = 0;
        // Two starts in a row followed by one skip give a single end. A third start must find the
        // skeleton back at time scale 1 and ends by itself within 10.5 s. A skip after that end
        // fires nothing more.
        story.StartStory(() => ends++);
        story.StartStory(() => ends++);
        Tap(story.btnSkip);
        Assert.Equal(1, ends);
        story.StartStory(() => ends++);
        Assert.Equal(1f, story.skeleton.timeScale);
        Host.Run(10.5f);
        Assert.Equal(2, ends);
        Tap(story.btnSkip);
        Assert.Equal(2, ends);
        Assert.Empty(Host.Errors);
    }
}
