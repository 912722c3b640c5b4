/*
 * Defines a trader with fixed starting stock that sells raw goods and a glowing bacteria and buys
 * higher-priced goods, with no Moon Rocks on either side. Its flavor text depends on
 * HasAnyItemsForSale. UpdateStockOverTime shifts each listed item's quantity and price by display
 * name according to the minutes passed.
 */
using System.Collections.Generic;
using UnityEngine;

public class NyxTrader : TradingEntity
{
    protected override List<VendorItem> InitialItemsForSale
    {
        get {
            List<VendorItem> items = new List<VendorItem>();
            items.Add(new VendorItem(new Item("ice", ItemType.Commodity, "Ice", "It's very cold", Rarity.Common, 460), 23));
            items.Add(new VendorItem(new Item("methane", ItemType.Commodity, "Methane", "Can be burned for heat or energy", Rarity.Common, 153), 35));
            items.Add(new VendorItem(new Item("sand", ItemType.Commodity, "Sand", "Ominous looking dirt", Rarity.Common, 234), 25));
            items.Add(new VendorItem(new Item("scrap_metal", ItemType.Commodity, "Scrap Metal", "Probably cursed", Rarity.Common, 97), 35));
            // The id is "bacteria" but the display name is "X-Bacteria", and UpdateStockOverTime
            // uses the display name.
            items.Add(new VendorItem(new Item("bacteria", ItemType.Commodity, "X-Bacteria", "They glow very brightly", Rarity.Uncommon, 23), 15));
            return items;
        }
    }

    protected override List<ItemToBuy> InitialItemsForBuy
    {
        get {
            // Each entry's last number falls inside its FluctuateBuyPrice band; for example,
            // Weapons' 242 lies between 160 and 325.
            List<ItemToBuy> items = new List<ItemToBuy>();
            items.Add(new ItemToBuy("water", "Water", Rarity.Common, 270, 40));
            items.Add(new ItemToBuy("vegetation", "Vegetation", Rarity.Common, 246, 62));
            items.Add(new ItemToBuy("slime", "Slime", Rarity.Common, 166, 57));
            items.Add(new ItemToBuy("weapons", "Weapons", Rarity.Uncommon, 67, 242));
            items.Add(new ItemToBuy("technology", "Technology", Rarity.Uncommon, 12, 350));
            items.Add(new ItemToBuy("narcotics", "Narcotics", Rarity.Rare, 32, 677));
            return items;
        }
    }

    public override void UpdateFlavorText() {
        // HasAnyItemsForSale chooses the line, so the eyeball text follows whatever that check
        // reports at call time.
        string flavorText = (HasAnyItemsForSale() ? "A horrifying eyeball wants to trade." : "The eyeball stares at you.");
        SetFlavorText(flavorText);
    }

    protected override void UpdateStockOverTime(int minsPassed)
    {
        // Incr/Decr Quantity
        IncrQuantOfItemForSale("Ice", 2f * minsPassed, 580, 160);
        // Ice, above, gets 2 per minute, which is 20 over 10 minutes. Methane gets 12.5 over the
        // same span.
        IncrQuantOfItemForSale("Methane", 1.25f * minsPassed, 190, 50);
        IncrQuantOfItemForSale("Sand", 0.75f * minsPassed, 265, 72);
        IncrQuantOfItemForSale("Scrap Metal", 0.4f * minsPassed, 200, 140);
        IncrQuantOfItemForSale("X-Bacteria", 0.35f * minsPassed, 30, 12);

        // Incr/Decr Sale Price
        FluctuateSalePrice("Ice", minsPassed, 20, 20, 30, 3);
        FluctuateSalePrice("Methane", minsPassed, 10, 25, 50, 9);
        FluctuateSalePrice("Sand", minsPassed, 10, 23, 34, 5);
        FluctuateSalePrice("Scrap Metal", minsPassed, 12, 25, 60, 16);
        FluctuateSalePrice("X-Bacteria", minsPassed, 12, 13, 21, 5);

        // Incr/Decr Quantity
        IncrQuantOfItemForBuy("Water", 0.7f * minsPassed, 320, 80);
        IncrQuantOfItemForBuy("Vegetation", 0.65f * minsPassed, 280, 90);
        IncrQuantOfItemForBuy("Slime", 0.5f * minsPassed, 222, 150);
        // Weapons passes 100 and 95, close together, with a 0.3 rate, so 10 minutes gives 3.
        IncrQuantOfItemForBuy("Weapons", 0.3f * minsPassed, 100, 95);
        IncrQuantOfItemForBuy("Technology", 0.08f * minsPassed, 15, 6);
        // Narcotics' third and fourth numbers, 50 and 49, sit above the starting 32. Its 0.03 rate
        // yields 1.8 over an hour.
        IncrQuantOfItemForBuy("Narcotics", 0.03f * minsPassed, 50, 49);

        // Incr/Decr Buy Price
        FluctuateBuyPrice("Water", minsPassed, 15, 28, 45, 9);
        FluctuateBuyPrice("Vegetation", minsPassed, 15, 40, 86, 20);
        FluctuateBuyPrice("Slime", minsPassed, 10, 34, 100, 42);
        FluctuateBuyPrice("Weapons", minsPassed, 10, 160, 325, 75);
        FluctuateBuyPrice("Technology", minsPassed, 15, 250, 500, 110);
        // Narcotics shares its 500 to 900 band and its last argument of 250 with GaleaneTrader and
        // KerberosTrader.
        FluctuateBuyPrice("Narcotics", minsPassed, 10, 500, 900, 250);
    }
}
