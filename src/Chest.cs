/*
 * Defines chest drop tables and the chest actor that hands out their items. DropsList parses the
 * chestDrops text resource into a static dictionary of named tables the first time Lookup is
 * called; each table maps item keys to weights. A Chest is set up through Init, which picks its
 * table through SetDrops. It can be opened at once, or, for a falling boss chest, one second after
 * it lands. Opening either spawns an enemy or spawns one weighted item, then plays the lid, effect
 * and sound. Encode and Decode carry its position, enemy flag, open state, type and collection
 * over the network.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class DropsList
{
	/// <summary>
	/// Set only after LoadDropLists finishes; Lookup checks it so the resource is parsed once.
	/// </summary>
	public static bool loaded = false;	

	public string listID;
	/// <summary>
	/// Item key to weight. A "rate" key, if present, is read by Chest.GetChestDrop as a drop chance
	/// rather than as an item.
	/// </summary>
	public Dictionary<string, float> items;	

	/// <summary>
	/// Copies one decoded JSON table; its values must already be floats for the casts to succeed. A
	/// null table leaves listID and items null.
	/// </summary>
	public DropsList(string key, Hashtable stats)
	{
		if (stats == null)
		{
			return;
		}
		listID = key;
		
		Dictionary<string, float> li = new Dictionary<string, float>();
		
		foreach (DictionaryEntry pair in stats)
		{
			li.Add(((string)pair.Key), (float)pair.Value);
		}
		items = li;
	}
	
	
	public static Dictionary<string, DropsList> dropLists = null;
	/// <summary>
	/// Starts from an empty dictionary, so if the resource does not decode to a Hashtable, lookups
	/// find nothing, but loaded is still set.
	/// </summary>
	public static void LoadDropLists()
	{
		dropLists = new Dictionary<string, DropsList>();
		
		Hashtable table = null;
		table = JSONEncoderDecoder.JSON.JsonDecode((Resources.Load("chestDrops") as TextAsset).text) as Hashtable;

		LoadDropLists(table);	

		loaded = true;
	}
	static bool LoadDropLists(Hashtable data)
	{
		if (data != null)
		{
			Dictionary<string, DropsList> lists = new Dictionary<string, DropsList>();
			
			foreach (DictionaryEntry stat in data)
			{
				// Each entry of the decoded object becomes a table filed under its own key.
				lists.Add((string)stat.Key, new DropsList((string)stat.Key, (Hashtable)stat.Value));
			}
			
			dropLists = lists;
			
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Tables are found by the enum member's name, so ItemCollections names must match the JSON
	/// keys exactly; a missing key returns null.
	/// </summary>
	public static DropsList Lookup(ItemCollections id)
	{
		if (loaded == false)
		{
			LoadDropLists();
		}
		if (dropLists.ContainsKey(id.ToString()))
		{
			return dropLists[id.ToString()];
		}
		return null;
	}
}
	
public class Chest : Targetable 
{
	
	public Transform lid;
	public Transform chest;
	public GameObject onOpenEffect;
	public GameObject onFallEffect;
	public AudioClip onOpenSound;
	public string animationName;
	public bool canSpawnEnemy;
	public string enemyName;
	public Transform enemySpawnPoint;
	public GameObject onEnemyEffect;
	public AudioClip onEnemySound;
	public ItemCollections itemsCollection;
	
	Dictionary<string, float> drops;
	World world;
	
	public bool isOpen;
	public bool isBossChest;
	public bool isLocked;

	public string keyItemID;
	
	string chestType;
	bool canOpen;
	bool willSpawnEnemy;
	public string encodedNetworkID;
	
	/// <summary>
	/// Counter shared by all chests on this client, giving each generated network ID a distinct
	/// suffix.
	/// </summary>
	static int chestID = 0;
	public void Init (Vector3 position, Quaternion rotation, string chestType, ItemCollections ic)
	{
		this.chestType = chestType;
		transform.position = position;
		transform.rotation = rotation;
		
		world = CandyCave.world;
		
		// A boss chest plays its fall and effect and stays unopenable until CoolDown sets canOpen
		// one second later; any other chest can be opened at once.
		if (isBossChest && chest != null)
		{
			chest.animation.Play("ChestFall");
			Instantiate(onFallEffect, position, Quaternion.identity);
			StartCoroutine (CoolDown());
		}
		else
		{
			canOpen = true;
		}
		
		itemsCollection = ic;
		SetDrops(itemsCollection);
	}
			
	/// <summary>
	/// Rolls an even chance only when canSpawnEnemy is set; otherwise willSpawnEnemy keeps its
	/// previous value. Open and OpenLid both branch on it.
	/// </summary>
	public void DetermineEnemyOutcome() {
		if (canSpawnEnemy) {
			if (Random.value > 0.5f) {
				willSpawnEnemy = true;
			} else {
				willSpawnEnemy = false;
			}
		}
	}
	
	IEnumerator CoolDown()
	{
		yield return new WaitForSeconds(1f);
		canOpen = true;
	}
	
	/// <summary>
	/// A locked chest goes through the spend popup, which calls Open only on success. An already
	/// open chest ignores the call.
	/// </summary>
	public void AttemptToOpen()
	{
		if (!isOpen)
		{
			if (isLocked) 
			{
				GameAnalytics.DesignEvent("Lock:Chest", 1, null);
				
				if (keyItemID == null)
				{
					CandyCave.SpendGemOrItemPopup(null, 1, 1, delegate() {
							Open();

							GameAnalytics.DesignEvent("Lock:Chest:SpendKey:Success", 1, null);
						}, delegate() {
							GameAnalytics.DesignEvent("Lock:Chest:SpendKey:Fail", 1, null);
						});
					
				}
				else {
					CandyCave.SpendGemOrItemPopup(keyItemID, 1, 1, delegate() {
						Open();

						GameAnalytics.DesignEvent("Lock:Chest:SpendKey:Success", 1, null);
					}, delegate() {
						GameAnalytics.DesignEvent("Lock:Chest:SpendKey:Fail", 1, null);
					});
				}
				
			}
			else
			{
				Open ();
			}
		}
	}
	
	public void Open()
	{	
		// While canOpen is false during a boss chest's fall, the call is dropped, not queued.
		if (!isOpen && canOpen)
		{
			if (willSpawnEnemy) {
				
				// Only the authority spawns the enemy itself; other clients publish the name,
				// level, spawn point and facing in a "spawn" message instead.
				if (CandyCave.IsAuthority())
				{
					world.SpawnEnemy(enemySpawnPoint.position, enemyName, null, true, transform.rotation.eulerAngles.y);
				}
				else {
					Map args = new Map() { { "name", enemyName }, { "level", CandyCave.world.level }, { "x", enemySpawnPoint.position.x }, { "y", enemySpawnPoint.position.y}, { "z", enemySpawnPoint.position.z }, { "r", transform.rotation.eulerAngles.y } };
					CandyCaveNet.instance.Publish("spawn", args, false);
				}	
					
			}
			else 
			{
				world.SpawnItem(transform.position, GetChestDrop());
			}	
			OpenLid();
		}
	}
					
	void OpenLid()
	{		
		if (lid.animation)
		{
			lid.animation.Play(animationName);
		}
		else 
		{
			Animator anim = lid.GetComponent<Animator>();
			anim.Play(animationName);
		}
		if (willSpawnEnemy) {
			Instantiate (onEnemyEffect, transform.position, Quaternion.identity);
			CandyCave.PlayAudio(onEnemySound, transform.position);
		} else {
			Instantiate (onOpenEffect, transform.position, Quaternion.identity);		
			CandyCave.PlayAudio(onOpenSound, transform.position);
		}
		isOpen = true;
	}
	
    
	public void SetDrops(ItemCollections ic)
	{
		// Only collection values below 12 are looked up; larger values leave drops as they were,
		// so GetChestDrop may fall back to its fixed list.
		if ((int)ic < 12)
		{	
			DropsList dl = DropsList.Lookup(ic);
			if (dl != null)
			{
				drops = dl.items;
			}
			else
			{
				CandyCave.Log("Could not find item collection: " + ic);
			}
		}			
	}
	
	/// <summary>
	/// An empty list leaves drops unchanged. Otherwise every name gets weight 1, so each has an
	/// equal chance.
	/// </summary>
	public void SetDrops(List<string> dropsList)
	{
		if (dropsList.Count > 0)
		{
			drops = new Dictionary<string, float>();
			foreach (string str in dropsList)
			{
				drops.Add(str, 1);
			}	
		}
	}
	
	/// <summary>
	/// Keeps the caller's dictionary itself and removes candyStart and candyRange from it, so the
	/// caller sees those entries gone too.
	/// </summary>
	public void SetDrops(Dictionary<string, float> drops)
	{
		this.drops = drops;
		if (this.drops.ContainsKey("candyStart"))
		{
			this.drops.Remove("candyStart");
		}
		if (this.drops.ContainsKey("candyRange"))
		{
			this.drops.Remove("candyRange");
		}
	}
	
	public string GetChestDrop()
	{	
		
		if (drops != null)
		{
			float rate = 1;
			float max = 0;
			float current = 0;
			float r = Random.value;
			
			List<string> names = new List<string>();
			List<float> values = new List<float>();

			foreach (KeyValuePair<string, float> pair in drops)
			{
				if (pair.Key.Equals("rate"))
				{
					rate = pair.Value;
				}
				else 
				{
					names.Add(pair.Key);
					values.Add(pair.Value);
					max += pair.Value;
				}
			}
			
			// Two separate random draws are used: this one is tested against rate, and r then
			// walks the cumulative shares. With rate 0.5, A:1 and B:3 (max 4) and r at 0.6, the
			// shares run 0.25 then 1.0, so B is returned. If the rate roll fails, the first stored
			// name is returned instead.
			if (Random.value <= rate && max > 0)
			{
				int index = 0;
				foreach (float value in values)
				{
					current += (value / max);
									
					if (r <= current) 
					{
						return names[index];
					}
					
					index++;
				}
			}
			
			return names[0];
			
		}
		else {
			// With no table at all, one of these four keys is picked uniformly.
			string[] candy = new string[4] { "AW", "AH6", "CO1", "AH9" };
			
			return candy[Random.Range(0, candy.Length)];
		}
	}
	
	public bool IsOpen()
	{
		return isOpen;
	}
	
	public override Vector3 GetPosition() {
		return transform.position;	
	}
	
	/// <summary>
	/// An opened chest counts as dead for targeting.
	/// </summary>
	public override bool IsDead() {
		return isOpen;
	}
	
	/// <summary>
	/// The ID is "b", this client's network ID, an underscore, and the running chest counter.
	/// </summary>
	public void GenerateNetworkID() {
		encodedNetworkID = "b" + CandyCaveNet.GetNetworkID() + "_" + chestID;
		chestID++;
	}
	
	public override string GetEncodedNetworkID()
	{
		return encodedNetworkID;
	}
	
	public void SetEncodedNetworkID(string newEncodedNetworkID)
	{
		encodedNetworkID = newEncodedNetworkID;
	}
	
	public override Dictionary<string, object> Encode() {
        
        // The "@" entry tags the kind of actor; collectables send 2 there.
        Map state = new Map() { 
			{ "@", 6 }, 
            { "x", transform.position.x}, 
            { "y", transform.position.y}, 
            { "z", transform.position.z},
			{ "r", transform.rotation.eulerAngles.y},	
			{ "e", willSpawnEnemy},
			{ "o", isOpen},
			{ "t", chestType },
			{ "i", (int)itemsCollection }
        };
        
       
        return state;
    }
    
    public override void Decode(Dictionary<string, object> data) {
		// Once the chest is open locally, incoming state is ignored. A remote open is mirrored
		// with OpenLid only when it spawned an enemy; item opens are not replayed here.
		if (!isOpen) {
        	willSpawnEnemy = (bool) data["e"];
			bool newOpen = (bool) data["o"];
			
			if (newOpen && willSpawnEnemy) {
				if (!isOpen && canOpen)
				{
					OpenLid();
				}
			}
			itemsCollection = (ItemCollections)((int) data["i"]);
		}
    }	
    
    public override void RemoveSelf() {
        Destroy(gameObject);
    }
}
