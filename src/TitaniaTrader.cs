/*
 * Minimal trader: buys nothing and sells only X-Bacteria, starting at 37 units priced 0. No sale
 * price fluctuation runs, so that price stays 0; stock refills at half a unit per minute toward a
 * cap between 25 and 49.
 */
using System.Collections.Generic;

public class TitaniaTrader : TradingEntity
{
    protected override List<VendorItem> InitialItemsForSale
    {
        get
        {
            List<VendorItem> result = new List<VendorItem>();
            result.Add(new VendorItem(new Item("bacteria", ItemType.Commodity, "X-Bacteria", "They glow very brightly", Rarity.Uncommon, 37),
                                      0));
            return result;
        }
    }

    protected override List<ItemToBuy> InitialItemsForBuy
    {
        get
        {
            // An empty template means ChangeQuantityOfItemForBuy can never add a buy entry.
            return new List<ItemToBuy>();
        }
    }

    public override void UpdateFlavorText()
    {
        SetFlavorText("It is eerily quiet.");
    }

    protected override void UpdateStockOverTime(int minsPassed)
    {
        // ----------------------------------------------------- //
        //                Update ITEMS FOR SALE                  //
        // ----------------------------------------------------- //
        IncrQuantOfItemForSale("X-Bacteria", 0.5f * minsPassed, 49, 25);
    }
}
