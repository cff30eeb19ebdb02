/*
 * Runs a dropped candy pickup from its toss to its collection. SetDestination starts a toss toward
 * a point, and Update moves the pickup there and spins and bobs it. If nothing lies below the
 * destination, Update hides it instead. On the authority, a living player touching it becomes the
 * owner and this is published; other clients only predict for their own player until Decode
 * delivers the owner. Once owned, it flies into the owner and plays the collect effect and sound.
 * When t reaches 0.3, CallDestroyActor awards one candy to the local owner and removes the pickup.
 */
using UnityEngine;
using System.Collections.Generic;

public class Collectable : MonoBehaviour, ITransmittable {
    
	private static int collectableID = 0;
	private static World world = null;
	
	/// <summary>
	/// Throttle shared by all collectables: the effect and sound play only when it is at or below
	/// zero, and each effect sets it to 10.
	/// </summary>
	public static int canPlayCollect = 0;
	
	private bool canCollect = true;
	private bool destroyed = false;
	private bool collected = false;
	private bool collectedEffectPlayed = false;
	/// <summary>
	/// Progress of the toss lerp and, once collected, of the fly-in; the fly-in ends at 0.3.
	/// </summary>
	private float t = 1;
	/// <summary>
	/// Strength of the predictive pull toward the local player before the authority confirms the
	/// owner.
	/// </summary>
	private float pt = 1;
	private Player owner = null;
	private Player predictedOwner = null;
	
	private Transform target;
	public Transform body;
	public Transform shadow;
	
	public AnimationClip onDrop;
	public AnimationClip onFallThrough;
	private Vector3 start;
	private Vector3 destination;
	
	private float angle;
	private bool dropping;
	
	private int timeToLive;
	private bool limitedTime = false;
	
	private string encodedNetworkID;
	
	public AudioClip onCollectClip;
	public GameObject onCollectEffect;
	
	private void Awake() {
		
		collected = false;
		destroyed = false;
		canCollect = true;
		
		// Counts FixedUpdate ticks for six seconds; at a fixed step of 0.02 that is 300.
		timeToLive = (int)(6 * (1 / Time.fixedDeltaTime));
		
		world = CandyCave.GetWorld();
		
		Animation anim = body.gameObject.AddComponent<Animation>();
		anim.AddClip(onDrop, "ItemDrop");
		anim.AddClip(onFallThrough, "ItemFallThrough");
		anim.clip = onDrop;
		anim.wrapMode = WrapMode.Once;	
	}
	
	public void GenerateNetworkID() {
		encodedNetworkID = "c" + CandyCaveNet.GetNetworkID() + "_" + collectableID;
		collectableID++;
	}
	
	public string GetEncodedNetworkID()
	{
		return encodedNetworkID;
	}
	
	public void SetEncodedNetworkID(string newEncodedNetworkID)
	{
		encodedNetworkID = newEncodedNetworkID;
	}
	
    /// <summary>
    /// While dropping, the toss start and angle are sent instead of the current position. The
    /// remaining lifetime is sent only after landing, and only when a limit is set.
    /// </summary>
    public Dictionary<string, object> Encode() {
        Map state = new Map() { 
			{ "@", 2 }
        };
		
		state.Add("c", canCollect);
		
		if (dropping)
		{
			state.Add("x", start.x);
			state.Add("y", start.y);
			state.Add("z", start.z);
			state.Add("a", angle);
		}
		else 
		{
			state.Add("x", transform.position.x);
			state.Add("y", transform.position.y);
			state.Add("z", transform.position.z);
			
			if (limitedTime) 
			{
			    state.Add("t", timeToLive);
			}
		}
		
		if (owner != null)
		{
			state.Add("o", owner.networkID);
		}

        return state;
    }
    
    public void Decode(Dictionary<string, object> data) {
		if (!collected) 
		{ 
			if (data.ContainsKey("t")) 
			{
				timeToLive = (int)data["t"];
				limitedTime = true;
			}
			if (data.ContainsKey("o")) 
			{
				owner = CandyCave.LookupPlayer((int)data["o"]);
				if (owner != null) {
					// If the confirmed owner matches this client's prediction and the fly-in would
					// already be over, t goes back to 0.2 so the effect and destroy still run. Any
					// other owner restarts the fly-in at 0.
					if (predictedOwner != null && (owner.networkID == predictedOwner.networkID)) {
						if (t >= 0.3f) {
							t = 0.2f;
						}
					}
					else {
						t = 0;
					}
					collected = true;
					target = owner.gameObject.transform;
				}				
			}
			canCollect = (bool)data["c"];
		}
		
    }
	
