using UnityEngine;
using Xunit;

public class MenuTests : PlayerTest
{
    [Fact]
    public void M1_FirstStartGivesCoinsTurnsSoundOnAndShowsTheMenu()
    {
        Assert.Equal(100, PlayerPrefs.GetInt("Coins"));
        Assert.Contains("CoinText \"100\"", Output.ToString());
        Assert.Equal("Sound On", TextOf("Sound"));
        Assert.False(AudioListener.pause);
        Assert.Equal("Select", TextOf("SelectButton"));
        Assert.False(Item("LockIcon").activeSelf);
        Assert.True(Item("Lock2").activeSelf);
        Assert.False(Item("2").activeSelf);
        Assert.True(Item("MainMenu").activeSelf);
        Assert.False(Item("StartLoading").activeSelf);
    }
}
