using UnityEngine;
using Xunit;
using static StarlaneHost.SceneKit;

/// <summary>The rule J23's floating origin rests on: the world shifts back, the saved position stays true.</summary>
public class FloatingOriginRulesTests : GameTest
{
    [Fact]
    public void A_shift_brings_the_ship_near_the_origin_and_keeps_the_player_position_true()
    {
        InventoryDataManager.BankedPlayerPosition = Vector3.zero;
        GameObject body = null;
        var ship = Engine.Build(() =>
        {
            // Only the ship's Instance and its engine trails take part here.
            var playerShip = Add<PlayerShip>("Ship");
            playerShip.enabled = false;
            Set(playerShip, "subWarpTrail", Add<EngineTrail>("SubWarpTrail", playerShip.transform, false));
            Set(playerShip, "warpTrail", Add<EngineTrail>("WarpTrail", playerShip.transform, false));
            playerShip.transform.position = new Vector3(120, 0, 40);
            Add<FloatingOrigin>("Camera").transform.position = new Vector3(100, 0, 0);
            body = Obj("Body");
            body.transform.position = new Vector3(1000, 0, 0);
            return playerShip;
        });
        Engine.Step();
        Assert.True(ship.transform.position == new Vector3(20, 0, 40));
        Assert.True(body.transform.position == new Vector3(900, 0, 0));
        Assert.True(InventoryDataManager.PlayerPosition == new Vector3(120, 0, 40));
    }
}
