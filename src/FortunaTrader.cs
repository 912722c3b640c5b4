/*
 * Defines a fixed-stock trader that sells six commodities and buys five, with starting quantities
 * and prices hard-coded in two list getters. UpdateStockOverTime then moves each listed item's
 * quantity and price by the elapsed minutes, finding items by display name. The flavor text never
 * changes with stock.
 */
using System.Collections.Generic;
using UnityEngine;

public class FortunaTrader : TradingEntity
{
    protected override List<VendorItem> InitialItemsForSale
    {
        get {
            // All numbers here are constants, so every read of this getter rebuilds equal entries.
            List<VendorItem> items = new List<VendorItem>();
            items.Add(new VendorItem(new Item("ice", ItemType.Commodity, "Ice", "It's very cold", Rarity.Common, 400), 23));
            items.Add(new VendorItem(new Item("water", ItemType.Commodity, "Water", "100% pure", Rarity.Common, 400), 25));
            items.Add(new VendorItem(new Item("methane", ItemType.Commodity, "Methane", "Fresh from the atmosphere!", Rarity.Common, 284), 37));
            items.Add(new VendorItem(new Item("vegetation", ItemType.Commodity, "Vegetation", "Slightly translucent", Rarity.Common, 92), 41));
            items.Add(new VendorItem(new Item("scrap_metal", ItemType.Commodity, "Scrap Metal", "It's a bit rusty", Rarity.Common, 68), 51));
            items.Add(new VendorItem(new Item("technology", ItemType.Commodity, "Technology", "Weather monitoring equipment", Rarity.Uncommon, 5), 288));
            return items;
        }
    }
    protected override List<ItemToBuy> InitialItemsForBuy
    {
        get {
            // For each entry the last ItemToBuy number lies between the fourth and fifth arguments
            // of its FluctuateBuyPrice call; for example, Sand's 34 falls between 31 and 47.
            List<ItemToBuy> items = new List<ItemToBuy>();
            items.Add(new ItemToBuy("sand", "Sand", Rarity.Common, 679, 34));
            items.Add(new ItemToBuy("oil", "Oil", Rarity.Common, 446, 47));
            items.Add(new ItemToBuy("food", "Food", Rarity.Common, 254, 71));
            items.Add(new ItemToBuy("slime", "Slime", Rarity.Common, 48, 66));
            items.Add(new ItemToBuy("moon_rocks", "Moon Rocks", Rarity.Common, 510, 7));
            return items;
        }
    }

    public override void UpdateFlavorText()
    {
        SetFlavorText("*A delicate wind creature greets you*");
    }

    /// <summary>
    /// Items are looked up by display name, such as "Scrap Metal", not by the id "scrap_metal", so
    /// a renamed item needs its string changed here as well.
    /// </summary>
    protected override void UpdateStockOverTime(int minsPassed)
    {
        // Incr/Decr Quantity
        IncrQuantOfItemForSale("Ice", 1.3f * minsPassed, 450, 80);
        // Each rate is multiplied by minsPassed before the call, so after 10 minutes Water's first
        // number is 1.3 * 10 = 13. Ice and Water receive identical arguments.
        IncrQuantOfItemForSale("Water", 1.3f * minsPassed, 450, 80);
        IncrQuantOfItemForSale("Methane", 0.8f * minsPassed, 350, 180);
        IncrQuantOfItemForSale("Vegetation", 0.5f * minsPassed, 150, 110);
        IncrQuantOfItemForSale("Scrap Metal", 0.6f * minsPassed, 150, 80);
        // A 0.14 rate over 10 minutes gives only 1.4, a float well below what the other lines
        // pass.
        IncrQuantOfItemForSale("Technology", 0.14f * minsPassed, 7, 3);

        // Incr/Decr Sale Price
        FluctuateSalePrice("Ice", minsPassed, 10, 23, 32, 3);
        FluctuateSalePrice("Water", minsPassed, 10, 23, 32, 3);
        FluctuateSalePrice("Methane", minsPassed, 20, 32, 50, 7);
        FluctuateSalePrice("Vegetation", minsPassed, 20, 26, 50, 9);
        FluctuateSalePrice("Scrap Metal", minsPassed, 10, 25, 60, 6);
        FluctuateSalePrice("Technology", minsPassed, 20, 250, 350, 50);

        // Incr/Decr Quantity
        IncrQuantOfItemForBuy("Sand", 0.7f * minsPassed, 700, 600);
        IncrQuantOfItemForBuy("Oil", 0.6f * minsPassed, 550, 350);
        IncrQuantOfItemForBuy("Food", 0.5f * minsPassed, 300, 250);
        IncrQuantOfItemForBuy("Slime", 0.23f * minsPassed, 250, 240);
        IncrQuantOfItemForBuy("Moon Rocks", 2.5f * minsPassed, 250, 60);

        // Incr/Decr Buy Price
        FluctuateBuyPrice("Sand", minsPassed, 20, 31, 47, 5);
        FluctuateBuyPrice("Oil", minsPassed, 10, 40, 70, 15);
        FluctuateBuyPrice("Food", minsPassed, 20, 56, 91, 15);
        FluctuateBuyPrice("Slime", minsPassed, 20, 40, 80, 19);
        // Moon Rocks uses the narrowest band here, 6 to 7, with a last argument of 1; its starting
        // buy value of 7 sits at the top.
        FluctuateBuyPrice("Moon Rocks", minsPassed, 40, 6, 7, 1);
    }
}
