using StarlaneHost;
using UnityEngine;
using Xunit;

/// <summary>Rules the star chart and the galaxy chart rest on (J14, J15).</summary>
public class ChartRulesTests : GameTest
{
    [Fact]
    public void Ship_class_is_equal_or_better_in_order_C_B_A_S()
    {
        Assert.True(ShipData.ClassType.S.EqualOrBetterThan(ShipData.ClassType.A));
        Assert.True(ShipData.ClassType.B.EqualOrBetterThan(ShipData.ClassType.B));
        Assert.False(ShipData.ClassType.A.EqualOrBetterThan(ShipData.ClassType.S));
        // The starting ship (class C) may not jump to the class-B systems; a parrot (B) may.
        var required = SolarSystemDataTable.Get(SolarSystemDataTable.SYSTEM_2_REF).ShipClassRequired;
        Assert.False(ShipDataTable.Get(DesignConstants.INITIAL_SHIP.IconRef).Class.EqualOrBetterThan(required));
        Assert.True(ShipDataTable.Get(ShipDataTable.SHIP_PARROT_REF).Class.EqualOrBetterThan(required));
    }

    [Fact]
    public void Chart_positions_of_the_system_frame_take_x_and_z_top_down_and_x_and_y_side_on()
    {
        SceneKit.Set(Charted("Star", Vector3.zero, null), "isStar", true);
        Charted("A", new Vector3(100, 50, -100), null);
        Charted("B", new Vector3(-100, -100, 100), null);
        Cache();

        // Bounds x -100..100, y and z share -100..100; the star's average sits at the middle.
        var a = new Vector3(100, 50, -100);
        Assert.Equal(new Vector2(0.5f, -0.5f), StarChartIconComputationHelper.GetNormalized2DPosition(a, Utilities.Axis.Z, 1f));
        Assert.Equal(new Vector2(0.5f, 0.25f), StarChartIconComputationHelper.GetNormalized2DPosition(a, Utilities.Axis.Y, 1f));
    }

    [Fact]
    public void Chart_positions_of_a_local_frame_are_measured_from_the_planet_and_scaled_down()
    {
        SceneKit.Set(Charted("Star", Vector3.zero, null), "isStar", true);
        var container = SceneKit.Obj("Locality");
        var planet = Charted("Planet", new Vector3(1000, 0, 0), container.transform);
        Charted("Moon", new Vector3(1010, 5, 20), container.transform);
        Cache();

        // Bounds x 1000..1010, y and z share 0..20; the planet is the origin; scale 0.5.
        var moon = new Vector3(1010, 5, 20);
        Assert.Equal(new Vector2(0.5f, 0.5f), StarChartIconComputationHelper.GetNormalized2DPosition(moon, Utilities.Axis.Z, 0.5f, container, planet.gameObject));
        Assert.Equal(new Vector2(0.5f, 0.125f), StarChartIconComputationHelper.GetNormalized2DPosition(moon, Utilities.Axis.Y, 0.5f, container, planet.gameObject));
    }

    /// <summary>A body with its chart descriptor, holding what the editor bakes into the scene.</summary>
    static CelestialBody Charted(string name, Vector3 position, Transform parent)
    {
        var descriptor = SceneKit.Add<CelestialBodyChartDescriptor>(name, parent);
        descriptor.transform.position = position;
        var body = descriptor.GetComponent<CelestialBody>();
        SceneKit.Set(descriptor, "celestialBody", body);
        SceneKit.Set(descriptor, "celestialBodyPosition", position);
        return body;
    }

    /// <summary>The game's cache of chart descriptors, which the chart reads while playing.</summary>
    static void Cache()
    {
        var gameController = SceneKit.Add<GameController>("GameController");
        var cache = new GameControllerCache();
        cache.PopulateCache();
        SceneKit.Set(gameController, "cache", cache);
    }
}
