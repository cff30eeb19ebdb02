/// <summary>
/// A chest's drop table; the names are the keys of the "chestDrops" resource, and only values below 12 drop items.
/// </summary>
public enum ItemCollections
{
	Common = 0,
	Rare = 1,
	Boss = 2
}
