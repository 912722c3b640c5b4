using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using static StarlaneHost.SceneKit;

/// <summary>Achievements, levels, help, sound, the developer panel and graphics, played from the title as a player does.</summary>
public class ProgressAndPresentationTests : HostTest
{
    /// <summary>Save keys standing for a save file: a scene, the ship's position (facing as a new game does) and bodies already discovered.</summary>
    static void Saved(string scene, float x, float y, float z, params string[] discovered)
    {
        PlayerPrefs.SetString("scene", scene);
        PlayerPrefs.SetFloat("player_x", x);
        PlayerPrefs.SetFloat("player_y", y);
        PlayerPrefs.SetFloat("player_z", z);
        foreach (var body in discovered) PlayerPrefs.SetInt(body + "discovered", 1);
    }

    /// <summary>The audio sources playing, with their volume.</summary>
    string Playing() { return Device.Screen("AudioManager"); }

    [Fact]
    public void J16_achievements_count_after_the_tutorial_queue_their_messages_page_focus_and_are_saved()
    {
        // In the Alaz system beside the Wreckage, every other body discovered, the tutorial not done.
        Saved("SolarSystem2", 4460000, 500, -15060, "alaz", "kerberos", "acheron", "titania");
        Device.Tap("StartButton");
        Device.Wait(1);
        Assert.Equal(0, AchievementDataManager.GetProgress("interstellar_jump").AchievementProgress);
        Assert.DoesNotContain(Log, line => line.Contains("AchievementComplete"));

        // The same save once the tutorial is done (the position again: the first visit's save came before the ship was placed).
        // The Wreckage completes three achievements at once.
        PlayerPrefs.SetString("ftue_state", "Done");
        Saved("SolarSystem2", 4460000, 500, -15060);
        Restart();
        Device.Tap("StartButton");
        Device.Wait(1);
        Assert.Contains("AchievementUnlockMessage/Title: Explorer II", Screen());
        Assert.Contains("achievementJingle: playing", Playing());
        Device.Wait(4);
        Assert.Contains("AchievementUnlockMessage/Title: Master Explorer (Alaz)", Screen());
        Device.Wait(4.5f);
        Assert.Contains("AchievementUnlockMessage/Title: Accomplished Explorer (Alaz)", Screen());

        Device.Tap("ShowButton");
        var page = Screen();
        Assert.Contains("PageNumber: PAGE: 4 / 6", page);
        Assert.Contains("List1/Achievement0/Name: Accomplished Explorer (Alaz)", page);
        Assert.Contains("List1/Achievement0/Completed: COMPLETED", page);
        Assert.Contains("List1/Achievement0/Focus: FOCUS", page);
        Assert.Contains("List0/Achievement0/Locked: LOCKED", page);
        Device.Tap("NextPageButton");
        page = Screen();
        Assert.Contains("PageNumber: PAGE: 5 / 6", page);
        Assert.Contains("List0/Achievement1/Progression/Text: 0 / 5", page);
        Assert.DoesNotContain("FOCUS", page);
        Device.Tap("AchievementView/Content/CloseButton");
        Device.Tap("MenuButton");
        Assert.Contains("AchievementsButton/Progression: bar 0.09", Screen());

        // A saved progress above the requirement counts as completed.
        PlayerPrefs.SetInt("achievement_progress_first_sale", 2);
        Restart();
        Device.Tap("StartButton");
        Device.Wait(1);
        Device.Tap("MenuButton");
        Device.Tap("AchievementsButton");
        page = Screen();
        Assert.Contains("Completion: COMPLETED: 12%", page);
        Assert.Contains("List0/Achievement0/Name: First Sale", page);
        Assert.Contains("List0/Achievement0/Completed: COMPLETED", page);
    }

