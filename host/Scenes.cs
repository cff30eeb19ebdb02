using UnityEngine;

/// <summary>
/// Builds scene n's objects with the components and inspector values that scene holds. Objects are
/// built inactive and switched on once their fields are set, so Awake sees them as in the editor.
/// </summary>
public static class Scenes {
	public static void Build(int n) {
		switch (n) {
		case 2: Level.BuildMain(); break;
		case 4: Level.BuildTutorial(); break;
		case 5: BuildMenu(); break;
		default: Debug.Log("scene " + n + " is not built"); break;
		}
	}

	static void BuildMenu() {
		if (CandyCave.instance == null) {
			BuildCandyCave();
		}

		GameObject camObj = Inactive("Main Camera");
		camObj.tag = "MainCamera";
		camObj.AddComponent<Camera>();
		MainScreenCamera sceneCam = camObj.AddComponent<MainScreenCamera>();
		camObj.transform.position = sceneCam.caveMouthPos;

		GameObject avatarObj = AvatarModel("Avatar");
		Avatar avatar = avatarObj.AddComponent<Avatar>();

		GameObject menu = Inactive("Menu");
		InventoryUI inventory = menu.AddComponent<InventoryUI>();
		inventory.guiCam = GUI.GetGUICamera().gameObject;
		MarketUI market = menu.AddComponent<MarketUI>();
		market.SceneCam = sceneCam;
		ForgeUI forge = menu.AddComponent<ForgeUI>();
		forge.SceneCam = sceneCam;
		AvatarUI avatarUI = menu.AddComponent<AvatarUI>();
		avatarUI.player = avatar;
		avatarUI.plrInv = inventory;
		avatarUI.SceneCam = sceneCam;
		EnterMenuUI enterMenu = menu.AddComponent<EnterMenuUI>();
		enterMenu.SceneCam = sceneCam;
		enterMenu.marketGUI = market;
		enterMenu.avatarGUI = avatarUI;
		enterMenu.forgeGUI = forge;
		menu.AddComponent<TopMenuBarUI>();
		menu.AddComponent<BankUI>();

		camObj.SetActive(true);
		avatarObj.SetActive(true);
		menu.SetActive(true);
	}

	static void BuildCandyCave() {
		GameObject obj = Inactive("CandyCave");
		CandyCave candyCave = obj.AddComponent<CandyCave>();
		candyCave.skintone1 = Colors(new Color(0.98f, 0.87f, 0.76f), new Color(0.87f, 0.67f, 0.5f));
		candyCave.skintone2 = Colors(new Color(0.87f, 0.67f, 0.5f), new Color(0.36f, 0.22f, 0.13f));
		candyCave.healthColors = Colors(Color.red, Color.yellow, Color.green);
		candyCave.hairColors = Colors(new Color(0.1f, 0.07f, 0.05f), new Color(0.55f, 0.33f, 0.15f), new Color(0.98f, 0.88f, 0.55f));
		candyCave.specialHairColors = Colors(Color.red, Color.green, Color.blue);
		obj.SetActive(true);
		// The avatar prefab: a template kept across scenes that InstantiateAvatar clones. It stays active,
		// as a clone keeps its template's active state.
		GameObject avatarPrefab = AvatarModel("AvatarPrefab");
		avatarPrefab.AddComponent<Avatar>();
		Object.DontDestroyOnLoad(avatarPrefab);
		avatarPrefab.SetActive(true);
		candyCave.avatarPrefab = avatarPrefab;
	}

	static GameObject Inactive(string name) {
		GameObject obj = new GameObject(name);
		obj.SetActive(false);
		return obj;
	}

	/// <summary>
	/// An inactive avatar model: its body has the clips and the skin material the Avatar script drives.
	/// </summary>
	static GameObject AvatarModel(string name) {
		GameObject model = Inactive(name);
		GameObject body = new GameObject("body");
		body.transform.parent = model.transform;
		body.AddComponent<Animation>();
		body.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		return model;
	}

	static Gradient Colors(params Color[] colors) {
		Gradient gradient = new Gradient();
		gradient.colorKeys = new GradientColorKey[colors.Length];
		for (int i = 0; i < colors.Length; i++) {
			gradient.colorKeys[i] = new GradientColorKey(colors[i], i / (colors.Length - 1f));
		}
		return gradient;
	}
}
