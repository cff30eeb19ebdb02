/*
 * Builds the in-game top bar with candy and gem counts, the level and player counters, and a
 * settings button that expands into sound, music and tutorial buttons. Start waits a frame, then
 * hangs everything from hidden square anchors at the top center, left edge and right edge. It
 * subscribes to CandyCave's gem, candy, player and level events so the texts follow game state.
 * OpenSettings and CloseSettings tween the menu out of and back into the settings button. The
 * settingsOpen and settingsMoving flags change only in the settings box's completion callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

public class InGameTopMenuUI : MonoBehaviour
{
	GUIElement topCandyBox, topLevelBox, topPlayerBox, topSettingsBox;
	GUIElement topParent;
	
	GUIElement candyText, gemText, topLevelText, topPlayerText;
	
	[SerializeField]private GUIElement settingsParent;
	
	[SerializeField]private GUIElement settingsBox;
	[SerializeField]private GUIElement sfxBtn;
	[SerializeField]private GUIElement musicBtn;
	
	[SerializeField]private GUIElement tutBtn;
	
	private bool settingsOpen = false;
	/// <summary>
	/// True from the start of an open or close until the settings box tween finishes;
	/// IsSettingsMoving reports it.
	/// </summary>
	private bool settingsMoving = false;
	
	// Use this for initialization
	System.Collections.IEnumerator Start ()
	{
		// Defers building by one frame, so CandyCave.instance, identity and players are read after
		// other components' Start.
		yield return null;
		
		topParent = GUI.Create ("square.png", "square.png", 0.5f, 0f, 10f);
		
		// Left and right anchors sit at x 0 and 1 of the screen under the top anchor, and all
		// three are hidden so only their children show.
		GUIElement leftParent = GUI.Create ("square.png", "square.png", 0f, 0.5f, -100f);
		GUIElement rightParent = GUI.Create ("square.png", "square.png", 1f, 0.5f, -100f);
		
		leftParent.SetParent (topParent);
		rightParent.SetParent (topParent);
		
		topParent.hidden = rightParent.hidden = leftParent.hidden = true;
		
		topCandyBox = GUI.Create ("top-bar.png", "top-bar.png", 0f, 0f, 0f);
		topCandyBox.SetParent (topParent);
		// A y of minus half the bar's height puts the bar's top edge on the top anchor.
		topCandyBox.SetFixedPosition (-0.01f, -topCandyBox.fixedHeight * 0.5f);
		topCandyBox.scale = 0.85f;
		
		candyText = GUI.CreateText (CandyCave.instance.identity.GetCandy () + "");
		candyText.scale = 0.7f;
		candyText.SetParent (topCandyBox);
		candyText.FitTextInside (topCandyBox, 115, 0.2f);
		candyText.SetFixedPosition (0.12f, 0f);
		
		gemText = GUI.CreateText (CandyCave.instance.identity.GetGems () + "");
		gemText.scale = 0.7f;
		gemText.FitTextInside (topCandyBox, 115, 0.2f);
		gemText.SetParent (topCandyBox);
		gemText.SetFixedPosition (-0.28f, 0f);
		candyText.textAnchor = gemText.textAnchor = TextAnchor.MiddleLeft;
		
		topLevelBox = GUI.Create ("level-counter-cave.png", "level-counter-cave.png", 0f, 0f, -2f);
		topLevelBox.SetParent (rightParent);
		topLevelBox.scale = 1.1f;
		// Right-aligns the level box: shifted left by half its width plus 0.03 from the right
		// anchor, and 0.02 below the candy bar.
		topLevelBox.SetFixedPosition (-topLevelBox.fixedWidth * 0.5f - 0.03f, topCandyBox.fixedPosition.y - 0.02f);
		
		topLevelText = GUI.CreateText ("");
		topLevelText.scale = 0.7f;
		topLevelText.FitTextInside (topLevelBox, 20, 0.5f);
		topLevelText.SetParent (topLevelBox);
		topLevelText.SetFixedPosition (0f, -0.05f);
		
		topPlayerBox = GUI.Create ("player-counter.png", "player-counter.png", 0f, 0f, -1f);
		topPlayerBox.SetParent (rightParent);
		// The player box shares the level box's x and sits 0.8 of its own height below the candy
		// bar's y.
		topPlayerBox.SetFixedPosition (topLevelBox.fixedPosition.x, topCandyBox.fixedPosition.y - topPlayerBox.fixedHeight * 0.8f);
		topPlayerBox.scale = 0.6f;
		
		topPlayerText = GUI.CreateText (CandyCave.instance.players.Count + "");
		topPlayerText.SetParent (topPlayerBox);
		topPlayerText.FitTextInside (topPlayerBox, 45, 0.5f);
		topPlayerText.SetFixedPosition (0.062f, 0f);
		topPlayerText.scale = 1.5f;
		
		topSettingsBox = GUI.Create ("settings-button.png", "settings-button.png", 0f, 0f, -1f);
		topSettingsBox.SetParent (leftParent);
		topSettingsBox.SetFixedPosition (topSettingsBox.fixedWidth * 0.5f + 0.01f, topCandyBox.fixedPosition.y);
		topSettingsBox.scale = 0.9f;
		topSettingsBox.onTouchUpInside += (GUIElement sender) =>
		{
			if (settingsOpen)
				CloseSettings ();
			else
				OpenSettings ();
		};
		
		settingsParent = GUI.CreateContainer (0f, 0f, 10f);
		
		settingsParent.SetParent (leftParent);
		// Every settings element is a child of this container at the settings button, so tweens to
		// (0,0) collapse them back into the button.
		settingsParent.SetFixedPosition (topSettingsBox.fixedPosition.x, topSettingsBox.fixedPosition.y);
		
		settingsBox = GUI.Create ("square.png", "square.png", 0f, 0f, 0);
		
		GUIElement settingsBoxShape = GUI.Create ("buy-bucket.png", "buy-bucket.png", 0f, 0f, 0f);
		settingsBoxShape.SetParent (settingsBox);
		settingsBoxShape.SetFixedPosition (0f, 0f);
		// With a tutorial running OpenSettings scales the box to 0.7 instead of 0.5; 0.7 × 0.7143
		// ≈ 0.5, so the shape keeps the 0.5 size along this axis.
		if (Tutorial.GetCurrentTutorial () != null)
			settingsBoxShape.transform.localScale = new Vector3 (1, 0.7143f, 1f);
		
		settingsBox.SetParent (settingsParent);
		settingsBox.hidden = true;
		// Starts rotated 90° and at scale 0, so the box is collapsed until OpenSettings grows it.
		settingsBox.transform.localRotation = Quaternion.Euler (0f, 0f, 90f);
		settingsBox.scale = 0f;
		settingsBox.SetFixedPosition (0f, 0f);
		
		sfxBtn = GUI.CreateToggle ("sound-button.png", "sound-button.png", "sound-button-off.png", 0, 0, -2f);
		sfxBtn.SetParent (settingsParent);
		sfxBtn.SetFixedPosition (0f, 0f);
		sfxBtn.hidden = true;
		sfxBtn.onTouchUpInside += (GUIElement sender) =>
		{
			// The toggle state is the inverse of the setting, both here and where it is
			// initialized below, so a toggled-on button means sound is off.
			CandyCave.SetSound (!sender.GetToggleState ());
		};
		sfxBtn.SetToggleState (!CandyCave.GetSFXSetting ());
		
		musicBtn = GUI.CreateToggle ("music-button.png", "music-button.png", "music-button-off.png", 0, 0, -1f);
		musicBtn.SetParent (settingsParent);
		musicBtn.SetFixedPosition (0f, 0f);
		musicBtn.scale = sfxBtn.scale = 0.8f;
		musicBtn.hidden = true;
		musicBtn.onTouchUpInside += (GUIElement sender) =>
		{
			CandyCave.SetMusic (!sender.GetToggleState ());
		};
		musicBtn.SetToggleState (!CandyCave.GetMusicSetting ());
		
		tutBtn = GUI.Create ("tutorial-button.png", "tutorial-button.png", 0f, 0f, -1f);
		tutBtn.SetParent (settingsParent);
		tutBtn.SetFixedPosition (0f, 0f);
		tutBtn.scale = 0f;
		tutBtn.hidden = true;
		tutBtn.onTouchUpInside += (GUIElement sender) =>
		{
			// Passes true when no tutorial is running and false when one is.
			if (Tutorial.GetCurrentTutorial () == null)
				CandyCave.popUp.LoadingTutorial (true);
			else
				CandyCave.popUp.LoadingTutorial (false);
		};
		
		CandyCave.onGemChange.AddListener ((int numGems) =>
		{
			gemText.text = numGems + "";
			gemText.FitTextInside (topCandyBox, 10, 0.5f, true);
		});
		
		CandyCave.onCandyChange.AddListener ((int numCandy) =>
		{
			candyText.text = numCandy + "";
			candyText.FitTextInside (topCandyBox, 10, 0.5f, true);
		});
		
		CandyCave.onPlayersChange.AddListener ((int numPlayers) =>
		{
			// Reacts only when the count changes, then pulses the text to scale 2.4 over 0.3 s and
			// back to the scale it had before the pulse over 0.2 s.
			if (!topPlayerText.text.Equals (numPlayers + ""))
			{
				topPlayerText.text = numPlayers + "";
				topPlayerText.FitTextInside (topPlayerBox, 15, 0.5f, false);
				
				// Captured before the tween, so the return step restores the original scale and
				// not a mid-pulse value.
				float tempScale = topPlayerText.scale;
				topPlayerText.ScaleTo (0.3f, 2.4f, Easing.Quintic.easeOut, (GUIElement self) =>
				{
					self.ScaleTo (0.2f, tempScale, Easing.Quintic.easeIn);	
				});
			}
		});
		
		CandyCave.onLevelChange.AddListener ((int level) =>
		{
			topLevelText.text = level.ToString ();
			topLevelText.FitTextInside (topLevelBox, 20, 0.5f, false);
		});
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Sound and music slide to y -0.14 and -0.3 below the button. With a tutorial running the box
	/// grows to 0.7 at -0.28 and the tutorial button goes to -0.46; otherwise the box grows to 0.5
	/// at -0.2.
	/// </summary>
	private void OpenSettings (float speed = 0.4f)
	{
		settingsMoving = true;
		musicBtn.hidden = sfxBtn.hidden = false;
		
		musicBtn.TransitionTo (speed, new Vector2 (0, -0.3f), -99999f, Easing.Quintic.easeInOut);
		sfxBtn.TransitionTo (speed, new Vector2 (0f, -0.14f), -99999f, Easing.Quintic.easeInOut);
		
		if (Tutorial.GetCurrentTutorial () != null)
		{
			tutBtn.hidden = false;
			settingsBox.ScaleTo (speed, 0.7f, Easing.Quintic.easeInOut);
			settingsBox.TransitionTo (speed, new Vector2 (0f, -0.28f), -99999f, Easing.Quintic.easeInOut, (GUIElement self) =>
			{
				settingsOpen = true;
				settingsMoving = false;
			});
			
			tutBtn.TransitionTo (speed,  new Vector2 (0, -0.46f), -99999f, Easing.Quintic.easeInOut);
			tutBtn.ScaleTo (speed, 0.8f, Easing.Quintic.easeInOut);
		}
		else
		{
			settingsBox.ScaleTo (speed, 0.5f, Easing.Quintic.easeInOut);
			settingsBox.TransitionTo (speed, new Vector2 (0, -0.2f), -99999f, Easing.Quintic.easeInOut, (GUIElement self) =>
			{
				settingsOpen = true;
				settingsMoving = false;
			});
		}
		
		sfxBtn.ScaleTo (speed, 0.8f, Easing.Quintic.easeInOut);
		musicBtn.ScaleTo (speed, 0.8f, Easing.Quintic.easeInOut);
	}
	
	private void CloseSettings (float speed = 0.4f)
	{
		settingsMoving = true;
		musicBtn.TransitionTo (speed, Vector2.zero, -99999f, Easing.Quintic.easeInOut);
		sfxBtn.TransitionTo (speed, Vector2.zero, -99999f, Easing.Quintic.easeInOut);
		
		settingsBox.ScaleTo (speed, 0f, Easing.Quintic.easeInOut);
		sfxBtn.ScaleTo (speed, 0f, Easing.Quintic.easeInOut);
		musicBtn.ScaleTo (speed, 0f, Easing.Quintic.easeInOut);
		
		// Tweens the tutorial button back only if it was moved or scaled, which happens only when
		// OpenSettings ran with a tutorial running.
		if (tutBtn.position.y != 0f || tutBtn.scale > 0f)
		{
			tutBtn.TransitionTo (speed, Vector2.zero, -99999f, Easing.Quintic.easeInOut);
			tutBtn.ScaleTo (speed, 0f, Easing.Quintic.easeInOut);
		}
		
		// Hiding waits for this callback so the buttons stay visible while they shrink back into
		// the settings button.
		settingsBox.TransitionTo (speed, Vector2.zero, -99999f, Easing.Quintic.easeInOut, (GUIElement self) =>
		{
			musicBtn.hidden = sfxBtn.hidden = tutBtn.hidden = true;
			settingsOpen = false;
			settingsMoving = false;
		});
	}
	
	public bool IsSettingsMoving ()
	{
		return settingsMoving;	
	}
}
