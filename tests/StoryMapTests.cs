/*
 * Checks the intro story, the routes between pages and the map on Program's real scenes, seeding
 * progress into PlayerPrefs before a scene loads. Story tests run the intro on simulated time and
 * compare ordered log lines. Map tests read each stage's collider, block overlay and DragonBones
 * animation state against CurrentLv and the played level keys, and they check the rate and reset
 * popups. AssertDordaniaOnMap and the parent checks follow the one character instance across scene
 * loads.
 */
using System;
using System.Collections.Generic;
using DragonBones;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J5 to J8: the story page and the map.</summary>
public class StoryMapTests : WorldTest
{
    public StoryMapTests()
    {
        Program.Register();
    }

    static void Progress(int currentLv, params string[] played)
    {
        // CurrentLv is the number of reachable stages, e.g. 4 enables stages 0 to 3 in
        // Map_StateFollowsProgress; each name in played is set to 1 as finished.
        PlayerPrefs.SetInt("CurrentLv", currentLv);
        foreach (string lv in played)
        {
            PlayerPrefs.SetInt(lv, 1);
        }
    }

    static MapPageViewController LoadMap(float seconds = 1.5f)
    {
        // Returns the view of the map just loaded after seconds of frames; the particle tests give
        // it 2.
        Host.LoadScene("MapPage");
        Host.Run(seconds);
        return MapPageManager.Instance.viewController;
    }

    static void Click(string name)
    {
        GameObject.Find(name).GetComponent<Button>().onClick.Invoke();
    }

    static void TapStage(MapPageViewController view, int index)
    {
        // Stages are world objects, so their position goes through the main camera into screen
        // space before the tap.
        Host.Tap(Camera.main.WorldToScreenPoint(view.levels[index].transform.position));
    }

    static void AssertInOrder(params string[] lines)
    {
        // Each line must come after the one matched before it, so other lines may fall in between
        // but order can't change. Searching from at + 1 lets a repeated line, such as menuanim
        // twice, match two separate entries. A missing line gives -1 and fails.
        int at = -1;
        foreach (string line in lines)
        {
            int next = Host.Log.FindIndex(at + 1, l => l == line);
            Assert.True(next > at, "missing or out of order: " + line);
            at = next;
        }
    }

    // Dordania stands under the map's anchor: her look was saved before the old scene went.
    static void AssertDordaniaOnMap()
    {
        // Unity's null check also fails for a destroyed instance, not just an unset one.
        Assert.True(CharactorDordania.Instance.CharactorInstance != null);
        Assert.Equal(MapPageManager.Instance.viewController.charactorParent, CharactorDordania.Instance.CharactorInstance.transform.parent);
    }

