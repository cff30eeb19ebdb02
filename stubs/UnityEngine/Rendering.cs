// Stands in for the Unity engine's rendering types (renderers, materials, textures, meshes); they keep values, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerRight }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] bool ownMaterial;

		public Material material
		{
			get
			{
				// The copy keeps the shared material's name here, while Unity names its
				// per-renderer instance with " (Instance)" appended.
				if (!ownMaterial && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial);
				ownMaterial = true;
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, while Unity's Shader.Find returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Pixels are not stored here, so nothing written can be read back.
		/// </summary>
		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Color32[] colors32 = new Color32[0];

		public void CombineMeshes(CombineInstance[] combine)
		{
			var v = new List<Vector3>();
			var c = new List<Color32>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				foreach (Vector3 p in ci.mesh.vertices) v.Add(ci.transform.MultiplyPoint3x4(p));
				c.AddRange(ci.mesh.colors32);
			}
			vertices = v.ToArray();
			colors32 = c.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public static class StaticBatchingUtility
	{
		// Batching only changes how meshes are drawn; the objects themselves stay as they are.
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
	}

	public static class LayerMask
	{
		/// <summary>
		/// This layer table is fixed here, while Unity takes layer names from the project's tag and
		/// layer settings.
		/// </summary>
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "UILayer" };

		public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }
	}
}