    [Fact]
    public void Saved_loot_records_are_kept_when_a_system_is_entered_after_the_tutorial()
    {
        // Unique to this test: the game's records are statics that outlive a scene.
        string artifact = Guid.NewGuid().ToString();
        PlayerPrefs.SetString("ftue_state", "Done");
        PlayerPrefs.SetInt("achievement_progress_looter", 1);
        PlayerPrefs.SetInt("achievement_supporting_data_num_artifacts_looted_from", 1);
        PlayerPrefs.SetString("achievement_supporting_data_artifacts_looted_from_0", artifact);
        Device.Tap("StartButton");
        Device.Wait(1);
        Assert.Contains(artifact, SupportingAchievementDataManager.ArtifactsLootedFrom ?? new System.Collections.Generic.List<string>());
        Device.Pause();
        int n = PlayerPrefs.GetInt("achievement_supporting_data_num_artifacts_looted_from", 0);
        Assert.Contains(artifact, Enumerable.Range(0, n).Select(i => PlayerPrefs.GetString("achievement_supporting_data_artifacts_looted_from_" + i, "")));
    }

    [Fact]
    public void J18_XP_beyond_the_threshold_raises_the_level_pays_star_chart_pieces_and_shows_the_modal()
    {
        // 104 m short of the Wreckage (it is discovered within 100 m of its surface), 1500 XP of 1652.
        PlayerPrefs.SetString("ftue_state", "Done");
        PlayerPrefs.SetInt("xp", 1500);
        Saved("SolarSystem2", 4459900.5f, 500, -15029.25f, "solarsystem2");
        Device.Tap("StartButton");
        Device.Wait(0.5f);
        var hud = Screen();
        Assert.Contains("XPBar/Level: LEVEL 1", hud);
        Assert.Contains("XPBar/slider: bar 0.91", hud);
        Assert.Contains("StarChartPieces/Amount: 0", hud);

        Device.Hold("ThrustButton");
        Device.Wait(5);
        Device.Release("ThrustButton");
        Assert.Equal(2, InventoryDataManager.Level);
        hud = Screen();
        Assert.Contains("XPBar/Level: LEVEL 2", hud);
        Assert.Contains("XPBar/slider: bar " + ((float)InventoryDataManager.XP / InventoryDataManager.XPForNextLevel).ToString("0.00"), hud);
        Assert.Contains("StarChartPieces/Amount: 25", hud);

        Device.Wait(8);
        var modal = Screen();
        Assert.Contains("LevelUpModal/message: You've reached <color=#FF00E2>level </color><color=#FF00E2>2</color>!", modal);
        Assert.Contains("LevelUpModal/rewardText: <color=#FFA500>REWARD: </color><color=#FF00E2>25</color>", modal);
        Assert.Contains("levelUp: playing", Playing());
        Device.Tap("LevelUpModal/Content/CloseButton");
        Assert.Null(Device.Find("LevelUpModal"));
        Assert.Equal(25, PlayerPrefs.GetInt("hardcurrency", 0));
    }

    [Fact]
    public void J19_help_tabs_switch_its_pages()
    {
        EnterAndCloseWelcome();
        Device.Tap("MenuButton");
        Device.Tap("HelpButton");
        Assert.Contains("movementButton  \"MOVEMENT (SELECTED)\"", Screen());
        Assert.Contains("movementPage: Help: movement", Screen());
        Device.Tap("movementTradingButton");
        var help = Screen();
        Assert.Contains("movementTradingButton  \"TRADING (SELECTED)\"", help);
        Assert.Contains("movementTradingPage: Help: movementTrading", help);
        Assert.DoesNotContain("movementPage", help);
        Assert.DoesNotContain("MOVEMENT (SELECTED)", help);
        Device.Tap("HelpView/Content/CloseButton");
        Assert.Null(Device.Find("HelpView"));
    }

