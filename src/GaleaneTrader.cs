/*
 * Defines an underwater trader with fixed starting stock that includes a ship item, plus a
 * per-minute update of quantities, prices and hard currency. The ship's item comes from
 * ShipDataTable, and no UpdateStockOverTime line names it, so only its starting entry describes
 * it. Unlike the other traders, it also calls SpawnHardCurrency, passing 4 and 7, the same pair
 * GenericMoonTrader gives RandomInt for its hard currency.
 */
using System.Collections.Generic;
using UnityEngine;

public class GaleaneTrader : TradingEntity
{
    protected override List<VendorItem> InitialItemsForSale
    {
        get {
            List<VendorItem> items = new List<VendorItem>();
            items.Add(new VendorItem(new Item("water", ItemType.Commodity, "Water", "They're charging for this!?", Rarity.Common, 2000), 28));
            items.Add(new VendorItem(new Item("vegetation", ItemType.Commodity, "Vegetation", "It looks like seaweed", Rarity.Common, 173), 39));
            items.Add(new VendorItem(new Item("food", ItemType.Commodity, "Food", "Underwater vegetables", Rarity.Common, 136), 58));
            items.Add(new VendorItem(new Item("scrap_metal", ItemType.Commodity, "Scrap Metal", "It's a bit rusty", Rarity.Common, 152), 27));
            // ShipDataTable.Get runs on every read of this getter. The 5000 sits in the same
            // VendorItem slot that the commodities fill with much smaller numbers.
            items.Add(new VendorItem(ShipDataTable.Get("ship.parrot").Item, 5000));
            return items;
        }
    }
    protected override List<ItemToBuy> InitialItemsForBuy
    {
        get {
            List<ItemToBuy> items = new List<ItemToBuy>();
            items.Add(new ItemToBuy("sand", "Sand", Rarity.Common, 542, 34));
            items.Add(new ItemToBuy("oil", "Oil", Rarity.Common, 390, 49));
            items.Add(new ItemToBuy("slime", "Slime", Rarity.Common, 89, 79));
            items.Add(new ItemToBuy("weapons", "Weapons", Rarity.Uncommon, 11, 218));
            items.Add(new ItemToBuy("narcotics", "Narcotics", Rarity.Rare, 6, 567));
            items.Add(new ItemToBuy("moon_rocks", "Moon Rocks", Rarity.Common, 489, 6));
            return items;
        }
    }

    public override void UpdateFlavorText()
    {
        SetFlavorText("*Incomprehensible gargling*");
    }

    /// <summary>
    /// Items are found by display name, so each string must match a name given in the two initial
    /// lists.
    /// </summary>
    protected override void UpdateStockOverTime(int minsPassed)
    {
        // Incr/Decr Quantity
        IncrQuantOfItemForSale("Water", 6f * minsPassed, 2000, 0);
        IncrQuantOfItemForSale("Vegetation", 0.7f * minsPassed, 272, 190);
        IncrQuantOfItemForSale("Food", 0.6f * minsPassed, 166, 150);
        IncrQuantOfItemForSale("Scrap Metal", 0.5f * minsPassed, 200, 160);

        // Incr/Decr Sale Price
        FluctuateSalePrice("Water", minsPassed, 20, 27, 32, 2);
        FluctuateSalePrice("Vegetation", minsPassed, 10, 34, 55, 6);
        FluctuateSalePrice("Food", minsPassed, 10, 40, 73, 10);
        FluctuateSalePrice("Scrap Metal", minsPassed, 10, 25, 50, 10);

        // Incr/Decr Quantity
        IncrQuantOfItemForBuy("Sand", 2f * minsPassed, 662, 280);
        IncrQuantOfItemForBuy("Oil", 0.7f * minsPassed, 482, 330);
        IncrQuantOfItemForBuy("Slime", 0.5f * minsPassed, 130, 70);
        IncrQuantOfItemForBuy("Weapons", 0.22f * minsPassed, 15, 7);
        // Narcotics moves at 0.03 per minute, so 10 minutes passes only 0.3.
        IncrQuantOfItemForBuy("Narcotics", 0.03f * minsPassed, 6, 4);
        // Moon Rocks gets the fastest buy-side quantity rate here, 3 per minute, so 10 minutes
        // passes 30 against a starting 489.
        IncrQuantOfItemForBuy("Moon Rocks", 3f * minsPassed, 720, 350);

        // Incr/Decr Buy Price
        FluctuateBuyPrice("Sand", minsPassed, 20, 31, 47, 5);
        FluctuateBuyPrice("Oil", minsPassed, 20, 40, 66, 9);
        FluctuateBuyPrice("Slime", minsPassed, 10, 34, 90, 34);
        // Weapons and Narcotics have wide bands, 142 to 320 and 500 to 900. Their starting buy
        // values, 218 and 567, lie inside them.
        FluctuateBuyPrice("Weapons", minsPassed, 10, 142, 320, 80);
        FluctuateBuyPrice("Narcotics", minsPassed, 10, 500, 900, 250);
        FluctuateBuyPrice("Moon Rocks", minsPassed, 20, 4, 7, 1);

        // Hard Currency spawn
        SpawnHardCurrency(minsPassed, 20, 0.2f, 4, 7, 60);
    }
}
