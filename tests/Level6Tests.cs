/*
 * Plays the Level6 restaurant scene through to the map and checks which sprites each decoration
 * choice sets, the last-level flag and the rating popup it brings. Decorate opens a tool, picks an
 * item and closes the menu with fixed waits, and StartLevel must run before it. The last test
 * loads the map on its own to check that the flag is consumed by exactly one popup.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class Level6Tests : WorldTest
{
    static Level6UIController Ui { get { return Level6PageManager.Instance.uiController; } }

    static void Tap(Transform t)
    {
        // Every target tapped here is UI, so its position is used directly as a screen point.
        Host.Tap(t.position);
        Host.Run(0.1f);
    }

    static void StartLevel()
    {
        Program.Register();
        Host.LoadScene("Level6");
        Assert.True(Host.RunUntil(() => Ui.firstMenu.anchoredPosition.x > 89, 15));
    }

    /// <summary>Opens tool N, picks item k, and closes the second menu.</summary>
    static void Decorate(int tool, int item)
    {
        Tap(Ui.firstMenu.Find("Tool" + tool));
        Host.Run(2.5f);
        Tap(Ui.secondMenuContenRoot.Find("toolContent" + tool + "/item" + item));
        Tap(Ui.secondMenu.Find("CloseBtn"));
        Host.Run(1.5f);
    }

    static string File(SpriteRenderer sr)
    {
        return sr.sprite.texture.name;
    }

    [Fact]
    public void DecoratedRestaurantEndsOnTheMapAsTheLastLevel()
    {
        StartLevel();
        for (int tool = 1; tool <= 6; tool++)
        {
            Decorate(tool, 2);
            Assert.True(Ui.firstMenu.Find("Tool" + tool + "/complete").gameObject.activeSelf);
            // The complete button comes on screen only after all six tools are done.
            Assert.Equal(tool == 6, Ui.complete.anchoredPosition.x < 0);
        }
        Level6ViewController view = Level6PageManager.Instance.viewController;
        // Picking item 2 of each tool shows that tool's second sprite, and the texture name
        // includes the decoration's folder.
        Assert.Equal("Level6/light/light_2.png", File(view.light));
        Assert.Equal("Level6/tree/tree_2.png", File(view.tree));
        Assert.Equal("Level6/tablecloth/tablecloth_2.png", File(view.tableCloth));
        Assert.Equal("Level6/candle/candle_2_u.png", File(view.candleU));
        Assert.Equal("Level6/biuquet/bouquet_2.png", File(view.huashu));
        Assert.True(Host.RunUntil(() => Ui.complete.anchoredPosition.x < -69, 2));

        Tap(Ui.complete);
        // Finishing the last level sets IsLastLevel during the ending, and the flag is checked
        // before the map loads.
        Assert.True(Host.RunUntil(() => UnlockManager.instance.IsLastLevel, 120));
        Assert.Contains("audio play: Dordania/lv.6/10 - No! Harry! I'll be right there!", Host.Log);
        Assert.Contains("audio play: Comic 2/3 - You better come to the hospital as soon as possible", Host.Log);
        Assert.Contains("particle: levelfinishParticle", Host.Log);
        Assert.Equal(1, UnlockManager.instance.GetLevelPlay("Level6"));

        Assert.True(Host.RunUntil(() => Host.Log.Contains("scene: MapPage"), 5));
        Host.Run(2);
        // On the map after the last level, exactly one rating popup appears, and the character
        // instance sits back under the character singleton's transform.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<RateUsPopUp>());
        Assert.Same(CharactorHarry.Instance.transform, CharactorHarry.Instance.CharactorInstance.transform.parent);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BothChairsGetTheSameFileAndTheRightOneIsMirrored()
    {
        StartLevel();
        Decorate(4, 3);
        Level6ViewController view = Level6PageManager.Instance.viewController;
        Assert.Equal("Level6/chair/chair_3.png", File(view.chairL));
        Assert.Equal("Level6/chair/chair_3.png", File(view.chairR));
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), view.chairL.transform.localScale);
        // The right chair uses the same texture as the left and differs only by its negative x
        // scale.
        Assert.Equal(new Vector3(-0.5f, 0.5f, 0.5f), view.chairR.transform.localScale);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MapClearsTheLastLevelFlagAfterOneRatePopup()
    {
        Program.Register();
        // The flag is set directly, so the map can be tested without playing the level.
        UnlockManager.instance.IsLastLevel = true;
        Host.LoadScene("MapPage");
        Host.Run(2);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<RateUsPopUp>());
        Assert.False(UnlockManager.instance.IsLastLevel);

        // A second load, with the flag now cleared, must show no popup.
        Host.LoadScene("MapPage");
        Host.Run(2);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<RateUsPopUp>());
        Assert.Empty(Host.Errors);
    }
}
