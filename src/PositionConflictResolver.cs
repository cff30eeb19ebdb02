/*
 * Pushes apart bodies on the XZ plane whose circles overlap. Start caches each child's transform,
 * flat position and radius in parallel lists. FixedUpdate nudges them once per physics step, while
 * ResolveRoomConficts runs the same pairwise pass 250 times on rooms at once. Both write results
 * back at height 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class PositionConflictResolver : MonoBehaviour
{

    /// <summary>
    /// Parallel lists: entry i of each belongs to the same body.
    /// </summary>
    List<Transform> transforms;
    List<Vector2> positions;
    List<float> radii;

    // Use this for initialization
    void Start()
    {
        transforms = new List<Transform>();
        positions = new List<Vector2>();
        radii = new List<float>();
        foreach (Transform t in transform)
        {
            transforms.Add(t);
            positions.Add(new Vector2(t.position.x, t.position.z));
            SphereCollider collider = t.GetComponent<SphereCollider>();
            // Children without a SphereCollider count as radius 1.
            radii.Add(collider != null ? collider.radius : 1f);
            CandyCave.Log("Added body");
        }
    }

    private void FixedUpdate()
    {
        // Allocated fresh each step, so pushes don't carry over between steps.
        Vector2[] displacements = new Vector2[positions.Count];
        int index = 0;
        //For Each body
        foreach (Vector2 pos in positions)
        {
            int indexO = 0;
            //against others
            foreach (Vector2 posOther in positions)
            {
                // Compares positions, not indices: a body skips itself and any other body at
                // exactly the same spot.
                if (posOther != pos)
                {
                    displacements[index] = Resolve(pos, posOther, radii[index], radii[indexO], displacements[index]);
                }
                indexO++;
            }
            index++;
        }
        index = 0;
        while (index < positions.Count)
        {
            // Builds on the cached positions, so moves made to the transforms elsewhere after
            // Start are overwritten here.
            positions[index] += displacements[index];
            transforms[index].position = new Vector3(positions[index].x, 0, positions[index].y);
            index++;
        }
    }

    private static Vector2 Resolve(Vector2 A, Vector2 B, float rA, float rB, Vector2 displacement)
    {
        Vector2 diff = A - B;
        // Each overlapping neighbour adds a fixed 0.5-unit push away from it, whatever the overlap
        // depth; e.g. A (0,0), B (1,0), radii 1 and 1: distance 1 < 2, so A gains (-0.5, 0).
        if (diff.magnitude < rA + rB)
        {
            displacement += diff.normalized * 0.5f;
        }
        return displacement;
    }

    public static void ResolveRoomConficts(List<Room> rooms)
    {
        List<Transform> transforms = new List<Transform>();
        List<Vector2> positions = new List<Vector2>();
        List<float> radii = new List<float>();
        foreach (Room r in rooms)
        {
            transforms.Add(r.go.transform);
            positions.Add(new Vector2(r.go.transform.position.x, r.go.transform.position.z));
            radii.Add(r.radius);
        }
        Vector2[] displacements = new Vector2[positions.Count];
        for (int i = 0; i < 250; i++)
        {
            int index = 0;
            //For Each body
            foreach (Vector2 pos in positions)
            {
                int indexO = 0;
                //against others
                foreach (Vector2 posOther in positions)
                {
                    if (posOther != pos)
                    {
                        displacements[index] = Resolve(pos, posOther, radii[index], radii[indexO], displacements[index]);
                    }
                    indexO++;
                }
                index++;
            }
            // Starting at 1 leaves room 0 where it was, and the others are pushed relative to it.
            index = 1;
            while (index < positions.Count)
            {
                positions[index] += displacements[index];
                // Cleared after each pass so one pass's pushes don't add into the next.
                displacements[index] = Vector2.zero;
                index++;
            }
        }

        // Transforms are only moved once, after all passes.
        int j = 0;
        while (j < positions.Count)
        {
            transforms[j].position = new Vector3(positions[j].x, 0, positions[j].y);
            j++;
        }
    }
}
