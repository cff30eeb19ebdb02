/*
 * Runs the forge from the menu scene: choosing recipes, starting tasks, waiting or paying gems to
 * finish them, collecting, set rewards and notification bells. Items go straight into the
 * inventory with CandyCave.PickupItem, and crafting either taps the forge button or shows a recipe
 * with ShowRecipeTask and taps the CRAFT text. Quitting the Driver and calling OpenForge again
 * restarts the game on the same save, which is how the bell and unfinished task tests check what
 * is kept.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class ForgeTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so every test gets its own path, shared by all its
	/// OpenForge calls.
	/// </summary>
	string dataPath = NewDataPath();

	// The menu scene (started afresh on the same saved data), with the forge opened by its button.
	void OpenForge()
	{
		StartMenu(dataPath);
		Tap("forge-icon.png", 2f);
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
		Tap(Text("CRAFT"), 0.5f);
	}

	static void ShowForgeHalf()
	{
		Tap("forge-button.png");
	}

	[Fact]
	public void ChooseARecipeAndCraftItWhenEveryIngredientIsHeld()
	{
		OpenForge();
		Assert.True(Shows("forge-recipe-set-holder.png"));
		Tap("item-wrapped-candy.png");
		Assert.True(Shows("Wrapped Candy", "item-candy-heart.png"));

		// The grey button still takes a tap: without an AH6 it shows the missing Candy Heart and
		// starts nothing, while with one it uses the heart up and starts a RAW task.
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
		Assert.True(Shows(ForgeUI.GetTimeAsString(task.GetRemainingSeconds()), "forge-icon-clock.png"));
	}

	[Fact]
	public void WaitOrSpeedUpWithGemsThenCollect()
	{
		OpenForge();
		Give("AH6", 2);
		Craft("RAW");
		// Crafted 11 seconds apart, the first RAW task is ready and the second isn't, so a RAW
		// task takes at most 11 seconds.
		Driver.Run(11f);
		Craft("RAW");
		ShowForgeHalf();
		ForgeTask waited = CandyCave.forge.itemsBeingForged[0], sped = CandyCave.forge.itemsBeingForged[1];
		Assert.True(waited.isReady && !sped.isReady && Shows("Collect!"));

		// Too few gems: the premium bank opens instead. Only the running task shows its clock.
		CandyCave.SpendGems(CandyCave.instance.identity.GetGems());
		Tap("forge-icon-clock.png", 0.5f);
		Tap(Text("UNLOCK_TEXT_1") + " 1");
		Assert.True(Shows(Text("BANK")));
		Assert.False(sped.isReady);
		CandyCave.ClosePremiumBank();
		Driver.Run(1f);

		// With 3 gems the one-gem speed-up goes through, making the task ready and leaving 2 gems.
		CandyCave.EarnGems(3);
		Tap("forge-icon-clock.png", 0.5f);
		Tap(Text("UNLOCK_TEXT_1") + " 1");
		Assert.True(sped.isReady);
		Assert.Equal(2, CandyCave.instance.identity.GetGems());

		// Two collects give 6 AW, so each RAW task yields 3, and both tasks leave the forge.
		Tap("forge-collect-button.png", 0.5f);
		Tap("forge-collect-button.png", 0.5f);
		Assert.Equal(6, Held("AW"));
		Assert.Equal(0, CandyCave.forge.GetNumItemsBeingForged());
		Driver.Run(1f);
		Assert.False(Shows("loading-circle.png"));
	}

	[Fact]
	public void SetRewardsArePaidWhenCollectedAndWhenMasteredOnceEach()
	{
		OpenForge();
		Identity identity = CandyCave.instance.identity;
		RecipeBook book = CandyCave.instance.recipeBook;
		int gems = identity.GetGems(), candy = identity.GetCandy();
		// Adding both recipes completes set1's collection, and the pop-up's continue pays its 2
		// gems; the master reward is not given yet.
		ForgeUI.instance.AddRecipe(new InventoryItem("RAH6"));
		ForgeUI.instance.AddRecipe(new InventoryItem("RAH9"));
		Driver.Run(1f);
		Tap("level-complete-continue-blank.png");
		Assert.Equal(gems + 2, identity.GetGems());
		Assert.True(book.HasGottenCollectedReward("set1") && !book.HasGottenMasteredReward("set1"));
		// The header's info and the pop-up on mastering show the master reward, on the pop-up.
		Tap("Master");
		Assert.True(Shows(Text("MASTER_INFO"), "candy-xlarge.png", "100"));
		Tap("x.png");

		Give("AH6", 2);
		Give("AW", 4);
		Craft("RAW");
		Craft("RAH6");
		// Asking for the set reward before the last recipe is crafted pays no candy.
		book.GetSetReward("set1");
		Assert.Equal(candy, identity.GetCandy());
		Craft("RAH9");
		Driver.Run(1f);
		Assert.True(Shows(Text("SET_MASTER_BLURB"), "candy-xlarge.png"));
		// The 100 must lie between 0 and 80 pixels from the box-girl image's centre, measured as
		// the difference of their y values.
		Assert.InRange(Centre("100").y - Centre("box-girl-blank.png").y, 0, 80);
		Tap("level-complete-continue-blank.png");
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
		// The inactive bell turns notifying on and schedules key 0 at the task's end time with
		// intent data forge; the active bell undoes all three, and the bell is turned on again
		// before the quit.
		Tap("forge-icon-bell-inactive.png");
		Assert.True(task.shouldNotify && task.notificationSet);
		Assert.Equal(task.endTime, NotificationHelper.scheduled[0].fireTime);
		Assert.Equal("forge", NotificationHelper.scheduled[0].intentData);
		Tap("forge-icon-bell-active.png");
		Assert.False(task.shouldNotify || task.notificationSet || NotificationHelper.scheduled.ContainsKey(0));
		Tap("forge-icon-bell-inactive.png");

		// After a restart the task's own bell shows active while always-notify is off.
		Driver.Quit();
		OpenForge();
		ShowForgeHalf();
		Assert.True(CandyCave.forge.itemsBeingForged[0].notificationSet && Shows("forge-icon-bell-active.png"));

		// Turning always-notify on shows both the toggle bar and the bell as active, and both
		// survive the next restart.
		Tap("forge-notification-toggle-bar-inactive.png");
		Assert.True(CandyCave.instance.identity.GetShouldAlwaysNotify());
		Assert.True(Shows("forge-notification-toggle-bar-active.png", "forge-icon-bell-active.png"));

		Driver.Quit();
		OpenForge();
		ShowForgeHalf();
		Assert.True(CandyCave.instance.identity.GetShouldAlwaysNotify() && CandyCave.forge.itemsBeingForged[0].notificationSet);
		Assert.True(Shows("forge-notification-toggle-bar-active.png", "forge-icon-bell-active.png"));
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
		// The load is run again after the restart, and the list must still hold one task, not two,
		// with the saved end time and its remaining time on screen.
		CandyCave.forge.LoadItemsBeingForged();
		ShowForgeHalf();
		ForgeTask task = CandyCave.forge.itemsBeingForged[0];
		Assert.Equal(1, CandyCave.forge.GetNumItemsBeingForged());
		Assert.Equal(end, task.endTime);
		Assert.False(task.isReady);
		Assert.True(Shows(ForgeUI.GetTimeAsString(task.GetRemainingSeconds())));
	}
}
