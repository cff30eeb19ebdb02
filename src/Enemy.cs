/*
 * Tracks a spawned enemy's health and reacts to damage. The first hit that takes health to zero or
 * below counts the defeat, lets the authority spawn a weighted random drop at the enemy's position
 * and asks World to remove the actor. Stats for every enemy type are loaded once and shared, Awake
 * copies this enemy's starting health from its entry, and Decode takes back only health from a
 * network snapshot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A monster of the level. Its health and drops come from the "enemyStats" table under its EnemyID;
/// at no health it counts as defeated, drops an item and leaves the world.
/// </summary>
public class Enemy : Targetable
{
	public string EnemyID;
	public string encodedNetworkID;

	/// <summary>
	/// Loaded on first use by GetEnemyStats and shared by every Enemy.
	/// </summary>
	private static Hashtable enemyStats;

	private Stats stats;
	private float health;

	public static Hashtable GetEnemyStats()
	{
		if (enemyStats == null) {
			enemyStats = CandyCave.LoadResourceTable("enemyStats");
		}
		return enemyStats;
	}

	void Awake()
	{
		// EnemyID must already be set when Awake runs, as Level does before the goblin is ever
		// active.
		stats = new Stats((Hashtable)GetEnemyStats()[EnemyID]);
		health = stats.health;
	}

	public void TakeDamage(float amount)
	{
		// A dead enemy ignores further hits, so the defeat is counted and the drop spawned only
		// once.
		if (IsDead()) {
			return;
		}
		health -= amount;
		if (IsDead()) {
			CandyCave.AddToEnemyDefeatedStat(1);
			// Every peer counts the defeat and removes the actor; only the authority spawns the
			// drop.
			if (CandyCave.IsAuthority()) {
				CandyCave.GetWorld().SpawnItem(transform.position, GetDrop());
			}
			CandyCave.GetWorld().DestroyActor(this);
		}
	}

	/// <summary>
	/// Weighted pick: with drops {a: 1, b: 3}, max is 4; Random.value 0.625 gives r = 2.5, then 1.5
	/// after a and -1.5 after b, so b is returned. No drops gives null, and if rounding leaves r
	/// above zero the last key is returned.
	/// </summary>
	string GetDrop()
	{
		float max = 0;
		foreach (float weight in stats.drops.Values) {
			max += weight;
		}
		float r = Random.value * max;
		string drop = null;
		foreach (KeyValuePair<string, float> pair in stats.drops) {
			drop = pair.Key;
			r -= pair.Value;
			if (r <= 0) {
				break;
			}
		}
		return drop;
	}

	public override bool IsDead()
	{
		return health <= 0;
	}

	public override Vector3 GetPosition()
	{
		return transform.position;
	}

	public override string GetEncodedNetworkID()
	{
		return encodedNetworkID;
	}

	public override Dictionary<string, object> Encode()
	{
		return new Map() {
			{ "@", 3 },
			{ "x", transform.position.x },
			{ "y", transform.position.y },
			{ "z", transform.position.z },
			{ "r", transform.rotation.eulerAngles.y },
			{ "n", EnemyID },
			{ "h", health }
		};
	}

	public override void Decode(Dictionary<string, object> data)
	{
		// 'h' must hold a float, as Encode writes it.
		health = (float)data["h"];
	}

	public override void RemoveSelf()
	{
		Destroy(gameObject);
	}
}
