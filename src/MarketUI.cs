using UnityEngine;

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