    [Fact]
    public void J20_soundtrack_layers_crossfade_near_a_body_lapse_when_leaving_and_obey_the_switches()
    {
        Assert.Contains("space1Music: playing", Playing());

        // In the Alaz system, 30 000 m short of Kerberos and facing it.
        PlayerPrefs.SetString("ftue_state", "Done");
        Saved("SolarSystem2", 4371200, 0, 11600, "solarsystem2");
        Device.Tap("StartButton");
        Device.Wait(1);
        Assert.Matches("space[12]Music: playing", Playing());
        Assert.DoesNotContain("kerberosMusic", Playing());
        Device.Wait(6);
        Assert.Matches("kerberosMusic: playing, volume 0\\.[1-8]", Playing());
        Device.Wait(5);
        Assert.Contains("kerberosMusic: playing, volume 1.00", Playing());
        Assert.DoesNotContain("space", Playing());

        // Backing away, the layer lapses and the base soundtrack fades back in.
        Device.Hold("ReverseButton");
        Device.Wait(1);
        Assert.Contains("thrustLoop: playing", Playing());
        Device.Wait(8);
        Assert.DoesNotContain("kerberosMusic", Playing());
        Assert.Matches("space[12]Music: playing, volume 1.00", Playing());
        Device.Release("ReverseButton");
        Assert.DoesNotContain("thrustLoop", Playing());

        // A plain scene button clicks; with SFX off (once the earlier clicks end) none does.
        Device.Tap("MenuButton");
        Assert.Contains("buttonClick: playing", Playing());
        Device.Tap("SettingsButton");
        Device.Tap("enableMusic/switchButton");
        Device.Tap("enableSFX/switchButton");
        Assert.DoesNotContain("Music", Playing());
        Device.Wait(2);
        Device.Tap("SettingsView(Clone)/CloseButton");
        Device.Tap("CloseButton");
        Device.Hold("ThrustButton");
        Device.Wait(1);
        Assert.Equal("", Playing());

        Restart();
        Assert.Equal("", Playing());
        Device.Tap("StartButton");
        Device.Wait(1);
        Device.Hold("ThrustButton");
        Device.Wait(1);
        Assert.Equal("", Playing());
    }

    [Fact]
    public void J21_release_build_hides_the_developer_panel_and_exception_list_and_the_cheats_work()
    {
        EnterAndCloseWelcome();
        Assert.DoesNotContain("ExceptionButton", Screen());
        var exceptions = UnityEngine.Object.FindObjectsOfType<ExceptionListView>().Single();
        exceptions.ClickExceptionButton();
        Assert.Null(Device.Find("ExceptionView"));
        Device.Tap("MenuButton");
        Assert.DoesNotContain("DebugButton", Screen());
        var subviews = GameController.Instance.SubviewController;
        subviews.ShowDebugModal();
        Assert.Null(Device.Find("DebugModal"));
        Device.Tap("CloseButton");

        // The panel's buttons, called as a debug build's panel would call them.
        var debug = Get<DebugModal>(subviews, "debugModal");
        debug.CompleteFTUE();
        Device.Wait(1);
        Assert.True(GameController.Instance.FTUEController.FTUECompleted);
        debug.CompleteAllAchievements();
        Assert.Equal(100, AchievementDataManager.GetTotalCompletionPercentage());
        Device.Wait(1);
        Assert.Contains("AchievementUnlockMessage/Title: First Sale", Screen());
        Device.Tap("MenuButton");
        Assert.Contains("AchievementsButton/Progression: bar 1.00", Screen());
        Device.Tap("CloseButton");

        debug.Grant1KCurrency();
        debug.Grant100HardCurrency();
        debug.GrantLotsOfItems();
        debug.GrantCondor();
        Device.Frames(2);
        Assert.Contains("Credits/Amount: 1,000", Screen());
        Assert.Contains("StarChartPieces/Amount: 100", Screen());
        Assert.Equal(10, InventoryDataManager.GetQuantityOfItemOwned("Technology"));
        Assert.Equal(1, InventoryDataManager.GetQuantityOfItemOwned(ShipDataTable.Get("ship.condor").Item.Name));

        // Trader time: 0.4 s of real time at 3600x is 72 trading minutes of restock.
        var trader = UnityEngine.Object.FindObjectsOfType<ProximusTrader>().Single();
        trader.ApplyTimeUpdates();
        trader.ChangeQuantityOfItemForSale("Methane", -700);
        try
        {
            debug.Set3600xTraderTime();
            Thread.Sleep(400);
            trader.ApplyTimeUpdates();
        }
        finally { debug.Set1xTraderTime(); }
        Assert.InRange(trader.ItemsForSale.Find(v => v.ItemForSale.Name == "Methane").ItemForSale.Quantity, 150, 800);

        debug.ToggleFPS();
        Device.Wait(1.2f);
        debug.ToggleFPS();
        Assert.Contains("(DEBUG) </COLOR> FPS: ", Messages());
    }

