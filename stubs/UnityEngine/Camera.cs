// Stands in for the Unity engine's Camera: a plain orthographic or perspective projection from its transform.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Driver.objects.ToArray())
					if (go.activeInHierarchy && go.CompareTag("MainCamera"))
						foreach (Camera c in go.GetComponents<Camera>()) if (c.enabled) return c;
				return null;
			}
		}

		/// <summary>
		/// Read-only and always taken from the screen size here, unlike Unity, where aspect can
		/// also be set.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// Half the view's height at the given distance in front of the camera.
		float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(c.z);
			return new Vector3((c.x / (h * aspect) + 1f) * 0.5f * Screen.width, (c.y / h + 1f) * 0.5f * Screen.height, c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			float vx = position.x / Screen.width * 2f - 1f, vy = position.y / Screen.height * 2f - 1f;
			return transform.position + transform.rotation * new Vector3(vx * h * aspect, vy * h, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.forward : near - transform.position;
			return new Ray(near, dir);
		}
	}
}
