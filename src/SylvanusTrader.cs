/*
 * Another TradingEntity configuration: sells vegetation, food, slime, water, oil and a ship, and
 * buys sand, ice, methane, scrap metal, technology and moon rocks. Its restock calls pass a random
 * variation, so each update lowers the cap by a fresh random amount and stock levels differ from
 * one update to the next.
 */
using System.Collections.Generic;

public class SylvanusTrader : TradingEntity
{
    protected override List<VendorItem> InitialItemsForSale
    {
        get
        {
            List<VendorItem> result = new List<VendorItem>();
            // 337 vegetation at 45 each; the first price fluctuation clamps this into the 27 to 32
            // band set below.
            result.Add(new VendorItem(new Item("vegetation", ItemType.Commodity, "Vegetation", "Freshly harvested", Rarity.Common, 337),
                                      45));
            result.Add(new VendorItem(new Item("food", ItemType.Commodity, "Food", "Alien fruit", Rarity.Common, 239),
                                      54));
            result.Add(new VendorItem(new Item("slime", ItemType.Commodity, "Slime", "... Where did this come from?", Rarity.Common, 98),
                                      37));
            result.Add(new VendorItem(new Item("water", ItemType.Commodity, "Water", "Crystal clear", Rarity.Common, 203),
                                      22));
            result.Add(new VendorItem(new Item("oil", ItemType.Commodity, "Oil", "Primitive fuel source", Rarity.Common, 84),
                                      39));
            // No restock call names this ship item, so after it sells out only a positive
            // ChangeQuantityOfItemForSale call brings it back.
            result.Add(new VendorItem(ShipDataTable.Get("ship.crow").Item,
                                      12000));
            return result;
        }
    }

    protected override List<ItemToBuy> InitialItemsForBuy
    {
        get
        {
            List<ItemToBuy> result = new List<ItemToBuy>();
            result.Add(new ItemToBuy("sand", "Sand", Rarity.Common, 440, 38));
            result.Add(new ItemToBuy("ice", "Ice", Rarity.Common, 385, 35));
            result.Add(new ItemToBuy("methane", "Methane", Rarity.Common, 240, 58));
            result.Add(new ItemToBuy("scrap_metal", "Scrap Metal", Rarity.Common, 243, 61));
            result.Add(new ItemToBuy("technology", "Technology", Rarity.Uncommon, 24, 380));
            result.Add(new ItemToBuy("moon_rocks", "Moon Rocks", Rarity.Common, 596, 4));
            return result;
        }
    }

    public override void UpdateFlavorText()
    {
        SetFlavorText("\"Hello trader!\"");
    }

    protected override void UpdateStockOverTime(int minsPassed)
    {
        // ----------------------------------------------------- //
        //                Update ITEMS FOR SALE                  //
        // ----------------------------------------------------- //
        IncrQuantOfItemForSale("Vegetation", 1f * minsPassed, 362, 180);
        // Each cap is max minus a random 0 to variation-1: vegetation's lands between 183 and 362,
        // food's between 234 and 373.
        IncrQuantOfItemForSale("Food", 0.8f * minsPassed, 373, 140);
        IncrQuantOfItemForSale("Slime", 0.65f * minsPassed, 140, 73);
        IncrQuantOfItemForSale("Water", 0.75f * minsPassed, 220, 145);
        IncrQuantOfItemForSale("Oil", 0.5f * minsPassed, 128, 62);

        // After 20 or more minutes each sale price moves by -2 to 1 and is clamped to 27 to 32.
        FluctuateSalePrice("Vegetation", minsPassed, 20, 27, 32, 2);
        FluctuateSalePrice("Food", minsPassed, 20, 27, 32, 2);
        FluctuateSalePrice("Slime", minsPassed, 20, 27, 32, 2);
        FluctuateSalePrice("Water", minsPassed, 20, 27, 32, 2);
        FluctuateSalePrice("Oil", minsPassed, 20, 27, 32, 2);

        // ----------------------------------------------------- //
        //                  Update ITEMS FOR BUY                 //
        // ----------------------------------------------------- //
        IncrQuantOfItemForBuy("Sand", 1f * minsPassed, 480, 200);
        // Demand refills the same way; ice's cap falls between 221 and 420.
        IncrQuantOfItemForBuy("Ice", 0.77f * minsPassed, 420, 200);
        IncrQuantOfItemForBuy("Methane", 0.66f * minsPassed, 270, 222);
        IncrQuantOfItemForBuy("Scrap Metal", 0.55f * minsPassed, 280, 240);
        // At 0.12 per minute an update must cover at least 9 minutes to add one technology unit
        // (floor(1.08) = 1).
        IncrQuantOfItemForBuy("Technology", 0.12f * minsPassed, 28, 27);
        IncrQuantOfItemForBuy("Moon Rocks", 3f * minsPassed, 750, 300);

        // ----------------------------------------------------- //
        //                Update BUY PRICES OVER TIME            //
        // ----------------------------------------------------- //
        FluctuateBuyPrice("Sand", minsPassed, 20, 34, 47, 5);
        // Ice, methane, scrap metal and technology move after 10 minutes; none of these goods is
        // sold here, so each ceiling is maxPrice minus one, e.g. technology 280 to 529.
        FluctuateBuyPrice("Ice", minsPassed, 10, 29, 48, 7);
        FluctuateBuyPrice("Methane", minsPassed, 10, 48, 82, 16);
        FluctuateBuyPrice("Scrap Metal", minsPassed, 10, 50, 98, 15);
        FluctuateBuyPrice("Technology", minsPassed, 10, 280, 530, 100);
        FluctuateBuyPrice("Moon Rocks", minsPassed, 20, 3, 6, 1);
    }
}
