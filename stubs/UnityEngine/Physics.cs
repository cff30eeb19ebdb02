// Stands in for the Unity engine's physics queries: colliders, rigidbodies, raycasts, overlaps and trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;

		public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal virtual bool Raycast(Ray ray, out float distance, out Vector3 normal) { distance = 0f; normal = Vector3.zero; return false; }
	}

	public class BoxCollider : Collider
	{
		/// <summary>
		/// There is no center offset here, so the box is always centred on its transform, unlike
		/// Unity's BoxCollider, which has a center property.
		/// </summary>
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				var b = new Bounds(transform.position, Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
				return b;
			}
		}

		internal override bool Raycast(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 lo = size * -0.5f, hi = size * 0.5f, n = Vector3.zero;
			float tMin = 0f, tMax = float.MaxValue;
			distance = 0f;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i], s = -1f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
				if (t1 > tMin) { tMin = t1; n = Vector3.zero; n[i] = s; }
				tMax = Mathf.Min(tMax, t2);
				if (tMin > tMax) return false;
			}
			if (n == Vector3.zero) return false;
			Vector3 sc = transform.lossyScale;
			distance = tMin;
			normal = (transform.rotation * new Vector3(n.x / sc.x, n.y / sc.y, n.z / sc.z)).normalized;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		/// <summary>
		/// Like the box, the sphere has no center offset and always sits on its transform's
		/// position.
		/// </summary>
		public float radius = 0.5f;

		internal Vector3 worldCenter { get { return transform.position; } }
		internal float worldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
		public override Bounds bounds { get { return new Bounds(worldCenter, Vector3.one * worldRadius * 2f); } }

		internal override bool Raycast(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 m = ray.origin - worldCenter;
			float r = worldRadius, b = Vector3.Dot(m, ray.direction), c = m.sqrMagnitude - r * r, disc = b * b - c;
			distance = -b - Mathf.Sqrt(Mathf.Max(disc, 0f));
			normal = (ray.GetPoint(distance) - worldCenter).normalized;
			return c > 0f && disc >= 0f && distance >= 0f;
		}
	}

	/// <summary>
	/// The body holds no data and is never simulated: nothing falls or moves. Here it only makes
	/// trigger messages possible.
	/// </summary>
	public class Rigidbody : Component { }

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		static List<Collider> Colliders(int layerMask)
		{
			var list = new List<Collider>();
			foreach (GameObject go in Driver.objects.ToArray())
				if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
					list.AddRange(go.GetComponents<Collider>());
			return list;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(DefaultRaycastLayers))
			{
				float d;
				Vector3 n;
				if (c.Raycast(ray, out d, out n) && d <= maxDistance)
					hits.Add(new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = c });
			}
			return hits.ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Colliders(-1).FindAll(c => Touch(c, position, radius)).ToArray();
		}

		static bool Touch(Collider c, Vector3 p, float r)
		{
			SphereCollider s = c as SphereCollider;
			if (s != null) return (s.worldCenter - p).magnitude <= s.worldRadius + r;
			// Boxes are tested by their world axis-aligned bounds. A rotated box therefore reaches
			// further than its real shape, while Unity tests the exact shape. The box-against-box
			// case in Overlap uses the same approximation.
			return c.bounds.SqrDistance(p) <= r * r;
		}

		static bool Overlap(Collider a, Collider b)
		{
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa != null) return Touch(b, sa.worldCenter, sa.worldRadius);
			if (sb != null) return Touch(a, sb.worldCenter, sb.worldRadius);
			return a.bounds.Intersects(b.bounds);
		}

		// Sends OnTriggerEnter/Stay/Exit for trigger pairs where one side has a Rigidbody.
		internal static void Triggers()
		{
			List<Collider> all = Colliders(-1);
			var now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
					if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
					if (!Overlap(a, b)) continue;
					var pair = Tuple.Create(a, b);
					now.Add(pair);
					string message = touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
					Tell(a, message, b);
					Tell(b, message, a);
				}
			foreach (var pair in touching)
				if (!now.Contains(pair) && pair.Item1 && pair.Item2)
				{
					Tell(pair.Item1, "OnTriggerExit", pair.Item2);
					Tell(pair.Item2, "OnTriggerExit", pair.Item1);
				}
			touching = now;
		}

		static void Tell(Collider to, string message, Collider other)
		{
			if (!to || !other) return;
			foreach (MonoBehaviour b in to.gameObject.GetComponents<MonoBehaviour>()) if (b.enabled && to) b.Send(message, other);
		}

		internal static void Reset() { touching.Clear(); }
	}
}
