// Stands in for the Unity engine's GameObject and Component, with tags, active state and component lookup.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType { Cube, Plane }

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

		public Animation animation { get { return go.animation; } }
		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool persistent;
		bool active = true;
		string tagName = "Untagged";

		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = (Transform)Attach(new Transform());
			Driver.objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		/// <summary>
		/// Any string is accepted as a tag and compared as plain text here, unlike Unity, which
		/// throws when an undefined tag is assigned and logs an error when CompareTag is given one.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value; } }
		public bool CompareTag(string tag) { return tagName == tag; }

		public bool activeSelf { get { return active; } internal set { active = value; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Activated();
		}

		internal Component Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			return c;
		}

		// Brings Awake/OnEnable/OnDisable up to date after a change of active or enabled state.
		internal void Activated()
		{
			bool live = activeInHierarchy;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null) continue;
				if (live && !b.awoken)
				{
					b.awoken = true;
					b.Send("Awake");
				}
				b.Enabled(live && b.enabled);
			}
			foreach (Transform child in transform) child.gameObject.Activated();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = Attach((Component)Activator.CreateInstance(type, true));
			Activated();
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T) return (T)(object)c;
			return default(T);
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components) if (c is T) list.Add((T)(object)c);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>();
			Collect(list);
			return list.ToArray();
		}
		void Collect<T>(List<T> list)
		{
			if (!activeInHierarchy) return;
			list.AddRange(GetComponents<T>());
			foreach (Transform child in transform) child.gameObject.Collect(list);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>().mesh = new Mesh();
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
			// A Plane gets a flat BoxCollider here, 10 by 0 by 10, while Unity gives its plane
			// primitive a MeshCollider.
			go.AddComponent<BoxCollider>().size = type == PrimitiveType.Plane ? new Vector3(10f, 0f, 10f) : Vector3.one;
			return go;
		}
	}
}
