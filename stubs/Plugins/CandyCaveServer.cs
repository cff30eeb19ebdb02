// Stands in for the multiplayer server: one in-process room that gives each peer an id, names the first peer the authority (CandyCave.SetAuthority), relays what a peer publishes to the room's other peers and keeps it, and tells them when a peer joins or leaves.
using System;
using System.Collections.Generic;

public static class CandyCaveServer
{
	public class Message
	{
		public int from;
		public string topic;
		public Dictionary<string, object> data;
	}

	public static List<Message> kept = new List<Message>();

	static Dictionary<int, Action<Message>> peers = new Dictionary<int, Action<Message>>();
	static int lastID = 0;
	static double opened = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;

	public static int Join(Action<Message> receive)
	{
		// A peer whose object is gone has dropped its connection.
		foreach (KeyValuePair<int, Action<Message>> peer in new List<KeyValuePair<int, Action<Message>>>(peers)) {
			UnityEngine.Object owner = peer.Value.Target as UnityEngine.Object;
			if (!ReferenceEquals(owner, null) && !owner) {
				peers.Remove(peer.Key);
			}
		}
		lastID++;
		if (peers.Count == 0) {
			kept.Clear();
			CandyCave.SetAuthority(true);
		}
		peers.Add(lastID, receive);
		Publish(lastID, "joined", new Dictionary<string, object> { { "id", lastID } }, false);
		return lastID;
	}

	public static void Leave(int id)
	{
		if (peers.Remove(id)) {
			Publish(id, "left", new Dictionary<string, object> { { "id", id } }, false);
		}
	}

	/// <summary>
	/// Sends to every other peer of the room, and to the sender too when echo is set.
	/// </summary>
	public static void Publish(int from, string topic, Dictionary<string, object> data, bool echo)
	{
		Message message = new Message { from = from, topic = topic, data = data };
		kept.Add(message);
		foreach (KeyValuePair<int, Action<Message>> peer in new List<KeyValuePair<int, Action<Message>>>(peers)) {
			if (peer.Key != from || echo) {
				peer.Value(message);
			}
		}
	}

	/// <summary>
	/// Server time in seconds since 1970, running with the game clock.
	/// </summary>
	public static double GetTime()
	{
		return opened + UnityEngine.Time.time;
	}
}
