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
		Hashtable table = (Hashtable)entry["drops"];
		if (table != null) {
			foreach (DictionaryEntry pair in table) {
				drops.Add((string)pair.Key, Convert.ToSingle(pair.Value));
			}
		}
	}
}
