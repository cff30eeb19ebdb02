/*
 * Builds and shows the end-of-tutorial panel in a single call to Show. A blank panel is created at
 * (0.5, 3) and moved to (0.5, 0.5) over a dimmer. The title, image, button, icons and figures are
 * parented to it so they move with it. Each text is created twice: the second is a recoloured,
 * offset copy at another depth. The per-level candy and kill counts are read once, when the panel
 * is built, and pressing the button sets the market flag and leaves the game.
 */
using UnityEngine;

public class TutorialComplete : MonoBehaviour
{
	public GUIElement level, nextLevel, home, title, countdown, count, underNextLevelText, nextLevelText, candyCollected, underCandyCollected, candyCollectedSum, underCandyCollectedSum, homeText, underHomeText, baseImage, underTitle, image, levelFiller, kills, underKills, kill, candy;
	public GameObject effect, dimmer;
	public bool counting = true;
	
	public void Show() {
		counting = true;
		dimmer = GUI.CreateDimmer(0);
		baseImage = GUI.Create("death-next-level-screen-blank.png", "death-next-level-screen-blank.png", 0, 0, 0);
		baseImage.SetPosition(0.5f, 3);
		baseImage.TransitionTo(0.4f, new Vector2(0.5f, 0.5f), -99999, Easing.Quintic.easeInOut);
		// The dimmer's z is taken from the panel's z plus 0.005, so the two sit at distinct
		// depths; the panel must exist before this line.
		dimmer.transform.position = new Vector3(0, 0, baseImage.transform.position.z + 0.005f);
		

		title = GUI.CreateText ("LevelUpTitleString", 0, 0, -2);
		title.SetParent (baseImage);
		title.SetFixedPosition (0f, 0.608f);
		// The same title text is created again at depth -1, moved by (0.008, -0.007) from the
		// title and recoloured, so it shows as an offset copy.
		underTitle = GUI.CreateText ("LevelUpTitleString", 0, 0, -1);
		underTitle.SetParent (baseImage);
		underTitle.textColor = new Color (0.89803f, 0.41568f, 0.01960f);
		underTitle.SetFixedPosition (0.008f, 0.601f);
		
		image = GUI.Create ("nextlevel-image.png", "nextlevel-image.png", 0, 0, -2);
		image.SetParent (baseImage);
		image.SetFixedPosition (-0.003f, 0.247f);
		
		nextLevel = GUI.Create ("level-complete-continue-blank.png","level-complete-continue-blank-depressed.png", 0, 0, -1);
		nextLevel.SetParent (baseImage);
		nextLevel.SetFixedPosition(0, -0.63f);
		nextLevel.scale = 1f;
		nextLevel.onTouchUpInside += delegate(GUIElement sender) {
			leaveGame(sender);
		};
		nextLevelText = GUI.CreateText ("TutorialCompleteButton", 0, 0, -2);
		nextLevelText.SetParent (nextLevel);
		nextLevelText.SetFixedPosition (0, 0);
		underNextLevelText = GUI.CreateText ("TutorialCompleteButton", 0, 0, -1);
		underNextLevelText.SetParent (nextLevel);
		underNextLevelText.textColor = new Color (0.09803f, 0.6f, 0.37254f);
		underNextLevelText.SetFixedPosition (0.008f, -0.007f);
		
		candy = GUI.Create ("candy-xlarge.png", "candy-xlarge.png", 0, 0, -2);
		candy.SetParent (baseImage);
		candy.scale = 0.7f;
		candy.SetFixedPosition (-0.3f, -0.1f);		
		kill = GUI.Create ("icon-deadgoblin.png", "icon-deadgoblin.png", 0, 0, -2);
		kill.SetParent (baseImage);
		kill.scale = 0.9f;
		kill.SetFixedPosition (-0.3f, -0.23f);		
		
		// The offset copy reads the count from levelKills() first, and the main text then copies
		// its text. The count is therefore read only once, and both texts always match.
		underKills = GUI.CreateText (levelKills (), 0, 0, -1);
		underKills.SetParent (baseImage);
		underKills.scale = 0.85f;
		underKills.textColor = new Color (0.89803f, 0.41568f, 0.01960f);
		underKills.textAnchor = TextAnchor.MiddleLeft;
		underKills.SetFixedPosition (-0.217f, -0.234f);
		
		kills = GUI.CreateText (underKills.text, 0, 0, -2);
		kills.SetParent (baseImage);
		kills.scale = 0.85f;
		kills.textAnchor = TextAnchor.MiddleLeft;
		kills.SetFixedPosition (-0.22f, -0.23f);
		
		// The order is the same as for the kill pair: the candy count is read once here and then
		// shared by both texts.
		underCandyCollectedSum = GUI.CreateText (levelcandy(), 0, 0, -1);
		underCandyCollectedSum.SetParent (baseImage);
		underCandyCollectedSum.scale = 0.85f;
		underCandyCollectedSum.textColor = new Color (0.89803f, 0.41568f, 0.01960f);
		underCandyCollectedSum.textAnchor = TextAnchor.MiddleLeft;
		underCandyCollectedSum.SetFixedPosition (-0.217f, -0.104f);
		
		candyCollectedSum = GUI.CreateText (underCandyCollectedSum.text, 0, 0, -2);
		candyCollectedSum.SetParent (baseImage);
		candyCollectedSum.scale = 0.85f;
		candyCollectedSum.textAnchor = TextAnchor.MiddleLeft;
		candyCollectedSum.SetFixedPosition (-0.22f, -0.1f);
		
		// The effect prefab is spawned at the world origin with no rotation and is not parented to
		// the panel.
		Instantiate (effect, Vector3.zero, Quaternion.identity);
		
	}

	/// <summary>
	/// Appending string.Empty turns the integer count into its decimal text, so 12 becomes "12".
	/// </summary>
	public string levelKills(){
		return CandyCave.enemiesDefeatedThisLevel + string.Empty;
	}
	public string levelcandy(){
		return CandyCave.candyEarnedThisLevel + string.Empty;
	}

	/// <summary>
	/// The market flag is set before LeaveGame runs, so it is already in place while leaving; the
	/// sender is ignored.
	/// </summary>
	public void leaveGame(GUIElement sender){
		MarketUI.defaultOpen = true;
		CandyCave.LeaveGame();
	}
}
