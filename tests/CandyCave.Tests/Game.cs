using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

// What the tests share: a game started on a save folder, and the GUI as GUI.Describe() lists it.
public static class Game
{
	// The Debug.Log lines since the last StartGame or StartMenu.
	public static List<string> log = new List<string>();

	public static string NewDataPath()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "CandyCaveTests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		return dataPath;
	}

	// A fresh engine on that save folder with only the CandyCave object, after a second of frames.
	public static void StartGame(string dataPath)
	{
		Reset(dataPath);
		new GameObject("CandyCave").AddComponent<CandyCave>();
		Driver.Run(1f);
	}

	// A fresh engine on that save folder with the menu scene (5) built by the host's scene builder,
	// after a second of frames.
	public static void StartMenu(string dataPath)
	{
		Reset(dataPath);
		Driver.LoadScene(5);
		Driver.Run(1f);
	}

	static void Reset(string dataPath)
	{
		Driver.Reset();
		Tutorial.CompleteCurrentTutorial();
		log.Clear();
		Driver.log = log.Add;
		Application.persistentDataPath = dataPath;
		Driver.sceneBuilder = Scenes.Build;
	}

	public static string Text(string key)
	{
		return (string)GUI.LocalStringData(key)["text"];
	}

	// x, y, w, h of the n-th front-most shown element with that label, or null.
	static int[] Rect(string label, int n)
	{
		foreach (string line in GUI.Describe().Split('\n')) {
			int i = line.LastIndexOf("  ");
			if (i > 0 && line.Substring(0, i) == label && n-- == 0) {
				return line.Substring(i + 2).Trim().Split(' ').Select(int.Parse).ToArray();
			}
		}
		return null;
	}

	public static bool Shows(params string[] labels)
	{
		return labels.All(label => Rect(label, 0) != null);
	}

	public static Vector2 Centre(string label, int n = 0)
	{
		int[] r = Rect(label, n);
		if (r == null) {
			throw new Exception(label + " is not shown:\n" + GUI.Describe());
		}
		return new Vector2(r[0] + r[2] / 2f, r[1] + r[3] / 2f);
	}

	public static void Tap(string label, float wait = 1f, int n = 0)
	{
		Driver.Tap(Centre(label, n));
		Driver.Run(wait);
	}
}
