using UnityEngine;
using Xunit;

/// <summary>The rules flying and discovery rest on: the gears and their thrust, levels from XP, discovering once.</summary>
public class FlightRulesTests : FlightTest
{
    [Fact]
    public void Gears_cycle_in_order_the_ship_scales_all_thrust_but_warp_and_near_bodies_warp_then_ion_are_skipped()
    {
        // The new game's start, turned away from Taranis and the old satellite: no body holds off warp.
        PlayerPrefs.SetString("current_ship", "ship.parrot");
        Enter(DesignConstants.INITIAL_POSITION.Position, DesignConstants.INITIAL_POSITION.Rotation * Quaternion.Euler(0, 180, 0));
        Assert.Equal(new[] { "CRUISING THRUSTERS", "ION DRIVE", "WARP DRIVE", "DOCKING THRUSTERS" }, new[] { Gear(), Gear(), Gear(), Gear() });

        // Speed gained in a second of thrust: the parrot's 1.8 scales every gear but warp.
        var ship = PlayerShip.Instance;
        float Acceleration(PlayerShip.ThrusterType gear)
        {
            ship.SetThrusterType(gear);
            ship.GetComponent<Rigidbody>().velocity = Vector3.zero;
            Device.Hold("ThrustButton");
            float start = Velocity.magnitude;
            Device.Wait(1);
            Device.Release("ThrustButton");
            return Velocity.magnitude - start;
        }
        foreach (var (gear, expected) in new[] { (PlayerShip.ThrusterType.RegularThrusters, 0.28f * 1.8f), (PlayerShip.ThrusterType.PowerThrusters, 5.04f * 1.8f),
            (PlayerShip.ThrusterType.SubWarpDrive, 84f * 1.8f), (PlayerShip.ThrusterType.WarpDrive, 60000f) })
            Assert.InRange(Acceleration(gear) / expected, 0.97f, 1.03f);

        // A body near enough holds off warp each physics step: warp drops to ion and the shift skips it.
        ship.ArtificiallyDisableWarp();
        Assert.Equal("ION DRIVE", Text("GearDiagram/Gear"));
        ship.ArtificiallyDisableWarp();
        Assert.Equal("DOCKING THRUSTERS", Gear());
        // In an atmosphere ion is held off too: ion drops to cruising and the shift skips it.
        ship.SetThrusterType(PlayerShip.ThrusterType.SubWarpDrive);
        ship.ArtificiallyDisableWarp();
        ship.ArtificallyDisableIon();
        Assert.Equal("CRUISING THRUSTERS", Text("GearDiagram/Gear"));
        ship.ArtificiallyDisableWarp();
        ship.ArtificallyDisableIon();
        Assert.Equal("DOCKING THRUSTERS", Gear());
    }

    [Fact]
    public void GrantXP_does_not_level_on_the_threshold_and_several_levels_keep_the_leftover_and_pay_25_each()
    {
        Tutorial(FTUEState.TradeSell);
        InventoryDataManager.Level = 2;
        int second = InventoryDataManager.XPForNextLevel;
        InventoryDataManager.Level = 1;
        int first = InventoryDataManager.XPForNextLevel;
        InventoryDataManager.SetXP(0);
        InventoryDataManager.SetHardCurrency(0);

        Assert.False(InventoryDataManager.GrantXP(first));
        Assert.Equal((1, first, 0), (InventoryDataManager.Level, InventoryDataManager.XP, InventoryDataManager.HardCurrency));
        Assert.True(InventoryDataManager.GrantXP(second + 8));
        Assert.Equal((3, 8, 50), (InventoryDataManager.Level, InventoryDataManager.XP, InventoryDataManager.HardCurrency));
    }

    [Fact]
    public void A_body_is_discovered_once_while_the_ship_stays_in_its_gravity_and_after_a_reload()
    {
        // Below Kipu, inside its gravity distance.
        Enter(Taranis + new Vector3(2000, -200, 1500), DesignConstants.INITIAL_POSITION.Rotation);
        Device.Wait(2);
        Assert.Contains("DiscoverMessage/Container/Name: KIPU", Screen());
        Assert.Equal(500, InventoryDataManager.XP);
        Restart();
        Device.Tap("StartButton");
        Device.Wait(3);
        Assert.DoesNotContain("DiscoverMessage", Screen());
        Assert.Equal(500, InventoryDataManager.XP);
    }
}
