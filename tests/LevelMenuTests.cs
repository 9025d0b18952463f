/*
 * Drives the level menu with text commands (clicks, taps at a world x position, waits) and checks
 * the ad lines the bridge prints, saved prefs, button scale and the engine's quit and scene state.
 * Each time the menu is enabled, it prints one ad line of its selected type while the manager
 * exists.
 */
using UnityEngine;
using Xunit;

public class LevelMenuTests : PlayerTest
{
    [Theory]
    [InlineData(ADType.广告接口, true, "an ad", 1)]
    [InlineData(ADType.广告视频接口, true, "a video ad", 1)]
    [InlineData(ADType.退出接口, true, "ad", 0)]
    [InlineData(ADType.广告接口, false, "ad", 0)]
    public void AnAdShowsEachTimeTheLevelMenuIsEnabledWhileTheManagerExists(ADType type, bool manager, string ad, int adsEachTime)
    {
        // The type is set before the first click, so the very first enable already uses it.
        Item("LevelMenu").GetComponent<ADHelperActive>().AdTypeSelect = type;
        if (!manager)
        {
            // With no manager instance, enabling the menu prints nothing.
            Will_GameManager.Instance = null;
        }
        Run("click Modes");
        // Hiding the menu between the clicks makes the second click enable it again, so two
        // enables give 2 * adsEachTime lines. For the exit type, "ad would show" matches both ad
        // lines, so zero means neither kind printed.
        Item("LevelMenu").SetActive(false);
        Run("click Modes");
        Assert.Equal(2 * adsEachTime, Count(ad + " would show"));
    }

    [Theory]
    [InlineData("level_1", 1, 2)]
    [InlineData("level_3", 3, 4)]
    public void ALevelButtonShowsTheLoadingPanelAndLoadsLevelPlusOne(string button, int level, int scene)
    {
        Run("click Modes");
        var panel = Item("loading_panel");
        // The level index is stored as pressed, and the scene loaded is one higher: level_3 gives
        // level_no 3 and, a second later, scene 4.
        Run("click " + button);
        Assert.Equal(level, ADHelperActive.level_no);
        Assert.True(panel.activeSelf);
        Run("wait 1");
        Assert.Equal(scene, Engine.sceneIndex);
    }

    [Fact]
    public void BackHidesTheSelectionPanel()
    {
        Run("click Modes", "click Back");
        Assert.Null(Game.Find("Selection_panel"));
        Assert.NotNull(Game.Find("LevelMenu"));
    }

    [Theory]
    [InlineData("Button-01", -3, "FREEPLAY", 0)]
    [InlineData("Button-02", -1, "CAREER", 1)]
    [InlineData("Button-03", 1, "", 1)]
    public void ATappedButtonPulsesAndSetsItsModeOrShowsAnAd(string name, int x, string mode, int ads)
    {
        // The buttons lie at x = -3, -1, 1 and 3. The count starts at 1 because enabling the menu
        // already printed one ad.
        Run("click Modes", "tap " + x + " 0", "wait 0.5");
        Assert.True(Item(name).transform.localScale.x > 1.01f);
        Assert.Equal(mode, PlayerPrefs.GetString("gameMode"));
        Assert.Equal(1 + ads, Count("an ad would show"));
        Assert.False(Engine.quit);
    }

    [Fact]
    public void APulsedButtonReturnsToItsScaleAtThirtyFramesASecond()
    {
        Run("click Modes");
        Time.timeScale = 2;
        // The second tap and wait check that pulsing the same button again also ends at exactly
        // scale 1.
        Run("tap 1 0", "wait 2", "tap 1 0", "wait 2");
        Assert.Equal(1, Item("Button-03").transform.localScale.x);
    }

    [Fact]
    public void TheFourthButtonExitsAfterItsSecond()
    {
        // The exit waits about one second: no quit at 0.9 s, quit by 1.1 s.
        Run("click Modes", "tap 3 0", "wait 0.9");
        Assert.False(Engine.quit);
        Run("wait 0.2");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void ATapOnEmptySpaceDoesNothing()
    {
        // x = 0 is between buttons: only the enable's ad, no mode, and every scale stays 1.
        Run("click Modes", "tap 0 0", "wait 0.5");
        Assert.Equal(1, Count("an ad would show"));
        Assert.Equal("", PlayerPrefs.GetString("gameMode"));
        Assert.All(new[] { "Button-01", "Button-02", "Button-03", "Button-04" }, name => Assert.Equal(1, Item(name).transform.localScale.x));
    }
}
