using System.Collections.Generic;
using UnityEngine;

public class Item
{

	/// <summary>
	/// Indexed by (int) Rarity, so the order must follow the Rarity enum and hold one entry per
	/// value.
	/// </summary>
	public static readonly List<Color> RarityColors = new List<Color> {
		new Color(0.502f, 0.502f, 0.502f), // grey ... common
		new Color(1f, 1f, 1f),             // white ... uncommon
		new Color(0f, 0.890f, 0.12f),      // green ... rare
		new Color(0f, 0.701f, 1f),         // blue ... epic
		new Color(1f, 0f, 0.890f)          // magenta ... legendary
	};

	/// <summary>
	/// Parallel to RarityColors: the same index must give the same colour in both lists.
	/// </summary>
	public static readonly List<string> RarityColorsHex = new List<string> {
		"#808080", // grey ... common
		"#FFFFFF", // white ... uncommon
		"#00E31E", // green ... rare
		"#00B3FF", // blue ... epic
		"#FF00E3"  // magenta ... legendary
	};

//---Instance fields:

	public Item (string iconRef, ItemType type, string name, string descr, Rarity rarity = Rarity.Common,
		int quant = 1, Range origPurchasePrice = null, List<string> originSolarSystems = null)
	{
		IconRef = iconRef;
		Name = name;
		// The description is wrapped in colour tags once here, so Description already holds rich
		// text.
		Description = descr.Color("#CCCCCC");
		Quantity = quant;
		Rarity = rarity;
		Type = type;
		// A null price range or origin list becomes an empty one, so callers never see null for
		// these.
		OriginalPurchasePrice = origPurchasePrice ?? new Range();
		OriginSolarSystems = originSolarSystems ?? new List<string>();
		// Only changes for bonus items:
		ShipEnchantThrustBonus = 0;
		ShipEnchantCargoBonus = 0;
	}

	public string IconRef {
		get;
		private set;
	}

	public string Name {
		get;
		private set;
	}

	public string Description {
		get;
		private set;
	}

	public int Quantity {
		get;
		set;
	}

	public Rarity Rarity {
		get;
		private set;
	}

	public ItemType Type {
		get;
		private set;
	}

	public Range OriginalPurchasePrice {
		get;
		private set;
	}

	public List<string> OriginSolarSystems {
		get;
		private set;
	}

	/**
     * Only has a value if type == ItemType.SHIP_ENCHANT. Otherwise 0.
     */
	public float ShipEnchantThrustBonus {
		get;
		private set;
	}

	/**
     * Only has a value if type == ItemType.SHIP_ENCHANT. Otherwise 0.
     */
	public int ShipEnchantCargoBonus {
		get;
		private set;
	}

//---Instance methods:

	/**
     * For use when displaying a name in a UI component. This converts the string to a string with rich-text color tags
	 * for the appropriate color for this item, based on its rarity. It also converts it to uppercase, as that is the
	 * style in use for item names within the game.
     */
	public string GetColoredName()
	{
		// Colour tags are added before ToUpper, so the hex digits and tag names are upper-cased as
		// well.
		return Name.Color(RarityColorsHex[(int) Rarity]).ToUpper();
	}

	/// <summary>
	/// Replaces both bonuses instead of adding to them.
	/// </summary>
	public void SetShipEnchant(float thrustBonus, int cargoBonus)
	{
		ShipEnchantThrustBonus = thrustBonus;
		ShipEnchantCargoBonus = cargoBonus;
	}
}
