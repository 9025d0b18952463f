/*
 * Takes a player from the menu into the race scene and checks the race controls and in-race
 * objects. The Race helper leaves one second for scene 1 to load. Tests then pause, resume,
 * restart, advance levels, go back to the menu, or move the player car or walker to fire the
 * trigger and the explosion. Firing is seen through the walker's mover being switched off.
 */
using SWS;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class RaceTests : PlayerTest
{
    // As a player reaches the race: the first car, level 1, a control type.
    static void Race(string control = "Button") => Run("click Play", "click SelectButton", "click 1", "click " + control, "wait 1");

    [Theory]
    [InlineData("Button", false, false)]
    [InlineData("Tilt", true, false)]
    [InlineData("Steering", false, true)]
    public void TheControlTypeSetsTheSteeringFlags(string control, bool accelerometer, bool wheel)
    {
        // The flags are preset to the opposite of the expected result, so each assertion proves
        // the control type wrote both flags. Tilt, for example, must leave the accelerometer on
        // and the wheel off.
        RCC_Settings.Instance.useAccelerometerForSteering = !accelerometer;
        RCC_Settings.Instance.useSteeringWheelForSteering = !wheel;
        Race(control);
        Assert.Equal(1, Engine.sceneIndex);
        Assert.Equal(accelerometer, RCC_Settings.Instance.useAccelerometerForSteering);
        Assert.Equal(wheel, RCC_Settings.Instance.useSteeringWheelForSteering);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PauseStopsTimeAndResumeBringsTheControlsBackAfterATenthOfASecond()
    {
        Race();
        // Pause prints one video ad, stops time and audio, hides the control canvas and disables
        // the camera.
        Run("click Pause");
        Assert.Equal(1, Count("a video ad would show"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(AudioListener.pause);
        Assert.Null(Game.Find("ControlCanvas"));
        Assert.False(Item("Main Camera").GetComponent<RCC_Camera>().enabled);
        // Resume restores time and audio at once, but the controls and camera come back only after
        // a tenth of a second.
        Run("click Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.Null(Game.Find("ControlCanvas"));
        Run("wait 0.1");
        Assert.NotNull(Game.Find("ControlCanvas"));
        Assert.True(Item("Main Camera").GetComponent<RCC_Camera>().enabled);
    }

    [Fact]
    public void RestartShowsTheLoadingBarAndStartsTheRaceAgain()
    {
        Race();
        // Restart starts from a paused state. The loading panel shows within half a second, and a
        // second later scene 1 runs again with audio and time restored.
        Run("click Pause", "click Restart", "wait 0.5");
        Assert.NotNull(Game.Find("Loading"));
        Run("wait 1");
        Assert.Equal(1, Engine.sceneIndex);
        Assert.Null(Game.Find("Loading"));
        Assert.False(AudioListener.pause);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void NextAfterLevelThreeOpensLevelFourInTheLevelChoice()
    {
        Race();
        for (int level = 2; level <= 4; level++)
        {
            // Each Next saves the following level number and unlocks it: the loop covers levels 2,
            // 3 and 4.
            Run("click Next", "wait 1");
            Assert.Equal(level.ToString(), PlayerPrefs.GetString("Level"));
            Assert.Equal("Unlocked", PlayerPrefs.GetString("Level" + level));
        }
        // Back in the menu, level 4 is open and level 5 is still locked.
        Run("click Pause", "click Menu", "wait 1", "click Play", "click SelectButton");
        Assert.NotNull(Game.Find("4"));
        Assert.Null(Game.Find("5"));
        Assert.NotNull(Game.Find("Lock5"));
    }

    [Fact]
    public void MenuShowsAnAdAndLoadsTheMenuWithTheSavedCar()
    {
        // Buys Car2 with the starting 100 coins and selects it before racing.
        Run("click Play", "click Next", "click SelectButton", "click PayCoins", "click Confirm", "click SelectButton");
        Race();
        Run("click Pause", "click Menu");
        // Two video ads: one from Pause and one from Menu.
        Assert.Equal(2, Count("a video ad would show"));
        Assert.NotNull(Game.Find("Loading"));
        Run("wait 1");
        Assert.Equal(0, Engine.sceneIndex);
        // The menu reloads scene 0 showing the saved Car2, already selectable.
        Assert.NotNull(Game.Find("Car2"));
        Assert.Null(Game.Find("Car1"));
        Assert.Equal("Select", TextOf("SelectButton"));
        Assert.False(Item("LockIcon").activeSelf);
    }

    [Fact]
    public void TheRaceLevelListOpensOnlyTheWonLevels()
    {
        Race();
        // After one win, the race's own level list opens level 2 but keeps level 3 locked.
        Run("click Next", "wait 1", "click Pause", "click Levels");
        Assert.NotNull(Game.Find("2"));
        Assert.Null(Game.Find("Lock2"));
        Assert.Null(Game.Find("3"));
        Assert.NotNull(Game.Find("Lock3"));
    }

    [Fact]
    public void TheMainCarAppearsOneSecondAfterItsHolder()
    {
        Race();
        // Race has already waited a second for the scene, and the car needs one second more after
        // its holder appears.
        Assert.Null(Game.Find("PlayerCar"));
        Run("wait 1");
        Assert.NotNull(Game.Find("PlayerCar"));
    }

    [Theory]
    [InlineData(true, true, false, true)]
    [InlineData(true, false, true, false)]
    [InlineData(false, false, true, true)]
    [InlineData(false, true, false, false)]
    public void TheEventFiresOnEnteringAsItsFlagsAllow(bool isTrigger, bool onTrigger, bool onCollision, bool fires)
    {
        Race();
        // The extra second lets the player car appear before it is moved.
        Run("wait 1");
        Item("Trigger").GetComponent<Collider>().isTrigger = isTrigger;
        var trigger = Item("Trigger").GetComponent<EventCollisionTrigger>();
        trigger.onTrigger = onTrigger;
        trigger.onCollision = onCollision;
        // The event fires when a trigger collider meets onTrigger, or a solid collider meets
        // onCollision. Mismatched pairs do nothing.
        Run("move PlayerCar 0 0 0");
        Assert.Equal(fires, !Item("Walker").GetComponent<navMove>().enabled);
    }

    [Fact]
    public void TheExplosionStopsTheWalkerAndPushesOnlyTheBodiesInReach()
    {
        Race();
        // The car is moved 6 units away before the walker enters at the origin. The walker is
        // stopped, its agent is disabled, its collider made solid and it is thrown upward, while
        // the distant car is not pushed at all.
        Run("wait 1", "move PlayerCar 6 0 0", "move Walker 0 0 0");
        var walker = Item("Walker");
        Assert.False(walker.GetComponent<navMove>().enabled);
        Assert.False(walker.GetComponent<NavMeshAgent>().enabled);
        Assert.False(walker.GetComponent<Collider>().isTrigger);
        Assert.True(walker.GetComponent<Rigidbody>().velocity.y > 0);
        Assert.Equal(0, Item("PlayerCar").GetComponent<Rigidbody>().velocity.magnitude);
    }
}
