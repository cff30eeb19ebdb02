using UnityEngine;
using System;
using System.IO;

/// <summary>
/// In provides debug information as well as a few functions that are useful in firing off gameplay events
/// In general, this is to ensure consistency between eventType selected, how it works, and it's console message that's displayed on the screen
/// And (most importantly because it prints to the screen during alpha)
/// </summary>
public class InGameDebugUI : MonoBehaviour
{
	/// <summary>
	/// Set at the end of Start, so the static setters are ignored until its texts exist.
	/// </summary>
	private static InGameDebugUI instance;

	private GUIElement openBtn;

	private GUIElement logBox;

	private GUIElement parent;

	private GUIElement idText;
	private GUIElement logText;

	private GUIElement authorityText;

	/// <summary>
	/// Starts true because the log box is created visible in Start.
	/// </summary>
	private bool open = true;

	// Use this for initialization
	void Start()
	{
		// only need one because all events pass through this parent GUI objcet first and this script lives on that GUI parent
		parent = GUI.CreateContainer(0.5f, 0f, 0f);
		
		// a button shown at all times to close this debug view (easier for beta testing)
		// only located on the very left of the screen vertical centered
		
		openBtn = GUI.Create ("x.png", "x-depressed.png", 0.1f, 0.11f, 199f);
		openBtn.SetParent(parent);
		openBtn.SetFixedPosition(-0.45f, -0.22f);
		// The button swaps between closing and opening the panel using the open flag.
		openBtn.onTouchUpInside += (GUIElement sender) =>
		{
			if (open)
				CloseUI();
			else
				OpenUI();
		};
		
		// the onscreen console, shows matchmaking events and test event messages
		
		logBox = GUI.Create ("item-information-box.png", "item-information-box.png", 0f, 0f, 200f);
		logBox.SetParent(parent);
		logBox.SetFixedPosition (-0.27f, -0.42f);
		
		// self id on network
		
		idText = GUI.CreateText ("ID: ");
		idText.SetParent(logBox);
		idText.SetFixedPosition(0.03f, 0.14f);
		idText.scale = 0.5f;

		authorityText = GUI.CreateText("LA: ");
		authorityText.SetParent(logBox);
		authorityText.SetFixedPosition(0.03f, 0.07f);
		authorityText.scale = 0.5f;
		
		// the messages sent over the network, ie eventType and param
		
		logText = GUI.CreateText ("LOG: ");
		logText.SetParent(logBox);
		logText.SetFixedPosition(0f, -0.08f);
		logText.scale = 0.5f;

		GUIElement lvlupbtn = GUI.Create("level-complete-continue-blank.png",
		                                 "level-complete-continue-blank-depressed.png", 0f, 0f, -1f);
		lvlupbtn.SetParent(logBox);
		lvlupbtn.SetFixedPosition(0, -0.25f);
		lvlupbtn.scale = 0.4f;

		GUIElement txt = GUI.CreateText("Level Up");
		txt.SetParent(lvlupbtn);
		txt.SetFixedPosition(0, 0);
		txt.scale = 1.5f;
		txt.passthrough = true;

		// The player is moved back to the start before the level up, and the destination is set to
		// its own position so it stays put there.
		lvlupbtn.onTouchUpInside += (GUIElement sender) => 
		{
			CandyCave.mainPlayer.GotoStartPosition();
			CandyCave.mainPlayer.SetDestination(CandyCave.mainPlayer.GetPosition());
			CandyCave.LevelUp();
		};

		instance = this;
	}

	void _SetLogText(string text)
	{
		// Strings of 16 characters or fewer are shown unchanged.
		if (text.Length > 16)
		{
			// Puts a newline after every 17 characters; a 40 character string becomes lines of 17,
			// 17 and 6.
			text = new System.Text.RegularExpressions.Regex("(.{16}.)").Replace(text, "$1\n");
		}
		logText.SetText (text);
	}

	void _SetId(string id)
	{
		idText.SetText ("ID: " + id);
	}

	void _SetLocalAuthority(string id)
	{
		authorityText.SetText("LA: " + id);
	}

	public void CloseUI()
	{
		logBox.hidden = true;
		// Children are hidden one by one because hiding the box alone is not assumed to hide what
		// it contains.
		GUIElement[] r = logBox.GetComponentsInChildren<GUIElement>();
		foreach (GUIElement r_p in r)
		{
			r_p.hidden = true;
		}
		open = false;
	}

	public void OpenUI()
	{
		logBox.hidden = false;
		GUIElement[] r = logBox.GetComponentsInChildren<GUIElement>();
		foreach (GUIElement r_p in r)
		{
			r_p.hidden = false;
		}
		open = true;
	}

	/// <summary>
	/// These static entry points do nothing while no instance exists, so callers need no null
	/// check.
	/// </summary>
	public static void SetId(string id)
	{
		if (instance != null)
			instance._SetId (id);
	}

	public static void SetLocalAuthority(string id)
	{
		if (instance != null)
			instance._SetLocalAuthority(id);
	}

	public static void SetLogText(string message)
	{
		if (instance != null)
			instance._SetLogText (message);
	}
}
