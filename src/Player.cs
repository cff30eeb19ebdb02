using UnityEngine;

/// <summary>
/// A player character in the level. The main player of this device registers itself with CandyCave
/// under the network id the server gave this peer. It walks to its destination.
/// </summary>
public class Player : MonoBehaviour
{
	public int networkID;
	public bool isMainPlayer;
	public float speed = 4f;
	public float health = 10f;

	private Vector3 startPosition;
	private Vector3 destination;

	void Start()
	{
		startPosition = destination = transform.position;
		if (isMainPlayer) {
			networkID = CandyCaveNet.GetNetworkID();
			CandyCave.SetMainPlayer(this);
			CandyCave.AddPlayer(networkID, this);
		}
	}

	void Update()
	{
		Vector3 toGo = destination - transform.position;
		float step = speed * Time.deltaTime;
		transform.position = toGo.magnitude <= step ? destination : transform.position + toGo.normalized * step;
	}

	public bool IsDead()
	{
		return health <= 0;
	}

	/// <summary>
	/// Takes the character out of the level; CandyCave's player list is left to the caller.
	/// </summary>
	public void RemoveFromGame()
	{
		Destroy(gameObject);
	}

	public void GotoStartPosition()
	{
		transform.position = destination = startPosition;
	}

	public void SetDestination(Vector3 destination)
	{
		this.destination = destination;
	}

	public Vector3 GetPosition()
	{
		return transform.position;
	}
}