    [Fact]
    public void Story_IntroPlaysInOrderThenLoadsMap()
    {
        Host.LoadScene("StoryPage");
        // The intro gets up to 45 s of simulated time to reach the comic voice; at that moment the
        // speech text and the comic positions are checked, before the map loads.
        Assert.True(Host.RunUntil(() => Host.Log.Contains("audio play: Dordania/story - comic"), 45));
        TextMesh speech = CharactorDordania.Instance.TextRoot.GetComponentsInChildren<TextMesh>()[0];
        Assert.Equal("I may need some \nhelp from my BFFs.", speech.text);
        Assert.Equal(-4f, GameObject.Find("comic1").transform.localPosition.x, 3);
        Assert.Equal(0.67f, GameObject.Find("comic5").transform.localPosition.x, 3);
        Assert.Equal(0f, GameObject.Find("charactor").transform.localPosition.x, 3);
        Assert.True(Host.RunUntil(() => Host.Log.Contains("scene: MapPage"), 7));
        Host.Run(1);

        AssertInOrder("audio play: Home/opening", "anim: open: open_anim", "anim: calendar: 3", "anim: calendar: 2",
            "audio play: Sounds/Tools/paper_open", "anim: calendar: 1", "audio stop: Sounds/Tools/paper_open",
            "audio play: Story/comic 1-1", "audio play: Story/comic 1-2", "audio play: Story/comic 1-3",
            "audio play: Story/comic 1-4", "anim: Dordania: dordania_sad_walk", "anim: Dordania: dordania_comic1",
            "audio play: Dordania/story - comic", "scene: MapPage", "ad module: dailycare1.0_map");
        Assert.Equal(Color.white, StoryPageScene.CalendarMaterial.GetColor("_Color"));
        AssertDordaniaOnMap();
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Story_SkipGoesToMapAtOnce()
    {
        Host.LoadScene("StoryPage");
        Host.Run(12);
        // By 12 s the skip button has slid to -90. Skipping during the walk loads the map within a
        // second and leaves the comic voice unplayed, yet the character still ends under the map
        // anchor.
        Assert.Equal(-90, ((RectTransform)GameObject.Find("btnSkip").transform).anchoredPosition.x, 3);
        Assert.True(Host.RunUntil(() => Host.Log.Contains("anim: Dordania: dordania_sad_walk"), 25));

        Click("btnSkip");
        Assert.True(Host.RunUntil(() => Host.Log.Contains("scene: MapPage"), 1));
        Host.Run(1);

        Assert.DoesNotContain("audio play: Dordania/story - comic", Host.Log);
        AssertDordaniaOnMap();
        Assert.Empty(Host.Errors);
    }

    // Issue 14: each page change leaves the last page's block dead in BlockLayer's queue.
    [Fact]
    public void Route_HomeStorySkipMapThenLevel1DressesThroughLoadingScreens()
    {
        // Goes Home, Story, skip, Map, toggles the menu twice, then enters Level1 from stage 0 and
        // dresses pajamas2 from the Night menu. Each load is followed by a wait long enough for
        // its loading screen.
        Host.LoadScene("HomePage");
        Host.Run(6);
        Host.Tap(Camera.main.WorldToScreenPoint(GameObject.Find("playbutton").transform.position));
        Assert.True(Host.RunUntil(() => Host.Log.Contains("scene: StoryPage"), 4));
        Host.Run(12);
        Click("btnSkip");
        Assert.True(Host.RunUntil(() => Host.Log.Contains("scene: MapPage"), 2));
        Host.Run(2);
        Click("btnMenu");
        Host.Run(0.5f);
        Click("btnMenu");
        Host.Run(0.5f);
        Assert.True(MapPageManager.Instance.uiController.menu.GetChild(0).gameObject.activeSelf);

        TapStage(MapPageManager.Instance.viewController, 0);
        Assert.True(Host.RunUntil(() => Host.Log.Contains("scene: Level1"), 4));
        Host.Run(8);
        DordaniaRoomUIController ui = DordaniaRoomPageManager.Instance.uiController;
        Host.Tap(ui.firstMenu.Find("Night").position);
        Host.Run(4.5f);
        Host.Tap(ui.conten1.Find("pajamas2").position);
        Host.Run(0.3f);

        Assert.True(CharactorDordania.Instance.Tshirt.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Route_MapToLevel6PlaysItsFirstStep()
    {
        // With CurrentLv 6 the sixth stage, index 5, is open; the first menu is ready once it
        // slides past x 89, and Tool1's item2 then sets light_2.
        Progress(6);
        TapStage(LoadMap(), 5);
        Assert.True(Host.RunUntil(() => Host.Log.Contains("scene: Level6"), 4));
        Level6UIController ui = Level6PageManager.Instance.uiController;
        Assert.True(Host.RunUntil(() => ui.firstMenu.anchoredPosition.x > 89, 15));

        Host.Tap(ui.firstMenu.Find("Tool1").position);
        Host.Run(2.6f);
        Host.Tap(ui.secondMenuContenRoot.Find("toolContent1/item2").position);
        Host.Run(0.1f);

        Assert.Equal("Level6/light/light_2.png", Level6PageManager.Instance.viewController.light.sprite.texture.name);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Story_SkipJustBeforeTheWalkInKeepsDordania()
    {
        Host.LoadScene("StoryPage");
        // The skip comes 1.8 s after the fifth rope swing sound, before the walk animation starts;
        // the character must still reach the map.
        Assert.True(Host.RunUntil(() => Host.Log.FindAll(l => l == "audio play: Sounds/Tools/RopeSwing").Count == 5, 40));
        Host.Run(1.8f);
        Click("btnSkip");
        Assert.True(Host.RunUntil(() => Host.Log.Contains("scene: MapPage"), 2));
        Host.Run(1);

        Assert.DoesNotContain("anim: Dordania: dordania_sad_walk", Host.Log);
        AssertDordaniaOnMap();
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Map_StateFollowsProgress()
    {
        // Four levels reachable, three played: stages 0 to 3 have active colliders, stages 4 and 5
        // show their block, and stages 0 to 2 rest on their completed animation. Stage 3 is new,
        // so the particle sits at particlePos[3] with the congratulations sound, and a complete
        // count of 3 brings up the rate popup.
        Progress(4, "Level1", "Level2", "Level3");
        PlayerPrefs.SetInt("lv_complete_count", 3);
        MapPageViewController view = LoadMap();

        for (int i = 0; i < 6; i++)
        {
            Assert.Equal(i < 4, view.levels[i].GetComponent<BoxCollider2D>().enabled);
            Assert.Equal(i >= 4, view.levels[i].transform.Find("block").gameObject.activeSelf);
            var anim = view.levels[i].GetComponent<UnityArmatureComponent>().animation;
            Assert.Equal(i < 3, anim.lastAnimationName == view.levels[i].name && anim.isCompleted && !anim.isPlaying);
        }
        Assert.Contains("particle: particle", Host.Log);
        Assert.Contains("audio play: Sounds/UI/congratulations", Host.Log);
        Assert.Equal(view.particlePos[3], view.paritcle.transform.localPosition);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<RateUsPopUp>());
        AssertDordaniaOnMap();
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Map_TapUnlockedStageLoadsItsLevel()
    {
        MapPageViewController view = LoadMap();

        // With default progress stage 0 is open; the tap plays the paper sound, the 16 animation
        // and the lv.1 voice before Level1 loads, where the character hangs on its own root again.
        TapStage(view, 0);
        Assert.True(Host.RunUntil(() => Host.Log.Contains("scene: Level1"), 4));

        AssertInOrder("audio play: Sounds/Tools/paper_open", "anim: 16: 16", "audio play: 2 - Map/map - lv.1", "scene: Level1");
        Assert.True(DordaniaRoomPageManager.Instance != null);
        Assert.Equal(CharactorDordania.Instance.transform, CharactorDordania.Instance.CharactorInstance.transform.parent);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Map_MenuButtons()
    {
        LoadMap();
        Transform menu = MapPageManager.Instance.uiController.menu;

        // The first click closes the menu, leaving only its last child active; the second opens
        // all children again.
        Click("btnMenu");
        Host.Run(0.5f);
        for (int i = 0; i < menu.childCount; i++)
        {
            Assert.Equal(i == menu.childCount - 1, menu.GetChild(i).gameObject.activeSelf);
        }
        Click("btnMenu");
        Host.Run(0.5f);
        for (int i = 0; i < menu.childCount; i++)
        {
            Assert.True(menu.GetChild(i).gameObject.activeSelf);
        }
        AssertInOrder("audio play: Sounds/UI/menu close", "anim: menu: menuanim", "audio play: Sounds/UI/menu open", "anim: menu: menuanim");

        // on mutes both the saved audio key and AudioListener and shows off; off reverses both,
        // and GameObject.Find then returns null because it skips inactive objects.
        Click("on");
        Assert.Equal(0, PlayerPrefs.GetInt("audio"));
        Assert.Equal(0, AudioListener.volume);
        Assert.True(GameObject.Find("off").activeSelf);
        Click("off");
        Assert.Equal(1, PlayerPrefs.GetInt("audio"));
        Assert.Equal(1, AudioListener.volume);
        Assert.Null(GameObject.Find("off"));

        Click("btnLike");
        Assert.Contains("url: https://www.facebook.com/dorlavik", Host.Log);
        // The store opens with shop type All, and its full-version button accepts raycasts.
        Click("btnStore");
        Host.Run(2);
        IapPopUp store = Assert.Single(UnityEngine.Object.FindObjectsOfType<IapPopUp>());
        Assert.Equal(IapPopUp.IapShopType.All, store.shopType);
        Assert.True(store.btnFullVersion.GetComponent<Graphic>().raycastTarget);
        Click("btnRate");
        Host.Run(0.1f);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<RateUsPopUp>());

        Click("btnHome");
        Assert.True(Host.RunUntil(() => Host.Log.Contains("scene: HomePage"), 2));
        Assert.Equal(CharactorDordania.Instance.transform, CharactorDordania.Instance.CharactorInstance.transform.parent);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Map_StagesAboveCurrentLevelStayLockedAndSilent()
    {
        // Stage index 2 is above CurrentLv 2, so tapping it writes no log line, adds no block and
        // keeps the map up.
        Progress(2);
        MapPageViewController view = LoadMap();
        int lines = Host.Log.Count;

        TapStage(view, 2);
        Host.Run(4);

        Assert.Equal(lines, Host.Log.Count);
        Assert.Empty(BlockLayer.blocks);
        Assert.True(view.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Map_MissingLevelFailsAsUnityDoes()
    {
        // With CurrentLv 3, tapping Level2 plays its voice, but the load fails with Unity's error,
        // and that error is the only one.
        Progress(3);
        MapPageViewController view = LoadMap();

        TapStage(view, 1);
        Host.Run(4);

        Assert.Contains("audio play: 2 - Map/map - lv.2", Host.Log);
        Assert.Contains(Host.Log, l => l.StartsWith("error: Scene 'Level2' couldn't be loaded"));
        Assert.DoesNotContain("scene: Level2", Host.Log);
        Assert.Single(Host.Errors);
    }

    [Theory]
    [InlineData(3, false, true)]
    [InlineData(3, true, false)]
    [InlineData(6, false, false)]
    public void Map_ParticleOnlyForNewlyReachedStageBelowSix(int currentLv, bool played, bool expected)
    {
        // The particle and sound come only for a stage below six whose level key isn't set yet: 3
        // unplayed shows them, 3 played doesn't, and 6 doesn't.
        Progress(currentLv, played ? new[] { "Level" + currentLv } : new string[0]);
        LoadMap(2);

        Assert.Equal(expected, Host.Log.Contains("particle: particle"));
        Assert.Equal(expected, Host.Log.Contains("audio play: Sounds/UI/congratulations"));
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(3, false, true)]
    [InlineData(6, false, true)]
    [InlineData(4, false, false)]
    [InlineData(3, true, false)]
    public void Map_RatePopupEveryThirdLevelUntilRated(int completed, bool rated, bool expected)
    {
        // The rate popup opens on complete counts 3 and 6 but not on 4, and never once rate_us is
        // 1.
        PlayerPrefs.SetInt("lv_complete_count", completed);
        PlayerPrefs.SetInt("rate_us", rated ? 1 : 0);
        LoadMap();

        Assert.Equal(expected ? 1 : 0, UnityEngine.Object.FindObjectsOfType<RateUsPopUp>().Length);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Map_RatePopupAfterLastLevel()
    {
        // IsLastLevel brings up the rate popup whatever the count, and the map clears the flag.
        UnlockManager.instance.IsLastLevel = true;
        LoadMap();

        Assert.Single(UnityEngine.Object.FindObjectsOfType<RateUsPopUp>());
        Assert.False(UnlockManager.instance.IsLastLevel);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Map_ResetOnlyOnYes(bool yes)
    {
        Progress(4, "Level1", "Level2", "Level3");
        PlayerPrefs.SetInt("UnlockMapLevel", 4);
        LoadMap();

        // Reset asks first. Yes puts CurrentLv and UnlockMapLevel back to 1, clears Level1 and
        // goes home. No keeps every value. Either way the confirm popup is gone.
        Click("btnReset");
        Host.Run(1.5f);
        Click(yes ? "btnYes" : "btnNo");
        Host.Run(3);

        Assert.Equal(yes ? 1 : 4, PlayerPrefs.GetInt("CurrentLv"));
        Assert.Equal(yes ? 1 : 4, PlayerPrefs.GetInt("UnlockMapLevel"));
        Assert.Equal(yes ? 0 : 1, PlayerPrefs.GetInt("Level1"));
        Assert.Equal(yes, Host.Log.Contains("scene: HomePage"));
        Assert.Null(ConfirmPopUpController.instance);
        Assert.Empty(Host.Errors);
    }
}