	/// <summary>
	/// A destination with nothing below it swaps in the fall-through clip and makes the item
	/// uncollectable. Every toss also starts the six-second lifetime.
	/// </summary>
	public void SetDestination(Vector3 direction, float distance)
	{
		start = transform.position;
		destination = start + (direction.normalized * distance);
		
		RaycastHit hit = world.GetInfoAtPoint(destination);			
		if (hit.collider == null)
		{
			body.animation.clip = onFallThrough;
			canCollect = false;
			shadow.renderer.enabled = false;
		}
						
		angle = Mathf.Atan2(direction.z, direction.x);
	
		t = 0;
		body.gameObject.animation.Play();
		dropping = true;
		
		limitedTime = true;
		
	}
	
	
	void Update() 
	{  	
		if (!destroyed && transform != null)
		{
			if (canCollect)
			{
				if (collected)
				{
					transform.position = Vector3.Lerp(transform.position, target.position, t);
					body.localPosition = new Vector3 (0, t, 0);
				
					if (t >= 0.3f) 
					{			
						CallDestroyActor();
					}
					else 
					{
						t += 1 * Time.deltaTime;	
						
						if (!collectedEffectPlayed && t >= 0.19f && onCollectEffect != null) {
							collectedEffectPlayed = true;
							// The sound index runs from 1 to 5 and wraps; it advances only for the
							// local player's pickups.
							if (owner == CandyCave.mainPlayer) {
								if(CandyCave.candySound > 5) {
									CandyCave.candySound = 1;
								}
								if(canPlayCollect <= 0) {
									CandyCave.PlayAudio("collect_0" + CandyCave.candySound++ + "_Sound");
								}
							}
							if(canPlayCollect <= 0) {
								Instantiate(onCollectEffect, body.transform.position, Quaternion.identity);
								canPlayCollect = 10;
							}
							
						}
					}
				}
				else
				{
					if (predictedOwner != null) 
					{
						transform.position = Vector3.Lerp(transform.position, target.position, pt);
						t += 1 * Time.deltaTime;
						// The pull shrinks by 0.002 each frame and reaches zero after 45 frames
						// from 0.09, so an unconfirmed prediction stalls rather than finishing.
						pt -= 0.002f;
						if (pt <= 0.0f) {
							pt = 0;
						}
					}
					else 
					{
						if (t < 1) 
						{		
							t += 1 * Time.deltaTime;
							transform.position = Vector3.Lerp(start, destination, t);
						}
						
						body.Rotate(0, 100 * Time.deltaTime, 0);
						
						if (!body.gameObject.animation.isPlaying)
						{
							dropping = false;
							// Bobs the body between 0 and 0.2 above the root.
							body.position = new Vector3(body.position.x, (1 + Mathf.Sin(Time.time * 2)) * 0.1f + transform.position.y, body.position.z);
						}
					}
				}
			}
			else 
			{
				if (t < 1) 
				{		
					t += 1 * Time.deltaTime;
					transform.position = Vector3.Lerp(start, destination, t);
				}
				
				body.Rotate(0, 100 * Time.deltaTime, 0);
				
				if (!body.gameObject.animation.isPlaying)
				{
					dropping = false;
					body.renderer.enabled = false;
					shadow.renderer.enabled = false;
				}
			}
		}      
    }
    
	void FixedUpdate () {
		if (limitedTime) {
			timeToLive--;
        	if (timeToLive <= 0)
        	{
				CallDestroyActor();
        	}
		}
	}
	
	public void CallDestroyActor()
	{	
		if (canCollect)
		{
			// A lifetime timeout during the local player's fly-in is ignored, so the fly-in
			// completes and the candy is still earned.
			if (collected && owner.networkID == CandyCave.mainPlayer.networkID && t < 0.3f)
			{
				return;
			}
			// The destroyed flag keeps the candy from being earned twice.
			if (!destroyed && collected && owner.networkID == CandyCave.mainPlayer.networkID) {
				CandyCave.EarnCandy(1);
			}
			destroyed = true;
			world.DestroyActor(this);
		}
		else {
			if (!destroyed) 
			{
				destroyed = true;
				world.DestroyActor(this);
			}
		}
	}
	
	public void RemoveSelf() {
		Destroy(gameObject);
	}
	
	void OnTriggerEnter(Collider c)
	{
        if (c.gameObject.CompareTag("Collectable"))
        {
			CandyCave.Log ("candy!");
        }
	}
	
	void OnTriggerStay(Collider other) 
	{
		// Pickup waits until the drop animation has ended.
		if (canCollect && !collected && !body.gameObject.animation.isPlaying && other.gameObject.CompareTag("Player"))
		{         
			Player p = other.gameObject.GetComponent<Player>();
			if (!p.IsDead())
			{
				if (CandyCave.IsAuthority())
				{
					t = 0;
					collected = true;
					target = other.gameObject.transform;
					owner = p;
					CandyCave.DoPublishUpdate();
					// Removing the collider stops further trigger calls.
					if (collider != null) {
						Destroy (collider);
					}
				} else {
					if (p == CandyCave.mainPlayer) {					
						predictedOwner = p;
						target = other.gameObject.transform;
						pt = 0.09f;
					}
				}
			}
        }
	}
}
