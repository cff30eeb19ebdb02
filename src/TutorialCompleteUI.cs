/*
 * Builds the tutorial-complete screen when Show is called. The screen has a dimmer, a panel that
 * slides in from above, and title and button text, each drawn twice with a coloured under-layer.
 * It also shows this level's kill and candy totals. The continue button leaves the game and ends
 * the tutorial.
 */
using UnityEngine;

public class TutorialCompleteUI : MonoBehaviour
{
	public GameObject effect;

	public GUIElement homeText;
	public GUIElement nextLevelText;
	public GUIElement underNextLevelText;
	public GUIElement underCandyCollectedSum;
	public GUIElement count;
	public GUIElement countdown;
	public GUIElement candy;
	public GUIElement underHomeText;
	public GUIElement baseImage;
	public GUIElement title;
	public GUIElement underTitle;
	public GUIElement image;
	public GUIElement level;
	public GUIElement levelFiller;
	public GUIElement nextLevel;
	public GUIElement home;
	public GUIElement kills;	
	public GUIElement underKills;
	public GUIElement kill;
	public GUIElement underCandyCollected;
	public GUIElement candyCollected;	
	public GUIElement candyCollectedSum;
	public GameObject dimmer;
	public bool counting = true;

	public void Show()
	{
		counting = true;

		// Each call creates a new dimmer and panel and overwrites these fields; nothing here
		// removes the previous set.
		dimmer = GUI.CreateDimmer();

		baseImage = GUI.Create("death-next-level-screen-blank.png", "death-next-level-screen-blank.png", 0, 0, 0);
		
		// The panel starts at y 3 and slides to the centre (0.5, 0.5) over 0.4 with quintic
		// easing.
		baseImage.SetPosition(0.5f, 3f);
		
		baseImage.TransitionTo(0.4f, new Vector2(0.5f, 0.5f), -99999, Easing.Quintic.easeInOut);

		// The dimmer is placed 0.005 behind the panel on z, so it darkens the scene but not the
		// panel.
		dimmer.transform.position = new Vector3(0, 0, baseImage.transform.position.z + 0.005f);
		
		title = GUI.CreateText("LevelUpTitleString", 0f, 0f, -2f);
		title.SetParent(baseImage);
		title.SetFixedPosition(0,.608f);
		// The same text at z -1, nudged 0.008 right and 0.007 down and coloured orange, sits
		// behind the z -2 title as a shadow. The button text, kill line and candy line repeat this
		// pairing.
		underTitle = GUI.CreateText("LevelUpTitleString", 0f, 0f, -1f);
		underTitle.SetParent(baseImage);
		underTitle.textColor = new Color(229/255f, 106/255f, 5/255f);
		underTitle.SetFixedPosition(0.008f, 0.601f);
		
		image = GUI.Create("nextlevel-image.png", "nextlevel-image.png", 0f, 0f, -2f);
		image.SetParent(baseImage);
		image.SetFixedPosition(-0.003f, .247f);
		
		nextLevel = GUI.Create("level-complete-continue-blank.png", "level-complete-continue-blank-depressed.png", 0f, 0f, -1f);
		nextLevel.SetParent(baseImage);
		nextLevel.SetFixedPosition(0, -0.63f);
		nextLevel.scale = 1f;
		// Forwards the tapped button to leaveGame.
		nextLevel.onTouchUpInside += delegate(GUIElement sender) {
			leaveGame(sender);
		};
		
		nextLevelText = GUI.CreateText("TutorialCompleteButton", 0f, 0f, -2f);
		nextLevelText.SetParent(nextLevel);
		nextLevelText.SetFixedPosition(0, 0);
		
		underNextLevelText = GUI.CreateText("TutorialCompleteButton", 0f, 0f, -1f);
		underNextLevelText.SetParent(nextLevel);		
		underNextLevelText.textColor = new Color(25/255f, 153/255f, 95/255f);
		underNextLevelText.SetFixedPosition(0.008f, -0.007f);
		
		candy = GUI.Create("candy-xlarge.png", "candy-xlarge.png", 0f, 0f, -2f);
		candy.SetParent(baseImage);
		candy.scale = 0.7f;
		candy.SetFixedPosition(-0.3f, -0.1f);
		
		kill = GUI.Create("icon-deadgoblin.png", "icon-deadgoblin.png", 0f, 0f, -2f);
		kill.SetParent(baseImage);
		kill.scale = 0.9f;
		kill.SetFixedPosition(-0.3f, -0.23f);
		
		// The under-layer is built first and the top text copies its string, so levelKills is read
		// once and the number is a snapshot taken in Show.
		underKills = GUI.CreateText(levelKills(), 0f, 0f, -1f);
		underKills.SetParent(baseImage);
		underKills.scale = 0.85f;
		underKills.textColor = new Color(229/255f, 106/255f, 5/255f);
		underKills.textAnchor = TextAnchor.MiddleLeft;
		underKills.SetFixedPosition(-0.217f, -0.234f);
		
		kills = GUI.CreateText(underKills.text, 0f, 0f, -2f);
		kills.SetParent(baseImage);
		kills.scale = 0.85f;
		kills.textAnchor = TextAnchor.MiddleLeft;
		kills.SetFixedPosition(-0.22f, -0.23f);
		
		// The candy total follows the same pattern, 0.13 above the kills line.
		underCandyCollectedSum = GUI.CreateText(levelcandy(), 0f, 0f, -1f);
		underCandyCollectedSum.SetParent(baseImage);
		underCandyCollectedSum.scale = 0.85f;
		underCandyCollectedSum.textColor = new Color(229/255f, 106/255f, 5/255f);
		underCandyCollectedSum.textAnchor = TextAnchor.MiddleLeft;
		underCandyCollectedSum.SetFixedPosition(-0.217f, -0.104f);
		
		candyCollectedSum = GUI.CreateText(underCandyCollectedSum.text, 0f, 0f, -2f);
		candyCollectedSum.SetParent(baseImage);
		candyCollectedSum.scale = 0.85f;
		candyCollectedSum.textAnchor = TextAnchor.MiddleLeft;
		candyCollectedSum.SetFixedPosition(-0.22f, -0.1f);

		// A copy of the effect prefab is spawned at the world origin; no reference is kept, so
		// this class never removes it.
		Instantiate(effect, Vector3.zero, Quaternion.identity);
	}

	/// <summary>
	/// Concatenating with an empty string turns the static count into text, so 7 becomes "7".
	/// </summary>
	public string levelKills()
	{
		return CandyCave.enemiesDefeatedThisLevel + "";
	}
	
	public string levelcandy()
	{
		return CandyCave.candyEarnedThisLevel +"";
	}

	/// <summary>
	/// defaultOpen is set before CandyCave.LeaveGame runs, and EndTutorial is called after it.
	/// </summary>
	public void leaveGame(GUIElement sender)
	{
		MarketUI.defaultOpen = true;
		CandyCave.LeaveGame();
		CandyCave.EndTutorial();
	}
}
