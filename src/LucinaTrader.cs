/*
 * Defines a city trader that sells commodities plus a ship and buys raw materials in large
 * quantities. Quantities and prices drift with elapsed minutes through the TradingEntity helpers,
 * keyed by display name. The flavor text turns on whether anything is still for sale.
 */
using System.Collections.Generic;
using UnityEngine;

public class LucinaTrader : TradingEntity
{
    protected override List<VendorItem> InitialItemsForSale
    {
        get {
            List<VendorItem> items = new List<VendorItem>();
            items.Add(new VendorItem(new Item("methane", ItemType.Commodity, "Methane", "Can be burned for heat or energy", Rarity.Common, 550), 45));
            items.Add(new VendorItem(new Item("food", ItemType.Commodity, "Food", "Looks greasy", Rarity.Common, 285), 58));
            items.Add(new VendorItem(new Item("scrap_metal", ItemType.Commodity, "Scrap Metal", "It's a bit rusty", Rarity.Common, 394), 42));
            items.Add(new VendorItem(new Item("weapons", ItemType.Commodity, "Weapons", "These look pretty dangerous", Rarity.Uncommon, 25), 153));
            items.Add(new VendorItem(new Item("technology", ItemType.Commodity, "Technology", "Precision manufactured", Rarity.Uncommon, 14), 305));
            // The ship's item comes from ShipDataTable, with 65000 in the VendorItem slot that the
            // commodities fill with values from 42 to 305. No UpdateStockOverTime line names it.
            items.Add(new VendorItem(ShipDataTable.Get("ship.condor").Item, 65000));
            return items;
        }
    }
    protected override List<ItemToBuy> InitialItemsForBuy
    {
        get {
            List<ItemToBuy> items = new List<ItemToBuy>();
            items.Add(new ItemToBuy("water", "Water", Rarity.Common, 2500, 33));
            items.Add(new ItemToBuy("ice", "Ice", Rarity.Common, 2500, 35));
            items.Add(new ItemToBuy("sand", "Sand", Rarity.Common, 2500, 34));
            items.Add(new ItemToBuy("oil", "Oil", Rarity.Common, 680, 40));
            items.Add(new ItemToBuy("vegetation", "Vegetation", Rarity.Common, 420, 88));
            items.Add(new ItemToBuy("moon_rocks", "Moon Rocks", Rarity.Common, 3000, 3));
            return items;
        }
    }

    public override void UpdateFlavorText() {
        // HasAnyItemsForSale decides between the two texts, so the city reads as sold out only
        // when that check fails.
        string flavorText = (HasAnyItemsForSale() ? "The city is bustling with other traders." : "Everyone is sold out for now.");
        SetFlavorText(flavorText);
    }

    protected override void UpdateStockOverTime(int minsPassed)
    {
        // Incr/Decr Quantity
        IncrQuantOfItemForSale("Methane", 3.5f * minsPassed, 550, 0);
        // Methane, just above, passes its starting 550 and 0 as its last two numbers. Over 10
        // minutes its rate is 35.
        IncrQuantOfItemForSale("Food", 0.75f * minsPassed, 315, 50);
        IncrQuantOfItemForSale("Scrap Metal", 0.6f * minsPassed, 435, 80);
        IncrQuantOfItemForSale("Weapons", 0.15f * minsPassed, 27, 6);
        IncrQuantOfItemForSale("Technology", 0.09f * minsPassed, 16, 8);

        // Incr/Decr Sale Price
        FluctuateSalePrice("Methane", minsPassed, 25, 37, 55, 5);
        FluctuateSalePrice("Food", minsPassed, 20, 40, 70, 12);
        FluctuateSalePrice("Scrap Metal", minsPassed, 10, 25, 60, 18);
        FluctuateSalePrice("Weapons", minsPassed, 10, 90, 190, 75);
        FluctuateSalePrice("Technology", minsPassed, 10, 250, 450, 90);

        // Incr/Decr Quantity
        IncrQuantOfItemForBuy("Water", 1.5f * minsPassed, 2500, 0);
        // Every buy-side quantity call passes the item's starting quantity as its third number and
        // 0 as its fourth; for example, Ice passes 2500 and 0.
        IncrQuantOfItemForBuy("Ice", 1.5f * minsPassed, 2500, 0);
        IncrQuantOfItemForBuy("Sand", 1.5f * minsPassed, 2500, 0);
        IncrQuantOfItemForBuy("Oil", 0.6f * minsPassed, 680, 0);
        IncrQuantOfItemForBuy("Vegetation", 0.25f * minsPassed, 420, 0);
        // At 3 per minute, Moon Rocks passes 30 after 10 minutes, against a starting 3000.
        IncrQuantOfItemForBuy("Moon Rocks", 3f * minsPassed, 3000, 0);

        // Incr/Decr Buy Price
        FluctuateBuyPrice("Water", minsPassed, 10, 28, 45, 9);
        FluctuateBuyPrice("Ice", minsPassed, 10, 25, 48, 9);
        FluctuateBuyPrice("Sand", minsPassed, 10, 25, 44, 9);
        FluctuateBuyPrice("Oil", minsPassed, 15, 41, 65, 13);
        FluctuateBuyPrice("Vegetation", minsPassed, 15, 59, 96, 13);
        // Moon Rocks' buy band is only 3 to 5, with a last argument of 1. Its starting value of 3
        // sits at the bottom.
        FluctuateBuyPrice("Moon Rocks", minsPassed, 25, 3, 5, 1);
    }
}
