/*
 * Checks the main menu from a fresh start: the coin grant, the sound toggle, car browsing and
 * locks, buying with coins, the in-app offer text, ad rewards, level and control choice with the
 * loading bar, the rate link and quitting. Each test sends commands through PlayerTest and reads
 * prefs, shown texts, what Game.Find can see, and the lines printed to the captured output.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : PlayerTest
{
    [Fact]
    public void FirstStartGivesCoinsTurnsSoundOnAndShowsTheMenu()
    {
        Assert.Equal(100, PlayerPrefs.GetInt("Coins"));
        // The coin label's first value is printed as well as saved.
        Assert.Contains("CoinText \"100\"", Output.ToString());
        Assert.Equal("Sound On", TextOf("Sound"));
        Assert.False(AudioListener.pause);
        Assert.Equal("Select", TextOf("SelectButton"));
        // The first car is open, and level 2 starts locked: its lock is shown and its button
        // hidden.
        Assert.False(Item("LockIcon").activeSelf);
        Assert.True(Item("Lock2").activeSelf);
        Assert.False(Item("2").activeSelf);
        Assert.True(Item("MainMenu").activeSelf);
        Assert.False(Item("StartLoading").activeSelf);
    }

    [Fact]
    public void SoundTurnsOffAndBackOn()
    {
        // One click changes five things together: the label, the sprite, the global audio pause,
        // the UI_Manager source's mute and the "Audio" pref.
        Run("click Sound");
        Assert.Equal("Sound Off", TextOf("Sound"));
        Assert.Equal("Off", Item("Sound").GetComponent<Image>().sprite.name);
        Assert.True(AudioListener.pause);
        Assert.True(Item("UI_Manager").GetComponent<AudioSource>().mute);
        Assert.Equal("Off", PlayerPrefs.GetString("Audio"));
        Run("click Sound");
        Assert.Equal("Sound On", TextOf("Sound"));
        Assert.False(AudioListener.pause);
        Assert.Equal("On", PlayerPrefs.GetString("Audio"));
    }

    [Fact]
    public void BrowsingShowsOneCarHidesTheArrowsAtTheEndsAndClearsTheHintOfASelectableCar()
    {
        Run("click Play");
        // The first car has no Previous arrow.
        Assert.Null(Game.Find("Previous"));
        Run("click Next");
        // The second car starts locked, showing Buy, the lock icon and a hint.
        Assert.Equal("Buy", TextOf("SelectButton"));
        Assert.True(Item("LockIcon").activeSelf);
        Assert.Equal("通过关卡3可以使用", TextOf("InfoText"));
        for (int i = 0; i < 8; i++)
        {
            Run("click Next");
        }
        // After nine Next clicks the tenth car is the last: Next is hidden, and only that car is
        // shown.
        Assert.Null(Game.Find("Next"));
        Assert.NotNull(Game.Find("Car10"));
        Assert.Null(Game.Find("Car9"));
        // Vehicle keys count from zero. Going back 8 from Car10 lands on Car2, whose key is
        // Vehicle1, so unlocking it turns the button to Select and clears the hint.
        PlayerPrefs.SetString("Vehicle1", "Unlocked");
        for (int i = 0; i < 8; i++)
        {
            Run("click Previous");
        }
        Assert.Equal("Select", TextOf("SelectButton"));
        Assert.Equal("", TextOf("InfoText"));
    }

    [Fact]
    public void ALockedCarOpensTheStoreAndASelectableOneTheLevels()
    {
        // Selecting a locked car opens the store for it instead of the level choice.
        Run("click Play", "click Next", "click SelectButton");
        Assert.NotNull(Game.Find("CarParchasePanel"));
        Assert.Equal("Store - Car2", TextOf("StoreHeading"));
        Assert.Equal("100", TextOf("Coins"));
        Assert.Equal("100", TextOf("Price"));
        Assert.Null(Game.Find("LevelSelection"));
        // Going back to the open first car, Select replaces the car selection with the level
        // selection.
        Run("click Cancel", "click Previous", "click SelectButton");
        Assert.NotNull(Game.Find("LevelSelection"));
        Assert.Null(Game.Find("CarSelection"));
    }

    [Fact]
    public void BuyingWithTheExactPriceUnlocksTheCarAndTakesTheCoins()
    {
        // Coins and price are both 100, so the preview reads 100 - 100 = 0.
        Run("click Play", "click Next", "click SelectButton", "click PayCoins");
        Assert.EndsWith("Your Remainig Credit Will Be 0", TextOf("DiscriptionText"));
        Run("click Confirm");
        Assert.Equal("Unlocked", PlayerPrefs.GetString("Vehicle1"));
        Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("Select", TextOf("SelectButton"));
        Assert.NotNull(Game.Find("Success"));
        Assert.Null(Game.Find("CarParchasePanel"));
        // After buying, Select saves that car's zero-based index, 1.
        Run("click SelectButton");
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedVehicle"));
    }

    [Fact]
    public void TooFewCoinsBuyNothing()
    {
        // The third car's purchase is refused with the 100 coins held, and the pref and coins stay
        // unchanged.
        Run("click Play", "click Next", "click Next", "click SelectButton", "click PayCoins");
        Assert.Equal("Not Enough Credit", TextOf("DiscriptionText"));
        Run("click Confirm");
        Assert.NotNull(Game.Find("NotEnoughCredit"));
        Assert.Equal("", PlayerPrefs.GetString("Vehicle2"));
        Assert.Equal(100, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void TheInAppOfferNamesTheCar()
    {
        Run("click Play", "click Next", "click SelectButton", "click PayIAP");
        // The offer text must match exactly, including the leading newline and carriage return and
        // the double space.
        Assert.Equal("\n\rYou want to purchase Car2 for  Rs 100/- ", TextOf("DiscriptionText"));
    }

    [Fact]
    public void AnAdGivesCoinsOnlineAndTheNoInternetPopupOffline()
    {
        // Offline, the popup is shown and has an animator controller to play.
        Run("offline", "click WatchAd");
        Assert.NotNull(Item("NoInternet").GetComponent<Animator>().runtimeAnimatorController);
        Assert.NotNull(Game.Find("NoInternet"));
        // Online, one video ad prints, and after a second the reward adds 50: 100 + 50 = 150, both
        // in the pref and the label.
        Run("online", "click WatchAd", "wait 1");
        Assert.Equal(1, Count("a video ad would show"));
        Assert.NotNull(Game.Find("Success"));
        Assert.Equal(150, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("150", TextOf("CoinText"));
    }

    [Fact]
    public void OnlyTheFirstLevelIsOpenAndThePressedOneIsSaved()
    {
        Run("click Play", "click SelectButton");
        Assert.Null(Game.Find("2"));
        Assert.NotNull(Game.Find("Lock2"));
        // The level is saved as the string "1", and the control choice opens next.
        Run("click 1");
        Assert.Equal("1", PlayerPrefs.GetString("Level"));
        Assert.NotNull(Game.Find("ControlSelection"));
    }

    [Fact]
    public void TheControlIsSavedAndTheLoadingBarLeadsToTheRace()
    {
        Run("click Play", "click SelectButton", "click 1", "click Steering", "wait 0.5");
        Assert.Equal("Steering", PlayerPrefs.GetString("ControlType"));
        var bar = Item("LoadingBar").GetComponent<Image>();
        // Half a second in, the bar is partway. Its label is the fill truncated to a whole
        // percent: 0.537 gives "53%".
        Assert.InRange(bar.fillAmount, 0.1f, 0.99f);
        Assert.Equal((int)(bar.fillAmount * 100) + "%", TextOf("LoadingBarTex"));
        Run("wait 1");
        Assert.Equal(1, Engine.sceneIndex);
    }

    [Fact]
    public void RateOpensTheStorePageOnlyOnline()
    {
        // Offline, Rate opens nothing. Online, it opens the store page once and saves "Hide".
        Run("offline", "click Rate");
        Assert.Equal(0, Count("OpenURL"));
        Run("online", "click Rate");
        Assert.Equal(1, Count("OpenURL https://play.google.com/store/apps/details?id="));
        Assert.Equal("Hide", PlayerPrefs.GetString("Rate"));
    }

    [Theory]
    [InlineData("key Escape")]
    [InlineData("click Quit")]
    public void ExitQuitsAndSavesTheDay(string command)
    {
        // The Escape key and the Quit button both quit and save today's day of the month under
        // "Last".
        Run(command);
        Assert.True(Engine.quit);
        Assert.Equal(DateTime.Now.Day, PlayerPrefs.GetInt("Last"));
    }
}
