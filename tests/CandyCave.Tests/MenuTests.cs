using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : IDisposable
{
	List<int> built = new List<int>();
	List<string> logged = new List<string>();
	string dataPath = Path.Combine(Path.GetTempPath(), "CandyCaveMenuTests", Guid.NewGuid().ToString());

	// The menu scene, built through the host's scene builder, after its Start frames.
	void StartMenu()
	{
		Driver.Reset();
		Application.persistentDataPath = dataPath;
		Driver.sceneBuilder = n => {
			built.Add(n);
			Scenes.Build(n);
		};
		Driver.log = logged.Add;
		Driver.LoadScene(5);
		Driver.Run(1f);
	}

	public void Dispose()
	{
		Driver.log = Console.WriteLine;
		if (Directory.Exists(dataPath)) {
			Directory.Delete(dataPath, true);
		}
	}

	// The line of GUI.Describe() that shows label, or null.
	static string Line(string label)
	{
		return GUI.Describe().Split('\n').FirstOrDefault(l => l.StartsWith(label + "  "));
	}

	static string Text(string key)
	{
		return (string)GUI.LocalStringData(key)["text"];
	}

	static bool Shows(string label)
	{
		return Line(label) != null;
	}

	static Vector2 Centre(string label)
	{
		int[] r = Line(label).Substring(label.Length).Split(new[] { ' ', '\r' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
		return new Vector2(r[0] + r[2] / 2f, r[1] + r[3] / 2f);
	}

	// Taps an image at its centre, and the button under a label just left of the label, as labels take taps.
	static void TapOn(string label, float wait = 1.5f)
	{
		Vector2 at = Centre(label);
		if (!label.EndsWith(".png")) {
			at.x = int.Parse(Line(label).Substring(label.Length).Split(' ', StringSplitOptions.RemoveEmptyEntries)[0]) - 6;
		}
		Driver.Tap(at);
		Driver.Run(wait);
	}

	[Fact]
	public void TapToPlayStopsTheMusicAndLoadsTheGameLevel()
	{
		StartMenu();
		Assert.True(MusicController.playing);
		Assert.Equal("inMenuMusic", MusicController.track);

		TapOn("tap-to-play-button.png", 0.1f);
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(new[] { 5, 2 }, built);
		Assert.False(MusicController.playing);
	}

	[Fact]
	public void MarketAvatarAndForgeButtonsOpenTheirScreensAndTheMenuComesBack()
	{
		StartMenu();
		Assert.False(Shows("inventory-icon.png"));

		TapOn("marketplace-icon.png");
		Assert.True(MarketUI.instance.open);
		Assert.False(EnterMenuUI.instance.open);
		Assert.False(Shows("tap-to-play-button.png"));
		Assert.True(Shows("inventory-icon.png"));
		TapOn("home-icon.png");
		Assert.False(MarketUI.instance.open);
		Assert.True(EnterMenuUI.instance.open);
		Assert.True(Shows("tap-to-play-button.png"));
		Assert.False(Shows("inventory-icon.png"));

		TapOn("avatar-icon.png");
		Assert.True(AvatarUI.instance.open);
		Assert.False(EnterMenuUI.instance.open);
		TapOn("home-icon.png");
		Assert.False(AvatarUI.instance.open);
		Assert.True(Shows("tap-to-play-button.png"));

		TapOn("forge-icon.png");
		Assert.True(ForgeUI.instance.showing);
		Assert.True(InventoryUI.instance.open);
		TapOn("home-icon.png");
		Assert.False(ForgeUI.instance.showing);
		Assert.True(EnterMenuUI.instance.open);
		Assert.True(Shows("tap-to-play-button.png"));
	}

	[Fact]
	public void InventoryItemsAreWornByATapOrByADragAboveTheInventory()
	{
		StartMenu();
		InventoryItem coat = new InventoryItem("AS1");
		InventoryItem hat = new InventoryItem("AS2");
		CandyCave.PickupItem(coat);
		CandyCave.PickupItem(hat);
		List<InventoryItem> tapped = new List<InventoryItem>(), dragged = new List<InventoryItem>();
		InventoryUI.OnItemTapped.AddListener(tapped.Add);
		InventoryUI.OnItemDraggedUp.AddListener(dragged.Add);
		TapOn("avatar-icon.png");
		Assert.False(InventoryUI.instance.open);
		TapOn("inventory-icon.png");
		Assert.True(InventoryUI.instance.open);

		Driver.Tap(Centre(coat.description.imageName));
		Driver.Drag(Centre(hat.description.imageName), new Vector2(480, 600));
		Driver.Run(1f);
		Assert.Equal(new[] { coat }, tapped);
		Assert.Equal(new[] { hat }, dragged);
		Assert.Equal(new[] { coat, hat }, CandyCave.GetEquipment());
		Assert.Equal(0, InventoryUI.instance.btnDict[hat].fixedPosition.magnitude, 3);

		TapOn("inventory-icon.png");
		Assert.False(InventoryUI.instance.open);
	}

	[Fact]
	public void TopBarCountsFollowChangesAndItsPlusButtonsOpenTheBank()
	{
		StartMenu();
		CandyCave.EarnCandy(25);
		CandyCave.EarnGems(7);
		Assert.True(Shows("25"));
		Assert.True(Shows("7"));
		CandyCave.SpendCandy(5);
		Assert.True(Shows("20"));

		// The invisible buy areas lie over the "+" signs: gems on the left, candy on the right.
		foreach (Vector2 plus in new[] { Centre("plus-icon.png") + new Vector2(-15, 0), Centre("plus-icon.png") + new Vector2(95, 0) }) {
			Driver.Tap(plus);
			Driver.Run(1f);
			Assert.True(Shows("buy-bucket.png"));
			Assert.True(Shows("$4.99"));
			TapOn("x.png");
			Assert.False(Shows("buy-bucket.png"));
		}
	}

	[Fact]
	public void SettingsTogglesChangeAndKeepMusicAndSoundAndTheOtherButtonsDoTheirJobs()
	{
		StartMenu();
		TapOn("settings-button.png");
		TapOn("music-button.png");
		TapOn("sound-button.png");
		Assert.False(CandyCave.GetMusicSetting());
		Assert.False(CandyCave.GetSFXSetting());
		Assert.False(MusicController.playing);
		Assert.True(Shows("music-button-off.png"));

		TapOn("facebook-button.png");
		TapOn("twitter-button.png");
		TapOn("email-button.png");
		Assert.Equal(3, logged.Count(l => l.StartsWith("OpenURL ")));
		TapOn("credits-button.png");
		Assert.True(Shows("Sam Porter"));
		TapOn("x.png");
		Assert.False(Shows("Sam Porter"));
		TapOn("x.png");
		Assert.False(Shows("music-button-off.png"));

		Driver.Quit();
		StartMenu();
		Assert.False(CandyCave.GetMusicSetting());
		Assert.False(MusicController.playing);
		TapOn("settings-button.png");
		Assert.True(Shows("sound-button-off.png"));
		TapOn("music-button-off.png");
		Assert.True(CandyCave.GetMusicSetting());
		Assert.True(MusicController.playing);
	}

	[Fact]
	public void ToastPopUpsComeAndGoAndTheCandyAndGemOnesThenOpenTheBank()
	{
		StartMenu();
		PopUp popUp = CandyCave.popUp;
		string[] toasts = { Text("INVENTORY_FULL"), Text("VIDEO_SERVICE_NA"), Text("EARNED_GEMS") + " 300", Text("INSUFFICIENT_FUNDS_ITEM") + " Cave Key" };
		popUp.InventoryFull();
		CandyCave.ShowVideoAd();
		InAppBillingHelper.PaidPurchaseForTest("2.gems");
		CandyCave.SpendGemOrItemPopup("KY1", 5, 1);
		Driver.Run(0.6f);
		TapOn(Text("UNLOCK_TEXT_1") + " Cave Key", 0.6f);
		foreach (string toast in toasts) {
			Assert.True(Shows(toast), toast);
		}
		Assert.Equal(300, CandyCave.instance.identity.GetGems());
		Driver.Run(4f);
		foreach (string toast in toasts) {
			Assert.False(Shows(toast), toast);
		}
		Assert.False(Shows("buy-bucket.png"));

		foreach (bool gems in new[] { false, true }) {
			popUp.InsuffientFunds(1f, 0.3f, -101f, gems);
			Driver.Run(1f);
			Assert.True(Shows(Text(gems ? "INSUFFICIENT_FUNDS_GEMS" : "INSUFFICIENT_FUNDS_CANDY")));
			Driver.Run(2f);
			Assert.False(Shows(Text(gems ? "INSUFFICIENT_FUNDS_GEMS" : "INSUFFICIENT_FUNDS_CANDY")));
			Assert.True(Shows("buy-bucket.png"));
			TapOn("x.png");
		}
	}

	[Fact]
	public void PromptPopUpsAnswerTheirButtonsAndGo()
	{
		StartMenu();
		PopUp popUp = CandyCave.popUp;
		List<string> answers = new List<string>();
		Action<string, string, string> answer = (shown, button, answered) => {
			Driver.Run(1f);
			Assert.True(Shows(shown), shown);
			TapOn(button);
			Assert.False(Shows(shown), shown);
			if (answered != null) {
				Assert.Equal(answered, answers.Last());
			}
		};

		CandyCave.instance.identity.SetCheckpoint(30);
		CandyCave.RateIfNeeded();
		answer(Text("LIKE_GAME_BLURB"), Text("RATE_US"), null);
		CandyCave.MultiplayerPrompt();
		Driver.Run(1f);
		TapOn(Text("MULTIPLAYER_EXPLAIN"), 1f);
		answer(Text("MULTIPLAYER_BLURB_2"), "x.png", null);
		CandyCave.latestVersion = CandyCave.version + 1;
		CandyCave.CheckVersion();
		answer(Text("UPDATE_BLURB"), Text("UPDATE"), null);
		Assert.Equal(2, logged.Count(l => l.StartsWith("OpenURL ")));

		InventoryItem key = new InventoryItem("KY1");
		CandyCave.PickupItem(key);
		CandyCave.SpendGemOrItemPopup("KY1", 5, 1, () => answers.Add("unlocked"));
		answer(Text("UNLOCK_TEXT_2"), Text("UNLOCK_TEXT_1") + " Cave Key", "unlocked");
		Assert.DoesNotContain(key, CandyCave.GetInventory());
		popUp.AddRecipe("RCO1", 0.3f, -100f, true, () => answers.Add("recipe"));
		answer(Text("ADD_RECIPE"), Text("CONFIRM"), "recipe");
		popUp.Congratulate("SET_COLLECT_BLURB", "GET_REWARD", "diamond-xlarge.png", 3, true, 0.5f, -100f, true, null, () => answers.Add("reward"));
		answer(Text("SET_COLLECT_BLURB"), Text("GET_REWARD"), "reward");
		popUp.Info("COLLECT_INFO", "diamond-xlarge.png", 3, 0.3f, -100f, true, () => answers.Add("info"));
		answer(Text("COLLECT_INFO"), "x.png", "info");
		popUp.SpendGems("SPENDGEMS_SPEEDUP", 5, 0.3f, -100f, true, () => answers.Add("spent"));
		answer(Text("SPENDGEMS_SPEEDUP"), Text("UNLOCK_TEXT_1") + " 5", "spent");
		popUp.ShowItemInfo("AS1", "Candy Coat", "A warm coat.", Color.white, 0.3f, -100f, true, () => answers.Add("item"));
		answer("A warm coat.", "x.png", "item");

		TapOn("settings-button.png");
		TapOn("tutorial-button.png");
		answer(Text("LOAD_TUTORIAL"), "x.png", null);
		Assert.Equal(new[] { 5 }, built);
	}
}
