/*
 * Runs the game from the console. Main picks a data folder, points Application.persistentDataPath
 * at it, gives Driver the scene builder, loads scene 5 and runs one second of frames. It then
 * handles one command per input line until Quit sets isQuitting or input ends; Run maps each
 * command to Driver calls, and At and Number parse its arguments.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: builds the menu scene and runs frames of simulated time, taking commands from standard input.
/// </summary>
public static class Program {
	public static void Main() {
		// An unset or empty CANDYCAVE_DATA falls back to a .candycave folder in the user's home
		// folder.
		string data = Environment.GetEnvironmentVariable("CANDYCAVE_DATA");
		if (string.IsNullOrEmpty(data)) {
			data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".candycave");
		}
		Directory.CreateDirectory(data);
		Application.persistentDataPath = data;
		Driver.sceneBuilder = Scenes.Build;
		Driver.LoadScene(5);
		Driver.Run(1f);

		string line;
		while (!Application.isQuitting && (line = Console.ReadLine()) != null) {
			// Spaces and tabs both separate words, and repeated separators give no empty words, so
			// blank lines are skipped.
			string[] a = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0) {
				continue;
			}
			try {
				Run(a);
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
				Console.WriteLine("? " + line);
			}
		}
		Driver.Quit();
	}

	static void Run(string[] a) {
		switch (a[0]) {
		case "screen": Console.Write(GUI.Describe()); break;
		case "tap": Driver.Tap(At(a, 1)); break;
		// Four numbers: start x and y, then end x and y.
		case "drag": Driver.Drag(At(a, 1), At(a, 3)); break;
		case "wait": Driver.Run(Number(a[1])); break;
		case "key":
			// Escape is the only key accepted; any other name prints the '?' line.
			if (a[1] != "escape") {
				throw new FormatException();
			}
			Driver.KeyDown(KeyCode.Escape);
			Driver.Frame();
			break;
		case "pause": Driver.Pause(true); Driver.Frame(); break;
		case "resume": Driver.Pause(false); Driver.Frame(); break;
		case "quit": Application.Quit(); break;
		default: throw new FormatException();
		}
	}

	static Vector2 At(string[] a, int i) {
		return new Vector2(Number(a[i]), Number(a[i + 1]));
	}

	static float Number(string s) {
		// Invariant culture makes a value such as '0.5' parse the same whatever the machine's
		// locale.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}
}
