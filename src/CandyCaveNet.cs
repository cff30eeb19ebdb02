using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This peer's link to the multiplayer server. It joins the room when created, publishes topics and
/// handles what other peers send: the authority spawns enemies and applies attacks, and every peer
/// takes the world's state and has a player for each peer that joins during a level, until it leaves. It shows
/// its id, authority and last message on the debug panel.
/// </summary>
public class CandyCaveNet : MonoBehaviour
{
	public static CandyCaveNet instance;

	private int networkID;
	private bool paused;
	private bool debugShown;
	private string lastMessage = string.Empty;
	private Queue<CandyCaveServer.Message> received = new Queue<CandyCaveServer.Message>();

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		networkID = CandyCaveServer.Join(message => received.Enqueue(message));
	}

	public static double GetTime()
	{
		return CandyCaveServer.GetTime();
	}

	public static int GetNetworkID()
	{
		return instance != null ? instance.networkID : 0;
	}

	public void Publish(string topic, Dictionary<string, object> data, bool echo)
	{
		Log(topic, data);
		CandyCaveServer.Publish(networkID, topic, data, echo);
		// The authority handles its own requests as it handles its peers'.
		if (CandyCave.IsAuthority() && !echo) {
			Handle(topic, data);
		}
	}

	void Update()
	{
		while (!paused && received.Count > 0) {
			CandyCaveServer.Message message = received.Dequeue();
			Log(message.topic, message.data);
			Handle(message.topic, message.data);
		}
	}

	void Handle(string topic, Dictionary<string, object> data)
	{
		World world = CandyCave.GetWorld();
		if (world == null) {
			return;
		}
		if (topic == "state") {
			world.Decode(data);
		}
		else if (topic == "spawn" && CandyCave.IsAuthority()) {
			Vector3 position = new Vector3((float)data["x"], (float)data["y"], (float)data["z"]);
			world.SpawnEnemy(position, (string)data["name"], null, true, (float)data["r"]);
		}
		else if (topic == "attack" && CandyCave.IsAuthority()) {
			Enemy enemy = world.FindEnemy((string)data["eid"]);
			if (enemy != null) {
				enemy.TakeDamage((float)data["amount"]);
			}
		}
		else if (topic == "joined") {
			Player player = new GameObject("Player").AddComponent<Player>();
			player.networkID = (int)data["id"];
			CandyCave.AddPlayer(player.networkID, player);
		}
		else if (topic == "left") {
			CandyCave.RemovePlayer((int)data["id"]);
		}
	}

	void Log(string topic, Dictionary<string, object> data)
	{
		lastMessage = topic + ":";
		foreach (KeyValuePair<string, object> pair in data) {
			lastMessage += " " + pair.Key + "=" + pair.Value;
		}
		if (debugShown) {
			InGameDebugUI.SetLogText(lastMessage);
		}
	}

	void OnLevelWasLoaded(int level)
	{
		debugShown = false;
		StartCoroutine(ShowDebug());
	}

	/// <summary>
	/// The debug panel builds its texts in Start, so it is fed one frame after the scene loads.
	/// </summary>
	IEnumerator ShowDebug()
	{
		yield return null;
		debugShown = true;
		InGameDebugUI.SetId(networkID.ToString());
		InGameDebugUI.SetLocalAuthority(CandyCave.IsAuthority().ToString());
		InGameDebugUI.SetLogText(lastMessage);
	}

	public void OnPause()
	{
		paused = true;
	}

	public void OnResume()
	{
		paused = false;
	}

	public void OnQuit()
	{
		CandyCaveServer.Leave(networkID);
	}

	void OnDestroy()
	{
		CandyCaveServer.Leave(networkID);
	}
}
