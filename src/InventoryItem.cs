using System;
using UnityEngine;

/// <summary>
/// One item the player holds: its catalogue entry, tint, stack amount and inventory slot (x, y).
/// </summary>
public class InventoryItem
{
	public string id;
	public InventoryItemDescription description;
	public ItemType type;
	public Color tint = Color.white;
	public int amount = 1;
	public int x;
	public int y;
	public CandyCaveEvent<float> onConditionChanged = new CandyCaveEvent<float>();

	public InventoryItem(string id)
	{
		this.id = id;
		description = InventoryItemDescription.Lookup(id);
		if (description == null) {
			throw new ArgumentException("Unknown item " + id);
		}
		type = description.type;
	}

	public string name {
		get { return ReplaceAdjectives(description.name, this); }
	}

	/// <summary>
	/// Fills the "{color}" adjective of a catalogue name from the item's tint (black is natural hair),
	/// or drops it when there is no item.
	/// </summary>
	public static string ReplaceAdjectives(string name, InventoryItem item)
	{
		if (name == null || !name.Contains("{color}")) {
			return name;
		}
		string adjective = "";
		if (item != null) {
			adjective = item.tint == Color.black ? "Natural" : "Dyed";
		}
		return name.Replace("{color}", adjective).Trim();
	}
}
