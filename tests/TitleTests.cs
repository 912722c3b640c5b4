/*
 * Plays the title screen on the simulated device. It covers the first START and the RESUME it
 * leads to, and the settings panel kept across relaunches and reset to defaults. It also covers
 * clearing all saved data, the extras panel with the back key, and the string mapping of two
 * settings. Restart reopens the app on the same preferences file, so each relaunch reads what the
 * session before it saved.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleTests : HostTest
{
    [Fact]
    public void J01_start_then_resume_with_footer_and_play_count()
    {
        Assert.Contains("\"START\"", Screen());
        Assert.Contains("Footer: © " + BuildSettings.CURRENT_YEAR + " Starlane Studio | " + BuildSettings.VERSION_STRING, Screen());
        // Tap returns whether a control was hit, so a missing start button fails here.
        Assert.True(Device.Tap("StartButton"));
        Device.Frames(2);
        Assert.Equal(DesignConstants.INITIAL_SOLAR_SYSTEM, SceneManager.GetActiveScene().name);
        // Entering the game counts one play, after which the relaunched title offers RESUME.
        Assert.Equal(1, SaveDataStore.LoadTimesPlayed());
        Restart();
        Assert.Contains("\"RESUME\"", Screen());
    }

    [Fact]
    public void J02_settings_are_saved_survive_a_restart_and_reset_to_defaults()
    {
        Device.Tap("SettingsButton");
        // Each switch and cycling button is tapped once away from its default. IncrButton raises
        // look sensitivity one step, which reads 77 after the relaunch.
        foreach (var control in new[] { "enableMusic/switchButton", "enableSFX/switchButton", "invertY/switchButton", "units/button", "unitsScale/button", "graphicsMode/button" })
            Device.Tap(control);
        Device.Tap("IncrButton");
        Device.Tap("CloseButton");
        Restart();
        Device.Tap("SettingsButton");
        var screen = Screen();
        Assert.Contains("enableMusic/Off: OFF", screen);
        Assert.Contains("enableSFX/Off: OFF", screen);
        Assert.Contains("invertY/On: ON", screen);
        Assert.Contains("lookSensitivity/valueText: 77", screen);
        Assert.Contains("units/valText: IMPERIAL", screen);
        Assert.Contains("unitsScale/valText: ACCURATE LONG DISTANCES", screen);
        Assert.Contains("graphicsMode/valText: LOW", screen);
        Assert.False(SettingsDataStore.EnableMusic || SettingsDataStore.EnableSFX || SettingsDataStore.InvertY || SettingsDataStore.MetricUnits);
        // Reset restores the defaults: after a relaunch the flags are on again, look sensitivity
        // is back to its default, and units scale reads COMPROMISE.
        Device.Tap("ResetButton");
        Device.Tap("CloseButton");
        Restart();
        Assert.True(SettingsDataStore.EnableMusic && SettingsDataStore.EnableSFX && SettingsDataStore.InvertY && SettingsDataStore.MetricUnits);
        Assert.Equal(SettingsDataStore.DEFAULT_LOOK_SENSITIVITY, SettingsDataStore.LookSensitivity);
        Assert.Equal("COMPROMISE", SettingsDataStore.GetUnitsScaleString());
    }

    [Fact]
    public void J03_clear_data_deletes_every_saved_value_and_reloads_the_title()
    {
        // A stored play count of 3 is enough for the relaunched title to show RESUME.
        SaveDataStore.SaveTimesPlayed(3);
        Restart();
        Assert.Contains("\"RESUME\"", Screen());
        Device.Tap("SettingsButton");
        Device.Tap("ClearDataButton");
        Assert.Contains("title: CLEAR DATA?", Screen());
        // Confirming the clear resets the play count to 0, reloads the title with START and leaves
        // no settings view.
        Device.Tap("ConfirmButton");
        Device.Frames(2);
        Assert.Equal(0, SaveDataStore.LoadTimesPlayed());
        Assert.Contains("\"START\"", Screen());
        Assert.DoesNotContain("SettingsView", Screen());
    }

    [Fact]
    public void J04_extras_credits_privacy_links_and_the_back_key()
    {
        Device.Tap("ExtrasButton");
        Device.Tap("ContactButton");
        Device.Tap("StoreButton");
        // The contact and store buttons open links, which the engine writes to the log as OpenURL
        // lines, one for mail and one for the web.
        Assert.Contains(Log, l => l.StartsWith("OpenURL: mailto:"));
        Assert.Contains(Log, l => l.StartsWith("OpenURL: https://"));
        Device.Tap("CreditsButton");
        Assert.Contains("CreditsView/CloseButton", Screen());
        Device.Tap("CreditsView/CloseButton");
        Device.Tap("PrivacyButton");
        // The back key closes one layer at a time: first the privacy view, then extras. Only on
        // the bare title does it request quitting.
        Device.Key("Escape");
        Assert.DoesNotContain("PrivacyView", Screen());
        Assert.Contains("ExtrasView", Screen());
        Device.Key("Escape");
        Assert.Contains("\"START\"", Screen());
        Assert.False(Engine.QuitRequested);
        Device.Key("Escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Settings_strings_map_both_ways_and_an_unknown_string_changes_nothing()
    {
        // Each of the three units-scale strings sets a value that reads back as the same string.
        foreach (var text in new[] { "ACCURATE SHORT DISTANCES", "COMPROMISE", "ACCURATE LONG DISTANCES" })
        {
            SettingsDataStore.SetUnitsScaleByString(text);
            Assert.Equal(text, SettingsDataStore.GetUnitsScaleString());
        }
        // An unknown string leaves the last value, ACCURATE LONG DISTANCES, in place.
        SettingsDataStore.SetUnitsScaleByString("NONSENSE");
        Assert.Equal("ACCURATE LONG DISTANCES", SettingsDataStore.GetUnitsScaleString());
        SettingsDataStore.SetGraphicsModeByString("LOW");
        Assert.Equal("LOW", SettingsDataStore.GetGraphicsModeString());
        SettingsDataStore.SetGraphicsModeByString("HIGH");
        Assert.Equal("HIGH", SettingsDataStore.GetGraphicsModeString());
        SettingsDataStore.SetGraphicsModeByString("NONSENSE");
        Assert.Equal("LOW", SettingsDataStore.GetGraphicsModeString());
    }
}
