using UnityEngine;

/// <summary>
/// A dropped item other than candy. The main player who touches it takes it into the inventory; while the
/// inventory is full it stays where it lies.
/// </summary>
public class ItemPickup : MonoBehaviour
{
	public string itemID;

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Player") && other.gameObject.GetComponent<Player>() == CandyCave.mainPlayer && !CandyCave.mainPlayer.IsDead() && CandyCave.PickupItem(new InventoryItem(itemID))) {
			Destroy(gameObject);
		}
	}
}
