/*
 * Defines one trader's starting stock, flavor text and restock rules on top of TradingEntity. It
 * sells methane, technology, a ship, hard currency and two scroll items, and buys six raw goods;
 * the base class also uses these lists as templates to refill entries that sold out.
 * UpdateStockOverTime receives the elapsed minutes and nudges prices and quantities toward fixed
 * bounds.
 */
using System;
using System.Collections.Generic;

public class ProximusTrader : TradingEntity
{
    protected override List<VendorItem> InitialItemsForSale
    {
        get
        {
            List<VendorItem> result = new List<VendorItem>();
            // The Item's last argument is its stock and the VendorItem's second is the price: 800
            // methane at 49 each.
            result.Add(new VendorItem(new Item("methane", ItemType.Commodity, "Methane", "Can be burned for heat or energy", Rarity.Common, 800),
                                      49));
            result.Add(new VendorItem(new Item("technology", ItemType.Commodity, "Technology", "Precision manufactured", Rarity.Uncommon, 15),
                                      335));
            result.Add(new VendorItem(ShipDataTable.Get("ship.falcon").Item,
                                      70000));
            // Copies the hard currency constant's fields but sets its own stock of 100, sold at
            // 250 each.
            result.Add(new VendorItem(new Item(DesignConstants.HARD_CURRENCY_ITEM.IconRef, DesignConstants.HARD_CURRENCY_ITEM.Type, DesignConstants.HARD_CURRENCY_ITEM.Name, DesignConstants.HARD_CURRENCY_ITEM.Description, DesignConstants.HARD_CURRENCY_ITEM.Rarity, 100),
                                      250));
            result.Add(new VendorItem(new Item(DesignConstants.MAGIC_SCROLL_CARGO.IconRef, DesignConstants.MAGIC_SCROLL_CARGO.Type, DesignConstants.MAGIC_SCROLL_CARGO.Name, DesignConstants.MAGIC_SCROLL_CARGO.Description, DesignConstants.MAGIC_SCROLL_CARGO.Rarity, 20),
                                      20000));
            result.Add(new VendorItem(new Item(DesignConstants.MAGIC_SCROLL_THRUST.IconRef, DesignConstants.MAGIC_SCROLL_THRUST.Type, DesignConstants.MAGIC_SCROLL_THRUST.Name, DesignConstants.MAGIC_SCROLL_THRUST.Description, DesignConstants.MAGIC_SCROLL_THRUST.Rarity, 20),
                                      20000));
            return result;
        }
    }

    protected override List<ItemToBuy> InitialItemsForBuy
    {
        get
        {
            List<ItemToBuy> result = new List<ItemToBuy>();
            // ItemToBuy takes icon, name, rarity, quantity, then price: demand for 1000 sand at
            // 32.
            result.Add(new ItemToBuy("sand", "Sand", Rarity.Common, 1000, 32));
            result.Add(new ItemToBuy("water", "Water", Rarity.Common, 1000, 32));
            result.Add(new ItemToBuy("ice", "Ice", Rarity.Common, 1000, 32));
            result.Add(new ItemToBuy("bacteria", "X-Bacteria", Rarity.Common, 80, 20));
            result.Add(new ItemToBuy("slime", "Slime", Rarity.Common, 200, 60));
            result.Add(new ItemToBuy("moon_rocks", "Moon Rocks", Rarity.Common, 2000, 3));
            return result;
        }
    }

    public override void UpdateFlavorText()
    {
        // Reads current stock, so it must run after LoadState, as TradingEntity.Start does.
        bool hasTechToSell = base.GetCurrentQuantityOfItemForSale("Technology") > 0;
        string flavorText = hasTechToSell ?
            "\"Greetings. We have advanced technology to sell.\"" :
            "\"Greetings. We are currently building more technology to sell.\"";

        SetFlavorText(flavorText);
    }

    protected override void UpdateStockOverTime(int minsPassed)
    {
        // ----------------------------------------------------- //
        //                Update ITEMS FOR SALE                  //
        // ----------------------------------------------------- //
        FluctuateSalePrice("Methane", minsPassed, 20, 45, 55, 3);
        // Prices move only when at least 20 minutes passed in this update: methane by -3 to 2
        // within 45 to 55, technology by -10 to 9 within 330 to 360.
        FluctuateSalePrice("Technology", minsPassed, 20, 330, 360, 10);

        // Adds floor(1.2 × minutes), never past 800 in total: 10 minutes adds 12, but with 795 in
        // stock only 5.
        IncrQuantOfItemForSale("Methane", 1.2f * minsPassed, 800);
        IncrQuantOfItemForSale("Technology", 0.3f * minsPassed, 15);
        // At 0.05 per minute one unit needs 20 minutes in a single update; shorter updates add
        // nothing, and ApplyTimeUpdates does not carry the leftover time forward.
        IncrQuantOfItemForSale(DesignConstants.HARD_CURRENCY_ITEM.Name, 0.05f * minsPassed, 100);
        IncrQuantOfItemForSale(DesignConstants.MAGIC_SCROLL_CARGO.Name, 0.05f * minsPassed, 20);
        IncrQuantOfItemForSale(DesignConstants.MAGIC_SCROLL_THRUST.Name, 0.05f * minsPassed, 20);

        // ----------------------------------------------------- //
        //                  Update ITEMS FOR BUY                 //
        // ----------------------------------------------------- //
        IncrQuantOfItemForBuy("Sand", 2f * minsPassed, 1000);
        IncrQuantOfItemForBuy("Water", 2f * minsPassed, 1000);
        IncrQuantOfItemForBuy("Ice", 2f * minsPassed, 1000);
        IncrQuantOfItemForBuy("X-Bacteria", 1f * minsPassed, 80);
        IncrQuantOfItemForBuy("Slime", 0.5f * minsPassed, 200);
        IncrQuantOfItemForBuy("Moon Rocks", 4f * minsPassed, 2000);

        // Buy price fluctuation
        FluctuateBuyPrice("Sand", minsPassed, 20, 29, 37, 3);
        // None of these goods is in this trader's sale list, so each ceiling drops to one below
        // maxPrice: sand, water and ice end between 29 and 36.
        FluctuateBuyPrice("Water", minsPassed, 20, 29, 37, 3);
        FluctuateBuyPrice("Ice", minsPassed, 20, 29, 37, 3);
        FluctuateBuyPrice("X-Bacteria", minsPassed, 20, 19, 21, 1);
        FluctuateBuyPrice("Slime", minsPassed, 15, 40, 80, 20);
        FluctuateBuyPrice("Moon Rocks", minsPassed, 20, 3, 5, 1);
    }
}
