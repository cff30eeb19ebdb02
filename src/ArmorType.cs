/// <summary>
/// The avatar slot an item is worn in; values below 4 are clothes, and None is for items that are not worn.
/// </summary>
public enum ArmorType
{
	Hat = 0,
	Coat = 1,
	Boots = 3,
	Hair = 4,
	Pants = 6,
	None = 7
}
