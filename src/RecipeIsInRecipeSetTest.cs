using System.Collections.Generic;
using UnityEngine;

//needs to be attached to a gameObject in main
public class RecipeIsInRecipeSetTest : MonoBehaviour {
	
	private RecipeBook book;
	
	//dont need anything if we put all the logic in the start
	
	// Use this for initialization
	void Start () {
		// The lookup must be loaded before the book is built and before the recipe keys are read.
		Recipe.LoadRecipeLookup();
		book = new RecipeBook();
		RunTest();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void RunTest() {
		
		bool passed = false;
		
		List<string> recipesFailed = new List<string>();
		
		foreach (string recipe in Recipe.recipes.Keys)	{
			// A recipe fails when the book returns no set for its key.
			if (book.GetSet(recipe) == null) {
				recipesFailed.Add(recipe);
			}			
		}
		// Passes when no recipe failed. An empty recipe table passes.
		passed = recipesFailed.Count == 0;
		
		//log test result
		if (passed) {
			Debug.Log("RecipeIsInRecipeSet: test passed");
		}
		else {
			Debug.Log("RecipeIsInRecipeSet: test failed: Some recipes are not found in any recipe sets");
			string msg = "RecipeIsInRecipeSet: recipes not in sets: ";
			foreach (string recipe in recipesFailed) {
				msg = msg + recipe + " ";
			}
			Debug.Log(msg);
		}
	}
}
