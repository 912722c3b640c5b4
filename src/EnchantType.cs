/// <summary>
/// Each value maps to a scroll item through GetItemForEnchantType.
/// </summary>
public enum EnchantType
{
	Cargo,
	Thrust
}
