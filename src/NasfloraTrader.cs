/*
 * Defines a marsh trader with fixed starting stock, five sale items and six buy items, and a
 * constant greeting. UpdateStockOverTime moves quantities and then prices for the sale list, then
 * does the same for the buy list, using display names and rates scaled by elapsed minutes.
 */
using System.Collections.Generic;
using UnityEngine;

public class NasfloraTrader : TradingEntity
{
    protected override List<VendorItem> InitialItemsForSale
    {
        get {
            List<VendorItem> items = new List<VendorItem>();
            items.Add(new VendorItem(new Item("water", ItemType.Commodity, "Water", "Crystal clear", Rarity.Common, 500), 24));
            items.Add(new VendorItem(new Item("slime", ItemType.Commodity, "Slime", "Authentic toad slime", Rarity.Common, 164), 43));
            // Escaped quotes place literal quotation marks around the description.
            items.Add(new VendorItem(new Item("food", ItemType.Commodity, "Food", "\"Didn't touch the slime\"", Rarity.Common, 198), 52));
            items.Add(new VendorItem(new Item("vegetation", ItemType.Commodity, "Vegetation", "Marsh plants and blue fungi", Rarity.Common, 201), 55));
            items.Add(new VendorItem(new Item("oil", ItemType.Commodity, "Oil", "Primitive fuel source", Rarity.Common, 80), 30));
            return items;
        }
    }
    protected override List<ItemToBuy> InitialItemsForBuy
    {
        get {
            // Each entry's last number lies inside its FluctuateBuyPrice band; for example,
            // Technology's 458 falls between 320 and 500.
            List<ItemToBuy> items = new List<ItemToBuy>();
            items.Add(new ItemToBuy("ice", "Ice", Rarity.Common, 610, 36));
            items.Add(new ItemToBuy("methane", "Methane", Rarity.Common, 355, 55));
            // This item is looked up later by the name "Scrap Metal", not by this "scrap_metal"
            // id.
            items.Add(new ItemToBuy("scrap_metal", "Scrap Metal", Rarity.Common, 541, 59));
            items.Add(new ItemToBuy("technology", "Technology", Rarity.Uncommon, 12, 458));
            items.Add(new ItemToBuy("narcotics", "Narcotics", Rarity.Rare, 12, 733));
            items.Add(new ItemToBuy("moon_rocks", "Moon Rocks", Rarity.Common, 250, 4));
            return items;
        }
    }

    public override void UpdateFlavorText()
    {
        SetFlavorText("*Croak* \"Egh-- Oh excuse me! Nice to meet you!\"");
    }

    protected override void UpdateStockOverTime(int minsPassed)
    {
        // Incr/Decr Quantity
        IncrQuantOfItemForSale("Water", 1.3f * minsPassed, 500, 0);
        // Water, above, passes its starting 500 and 0 as its last two numbers. Slime's rate gives
        // 7 after 10 minutes.
        IncrQuantOfItemForSale("Slime", 0.7f * minsPassed, 266, 120);
        IncrQuantOfItemForSale("Food", 0.3f * minsPassed, 208, 115);
        IncrQuantOfItemForSale("Vegetation", 0.18f * minsPassed, 320, 144);
        IncrQuantOfItemForSale("Oil", 0.4f * minsPassed, 120, 50);

        // Incr/Decr Sale Price
        FluctuateSalePrice("Water", minsPassed, 20, 20, 35, 4);
        FluctuateSalePrice("Slime", minsPassed, 15, 34, 66, 12);
        FluctuateSalePrice("Food", minsPassed, 15, 40, 70, 15);
        FluctuateSalePrice("Vegetation", minsPassed, 20, 47, 66, 6);
        FluctuateSalePrice("Oil", minsPassed, 10, 25, 50, 10);

        // Incr/Decr Quantity
        IncrQuantOfItemForBuy("Ice", 0.5f * minsPassed, 760, 340);
        IncrQuantOfItemForBuy("Methane", 0.6f * minsPassed, 550, 200);
        IncrQuantOfItemForBuy("Scrap Metal", 0.45f * minsPassed, 782, 400);
        IncrQuantOfItemForBuy("Technology", 0.05f * minsPassed, 33, 30);
        // Narcotics moves at 0.025 per minute, so an hour passes 1.5. Its third and fourth
        // numbers, 16 and 15, sit above the starting 12.
        IncrQuantOfItemForBuy("Narcotics", 0.025f * minsPassed, 16, 15);
        // Moon Rocks passes 250 and 0, the same 250 it starts with.
        IncrQuantOfItemForBuy("Moon Rocks", 3f * minsPassed, 250, 0);

        // Incr/Decr Buy Price
        FluctuateBuyPrice("Ice", minsPassed, 15, 27, 44, 9);
        FluctuateBuyPrice("Methane", minsPassed, 15, 45, 77, 14);
        FluctuateBuyPrice("Scrap Metal", minsPassed, 15, 48, 88, 18);
        FluctuateBuyPrice("Technology", minsPassed, 15, 320, 500, 80);
        FluctuateBuyPrice("Narcotics", minsPassed, 10, 500, 900, 150);
        FluctuateBuyPrice("Moon Rocks", minsPassed, 20, 3, 6, 1);
    }
}
