/*
 * Defines a trading post that sells slime, technology, weapons, vegetation, narcotics and hard
 * currency, and buys food, fuels, scrap metal, X-Bacteria and moon rocks. TradingEntity reads the
 * initial lists and, as time passes, calls UpdateStockOverTime. That method grows each quantity at
 * a rate proportional to minsPassed and then fluctuates each price. The names passed there must
 * match the display names in the lists, for example "X-Bacteria" rather than "bacteria".
 */
using System.Collections.Generic;

public class EosTrader : TradingEntity
{

	public EosTrader() : base() { }

	protected override List<VendorItem> InitialItemsForSale {
		get {
			// Each read builds fresh Item objects; the sixth argument is the starting quantity,
			// for example 172 slime and 8 narcotics.
			return new List<VendorItem> {
				new VendorItem(new Item("slime",
					ItemType.Commodity,
					"Slime",
					"It's very viscous...",
					Rarity.Common,
					172), 38),
				new VendorItem(new Item("technology",
					ItemType.Commodity,
					"Technology",
					"Enchanted ship parts",
					Rarity.Uncommon,
					6), 233),
				new VendorItem(new Item("weapons",
					ItemType.Commodity,
					"Weapons",
					"\"+10 Damage\"",
					Rarity.Uncommon,
					19), 100),
				new VendorItem(new Item("vegetation",
					ItemType.Commodity,
					"Vegetation",
					"Twisted driftwood",
					Rarity.Common,
					268), 41),
				new VendorItem(new Item("narcotics",
					ItemType.Commodity,
					"Narcotics",
					"Cauldron brewed",
					Rarity.Rare,
					8), 400),
				new VendorItem(new Item(DesignConstants.HARD_CURRENCY_ITEM.IconRef,
					DesignConstants.HARD_CURRENCY_ITEM.Type,
					DesignConstants.HARD_CURRENCY_ITEM.Name,
					DesignConstants.HARD_CURRENCY_ITEM.Description,
					DesignConstants.HARD_CURRENCY_ITEM.Rarity,
					25), 80)
			};
		}
	}

	protected override List<ItemToBuy> InitialItemsForBuy {
		get {
			return new List<ItemToBuy> {
				new ItemToBuy("food", "Food", Rarity.Common, 485, 72),
				new ItemToBuy("oil", "Oil", Rarity.Common, 184, 54),
				new ItemToBuy("methane", "Methane", Rarity.Common, 255, 77),
				new ItemToBuy("scrap_metal", "Scrap Metal", Rarity.Common, 400, 52),
				new ItemToBuy("bacteria", "X-Bacteria", Rarity.Uncommon, 43, 25),
				new ItemToBuy("moon_rocks", "Moon Rocks", Rarity.Common, 640, 4)
			};
		}
	}

	/// <summary>
	/// The greeting is fixed and does not depend on stock.
	/// </summary>
	public override void UpdateFlavorText()
	{
		SetFlavorText("\"Welcome adventurer. I can enchant your ship in exchange for magic scrolls.\"");
	}

	/// <summary>
	/// Per-minute rates range from 0.001 for hard currency to 3 for moon rocks. After 20 minutes
	/// moon rocks get 3 × 20 = 60, while narcotics get 0.05 × 20 = 1.
	/// </summary>
	protected override void UpdateStockOverTime(int minsPassed)
	{
		IncrQuantOfItemForSale("Slime", 0.5f * minsPassed, 270, 180);
		IncrQuantOfItemForSale("Technology", 0.08f * minsPassed, 11, 5);
		IncrQuantOfItemForSale("Weapons", 0.2f * minsPassed, 26, 13);
		IncrQuantOfItemForSale("Vegetation", 0.7f * minsPassed, 333, 141);
		IncrQuantOfItemForSale("Narcotics", 0.05f * minsPassed, 8, 7);
		IncrQuantOfItemForSale(DesignConstants.HARD_CURRENCY_ITEM.Name, 0.001f * minsPassed, 25, 18);

		// Sale prices are fluctuated after sale quantities are raised, and buy prices after buy
		// quantities, so both sides follow the same order.
		FluctuateSalePrice("Slime", minsPassed, 20, 34, 50, 6);
		FluctuateSalePrice("Technology", minsPassed, 15, 250, 450, 75);
		FluctuateSalePrice("Weapons", minsPassed, 10, 50, 160, 50);
		FluctuateSalePrice("Vegetation", minsPassed, 20, 37, 56, 5);
		FluctuateSalePrice("Narcotics", minsPassed, 10, 300, 700, 150);

		IncrQuantOfItemForBuy("Food", 0.7f * minsPassed, 505, 350);
		IncrQuantOfItemForBuy("Oil", 0.65f * minsPassed, 205, 70);
		IncrQuantOfItemForBuy("Methane", 0.6f * minsPassed, 395, 280);
		IncrQuantOfItemForBuy("Scrap Metal", 0.4f * minsPassed, 400, 320);
		IncrQuantOfItemForBuy("X-Bacteria", 0.1f * minsPassed, 78, 60);
		IncrQuantOfItemForBuy("Moon Rocks", 3f * minsPassed, 640, 0);

		FluctuateBuyPrice("Food", minsPassed, 13, 64, 97, 13);
		FluctuateBuyPrice("Oil", minsPassed, 15, 35, 77, 18);
		FluctuateBuyPrice("Methane", minsPassed, 15, 40, 79, 14);
		FluctuateBuyPrice("Scrap Metal", minsPassed, 15, 40, 88, 17);
		FluctuateBuyPrice("X-Bacteria", minsPassed, 20, 18, 31, 4);
		FluctuateBuyPrice("Moon Rocks", minsPassed, 20, 3, 6, 3);
	}
}
