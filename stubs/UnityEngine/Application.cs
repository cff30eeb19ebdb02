// Stands in for the Unity engine's Application, Time, Debug, Resources and Social services.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		internal static int pendingLevel = -1;

		/// <summary>
		/// Settable in this stub, unlike Unity, where it is read-only; Program points it at its
		/// data folder.
		/// </summary>
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "CandyCave");
		public static int loadedLevel { get; internal set; }
		// Set by Quit(); the host reads it and stops.
		public static bool isQuitting { get; internal set; }

		public static void LoadLevel(int index) { pendingLevel = index; }
		public static void Quit() { isQuitting = true; }
		/// <summary>
		/// Only logs the address, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { Driver.log("OpenURL " + url); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Driver.log(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Log(message); }
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; private set; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

		internal TextAsset(byte[] bytes) { this.bytes = bytes; }
	}

	public static class Resources
	{
		// name.json, .txt or .bytes gives a TextAsset, name.png a Texture2D of the image's size.
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string ext in new[] { ".json", ".txt", ".bytes" })
				if (File.Exists(file + ext)) return new TextAsset(File.ReadAllBytes(file + ext)) { name = Path.GetFileName(path) };
			if (!File.Exists(file + ".png")) return null;
			byte[] png = File.ReadAllBytes(file + ".png");
			return new Texture2D(BigEndian(png, 16), BigEndian(png, 20)) { name = Path.GetFileName(path) };
		}

		static int BigEndian(byte[] b, int at) { return b.Length < at + 4 ? 0 : b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
	}

	public static class Social
	{
		public static void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI"); }
	}
}
