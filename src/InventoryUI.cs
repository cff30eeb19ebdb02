using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's inventory panel along the bottom of the screen: a button per item, the open/close button,
/// and the slots that other screens lend it (equipParents). A tap on an item, or a drag that ends above the
/// panel's top line, is broadcast for the avatar and forge screens to use.
/// Shown and closed, the first row shows at the bottom; open, it rises by openConstant to show all rows;
/// hidden, the panel is below the screen.
/// </summary>
public class InventoryUI : MonoBehaviour {
	public static InventoryUI instance;
	public static CandyCaveEvent<InventoryItem> OnItemTapped = new CandyCaveEvent<InventoryItem>();
	public static CandyCaveEvent<InventoryItem> OnItemDraggedUp = new CandyCaveEvent<InventoryItem>();

	public GameObject guiCam;
	public bool isInGame;
	public bool mouseSwipe = true;
	public float openConstant = 0.3f;

	public InventoryButtons plrInvBtns;
	public Dictionary<InventoryItem, GUIElement> btnDict;
	public GUIElement[] equipParents;
	public GUIElement invParent;
	public GUIElement invButtonBox;
	public GUIElement invButton;
	public GUIElement inventoryBox;
	public GUIElement inventoryMover;

	public bool isInAvatarScreen { get; set; }
	public bool isInMarket;
	public bool isInForge;
	public bool canMove = true;
	public bool hidden = true;
	public bool open;
	public bool selected;
	public float invYline;
	public InventoryItem aboveLineItem { get; set; }
	public GUIElement aboveLineBtn { get; set; }

	const float shownY = 0.5f;
	const float hideDistance = 1.2f;
	const float dragPixels = 10f;
	const float rowHeight = 0.2f;

	GUIElement panel;
	int moves;
	bool showItemHighlight;
	GUIElement highlight;
	InventoryItem pressedItem;
	Vector2 pressPos;

	void Awake() {
		instance = this;
		// Listeners of the last scene's screens go with it.
		OnItemTapped.ClearListeners();
		OnItemDraggedUp.ClearListeners();

		plrInvBtns = new InventoryButtons(CandyCave.instance.inventory);
		btnDict = new Dictionary<InventoryItem, GUIElement>();

		invParent = GUI.CreateContainer(0.5f, shownY, 100f);
		panel = GUI.CreateContainer(0.5f, 0.5f, 0f);
		panel.SetParent(invParent);
		panel.SetFixedPosition(0f, -hideDistance);
		GUIElement bottom = GUI.CreateContainer(0.5f, 1f, 0f);
		bottom.SetParent(panel);
		inventoryBox = GUI.CreateContainer(0f, 0f, 0f);
		inventoryBox.SetParent(bottom);
		// Row 0 stands on the bottom edge and row 1 starts just under it.
		inventoryBox.SetFixedPosition(0f, rowHeight * 0.5f);
		inventoryMover = GUI.CreateContainer(0f, 0f, -1f);
		inventoryMover.SetParent(inventoryBox);
		inventoryMover.SetFixedPosition(0f, 0f);

		GUIElement bottomLeft = GUI.CreateContainer(0f, 1f, 0f);
		bottomLeft.SetParent(panel);
		invButtonBox = GUI.Create("inventory-button-base.png", "inventory-button-base.png", 0f, 0f, -1f);
		invButtonBox.SetParent(bottomLeft);
		// In the bottom corner, below the home buttons that screens put at the left edge.
		invButtonBox.SetFixedPosition(invButtonBox.fixedWidth * 0.5f, invButtonBox.fixedHeight * 0.5f);
		invButton = GUI.Create("inventory-icon.png", "inventory-icon-depressed.png", 0f, 0f, -1f);
		invButton.SetParent(invButtonBox);
		invButton.SetFixedPosition(0f, 0f);
		invButton.isPlayingAudio = true;
		invButton.onTouchUpInside += delegate(GUIElement sender) {
			if (canMove) {
				if (open) {
					CloseInventory(0.4f);
				} else {
					OpenInventory(0.4f);
				}
			}
		};

		// Slots no screen lends stay on the inventory box: "parent == inventoryBox" means no avatar slot.
		equipParents = new GUIElement[8];
		for (int i = 0; i < equipParents.Length; i++) {
			equipParents[i] = inventoryBox;
		}

		highlight = GUI.Create("item-highlight.png", "item-highlight.png", 0f, 0f, -2f);
		highlight.hidden = true;
		highlight.passthrough = true;

		foreach (InventoryItem item in plrInvBtns.inventory.GetEquippedArmor()) {
			AddButton(item);
		}
		foreach (InventoryItem item in plrInvBtns.inventory.inventory) {
			AddButton(item);
		}
	}

