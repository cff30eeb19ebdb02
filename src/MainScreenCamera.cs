using UnityEngine;

/// <summary>
/// The menu scene's camera. It glides between the cave mouth, the avatar, the market and the forge; a
/// duration of about 0 cuts at once, and a null easing moves at an even pace.
/// </summary>
public class MainScreenCamera : MonoBehaviour {
	public Vector3 caveMouthPos = new Vector3(0f, 1f, -10f);
	public Vector3 avatarPos = new Vector3(0f, 1f, -4f);
	public Vector3 avatarOpenPos = new Vector3(0f, 0.4f, -4.5f);
	public Vector3 hairPos = new Vector3(0f, 1.6f, -2.5f);
	public Vector3 marketPos = new Vector3(-6f, 1f, -6f);
	public Vector3 forgePos = new Vector3(6f, 1f, -6f);

	Vector3 from, to;
	float duration, elapsed;
	EasingDelegate easing;
	bool moving;

	public void GoToAvatar(bool inventoryOpen, float speed, EasingDelegate easing = null) {
		GoTo(inventoryOpen ? avatarOpenPos : avatarPos, speed, easing);
	}

	public void GoToHairUI(float speed) {
		GoTo(hairPos, speed, null);
	}

	public void GoToMarket(float speed, EasingDelegate easing) {
		GoTo(marketPos, speed, easing);
	}

	public void GoToForge(float speed, EasingDelegate easing) {
		GoTo(forgePos, speed, easing);
	}

	public void GoToCaveMouth(float speed, EasingDelegate easing) {
		GoTo(caveMouthPos, speed, easing);
	}

	void GoTo(Vector3 target, float speed, EasingDelegate ease) {
		from = transform.position;
		to = target;
		duration = speed;
		elapsed = 0f;
		easing = ease;
		moving = speed > 0.001f;
		if (!moving) {
			transform.position = target;
		}
	}

	void Update() {
		if (moving) {
			elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);
			float t = easing != null ? easing(elapsed, 0f, 1f, duration) : elapsed / duration;
			transform.position = from + (to - from) * t;
			moving = elapsed < duration;
		}
	}
}
