using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's items: a grid of WIDTH x HEIGHT slots (slot = y * WIDTH + x; slot 0 is the active weapon's)
/// and the equipped armour. Every change is saved to "inventory.hex" while it can save.
/// </summary>
public class Inventory
{
	public const int WIDTH = 6;
	public const int HEIGHT = 4;

	public List<InventoryItem> inventory = new List<InventoryItem>();
	public Dictionary<int, InventoryItem> lookup = new Dictionary<int, InventoryItem>();

	List<InventoryItem> equipped = new List<InventoryItem>();
	string filePath;
	bool canSave;

	public Inventory(bool canSave)
	{
		this.canSave = canSave;
		filePath = CandyCave.persistentDataPath + "/inventory.hex";
		if (canSave && CandyCaveFile.Exists(filePath)) {
			try {
				Load(CandyCaveFile.Load(filePath));
			} catch (Exception e) {
				CandyCave.Log("Inventory load failed. " + e);
				inventory.Clear();
				lookup.Clear();
				equipped.Clear();
			}
		}
	}

	void Load(List<Dictionary<string, object>> data)
	{
		foreach (Dictionary<string, object> entry in data) {
			InventoryItem item = new InventoryItem((string)entry["id"]);
			item.tint = new Color((float)entry["r"], (float)entry["g"], (float)entry["b"], (float)entry["a"]);
			item.amount = (int)entry["amount"];
			item.x = (int)entry["x"];
			item.y = (int)entry["y"];
			if ((bool)entry["equipped"]) {
				equipped.Add(item);
			} else {
				Place(item, Slot(item.x, item.y));
			}
		}
	}

	public void Save()
	{
		if (canSave) {
			List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
			foreach (InventoryItem item in inventory) {
				data.Add(Encode(item, false));
			}
			foreach (InventoryItem item in equipped) {
				data.Add(Encode(item, true));
			}
			CandyCaveFile.Save(filePath, data);
		}
	}

	Dictionary<string, object> Encode(InventoryItem item, bool isEquipped)
	{
		return new Map() {
			{ "id", item.id },
			{ "r", item.tint.r },
			{ "g", item.tint.g },
			{ "b", item.tint.b },
			{ "a", item.tint.a },
			{ "amount", item.amount },
			{ "x", item.x },
			{ "y", item.y },
			{ "equipped", isEquipped }
		};
	}

	public bool GetCanSave()
	{
		return canSave;
	}

	public void SetCanSave(bool canSave)
	{
		this.canSave = canSave;
	}

	/// <summary>
	/// Adds the item, onto a stack of the same collectable if there is one; false when there is no room.
	/// </summary>
	public bool Pickup(InventoryItem item)
	{
		InventoryItem weapon = GetActiveWeapon();
		InventoryItem stack = FindStack(item);
		if (stack != null) {
			stack.amount += item.amount;
		} else {
			int slot = FreeSlot(item);
			if (slot < 0) {
				return false;
			}
			Place(item, slot);
		}
		Changed(weapon, false);
		return true;
	}

	/// <summary>
	/// Pays description.cost in candy and adds the item; false when it can't be afforded or there is no room.
	/// </summary>
	public bool Buy(InventoryItem item)
	{
		if (IsFull(item) || !CandyCave.SpendCandy(item.description.cost)) {
			return false;
		}
		return Pickup(item);
	}

	/// <summary>
	/// Removes the item and pays half its cost in candy for each one of the stack.
	/// </summary>
	public void Sell(InventoryItem item)
	{
		if (inventory.Contains(item) || equipped.Contains(item)) {
			Remove(item);
			CandyCave.EarnCandy(item.description.cost / 2 * item.amount);
		}
	}

	public void Remove(InventoryItem item)
	{
		InventoryItem weapon = GetActiveWeapon();
		bool wasEquipped = equipped.Remove(item);
		if (!wasEquipped && inventory.Remove(item)) {
			lookup.Remove(Slot(item.x, item.y));
		}
		Changed(weapon, wasEquipped);
	}

	/// <summary>
	/// True when the item (or, for null, any item that is not a weapon) has no room.
	/// </summary>
	public bool IsFull(InventoryItem item)
	{
		return (item == null || FindStack(item) == null) && FreeSlot(item) < 0;
	}