	void Start() {
		// Added here, not in Awake: loading a level clears CandyCave's events after the scene is built.
		CandyCave.onPickup.AddListener(delegate(InventoryItem picked) {
			foreach (InventoryItem item in plrInvBtns.inventory.inventory) {
				// A stack that grew is built again with its new count.
				if (item.id == picked.id && btnDict.ContainsKey(item)) {
					Destroy(btnDict[item].gameObject);
					btnDict.Remove(item);
				}
				AddButton(item);
			}
		});
		if (isInGame) {
			ShowInventory(0f);
		}
	}

	void Update() {
		if (guiCam != null) {
			Vector3 top = inventoryBox.transform.position + Vector3.up * rowHeight * 0.5f;
			invYline = guiCam.camera.WorldToScreenPoint(top).y / Screen.height;
		}
		// Kept through the frame of the release, so the button's touch up there is no tap after a drag.
		if (!Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0)) {
			pressedItem = null;
			selected = false;
		}
		GUIElement btn;
		if (pressedItem == null || !btnDict.TryGetValue(pressedItem, out btn)) {
			return;
		}
		Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		if (Input.GetMouseButton(0) && (selected || (pos - pressPos).magnitude > dragPixels)) {
			// The picked-up button follows the pointer over the other buttons.
			selected = true;
			Vector3 local = btn.transform.parent.InverseTransformPoint(guiCam.camera.ScreenToWorldPoint(Input.mousePosition));
			btn.SetFixedPosition(local.x, local.y);
			btn.SetDepth(-150f);
		}
		if (Input.GetMouseButtonUp(0) && selected) {
			InventoryItem item = pressedItem;
			bool equipped = plrInvBtns.inventory.GetEquippedArmor().Contains(item);
			Vector2 slot = equipped ? Vector2.zero : Buttons.GetPositionFromIndex(item.x, item.y);
			btn.SetFixedPosition(slot.x, slot.y);
			btn.SetDepth(-1f);
			if (pos.y / Screen.height > invYline) {
				// A drop request: the older avatar screen handles it once and clears both. For a tutorial the
				// drop is the button's touch.
				aboveLineItem = item;
				aboveLineBtn = btn;
				Highlight(item);
				btn.onTutorialTouchUpInside.Broadcast();
				OnItemDraggedUp.Broadcast(item);
			}
		}
	}

	void AddButton(InventoryItem item) {
		if (btnDict.ContainsKey(item)) {
			return;
		}
		GUIElement btn = Buttons.CreateItemButton(item, inventoryBox);
		btnDict[item] = btn;
		btn.onTouchDownInside += delegate(GUIElement sender) {
			pressedItem = item;
			pressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		};
		btn.onTouchUpInside += delegate(GUIElement sender) {
			if (!selected) {
				Highlight(item);
				OnItemTapped.Broadcast(item);
			}
		};
		Place(item, 0f);
	}

	/// <summary>
	/// Puts an item's button in its avatar slot when it is equipped, else in its grid slot. An equipped
	/// item with no avatar slot waits hidden on the inventory box.
	/// </summary>
	void Place(InventoryItem item, float speed) {
		GUIElement btn = btnDict[item];
		bool equipped = plrInvBtns.inventory.GetEquippedArmor().Contains(item);
		GUIElement parent = equipped ? equipParents[(int)item.description.armorType] : (item.y > 0 ? inventoryMover : inventoryBox);
		Vector2 pos = equipped ? Vector2.zero : Buttons.GetPositionFromIndex(item.x, item.y);
		btn.SetParent(parent);
		btn.hidden = btn.passthrough = equipped && parent == inventoryBox;
		if (btn.transform.childCount > 0) {
			btn.transform.GetChild(0).GetComponent<GUIElement>().hidden = btn.hidden;
		}
		if (speed > 0.0001f) {
			btn.TransitionTo(speed, pos, -99999f, Easing.Quintic.easeInOut);
		} else {
			btn.SetFixedPosition(pos.x, pos.y);
		}
	}

	void Highlight(InventoryItem item) {
		if (showItemHighlight) {
			GUIElement btn = btnDict[item];
			highlight.SetParent(btn.transform.parent.GetComponent<GUIElement>());
			highlight.SetFixedPosition(btn.fixedPosition.x, btn.fixedPosition.y);
			highlight.hidden = false;
		}
	}

	public void SetShouldShowItemHighlight(bool on) {
		showItemHighlight = on;
		if (!on) {
			highlight.hidden = true;
		}
	}

	/// <summary>
	/// Wears the item, sending the one it replaces back to the grid; a worn item goes back to a free slot.
	/// </summary>
	public void Equip(InventoryItem item, float speed = 0.4f) {
		Inventory inventory = plrInvBtns.inventory;
		InventoryItem displaced = null;
		if (!inventory.GetEquippedArmor().Contains(item)) {
			displaced = inventory.EquipItem(item);
		} else {
			for (int slot = 1; slot < Inventory.WIDTH * Inventory.HEIGHT; slot++) {
				if (!inventory.lookup.ContainsKey(slot)) {
					inventory.MoveItem(item, slot % Inventory.WIDTH, slot / Inventory.WIDTH);
					break;
				}
			}
		}
		Place(item, speed);
		if (displaced != null && displaced != item && btnDict.ContainsKey(displaced)) {
			Place(displaced, speed);
		}
	}

	public void RemoveItem(InventoryItem item) {
		plrInvBtns.inventory.Remove(item);
		GUIElement btn;
		if (btnDict.TryGetValue(item, out btn)) {
			btnDict.Remove(item);
			Destroy(btn.gameObject);
		}
	}

	/// <summary>
	/// Takes amount of the item with this id from the stack, or the whole item when no more is left.
	/// False when the player has no such item.
	/// </summary>
	public bool RemoveOrDecrement(string itemID, int amount) {
		foreach (InventoryItem item in plrInvBtns.inventory.inventory) {
			if (item.id == itemID) {
				if (item.amount > amount) {
					item.amount -= amount;
					plrInvBtns.inventory.Save();
					Destroy(btnDict[item].gameObject);
					btnDict.Remove(item);
					AddButton(item);
				} else {
					RemoveItem(item);
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Learns a recipe item in the forge, once the player confirms when asked to.
	/// </summary>
	public void AddRecipe(InventoryItem item, GUIElement itemButton, bool ask) {
		System.Action learn = delegate() {
			ForgeUI.instance.AddRecipe(item);
			RemoveOrDecrement(item.id, 1);
		};
		if (ask) {
			CandyCave.popUp.AddRecipe(item.id, 0.3f, -100f, true, learn);
		} else {
			learn();
		}
	}

	public void ShowInventory(float speed = 1f) {
		if (hidden) {
			hidden = false;
			Move(speed);
		}
	}

	public void HideInventory(float speed) {
		if (!hidden) {
			hidden = true;
			Move(speed);
		}
	}

	public void OpenInventory(float speed) {
		if (!open) {
			open = true;
			if (!hidden) {
				Move(speed);
			}
		}
	}

	public void CloseInventory(float speed) {
		if (open) {
			open = false;
			if (!hidden) {
				Move(speed);
			}
		}
	}

	public void ShowAndOpenInventory(float speed) {
		if (hidden || !open) {
			hidden = false;
			open = true;
			Move(speed);
		}
	}

	public void CloseAndHideInventory(float speed) {
		if (!hidden || open) {
			hidden = true;
			open = false;
			Move(speed);
		}
	}

	/// <summary>
	/// Opening raises invParent, and what other screens parent to it, by openConstant; hiding slides the
	/// panel down off the screen.
	/// </summary>
	void Move(float speed) {
		float y = open ? shownY - openConstant : shownY;
		float panelY = hidden ? -hideDistance : 0f;
		if (speed > 0.0001f) {
			canMove = false;
			moves = 2;
			OnCompleteDelegate done = delegate(GUIElement self) {
				canMove = --moves == 0;
			};
			invParent.TransitionTo(speed, new Vector2(0.5f, y), -99999f, Easing.Quintic.easeInOut, done);
			panel.TransitionTo(speed, new Vector2(0f, panelY), -99999f, Easing.Quintic.easeInOut, done);
		} else {
			invParent.SetPosition(0.5f, y);
			panel.SetFixedPosition(0f, panelY);
			canMove = true;
		}
	}
}
