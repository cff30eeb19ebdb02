/*
 * Assembles the two level scenes in code from new GameObjects and components. BuildMain and
 * BuildTutorial both start with BuildWorld, which puts the camera, world, ground and player under
 * a Level root and the goblin enemy template under a Prefabs root. Each builder then adds its own
 * screen components and hands them the World or effect objects they need through fields. Prefabs
 * is never switched on, so everything under it stays inactive and serves only as a template.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the level scenes: 2 ("main", a level run with its in-scene checks) and 4 (the tutorial level).
/// Like Scenes, objects are built inactive and switched on once their fields are set.
/// </summary>
public static class Level {
	public static void BuildMain() {
		GameObject prefabs = Inactive("Prefabs");
		World world;
		// The level root is still inactive here; it is switched on at the end together with the
		// other roots.
		GameObject level = BuildWorld(prefabs, out world);

		GameObject screens = Inactive("Screens");
		Garden garden = screens.AddComponent<Garden>();
		// Garden gets the same World instance that BuildWorld handed back, the one inside this
		// scene's level root.
		garden.world = world;
		garden.levelUpScreen = screens.AddComponent<levelUp>();
		// The effect sits under prefabs, which is never activated, so it stays inactive in the
		// hierarchy.
		garden.levelUpScreen.effect = Child("LevelUpEffect", prefabs);
		garden.deathScreen = screens.AddComponent<DeathUI>();
		screens.AddComponent<InGameTopMenuUI>();
		screens.AddComponent<InGameDebugUI>();

		GameObject inventory = Inactive("Inventory");
		inventory.AddComponent<InventoryUI>().isInGame = true;
		inventory.AddComponent<InGameHomeButton>();

		GameObject tests = Inactive("Tests");
		ItemTests itemTests = tests.AddComponent<ItemTests>();
		itemTests.world = world;
		// Starts as an empty list rather than null.
		itemTests.TestObjects = new List<GameObject>();
		tests.AddComponent<CollectableIsInARecipeTest>();
		tests.AddComponent<RecipeIsInRecipeSetTest>();

		// Roots go live only after every field above is set, and the level comes first, ahead of
		// the roots whose components refer to its World.
		level.SetActive(true);
		screens.SetActive(true);
		inventory.SetActive(true);
		tests.SetActive(true);
	}

	/// <summary>
	/// The tutorial has no Garden, inventory or test roots; its screens root holds the top menu,
	/// the debug UI and a TutorialController wired to the completion screen.
	/// </summary>
	public static void BuildTutorial() {
		GameObject prefabs = Inactive("Prefabs");
		World world;
		GameObject level = BuildWorld(prefabs, out world);

		GameObject screens = Inactive("Screens");
		screens.AddComponent<InGameTopMenuUI>();
		screens.AddComponent<InGameDebugUI>();
		TutorialCompleteUI complete = screens.AddComponent<TutorialCompleteUI>();
		complete.effect = Child("TutorialCompleteEffect", prefabs);
		screens.AddComponent<TutorialController>().tutorialComplete = complete;

		level.SetActive(true);
		screens.SetActive(true);
	}

	/// <summary>
	/// The level camera, the world with its ground, and the main player; the enemy prefab waits under prefabs,
	/// which stays inactive.
	/// </summary>
	static GameObject BuildWorld(GameObject prefabs, out World world) {
		GameObject level = Inactive("Level");

		GameObject camObj = Child("Main Camera", level);
		camObj.tag = "MainCamera";
		camObj.AddComponent<Camera>();
		// The camera looks along (0, -12, 8), which is exactly the origin minus its position, so
		// the world origin is in the middle of the view, seen about 56 degrees below the
		// horizontal.
		camObj.transform.position = new Vector3(0f, 12f, -8f);
		camObj.transform.rotation = Quaternion.LookRotation(new Vector3(0f, -12f, 8f));

		// Enemy.Awake looks its stats up by EnemyID, so the ID is set here while the goblin is
		// still inactive under prefabs.
		GameObject goblin = Child("goblin", prefabs);
		goblin.tag = "Enemy";
		goblin.AddComponent<SphereCollider>().isTrigger = true;
		goblin.AddComponent<Enemy>().EnemyID = "goblin";

		GameObject worldObj = Child("World", level);
		world = worldObj.AddComponent<World>();
		// The goblin is the only enemy template World gets.
		world.enemyPrefabs = new List<GameObject> { goblin };

		GameObject ground = Child("Ground", worldObj);
		// A 16 by 1 by 16 box centred at y = -0.5, so its top face lies at y = 0 and covers -8 to
		// 8 on x and z.
		ground.AddComponent<BoxCollider>().size = new Vector3(16f, 1f, 16f);
		ground.transform.position = new Vector3(0f, -0.5f, 0f);

		GameObject player = Child("Player", level);
		player.tag = "Player";
		player.AddComponent<SphereCollider>().isTrigger = true;
		player.AddComponent<Rigidbody>();
		player.AddComponent<Player>().isMainPlayer = true;

		return level;
	}

	/// <summary>
	/// A root object with no parent, deactivated right after creation; the builders switch such
	/// roots on once they are wired.
	/// </summary>
	static GameObject Inactive(string name) {
		GameObject obj = new GameObject(name);
		obj.SetActive(false);
		return obj;
	}

	/// <summary>
	/// The new object's own active flag stays on, so it goes live when its root does.
	/// </summary>
	static GameObject Child(string name, GameObject parent) {
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent.transform;
		return obj;
	}
}
