 /*
  * Builds the game-over panel when OnDeath is called: a dimmer, a base panel that slides into
  * view, a title, a home button with a countdown badge, and label-and-number rows for candy earned
  * this run, enemies defeated and level reached, read from CandyCave. Each text comes from
  * CreateTextWithUnderText as a main text with an offset child copy in a second colour, and
  * SetUnderText re-syncs that child after layout. OnDeath ends by starting Step, which ticks
  * counter once a second and then calls leaveGame, the same exit the home button uses.
  */
 using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DeathUI : MonoBehaviour
{
	public GUIElement underTotalCandySum;
	public GUIElement totalCandySum;
	public GUIElement underCandyCollectedSum;
	public GUIElement candyCollectedSum;
	public GUIElement baseImage;
	public GUIElement title;
	public GUIElement underTitle;
	public GUIElement image;
	public GUIElement playAgain;
	public GUIElement playAgainText;
	public GUIElement underPlayAgainText;
	public GUIElement home;
	public GUIElement homeText;
	public GUIElement underHomeText;
	public GUIElement totalCandy;
	public GUIElement underTotalCandy;
	public GUIElement candyCollected;
	public GUIElement underCandyCollected;
	public GUIElement countdown;
	public GUIElement count;
	public GameObject dimmer;
	/// <summary>
	/// Starting value of the visible countdown and the first number Step shows; only counter
	/// changes it.
	/// </summary>
	private int secondsLeft = 5;
	/// <summary>
	/// Loop condition of Step; counter clears it once secondsLeft has reached 0, which ends the
	/// loop.
	/// </summary>
	public bool counting = true;

    /// <summary>
    /// Returns the main text, anchored middle-left at (x, y) with the given depth and colour,
    /// owning one child text in underColor at local (0.3, -0.4) and scale one. Callers rely on that
    /// child being child 0, as title, homeText and SetUnderText reach it with GetChild(0).
    /// </summary>
    private GUIElement CreateTextWithUnderText(string text, float x, float y, float depth, Color color, Color underColor) {
        GUIElement normaltext = GUI.CreateText(text, 0, 0, depth);
        normaltext.textColor = color;
        normaltext.textAnchor = TextAnchor.MiddleLeft;
        normaltext.SetFixedPosition(x, y);
        // The child takes normaltext.text rather than the argument, and is parented before its
        // scale and offset are set so those are relative to the main text.
        GUIElement undertext = GUI.CreateText(normaltext.text, 0, 0, 1f);
        undertext.SetParent(normaltext);
        undertext.transform.localScale = Vector3.one;
        undertext.textColor = underColor;
        undertext.textAnchor = TextAnchor.MiddleLeft;
        undertext.SetFixedPosition(0.3f, -0.4f);
        return normaltext;
    }

    public void OnDeath() {

        // Components are 0 to 1 floats; orange fills labels and shadows the white texts, red only
        // shadows the home text.
        Color orange = new Color(0.89803f, 0.41568f, 0.0196f);
        Color red = new Color(0.804f, 0.188f, 0.188f);

        dimmer = GUI.CreateDimmer(0);

        baseImage = GUI.Create("death-next-level-screen-blank.png", "death-next-level-screen-blank.png", 0, 0, -10f);
        // Starts at y 3 and eases to the centre (0.5, 0.5) over 0.4 seconds.
        baseImage.SetPosition(0.5f, 3f);
        baseImage.TransitionTo(0.4f, new Vector2(0.5f, 0.5f), -99999f, new EasingDelegate (Easing.Quintic.easeInOut));
        // Offset 0.005 in z from the panel so the dimmer and panel never share a depth.
        dimmer.transform.position = new Vector3(0, 0, baseImage.transform.position.z + 0.005f);

        image = GUI.Create("death-screen-image.png", "death-screen-image.png", 0, 0, -2f);
        image.SetParent(baseImage);
        image.SetFixedPosition(-0.003f, 0.247f);

        title = CreateTextWithUnderText("DeathTitleString", 0, 0, -2f, Color.white, orange);
        title.SetParent(baseImage);

        // Sized with image as the reference element; anchor and position follow, and SetUnderText
        // runs last so the shadow matches the final text.
        title.FitTextInside(image, 10f, 1f, true);
        title.textAnchor = TextAnchor.MiddleCenter;
        // The shadow child keeps its own anchor, so it must be centred too or it would sit
        // left-aligned under the centred title.
        title.transform.GetChild(0).GetComponent<GUIElement>().textAnchor = TextAnchor.MiddleCenter;
        title.SetFixedPosition(0, 0.608f);
        SetUnderText(title);

        // Home leaves at once through leaveGame, without waiting for the countdown.
        home = GUI.Create("level-complete-home-blank.png", "level-complete-home-depressed.png", 0, 0, -1f);
        home.SetParent(baseImage);
        home.SetFixedPosition(0 , -0.63f);
        home.scale = 1f;
        home.onTouchUpInside += (sender => {
            leaveGame();        
        });

        homeText = CreateTextWithUnderText("homeButton", 0f, 0f, -2f, Color.white, red);
        homeText.SetParent(home);
        homeText.SetFixedPosition(0, 0);
        homeText.textAnchor = TextAnchor.MiddleCenter;
        homeText.transform.GetChild(0).GetComponent<GUIElement>().textAnchor = TextAnchor.MiddleCenter;
        homeText.passthrough = true;
        homeText.FitTextInside(home, 20, 0.5f, true);
        SetUnderText(homeText);

        // Badge and number are both children of home at the same fixed position (0.356, -0.072),
        // so the digits sit on the circle.
        countdown = GUI.Create("countdown-circle.png", "countdown-circle.png", 0, 0, -1f);
        countdown.SetParent(home);
        countdown.scale = 0.6f;
        countdown.SetColor(orange);
		countdown.SetFixedPosition(0.356f, -0.072f);

		// The "-1" is never seen: StartCoroutine runs Step up to its first yield inside OnDeath,
		// which already writes "5".
		count = GUI.CreateText("-1", 0, 0, -2f);
        count.SetParent(home);
        count.scale = 1f;
		count.SetFixedPosition(0.356f, -0.072f);



		// Neither container is parented to the panel; they are only passed to FitTextInside as the
		// reference for the left labels (scale 7.22) and the right-hand numbers (scale 2.1).
		GUIElement candyLeftParent = GUI.CreateContainer(0, 0, 0f);
		candyLeftParent.SetFixedPosition(-0.0628f, -0.106f);
        candyLeftParent.scale = 7.22f;


		GUIElement candyRightParent = GUI.CreateContainer(0, 0, 0f);
		candyRightParent.SetFixedPosition(0.3267f, -0.106f);
        candyRightParent.scale = 2.1f;
		
		
        candyCollected = CreateTextWithUnderText("CandyCollected", -0.36f, -0.1f, -2f, orange, Color.white);
        candyCollected.SetParent(baseImage);
        candyCollected.scale = 0.8f;
        candyCollected.SetFixedPosition(-0.36f, -0.1f);
        candyCollected.FitTextInside(candyLeftParent, 0, 0.5f, true);
        SetUnderText(candyCollected);

        GUIElement enemiesDefeatedString = CreateTextWithUnderText("ENEMIES_KILLED", 0, 0, -2f, orange, Color.white);
        enemiesDefeatedString.SetParent(baseImage);
        enemiesDefeatedString.scale = 0.8f;
        enemiesDefeatedString.SetFixedPosition(-0.36f, -0.23f);
        enemiesDefeatedString.FitTextInside(candyLeftParent, 0, 0.5f, true);
        SetUnderText(enemiesDefeatedString);

        // Totals are read from CandyCave when OnDeath runs; later changes are not shown.
        string cc = CandyCave.candyEarnedThisRun.ToString();
        candyCollectedSum = CreateTextWithUnderText(cc, 0, 0, -2f, Color.white, orange);
        candyCollectedSum.SetParent(baseImage);
        candyCollectedSum.scale = 0.85f;
        candyCollectedSum.SetFixedPosition(0.24f, -0.1f);
        candyCollectedSum.FitTextInside(candyRightParent, 0, 0.5f, true);
        SetUnderText(candyCollectedSum);

        string ed = CandyCave.enemiesDefeatedThisRun.ToString();
        GUIElement enemiesDefeated = CreateTextWithUnderText(ed, 0, 0, -2f, Color.white, orange);
        enemiesDefeated.SetParent(baseImage);
        enemiesDefeated.scale = 0.85f;
        enemiesDefeated.SetFixedPosition(0.24f, -0.23f);
        enemiesDefeated.FitTextInside(candyRightParent, 0, 0.5f, true);
        SetUnderText(enemiesDefeated);

        GUIElement levelReached = CreateTextWithUnderText("LevelReached", 0, 0, -2f, orange, Color.white);
        levelReached.SetParent(baseImage);
        levelReached.SetFixedPosition(-0.36f, -0.36f);
        levelReached.scale = 0.8f;
        levelReached.FitTextInside(candyLeftParent, 0, 0.5f, true);
        SetUnderText(levelReached);

        GUIElement levelReachedSum = CreateTextWithUnderText(""+CandyCave.world.level, 0, 0, -2f, Color.white, orange);
        levelReachedSum.SetParent(baseImage);
        levelReachedSum.SetFixedPosition(-0.13f, -0.36f);
        levelReachedSum.scale = 0.85f;
        levelReachedSum.FitTextInside(candyRightParent, 0, 0.5f, true);
        SetUnderText(levelReachedSum);


        CandyCave.PlayAudio("gameOverSound");

        StartCoroutine(Step());


    }

    /// <summary>
    /// Returns the current value and decrements while secondsLeft &gt;= 1. At 0 it clears counting and
    /// returns "0", so Step writes "0", waits one more second, and then exits.
    /// </summary>
    public string counter() {
        string text = "";
        if (secondsLeft >= 1) {
            text = secondsLeft+"";
            secondsLeft -= 1;
            return text;
        } else {
            counting = false;
            return "0";
        }
    }

    /// <summary>
    /// With secondsLeft starting at 5 the number reads 5, 4, 3, 2, 1, 0 one second apart, and
    /// leaveGame follows about six seconds after OnDeath.
    /// </summary>
    IEnumerator Step() {
        while (counting) {
            count.text = counter();
            yield return new WaitForSeconds(1f);
        }
        leaveGame();
    }

    /// <summary>
    /// Deactivating the base panel takes down every element parented under it, including home and
    /// its countdown.
    /// </summary>
    public void hide() {
        Destroy(dimmer);
        baseImage.gameObject.SetActive(false);
    }

    public void leaveGame() {
        CandyCave.LeaveGame();
    }

    void Update() {

    }

    /// <summary>
    /// Copies the main element's current text into its first child, the shadow from
    /// CreateTextWithUnderText, and resets that child's scale to one; called after each fit and
    /// scale change so both copies match.
    /// </summary>
    void SetUnderText(GUIElement text) {
        Transform underTransform = text.transform.GetChild(0);
        if (underTransform != null) {
            GUIElement underTextElement = underTransform.GetComponent<GUIElement>();
            underTextElement.SetText(text.text);
            underTextElement.transform.localScale = Vector3.one;
        }
    }

}
