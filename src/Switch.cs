/*
 * Models a networked switch that becomes engaged once, playing engage animations on its body and
 * its ground piece. Engaging is one-way: Decode can only engage it, never release it. Encode sends
 * type tag 7 with position, y rotation and the engaged flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class Switch : Targetable
{
	public GameObject body;
	public GameObject bodyGround;
	
	public bool engaged;
	
	public string encodedNetworkID;

	/// <summary>
	/// The counter is static, so every switch draws from one shared sequence.
	/// </summary>
	static int switchID = 0;
	public void Init(Vector3 position, Quaternion rotation, bool isEngaged)
	{
		transform.position = position;
		transform.rotation = rotation;
		
		if (isEngaged) {
			Engage();
		}
	}

	public void Engage()
	{
		engaged = true;
		body.animation.Play("SwitchEngage");
		bodyGround.animation.Play("SwitchEngageGround");
	}

	public bool IsEngaged()
	{
		return engaged;
	}

	public override Vector3 GetPosition()
	{
		return transform.position;
	}

	public override bool IsDead()
	{
		// An engaged switch counts as dead, so targeting code treats it as finished.
		return engaged;
	}
	
	public void GenerateNetworkID ()
	{
        // For example, network ID 4 and counter 2 give "ps4_2".
        encodedNetworkID = "ps" + CandyCaveNet.GetNetworkID () + "_" + switchID;
        switchID ++;
    }
	
	public override string GetEncodedNetworkID ()
	{
		return encodedNetworkID;
	}
	
	public void SetEncodedNetworkID(string newEncodedNetworkID)
	{
		encodedNetworkID = newEncodedNetworkID;
	}
		
	public override Dictionary<string, object> Encode ()
	{
		var data = new Map () {
            {"@", 7},
			{"x", transform.position.x},
			{"y", transform.position.y},
			{"z", transform.position.z},
			{"r", transform.rotation.eulerAngles.y},
			{"e", engaged}
		};
		return data;
	}

	public override void Decode (Dictionary<string, object> data)
	{
		// Only the engaged flag is applied. Position and rotation in the data are ignored here.
		if (!engaged) {
			bool isEngaged = (bool)data["e"];
			if (isEngaged) {
				Engage();
			}
		}
	}

	public override void RemoveSelf ()
	{
		Destroy(gameObject);
	}
}
