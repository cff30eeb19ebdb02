// Stands in for the Unity engine's player loop: the host and the tests run frames and give input through it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Driver
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static float fixedTime;

		public static Action<int> sceneBuilder;
		public static Action<string> log = Console.WriteLine;

		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go, false);
			objects.Clear();
			coroutines.Clear();
			doomed.Clear();
			Physics.Reset();
			Input.Reset();
			Time.time = Time.deltaTime = fixedTime = 0f;
			Time.frameCount = 0;
			Application.loadedLevel = 0;
			Application.pendingLevel = -1;
			Application.isQuitting = false;
			Random.Reset();
			Screen.width = 960;
			Screen.height = 640;
		}

		public static void LoadScene(int n)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.persistent) DestroyNow(go, true);
			Application.loadedLevel = n;
			if (sceneBuilder != null) sceneBuilder(n);
			Send("OnLevelWasLoaded", n);
		}

		public static void Frame()
		{
			// Every frame advances time by a fixed 1/30 second here, unlike Unity, where
			// Time.deltaTime is the measured length of the previous frame.
			const float dt = 1f / 30f;
			Time.frameCount++;
			Time.time += dt;
			Time.deltaTime = dt;
			Input.NextFrame();
			foreach (MonoBehaviour b in Live())
				if (!b.started)
				{
					b.started = true;
					b.Send("Start");
				}
			Time.deltaTime = Time.fixedDeltaTime;
			for (fixedTime += dt; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
			{
				foreach (MonoBehaviour b in Live()) if (b.started) b.Send("FixedUpdate");
				Physics.Triggers();
			}
			Time.deltaTime = dt;
			foreach (MonoBehaviour b in Live()) if (b.started) b.Send("Update");
			foreach (Coroutine c in coroutines.ToArray()) if (c.startFrame != Time.frameCount) c.Step();
			coroutines.RemoveAll(c => c.done);
			foreach (MonoBehaviour b in Live()) if (b.started) b.Send("LateUpdate");
			foreach (var d in doomed.ToArray())
				if (d.Value <= Time.time)
				{
					doomed.Remove(d);
					DestroyNow(d.Key, true);
				}
			if (Application.pendingLevel >= 0)
			{
				int n = Application.pendingLevel;
				Application.pendingLevel = -1;
				LoadScene(n);
			}
		}

		public static void Run(float seconds)
		{
			for (float end = Time.time + seconds - 1e-4f; Time.time < end; ) Frame();
		}

		public static void Press(Vector2 pos)
		{
			Input.pointer = pos;
			Input.held = true;
		}
		public static void Release(Vector2 pos)
		{
			Input.pointer = pos;
			Input.held = false;
		}
		public static void MoveTo(Vector2 pos) { Input.pointer = pos; }

		public static void Tap(Vector2 screenPos)
		{
			Press(screenPos);
			Frame();
			Release(screenPos);
			Frame();
		}

		public static void Drag(Vector2 from, Vector2 to)
		{
			const int steps = 15;
			Press(from);
			Frame();
			for (int i = 1; i <= steps; i++)
			{
				MoveTo(Vector2.Lerp(from, to, (float)i / steps));
				Frame();
			}
			Release(to);
			Frame();
		}

		public static void KeyDown(KeyCode k) { Input.pendingKeys.Add(k); }
		public static void Pause(bool paused) { Send("OnApplicationPause", paused); }
		public static void Quit() { Send("OnApplicationQuit"); }

		// Enabled behaviours on active objects, in the order they were made.
		static List<MonoBehaviour> Live()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) if (b.enabled && b.awoken) list.Add(b);
			return list;
		}

		static void Send(string message, params object[] args)
		{
			foreach (MonoBehaviour b in Live()) if (b) b.Send(message, args);
		}

		internal static void ScheduleDestroy(Object obj, float time) { doomed.Add(new KeyValuePair<Object, float>(obj, time)); }

		// Destroys an object now: a GameObject with its children and components, or a single component.
		internal static void DestroyNow(Object obj, bool notify)
		{
			if (!obj) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = obj as Component;
				// Destroying a Transform silently does nothing here, while Unity refuses it and
				// logs an error.
				if (c is Transform) return;
				if (c != null)
				{
					if (notify) Gone(c as MonoBehaviour);
					c.gameObject.components.Remove(c);
				}
				obj.destroyed = true;
				return;
			}
			foreach (Transform child in go.transform) DestroyNow(child.gameObject, notify);
			if (notify) foreach (Component c in go.components.ToArray()) Gone(c as MonoBehaviour);
			foreach (Component c in go.components) c.destroyed = true;
			go.transform.SetParentLocal(null);
			go.destroyed = true;
			objects.Remove(go);
		}

		static void Gone(MonoBehaviour b)
		{
			if (b == null || !b.awoken) return;
			b.Enabled(false);
			b.Send("OnDestroy");
		}
	}
}
