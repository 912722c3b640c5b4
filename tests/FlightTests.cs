/*
 * Plays flight through the device host. FlightTest writes save keys for a finished tutorial and a
 * ship pose, restarts, taps Start and offers helpers for gear shifts, UI text and velocity.
 * FlightTests walks the tutorial, then drives gears, atmosphere limits, the autopilot and
 * discovery. It polls the screen dump in half-second steps so slow game events can arrive within a
 * bound. Each test sets PlayerPrefs before Enter, because Enter restarts the game and the new run
 * loads from those keys.
 */
using System.Linq;
using StarlaneHost;
using UnityEngine;
using Xunit;

/// <summary>What the flight tests share: saves that open near a body, the gear shift, the ship's velocity.</summary>
public abstract class FlightTest : HostTest
{
    /// <summary>
    /// Taranis' centre in the saved player-position frame, the same frame the player_x, player_y
    /// and player_z keys use; tests place the ship by offsetting from it.
    /// </summary>
    protected static readonly Vector3 Taranis = new Vector3(1040518, 0, -605682);

    protected string Text(string path) { return Device.Find(path).GetComponent<UnityEngine.UI.Text>().text; }

    /// <summary>
    /// Each call shifts one gear and reads the name the diagram then shows, so a run of calls
    /// records the cycle order, with any held-off gear missing from it.
    /// </summary>
    protected string Gear() { Device.Tap("GearShiftButton"); return Text("GearDiagram/Gear"); }

    protected static Vector3 Velocity { get { return PlayerShip.Instance.GetComponent<Rigidbody>().velocity; } }

    /// <summary>A save after the tutorial with the ship here, opened.</summary>
    protected void Enter(Vector3 position, Quaternion rotation)
    {
        // Done skips the tutorial so the ship starts in free flight; the rotation is stored as its
        // four quaternion components.
        PlayerPrefs.SetString("ftue_state", "Done");
        PlayerPrefs.SetFloat("player_x", position.x);
        PlayerPrefs.SetFloat("player_y", position.y);
        PlayerPrefs.SetFloat("player_z", position.z);
        PlayerPrefs.SetFloat("player_r_x", rotation.x);
        PlayerPrefs.SetFloat("player_r_y", rotation.y);
        PlayerPrefs.SetFloat("player_r_z", rotation.z);
        PlayerPrefs.SetFloat("player_r_w", rotation.w);
        // Restart comes after the keys are written because the new run reads them; the one-second
        // wait lets the scene place the ship before a test inspects it.
        Restart();
        Device.Tap("StartButton");
        Device.Wait(1);
    }
}

/// <summary>The tutorial, flying, targeting and discovery (J6 to J9), played through the device.</summary>
public class FlightTests : FlightTest
{
    void Continue() { Device.Tap("FTUEView/Content/ContinueButton"); }

    /// <summary>The ship at this distance below a body's centre, facing up at it.</summary>
    void EnterBelow(Vector3 body, float distance) { Enter(body - Vector3.up * distance, Quaternion.LookRotation(Vector3.up, -Vector3.forward)); }

    /// <summary>Taps the diamond the screen shows for a body, by its number on the screen.</summary>
    void TapDiamondOf(string body)
    {
        // The screen labels tappable objects with numbers. The dump's line count bounds how many
        // labels exist, so 1 up to that count is scanned for the label whose object is this body's
        // diamond; with no match First throws and the test fails.
        var diamond = Device.Find(body).GetComponent<CelestialBody>().TargetDiamond.gameObject;
        int lines = Screen().Split('\n').Length;
        Device.Tap(Enumerable.Range(1, lines).Select(n => n.ToString()).First(n => Device.Find(n) == diamond));
    }

    /// <summary>Whether the ship moves toward Taranis.</summary>
    bool Approaching() { return Vector3.Dot(Velocity, Device.Find("Taranis").transform.position - PlayerShip.Instance.transform.position) > 0; }

    /// <summary>Lets game time pass until the condition holds, at most the given seconds.</summary>
    bool WaitUntil(System.Func<bool> condition, float seconds)
    {
        // Checks the condition before each half-second step, so it waits at most seconds divided
        // by 0.5 times, for example 20 waits for 10 s. The check after the loop catches a
        // condition that turns true on the last step; with 0 seconds it checks once without
        // waiting.
        for (float t = 0; t < seconds && !condition(); t += 0.5f) Device.Wait(0.5f);
        return condition();
    }

    bool WaitFor(string text, float seconds) { return WaitUntil(() => Screen().Contains(text), seconds); }

