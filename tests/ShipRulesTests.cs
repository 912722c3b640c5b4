/*
 * Checks how ship figures combine base stats with enchant bonuses, and how the cargo readout is
 * coloured, on the data layer without a scene. Own fills the inventory with the given ships. It
 * then writes the private equipped-ship field directly, so the public setter's refresh is skipped.
 * The tests read the figures from the ship table's entries.
 */
using System.Collections.Generic;
using System.Reflection;
using Xunit;

/// <summary>The rules ships rest on: figures with enchant bonuses, and the cargo hold's colours.</summary>
public class ShipRulesTests : GameTest
{
    /// <summary>Owned ships and the equipped one, without the PlayerShip that the setter refreshes.</summary>
    static void Own(string equipped, params string[] ships)
    {
        InventoryDataManager.Items = new List<Item>();
        foreach (var ship in ships) InventoryDataManager.GrantItem(ShipDataTable.Get(ship).Item, 1);
        typeof(InventoryDataManager).GetField("equippedShipReference", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, equipped);
    }

    [Fact]
    public void Enchants_stack_on_the_equipped_ship_only_and_show_in_its_figures()
    {
        Tutorial(FTUEState.Welcome);
        Own("ship.parrot", "ship.sparrow", "ship.parrot");
        // Two thrust enchants of 0.5 stack: the parrot's 1.8x base becomes 2.8x, and the formatted
        // figure shows 1.8x followed by a purple +1.0x.
        EnchantHelper.EnchantCurrentShipThrust(0.5f);
        EnchantHelper.EnchantCurrentShipThrust(0.5f);
        EnchantHelper.EnchantCurrentShipCargo(40);

        var parrot = ShipDataTable.Get("ship.parrot");
        Assert.Equal(2.8f, parrot.GetPlayerThrustMultiplier(), 3);
        Assert.Equal(1.05f, parrot.GetPlayerBrakeDragMultiplier());
        // Capacity follows the equipped parrot: its 120 base plus the 40 enchant gives 160.
        Assert.Equal(160, InventoryDataManager.CargoCapacity);
        Assert.True(parrot.GetPlayerShipHasAnyEnchantments());
        string uncommon = Item.RarityColorsHex[(int)Rarity.Uncommon];
        Assert.Equal(Utilities.FormatMultiplier(1.8f).Color(uncommon) + (" +" + Utilities.FormatMultiplier(1f)).Color(UIMessage.PURPLE), parrot.GetFormattedThrustMultiplier());
        Assert.Equal("120".Color(uncommon) + " +40".Color(UIMessage.PURPLE), parrot.GetFormattedCargoCapacity());

        // The sparrow is owned but not equipped, so it received no enchant and shows its bare 80
        // in the trash-rarity colour.
        var sparrow = ShipDataTable.Get("ship.sparrow");
        Assert.False(sparrow.GetPlayerShipHasAnyEnchantments());
        Assert.Equal(80, sparrow.GetPlayerCargoCapacity());
        Assert.Equal("80".Color(Item.RarityColorsHex[(int)Rarity.Trash]), sparrow.GetFormattedCargoCapacity());
    }

    [Fact]
    public void Cargo_hold_reads_green_up_to_70_percent_then_orange_and_red_when_full()
    {
        // 56 of 80 is exactly 70% and still green. One more, 57 or about 71%, turns orange, and a
        // full hold of 80 turns red.
        Own("ship.sparrow", "ship.sparrow");
        var water = new Item("water", ItemType.Commodity, "Water", "");
        InventoryDataManager.GrantItem(water, 56);
        Assert.Equal("<color=" + UIMessage.GREEN + ">56 / 80</color>", Utilities.GetColoredCargoCapacityString());
        InventoryDataManager.GrantItem(water, 1);
        Assert.Equal("<color=" + UIMessage.ORANGE + ">57 / 80</color>", Utilities.GetColoredCargoCapacityString());
        InventoryDataManager.GrantItem(water, 23);
        Assert.Equal("<color=" + UIMessage.RED + ">80 / 80</color>", Utilities.GetColoredCargoCapacityString());
    }
}
