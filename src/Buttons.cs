using UnityEngine;

/// <summary>
/// Item buttons: a box with the item's image, tinted, as child 0 and, for more than one, the count as child 1.
/// </summary>
public static class Buttons
{
	const float SLOT = 0.2f;

	/// <summary>
	/// Where inventory slot (x, y) sits on the inventory box: the columns centred on it, rows downward.
	/// </summary>
	public static Vector2 GetPositionFromIndex(int x, int y)
	{
		return new Vector2((x - (Inventory.WIDTH - 1) / 2f) * SLOT, -y * SLOT);
	}

	/// <summary>
	/// Where a hair image sits on the potion icon of its button; every style sits at its top.
	/// </summary>
	public static Vector2 GetHairPos(string imageName)
	{
		return new Vector2(0f, 0.015f);
	}

	public static GUIElement CreateItemButton(InventoryItem item, GUIElement parent)
	{
		if (item == null) {
			return CreateItemButton("INVALID", parent, -1);
		}
		return CreateItemButton(item.id, parent, item.tint, item.amount);
	}

	public static GUIElement CreateItemButton(string itemID, GUIElement parent, int amount)
	{
		return CreateItemButton(itemID, parent, Color.white, amount);
	}

	/// <summary>
	/// An amount of 1 or less shows no count; an unknown id shows the invalid-item image.
	/// </summary>
	public static GUIElement CreateItemButton(string itemID, GUIElement parent, Color tint, int amount)
	{
		InventoryItemDescription description = InventoryItemDescription.Lookup(itemID);
		string image = description != null ? description.imageName : "item-general-invalid-icon.png";

		GUIElement button = GUI.Create("small-item-box.png", "small-item-box.png", 0, 0, -1);
		button.SetParent(parent);
		button.SetFixedPosition(0, 0);

		GUIElement icon = GUI.Create(image, image, 0, 0, -1);
		icon.SetParent(button);
		icon.SetFixedPosition(0, 0);
		icon.SetColor(tint);
		icon.passthrough = true;

		if (amount > 1) {
			GUIElement count = GUI.CreateText(amount.ToString(), 0, 0, -2);
			count.SetParent(button);
			count.SetFixedPosition(button.fixedWidth * 0.3f, -button.fixedHeight * 0.3f);
			count.passthrough = true;
		}
		return button;
	}
}
