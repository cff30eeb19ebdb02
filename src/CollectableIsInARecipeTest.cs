using System;
using System.Collections.Generic;
using UnityEngine;

//needs to be attached to a gameObject in main
public class CollectableIsInARecipeTest : MonoBehaviour {

	//dont need anything if we put all the logic in the start
	
	// Use this for initialization
	void Start () {
		RunTest();
	}
	
	private void RunTest() {
		// The recipe lookup must be loaded before Recipe.recipes is read below.
		Recipe.LoadRecipeLookup();
		
		bool passed = true;
		List<string> itemsNotFound = new List<string>();
		
		Dictionary<string, bool> collectableIsInARecipe = IsCollectableInARecipe();
		
		// Passes when every collectable appears as an ingredient in some recipe. An empty
		// collectable set passes.
		foreach (string key in collectableIsInARecipe.Keys) {
			if (!collectableIsInARecipe[key]) {
				itemsNotFound.Add(key);
				passed = false;
			}
		}
		

		//log test result
		if (!passed) {
			Debug.Log("CollectableIsInARecipe: test failed: Some collectables are not found in any recipes");
			string msg = "CollectableIsInARecipe: items not in recipes: ";
			foreach (string item in itemsNotFound) {
				msg = msg + item + " ";
			}
			Debug.Log(msg);
		}
		else {
			Debug.Log("CollectableIsInARecipe: test passed");
		}
	}
	
	//we will load all collectables (as keys) and then search recipes. if found, mark as true
	private Dictionary<string, bool> IsCollectableInARecipe() {
		Dictionary<string, bool> collectableIsInARecipe = new Dictionary<string, bool>();
		
		//Load collectables
		List<string> collectablesList = new List<string>(InventoryItemDescription.descriptions.Keys);
		foreach (string itemId in collectablesList) {		
			// Only ids starting with "CO" are treated as collectables.
			if (itemId.StartsWith("CO")) {
				collectableIsInARecipe.Add(itemId, false);
			}
		}
		
		//  load recipes
		List<Recipe> recipes = new List<Recipe>(Recipe.recipes.Values);
		foreach (Recipe r in recipes) {
			foreach (RecipeItem item in r.recipe) {
				// Ingredients that are not collectables are ignored. Repeats in several recipes
				// change nothing.
				if (collectableIsInARecipe.ContainsKey(item.id) && !collectableIsInARecipe[item.id]) {
					collectableIsInARecipe[item.id] = true;
				}
			}
		}
		
		return collectableIsInARecipe;
	}
}
