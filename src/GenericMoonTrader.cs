/*
 * Builds a moon stop whose stock is rolled at random each time the initial list is read: moon
 * rocks always, and salvage and special items only by chance. Only Moon Rocks is restocked over
 * time, so the other five entries get no restock from this class. The flavor text reports wreckage
 * while any of those five is above zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenericMoonTrader : TradingEntity
{
    protected override List<VendorItem> InitialItemsForSale
    {
        get
        {
            // The rolls happen inside the getter, so reading it again produces new quantities.
            List<VendorItem> items = new List<VendorItem>();
            // Every moon has moon rocks to sell
            items.Add(new VendorItem(new Item("moon_rocks", ItemType.Commodity, "Moon Rocks", "You might be able to sell these", Rarity.Common,
                Utilities.RandomInt(15,45)), 0));
            // Commodity wrecks
            items.Add(new VendorItem(new Item("scrap_metal", ItemType.Commodity, "Scrap Metal", "It's a bit rusty", Rarity.Common,
                Utilities.ChanceOfZero(0.76f, Utilities.RandomInt(1, 9))), 0));
            items.Add(new VendorItem(new Item("technology", ItemType.Commodity, "Technology", "Looks salvageable!", Rarity.Uncommon,
                Utilities.ChanceOfZero(0.84f, Utilities.RandomInt(1, 3))), 0));

            // Special items. Will only have some of this stock.
            items.Add(new VendorItem(new Item(DesignConstants.HARD_CURRENCY_ITEM.IconRef, DesignConstants.HARD_CURRENCY_ITEM.Type,
                DesignConstants.HARD_CURRENCY_ITEM.Name, DesignConstants.HARD_CURRENCY_ITEM.Description, DesignConstants.HARD_CURRENCY_ITEM.Rarity,
                Utilities.ChanceOfZero(0.88f, Utilities.RandomInt(4, 7))), 0));
            // The scrolls pass 0.965 to ChanceOfZero, against 0.925 at the floating wreckage, with
            // a fixed second argument of 1.
            items.Add(new VendorItem(new Item(DesignConstants.MAGIC_SCROLL_CARGO.IconRef, DesignConstants.MAGIC_SCROLL_CARGO.Type,
                DesignConstants.MAGIC_SCROLL_CARGO.Name, DesignConstants.MAGIC_SCROLL_CARGO.Description, DesignConstants.MAGIC_SCROLL_CARGO.Rarity,
                Utilities.ChanceOfZero(0.965f, 1)), 0));
            items.Add(new VendorItem(new Item(DesignConstants.MAGIC_SCROLL_THRUST.IconRef, DesignConstants.MAGIC_SCROLL_THRUST.Type,
                DesignConstants.MAGIC_SCROLL_THRUST.Name, DesignConstants.MAGIC_SCROLL_THRUST.Description, DesignConstants.MAGIC_SCROLL_THRUST.Rarity,
                Utilities.ChanceOfZero(0.965f, 1)), 0));

            return items;
        }
    }

    public override void UpdateFlavorText() {
        // Moon Rocks is left out of this check, so a moon holding only rocks shows the dust text.
        // Lookups go by display name, which is why the Name fields of the DesignConstants entries
        // are passed.
        bool explorationLoot = GetCurrentQuantityOfItemForSale("Scrap Metal") > 0
            || GetCurrentQuantityOfItemForSale("Technology") > 0
            || GetCurrentQuantityOfItemForSale(DesignConstants.HARD_CURRENCY_ITEM.Name) > 0
            || GetCurrentQuantityOfItemForSale(DesignConstants.MAGIC_SCROLL_CARGO.Name) > 0
            || GetCurrentQuantityOfItemForSale(DesignConstants.MAGIC_SCROLL_THRUST.Name) > 0;
        string flavorText = explorationLoot ? "There is some wreckage here that might be valuable." : "Nothing but rocks and dust here.";
        SetFlavorText(flavorText);
    }

    protected override void UpdateStockOverTime(int minsPassed)
    {
        // The 45 passed here equals the upper RandomInt argument of the starting roll. At 0.35 per
        // minute, 20 minutes passes 7.
        IncrQuantOfItemForSale("Moon Rocks", 0.35f * minsPassed, 45, 30);
    }
}
