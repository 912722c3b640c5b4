/*
 * Defines a biodome trader with fixed starting stock, six items to sell and six to buy, and a
 * constant greeting. UpdateStockOverTime changes sale prices before sale quantities, then buy
 * prices before buy quantities. Each call is keyed by display name and scaled by the minutes
 * passed.
 */
using System.Collections.Generic;
using UnityEngine;

public class KerberosTrader : TradingEntity
{
    protected override List<VendorItem> InitialItemsForSale
    {
        get {
            List<VendorItem> items = new List<VendorItem>();
            // The escaped quotes put literal quotation marks into the description text.
            items.Add(new VendorItem(new Item("water", ItemType.Commodity, "Water", "\"Recycled\"", Rarity.Common, 380), 30));
            items.Add(new VendorItem(new Item("vegetation", ItemType.Commodity, "Vegetation", "Artificially grown", Rarity.Common, 194), 40));
            items.Add(new VendorItem(new Item("food", ItemType.Commodity, "Food", "100% GMO", Rarity.Common, 221), 94));
            items.Add(new VendorItem(new Item("slime", ItemType.Commodity, "Slime", "It's very viscous...", Rarity.Common, 110), 40));
            items.Add(new VendorItem(new Item("scrap_metal", ItemType.Commodity, "Scrap Metal", "It's a bit rusty", Rarity.Common, 84), 37));
            items.Add(new VendorItem(new Item("weapons", ItemType.Commodity, "Weapons", "\"Brand new\"", Rarity.Uncommon, 14), 112));
            return items;
        }
    }
    protected override List<ItemToBuy> InitialItemsForBuy
    {
        get {
            // For every entry the last number falls between the fourth and fifth arguments of its
            // FluctuateBuyPrice call; for example, Oil's 74 lies between 42 and 79.
            List<ItemToBuy> items = new List<ItemToBuy>();
            items.Add(new ItemToBuy("sand", "Sand", Rarity.Common, 403, 38));
            items.Add(new ItemToBuy("methane", "Methane", Rarity.Common, 332, 49));
            items.Add(new ItemToBuy("oil", "Oil", Rarity.Common, 280, 74));
            items.Add(new ItemToBuy("technology", "Technology", Rarity.Uncommon, 51, 360));
            items.Add(new ItemToBuy("narcotics", "Narcotics", Rarity.Rare, 7, 680));
            items.Add(new ItemToBuy("moon_rocks", "Moon Rocks", Rarity.Common, 349, 4));
            return items;
        }
    }

    public override void UpdateFlavorText() {
        SetFlavorText("You are greeted by lifeforms inside a biodome.");
    }

    /// <summary>
    /// With minsPassed of 10, Water's quantity call receives 15 and Weapons' receives 1.3.
    /// </summary>
    protected override void UpdateStockOverTime(int minsPassed)
    {
        // Incr/Decr Sale Price
        FluctuateSalePrice("Water", minsPassed, 20, 25, 38, 5);
        FluctuateSalePrice("Vegetation", minsPassed, 10, 37, 56, 7);
        FluctuateSalePrice("Food", minsPassed, 10, 40, 77, 11);
        FluctuateSalePrice("Slime", minsPassed, 10, 37, 55, 10);
        FluctuateSalePrice("Scrap Metal", minsPassed, 10, 25, 60, 18);
        FluctuateSalePrice("Weapons", minsPassed, 20, 60, 160, 35);

        // Incr/Decr Quantity
        IncrQuantOfItemForSale("Water", 1.5f * minsPassed, 450, 122);
        IncrQuantOfItemForSale("Vegetation", 0.9f * minsPassed, 248, 40);
        IncrQuantOfItemForSale("Food", 0.75f * minsPassed, 323, 241);
        IncrQuantOfItemForSale("Slime", 0.5f * minsPassed, 121, 68);
        IncrQuantOfItemForSale("Scrap Metal", 0.55f * minsPassed, 125, 50);
        IncrQuantOfItemForSale("Weapons", 0.13f * minsPassed, 16, 7);

        // Incr/Decr Buy Price
        FluctuateBuyPrice("Sand", minsPassed, 20, 34, 42, 3);
        FluctuateBuyPrice("Methane", minsPassed, 10, 38, 65, 10);
        FluctuateBuyPrice("Oil", minsPassed, 20, 42, 79, 12);
        FluctuateBuyPrice("Technology", minsPassed, 10, 250, 500, 90);
        FluctuateBuyPrice("Narcotics", minsPassed, 10, 500, 900, 250);
        FluctuateBuyPrice("Moon Rocks", minsPassed, 20, 3, 6, 1);

        // Incr/Decr Quantity
        IncrQuantOfItemForBuy("Sand", 0.12f * minsPassed, 553, 90);
        IncrQuantOfItemForBuy("Methane", 0.4f * minsPassed, 450, 250);
        IncrQuantOfItemForBuy("Oil", 0.5f * minsPassed, 355, 130);
        // Technology's third and fourth numbers, 55 and 54, differ by one. Its 0.05 rate gives 0.5
        // over 10 minutes.
        IncrQuantOfItemForBuy("Technology", 0.05f * minsPassed, 55, 54);
        IncrQuantOfItemForBuy("Narcotics", 0.1f * minsPassed, 13, 7);
        // Moon Rocks gets 3 per minute, the largest buy-side rate here, against a starting
        // quantity of 349.
        IncrQuantOfItemForBuy("Moon Rocks", 3f * minsPassed, 400, 120);
    }
}
