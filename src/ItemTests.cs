using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs once on Start. Results only go to the log, and no check stops play.
/// </summary>
public class ItemTests : MonoBehaviour {
	public List<GameObject> TestObjects;
	public World world;
	
	//Icon Spritedata
	private Dictionary<string, SpriteData> spriteData;
	
	//Item Drops Lists
	private List<string> enemyDrops;
	private List<string> chestDrops;
	private List<string> recipeRewards;
	private List<string> shopItems;
	
	// Use this for initialization
	void Start () {
		RunTests();
	}
	
	//Create spriteData (purely for testing: ItemImageIsValidTest)
	private void LoadDummyIconSpriteData() {
		spriteData = new Dictionary<string, SpriteData>();
		
		//add UI icons
		Hashtable iconFrames = CandyCave.LoadResourceTable("uiFrames");
		iconFrames = (Hashtable) iconFrames["frames"];
		foreach (DictionaryEntry de in iconFrames) {
			// Add throws if a frame name appears in both tables. UI frames get false and normal
			// icons get true.
			spriteData.Add((string) de.Key, new SpriteData((string) de.Key, (Hashtable) de.Value, false));
		}
		
		//add normal icons
		iconFrames = CandyCave.LoadResourceTable("iconFrames");
		iconFrames = (Hashtable) iconFrames["frames"];
		foreach (DictionaryEntry de in iconFrames) {
			spriteData.Add((string) de.Key, new SpriteData((string) de.Key, (Hashtable) de.Value, true));
		}
	}
	
	private void LoadEnemiesDropsList() {
		enemyDrops = new List<string>();
		Enemy enemyComponent;
		Stats enemyStats;
		
		Hashtable enemyStatTable = Enemy.GetEnemyStats();
		
		foreach (GameObject enemy in world.enemyPrefabs) {
			enemyComponent = enemy.GetComponent<Enemy>();
			// Every enemy prefab needs an Enemy component and an entry in the stat table, or this
			// line throws.
			enemyStats = new Stats((Hashtable) enemyStatTable[enemyComponent.EnemyID]);
			foreach (string id in enemyStats.drops.Keys) {
				if (!enemyDrops.Contains(id)) {
					enemyDrops.Add(id);
				}
			}
		}
		
		//spot check
		Debug.Log(enemyDrops.Count);
		
	}
	
	private void LoadChestsDropsList() {
		chestDrops = new List<string>();
		DropsList.LoadDropLists();
		
		foreach (DropsList dropList in DropsList.dropLists.Values ) {
			foreach (string id in dropList.items.Keys) {
				if (!chestDrops.Contains(id)) {
					chestDrops.Add(id);
				}
			}
		}
		
	}
	
	private void LoadRecipeRewardsList() {
		//(1 per) recipe id, and book id
		recipeRewards = new List<string>();
		foreach (Recipe recipe in Recipe.recipes.Values) {
			if (!recipeRewards.Contains(recipe.rewardID)) {
				recipeRewards.Add(recipe.rewardID);
			}
		}
		
		// Default recipes are appended without removing repeats. Contains still answers correctly.
		recipeRewards.AddRange(RecipeBook.defaultRecipes);
	}
	
	private void LoadShopItemsList() {
		shopItems = new List<string>();
		foreach (string item in CandyCave.LoadResourceList("shop")) {
			shopItems.Add(item);
		}
	
	}
	
