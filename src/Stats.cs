using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// An enemy's entry of the enemy table: its health and the weights of the items it drops.
/// </summary>
public class Stats
{
	public float health;
	public Dictionary<string, float> drops = new Dictionary<string, float>();

	public Stats(Hashtable entry)
	{
		health = Convert.ToSingle(entry["health"]);
		foreach (DictionaryEntry pair in (Hashtable)entry["drops"]) {
			drops.Add((string)pair.Key, Convert.ToSingle(pair.Value));
		}
	}
}
