/*
 * Defines a salvage site that starts with a random handful of scrap metal and technology and
 * reports whether anything is left; it does not override UpdateStockOverTime.
 */
using System.Collections.Generic;

public class DecommissionedSatelliteTrader : TradingEntity
{

	public DecommissionedSatelliteTrader() : base() { }

	protected override List<VendorItem> InitialItemsForSale {
		get {
			// The random rolls run each time this getter is read, so every read can yield
			// different quantities.
			return new List<VendorItem> {
				new VendorItem(new Item("scrap_metal",
					ItemType.Commodity,
					"Scrap Metal",
					"It's a bit rusty",
					Rarity.Common,
					Utilities.RandomInt(2, 11)), 0),
				new VendorItem(new Item("technology",
					ItemType.Commodity,
					"Technology",
					"This might be valuable",
					Rarity.Uncommon,
					Utilities.ChanceOfZero(0.2f, Utilities.RandomInt(2, 5))), 0)
			};
		}
	}

	public override void UpdateFlavorText()
	{
		string flavorText = HasAnyItemsForSale() ? "It looks like some parts can still be salvaged." : "Nothing of value remains.";
		SetFlavorText(flavorText);
	}
}
