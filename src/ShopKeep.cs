/*
 * Drives the shopkeeper's animations: Play cross-fades to a named clip, and Update times a
 * one-shot clip against the clip's length, then returns to idle.
 */
using UnityEngine;

public class ShopKeep : MonoBehaviour
{
	public GameObject body;
	public string currentAnimation = string.Empty;
	float duration = 0f;
	bool playOnce = false;
	float timer = 0f;
	
	void Start()
	{
		body.animation.wrapMode = WrapMode.Loop;
		Play("idle");
	}
	
	public void Play(string animation, bool once = false)
	{
		// Asking for the clip that is already current does nothing, so its fade and timer do not
		// restart.
		if(!currentAnimation.Equals(animation))
		{
			currentAnimation = animation;
			body.animation.CrossFade("shopkeep_"+animation, 0.4f);
			duration = body.animation["shopkeep_"+animation].length;
			playOnce = once;
			timer = 0f;
		}
	}
	
	void Update()
	{
		if(playOnce)
		{
			timer += Time.deltaTime;
			if(duration < timer)
			{
				Play("idle");
				duration = 0f;
				timer = 0f;
				playOnce = false;
			}
		}
		
	}
}
