/*
 * Holds a ship's fixed base stats and its Item, and combines them with any enchantment bonuses
 * found on the matching item in the player's inventory. The match compares each inventory item's
 * IconRef with this ship's Reference, so a ship the player doesn't hold gets no bonus. The
 * formatting methods pick a rarity tier from DesignConstants thresholds to color each base stat.
 * Thrust and cargo also get a purple bonus appended when one exists.
 */
using UnityEngine;

public class ShipData
{

	public enum ClassType
	{
		/// <summary>
		/// Declared in the order C, B, A, S, so their underlying values are 0 to 3 in that order.
		/// </summary>
		C, B, A, S
	}

	public ShipData(
		string reference,
		ClassType classType,
		float baseThrustMultiplier,
		float baseBrakeDragMultiplier,
		int baseCargoCapacity,
		bool rotateIconOnMap,
		Item item)
	{
		Reference = reference;
		Class = classType;
		BaseThrustMultiplier = baseThrustMultiplier;
		BaseBrakeDragMultiplier = baseBrakeDragMultiplier;
		BaseCargoCapacity = baseCargoCapacity;
		RotateIconOnMap = rotateIconOnMap;
		Item = item;
	}

//---Convenience methods:

	public string Name {
		get { return Item.Name; }
	}

	public Rarity Rarity {
		get { return Item.Rarity; }
	}

	public float GetPlayerThrustMultiplier()
	{
		return BaseThrustMultiplier + GetPlayerThrustBonus();
	}

	public float GetPlayerBrakeDragMultiplier()
	{
		// Brake drag has no enchantment bonus, so this returns the base value unchanged.
		return BaseBrakeDragMultiplier;
	}

	public int GetPlayerCargoCapacity()
	{
		return BaseCargoCapacity + GetPlayerCargoBonus();
	}

//---Instance fields:

	public string Reference {
		get;
		private set;
	}

	public ClassType Class {
		get;
		private set;
	}

	public float BaseThrustMultiplier {
		get;
		private set;
	}

	public float BaseBrakeDragMultiplier {
		get;
		private set;
	}

	public int BaseCargoCapacity {
		get;
		private set;
	}

	public Item Item {
		get;
		private set;
	}

	public bool RotateIconOnMap {
		get;
		private set;
	}

//---Convenience methods:

	public Item GetPlayerOwnedShipItem()
	{
		// Every bonus getter runs this search afresh, so results always follow the current
		// inventory. GetPlayerShipHasAnyEnchantments may run it twice.
		return InventoryDataManager.Items.SafeFind(item => item.IconRef == Reference);
	}

	/**
     * For use when displaying a name in a UI component. This converts the string to a string with rich-text color tags
	 * for the appropriate color for this item, based on its rarity.
     */
	public string GetColoredName()
	{
		// Unlike Item.GetColoredName, this keeps the name's original letter case.
		return Name.Color(Item.RarityColorsHex[(int) Rarity]);
	}

	public string GetFormattedThrustMultiplier()
	{
		Rarity rarity = Rarity.Trash;
		// Tiers use strict greater-than and are checked from the highest down. A value exactly on
		// a threshold falls to the tier below, and one at or under the uncommon minimum stays
		// Trash.
		if (BaseThrustMultiplier > DesignConstants.EPIC_THRUST_MULTIPLIER_MIN) {
			rarity = Rarity.Epic;
		} else if (BaseThrustMultiplier > DesignConstants.RARE_THRUST_MULTIPLIER_MIN) {
			rarity = Rarity.Rare;
		} else if (BaseThrustMultiplier > DesignConstants.UNCOMMON_THRUST_MULTIPLIER_MIN) {
			rarity = Rarity.Uncommon;
		}

		string baseStr = Utilities.FormatMultiplier(BaseThrustMultiplier).Color(Item.RarityColorsHex[(int) rarity]);
		float enchantmentBonus = GetPlayerThrustBonus();
		// A zero or negative bonus leaves only the colored base string. Otherwise " +bonus" is
		// appended in purple, separate from the base color.
		if (enchantmentBonus <= 0) {
			return baseStr;
		}
		return baseStr + (" +" + Utilities.FormatMultiplier(enchantmentBonus)).Color(UIMessage.PURPLE);
	}

	public string GetFormattedDecelMultiplier()
	{
		Rarity rarity = Rarity.Trash;
		if (BaseBrakeDragMultiplier > DesignConstants.EPIC_DECEL_MULTIPLIER_MIN) {
			rarity = Rarity.Epic;
		} else if (BaseBrakeDragMultiplier > DesignConstants.RARE_DECEL_MULTIPLIER_MIN) {
			rarity = Rarity.Rare;
		} else if (BaseBrakeDragMultiplier > DesignConstants.UNCOMMON_DECEL_MULTIPLIER_MIN) {
			rarity = Rarity.Uncommon;
		}
		// No bonus is appended here, which matches GetPlayerBrakeDragMultiplier.
		return Utilities.FormatMultiplier(BaseBrakeDragMultiplier).Color(Item.RarityColorsHex[(int) rarity]);
	}

	public string GetFormattedCargoCapacity()
	{
		Rarity rarity = Rarity.Trash;
		if (BaseCargoCapacity > DesignConstants.EPIC_CARGO_MIN) {
			rarity = Rarity.Epic;
		} else if (BaseCargoCapacity > DesignConstants.RARE_CARGO_MIN) {
			rarity = Rarity.Rare;
		} else if (BaseCargoCapacity > DesignConstants.UNCOMMON_CARGO_MIN) {
			rarity = Rarity.Uncommon;
		}
		string baseStr = BaseCargoCapacity.ToString().Color(Item.RarityColorsHex[(int) rarity]);
		int enchantmentBonus = GetPlayerCargoBonus();
		if (enchantmentBonus <= 0) {
			return baseStr;
		}
		return baseStr + (" +" + enchantmentBonus.ToString()).Color(UIMessage.PURPLE);
	}

	public bool GetPlayerShipHasAnyEnchantments()
	{
		return GetPlayerCargoBonus() > 0 || GetPlayerThrustBonus() > 0;
	}

	// If the player doesn't own this ship, returns 0.
	private float GetPlayerThrustBonus()
	{
		Item item = GetPlayerOwnedShipItem();
		return item != null ? item.ShipEnchantThrustBonus : 0;
	}

	// If the player doesn't own this ship, returns 0.
	private int GetPlayerCargoBonus()
	{
		Item item = GetPlayerOwnedShipItem();
		return item != null ? item.ShipEnchantCargoBonus : 0;
	}
}
