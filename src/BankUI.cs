using UnityEngine;

/// <summary>
/// The bank: a panel over a dimmer listing the gem packs of the in-app purchase table with their prices.
/// A pack's button starts its purchase; the X closes the panel. The candy and gem "+" buttons both open it.
/// The free pack's button shows a video ad instead, while free gems can be had.
/// </summary>
public class BankUI : MonoBehaviour {
	public static BankUI instance;

	static readonly string[] skus = { "1.gems", "2.gems", "3.gems", "4.gems", "0.gems" };

	GUIElement panel;
	GUIElement[] priceTexts;
	bool open;
	Vector2 showPos = new Vector2(0.5f, 0.5f);
	Vector2 hidePos = new Vector2(0.5f, -1f);

	void Awake() {
		instance = this;
	}

	void Start() {
		panel = GUI.Create("currency-menu-holder.png", "currency-menu-holder.png", hidePos.x, hidePos.y, -120f);
		GUIElement title = GUI.CreateText("BANK", 0f, 0f, -1f);
		title.SetParent(panel);
		title.SetFixedPosition(0f, 0.62f);
		title.passthrough = true;

		GUIElement close = GUI.Create("x.png", "x-depressed.png", 0f, 0f, -5f);
		close.SetParent(panel);
		close.SetFixedPosition(0.417f, 0.74f);
		close.onTouchUpInside += delegate(GUIElement sender) {
			CloseBank();
		};

		priceTexts = new GUIElement[skus.Length];
		for (int i = 0; i < skus.Length; i++) {
			InAppPurchaseStats stats = InAppPurchaseStats.Lookup(skus[i]);
			if (stats == null) {
				continue;
			}
			string sku = skus[i];
			GUIElement pack = GUI.Create("buy-bucket.png", "buy-bucket.png", 0f, 0f, -1f);
			pack.SetParent(panel);
			// Rows 0.13 of the screen apart from 0.32 below its top, where a purchase's "earned" toast shows.
			pack.SetFixedPosition(0f, 0.36f - 0.26f * i);
			pack.scale = 0.8f;
			pack.isPlayingAudio = true;
			pack.onTouchUpInside += delegate(GUIElement sender) {
				if (stats.numSpent > 0) {
					CandyCave.InitiateInAppPurchase(sku);
				} else if (CandyCave.CanGetFreeGems()) {
					CandyCave.ShowVideoAd();
				}
			};

			GUIElement gems = GUI.CreateText(stats.numEarned.ToString(), 0f, 0f, -1f);
			gems.SetParent(pack);
			gems.SetFixedPosition(-0.22f, 0f);
			gems.passthrough = true;
			GUIElement icon = GUI.Create("diamond-icon1.png", "diamond-icon1.png", 0f, 0f, -1f);
			icon.SetParent(pack);
			icon.SetFixedPosition(-0.05f, 0f);
			icon.passthrough = true;

			priceTexts[i] = GUI.CreateText("", 0f, 0f, -1f);
			priceTexts[i].SetParent(pack);
			priceTexts[i].SetFixedPosition(0.2f, 0f);
			priceTexts[i].passthrough = true;
		}
		RefreshPriceStrings();
	}

	public void RefreshPriceStrings() {
		for (int i = 0; i < skus.Length; i++) {
			InAppPurchaseStats stats = InAppPurchaseStats.Lookup(skus[i]);
			if (stats != null && priceTexts[i] != null) {
				priceTexts[i].text = "$" + stats.numSpent.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
			}
		}
	}

	public bool OpenBank() {
		return Open();
	}

	public bool OpenPremiumBank() {
		return Open();
	}

	public bool CloseBank() {
		return Close();
	}

	public bool ClosePremiumBank() {
		return Close();
	}

	bool Open() {
		if (open) {
			return false;
		}
		open = true;
		CandyCave.ScreenDimmer();
		panel.TransitionTo(0.5f, showPos, -99999f, Easing.Quintic.easeInOut);
		return true;
	}

	bool Close() {
		if (!open) {
			return false;
		}
		open = false;
		CandyCave.RemoveDimmer();
		panel.TransitionTo(0.5f, hidePos, -99999f, Easing.Quintic.easeInOut);
		return true;
	}
}
