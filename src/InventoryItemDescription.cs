/*
 * Reads the item catalogue once, from the items resource list, into a dictionary keyed by id and
 * serves entries through Lookup. Numbers arrive as floats and are truncated, enum fields are
 * parsed from their names, and armorType and isPremium may be missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One entry of the item catalogue, read from the "items" resource.
/// </summary>
public class InventoryItemDescription
{
	/// <summary>
	/// Filled by the static initializer on first use of the class; if LoadDescriptions throws,
	/// every later use fails with TypeInitializationException.
	/// </summary>
	public static Dictionary<string, InventoryItemDescription> descriptions = LoadDescriptions();

	public string id;
	public string name;
	public string description;
	public string imageName;
	public string prefabName;
	public int cost;
	public ItemType type;
	public ArmorType armorType;
	public bool isPremium;

	/// <summary>
	/// Null when the id is unknown.
	/// </summary>
	public static InventoryItemDescription Lookup(string id)
	{
		InventoryItemDescription description;
		// The null check is needed because Dictionary.TryGetValue throws on a null key.
		if (id != null && descriptions.TryGetValue(id, out description)) {
			return description;
		}
		return null;
	}

	static Dictionary<string, InventoryItemDescription> LoadDescriptions()
	{
		Dictionary<string, InventoryItemDescription> table = new Dictionary<string, InventoryItemDescription>();
		foreach (Hashtable data in CandyCave.LoadResourceList("items")) {
			InventoryItemDescription d = new InventoryItemDescription();
			d.id = (string)data["id"];
			d.name = (string)data["name"];
			d.description = (string)data["description"];
			d.imageName = (string)data["imageName"];
			d.prefabName = (string)data["prefabName"];
			// A cost of 12.7 in the data becomes 12.
			d.cost = (int)(float)data["cost"];
			// Enum.Parse matches names case-sensitively and throws on an unknown name.
			d.type = (ItemType)Enum.Parse(typeof(ItemType), (string)data["type"]);
			// A Hashtable gives null for a missing key, so an absent armorType means
			// ArmorType.None.
			d.armorType = data["armorType"] == null ? ArmorType.None : (ArmorType)Enum.Parse(typeof(ArmorType), (string)data["armorType"]);
			d.isPremium = data["isPremium"] != null && (bool)data["isPremium"];
			// A repeated id throws ArgumentException and stops the load.
			table.Add(d.id, d);
		}
		return table;
	}
}
