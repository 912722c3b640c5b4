/*
 * Defines a trading post that sells ice, technology, a ship, a scroll cargo item and hard
 * currency, and buys supplies, weapons and narcotics. TradingEntity reads the two lists and calls
 * UpdateStockOverTime with the elapsed minutes, which refills quantities and then moves prices.
 * UpdateFlavorText picks a greeting from the current stock. Both the sale list and the flavor
 * check fetch the ship from ShipDataTable under "ship.ufo", so that key must exist there.
 */
using System;
using System.Collections.Generic;

public class DelphinTrader : TradingEntity
{

	public DelphinTrader() : base() { }

	protected override List<VendorItem> InitialItemsForSale {
		get {
			// The ship entry is taken from ShipDataTable rather than built here, so its name,
			// rarity and quantity come from that table's Item.
			return new List<VendorItem> {
				new VendorItem(new Item("ice",
					ItemType.Commodity,
					"Ice",
					"It's very cold",
					Rarity.Common,
					600), 26),
				new VendorItem(new Item("technology",
					ItemType.Commodity,
					"Technology",
					"Old, dented equipment",
					Rarity.Uncommon,
					4), 225),
				new VendorItem(ShipDataTable.Get("ship.ufo").Item, 2400),
				new VendorItem(new Item(DesignConstants.MAGIC_SCROLL_CARGO.IconRef,
					DesignConstants.MAGIC_SCROLL_CARGO.Type,
					DesignConstants.MAGIC_SCROLL_CARGO.Name,
					DesignConstants.MAGIC_SCROLL_CARGO.Description,
					DesignConstants.MAGIC_SCROLL_CARGO.Rarity,
					1), 6000),
				new VendorItem(new Item(DesignConstants.HARD_CURRENCY_ITEM.IconRef,
					DesignConstants.HARD_CURRENCY_ITEM.Type,
					DesignConstants.HARD_CURRENCY_ITEM.Name,
					DesignConstants.HARD_CURRENCY_ITEM.Description,
					DesignConstants.HARD_CURRENCY_ITEM.Rarity,
					25), 60)
			};
		}
	}

	protected override List<ItemToBuy> InitialItemsForBuy {
		get {
			return new List<ItemToBuy> {
				new ItemToBuy("vegetation", "Vegetation", Rarity.Common, 795, 58),
				new ItemToBuy("food", "Food", Rarity.Common, 662, 84),
				new ItemToBuy("oil", "Oil", Rarity.Common, 512, 52),
				new ItemToBuy("scrap_metal", "Scrap Metal", Rarity.Common, 563, 54),
				new ItemToBuy("weapons", "Weapons", Rarity.Uncommon, 11, 241),
				new ItemToBuy("narcotics", "Narcotics", Rarity.Rare, 13, 745)
			};
		}
	}

	public override void UpdateFlavorText()
	{
		// Only these four buy items count toward the need message, each only when it is above 20.
		// Weapons and narcotics never trigger it.
		bool hasBuyItems = GetCurrentQuantityOfItemForBuy("Food") > 20 ||
			GetCurrentQuantityOfItemForBuy("Vegetation") > 20 ||
			GetCurrentQuantityOfItemForBuy("Oil") > 20 ||
			GetCurrentQuantityOfItemForBuy("Scrap Metal") > 20;

		// Ice is left out of this check, so a post holding only ice falls through to the last
		// message.
		bool hasSellItems = GetCurrentQuantityOfItemForSale("Technology") > 0 ||
			GetCurrentQuantityOfItemForSale(ShipDataTable.Get("ship.ufo").Item.Name) > 0 ||
			GetCurrentQuantityOfItemForSale(DesignConstants.MAGIC_SCROLL_CARGO.Name) > 0 ||
			GetCurrentQuantityOfItemForSale(DesignConstants.HARD_CURRENCY_ITEM.Name) > 0;
		
		// The need message wins over the sell message. With Food at 25 and Technology at 3,
		// hasBuyItems is true and the first text is shown.
		if (hasBuyItems) {
			SetFlavorText("\"We are in need of many supplies!\"");
		} else if (hasSellItems) {
			SetFlavorText("\"We have a few items that you might be interested in\"");
		} else {
			SetFlavorText("\"Unfortunately we don't have much to sell you.\"");
		}
	}

	/// <summary>
	/// On each side, quantities are topped up before prices fluctuate. Ice grows fastest at 3 per
	/// minute, for example 30 after 10 minutes.
	/// </summary>
	protected override void UpdateStockOverTime(int minsPassed)
	{
		IncrQuantOfItemForSale("Ice", 3f * minsPassed, 750, 500);
		IncrQuantOfItemForSale("Technology", 0.08f * minsPassed, 6, 4);
		IncrQuantOfItemForSale(DesignConstants.HARD_CURRENCY_ITEM.Name, 0.002f * minsPassed, 25, 18);

		FluctuateSalePrice("Ice", minsPassed, 20, 20, 30, 3);
		FluctuateSalePrice("Technology", minsPassed, 10, 200, 370, 50);

		IncrQuantOfItemForBuy("Vegetation", 0.5f * minsPassed, 1000, 900);
		IncrQuantOfItemForBuy("Food", 0.8f * minsPassed, 1000, 900);
		IncrQuantOfItemForBuy("Oil", 1f * minsPassed, 750, 730);
		IncrQuantOfItemForBuy("Scrap Metal", 0.6f * minsPassed, 750, 730);
		IncrQuantOfItemForBuy("Weapons", 0.05f * minsPassed, 16, 12);
		IncrQuantOfItemForBuy("Narcotics", 0.15f * minsPassed, 16, 15);

		FluctuateBuyPrice("Vegetation", minsPassed, 10, 40, 86, 9);
		FluctuateBuyPrice("Food", minsPassed, 10, 64, 97, 12);
		FluctuateBuyPrice("Oil", minsPassed, 10, 40, 75, 7);
		FluctuateBuyPrice("Scrap Metal", minsPassed, 20, 40, 88, 8);
		FluctuateBuyPrice("Weapons", minsPassed, 10, 162, 325, 80);
		FluctuateBuyPrice("Narcotics", minsPassed, 10, 500, 900, 250);
	}
}
