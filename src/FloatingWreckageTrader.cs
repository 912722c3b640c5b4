/*
 * Sets up a salvage site whose stock is rolled at random when its initial list is built, with no
 * priced entries and no items to buy. Its flavor text depends on whether any stock remains. It
 * overrides neither InitialItemsForBuy nor UpdateStockOverTime, so both stay as TradingEntity
 * defines them.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloatingWreckageTrader : TradingEntity
{
    protected override List<VendorItem> InitialItemsForSale
    {
        get {
            // Each read of this getter makes new Item objects and calls RandomInt and ChanceOfZero
            // again, so two reads can give different quantities.
            List<VendorItem> items = new List<VendorItem>();
            // Every entry passes 0 as the second VendorItem argument. The first ChanceOfZero
            // argument climbs from 0.1 here to 0.925 for the scrolls as rarity rises.
            items.Add(new VendorItem(new Item("scrap_metal", ItemType.Commodity, "Scrap Metal", "It's a bit rusty", Rarity.Common, Utilities.ChanceOfZero(0.1f, Utilities.RandomInt(2,10))), 0));
            items.Add(new VendorItem(new Item("food", ItemType.Commodity, "Food", "Still good!", Rarity.Common, Utilities.ChanceOfZero(0.25f, Utilities.RandomInt(3,9))), 0));
            items.Add(new VendorItem(new Item("technology", ItemType.Commodity, "Technology", "Looks salvageable!", Rarity.Uncommon, Utilities.ChanceOfZero(0.5f, Utilities.RandomInt(1,5))), 0));
            items.Add(new VendorItem(new Item("narcotics", ItemType.Commodity, "Narcotics", "This might be valuable", Rarity.Rare, Utilities.ChanceOfZero(0.7f, Utilities.RandomInt(1,3))), 0));
            items.Add(new VendorItem(new Item(DesignConstants.MAGIC_SCROLL_CARGO.IconRef, DesignConstants.MAGIC_SCROLL_CARGO.Type, DesignConstants.MAGIC_SCROLL_CARGO.Name, DesignConstants.MAGIC_SCROLL_CARGO.Description, DesignConstants.MAGIC_SCROLL_CARGO.Rarity, Utilities.ChanceOfZero(0.925f, 1)), 0));
            items.Add(new VendorItem(new Item(DesignConstants.MAGIC_SCROLL_THRUST.IconRef, DesignConstants.MAGIC_SCROLL_THRUST.Type, DesignConstants.MAGIC_SCROLL_THRUST.Name, DesignConstants.MAGIC_SCROLL_THRUST.Description, DesignConstants.MAGIC_SCROLL_THRUST.Rarity, Utilities.ChanceOfZero(0.925f, 1)), 0));
            return items;
        }
    }

    public override void UpdateFlavorText() {
        // HasAnyItemsForSale picks the line at call time, so the text follows the stock as it
        // stands when this runs.
        string flavorText = (HasAnyItemsForSale() ? "Some of this might be useful." : "Nothing of value remains.");
        SetFlavorText(flavorText);
    }
}