    [Fact]
    public void J06_tutorial_from_welcome_to_done()
    {
        Device.Tap("StartButton");
        // The welcome page appears between 1.5 s and 2 s after Start, so it is absent at the first
        // check and present after another half second.
        Device.Wait(1.5f);
        Assert.DoesNotContain("WelcomePage", Screen());
        Device.Wait(0.5f);
        Assert.Contains("WelcomePage/Text", Screen());
        Continue();
        Assert.Contains("MovementPage/Text", Screen());
        Continue();
        Assert.Contains("basic movement", Screen());
        Device.Tap("FTUEInfoHUD/ContinueButton");
        Assert.Contains("GearsAndWarpPage/Text", Screen());
        Continue();
        // During the tutorial only Taranis exists; Sylvanus and Gemini A appear once trading is
        // finished, which is checked after the trade view closes.
        Assert.True(Device.Find("Taranis") != null && Device.Find("Sylvanus") == null && Device.Find("Gemini A") == null);

        // Turned away from Taranis, the waypoint arrow points to it.
        Device.Touch("TouchJoystick", 100, 0);
        Device.Wait(1);
        Device.Release(null);
        Assert.Contains("WaypointArrow: ->", Screen());
        Device.Touch("TouchJoystick", -100, 0);
        Device.Wait(1);
        Device.Release(null);
        Assert.DoesNotContain("WaypointArrow", Screen());

        // Three shifts are made before thrusting, and the landing page must then show within 30 s
        // of holding thrust.
        for (int i = 0; i < 3; i++) Device.Tap("GearShiftButton");
        Device.Hold("ThrustButton");
        Assert.True(WaitFor("LandingPage/Text", 30));
        Assert.Contains("LANDING ON <COLOR=#00B5FF>TARANIS", Messages());
        Continue();
        Assert.Contains("close enough to Taranis", Screen());
        Device.Hold("ThrustButton");
        Assert.True(WaitFor("TradeSellPage/Text", 20));
        Continue();
        Device.Tap("SellTab");
        // Holding the increment for 3 s raises the sell quantity before the sale is made.
        Device.Hold("ItemList0/Item0/IncrButton");
        Device.Wait(3);
        Device.Release("ItemList0/Item0/IncrButton");
        Device.Tap("ItemList0/Item0/GenericAndSellButton");
        Device.Wait(1);
        Assert.Contains("TradeBuyPage/Text", Screen());
        Continue();
        Device.Tap("BuyTab");
        Device.Tap("ItemList0/Item0/BuyButton");
        Device.Wait(1);
        Assert.Contains("TradeFinishPage/Text", Screen());
        Continue();
        // After the trade pages the saved state is still Landing; the tutorial completes only
        // after the view closes and the last page is continued.
        Assert.Equal("Landing", PlayerPrefs.GetString("ftue_state", ""));
        Device.Tap("TradeView/Content/CloseButton");
        Device.Wait(2.5f);
        Assert.Contains("AlmostDonePage/Text", Screen());
        Assert.True(Device.Find("Sylvanus") != null && Device.Find("Gemini A") != null);
        Continue();
        Assert.True(GameController.Instance.FTUEController.FTUECompleted);
        Assert.Contains(Log, line => line.Contains("FTUECompleted"));
    }

