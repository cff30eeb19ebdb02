using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level's scene object: the parent of every actor in it. It spawns enemies and items, probes the
/// ground and removes actors, and carries the level number. Only one exists at a time.
/// </summary>
public class World : MonoBehaviour
{
	public int level = 1;
	public List<GameObject> enemyPrefabs;

	private static int enemyCount = 0;

	void Awake()
	{
		CandyCave.world = this;
	}

	void Update()
	{
		// Collectable sets this throttle to 10 when it plays its effect; it counts down here.
		if (Collectable.canPlayCollect > 0) {
			Collectable.canPlayCollect--;
		}
	}

	/// <summary>
	/// Spawns the enemy prefab whose EnemyID is enemyName. A null encodedNetworkID makes a new one;
	/// publish sends the world's state to the peers on the next update.
	/// </summary>
	public Enemy SpawnEnemy(Vector3 position, string enemyName, string encodedNetworkID, bool publish, float yRotation)
	{
		foreach (GameObject prefab in enemyPrefabs) {
			if (prefab.GetComponent<Enemy>().EnemyID == enemyName) {
				GameObject go = (GameObject)Instantiate(prefab, position, Quaternion.Euler(0, yRotation, 0));
				go.transform.parent = transform;
				Enemy enemy = go.GetComponent<Enemy>();
				if (encodedNetworkID == null) {
					encodedNetworkID = "e" + CandyCaveNet.GetNetworkID() + "_" + enemyCount;
					enemyCount++;
				}
				enemy.encodedNetworkID = encodedNetworkID;
				if (publish) {
					CandyCave.DoPublishUpdate();
				}
				return enemy;
			}
		}
		CandyCave.Log("No enemy prefab: " + enemyName);
		return null;
	}

	/// <summary>
	/// Spawns the item's prefab; candy flies out from the point and lands nearby.
	/// </summary>
	public GameObject SpawnItem(Vector3 position, string itemID)
	{
		InventoryItemDescription description = InventoryItemDescription.Lookup(itemID);
		GameObject go = CandyCave.Instantiate(description.prefabName, position, Quaternion.identity, true);
		Collectable collectable = go.GetComponent<Collectable>();
		if (collectable != null) {
			float angle = Random.value * Mathf.PI * 2f;
			collectable.GenerateNetworkID();
			collectable.SetDestination(new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)), 1.5f);
		} else {
			go.GetComponent<ItemPickup>().itemID = itemID;
		}
		CandyCave.DoPublishUpdate();
		return go;
	}

	/// <summary>
	/// Casts a ray down onto the ground (the first solid collider below the point). Over a hole
	/// the hit has no collider.
	/// </summary>
	public RaycastHit GetInfoAtPoint(Vector3 point)
	{
		RaycastHit ground = new RaycastHit();
		float nearest = float.MaxValue;
		foreach (RaycastHit hit in Physics.RaycastAll(new Ray(point + Vector3.up * 10f, Vector3.down), 100f)) {
			if (!hit.collider.isTrigger && hit.distance < nearest) {
				nearest = hit.distance;
				ground = hit;
			}
		}
		return ground;
	}

	public void DestroyActor(ITransmittable actor)
	{
		actor.RemoveSelf();
	}

	/// <summary>
	/// The state of every actor in the world, by network id.
	/// </summary>
	public Map Encode()
	{
		Map state = new Map();
		foreach (ITransmittable actor in GetComponentsInChildren<ITransmittable>()) {
			if (actor.GetEncodedNetworkID() != null) {
				state[actor.GetEncodedNetworkID()] = actor.Encode();
			}
		}
		return state;
	}

	/// <summary>
	/// Hands each actor its state from a peer's Encode.
	/// </summary>
	public void Decode(Dictionary<string, object> state)
	{
		foreach (ITransmittable actor in GetComponentsInChildren<ITransmittable>()) {
			object data;
			if (actor.GetEncodedNetworkID() != null && state.TryGetValue(actor.GetEncodedNetworkID(), out data)) {
				actor.Decode((Dictionary<string, object>)data);
			}
		}
	}

	public Enemy FindEnemy(string encodedNetworkID)
	{
		foreach (Enemy enemy in GetComponentsInChildren<Enemy>()) {
			if (enemy.encodedNetworkID == encodedNetworkID) {
				return enemy;
			}
		}
		return null;
	}
}
