/// <summary>
/// Values are cast to int to index Item.RarityColors, so their order must match that array.
/// </summary>
public enum Rarity
{
	Trash,
	Common,
	Uncommon,
	Rare,
	Epic
}
