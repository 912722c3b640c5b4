/*
 * A TradingEntity configuration selling sand, oil, scrap metal, weapons and narcotics and buying
 * water, ice, vegetation, food, slime and moon rocks. UpdateStockOverTime refills both lists
 * toward randomized caps and shifts prices, but leaves the water buy price unchanged while the
 * FTUE controller's state is TradeSell.
 */
using System.Collections.Generic;

public class TaranisTrader : TradingEntity
{
    protected override List<VendorItem> InitialItemsForSale
    {
        get
        {
            List<VendorItem> result = new List<VendorItem>();
            // 2000 sand at 26; the sand cap below has no variation, so stock refills to exactly
            // 2000.
            result.Add(new VendorItem(new Item("sand", ItemType.Commodity, "Sand", "Authentic desert sand", Rarity.Common, 2000),
                                      26));
            result.Add(new VendorItem(new Item("oil", ItemType.Commodity, "Oil", "Primitive fuel source", Rarity.Common, 424),
                                      31));
            result.Add(new VendorItem(new Item("scrap_metal", ItemType.Commodity, "Scrap Metal", "It's a bit rusty", Rarity.Common, 167),
                                      31));
            result.Add(new VendorItem(new Item("weapons", ItemType.Commodity, "Weapons", "\"Brand new\"", Rarity.Uncommon, 14),
                                      102));
            result.Add(new VendorItem(new Item("narcotics", ItemType.Commodity, "Narcotics", "Made in a desert hut", Rarity.Rare, 9),
                                      384));
            return result;
        }
    }

    protected override List<ItemToBuy> InitialItemsForBuy
    {
        get
        {
            List<ItemToBuy> result = new List<ItemToBuy>();
            result.Add(new ItemToBuy("water", "Water", Rarity.Common, 754, 32));
            result.Add(new ItemToBuy("ice", "Ice", Rarity.Common, 502, 37));
            result.Add(new ItemToBuy("vegetation", "Vegetation", Rarity.Common, 295, 67));
            result.Add(new ItemToBuy("food", "Food", Rarity.Common, 174, 74));
            result.Add(new ItemToBuy("slime", "Slime", Rarity.Common, 75, 62));
            result.Add(new ItemToBuy("moon_rocks", "Moon Rocks", Rarity.Common, 667, 5));
            return result;
        }
    }

    public override void UpdateFlavorText()
    {
        SetFlavorText("\"Welcome to our planet...\"");
    }

    protected override void UpdateStockOverTime(int minsPassed)
    {
        // ----------------------------------------------------- //
        //                Update ITEMS FOR SALE                  //
        // ----------------------------------------------------- //
        IncrQuantOfItemForSale("Sand", 5f * minsPassed, 2000);
        // Oil's cap is 500 minus 0 to 469, so between 31 and 500; when stock already exceeds the
        // roll nothing is added, and nothing is removed.
        IncrQuantOfItemForSale("Oil", 1f * minsPassed, 500, 470);
        IncrQuantOfItemForSale("Scrap Metal", 0.6f * minsPassed, 197, 160);
        IncrQuantOfItemForSale("Weapons", 0.09f * minsPassed, 16, 15);
        // At 0.02 per minute a single update needs 50 minutes to add one narcotics unit; the cap
        // falls between 2 and 10.
        IncrQuantOfItemForSale("Narcotics", 0.02f * minsPassed, 10, 9);

        // Fluctuate prices
        FluctuateSalePrice("Sand", minsPassed, 20, 23, 36, 2);
        // Oil and scrap metal prices move after 10 minutes, by -6 to 5.
        FluctuateSalePrice("Oil", minsPassed, 10, 25, 50, 6);
        FluctuateSalePrice("Scrap Metal", minsPassed, 10, 25, 60, 6);
        FluctuateSalePrice("Weapons", minsPassed, 20, 50, 160, 40);
        FluctuateSalePrice("Narcotics", minsPassed, 20, 300, 700, 150);

        // ----------------------------------------------------- //
        //                  Update ITEMS FOR BUY                 //
        // ----------------------------------------------------- //
        IncrQuantOfItemForBuy("Water", 2f * minsPassed, 1000, 390);
        // Ice's demand cap lands between 376 and 750 and refills one unit per minute; water's
        // above lands between 611 and 1000.
        IncrQuantOfItemForBuy("Ice", 1f * minsPassed, 750, 375);
        IncrQuantOfItemForBuy("Vegetation", 0.6f * minsPassed, 330, 280);
        IncrQuantOfItemForBuy("Food", 0.77f * minsPassed, 190, 100);
        IncrQuantOfItemForBuy("Slime", 0.5f * minsPassed, 100, 50);
        IncrQuantOfItemForBuy("Moon Rocks", 3f * minsPassed, 800, 300);

        // Fluctuate buy prices
        FluctuateBuyPrice("Ice", minsPassed, 10, 29, 51, 12);
        // No good bought here is also sold here, so each buy ceiling is one below maxPrice:
        // vegetation 55 to 92.
        FluctuateBuyPrice("Vegetation", minsPassed, 10, 55, 93, 20);
        FluctuateBuyPrice("Food", minsPassed, 20, 56, 97, 15);
        FluctuateBuyPrice("Slime", minsPassed, 10, 34, 100, 40);
        FluctuateBuyPrice("Moon Rocks", minsPassed, 20, 4, 7, 1);

        // While the FTUE state is TradeSell the water price is not randomized, so it keeps
        // whatever price it has (32 in the start list).
        if (GameController.Instance.FTUEController.GameState != FTUEState.TradeSell)
        {
            FluctuateBuyPrice("Water", minsPassed, 10, 28, 45, 5);
        }
    }
}
