/*
 * Builds the level-up panel in LevelUpStart and removes it after a countdown or a press of Next.
 * Each text's offset copy is a child placed at (-0.5, -0.5), so it follows the parent's fitting
 * and position. The figures are per-level candy and kills read once from CandyCave, plus the next
 * waypoint, found from the next level number. If that next level is itself the checkpoint, the
 * panel is tinted and retitled. Step and the button both end in Hide, which ignores calls while
 * already hiding or after removal. RemoveSelf destroys the panel and dimmer and stops the
 * countdown.
 */
using UnityEngine;
using System.Collections;

public class levelUp : MonoBehaviour {
	
	public GUIElement level, nextLevel, home, title, countdown, count, underNextLevelText, nextLevelText, candyCollected, underCandyCollected, candyCollectedSum, underCandyCollectedSum, homeText, underHomeText, baseImage, underTitle, image, levelFiller, kills, underKills, kill, candy;
	public GameObject effect;
	public bool counting = true;
	public GameObject dimmer;
	/// <summary>
	/// This is true while the slide-out is running, and it blocks a second Hide until the slide
	/// finishes.
	/// </summary>
	private bool hiding;
	/// <summary>
	/// LevelUpStart and show reset this to 5, so each countdown starts from five.
	/// </summary>
	private int secondsLeft = 5; 
	
	public void LevelUpStart(){
		secondsLeft = 5;
		counting = true;
		dimmer = GUI.CreateDimmer(0);
		// This is the local offset of every shadow copy relative to its parent text.
		float fixValue = -0.5f;
		baseImage = GUI.Create("death-next-level-screen-blank.png", "death-next-level-screen-blank.png", 0, 0, 0);
		baseImage.SetPosition(0.5f,3);
		baseImage.TransitionTo(0.4f, new Vector2(0.5f, 0.5f), -99999, Easing.Quintic.easeInOut);
		dimmer.transform.position = new Vector3(0,0,baseImage.transform.position.z + 0.005f);
		
		image = GUI.Create("nextlevel-image.png", "nextlevel-image.png", 0, 0, -2);
		image.SetParent(baseImage);
		image.SetFixedPosition(-0.003f, 0.247f);
		
		title = GUI.CreateText("LevelUpTitleString", 0,0,-2);
		title.SetParent(baseImage);
		title.SetFixedPosition(0f, 0.608f);
		title.FitTextInside(image, 5, 1, true);
		
		// The shadow copies title.text after fitting and, as a child with unit local scale,
		// follows the title's size and position.
		underTitle = GUI.CreateText(title.text, 0, 0, 1);
		underTitle.SetParent(title);
		underTitle.transform.localScale = Vector3.one;
		underTitle.textColor = new Color(0.89803f, 0.41568f, 0.01960f);
		underTitle.SetFixedPosition(fixValue, fixValue);
		
		nextLevel = GUI.Create ("level-complete-continue-blank.png","level-complete-continue-blank-depressed.png", 0, 0, -1);
		nextLevel.SetParent (baseImage);
		nextLevel.SetFixedPosition(0, -0.63f);
		nextLevel.scale = 1f;
		// Pressing Next starts hiding early; the countdown keeps ticking until RemoveSelf clears
		// counting.
		nextLevel.onTouchUpInside += delegate(GUIElement sender) {
			Hide();
		};
		nextLevelText = GUI.CreateText ("Next", 0, 0, -2);
		nextLevelText.SetParent (nextLevel);
		nextLevelText.FitTextInside(nextLevel, 10, 0.5f, true);
		nextLevelText.SetFixedPosition (0, 0);
		underNextLevelText = GUI.CreateText ("Next", 0, 0, 1);
		underNextLevelText.SetParent (nextLevelText);
		underNextLevelText.transform.localScale = Vector3.one;
		underNextLevelText.textColor = new Color (0.09803f, 0.6f, 0.37254f);
		underNextLevelText.SetFixedPosition (fixValue, fixValue);
		
		Color orange = new Color (0.89803f, 0.41568f, 0.01960f);
		countdown = GUI.Create("countdown-circle.png","countdown-circle.png", 0,0,-1);		
		countdown.SetParent(nextLevel);
		countdown.scale = 0.6f;
		countdown.SetColor(orange, 255);
		countdown.SetFixedPosition(0.356f, -0.072f);
		
		candy = GUI.Create ("candy-xlarge.png", "candy-xlarge.png", 0, 0, -2);
		candy.SetParent (baseImage);
		candy.scale = 0.7f;
		candy.SetFixedPosition (-0.3f, -0.1f);
		kill = GUI.Create ("icon-deadgoblin.png", "icon-deadgoblin.png", 0, 0, -2);
		kill.SetParent (baseImage);
		kill.scale = 0.9f;
		kill.SetFixedPosition (-0.3f, -0.23f);
		
		kills = GUI.CreateText (levelKills (), 0, 0, -2);
		kills.SetParent (baseImage);
		kills.scale = 0.85f;
		kills.textAnchor = TextAnchor.MiddleLeft;
		kills.SetFixedPosition (-0.22f, -0.23f);
		underKills = GUI.CreateText (kills.text, 0, 0, 1);
		underKills.scale = kills.scale;
		underKills.SetParent (kills);
		underKills.textColor = orange;
		underKills.textAnchor = TextAnchor.MiddleLeft;
		underKills.SetFixedPosition (fixValue, fixValue);
		
		count = GUI.CreateText("-1", 0,0,-2);
		count.SetParent(nextLevel);
		count.scale = 1;
		count.SetFixedPosition(0.356f, -0.072f);
		
		candyCollectedSum = GUI.CreateText (levelcandy(), 0, 0, -2);
		candyCollectedSum.SetParent (baseImage);
		candyCollectedSum.scale = 0.85f;
		candyCollectedSum.textAnchor = TextAnchor.MiddleLeft;
		candyCollectedSum.SetFixedPosition (-0.22f, -0.1f);
		underCandyCollectedSum = GUI.CreateText (candyCollectedSum.text, 0, 0, 1);
		underCandyCollectedSum.scale = candyCollectedSum.scale;
		underCandyCollectedSum.SetParent (candyCollectedSum);
		underCandyCollectedSum.textColor = orange;
		underCandyCollectedSum.textAnchor = TextAnchor.MiddleLeft;
		underCandyCollectedSum.SetFixedPosition (fixValue, fixValue);
		
		// For example, on level 4 this is 5, and the waypoint text becomes the NEXT_WAYPOINT text,
		// a space, then GetNextCheckpointFromHere(5).
		int nextLevelNumber = CandyCave.world.level + 1;
		GUIElement nextCheckpoint = GUI.CreateText("NEXT_WAYPOINT", 0, 0, -2);
		nextCheckpoint.text = nextCheckpoint.text + " " +CandyCave.GetNextCheckpointFromHere(nextLevelNumber);
		nextCheckpoint.SetParent(baseImage);
		nextCheckpoint.FitTextInside(baseImage, 10, 0.5f, true);
		nextCheckpoint.SetFixedPosition(0, -0.4f);
		
		GUIElement underNextCheckpoint = GUI.CreateText(nextCheckpoint.text, 0, 0, 1);
		underNextCheckpoint.SetParent(nextCheckpoint);
		underNextCheckpoint.transform.localScale = Vector3.one;
		underNextCheckpoint.textColor = orange;
		underNextCheckpoint.SetFixedPosition(fixValue, fixValue);
		
		Instantiate (effect, Vector3.zero, Quaternion.identity);
		
		CandyCave.PlayAudio("levelupSound");
		
		// When the next level is itself the checkpoint, the panel is tinted and the title changes.
		// The shadows turn red-orange to match.
		if(nextLevelNumber == CandyCave.GetNextCheckpoint()){
			// Color.white minus half of Color.green is (1, 0.5, 1, 0.5); the next line restores
			// alpha to 1, giving an opaque (1, 0.5, 1).
			Color tint = Color.white - Color.green*0.5f;
			tint = new Color(tint.r, tint.g, tint.b, 1);
			Color redOrange = new Color(0.89411765f, 0.20784314f, 0.019607844f, 1);
			baseImage.SetColor(tint, 255);
			title.SetText("WAYPOINT_REACHED");
			title.FitTextInside(image, 5, 1, true);
			// The shadow copied the old title only once when it was created, so it has to be
			// updated by hand.
			underTitle.text = title.text;
			underTitle.textColor = redOrange;
			underNextCheckpoint.textColor = redOrange;
			underCandyCollectedSum.textColor = redOrange;
			underKills.textColor = redOrange;
		}
		
		StartCoroutine(Step ());
	}
	
