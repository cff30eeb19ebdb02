/*
 * Builds the game-over panel when OnDeath is called, then counts down and leaves the game. Each
 * text is made by CreateTextWithUnderText, which attaches a recoloured offset copy as the text's
 * first child. SetUnderText then resyncs that copy once the parent has been fitted and placed. The
 * figures are run totals and the level reached, read once from CandyCave. A coroutine writes a new
 * count each second through counter and calls leaveGame when the count runs out; the home button
 * leaves at once.
 */
using UnityEngine;
using System.Collections;

public class death : MonoBehaviour {
	
	public GUIElement title, underTitle, image, playAgain, playAgainText, underPlayAgainText, home, homeText, underHomeText, totalCandy, 
				underTotalCandy, candyCollected, underCandyCollected, underTotalCandySum, totalCandySum, underCandyCollectedSum, candyCollectedSum;
	
	public GameObject dimmer;
	public GUIElement baseImage, countdown, count;
	/// <summary>
	/// This is the countdown's start value. counter decrements it once per call, and nothing here
	/// resets it.
	/// </summary>
	private int secondsLeft = 5; 
	/// <summary>
	/// counter clears this flag once secondsLeft reaches zero, and Step's loop stops on it.
	/// </summary>
	public bool counting = true;
	
	/// <summary>
	/// Returns the main text, placed at the given x and y. Its copy is created next at depth 1,
	/// parented to it with unit local scale at (0.3, -0.4). That makes the copy child 0, which
	/// OnDeath and SetUnderText read back.
	/// </summary>
	private GUIElement CreateTextWithUnderText(string text, float x, float y, float depth, Color color, Color underColor){
		GUIElement topText = GUI.CreateText (text, 0, 0, depth);
		topText.textColor = color;
		topText.textAnchor = TextAnchor.MiddleLeft;
		topText.SetFixedPosition (x, y);
		
		GUIElement underText = GUI.CreateText (topText.text, 0, 0, 1);
		underText.SetParent (topText);
		underText.transform.localScale = Vector3.one;
		underText.textColor = underColor;
		underText.textAnchor = TextAnchor.MiddleLeft;
		underText.SetFixedPosition (0.3f, -0.4f);
		
		return topText;
	}
	
