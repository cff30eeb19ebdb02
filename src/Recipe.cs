using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A recipe of the "recipes" table. Its id is the id of the Recipe-type item that teaches it.
/// A recipe with an inputID also takes an item of that type and forges the reward from it.
/// </summary>
public class Recipe {

	public static Dictionary<string, Recipe> recipes;

	public string id;
	public string rewardID;
	public string inputID;
	public float time;
	public int amount;
	public Color tint;
	public List<RecipeItem> recipe;

	/// <summary>
	/// Reads the recipes and then their sets once; later calls keep the same objects.
	/// </summary>
	public static void LoadRecipeLookup() {
		if(recipes == null) {
			recipes = new Dictionary<string, Recipe>();
			foreach(DictionaryEntry entry in CandyCave.LoadResourceTable("recipes")) {
				recipes.Add((string)entry.Key, new Recipe((string)entry.Key, (Hashtable)entry.Value));
			}
			RecipeSet.LoadRecipeSets();
		}
	}

	public static Recipe Lookup(string id) {
		LoadRecipeLookup();
		Recipe r;
		recipes.TryGetValue(id, out r);
		return r;
	}

	private Recipe(string id, Hashtable data) {
		this.id = id;
		rewardID = (string)data["rewardID"];
		inputID = (string)data["inputID"];
		time = Convert.ToSingle(data["time"]);
		amount = Convert.ToInt32(data["amount"]);
		tint = Color.white;
		ArrayList rgb = (ArrayList)data["tint"];
		if(rgb != null) {
			tint = new Color(Convert.ToSingle(rgb[0]), Convert.ToSingle(rgb[1]), Convert.ToSingle(rgb[2]));
		}
		recipe = new List<RecipeItem>();
		foreach(Hashtable item in (ArrayList)data["recipe"]) {
			recipe.Add(new RecipeItem { id = (string)item["id"], amount = Convert.ToInt32(item["amount"]) });
		}
	}

	public bool IsInput(InventoryItem item) {
		return item != null && item.type.ToString() == inputID;
	}

	/// <summary>
	/// A new item on every call. Null when the recipe needs an input item and this one does not fit.
	/// </summary>
	public InventoryItem GetReward(InventoryItem inputItem) {
		string rewardId = rewardID;
		if(inputID != null) {
			if(!IsInput(inputItem)) {
				return null;
			}
			rewardId = inputItem.id;
		}
		InventoryItem reward = new InventoryItem(rewardId);
		reward.tint = tint;
		reward.amount = amount;
		return reward;
	}

	/// <summary>
	/// Null when the name comes from the input item.
	/// </summary>
	public string GetRewardItemName() {
		InventoryItem reward = GetReward(null);
		return reward != null ? reward.name : null;
	}
}
