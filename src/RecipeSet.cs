using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A set of recipes of the "recipeSets" table, with a reward for knowing all of them (collect)
/// and one for having crafted all of them (master).
/// </summary>
public class RecipeSet {

	public static Dictionary<string, RecipeSet> recipeSets;

	public string id;
	public List<Recipe> recipes;
	public RecipeSetReward collect;
	public RecipeSetReward master;

	/// <summary>
	/// Called by Recipe.LoadRecipeLookup, so the sets hold the same Recipe objects as Recipe.recipes.
	/// </summary>
	public static void LoadRecipeSets() {
		recipeSets = new Dictionary<string, RecipeSet>();
		foreach(DictionaryEntry entry in CandyCave.LoadResourceTable("recipeSets")) {
			Hashtable data = (Hashtable)entry.Value;
			RecipeSet set = new RecipeSet();
			set.id = (string)entry.Key;
			set.recipes = new List<Recipe>();
			foreach(string recipeId in (ArrayList)data["recipes"]) {
				set.recipes.Add(Recipe.recipes[recipeId]);
			}
			set.collect = new RecipeSetReward((Hashtable)data["collect"]);
			set.master = new RecipeSetReward((Hashtable)data["master"]);
			recipeSets.Add(set.id, set);
		}
	}

	public static RecipeSet Lookup(string id) {
		RecipeSet set;
		recipeSets.TryGetValue(id, out set);
		return set;
	}
}
