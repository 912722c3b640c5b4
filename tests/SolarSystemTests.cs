/*
 * Plays solar-system journeys on the simulated device, starting from the title. It covers entering
 * the first system and the one-time reward for a first visit to another. It also covers the menu's
 * silent save, save-and-exit, quitting with the back key, autosave on pause, and settings opened
 * from the menu. Restart resets the engine but keeps the same preferences file, so the tests check
 * what a save carries across a relaunch. Some steps write preference keys directly to stage a save
 * at a given point instead of playing to it.
 */
using System.Linq;
using StarlaneHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs in a solar system, from the title's START as a player plays them.</summary>
public class SolarSystemTests : HostTest
{


    [Fact]
    public void J05_entering_grants_the_ship_once_shows_the_HUD_and_rewards_a_first_visit_once()
    {
        EnterAndCloseWelcome();
        Assert.Equal("SolarSystem1", SceneManager.GetActiveScene().name);
        Assert.Equal(1, InventoryDataManager.GetQuantityOfItemOwned(DesignConstants.INITIAL_SHIP.Name));
        // After a relaunch the starting ship must not be granted again, so the count stays at 1.
        Restart();
        EnterAndCloseWelcome();
        Assert.Equal(1, InventoryDataManager.GetQuantityOfItemOwned(DesignConstants.INITIAL_SHIP.Name));

        // A save that finished the tutorial in SolarSystem1 and jumped to SolarSystem2.
        PlayerPrefs.SetString("ftue_state", "Done");
        // With the tutorial marked done and the scene key set, START loads straight into the
        // second system, where the first visit is rewarded.
        PlayerPrefs.SetString("scene", "SolarSystem2");
        Restart();
        Device.Tap("StartButton");
        Device.Wait(2);
        var screen = Device.Screen();
        Assert.Contains("CurrencyAndXP/Credits/Amount: 0", screen);
        Assert.Contains("CurrencyAndXP/StarChartPieces/Amount: 0", screen);
        // The 50 water from the first session fill 50 of 80, about 62%, so the readout is green.
        Assert.Contains("CurrencyAndXP/Cargo/Amount: <color=#00FF00>50 / 80</color>", screen);
        Assert.Contains("CurrencyAndXP/XPBar/Level: LEVEL 1", screen);
        Assert.Contains("DiscoverMessage/Container/Name: ALAZ SYSTEM", screen);
        // The discovery grants 1000 XP, and the XP bar's slider must show that fraction of the
        // amount the next level needs.
        Assert.Contains("+ <color=#FF00E2>1000</color>XP", screen);
        Assert.Equal(1000, InventoryDataManager.XP);
        Assert.Contains(Log, line => line.Contains("AchievementComplete") && line.Contains("interstellar_jump"));
        Assert.Equal(1000f / InventoryDataManager.XPForNextLevel, Object.FindObjectsOfType<UnityEngine.UI.Slider>().Single(s => s.name == "slider").value);

        // A second relaunch into the same system must neither show the discovery banner nor add
        // XP.
        Restart();
        Device.Tap("StartButton");
        Device.Wait(2);
        Assert.Equal("SolarSystem2", SceneManager.GetActiveScene().name);
        Assert.DoesNotContain("DiscoverMessage", Device.Screen());
        Assert.Equal(1000, InventoryDataManager.XP);
    }

    [Fact]
    public void J17_menu_saves_silently_save_and_exit_back_key_and_pause_save()
    {
        EnterAndCloseWelcome();
        Device.Hold("ThrustButton");
        Device.Wait(6);
        Device.Release("ThrustButton");
        Assert.Equal("", Messages());
        Device.Tap("MenuButton");
        Device.Tap("CloseButton");
        Device.Frames(2);
        // Closing the menu saves without showing any message: the saved x must match the live
        // position within half a unit.
        Assert.InRange(PlayerPrefs.GetFloat("player_x", 0) - InventoryDataManager.PlayerPosition.x, -0.5f, 0.5f);
        Device.Wait(1);
        Assert.Equal("", Messages());

        Device.Tap("MenuButton");
        Device.Tap("SaveAndExitButton");
        // The position is taken as the player leaves. After START from the title, the ship must be
        // back within one unit of it, still holding its 50 water.
        var left = InventoryDataManager.PlayerPosition;
        Device.Wait(1);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        Device.Tap("StartButton");
        Device.Wait(1);
        Assert.Equal("SolarSystem1", SceneManager.GetActiveScene().name);
        Assert.True(Vector3.Distance(left, InventoryDataManager.PlayerPosition) < 1f);
        Assert.Equal(50, InventoryDataManager.GetQuantityOfItemOwned("Water"));

        Device.Tap("FTUEView/Content/ContinueButton");
        Device.Hold("ThrustButton");
        Device.Wait(3);
        // The back key opens a quit dialog. Confirming it saves like save-and-exit, so the saved x
        // follows the position at the moment of quitting.
        Device.Key("Escape");
        Assert.Contains("BackButtonModal/Content/Title: QUIT?", Device.Screen());
        Device.Tap("ConfirmButton");
        var quit = InventoryDataManager.PlayerPosition;
        Device.Wait(1);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        Assert.InRange(PlayerPrefs.GetFloat("player_x", 0) - quit.x, -0.5f, 0.5f);

        Device.Tap("StartButton");
        Device.Wait(1);
        // Pausing just after entering saves and shows the autosave message.
        Device.Pause();
        Assert.Contains("AUTOSAVED", Messages());

        // No save during the tutorial's trade steps.
        Device.Wait(6);
        // In a tutorial trade step, pausing must not save. The scene key is set to a marker first,
        // and it must still hold that marker afterwards, with no message shown.
        GameController.Instance.FTUEController.SetGameState(FTUEState.TradeSell);
        PlayerPrefs.SetString("scene", "none");
        Device.Pause();
        Assert.Equal("", Messages());
        Assert.Equal("none", PlayerPrefs.GetString("scene", ""));
    }

    [Fact]
    public void J02_settings_from_the_in_game_menu_change_close_and_are_saved()
    {
        EnterAndCloseWelcome();
        Device.Tap("MenuButton");
        Device.Tap("SettingsButton");
        Device.Tap("enableSFX/switchButton");
        Device.Tap("units/button");
        Device.Tap("SettingsView(Clone)/CloseButton");
        // Closing settings removes the cloned settings view.
        Assert.False(Device.Find("SettingsView(Clone)") != null);
        Device.Tap("CloseButton");
        Restart();
        // SFX and units were switched away from their defaults, so after the relaunch both stored
        // flags read false and the menu shows IMPERIAL.
        Assert.False(SettingsDataStore.EnableSFX || SettingsDataStore.MetricUnits);
        EnterAndCloseWelcome();
        Device.Tap("MenuButton");
        Device.Tap("SettingsButton");
        Assert.Contains("units/valText: IMPERIAL", Device.Screen());
    }
}