	/// <summary>
	/// This is the same countdown as in death: it returns "5" down to "1", then sets counting to
	/// false and returns "0".
	/// </summary>
	public string counter(){
		string response = string.Empty;
		if (secondsLeft>=1) {
			response = secondsLeft + string.Empty;
			secondsLeft = secondsLeft-1;
			return response;
		} else {
			counting = false;
			return "0";
		}
	}
	
	/// <summary>
	/// If the button already hid the panel, RemoveSelf has cleared counting and nulled baseImage.
	/// The loop then exits, and this Hide does nothing.
	/// </summary>
	private IEnumerator Step(){
		while(counting){
			count.text = counter();
			yield return new WaitForSeconds(1f);
		}
		Hide();
	}
	
	public string levelKills(){
		return CandyCave.enemiesDefeatedThisLevel + string.Empty;
	}
	public string levelcandy(){
		return CandyCave.candyEarnedThisLevel + string.Empty;
	}
	
	/// <summary>
	/// Resets the countdown values and reactivates the panel object.
	/// </summary>
	public void show(){
		secondsLeft = 5;
		counting = true;
		baseImage.gameObject.SetActive(true);
		
	}
	public void Hide() {
		if(!hiding && baseImage != null) {
			hiding = true;
			// Slides the panel to (0.5, 6) over one second. The callback clears hiding and calls
			// RemoveSelf once the slide ends.
			baseImage.TransitionTo (1f, new Vector2 (0.5f, 6f), -99999, Easing.Quintic.easeInOut, delegate(GUIElement sender) {
				hiding = false;
				RemoveSelf();
			});
			// The dimmer fades through its FadeDimmerOut animation, cross-faded over 0.1 seconds,
			// while the panel slides.
			dimmer.animation.CrossFade("FadeDimmerOut", 0.1f);
		}
		
	}
	
	/// <summary>
	/// Clearing counting ends Step at its next check, and nulling baseImage turns later Hide calls
	/// into no-ops.
	/// </summary>
	public void RemoveSelf(){
		counting = false;
		if (baseImage.gameObject != null){
			Destroy (baseImage.gameObject);
			Destroy(dimmer);
			baseImage = null;
		}
	}

	
	/// <summary>
	/// The sender is ignored, and unlike in TutorialComplete, no market flag is set before leaving.
	/// </summary>
	public void leaveGame(GUIElement sender){
		CandyCave.LeaveGame();
	}

	void Update () {
	
	}
	
	
}
