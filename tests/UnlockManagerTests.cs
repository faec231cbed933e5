/*
 * Tests that UnlockManager's progress and unlocks are saved and read back. Each fact writes values
 * through the singleton and then asserts what the getters return. The WorldTest base constructor
 * clears prefs, nulls the private m_instance field by reflection and sets currentLv to 1, so every
 * fact starts from a blank player.
 */
using UnityEngine;
using Xunit;

// J27: progress and unlocks kept in PlayerPrefs.
public class UnlockManagerTests : WorldTest
{
    /// <summary>
    /// Read fresh on every use instead of being cached, so each fact works with the instance that
    /// exists after the base constructor cleared m_instance.
    /// </summary>
    UnlockManager Unlocks { get { return UnlockManager.instance; } }

    [Fact]
    public void ProgressAndUnlocksAreSavedAndReadBack()
    {
        Unlocks.SetMapLevel(3);
        Unlocks.SaveLevelPlay(UnlockManager.Level1);
        Unlocks.SaveRateused();
        Unlocks.SaveLvCompleteCount();
        // Saving twice is what makes the count read back as 2 further down.
        Unlocks.SaveLvCompleteCount();
        UnlockManager.currentLv = 3;
        Unlocks.SaveCurrentlv();
        StandIn.Host.Reset();
        // Overwritten with 1 so that Init must restore the saved 3 from storage for the next
        // assertion to pass.
        UnlockManager.currentLv = 1;

        Unlocks.Init();
        Assert.Equal(3, UnlockManager.currentLv);
        Assert.Equal(3, Unlocks.GetUnlockMapLevel());
        Assert.Equal(1, Unlocks.GetLevelPlay(UnlockManager.Level1));
        Assert.True(Unlocks.GetRateused());
        Assert.Equal(2, Unlocks.GetLvCompleteCount());
        Unlocks.ResetLvCompleteCount();
        Assert.Equal(0, Unlocks.GetLvCompleteCount());
    }

    [Fact]
    public void FullVersionImpliesEverythingElse()
    {
        Assert.False(Unlocks.GetUnlockAllContent());
        Assert.False(Unlocks.GetMapSceneUnlockStatus(UnlockManager.Level4));
        Unlocks.SaveUnlockFullVersion();
        Assert.True(Unlocks.GetUnlockFullVersion());
        Assert.True(Unlocks.GetUnlockAllContent());
        Assert.True(Unlocks.GetUnlockAllLevel());
        Assert.True(Unlocks.GetMapSceneUnlockStatus(UnlockManager.Level4));
        Assert.True(Unlocks.GetFoodContentUnlockStatus("pizza_ham"));
    }

    [Fact]
    public void ContentLevelsAndNoAdsTogetherCountAsFullVersion()
    {
        Unlocks.SaveUnlockAllContent();
        Unlocks.SaveUnlockAllLevel();
        // Content plus all levels is not enough on its own; full version turns true only once ads
        // are also removed.
        Assert.False(Unlocks.GetUnlockFullVersion());
        Assert.True(Unlocks.GetMapSceneUnlockStatus(UnlockManager.Level6));
        PluginManager.Instance.IsAdRemovedByIAP = true;
        Assert.True(Unlocks.GetUnlockFullVersion());
    }

    [Fact]
    public void VideoUnlockLastsTwentyFourHours()
    {
        Assert.False(Unlocks.GetFoodContentUnlockStatus("juice_orange"));
        Unlocks.SaveFoodContentUnlock("juice_orange");
        Assert.True(Unlocks.GetFoodContentUnlockStatus("juice_orange"));
        // Saved a day and a bit ago: expired.
        PlayerPrefs.SetInt("juice_orange", NowMinutes() - 24 * 60 - 120);
        // 24 * 60 + 120 = 1560 minutes before NowMinutes is 26 hours, past the 24 hour window, so
        // the unlock reads as false.
        Assert.False(Unlocks.GetFoodContentUnlockStatus("juice_orange"));
        // An empty food name never reads as unlocked.
        Assert.False(Unlocks.GetFoodContentUnlockStatus(""));
    }

    [Fact]
    public void MapLevelOnlyRises()
    {
        Unlocks.SetMapLevel(4);
        // The lower value is ignored.
        Unlocks.SetMapLevel(2);
        Assert.Equal(4, Unlocks.GetUnlockMapLevel());
    }

    [Fact]
    public void ResetKeepsPurchasesAndTimedUnlocks()
    {
        Unlocks.SetMapLevel(5);
        Unlocks.SaveLevelPlay(UnlockManager.Level3);
        Unlocks.SaveMapSceneUnlocked(UnlockManager.Level4);
        Unlocks.SaveUnlockAllContent();
        Unlocks.SaveFoodContentUnlock("pizza_ham");

        // Progress drops back to level 1, while the content purchase and the timed food unlock
        // survive.
        Unlocks.ResetMapLevel();

        Assert.Equal(1, Unlocks.GetUnlockMapLevel());
        Assert.Equal(1, UnlockManager.currentLv);
        Assert.Equal(0, Unlocks.GetLevelPlay(UnlockManager.Level3));
        Assert.False(Unlocks.GetMapSceneUnlockStatus(UnlockManager.Level4));
        Assert.True(Unlocks.GetUnlockAllContent());
        Assert.True(Unlocks.GetFoodContentUnlockStatus("pizza_ham"));
    }
}