	/// <summary>
	/// Every drop, reward and shop list must be loaded before any test reads it.
	/// </summary>
	private void RunTests() {
		Debug.Log("Running Item specific tests...");
		
		//1.load dummy icons
		LoadDummyIconSpriteData();
		
		//2. load dropslists
		LoadEnemiesDropsList();
		LoadChestsDropsList();
		
		//3. load Recipe rewards
		LoadRecipeRewardsList();
		
		//4. load shop items
		LoadShopItemsList();
		
		//collect list of items (inventoryitems) to test
		List<string> itemDescriptionIds = new List<string>(InventoryItemDescription.descriptions.Keys);
		List<string> itemsThatShouldBeBuildable = new List<string>();
		
		// Only items with a valid icon are checked for attainability. Items without one are left
		// out of both later checks.
		foreach (string id in itemDescriptionIds) {
			if (ItemImageIsValidTest(id)) {
				itemsThatShouldBeBuildable.Add(id);
			}
		}
		
		//These tests can run on every actual item
		
		//run item tests: ItemImageIsValidTest
		Debug.Log("running ItemImageIsValidTest...");
		RunTestOnItems(itemDescriptionIds, ItemImageIsValidTest);
		
		//run item test: ItemPrefabIsValidTest
		Debug.Log("running ItemPrefabIsValidTest...");
		RunTestOnItems(itemDescriptionIds, ItemPrefabIsValidTest);
		
		//run item test: ItemHasNameTest
		Debug.Log("running ItemHasNameTest...");
		RunTestOnItems(itemDescriptionIds, ItemHasNameTest);
		
		//run item test: ItemHasDescriptionTest
		Debug.Log("running ItemHasDescriptionTest...");
		RunTestOnItems(itemDescriptionIds, ItemHasDescriptionTest);
		
		//run item test: ItemIsAttainableInGameTest
		itemsThatShouldBeBuildable.Sort();
		Debug.Log("running ItemIsAttainableInGameTest...");
		RunTestOnItems(itemsThatShouldBeBuildable, ItemIsAttainableInGameTest);
		
		//montages need doodads, so remove them. then test
		itemsThatShouldBeBuildable.RemoveAll(id => id.StartsWith("R"));  // pinkStarMontage pinkStarMontageLarge pinkStarMontageSmall whitePeachMontage whitePeachMontageLarge whitePeachMontageSmall
		Debug.Log("running ItemCanBeCraftedByRecipe...");
		RunTestOnItems(itemsThatShouldBeBuildable, ItemCanBeCraftedByRecipe);
		
		Debug.Log("Item specific tests finished.");
		
	}

	/** 
	 * runs a test on items, logs failed list. expects a list of id strings and a function that takes an item and returns a bool
	*/
	private void RunTestOnItems(List<string> itemsToTest, Func<string, bool> testToRun) {
		// The line is logged even when nothing fails, then with no ids after it.
		string itemsFailed = "items failed: ";
		foreach (string id in itemsToTest) {
			if (!testToRun(id)) {
				itemsFailed = itemsFailed + id + " ";
			}
		}
		Debug.Log(itemsFailed);
	}
	
	
	private bool ItemImageIsValidTest(string id) {
		// Ids come from the description keys, so Lookup is expected to find each one.
		InventoryItemDescription item = InventoryItemDescription.Lookup(id);
		
		//check if imageName exists (icon image exists by name)
		if (item.imageName == null) {
			return false;
		}
		
		return spriteData.ContainsKey(item.imageName);
	}
	
	private bool ItemPrefabIsValidTest(string id) {
		InventoryItemDescription item = InventoryItemDescription.Lookup(id);
		
		//check if prefab exists
		if (item.prefabName == null) {
			return false;
		}
		
		return CandyCave.LookupPrefab(item.prefabName) != null;
	}
	
	private bool ItemHasNameTest(string id) {
		InventoryItemDescription item = InventoryItemDescription.Lookup(id);

		return item.name != null;
	}
	
	private bool ItemHasDescriptionTest(string id) {
		InventoryItemDescription item = InventoryItemDescription.Lookup(id);

		return item.description != null;
	}
	
	private bool ItemIsAttainableInGameTest(string id) {
		return ItemCanBeDroppedByEnemy(id) || ItemCanBeDroppedByChest(id) || ItemCanBeCraftedByRecipe(id) || ItemCanBeBoughtInStore(id);
	}	
	
	private bool ItemCanBeDroppedByEnemy(string id) {
		return enemyDrops.Contains(id);
	}
	
	private bool ItemCanBeDroppedByChest(string id) {
		return chestDrops.Contains(id);
	}
	
	private bool ItemCanBeCraftedByRecipe(string id) {
		return recipeRewards.Contains(id);
	}
	
	private bool ItemCanBeBoughtInStore(string id) {
		return shopItems.Contains(id);
	}
}
