// Stands in for the third-party JSON script (JSONEncoderDecoder.JSON); parsing is done by System.Text.Json.
using System.Collections;
using System.Text.Json;

namespace JSONEncoderDecoder
{
	public class JSON
	{
		/// <summary>
		/// Objects become Hashtables that keep the JSON key order, arrays ArrayLists, numbers boxed floats.
		/// Bad input gives null.
		/// </summary>
		public static object JsonDecode(string json)
		{
			if (json == null) {
				return null;
			}
			try {
				using (JsonDocument doc = JsonDocument.Parse(json)) {
					return Decode(doc.RootElement);
				}
			} catch (JsonException) {
				return null;
			}
		}

		static object Decode(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				Table table = new Table();
				foreach (JsonProperty p in e.EnumerateObject()) {
					table[p.Name] = Decode(p.Value);
				}
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray()) {
					list.Add(Decode(item));
				}
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				return (float)e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		/// <summary>
		/// A Hashtable that enumerates its entries in the order they were added.
		/// </summary>
		class Table : Hashtable
		{
			ArrayList order = new ArrayList();

			public override object this[object key] {
				set {
					if (!ContainsKey(key)) {
						order.Add(key);
					}
					base[key] = value;
				}
			}

			public override IDictionaryEnumerator GetEnumerator()
			{
				ArrayList list = new ArrayList();
				foreach (object key in order) {
					list.Add(new DictionaryEntry(key, base[key]));
				}
				return new Enumerator(list);
			}
		}

		class Enumerator : IDictionaryEnumerator
		{
			ArrayList entries;
			int index = -1;

			public Enumerator(ArrayList entries)
			{
				this.entries = entries;
			}

			public DictionaryEntry Entry {
				get { return (DictionaryEntry)entries[index]; }
			}

			public object Key {
				get { return Entry.Key; }
			}

			public object Value {
				get { return Entry.Value; }
			}

			public object Current {
				get { return Entry; }
			}

			public bool MoveNext()
			{
				index++;
				return index < entries.Count;
			}

			public void Reset()
			{
				index = -1;
			}
		}
	}
}