    [Fact]
    public void J07_flying_gears_speed_limits_warp_gravity_atmosphere_and_controls()
    {
        // At 700 m below Taranis, gravity already pulls the ship toward it and warp is held off,
        // so the gear cycle skips warp.
        EnterBelow(Taranis, 700);
        Assert.Contains("SpeedLimitIcon/Limited: SPEED LIMIT", Screen());
        Assert.Contains("WARP DRIVE DISABLED", Messages());
        Assert.True(Velocity.magnitude > 0 && Approaching());
        Assert.Equal(new[] { "CRUISING THRUSTERS", "ION DRIVE", "DOCKING THRUSTERS", "CRUISING THRUSTERS", "ION DRIVE" }, new[] { Gear(), Gear(), Gear(), Gear(), Gear() });

        // Into the atmosphere: ion drops to cruising and the speed is held to Taranis' limit there.
        Device.Hold("ThrustButton");
        Assert.True(WaitFor("SpeedLimitIcon/AtmosphereLimited", 10));
        Device.Release("ThrustButton");
        Assert.Contains("ION DRIVE DISABLED", Messages());
        Assert.Contains("IN ATMOSPHERE)", Messages());
        // Taranis' atmosphere limit holds the speed between 30 and just over 40.
        Assert.InRange(Velocity.magnitude, 30, 40.01f);
        Assert.Equal("CRUISING THRUSTERS", Text("GearDiagram/Gear"));
        Assert.Equal("DOCKING THRUSTERS", Gear());
        // In docking thrusters the ship slows by itself. After a second its speed is below 95% of
        // the reading but not zero; only the brake brings it under 0.1.
        float speed = Velocity.magnitude;
        Device.Wait(1);
        Assert.InRange(Velocity.magnitude, 0.1f, speed * 0.95f);
        Device.Hold("BrakeButton");
        Device.Wait(1);
        Device.Release("BrakeButton");
        Assert.True(Velocity.magnitude < 0.1f);

        // Backing away: once clear of the atmosphere the ion drive takes over, and warp comes back beyond its distance.
        Assert.Equal("CRUISING THRUSTERS", Gear());
        // Reversing in cruising thrusters, ion comes back once clear of the atmosphere; warp comes
        // back after a countdown, during which the NO WARP icon shows.
        Device.Hold("ReverseButton");
        Device.Wait(1);
        Assert.False(Approaching());
        Assert.True(WaitFor("ION DRIVE ENABLED", 10));
        Assert.Equal("ION DRIVE", Gear());
        Assert.True(WaitFor("ENABLING <COLOR=#FF00E2>WARP DRIVE</COLOR> IN", 10));
        Assert.Contains("SpeedLimitIcon/WarpDisabled: NO WARP", Screen());
        Assert.True(WaitFor("WARP DRIVE ENABLED", 20));
        Device.Release("ReverseButton");
        Assert.Equal(new[] { "WARP DRIVE", "DOCKING THRUSTERS" }, new[] { Gear(), Gear() });

        var shipUp = PlayerShip.Instance.transform.up;
        Device.Hold("RollRightButton");
        Device.Wait(0.5f);
        Device.Release("RollRightButton");
        // Half a second of roll must turn the up vector by more than 10 degrees.
        Assert.True(Vector3.Angle(shipUp, PlayerShip.Instance.transform.up) > 10);

        Device.Touch("PanArea", 200, 0);
        Device.Release(null);
        // Panning frees the camera and brings up the lock button; tapping it locks the camera
        // again and removes the button.
        Device.Tap("LockCameraButton");
        Device.Wait(0.5f);
        Assert.Null(Device.Find("LockCameraButton"));

        // The joystick pitches the ship; the invert-Y setting flips it; the speedometer follows the units setting.
        float Pitch()
        {
            var up = PlayerShip.Instance.transform.up;
            Device.Touch("TouchJoystick", 0, 100);
            Device.Release(null);
            // Returns the new forward's component along the old up, whose sign gives the pitch
            // direction; after inverting Y the product of two readings is negative.
            return Vector3.Dot(PlayerShip.Instance.transform.forward, up);
        }
        float pitch = Pitch();
        Device.Tap("MenuButton");
        Device.Tap("SettingsButton");
        Device.Tap("invertY/switchButton");
        Device.Tap("units/button");
        Device.Tap("SettingsView(Clone)/CloseButton");
        Device.Tap("CloseButton");
        Assert.True(pitch * Pitch() < 0);
        // The units toggle must switch the speedometer to miles or feet per second.
        Assert.Matches("SPEED: [0-9,]+(mi|ft)/s", Text("Speedometer/Speed"));
    }

