using UnityEngine;

/// <summary>
/// One shown pop-up: its root element, an optional dimmer and, when timed, the time it stays up
/// once its slide-in has ended (timerOn).
/// </summary>
public class PopUpData {
	public bool isActive { get; set; }
	public bool timerOn { get; set; }
	public GUIElement parent { get; private set; }

	bool timed;
	float duration;
	float elapsed;
	bool done;
	GameObject dimmer;
	System.Action onComplete;

	public PopUpData(bool timed, float duration, GUIElement parent, GameObject dimmer, System.Action onComplete) {
		this.timed = timed;
		this.duration = duration;
		this.parent = parent;
		this.dimmer = dimmer;
		this.onComplete = onComplete;
		isActive = true;
	}

	/// <summary>
	/// Called each frame while active: a timed pop-up ends once its duration has run with the timer on.
	/// </summary>
	public void WaitForTimer() {
		if(timed && timerOn && !done) {
			elapsed += Time.deltaTime;
			if(elapsed >= duration) {
				DestroySelf();
			}
		}
	}

	/// <summary>
	/// Removes the element and the dimmer and runs onComplete; later calls do nothing.
	/// </summary>
	public void DestroySelf() {
		isActive = false;
		if(done) {
			return;
		}
		done = true;
		if(parent != null) {
			Object.Destroy(parent.gameObject);
		}
		if(dimmer != null) {
			Object.Destroy(dimmer);
		}
		if(onComplete != null) {
			onComplete();
		}
	}

	public void SetGUIElement(GUIElement element) {
		parent = element;
	}

	public void SetDimmer(GameObject dimmer) {
		this.dimmer = dimmer;
	}
}