	/// <summary>
	/// True when the grid holds at least amount of the id.
	/// </summary>
	public bool Contains(string id, int amount)
	{
		int count = 0;
		foreach (InventoryItem item in inventory) {
			if (item.id == id) {
				count += item.amount;
			}
		}
		return count >= amount;
	}

	/// <summary>
	/// The weapon in slot 0, or null.
	/// </summary>
	public InventoryItem GetActiveWeapon()
	{
		InventoryItem item;
		if (lookup.TryGetValue(0, out item) && IsWeapon(item)) {
			return item;
		}
		return null;
	}

	public List<InventoryItem> GetEquippedArmor()
	{
		return equipped;
	}

	/// <summary>
	/// Wears the item; the item it replaces in that armour slot goes to the item's grid slot and is returned.
	/// </summary>
	public InventoryItem EquipItem(InventoryItem item)
	{
		if (item.description.armorType == ArmorType.None || equipped.Contains(item) || !inventory.Contains(item)) {
			return null;
		}
		InventoryItem weapon = GetActiveWeapon();
		InventoryItem replaced = equipped.Find(e => e.description.armorType == item.description.armorType);
		int slot = Slot(item.x, item.y);
		inventory.Remove(item);
		lookup.Remove(slot);
		equipped.Add(item);
		if (replaced != null) {
			equipped.Remove(replaced);
			Place(replaced, slot);
		}
		Changed(weapon, true);
		return replaced;
	}

	/// <summary>
	/// Moves the item (from the grid or from its armour slot) to slot (x, y). The item that was there moves to
	/// the item's old slot, or to a free one when the item was worn, and is returned.
	/// </summary>
	public InventoryItem MoveItem(InventoryItem item, int x, int y)
	{
		int slot = Slot(x, y);
		InventoryItem other;
		lookup.TryGetValue(slot, out other);
		bool wasEquipped = equipped.Contains(item);
		if (other == item || (!wasEquipped && !inventory.Contains(item))) {
			return null;
		}
		InventoryItem weapon = GetActiveWeapon();
		if (wasEquipped) {
			if (other != null) {
				int free = FreeSlot(other);
				if (free < 0) {
					return null;
				}
				lookup.Remove(slot);
				other.x = free % WIDTH;
				other.y = free / WIDTH;
				lookup[free] = other;
			}
			equipped.Remove(item);
			Place(item, slot);
		} else {
			int from = Slot(item.x, item.y);
			lookup.Remove(from);
			if (other != null) {
				other.x = item.x;
				other.y = item.y;
				lookup[from] = other;
			}
			item.x = x;
			item.y = y;
			lookup[slot] = item;
		}
		Changed(weapon, wasEquipped);
		return other;
	}

	static int Slot(int x, int y)
	{
		return y * WIDTH + x;
	}

	static bool IsWeapon(InventoryItem item)
	{
		return item.type == ItemType.Melee || item.type == ItemType.Wand;
	}

	void Place(InventoryItem item, int slot)
	{
		item.x = slot % WIDTH;
		item.y = slot / WIDTH;
		lookup[slot] = item;
		inventory.Add(item);
	}

	InventoryItem FindStack(InventoryItem item)
	{
		if (item.type != ItemType.Collectable) {
			return null;
		}
		return inventory.Find(i => i.id == item.id && i.tint == item.tint);
	}

	/// <summary>
	/// The first free slot for the item, -1 if none: slot 0 is kept for a weapon.
	/// </summary>
	int FreeSlot(InventoryItem item)
	{
		for (int slot = 0; slot < WIDTH * HEIGHT; slot++) {
			if (!lookup.ContainsKey(slot) && (slot > 0 || (item != null && IsWeapon(item)))) {
				return slot;
			}
		}
		return -1;
	}

	/// <summary>
	/// Saves and tells CandyCave when the active weapon or the equipment has changed.
	/// </summary>
	void Changed(InventoryItem oldWeapon, bool equipmentChanged)
	{
		Save();
		InventoryItem weapon = GetActiveWeapon();
		if (weapon != oldWeapon) {
			CandyCave.WeaponChanged(weapon);
		}
		if (equipmentChanged) {
			CandyCave.EquipmentChanged(equipped);
		}
	}
}
