/// <summary>
/// What an item does. Equipment is 0: the avatar screens equip type 0 and Clothing.
/// </summary>
public enum ItemType
{
	Equipment = 0,
	Clothing = 1,
	Melee = 2,
	Wand = 3,
	Recipe = 4,
	Collectable = 5
}
