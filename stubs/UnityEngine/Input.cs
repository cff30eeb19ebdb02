// Stands in for the Unity engine's Input and Screen; the Driver sets the mouse, the touch, the keys and the screen size.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27 }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
	}

	public static class Input
	{
		internal static bool held, wasHeld, down, up;
		internal static Vector3 pointer;
		internal static List<KeyCode> pendingKeys = new List<KeyCode>(), keys = new List<KeyCode>();

		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

		public static Touch[] touches { get; private set; } = new Touch[0];
		public static Touch GetTouch(int index) { return touches[index]; }

		// Works out this frame's edges and the touch that mirrors the mouse.
		internal static void NextFrame()
		{
			down = held && !wasHeld;
			up = !held && wasHeld;
			wasHeld = held;
			mousePosition = pointer;
			keys = pendingKeys;
			pendingKeys = new List<KeyCode>();
			if (!held && !up) touches = new Touch[0];
			else touches = new[] { new Touch { position = pointer } };
		}

		internal static void Reset()
		{
			held = wasHeld = down = up = false;
			pointer = mousePosition = Vector3.zero;
			pendingKeys.Clear();
			keys.Clear();
			touches = new Touch[0];
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 960;
		public static int height { get; internal set; } = 640;
		public static int sleepTimeout;
	}
}
