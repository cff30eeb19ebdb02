// Stands in for the Unity engine's Input and Screen; the Driver sets the mouse, the touch, the keys and the screen size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		internal static bool held, wasHeld, down, up;
		internal static Vector3 pointer, lastPointer;
		internal static List<KeyCode> pendingKeys = new List<KeyCode>(), keys = new List<KeyCode>();

		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

		public static Touch[] touches { get; private set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		// Works out this frame's edges and the touch that mirrors the mouse.
		internal static void NextFrame()
		{
			down = held && !wasHeld;
			up = !held && wasHeld;
			wasHeld = held;
			Vector2 delta = pointer - lastPointer;
			mousePosition = pointer;
			lastPointer = pointer;
			keys = pendingKeys;
			pendingKeys = new List<KeyCode>();
			if (!held && !up) touches = new Touch[0];
			else
			{
				TouchPhase phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : delta != Vector2.zero ? TouchPhase.Moved : TouchPhase.Stationary;
				touches = new[] { new Touch { position = pointer, deltaPosition = down ? Vector2.zero : delta, phase = phase } };
			}
		}

		internal static void Reset()
		{
			held = wasHeld = down = up = false;
			pointer = lastPointer = mousePosition = Vector3.zero;
			pendingKeys.Clear();
			keys.Clear();
			touches = new Touch[0];
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 960;
		public static int height { get; internal set; } = 640;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}
}
