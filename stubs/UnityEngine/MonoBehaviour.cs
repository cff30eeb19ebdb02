// Stands in for the Unity engine's Behaviour and MonoBehaviour: enabled state, messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				isEnabled = value;
				if (this is MonoBehaviour && go != null) go.Activated();
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		[NonSerialized] internal bool awoken, started;
		[NonSerialized] bool live;

		internal void Enabled(bool now)
		{
			if (now == live) return;
			live = now;
			Send(now ? "OnEnable" : "OnDisable");
		}

		// Calls the named message if this behaviour's class declares it (any access level).
		internal bool Send(string message, params object[] args)
		{
			string key = GetType().FullName + "." + message + args.Length;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (c.Name == message && c.GetParameters().Length == args.Length) { m = c; break; }
				methods[key] = m;
			}
			if (m == null) return false;
			try
			{
				object r = m.Invoke(this, args);
				if (r is IEnumerator) StartCoroutine((IEnumerator)r);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
			}
			return true;
		}

		/// <summary>
		/// Nothing is returned here, unlike Unity's StartCoroutine, which returns the Coroutine so
		/// that it can be yielded on or stopped.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine(this, routine);
			Driver.coroutines.Add(c);
			c.Step();
		}
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal bool done;
		internal int startFrame;
		readonly IEnumerator routine;
		float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			startFrame = Time.frameCount;
			this.routine = routine;
		}

		// Runs the routine up to its next yield, if what it waits for is over.
		internal void Step()
		{
			if (done) return;
			if (!owner || !owner.gameObject.activeInHierarchy) { done = true; return; }
			if (Time.time + 1e-4f < resumeAt) return;
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception ex)
			{
				Debug.LogError(ex.ToString());
				done = true;
				return;
			}
			if (!more) { done = true; return; }
			if (routine.Current is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)routine.Current).seconds;
		}
	}
}
