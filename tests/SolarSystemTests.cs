using System.Linq;
using StarlaneHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs in a solar system, from the title's START as a player plays them.</summary>
public class SolarSystemTests : GameTest
{
    Device device;

    public SolarSystemTests() { device = Device.Boot(); }

    /// <summary>Closes the app and opens it again on the same save file.</summary>
    void Restart() { Engine.Reset(); device = Device.Boot(); }

    /// <summary>START (or RESUME) on the title, then the tutorial's pages closed.</summary>
    void EnterAndCloseWelcome()
    {
        device.Tap("StartButton");
        device.Wait(3);
        while (device.Find("FTUEView") != null) device.Tap("FTUEView/Content/ContinueButton");
        device.Wait(1);
    }

    static string Messages() { return string.Join("|", Object.FindObjectsOfType<UIMessage>().Select(m => m.GetComponent<UnityEngine.UI.Text>().text)); }

    [Fact]
    public void J05_entering_grants_the_ship_once_shows_the_HUD_and_rewards_a_first_visit_once()
    {
        EnterAndCloseWelcome();
        Assert.Equal("SolarSystem1", SceneManager.GetActiveScene().name);
        Assert.Equal(1, InventoryDataManager.GetQuantityOfItemOwned(DesignConstants.INITIAL_SHIP.Name));
        Restart();
        EnterAndCloseWelcome();
        Assert.Equal(1, InventoryDataManager.GetQuantityOfItemOwned(DesignConstants.INITIAL_SHIP.Name));

        // A save that finished the tutorial in SolarSystem1 and jumped to SolarSystem2.
        PlayerPrefs.SetString("ftue_state", "Done");
        PlayerPrefs.SetString("scene", "SolarSystem2");
        Restart();
        device.Tap("StartButton");
        device.Wait(2);
        var screen = device.Screen();
        Assert.Contains("CurrencyAndXP/Credits/Amount: 0", screen);
        Assert.Contains("CurrencyAndXP/StarChartPieces/Amount: 0", screen);
        Assert.Contains("CurrencyAndXP/Cargo/Amount: <color=#00FF00>50 / 80</color>", screen);
        Assert.Contains("CurrencyAndXP/XPBar/Level: LEVEL 1", screen);
        Assert.Contains("DiscoverMessage/Container/Name: ALAZ SYSTEM", screen);
        Assert.Contains("+ <color=#FF00E2>1000</color>XP", screen);
        Assert.Equal(1000, InventoryDataManager.XP);
        Assert.Contains(Log, line => line.Contains("AchievementComplete") && line.Contains("interstellar_jump"));
        Assert.Equal(1000f / InventoryDataManager.XPForNextLevel, Object.FindObjectsOfType<UnityEngine.UI.Slider>().Single(s => s.name == "slider").value);

        Restart();
        device.Tap("StartButton");
        device.Wait(2);
        Assert.Equal("SolarSystem2", SceneManager.GetActiveScene().name);
        Assert.DoesNotContain("DiscoverMessage", device.Screen());
        Assert.Equal(1000, InventoryDataManager.XP);
    }

    [Fact]
    public void J17_menu_saves_silently_save_and_exit_back_key_and_pause_save()
    {
        EnterAndCloseWelcome();
        device.Hold("ThrustButton");
        device.Wait(6);
        device.Release("ThrustButton");
        Assert.Equal("", Messages());
        device.Tap("MenuButton");
        device.Tap("CloseButton");
        device.Frames(2);
        Assert.InRange(PlayerPrefs.GetFloat("player_x", 0) - InventoryDataManager.PlayerPosition.x, -0.5f, 0.5f);
        device.Wait(1);
        Assert.Equal("", Messages());

        device.Tap("MenuButton");
        device.Tap("SaveAndExitButton");
        var left = InventoryDataManager.PlayerPosition;
        device.Wait(1);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        device.Tap("StartButton");
        device.Wait(1);
        Assert.Equal("SolarSystem1", SceneManager.GetActiveScene().name);
        Assert.True(Vector3.Distance(left, InventoryDataManager.PlayerPosition) < 1f);
        Assert.Equal(50, InventoryDataManager.GetQuantityOfItemOwned("Water"));

        device.Tap("FTUEView/Content/ContinueButton");
        device.Hold("ThrustButton");
        device.Wait(3);
        device.Key("Escape");
        Assert.Contains("BackButtonModal/Content/Title: QUIT?", device.Screen());
        device.Tap("ConfirmButton");
        var quit = InventoryDataManager.PlayerPosition;
        device.Wait(1);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        Assert.InRange(PlayerPrefs.GetFloat("player_x", 0) - quit.x, -0.5f, 0.5f);

        device.Tap("StartButton");
        device.Wait(1);
        device.Pause();
        Assert.Contains("AUTOSAVED", Messages());

        // No save during the tutorial's trade steps.
        device.Wait(6);
        GameController.Instance.FTUEController.SetGameState(FTUEState.TradeSell);
        PlayerPrefs.SetString("scene", "none");
        device.Pause();
        Assert.Equal("", Messages());
        Assert.Equal("none", PlayerPrefs.GetString("scene", ""));
    }

    [Fact]
    public void J02_settings_from_the_in_game_menu_change_close_and_are_saved()
    {
        EnterAndCloseWelcome();
        device.Tap("MenuButton");
        device.Tap("SettingsButton");
        device.Tap("enableSFX/switchButton");
        device.Tap("units/button");
        device.Tap("SettingsView(Clone)/CloseButton");
        Assert.False(device.Find("SettingsView(Clone)") != null);
        device.Tap("CloseButton");
        Restart();
        Assert.False(SettingsDataStore.EnableSFX || SettingsDataStore.MetricUnits);
        EnterAndCloseWelcome();
        device.Tap("MenuButton");
        device.Tap("SettingsButton");
        Assert.Contains("units/valText: IMPERIAL", device.Screen());
    }
}
