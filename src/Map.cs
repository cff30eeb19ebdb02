using System.Collections.Generic;

/// <summary>
/// A table whose indexer gives null for a missing key.
/// </summary>
public class Map : Dictionary<string, object>
{
	public Map()
	{
	}

	public Map(Dictionary<string, object> source) : base(source ?? new Dictionary<string, object>())
	{
	}

	public new object this[string key] {
		get {
			object value;
			return TryGetValue(key, out value) ? value : null;
		}
		set {
			base[key] = value;
		}
	}
}
