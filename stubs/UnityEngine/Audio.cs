// Stands in for the Unity engine's audio types; they keep clips, no sound is made.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public void Play() { }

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
