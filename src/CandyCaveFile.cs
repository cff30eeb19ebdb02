/*
 * Saves and loads files for the game, and turns lists of tables into bytes and back. Save and
 * DecodeList work on a list of string-keyed tables: the recursive Write puts a one-byte tag before
 * every value, and Read follows each tag to read the payload, nesting through tables and lists to
 * any depth. Text files go straight to and from disk, and both Save overloads create the target
 * folder first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// File access and the game's own save format: a small tagged binary list of tables.
/// Tables come back as Map, lists as List&lt;object&gt;; int, float, double, bool and string keep their types.
/// </summary>
public static class CandyCaveFile
{
	/// <summary>
	/// Each value's first byte on disk; changing one of these numbers makes files saved earlier
	/// unreadable.
	/// </summary>
	const byte INT = 1, FLOAT = 3, DOUBLE = 4, BOOL = 5, STRING = 6, TABLE = 7, LIST = 8;

	public static bool Exists(string path)
	{
		return File.Exists(path);
	}

	public static void Save(string path, List<Dictionary<string, object>> data)
	{
		CreateFolder(path);
		// The outer List goes through Write's IList branch, so every such file starts with the
		// LIST tag and a count.
		File.WriteAllBytes(path, EncodeList(data));
	}

	public static List<Dictionary<string, object>> Load(string path)
	{
		return DecodeList(File.ReadAllBytes(path));
	}

	public static void Save(string path, string text)
	{
		CreateFolder(path);
		File.WriteAllText(path, text);
	}

	public static string LoadText(string path)
	{
		return File.ReadAllText(path);
	}

	static byte[] EncodeList(List<Dictionary<string, object>> data)
	{
		using (MemoryStream stream = new MemoryStream()) {
			// BinaryWriter writes numbers little-endian and strings as UTF-8 with a length prefix,
			// the layout BinaryReader reads back in Read.
			BinaryWriter writer = new BinaryWriter(stream);
			Write(writer, data);
			writer.Flush();
			return stream.ToArray();
		}
	}

	public static List<Dictionary<string, object>> DecodeList(byte[] data)
	{
		BinaryReader reader = new BinaryReader(new MemoryStream(data));
		// The top level must be a LIST; an empty byte array throws EndOfStreamException on this
		// first read.
		if (reader.ReadByte() != LIST) {
			throw new InvalidDataException("Not a list of tables");
		}
		int count = reader.ReadInt32();
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		for (int i = 0; i < count; i++) {
			// Each element must decode to a table, which Read returns as a Map; any other element
			// throws InvalidCastException.
			list.Add((Dictionary<string, object>)Read(reader));
		}
		return list;
	}

	static void CreateFolder(string path)
	{
		string folder = Path.GetDirectoryName(path);
		// A bare file name has an empty folder part, so nothing is created and the file goes to
		// the working folder.
		if (!string.IsNullOrEmpty(folder)) {
			Directory.CreateDirectory(folder);
		}
	}

	static void Write(BinaryWriter writer, object value)
	{
		if (value is int) {
			// An int 5 is stored as the tag byte 1 followed by 05 00 00 00.
			writer.Write(INT);
			writer.Write((int)value);
		} else if (value is float) {
			// float and double keep separate tags so a float comes back as a float; Identity's
			// cast of skintone depends on that.
			writer.Write(FLOAT);
			writer.Write((float)value);
		} else if (value is double) {
			writer.Write(DOUBLE);
			writer.Write((double)value);
		} else if (value is bool) {
			writer.Write(BOOL);
			writer.Write((bool)value);
		} else if (value is string) {
			writer.Write(STRING);
			writer.Write((string)value);
		} else if (value is IDictionary) {
			IDictionary table = (IDictionary)value;
			writer.Write(TABLE);
			writer.Write(table.Count);
			// Table keys must be strings; a key of any other type throws InvalidCastException
			// here.
			foreach (DictionaryEntry entry in table) {
				writer.Write((string)entry.Key);
				Write(writer, entry.Value);
			}
		} else if (value is IList) {
			IList list = (IList)value;
			writer.Write(LIST);
			writer.Write(list.Count);
			foreach (object item in list) {
				Write(writer, item);
			}
		} else {
			// Any type not handled above, such as long or a custom class, cannot be saved.
			throw new ArgumentException("Cannot save a " + value.GetType());
		}
	}

	static object Read(BinaryReader reader)
	{
		byte tag = reader.ReadByte();
		switch (tag) {
		case INT:
			return reader.ReadInt32();
		case FLOAT:
			return reader.ReadSingle();
		case DOUBLE:
			return reader.ReadDouble();
		case BOOL:
			return reader.ReadBoolean();
		case STRING:
			return reader.ReadString();
		case TABLE:
			// Every table comes back as a Map, whatever dictionary type was saved; a repeated key
			// keeps its last value.
			Map table = new Map();
			int size = reader.ReadInt32();
			for (int i = 0; i < size; i++) {
				string key = reader.ReadString();
				table[key] = Read(reader);
			}
			return table;
		case LIST:
			// Lists come back as List<object>, so a typed list such as List<string> cannot be cast
			// back directly.
			List<object> list = new List<object>();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++) {
				list.Add(Read(reader));
			}
			return list;
		default:
			// Reached on a corrupt tag; running out of bytes in the middle of a value throws
			// EndOfStreamException instead.
			throw new InvalidDataException("Unknown tag " + tag);
		}
	}
}
