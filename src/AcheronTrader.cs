/*
 * Defines a trading post's stock: the items it starts out selling, the items it wants to buy, a
 * fixed greeting, and a routine that moves each item's price and quantity according to the elapsed
 * minutes. TradingEntity reads the two initial lists and calls UpdateStockOverTime. Each call in
 * that routine finds its item by the display name given in the lists, such as "Sand", not by the
 * lowercase icon reference such as "sand". Renaming an item therefore means editing it in both
 * places.
 */
using System.Collections.Generic;

public class AcheronTrader : TradingEntity
{

	public AcheronTrader() : base() { }

	protected override List<VendorItem> InitialItemsForSale {
		get {
			// The getter builds a new list and new Item objects on every read, so separate reads
			// never share instances. The sixth Item argument is the starting quantity, for example
			// 125 sand or 5 technology.
			return new List<VendorItem> {
				new VendorItem(new Item("sand",
					ItemType.Commodity,
					"Sand",
					"It's more like ash",
					Rarity.Common,
					125), 25),
				new VendorItem(new Item("methane",
					ItemType.Commodity,
					"Methane",
					"Can be burned for heat or energy",
					Rarity.Common,
					154), 34),
				new VendorItem(new Item("oil",
					ItemType.Commodity,
					"Oil",
					"Primitive fuel source",
					Rarity.Common,
					194), 38),
				new VendorItem(new Item("technology",
					ItemType.Commodity,
					"Technology",
					"Old research equipment",
					Rarity.Uncommon,
					5), 290),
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
			// Unlike sale entries, each buy entry is a plain ItemToBuy made from a reference, a
			// display name, a rarity and two numbers, with no description.
			return new List<ItemToBuy> {
				new ItemToBuy("water", "Water", Rarity.Common, 800, 32),
				new ItemToBuy("ice", "Ice", Rarity.Common, 685, 38),
				new ItemToBuy("food", "Food", Rarity.Common, 435, 75),
				new ItemToBuy("vegetation", "Vegetation", Rarity.Common, 408, 55),
				new ItemToBuy("scrap_metal", "Scrap Metal", Rarity.Common, 320, 81),
				new ItemToBuy("bacteria", "X-Bacteria", Rarity.Uncommon, 50, 24)
			};
		}
	}

	public override void UpdateFlavorText()
	{
		SetFlavorText("\"Hello trader! We are here on a research mission.\"");
	}

	protected override void UpdateStockOverTime(int minsPassed)
	{
		FluctuateSalePrice("Sand", minsPassed, 20, 23, 34, 4);
		FluctuateSalePrice("Methane", minsPassed, 10, 25, 50, 10);
		FluctuateSalePrice("Oil", minsPassed, 10, 25, 50, 10);
		FluctuateSalePrice("Technology", minsPassed, 10, 250, 500, 90);

		// Each rate is multiplied by minsPassed, so growth is linear in elapsed time. After 60
		// minutes sand gets 0.7 × 60 = 42, while hard currency below gets only 0.001 × 60 = 0.06,
		// passed as a float.
		IncrQuantOfItemForSale("Sand", 0.7f * minsPassed, 175, 67);
		IncrQuantOfItemForSale("Methane", 1.2f * minsPassed, 190, 50);
		IncrQuantOfItemForSale("Oil", 0.4f * minsPassed, 230, 105);
		IncrQuantOfItemForSale("Technology", 0.08f * minsPassed, 7, 5);
		IncrQuantOfItemForSale(DesignConstants.HARD_CURRENCY_ITEM.Name, 0.001f * minsPassed, 25, 18);

		IncrQuantOfItemForBuy("Water", 1f * minsPassed, 1050, 480);
		IncrQuantOfItemForBuy("Ice", 0.6f * minsPassed, 820, 325);
		IncrQuantOfItemForBuy("Food", 0.5f * minsPassed, 660, 365);
		IncrQuantOfItemForBuy("Vegetation", 0.4f * minsPassed, 542, 369);
		IncrQuantOfItemForBuy("Scrap Metal", 0.45f * minsPassed, 410, 280);
		IncrQuantOfItemForBuy("X-Bacteria", 0.1f * minsPassed, 50, 27);

		FluctuateBuyPrice("Water", minsPassed, 15, 28, 45, 6);
		FluctuateBuyPrice("Ice", minsPassed, 15, 26, 48, 6);
		FluctuateBuyPrice("Food", minsPassed, 10, 64, 97, 15);
		FluctuateBuyPrice("Vegetation", minsPassed, 15, 40, 86, 10);
		FluctuateBuyPrice("Scrap Metal", minsPassed, 15, 48, 88, 9);
		FluctuateBuyPrice("X-Bacteria", minsPassed, 15, 18, 31, 5);
	}
}
