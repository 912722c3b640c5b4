/// <summary>
/// Rows use this to choose equip, drop or trade behaviour.
/// </summary>
public enum ItemType
{
	Commodity,
	Ship,
	HardCurrency
}
