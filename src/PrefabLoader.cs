using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The name-to-prefab and name-to-sound registry. Init builds the prefabs in code as inactive templates kept
/// across scenes; Instantiate clones one and makes the clone active. Art and sound are blank placeholders.
/// </summary>
public static class PrefabLoader
{
	static readonly string[] effectNames = { "ItemCraftedEffect", "ElementChangeEffect", "RecipeAddedEffect", "StarsCongratsEffect" };
	static readonly string[] soundNames = { "collect_01_Sound", "collect_02_Sound", "collect_03_Sound", "collect_04_Sound", "collect_05_Sound", "gameOverSound", "levelupSound", "clickSound" };

	static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
	static Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();

	public static void Init()
	{
		foreach (GameObject prefab in prefabs.Values) {
			Object.Destroy(prefab);
		}
		prefabs.Clear();
		sounds.Clear();

		CreatePrefab("CandyCaveNet").AddComponent<CandyCaveNet>();
		foreach (string name in effectNames) {
			CreatePrefab(name);
		}
		CreateCandy();
		foreach (InventoryItemDescription description in InventoryItemDescription.descriptions.Values) {
			if (!prefabs.ContainsKey(description.prefabName)) {
				GameObject item = CreatePrefab(description.prefabName);
				item.AddComponent<SphereCollider>().isTrigger = true;
				item.AddComponent<ItemPickup>();
			}
		}
		foreach (string name in soundNames) {
			sounds[name] = new AudioClip() { name = name };
		}
	}

	/// <summary>
	/// Candy that flies out of a chest and is collected: a trigger with a body and a shadow.
	/// </summary>
	static void CreateCandy()
	{
		GameObject candy = CreatePrefab("CandyItem");
		candy.tag = "Collectable";
		candy.AddComponent<SphereCollider>().isTrigger = true;
		Collectable collectable = candy.AddComponent<Collectable>();
		collectable.body = CreatePart("Body", candy);
		collectable.shadow = CreatePart("Shadow", candy);
		collectable.onDrop = new AnimationClip() { name = "ItemDrop", length = 1f };
		collectable.onFallThrough = new AnimationClip() { name = "ItemFallThrough", length = 1f };
		collectable.onCollectEffect = CreatePrefab("CandyCollectEffect");
	}

	static Transform CreatePart(string name, GameObject parent)
	{
		GameObject part = new GameObject(name);
		part.AddComponent<MeshRenderer>();
		part.transform.parent = parent.transform;
		return part.transform;
	}

	static GameObject CreatePrefab(string name)
	{
		GameObject prefab = new GameObject(name);
		prefab.SetActive(false);
		Object.DontDestroyOnLoad(prefab);
		prefabs[name] = prefab;
		return prefab;
	}

	/// <summary>
	/// An active clone of the named prefab.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation)
	{
		GameObject clone = (GameObject)Object.Instantiate(LookupPrefab(prefabName), position, rotation);
		clone.SetActive(true);
		return clone;
	}

	public static GameObject LookupPrefab(string name)
	{
		GameObject prefab;
		prefabs.TryGetValue(name, out prefab);
		return prefab;
	}

	public static AudioClip LookupAudioPrefab(string name)
	{
		AudioClip clip;
		sounds.TryGetValue(name, out clip);
		return clip;
	}
}
