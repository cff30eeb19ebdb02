// Stands in for the Unity engine's audio types; they keep clips and play state, no sound is made.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		[NonSerialized] float startTime = float.NegativeInfinity;

		public bool isPlaying { get { return clip != null && (loop ? startTime > float.NegativeInfinity : Time.time - startTime < clip.length); } }

		public void Play() { startTime = Time.time; }
		public void Stop() { startTime = float.NegativeInfinity; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			Destroy(go, clip != null ? clip.length : 0f);
		}
	}
}
