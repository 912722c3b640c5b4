/*
 * Drives the map from the in-game HUD on the simulated device, using a save marked past the
 * tutorial. It covers the local chart near a moon, the system chart, and the galaxy chart with
 * unlocking, warping, and the ship-class and cooldown requirements. Tests first set preference
 * keys to stage the save, such as a discovered moon, hard currency or the equipped ship. They then
 * read the screen dump, whose lines hold control paths, texts and sprite names. Numbered takes the
 * bracketed number at the start of a screen line, so an icon without a unique path can still be
 * found or tapped.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The star charts and the galaxy chart, from the HUD's map button as a player uses them.</summary>
public class StarChartTests : HostTest
{
    /// <summary>A save past the tutorial, entered from the title.</summary>
    void EnterAfterTutorial()
    {
        PlayerPrefs.SetString("ftue_state", "Done");
        Device.Tap("StartButton");
        Device.Wait(2);
        Device.Tap("MapButton");
    }

    /// <summary>The number of the button on screen whose line shows what.</summary>
    static string Numbered(string screen, string what) { return screen.Split('\n').First(line => line.Contains(what)).Split(']')[0].TrimStart('['); }

    [Fact]
    public void J14_map_opens_the_local_chart_near_a_moon_icons_show_their_info_axis_and_tabs_switch()
    {
        // Kipu is marked discovered so that its icon appears on the local chart near the start.
        PlayerPrefs.SetInt("kipudiscovered", 1);
        EnterAfterTutorial();
        var screen = Screen();
        Assert.Contains("localChart/Title: ??? LOCALITY", screen);
        Assert.Contains("LargeButton  <Bodies/Taranis>", screen);
        Assert.Contains("IconButton: <Items/ship.sparrow>", screen);

        // The icon's parent transform holds its chart position, and its top-down value is kept to
        // compare after the axis switch.
        var kipu = Device.Find(Numbered(screen, "<Bodies/Kipu>")).transform.parent;
        var topDown = kipu.localPosition;
        Device.Tap(Numbered(screen, "<Bodies/Kipu>"));
        screen = Screen();
        Assert.Contains("InfoPane/Name: KIPU", screen);
        // The description ends with a distance line made of digits and commas followed by km.
        Assert.Matches(@"InfoPane/Description: .*A dusty moon circling  \?\?\?.*\n.*\n[\d,]+km", screen);

        Device.Tap("localChart/AxisToggle");
        Assert.Contains("AxisToggle: (playing Axis@SideView)", Screen());
        Device.Wait(0.5f);
        // Half a second into the side-view animation, the icon's height on the chart has changed
        // while its x stays the same to three places.
        Assert.NotEqual(topDown.y, kipu.localPosition.y);
        Assert.Equal(topDown.x, kipu.localPosition.x, 3);

        Device.Tap("SystemTab");
        screen = Screen();
        Assert.Contains("systemChart/Title: GEMINI SYSTEM", screen);
        // The system chart shows nine body icons plus the ship icon, and the moon Kipu is not
        // among them.
        Assert.Equal(9, screen.Split('\n').Count(line => line.Contains("systemChart/Icons/ChartIcon(Clone)/LargeButton  <Bodies/")));
        Assert.Contains("systemChart/Icons/ChartIcon(Clone)/IconButton: <Items/ship.sparrow>", screen);
        Assert.DoesNotContain("<Bodies/Kipu>", screen);
        Device.Tap("LocalTab");
        Assert.Contains("localChart/Title: ??? LOCALITY", Screen());
    }

    [Fact]
    public void J15_unlock_a_system_with_star_chart_pieces_then_jump_to_its_entry_point_for_the_first_visit_reward()
    {
        // The 150 hard currency covers the 100 unlock and leaves the 50 asserted below. The parrot
        // is equipped, which is the setup under which WARP is offered as the active button after
        // the unlock.
        PlayerPrefs.SetInt("hardcurrency", 150);
        PlayerPrefs.SetString("current_ship", "ship.parrot");
        EnterAfterTutorial();
        Device.Tap("GalaxyTab");
        Assert.Contains("GalaxyInfoPane/YouAreHere: YOU ARE HERE", Screen());
        Device.Tap("SolarSystem2");
        Assert.Contains("ActionButton  \"UNLOCK 100\"", Screen());
        Device.Tap("ActionButton");
        Assert.Equal(50, InventoryDataManager.HardCurrency);
        // The unlock is already in preferences right after the tap.
        Assert.Equal("SolarSystem2", PlayerPrefs.GetString("sys_unlocked1", ""));

        Assert.Contains("ActionButton  \"WARP\"", Screen());
        Device.Tap("ActionButton");
        Assert.Contains("JumpAnimation: (playing Jump@Begin)", Screen());
        Device.Wait(1.5f);
        // After 1.5 seconds the old system is still loaded, and one second later the new one is.
        Assert.Equal("SolarSystem1", SceneManager.GetActiveScene().name);
        Device.Wait(1);
        Assert.Equal("SolarSystem2", SceneManager.GetActiveScene().name);
        var entry = SolarSystemDataTable.Get("SolarSystem2").PlayerEntryLocation;
        // The ship arrives at the system's entry location, checked by position within one unit and
        // by facing within one degree.
        Assert.True(Vector3.Distance(entry.Position, InventoryDataManager.PlayerPosition) < 1f);
        Assert.True(Vector3.Angle(entry.Rotation * Vector3.forward, InventoryDataManager.PlayerRotation * Vector3.forward) < 1f);
        Assert.Contains("DiscoverMessage/Container/Name: ALAZ SYSTEM", Screen());
        Assert.Equal(1000, InventoryDataManager.XP);

        // Far from any moon, the map opens on the system chart.
        Device.Wait(2);
        Device.Tap("MapButton");
        Assert.Contains("systemChart/Title: ALAZ SYSTEM", Screen());
    }

    [Fact]
    public void Galaxy_info_pane_shows_locked_unlockable_unlocked_wrong_class_and_cooldown_states()
    {
        // The cheat is switched off so the cooldown state can appear. It is turned on later around
        // a single read only.
        GalaxyStarChart.CheatNoJumpCooldown = false;
        EnterAfterTutorial();
        Device.Tap("GalaxyTab");
        Device.Tap("SolarSystem3");
        // Pane waits a second before reading the screen, giving the pane time to refresh after
        // each state change.
        string Pane() { Device.Wait(1); return Screen(); }

        var screen = Pane();
        // Without enough hard currency only the cost label shows. With 100 the action button reads
        // UNLOCK 100.
        Assert.Contains("GalaxyInfoPane/ActionButton/Unlock/Cost: 100", screen);
        Assert.Contains("Requirements/ClassIcon: <ShipClassIcons/class-b>", screen);
        InventoryDataManager.SetHardCurrency(100);
        Assert.Contains("ActionButton  \"UNLOCK 100\"", Pane());
        // Once the system is unlocked, the equipped sparrow does not meet the class requirement:
        // WARP is only a label and a warning icon shows.
        InventoryDataManager.UnlockSolarSystem("SolarSystem3", 0);
        screen = Pane();
        Assert.Contains("ActionButton/Warp: WARP", screen);
        Assert.Contains("Requirements/Warning: <UI/warning>", screen);
        // Equipping the crow meets the requirement, so WARP becomes the active button and a
        // checkmark shows.
        InventoryDataManager.EquippedShipReference = "ship.crow";
        screen = Pane();
        Assert.Contains("ActionButton  \"WARP\"", screen);
        Assert.Contains("Requirements/Checkmark: <UI/checkmark>", screen);
        // Right after a jump, WARP is a label again and the cooldown counts down from about two
        // minutes, matched as 02:00 or 01:5x.
        InventoryDataManager.SetLastJumpTimeToNow();
        screen = Pane();
        Assert.Contains("ActionButton/Warp: WARP", screen);
        Assert.Matches(@"Cooldown/Text: .*wait .*(01:5\d|02:00)", screen);
        GalaxyStarChart.CheatNoJumpCooldown = true;
        screen = Pane();
        // The flag is restored before the asserts, so a failing assert does not leave the static
        // cheat on for later tests.
        GalaxyStarChart.CheatNoJumpCooldown = false;
        Assert.Contains("ActionButton  \"WARP\"", screen);
        Assert.DoesNotContain("Cooldown/Text", screen);
    }
}
