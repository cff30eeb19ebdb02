/*
 * Keeps four Maps of ids set to true: recipes known, recipes used, sets whose collect reward was
 * claimed and sets whose master reward was claimed. All four are loaded from and written to one
 * file together, in that order. A set counts as collected once every recipe in it is known and
 * mastered once every one has been used, and GetSetReward pays at most one reward per call and
 * marks it claimed.
 */
using System.Collections.Generic;

/// <summary>
/// The player's recipe book: the recipes learned, those crafted at least once and the set
/// rewards claimed, saved under the persistent data path.
/// </summary>
public class RecipeBook {

	/// <summary>
	/// A book with no saved file knows only these recipes; they reach the disk at the first change.
	/// </summary>
	public static string[] defaultRecipes = { "RAW" };

	private string FILE_PATH;
	private Map known, used, collected, mastered;

	public RecipeBook() {
		// Loads the Recipe lookup that GetSet relies on.
		Recipe.LoadRecipeLookup();
		FILE_PATH = CandyCave.persistentDataPath + "/recipes.hex";
		known = new Map();
		used = new Map();
		collected = new Map();
		mastered = new Map();
		if(CandyCaveFile.Exists(FILE_PATH)) {
			List<Dictionary<string, object>> data = CandyCaveFile.Load(FILE_PATH);
			// The four tables are matched by position, so the file must hold them in the order
			// Save writes.
			known = new Map(data[0]);
			used = new Map(data[1]);
			collected = new Map(data[2]);
			mastered = new Map(data[3]);
		} else {
			foreach(string id in defaultRecipes) {
				known[id] = true;
			}
		}
	}

	private void Save() {
		CandyCaveFile.Save(FILE_PATH, new List<Dictionary<string, object>> { known, used, collected, mastered });
	}

	/// <summary>
	/// The set holding the recipe, or null when no set does.
	/// </summary>
	public RecipeSet GetSet(string recipeID) {
		Recipe recipe = Recipe.Lookup(recipeID);
		// An unknown recipe id matches no set and gives null; otherwise the first set containing
		// the recipe is returned.
		foreach(RecipeSet set in RecipeSet.recipeSets.Values) {
			if(recipe != null && set.recipes.Contains(recipe)) {
				return set;
			}
		}
		return null;
	}

	public void AddRecipe(string recipeID) {
		known[recipeID] = true;
		Save();
	}

	public void UseRecipe(string recipeID) {
		used[recipeID] = true;
		Save();
	}

	public bool HasRecipe(string recipeID) {
		// Ids are only ever stored with true, so any non-null value means known.
		return known[recipeID] != null;
	}

	public bool HasUsedRecipe(string recipeID) {
		return used[recipeID] != null;
	}

	public bool HasCollected(string setID) {
		// A set with no recipes counts as collected, since the loop never returns false.
		foreach(Recipe recipe in RecipeSet.Lookup(setID).recipes) {
			if(!HasRecipe(recipe.id)) {
				return false;
			}
		}
		return true;
	}

	public bool HasMastered(string setID) {
		foreach(Recipe recipe in RecipeSet.Lookup(setID).recipes) {
			if(!HasUsedRecipe(recipe.id)) {
				return false;
			}
		}
		return true;
	}

	public bool HasGottenCollectedReward(string setID) {
		return collected[setID] != null;
	}

	public bool HasGottenMasteredReward(string setID) {
		return mastered[setID] != null;
	}

	public bool CanGetCollectReward(string setID) {
		return HasCollected(setID) && !HasGottenCollectedReward(setID);
	}

	public bool CanGetMasterReward(string setID) {
		return HasMastered(setID) && !HasGottenMasteredReward(setID);
	}

	/// <summary>
	/// Pays the set's next reward that is due and unclaimed, collect before master.
	/// </summary>
	public void GetSetReward(string setID) {
		RecipeSet set = RecipeSet.Lookup(setID);
		if(CanGetCollectReward(setID)) {
			Pay(set.collect);
			collected[setID] = true;
		} else if(CanGetMasterReward(setID)) {
			Pay(set.master);
			mastered[setID] = true;
		}
		// The file is rewritten even when no reward was due.
		Save();
	}

	private static void Pay(RecipeSetReward reward) {
		// A reward with any gems pays only gems; otherwise it pays candy.
		if(reward.gems > 0) {
			CandyCave.EarnGems(reward.GetGemReward());
		} else {
			CandyCave.EarnCandy(reward.GetCandyReward());
		}
	}
}
