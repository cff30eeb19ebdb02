// Stands in for the Unity engine's animation types (legacy Animation, Animator, AnimationCurve); they keep clips and time, nothing moves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only Once and Loop exist in this stub; Unity also has Default, PingPong and ClampForever.
	/// </summary>
	public enum WrapMode { Once = 1, Loop = 2 }

	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public WrapMode wrapMode;
		float startTime;

		public float length { get { return clip.length; } }
		public float time { get { return Time.time - startTime; } set { startTime = Time.time - value; } }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		WrapMode mode;
		List<AnimationClip> clips = new List<AnimationClip>();
		List<string> names = new List<string>();
		[NonSerialized] Dictionary<string, AnimationState> states;
		[NonSerialized] AnimationState current;

		public WrapMode wrapMode
		{
			get { return mode; }
			set
			{
				mode = value;
				if (states != null) foreach (AnimationState s in states.Values) s.wrapMode = value;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				if (states == null) states = new Dictionary<string, AnimationState>();
				AnimationState s;
				if (states.TryGetValue(name, out s)) return s;
				AnimationClip c = GetClip(name);
				if (c == null) return null;
				s = new AnimationState { name = name, clip = c, wrapMode = mode };
				states[name] = s;
				return s;
			}
		}

		public AnimationClip GetClip(string name)
		{
			int i = names.IndexOf(name);
			if (i >= 0) return clips[i];
			return clip != null && clip.name == name ? clip : null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			int i = names.IndexOf(newName);
			if (i >= 0) clips[i] = clip;
			else
			{
				names.Add(newName);
				clips.Add(clip);
			}
			if (states != null) states.Remove(newName);
		}

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			current = s;
			s.time = 0f;
			return true;
		}
		/// <summary>
		/// fadeLength is ignored and the clip starts at once, unlike Unity, which blends into it
		/// over fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength = 0.3f) { Play(animation); }

		public void Stop()
		{
			current = null;
		}

		public bool isPlaying
		{
			get
			{
				if (current == null) return false;
				return current.wrapMode == WrapMode.Loop || current.time < current.length;
			}
		}
		public bool IsPlaying(string name) { return isPlaying && current.name == name; }
	}

	public class Animator : Behaviour
	{
		/// <summary>
		/// Does nothing in this stub, unlike Unity, where it switches the Animator to the named
		/// state.
		/// </summary>
		public void Play(string stateName) { }
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}

		// Hermite interpolation between the keys around time, clamped at both ends.
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (time > b.time) continue;
				float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
				return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
					+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
	}
}
