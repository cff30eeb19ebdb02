/*
 * Moves a projectile from where it was spawned toward an Enemy, scaling it by an animation curve
 * as it flies. On arrival it spawns an impact effect, and if it was fired by the main player it
 * publishes an "attack" message through CandyCaveNet. It then destroys itself. SetData must run
 * before the first Update because it records the start point and distance that drive the progress
 * value t.
 */
using UnityEngine;

public class Shot : MonoBehaviour {
	public AnimationCurve curve;
	public GameObject impactPrefab;
	
	private Enemy target;
	private Vector3 start;
	private int attacker;	
	private float amount;
	private float distance;
	private float t;
	private bool isMainPlayer;
    private ElementType element;
    private float elementChance;
    private float elementDuration;
	private CandyCaveNet CCNet;
	
	public void Awake() {
		CCNet = CandyCaveNet.instance;
	}
	
	public void SetData(Enemy target, int attacker, float amount, bool isMainPlayer, ElementType element, float elementChance, float elementDuration) {
		this.target = target;
		this.attacker = attacker;
		this.amount = amount;
        this.element = element;
        this.elementChance = elementChance;
        this.elementDuration = elementDuration;
        this.isMainPlayer = isMainPlayer;
		
		start = transform.position;
		// Distance is measured once, so the flight speed stays fixed even if the target later
		// moves.
		distance = (start - target.GetPosition()).magnitude;
	}
	
	private void Update () {
		if (target != null) {
			// The end point is re-read every frame, half a unit above the target, so the shot
			// follows a moving target.
			transform.position = Vector3.Lerp(start, target.GetPosition() + Vector3.up * 0.5f, t);
			transform.localScale = Vector3.one * curve.Evaluate(t);
			// Progress advances by 18 units per second over the measured distance: for a distance
			// of 9, t reaches 1 after 0.5 seconds.
			t += 18.0f * Time.deltaTime / distance;
			
			if (t >= 1.0f) {
				Instantiate(impactPrefab, transform.position, Quaternion.identity);
				
				// Only the main player's shot reports the hit. Other shots only show the impact.
				if (isMainPlayer) {
					Map data = new Map(){
				    	{"eid", target.encodedNetworkID},
						{"attacker", attacker},
						{"level", CandyCave.world.level},
						{"type", 1},
						{"amount", amount},
                        {"chance", elementChance},
		                {"duration", elementDuration},
                        {"element", (int)element}
					};				
					CCNet.Publish("attack", data, false);
				}
				
				Destroy(gameObject);
			}
		}
		else {
			// If the target is gone, the shot is removed with no impact effect and no message.
			Destroy(gameObject);
		}
	}
}
