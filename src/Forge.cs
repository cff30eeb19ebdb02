using System;
using System.Collections.Generic;

/// <summary>
/// The forge: up to MAX_FORGE timed tasks, each turning a recipe's ingredients into its reward.
/// Tasks are saved under the persistent data path until their reward is collected.
/// </summary>
public class Forge {

	public const int MAX_FORGE = 5;

	public ForgeTask[] itemsBeingForged;

	private string FILE_PATH;

	public Forge() {
		Recipe.LoadRecipeLookup();
		FILE_PATH = CandyCave.persistentDataPath + "/forge.hex";
	}

	/// <summary>
	/// Restores the saved tasks once; the forge outlives the scenes that call this again.
	/// </summary>
	public void LoadItemsBeingForged() {
		if(itemsBeingForged == null) {
			itemsBeingForged = new ForgeTask[MAX_FORGE];
			if(CandyCaveFile.Exists(FILE_PATH)) {
				foreach(Dictionary<string, object> saved in CandyCaveFile.Load(FILE_PATH)) {
					Map data = new Map(saved);
					string input = (string)data["input"];
					ForgeTask task = new ForgeTask(Recipe.Lookup((string)data["id"]), input != null ? new InventoryItem(input) : null, (double)data["start"], (double)data["end"]);
					task.shouldNotify = (bool)data["shouldNotify"];
					task.notificationSet = (bool)data["notificationSet"];
					itemsBeingForged[(int)data["slot"]] = task;
				}
			}
		}
	}

	private void Save() {
		List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
		for(int i = 0; i < MAX_FORGE; i++) {
			ForgeTask task = itemsBeingForged[i];
			if(task != null) {
				Map entry = new Map();
				entry["slot"] = i;
				entry["id"] = task.id;
				if(task.inputItem != null) {
					entry["input"] = task.inputItem.id;
				}
				entry["start"] = task.startTime;
				entry["end"] = task.endTime;
				entry["shouldNotify"] = task.shouldNotify;
				entry["notificationSet"] = task.notificationSet;
				data.Add(entry);
			}
		}
		CandyCaveFile.Save(FILE_PATH, data);
	}

	public void CheckForgeTimers() {
		double now = CandyCaveNet.GetTime();
		foreach(ForgeTask task in itemsBeingForged) {
			if(task != null && !task.isReady && now >= task.endTime) {
				task.isReady = true;
			}
		}
	}

	public int GetNumItemsBeingForged() {
		int count = 0;
		foreach(ForgeTask task in itemsBeingForged) {
			if(task != null) {
				count++;
			}
		}
		return count;
	}

	public int GetTaskForgeSlot(ForgeTask task) {
		return Array.IndexOf(itemsBeingForged, task);
	}

	/// <summary>
	/// Null when the recipe can be crafted, else the id of a missing ingredient or, with
	/// checkInput, the inputID when the input item does not fit.
	/// </summary>
	public string RecipeCheck(string recipeID, InventoryItem inputItem, bool checkInput) {
		Recipe recipe = Recipe.Lookup(recipeID);
		foreach(RecipeItem item in recipe.recipe) {
			if(!CandyCave.instance.inventory.Contains(item.id, item.amount)) {
				return item.id;
			}
		}
		if(checkInput && recipe.inputID != null && !recipe.IsInput(inputItem)) {
			return recipe.inputID;
		}
		return null;
	}

	/// <summary>
	/// Takes the ingredients (and the input item when the recipe uses one) and starts a task in
	/// the first free slot. Null when the forge is full or the recipe cannot be crafted.
	/// </summary>
	public ForgeTask ForgeItem(string recipeID, InventoryItem inputItem) {
		int slot = Array.IndexOf(itemsBeingForged, null);
		if(slot < 0 || RecipeCheck(recipeID, inputItem, true) != null) {
			return null;
		}
		Recipe recipe = Recipe.Lookup(recipeID);
		foreach(RecipeItem item in recipe.recipe) {
			InventoryUI.instance.RemoveOrDecrement(item.id, item.amount);
		}
		if(recipe.inputID != null) {
			InventoryUI.instance.RemoveItem(inputItem);
		} else {
			inputItem = null;
		}
		double now = CandyCaveNet.GetTime();
		ForgeTask task = new ForgeTask(recipe, inputItem, now, now + recipe.time);
		itemsBeingForged[slot] = task;
		CandyCave.instance.recipeBook.UseRecipe(recipeID);
		Save();
		return task;
	}

	/// <summary>
	/// Puts a ready task's reward into the inventory and frees its slot. False when the task is
	/// not ready or the inventory refuses the reward.
	/// </summary>
	public bool CompleteTask(ForgeTask task) {
		int slot = GetTaskForgeSlot(task);
		if(slot < 0 || !task.isReady || !CandyCave.PickupItem(task.recipe.GetReward(task.inputItem))) {
			return false;
		}
		itemsBeingForged[slot] = null;
		Save();
		return true;
	}

	/// <summary>
	/// Finishes the task now; the caller has already spent the gems.
	/// </summary>
	public void SpeedUp(ForgeTask task) {
		CancelNotifyMe(task);
		task.endTime = CandyCaveNet.GetTime();
		task.isReady = true;
		Save();
	}

	public void NotifyMe(ForgeTask task) {
		if(!task.notificationSet && !task.isReady) {
			CandyCave.RequestNotificationPermission();
			NotificationHelper.Schedule(GetTaskForgeSlot(task), task.endTime, "forge");
			task.notificationSet = true;
			Save();
		}
	}

	public void CancelNotifyMe(ForgeTask task) {
		if(task.notificationSet) {
			NotificationHelper.Cancel(GetTaskForgeSlot(task));
			task.notificationSet = false;
			Save();
		}
	}
}
