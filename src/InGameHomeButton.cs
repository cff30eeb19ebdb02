/*
 * Adds an in-game home button and a confirmation popup on top of the InventoryUI found on the same
 * GameObject. Start builds everything one frame late, parenting the hidden filler under
 * inventory.invParent. The home button slides the popup up, its X slides it back down and its okay
 * button leaves the game through CandyCave. Both moves use the shared canMove flag, so a tap is
 * ignored while a tween is still running.
 */
using UnityEngine;
using System.Collections;

public class InGameHomeButton : MonoBehaviour {
	/// <summary>
	/// Cleared when a popup tween starts and set again in that tween's completion callback, so taps
	/// during the 1 second move do nothing.
	/// </summary>
	private bool canMove = true;

	public GUIElement homeFiller;
	public GUIElement homeHolder;
	public GUIElement homeButton;

	public GUIElement popup;
	public GUIElement popupX;
	public GUIElement ok;
	public GUIElement homeText;

	public GUIElement levelFiller;
	public GUIElement level;

	public InventoryUI inventory;

	/// <summary>
	/// True after OpenHomePage moves the popup up; only OpenHomePage checks it, so a second open
	/// tap cannot push the popup higher.
	/// </summary>
	public bool on;
	
	// Use this for initialization
	IEnumerator Start () {

		// Waits one frame before reading InventoryUI and using its invParent, giving other
		// components' Start a chance to run first.
		yield return null;

		inventory = GetComponent<InventoryUI>();

		
		// the filler will cover up the "real" home button in invetory UI 
		// it animates right below the real home button in inventory UI opening the pop up
		homeFiller = GUI.Create("square.png", "square.png", 0f, 0.5f, 1f);
		homeFiller.SetParent(inventory.invParent);
		homeFiller.hidden = true;
		homeFiller.passthrough = true;
		
		homeHolder = GUI.Create("home-button-base.png", "home-button-base.png", 0, 0, 3f);
		homeHolder.SetParent(homeFiller);
		// Puts the holder half its own width to the right of the filler origin and two of its
		// heights below it.
		homeHolder.SetFixedPosition(homeHolder.fixedWidth / 2f, -homeHolder.fixedHeight * 2f);
		
		homeButton = GUI.Create("home-icon.png", "home-icon-depressed.png", 0, 0, -1f);

		homeButton.SetParent(homeHolder);
		homeButton.SetFixedPosition(0.012f, 0);
		homeButton.onTouchUpInside += OpenHomePage;
		
		popup = GUI.Create("box-girl-blank.png", "box-girl-blank.png", 0f, 0, 3f);
		popup.SetPosition(0.5f, -0.4f);
		
		popupX = GUI.Create("x.png", "x-depressed.png", 0f, 0, -1f);
		popupX.SetParent(popup);
		popupX.SetFixedPosition(0.47f, 0.13f);
		popupX.onTouchUpInside += (GUIElement sender) => {CloseHomePage(sender); };
		
		ok = GUI.Create("okay-button.png", "okay-button-depressed.png", 0, 0, -1f);
		ok.SetParent(popup);
		ok.SetFixedPosition(0.1f, -0.23f);
		ok.onTouchUpInside += (GUIElement sender) => {leaveGame(sender); };
		
		homeText = GUI.CreateText("homeButton", 0, 0, -1f); 		
		homeText.SetParent(popup);
		homeText.scale = 0.9f;
		homeText.SetFixedPosition(0.18f, -0.01f);
		
		levelFiller = GUI.Create("item-pinata-icon.png", "item-pinata-icon.png", 0f, 0, 1f);
		levelFiller.SetPosition(1f, 0.2f);
		levelFiller.hidden = true;
		levelFiller.passthrough = true;
		
		level = GUI.Create("inventory-button-base.png", "inventory-button-base.png", 0, 0, 1f);
		level.SetParent(levelFiller);
		level.SetFixedPosition(-0.105f, 0.1f);
	}
	
	public void OpenHomePage(GUIElement sender)
	{
		if (canMove )
		{
			if(!on)
			{
				canMove = false;
				// Moves the popup up by three times inventory.openConstant over 1 second; with
				// openConstant 0.1 it rises 0.3.
				popup.TransitionTo(1f, popup.position + Vector2.up * inventory.openConstant * 3f, -99999f, Easing.Quintic.easeInOut, (GUIElement self) => {
				canMove = true;
				});
				on = true;
			}
		}
	}
	
	public void CloseHomePage(GUIElement sender)
	{
		if(canMove)
		{
			canMove = false;
			// Moves the popup down by the same distance OpenHomePage moved it up, so an open
			// followed by a close returns it to its start.
			popup.TransitionTo(1f, popup.position - Vector2.up * inventory.openConstant * 3f, -99999f, Easing.Quintic.easeInOut, (GUIElement self) => {
				canMove = true;
			});
			on = false;
		}
	}
	
	public void leaveGame(GUIElement sender)
	{
		CandyCave.LeaveGame();
	}
}
