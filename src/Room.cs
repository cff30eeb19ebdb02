using UnityEngine;

/// <summary>
/// A room of a level layout: its object and the radius it keeps clear of other rooms.
/// </summary>
public class Room
{
	public GameObject go;
	public float radius;
}
