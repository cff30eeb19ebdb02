using System.Collections.Generic;
using UnityEngine;

// This script combines the children of this game object into one mesh.
// It is particularly useful when you have a model built out of several
// meshes but that model is static.

[AddComponentMenu("Mesh/Combine Children")]

public class CombineChildren : MonoBehaviour
{
    List<GameObject> children;
	List<CombineInstance> combineInstances;

    void Start()
    {
		children = new List<GameObject>();
		combineInstances = new List<CombineInstance>();
		
        foreach (Transform child in transform)
        {
			AddMesh(child);
	        children.Add(child.gameObject);
        }

        // The combined mesh uses each child's world matrix, so it is correct only if this object
        // stays at the world origin with identity transform.
        MeshFilter filter = gameObject.AddComponent<MeshFilter>();
		filter.mesh = new Mesh();
		filter.mesh.CombineMeshes(combineInstances.ToArray());
		// Children are static-batched in place; their renderers are left enabled.
		StaticBatchingUtility.Combine(children.ToArray(), gameObject);
		
		combineInstances.Clear();
		children.Clear();
    }
	
	void AddMesh(Transform transform) {
		MeshFilter meshFilter = transform.GetComponent<MeshFilter>();
		
		if (meshFilter != null) {
			CombineInstance combine = new CombineInstance();
			
			combine.mesh = meshFilter.mesh;
			combine.transform = transform.localToWorldMatrix;
			
			combineInstances.Add(combine);
		}
	}
}
