using System.Collections.Generic;

/// <summary>
/// Something whose state goes over the network.
/// </summary>
public interface ITransmittable
{
	string GetEncodedNetworkID();
	Dictionary<string, object> Encode();
	void Decode(Dictionary<string, object> data);
	void RemoveSelf();
}
