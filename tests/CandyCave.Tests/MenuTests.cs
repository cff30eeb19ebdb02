/*
 * Drives the start menu through the Game helpers: each test starts the menu on a fresh data
 * folder, taps images or texts, advances time with Driver.Run, and asserts which screens and texts
 * show. Some tests quit and start again on the same folder to check that candy, items and settings
 * survive a restart. The popup tests call CandyCave and PopUp directly and then answer each prompt
 * by tapping its button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class MenuTests
{
	[Fact]
	public void TapToPlayStopsTheMusicAndLoadsTheGameLevel()
	{
		// The menu starts with its own track playing, so the check after the play tap shows that
		// the tap stopped the music.
		StartMenu(NewDataPath());
		Assert.True(MusicController.playing);
		Assert.Equal("inMenuMusic", MusicController.track);

		Tap("tap-to-play-button.png", 0.1f);
		// The play tap must load level 2 and create the Garden instance there.
		Assert.Equal(2, Application.loadedLevel);
		Assert.True(Garden.instance != null);
		Assert.False(MusicController.playing);
	}

	[Fact]
	public void MarketAvatarAndForgeButtonsOpenTheirScreensAndTheMenuComesBack()
	{
		StartMenu(NewDataPath());
		// The inventory icon shows only while the market is open, as the checks after the market
		// tap and the home tap confirm.
		Assert.False(Shows("inventory-icon.png"));

		Tap("marketplace-icon.png");
		Assert.True(MarketUI.instance.open);
		Assert.False(EnterMenuUI.instance.open);
		Assert.False(Shows("tap-to-play-button.png"));
		Assert.True(Shows("inventory-icon.png"));
		Tap("home-icon.png");
		Assert.False(MarketUI.instance.open);
		Assert.True(EnterMenuUI.instance.open);
		Assert.True(Shows("tap-to-play-button.png"));
		Assert.False(Shows("inventory-icon.png"));
		// After the animated return, the larger hit box round the icon takes a tap beside it.
		TapHitBox("marketplace-icon.png");
		Assert.True(MarketUI.instance.open);
		Tap("home-icon.png");

		// Avatar and forge screens follow the same pattern. The forge also opens the inventory,
		// and home must still bring the menu back.
		Tap("avatar-icon.png");
		Assert.True(AvatarUI.instance.open);
		Assert.False(EnterMenuUI.instance.open);
		Tap("home-icon.png");
		Assert.False(AvatarUI.instance.open);
		Assert.True(Shows("tap-to-play-button.png"));
		TapHitBox("avatar-icon.png");
		Assert.True(AvatarUI.instance.open);
		Tap("home-icon.png");

		Tap("forge-icon.png");
		Assert.True(ForgeUI.instance.showing);
		Assert.True(InventoryUI.instance.open);
		Tap("home-icon.png");
		Assert.False(ForgeUI.instance.showing);
		Assert.True(EnterMenuUI.instance.open);
		Assert.True(Shows("tap-to-play-button.png"));
	}

	/// <summary>
	/// Moves the tap 37 units along y from the icon's centre, then runs one second so the opened
	/// screen has settled before the caller asserts.
	/// </summary>
	static void TapHitBox(string icon)
	{
		Driver.Tap(Centre(icon) - new Vector2(0, 37));
		Driver.Run(1f);
	}

	[Fact]
	public void TopBarCountsFollowChangesAndItsPlusButtonsOpenTheBank()
	{
		StartMenu(NewDataPath());
		// Earning and spending go through CandyCave, and the top bar must show each new total: 25
		// candy and 7 gems, then 20 after spending 5.
		CandyCave.EarnCandy(25);
		CandyCave.EarnGems(7);
		Assert.True(Shows("25", "7"));
		CandyCave.SpendCandy(5);
		Assert.True(Shows("20"));

		// Each of the two plus buttons, picked by index 0 and then 1, must open the same bank with
		// the bucket offer, and x must close it again.
		for (int plus = 0; plus < 2; plus++) {
			Tap("plus-icon.png", 1f, plus);
			Assert.True(Shows("buy-bucket.png", "$4.99"));
			Tap("x.png");
			Assert.False(Shows("buy-bucket.png"));
		}
		// Zeroing the last free-gem time makes the free offer available, so the $0.00 button asks
		// for a video. With no video service it shows the notice, and the gem count stays 7.
		CandyCave.lastGetFreeGems = 0;
		Tap("plus-icon.png");
		Tap("$0.00");
		Assert.True(Shows(Text("VIDEO_SERVICE_NA"), "7"));
	}

	[Fact]
	public void TheMarketSellsTheShopsGoodsAndBuysItemsBack()
	{
		string dataPath = NewDataPath();
		StartMenu(dataPath);
		// 130 candy buys the 80 hat and the 30 key, leaving 20, which is too little for the shop's
		// second key.
		CandyCave.EarnCandy(130);
		Tap("marketplace-icon.png");
		Assert.True(Shows("item-gumdrop-hat.png", "80", "item-cave-key.png", "30"));
		Tap("item-gumdrop-hat.png");
		Tap("item-cave-key.png");
		// 20 candy left: the shop's key (behind the inventory's) is refused.
		Tap("item-cave-key.png", 1f, 1);
		Assert.True(Shows(Text("INSUFFICIENT_FUNDS_CANDY"), "20"));
		Driver.Run(2f);
		Tap("x.png");
		// The owned key's resale price is 15, half its cost of 30. Selling it lifts 20 to 35.
		Tap("item-cave-key.png");
		Assert.True(Shows("15", Text("SELL")));
		Tap(Text("SELL"));
		Assert.Equal(35, CandyCave.instance.identity.GetCandy());

		// A restart on the same folder must read back 35 candy and an inventory that holds only
		// AS2, because the key was sold.
		Driver.Quit();
		StartMenu(dataPath);
		Assert.Equal(35, CandyCave.instance.identity.GetCandy());
		Assert.Equal(new[] { "AS2" }, CandyCave.GetInventory().Select(item => item.id));
		// 22 more items fill the inventory, so the market refuses the key with the full notice and
		// candy stays at 35.
		for (int i = 0; i < 22; i++) {
			CandyCave.PickupItem(new InventoryItem("AS1"));
		}
		Tap("marketplace-icon.png");
		Tap("item-cave-key.png");
		Assert.True(Shows(Text("INVENTORY_FULL")));
		Assert.Equal(35, CandyCave.instance.identity.GetCandy());
	}

	[Fact]
	public void SettingsTogglesChangeAndKeepMusicAndSoundAndTheOtherButtonsDoTheirJobs()
	{
		string dataPath = NewDataPath();
		StartMenu(dataPath);
		Tap("settings-button.png", 1.5f);
		Tap("settings-button.png", 1.5f);
		// Turning both toggles off changes the stored settings, stops the music at once and swaps
		// both buttons to their off images.
		Tap("music-button.png");
		Tap("sound-button.png");
		Assert.False(CandyCave.GetMusicSetting());
		Assert.False(CandyCave.GetSFXSetting());
		Assert.False(MusicController.playing);
		Assert.True(Shows("music-button-off.png", "sound-button-off.png"));

		// Each of the three share buttons must log exactly one OpenURL line.
		Tap("facebook-button.png");
		Tap("twitter-button.png");
		Tap("email-button.png");
		Assert.Equal(3, log.Count(l => l.StartsWith("OpenURL ")));
		Tap("credits-button.png");
		Assert.True(Shows("Sam Porter"));
		Tap("x.png");
		Assert.False(Shows("Sam Porter"));
		// The second x, given 1.5 s, closes the settings panel and its dimmer, not just the
		// credits.
		Tap("x.png", 1.5f);
		Assert.False(Shows("music-button-off.png"));
		Assert.False(Shows("dimmer"));

		// After the restart, the music setting read from disk keeps the music silent, and the off
		// button turns it back on and starts it.
		Driver.Quit();
		StartMenu(dataPath);
		Assert.False(CandyCave.GetMusicSetting());
		Assert.False(MusicController.playing);
		Tap("settings-button.png");
		Assert.True(Shows("sound-button-off.png"));
		Tap("music-button-off.png");
		Assert.True(CandyCave.GetMusicSetting());
		Assert.True(MusicController.playing);
	}

	[Fact]
	public void ToastPopUpsComeAndGoAndTheCandyAndGemOnesThenOpenTheBank()
	{
		StartMenu(NewDataPath());
		PopUp popUp = CandyCave.popUp;
		string[] toasts = { Text("INVENTORY_FULL"), Text("INSUFFICIENT_FUNDS_ITEM") + " Cave Key" };
		// The first toast comes from InventoryFull. The second comes from an unlock with KY1,
		// which the inventory lacks. Both must show together and be gone after 4 s without opening
		// the bank.
		popUp.InventoryFull();
		CandyCave.SpendGemOrItemPopup("KY1", 5, 1);
		Driver.Run(0.6f);
		Tap(Text("UNLOCK_TEXT_1") + " Cave Key", 0.6f);
		Assert.True(Shows(toasts));
		Driver.Run(4f);
		Assert.DoesNotContain(toasts, toast => Shows(toast));
		Assert.False(Shows("buy-bucket.png"));

		// Candy and gem shortfalls differ from the item toast: once their toast fades the bank
		// opens, so x closes it before the next round.
		foreach (bool gems in new[] { false, true }) {
			popUp.InsuffientFunds(1f, 0.3f, -101f, gems);
			Driver.Run(1f);
			Assert.True(Shows(Text(gems ? "INSUFFICIENT_FUNDS_GEMS" : "INSUFFICIENT_FUNDS_CANDY")));
			Driver.Run(2f);
			Assert.False(Shows(Text(gems ? "INSUFFICIENT_FUNDS_GEMS" : "INSUFFICIENT_FUNDS_CANDY")));
			Assert.True(Shows("buy-bucket.png"));
			Tap("x.png");
		}
	}

	[Fact]
	public void PromptPopUpsAnswerTheirButtonsAndGo()
	{
		StartMenu(NewDataPath());
		PopUp popUp = CandyCave.popUp;
		List<string> answers = new List<string>();
		// Waits for the prompt, taps its button with 1.5 s to settle, checks that the prompt is
		// gone and, when a name is given, that the last callback recorded is that one.
		Action<string, string, string> answer = (shown, button, answered) => {
			Driver.Run(1f);
			Assert.True(Shows(shown), shown);
			Tap(button, 1.5f);
			Assert.False(Shows(shown), shown);
			if (answered != null) {
				Assert.Equal(answered, answers.Last());
			}
		};

		// Checkpoint 30 is far enough for RateIfNeeded to prompt.
		CandyCave.instance.identity.SetCheckpoint(30);
		CandyCave.RateIfNeeded();
		answer(Text("LIKE_GAME_BLURB"), Text("RATE_US"), null);
		CandyCave.MultiplayerPrompt();
		Driver.Run(1f);
		Tap(Text("MULTIPLAYER_EXPLAIN"));
		answer(Text("MULTIPLAYER_BLURB_2"), "x.png", null);
		CandyCave.latestVersion = CandyCave.version + 1;
		CandyCave.CheckVersion();
		answer(Text("UPDATE_BLURB"), Text("UPDATE"), null);
		// By this point the prompts' buttons must have opened two URLs.
		Assert.Equal(2, log.Count(l => l.StartsWith("OpenURL ")));

		// With the key held, the unlock prompt takes it out of the inventory and runs the
		// callback.
		InventoryItem key = new InventoryItem("KY1");
		CandyCave.PickupItem(key);
		CandyCave.SpendGemOrItemPopup("KY1", 5, 1, () => answers.Add("unlocked"));
		answer(Text("UNLOCK_TEXT_2"), Text("UNLOCK_TEXT_1") + " Cave Key", "unlocked");
		Assert.DoesNotContain(key, CandyCave.GetInventory());
		// Each remaining PopUp prompt takes a callback that records a word, so answer can check
		// that the right one ran after its button.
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

		// Dismissing the tutorial prompt with x must leave the player on the real identity, not a
		// temporary one.
		Tap("settings-button.png");
		Tap("tutorial-button.png");
		answer(Text("LOAD_TUTORIAL"), "x.png", null);
		Assert.False(CandyCave.IsUsingTempIdentity());
	}
}
