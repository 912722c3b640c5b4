/*
 * Adds an enchant bonus to the player-owned item of the equipped ship by reading its current
 * thrust and cargo bonuses and writing back their sums. The public wrappers pass zero for the
 * bonus they leave alone. Each enchant that finds the ship adds one progress to the ship_enchant
 * achievement. Also maps enchant types to their scroll items.
 */
using UnityEngine;

public static class EnchantHelper
{
	public static void EnchantCurrentShipCargo( int bonusAmount )
	{
		EnchantCurrentShip( 0.0f, bonusAmount );
	}
	
	public static void EnchantCurrentShipThrust( float bonusAmount )
	{
		EnchantCurrentShip( bonusAmount, 0 );
	}
	
	public static Item GetItemForEnchantType( this EnchantType enchantType )
	{
		switch( enchantType )
		{
		case EnchantType.Cargo:
			return DesignConstants.MAGIC_SCROLL_CARGO;
		case EnchantType.Thrust:
			return DesignConstants.MAGIC_SCROLL_THRUST;
		}

		return null;
	}
	
	#region Private Methods
	static void EnchantCurrentShip( float thrustBonusAmount, int cargoBonusAmount )
	{
		ShipData data = ShipDataTable.Get( InventoryDataManager.EquippedShipReference );
		Item shipItem = data.GetPlayerOwnedShipItem();
		
		if( shipItem == null)
		{
			Utilities.LogWarning("Was not able to enchant the current ship because it was not found?");
			return;
		}
		
		AchievementsHelper.AddProgress( "ship_enchant", 1);
		
		shipItem.SetShipEnchant( shipItem.ShipEnchantThrustBonus + thrustBonusAmount, shipItem.ShipEnchantCargoBonus + cargoBonusAmount );
	}
	#endregion
}
