/*
 * Base for objects that can be targeted and sent over the network: each must report position, dead
 * state, network ID, encode and decode itself, and remove itself.
 */
using UnityEngine;

public abstract class Targetable : MonoBehaviour, ITransmittable
{
	public abstract bool IsDead();
	
	public abstract Vector3 GetPosition();
	
	public abstract string GetEncodedNetworkID();

	// ITransmittable
	public abstract System.Collections.Generic.Dictionary<string, object> Encode();
	
	public abstract void Decode (System.Collections.Generic.Dictionary<string, object> data);
	
	public abstract void RemoveSelf ();
}