    [Fact]
    public void J23_graphics_run_each_frame_near_a_planet_and_the_floating_origin_keeps_the_position_true()
    {
        // 300 m above Taranis, inside its atmosphere, facing it.
        PlayerPrefs.SetString("ftue_state", "Done");
        Saved("SolarSystem1", 1040038, 0, -605822);
        Device.Tap("StartButton");
        Device.Hold("ThrustButton");
        Device.Wait(3);
        var ship = PlayerShip.Instance;
        var taranis = GameObject.Find("Taranis");

        // Floating origin: the camera stays by the origin while the player's position stays true.
        Assert.True(ship.transform.position.magnitude < 50 + 16);
        Assert.True(Vector3.Distance(taranis.transform.position - ship.transform.position + InventoryDataManager.PlayerPosition, new Vector3(1040518, 0, -605682)) < 0.5f);
        Assert.True(InventoryDataManager.PlayerPosition.x > 1040039);

        // Atmosphere: its tint, dust, wing and engine trails; atmospheres beyond their distance are off.
        var effect = GameController.Instance.ColorEffect;
        Assert.True(Get<UnityEngine.UI.Image>(effect, "colorOverlay").color.a > 0.4f);
        var dust = Get<ParticleSystem>(ship, "dustParticleSystem");
        Assert.True(dust.gameObject.activeSelf && dust.startColor.r == 0.4f);
        var wing = Get<LineRenderer>(Get<System.Collections.Generic.List<WingTrail>>(ship, "ShipGeometrySparrowWingTrails")[0], "lineRenderer");
        Assert.True(wing.enabled && Vector3.Distance(wing.GetPosition(0), wing.GetPosition(1)) > 0);
        var thrust = Get<LineRenderer>(Get<EngineTrail>(ship, "regTrail"), "thrustLineRenderer");
        Assert.True(Vector3.Distance(thrust.GetPosition(0), thrust.GetPosition(1)) > 2.9f);
        var atmospheres = UnityEngine.Object.FindObjectsOfType<AtmosphereLODManager>().ToDictionary(a => a.name, a => Get<System.Collections.Generic.List<Renderer>>(a, "atmosphereRenderers")[0]);
        Assert.True(atmospheres["Taranis"].gameObject.activeSelf && !atmospheres["Galeane"].gameObject.activeSelf);

        // Lit bodies: Taranis's star light sits on the line from the star.
        var light = taranis.GetComponentsInChildren<Light>().Single().transform;
        Assert.True(Vector3.Angle(light.position - GameObject.Find("Gemini A").transform.position, taranis.transform.position - light.position) < 1);

        // Level of detail: the atmosphere fades 250 km out, and is whole again once the ship is back at once.
        Device.Release("ThrustButton");
        var atmosphere = atmospheres["Taranis"].material;
        ship.transform.position += Vector3.up * 250000;
        Device.Wait(0.1f);
        Assert.True(atmosphere.GetColor("_TintColor").a < 0.4f);
        ship.transform.position -= Vector3.up * 250000;
        Device.Wait(0.1f);
        Assert.Equal(0.6f, atmosphere.GetColor("_TintColor").a, 3);

        // Colour effect: a tint set again while the last one fades out stays, and is not hidden.
        ship.transform.position += Vector3.up * 50000;
        Device.Wait(0.7f);
        effect.SetColorEffect(Color.red, 1f);
        Device.Wait(0.3f);
        Assert.Equal(Color.red, Get<UnityEngine.UI.Image>(effect, "colorOverlay").color);
        Assert.True(Get<GameObject>(effect, "effectContainer").activeSelf);
        ship.transform.position -= Vector3.up * 50000;

        // Low graphics quality turns the atmosphere and the dust off.
        Device.Tap("MenuButton");
        Device.Tap("SettingsButton");
        Device.Tap("graphicsMode/button");
        Device.Tap("SettingsView(Clone)/CloseButton");
        Device.Tap("CloseButton");
        Device.Wait(1);
        Assert.False(atmospheres["Taranis"].gameObject.activeSelf || dust.gameObject.activeSelf);
        Assert.DoesNotContain(Log, line => line.StartsWith("[Exception]") || line.StartsWith("[Error]"));
    }
}