	public void OnDeath() {
		Color orange = new Color (0.89803f, 0.41568f, 0.01960f);
		Color red = new Color (0.804f, 0.188f, 0.188f, 1);
		
		dimmer = GUI.CreateDimmer(0);
		baseImage = GUI.Create("death-next-level-screen-blank.png", "death-next-level-screen-blank.png", 0, 0, -10);
		baseImage.SetPosition(0.5f,3);
		baseImage.TransitionTo(0.4f, new Vector2(0.5f, 0.5f), -99999, Easing.Quintic.easeInOut);
		// The dimmer's z is set 0.005 from the panel's, so the panel must be created first.
		dimmer.transform.position = new Vector3(0,0,baseImage.transform.position.z + 0.005f);
		
		image = GUI.Create("death-screen-image.png", "death-screen-image.png", 0, 0, -2);
		image.SetParent(baseImage);
		image.SetFixedPosition(-0.003f, 0.247f);
		
		title = CreateTextWithUnderText("DeathTitleString", 0f, 0f, -2f, Color.white, orange);
		title.SetParent(baseImage);
		// The title is fitted against the image rather than the panel, before its anchors are
		// reset and its final position is set.
		title.FitTextInside(image, 10f, 1f, true);
		
		title.textAnchor = TextAnchor.MiddleCenter;
		// The child copy keeps the MiddleLeft anchor it got in CreateTextWithUnderText, so it has
		// to be centred separately.
		title.transform.GetChild(0).GetComponent<GUIElement>().textAnchor = TextAnchor.MiddleCenter;
		title.SetFixedPosition(0f, 0.608f);
		SetUnderText(title);
		

		home = GUI.Create ("level-complete-home-blank.png","level-complete-home-depressed.png", 0, 0, -1);
		home.SetParent (baseImage);
		home.SetFixedPosition(0, -0.63f);
		home.scale = 1f;
		home.onTouchUpInside += delegate(GUIElement sender) {
			leaveGame();
		};
		homeText = CreateTextWithUnderText("homeButton", 0, 0, -2, Color.white, red);
		homeText.SetParent (home);
		homeText.SetFixedPosition (0, 0);
		homeText.textAnchor = TextAnchor.MiddleCenter;
		homeText.transform.GetChild(0).GetComponent<GUIElement>().textAnchor = TextAnchor.MiddleCenter;
		homeText.passthrough = true;
		homeText.FitTextInside(home, 20, 0.5f, true);
		SetUnderText(homeText);
		
		countdown = GUI.Create("countdown-circle.png","countdown-circle.png", 0,0,-1);		
		countdown.SetParent(home);
		countdown.scale = 0.6f;
		countdown.SetColor(orange, 255);
		countdown.SetFixedPosition(0.356f, -0.072f);
		// The label shows "-1" until Step writes the first count, "5", on its first pass.
		count = GUI.CreateText("-1", 0,0,-2);
		count.SetParent(home);
		count.scale = 1;
		count.SetFixedPosition(0.356f, -0.072f);
		
		// Two empty containers serve only as fitting bounds: labels are fitted against the first
		// and values against the second.
		GUIElement textContainer = GUI.CreateContainer(0, 0, 0);
		textContainer.SetFixedPosition(-0.0628f, -0.106f);
		textContainer.scale = 7.22f;
		
		GUIElement textContainer2 = GUI.CreateContainer(0, 0, 0);
		textContainer2.SetFixedPosition(0.3267f, -0.106f);
		textContainer2.scale = 2.1f;
		
		candyCollected = CreateTextWithUnderText("CandyCollected", -0.36f, -0.1f, -2f, orange, Color.white);
		candyCollected.SetParent (baseImage);
		candyCollected.scale = 0.8f;
		candyCollected.SetFixedPosition (-0.36f, -0.1f);
		candyCollected.FitTextInside(textContainer, 0f, 0.5f, true);
		SetUnderText(candyCollected);
		
		GUIElement killed = CreateTextWithUnderText("ENEMIES_KILLED", 0, 0, -2, orange, Color.white);
		killed.SetParent (baseImage);
		killed.scale = 0.8f;
		killed.SetFixedPosition (-0.36f, -0.23f);
		killed.FitTextInside(textContainer, 0f, 0.5f, true);
		SetUnderText(killed);
		
		
		// These are run totals, not per-level ones, turned into text by appending string.Empty.
		string sumCandyCollect = CandyCave.candyEarnedThisRun + string.Empty;
		candyCollectedSum = CreateTextWithUnderText(sumCandyCollect, 0, 0, -2, Color.white, orange);
		candyCollectedSum.SetParent (baseImage);
		candyCollectedSum.scale = 0.85f;
		candyCollectedSum.SetFixedPosition (0.24f, -0.1f);
		candyCollectedSum.FitTextInside(textContainer2, 0f, 0.5f, true);
		SetUnderText(candyCollectedSum);
		
		
		string sumEnemiesKilled = CandyCave.enemiesDefeatedThisRun + string.Empty;
		GUIElement enemiesKilledTotal = CreateTextWithUnderText(sumEnemiesKilled, 0, 0, -2, Color.white, orange);
		enemiesKilledTotal.SetParent (baseImage);
		enemiesKilledTotal.scale = 0.85f;
		enemiesKilledTotal.SetFixedPosition (0.24f, -0.23f);
		enemiesKilledTotal.FitTextInside(textContainer2, 0f, 0.5f, true);
		SetUnderText(enemiesKilledTotal);
		
		GUIElement levelReached = CreateTextWithUnderText("LevelReached", 0, 0, -2, orange, Color.white);
		levelReached.SetParent (baseImage);
		levelReached.SetFixedPosition (-0.36f, -0.36f);
		levelReached.scale = 0.8f;
		levelReached.FitTextInside(textContainer, 0f, 0.5f, true);
		SetUnderText(levelReached);
		
		GUIElement levelReachedValue = CreateTextWithUnderText(CandyCave.world.level + string.Empty, 0, 0, -2, Color.white, orange);
		levelReachedValue.SetParent (baseImage);
		levelReachedValue.SetFixedPosition (-0.13f, -0.36f);
		levelReachedValue.scale = 0.85f;
		levelReachedValue.FitTextInside(textContainer2, 0f, 0.5f, true);
		SetUnderText(levelReachedValue);
		
		// The sound plays and the countdown starts only after the whole panel is built.
		CandyCave.PlayAudio("gameOverSound");
		StartCoroutine(Step ());
	}
	
	/// <summary>
	/// Tracing from 5, calls return "5", "4", "3", "2", "1" and leave secondsLeft at 0. The sixth
	/// call sets counting to false and returns "0", as does every later call.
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
	/// Each pass shows one value, then waits a second. After "0" is shown the wait still runs, and
	/// only then does the loop see counting false. leaveGame therefore runs about six seconds after
	/// the start.
	/// </summary>
	private IEnumerator Step(){
		while(counting){
			count.text = counter();
			yield return new WaitForSeconds(1f);
		}
		leaveGame();
	}
	
	/// <summary>
	/// The dimmer is destroyed, but the panel is only deactivated, so it and its children remain.
	/// </summary>
	public void hide(){
		Destroy(dimmer);
		baseImage.gameObject.SetActive(false);
	}
	
	public void leaveGame(){
		CandyCave.LeaveGame();
	}
	void Update () {
	
	}
	/// <summary>
	/// Copies the parent's current text into child 0 and resets that child's local scale to one, so
	/// the copy matches the parent after scaling and fitting. It depends on the copy being the
	/// first child.
	/// </summary>
	private void SetUnderText(GUIElement text) {
		Transform child = text.transform.GetChild(0);
		if(child != null){
			GUIElement underText = child.GetComponent<GUIElement>();
			underText.SetText(text.text);
			underText.transform.localScale = Vector3.one;
		}
	}
	
}