    [Fact]
    public void J08_diamonds_show_name_and_distance_the_autopilot_flies_there_and_stops_on_request()
    {
        // Taranis is marked discovered so its name shows, while Kipu is not, so it reads ???.
        // Selecting Taranis moves the selection from the Regular to the Strong diamond list,
        // leaving no named Regular diamond.
        PlayerPrefs.SetInt("taranisdiscovered", 1);
        EnterBelow(Taranis, 5000);
        Assert.DoesNotContain("TargetDiamond(Clone)/Name", Screen());
        TapDiamondOf("Kipu");
        var screen = Screen();
        Assert.Contains("TargetDiamondsRegular/TargetDiamond(Clone)/Name: <COLOR=#FFA500>???</COLOR>", screen);
        Assert.Matches("TargetDiamondsRegular/TargetDiamond\\(Clone\\)/Distance: [0-9,]+km", screen);
        TapDiamondOf("Taranis");
        screen = Screen();
        Assert.Contains("TargetDiamondsStrong/TargetDiamond(Clone)/Name: <COLOR=#00B5FF>TARANIS</COLOR> (<COLOR=#00FF00>FRIENDLY</COLOR>)", screen);
        Assert.DoesNotContain("TargetDiamondsRegular/TargetDiamond(Clone)/Name", screen);

        Device.Tap("AutopilotButton");
        Assert.Contains("AUTOPILOT ENABLED", Messages());
        Device.Wait(2);
        Device.Tap("DisableAutopilotButton");
        Assert.Contains("AUTOPILOT DISABLED", Messages());
        Assert.Null(Device.Find("DisableAutopilotButton"));
        // Disabled within the controls' 1.5 s delay: they are not hidden after it.
        Device.Tap("AutopilotButton");
        Device.Wait(0.5f);
        Device.Tap("DisableAutopilotButton");
        // This is 1.7 s after enabling, past the delay after which the controls would be hidden.
        Device.Wait(1.2f);
        Assert.DoesNotContain("TouchControls@Hide", Screen());
        Device.Tap("AutopilotButton");
        Assert.NotNull(Device.Find("DisableAutopilotButton"));
        // The third run flies on until the autopilot ends and removes its button, within 30 s, and
        // it ends inside Taranis' atmosphere.
        Assert.True(WaitUntil(() => Device.Find("DisableAutopilotButton") == null, 30));
        Assert.Contains("SpeedLimitIcon/AtmosphereLimited", Screen());

        Device.Touch("TouchJoystick", 100, 0);
        // Steering cancels the target and clears the diamond's name; the message is gone 2 s after
        // release.
        Assert.Contains("TargetCancelledText/Text: TARGET CANCELLED", Screen());
        Assert.DoesNotContain("TargetDiamond(Clone)/Name", Screen());
        Device.Release(null);
        Device.Wait(2);
        Assert.DoesNotContain("TARGET CANCELLED", Screen());
    }

    [Fact]
    public void J09_discovery_grants_xp_by_emphasis_once_levels_up_and_counts_the_achievements()
    {
        // Every body except Kipu and the Old Satellite is discovered, so finding these two
        // completes the achievements for the whole system.
        foreach (var body in new[] { "geminia", "taranis", "sylvanus", "eshu", "fortuna", "proximus", "delphin", "galeane" })
            PlayerPrefs.SetInt(body + "discovered", 1);
        PlayerPrefs.SetInt("xp", 1200);
        // Kipu lies just beside the way to the old satellite, on the side away from Taranis' atmosphere.
        Vector3 kipu = Taranis + new Vector3(2000, 0, 1500), satellite = new Vector3(1010000, 1000, -640000);
        // away runs from the satellite to Kipu, and side is the part of the Taranis-to-Kipu vector
        // perpendicular to it. The start lies 1000 m beyond Kipu on that line and 300 m further
        // from Taranis, so the route to the satellite passes beside Kipu.
        var away = (kipu - satellite).normalized;
        var side = kipu - Taranis - away * Vector3.Dot(kipu - Taranis, away);
        var at = kipu + away * 1000 + side.normalized * 300;
        Enter(at, Quaternion.LookRotation(satellite - at));
        TapDiamondOf("Old Satellite");
        Device.Tap("AutopilotButton");

        Assert.True(WaitFor("DiscoverMessage/Container/Name: KIPU", 15));
        Assert.Contains("DiscoverMessage/Container/Reward: + <color=#FF00E2>500</color>XP", Screen());
        Assert.True(WaitFor("LevelUpModal/", 10));
        Assert.Contains("level </color><color=#FF00E2>2</color>!", Screen());
        Device.Tap("LevelUpModal/Content/CloseButton");
        // 1200 + 500 = 1700 crosses the level-1 threshold of 1652, leaving 48 XP and paying 25
        // hard currency.
        Assert.Equal((2, 48, 25), (InventoryDataManager.Level, InventoryDataManager.XP, InventoryDataManager.HardCurrency));

        Assert.True(WaitFor("DiscoverMessage/Container/Name: OLD SATELLITE", 60));
        Assert.Contains("DiscoverMessage/Container/Reward: + <color=#FF00E2>400</color>XP", Screen());
        // 48 + 400 = 448, both in memory and in the saved xp key.
        Assert.Equal((448, 448), (InventoryDataManager.XP, PlayerPrefs.GetInt("xp", 0)));
        Assert.True(PlayerPrefs.GetInt("kipudiscovered", 0) == 1 && PlayerPrefs.GetInt("oldsatellitediscovered", 0) == 1);
        // Each of these achievements must be logged exactly once.
        foreach (var achievement in new[] { "discovered_a_moon", "discovered_all_planets_ss1", "discovered_an_artifact", "discovered_everything_ss1" })
            Assert.Single(Log, line => line.Contains("AchievementComplete") && line.Contains(achievement));
    }
}
