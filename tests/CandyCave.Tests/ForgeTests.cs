using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ForgeTests
{
	string dir = Path.Combine(Path.GetTempPath(), "cc-forge-" + Guid.NewGuid().ToString("N"));

	// The menu scene (started afresh on the same saved data), with the forge opened by its button.
	void OpenForge()
	{
		Directory.CreateDirectory(dir);
		Driver.Reset();
		Application.persistentDataPath = dir;
		Driver.sceneBuilder = Scenes.Build;
		Driver.LoadScene(5);
		Driver.Run(1f);
		Tap("forge-icon.png", 2f);
	}

	// A point at fraction fx across the front-most shown element with that label (buttons carry
	// their label text in the middle).
	static Vector2 Find(string label, float fx, int n)
	{
		foreach (string line in GUI.Describe().Split('\n')) {
			int i = line.LastIndexOf("  ");
			if (i > 0 && line.Substring(0, i) == label && n-- == 0) {
				int[] r = line.Substring(i + 2).Trim().Split(' ').Select(int.Parse).ToArray();
				return new Vector2(r[0] + r[2] * fx, r[1] + r[3] / 2f);
			}
		}
		throw new Exception(label + " is not shown:\n" + GUI.Describe());
	}

	static bool Shows(string label)
	{
		return GUI.Describe().Split('\n').Any(line => line.StartsWith(label + "  "));
	}

	static void Tap(string label, float wait = 0.5f, float fx = 0.5f, int n = 0)
	{
		Driver.Tap(Find(label, fx, n));
		Driver.Run(wait);
	}

	static string Text(string key)
	{
		return (string)GUI.LocalStringData(key)["text"];
	}

	static void Give(string id, int n)
	{
		for (int i = 0; i < n; i++) {
			CandyCave.PickupItem(new InventoryItem(id));
		}
	}

	static int Held(string id)
	{
		return CandyCave.instance.inventory.inventory.Where(item => item.id == id).Sum(item => item.amount);
	}

	static void Craft(string recipeID)
	{
		ForgeUI.instance.ShowRecipeTask(Recipe.Lookup(recipeID));
		Tap(Text("CRAFT"));
	}

	static void ShowForgeHalf()
	{
		Tap("forge-button.png", 1f, 0.95f);
	}

	[Fact]
	public void ChooseARecipeAndCraftItWhenEveryIngredientIsHeld()
	{
		OpenForge();
		Assert.True(Shows("forge-recipe-set-holder.png"));
		Tap("item-wrapped-candy.png");
		Assert.True(Shows("Wrapped Candy") && Shows("item-candy-heart.png"));

		Tap("forge-button-grey.png");
		Assert.True(Shows(Text("INSUFFICIENT_FUNDS_ITEM") + " Candy Heart"));
		Assert.Equal(0, CandyCave.forge.GetNumItemsBeingForged());

		Driver.Run(2f);
		Give("AH6", 1);
		Tap("forge-button-grey.png");
		Assert.Equal(0, Held("AH6"));
		Assert.Equal(1, CandyCave.forge.GetNumItemsBeingForged());
		ShowForgeHalf();
		ForgeTask task = CandyCave.forge.itemsBeingForged[0];
		Assert.Equal("RAW", task.id);
		Assert.True(Shows(ForgeUI.GetTimeAsString(task.GetRemainingSeconds())) && Shows("forge-icon-clock.png"));
	}

	[Fact]
	public void WaitOrSpeedUpWithGemsThenCollect()
	{
		OpenForge();
		Give("AH6", 2);
		Craft("RAW");
		Driver.Run(11f);
		Craft("RAW");
		ShowForgeHalf();
		ForgeTask waited = CandyCave.forge.itemsBeingForged[0], sped = CandyCave.forge.itemsBeingForged[1];
		Assert.True(waited.isReady && !sped.isReady && Shows("Collect!"));

		// Too few gems: the premium bank opens instead. The ready row keeps its clock icon, so the
		// second one is the running task's.
		CandyCave.SpendGems(CandyCave.instance.identity.GetGems());
		Tap("forge-icon-clock.png", 0.5f, 0.5f, 1);
		Tap(Text("UNLOCK_TEXT_1") + " 1");
		Assert.True(Shows(Text("BANK")));
		Assert.False(sped.isReady);
		CandyCave.ClosePremiumBank();
		Driver.Run(1f);

		CandyCave.EarnGems(3);
		Tap("forge-icon-clock.png", 0.5f, 0.5f, 1);
		Tap(Text("UNLOCK_TEXT_1") + " 1");
		Assert.True(sped.isReady);
		Assert.Equal(2, CandyCave.instance.identity.GetGems());

		Tap("forge-collect-button.png", 0.5f, 0.1f);
		Tap("forge-collect-button.png", 0.5f, 0.1f);
		Assert.Equal(6, Held("AW"));
		Assert.Equal(0, CandyCave.forge.GetNumItemsBeingForged());
	}

	[Fact]
	public void SetRewardsArePaidWhenCollectedAndWhenMasteredOnceEach()
	{
		OpenForge();
		Identity identity = CandyCave.instance.identity;
		RecipeBook book = CandyCave.instance.recipeBook;
		int gems = identity.GetGems(), candy = identity.GetCandy();
		ForgeUI.instance.AddRecipe(new InventoryItem("RAH6"));
		ForgeUI.instance.AddRecipe(new InventoryItem("RAH9"));
		Driver.Run(1f);
		Tap("level-complete-continue-blank.png", 1f, 0.1f);
		Assert.Equal(gems + 2, identity.GetGems());
		Assert.True(book.HasGottenCollectedReward("set1") && !book.HasGottenMasteredReward("set1"));

		Give("AH6", 2);
		Give("AW", 4);
		Craft("RAW");
		Craft("RAH6");
		book.GetSetReward("set1");
		Assert.Equal(candy, identity.GetCandy());
		Craft("RAH9");
		Driver.Run(1f);
		Tap("level-complete-continue-blank.png", 1f, 0.1f);
		Assert.Equal(candy + 100, identity.GetCandy());
		Assert.True(book.HasGottenMasteredReward("set1"));

		book.GetSetReward("set1");
		Assert.Equal(gems + 2, identity.GetGems());
		Assert.Equal(candy + 100, identity.GetCandy());
	}

	[Fact]
	public void NotifyBellAndAlwaysNotifyKeepTheirState()
	{
		OpenForge();
		Give("AH6", 1);
		Craft("RAW");
		ShowForgeHalf();
		ForgeTask task = CandyCave.forge.itemsBeingForged[0];
		Tap("forge-icon-bell-inactive.png");
		Assert.True(task.shouldNotify && task.notificationSet);
		Assert.Equal(task.endTime, NotificationHelper.scheduled[0].fireTime);
		Assert.Equal("forge", NotificationHelper.scheduled[0].intentData);
		Tap("forge-icon-bell-active.png");
		Assert.False(task.shouldNotify || task.notificationSet || NotificationHelper.scheduled.ContainsKey(0));

		Tap("forge-notification-toggle-bar-inactive.png");
		Assert.True(CandyCave.instance.identity.GetShouldAlwaysNotify() && task.notificationSet);
		Assert.True(Shows("forge-notification-toggle-bar-active.png") && Shows("forge-icon-bell-active.png"));

		Driver.Quit();
		OpenForge();
		ShowForgeHalf();
		Assert.True(CandyCave.instance.identity.GetShouldAlwaysNotify() && CandyCave.forge.itemsBeingForged[0].notificationSet);
		Assert.True(Shows("forge-notification-toggle-bar-active.png") && Shows("forge-icon-bell-active.png"));
	}

	[Fact]
	public void RestartKeepsAnUnfinishedTaskWithItsEndTime()
	{
		OpenForge();
		Give("AH6", 1);
		Craft("RAW");
		double end = CandyCave.forge.itemsBeingForged[0].endTime;

		Driver.Quit();
		OpenForge();
		CandyCave.forge.LoadItemsBeingForged();
		ShowForgeHalf();
		ForgeTask task = CandyCave.forge.itemsBeingForged[0];
		Assert.Equal(1, CandyCave.forge.GetNumItemsBeingForged());
		Assert.Equal(end, task.endTime);
		Assert.False(task.isReady);
		Assert.True(Shows(ForgeUI.GetTimeAsString(task.GetRemainingSeconds())));
	}

	[Fact]
	public void InSceneRecipeChecksPassOnTheShippedData()
	{
		List<string> log = new List<string>();
		Driver.Reset();
		Driver.log = log.Add;
		GameObject checks = new GameObject("Checks");
		checks.AddComponent<CollectableIsInARecipeTest>();
		checks.AddComponent<RecipeIsInRecipeSetTest>();
		Driver.Frame();
		Assert.Contains("CollectableIsInARecipe: test passed", log);
		Assert.Contains("RecipeIsInRecipeSet: test passed", log);
	}
}
