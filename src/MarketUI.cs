using UnityEngine;
using System.Collections;

/// <summary>
/// The market screen of the main menu: its panel slides in with the inventory open beside it, and the
/// home button in the inventory's button box slides it out again.
/// </summary>
public class MarketUI : MonoBehaviour {
	public static MarketUI instance;
	public static bool defaultOpen;

	public MainScreenCamera SceneCam;
	public bool open;
	public bool opening;

	InventoryItem itemToSell;
	GUIElement panel;
	GUIElement sellBox;
	GUIElement sellImage;
	GUIElement sellPrice;
	GUIElement homeBtn;
	Vector2 showPos = new Vector2(0.5f, 0.4f);
	Vector2 hidePos = new Vector2(0.5f, -1f);

	void Awake() {
		instance = this;
	}

	void Start() {
		panel = GUI.Create("currency-menu-holder.png", "currency-menu-holder.png", hidePos.x, hidePos.y, 400f);
		GUIElement title = GUI.CreateText("MARKET", 0f, 0f, -1f);
		title.SetParent(panel);
		title.SetFixedPosition(0f, 0.55f);
		title.passthrough = true;

		// The shop's goods, five to a row, each with its price in candy.
		ArrayList goods = CandyCave.LoadResourceList("shop");
		for (int i = 0; i < goods.Count; i++) {
			string id = (string)goods[i];
			GUIElement good = Buttons.CreateItemButton(id, panel, 1);
			good.SetFixedPosition(-0.36f + 0.18f * (i % 5), 0.4f - 0.25f * (i / 5));
			good.isPlayingAudio = true;
			good.onTouchUpInside += delegate(GUIElement sender) {
				Buy(new InventoryItem(id));
			};
			CreatePrice(good, InventoryItemDescription.Lookup(id).cost.ToString(), 0f, -0.1f);
		}

		// The item picked in the inventory, its price and the Sell button.
		sellBox = GUI.CreateContainer(0f, 0f, -1f);
		sellBox.SetParent(panel);
		sellBox.SetFixedPosition(0f, -0.3f);
		sellImage = GUI.Create("small-item-box.png", "small-item-box.png", 0f, 0f, -1f);
		sellImage.SetParent(sellBox);
		sellImage.SetFixedPosition(-0.35f, 0f);
		sellPrice = CreatePrice(sellBox, "", -0.15f, 0f);
		GUIElement sellBtn = GUI.Create("sell-button.png", "sell-button.png", 0f, 0f, -1f);
		sellBtn.SetParent(sellBox);
		sellBtn.SetFixedPosition(0.22f, 0f);
		sellBtn.scale = 0.8f;
		sellBtn.isPlayingAudio = true;
		sellBtn.onTouchUpInside += delegate(GUIElement sender) {
			CandyCave.SellItem(itemToSell);
			InventoryUI.instance.RemoveItem(itemToSell);
			SelectItemToSell(null);
		};
		GUIElement sellText = GUI.CreateText("SELL", 0f, 0f, -1f);
		sellText.SetParent(sellBtn);
		sellText.SetFixedPosition(0f, 0f);
		sellText.FitTextInside(sellBtn, 0f, 0.5f, true);
		sellText.passthrough = true;
		SelectItemToSell(null);
		InventoryUI.OnItemTapped.AddListener(delegate(InventoryItem item) {
			if (InventoryUI.instance.isInMarket) {
				SelectItemToSell(item);
			}
		});

		// Sits where the inventory button is, as the forge's home button does.
		homeBtn = GUI.Create("home-icon.png", "home-icon-depressed.png", 0f, 0f, -3f);
		homeBtn.SetParent(InventoryUI.instance.invButtonBox);
		homeBtn.SetFixedPosition(InventoryUI.instance.invButton.fixedPosition.x, InventoryUI.instance.invButton.fixedPosition.y);
		homeBtn.isPlayingAudio = true;
		homeBtn.onTouchUpInside += delegate(GUIElement sender) {
			ExitMarket(0.4f);
		};
		homeBtn.hidden = true;

		// A one-shot request, as AvatarUI.defaultOpen is.
		if (defaultOpen) {
			defaultOpen = false;
			EnterMarket(0f);
		}
	}

	public void EnterMarket(float speed = 1f) {
		if (!open) {
			open = true;
			InventoryUI.instance.isInMarket = true;
			SceneCam.GoToMarket(speed, Easing.Linear.easeInOut);
			Slide(showPos, speed);
		}
	}

	public void ExitMarket(float speed) {
		if (open) {
			open = false;
			InventoryUI.instance.isInMarket = false;
			SelectItemToSell(null);
			homeBtn.hidden = true;
			Slide(hidePos, speed);
		}
	}

	public void SelectItemToSell(InventoryItem item) {
		itemToSell = item;
		sellBox.gameObject.SetActive(item != null);
		if (item != null) {
			sellImage.SetImages(item.description.imageName, item.description.imageName);
			// What Inventory.Sell pays for the stack.
			sellPrice.SetText((item.description.cost / 2 * item.amount).ToString());
		}
	}

	/// <summary>
	/// A candy amount on parent at (x, y), the candy icon before it; both let touches through.
	/// </summary>
	GUIElement CreatePrice(GUIElement parent, string amount, float x, float y) {
		GUIElement icon = GUI.Create("candy-small.png", "candy-small.png", 0f, 0f, -1f);
		icon.SetParent(parent);
		icon.SetFixedPosition(x - 0.07f, y);
		icon.passthrough = true;
		GUIElement price = GUI.CreateText(amount, 0f, 0f, -1f);
		price.SetParent(parent);
		price.SetFixedPosition(x + 0.03f, y);
		price.scale = 0.5f;
		price.passthrough = true;
		return price;
	}

	/// <summary>
	/// Buys through the game's rules; a refusal shows the full inventory's or the candy's pop-up.
	/// </summary>
	void Buy(InventoryItem item) {
		if (CandyCave.BuyItem(item)) {
			// The stack on sale may have grown.
			SelectItemToSell(itemToSell);
		} else if (CandyCave.IsInventoryFull(item)) {
			CandyCave.popUp.InventoryFull(1f, 0.3f, -101f);
		} else {
			CandyCave.popUp.InsuffientFunds(1f, 0.3f, -101f);
		}
	}

	void Slide(Vector2 pos, float speed) {
		if (speed > 0.0001f) {
			opening = true;
			panel.TransitionTo(speed, pos, -99999f, Easing.Quintic.easeInOut, delegate(GUIElement self) {
				opening = false;
				homeBtn.hidden = !open;
			});
		} else {
			panel.SetPosition(pos.x, pos.y);
			opening = false;
			homeBtn.hidden = !open;
		}
	}
}
