// Stands in for the Unity engine's geometry types: Ray, Plane and Bounds.
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 o, d;

		public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }

		/// <summary>
		/// Origin and direction can only be read here, while Unity's Ray also lets both be set.
		/// </summary>
		public Vector3 origin { get { return o; } }
		public Vector3 direction { get { return d; } }
		public Vector3 GetPoint(float distance) { return o + d * distance; }
	}

	public struct Plane
	{
		Vector3 n;
		float d;

		public Plane(Vector3 inNormal, float d) { n = inNormal.normalized; this.d = d; }

		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, n);
			float ndot = -Vector3.Dot(ray.origin, n) - d;
			if (Mathf.Abs(vdot) < 1e-6f)
			{
				enter = 0f;
				return false;
			}
			enter = ndot / vdot;
			return enter > 0f;
		}
	}

	public struct Bounds
	{
		Vector3 c, e;

		public Bounds(Vector3 center, Vector3 size) { c = center; e = size * 0.5f; }

		public Vector3 min { get { return c - e; } }
		public Vector3 max { get { return c + e; } }

		public bool Intersects(Bounds b)
		{
			return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
		}
		public void Encapsulate(Vector3 p)
		{
			Vector3 lo = Vector3.Min(min, p), hi = Vector3.Max(max, p);
			c = (lo + hi) * 0.5f;
			e = (hi - lo) * 0.5f;
		}
		internal float SqrDistance(Vector3 p)
		{
			Vector3 q = Vector3.Min(Vector3.Max(p, min), max);
			return (q - p).sqrMagnitude;
		}
	}
}
