/*
 * Builds the in-game top bar and its slide-out panels in Start, and handles their buttons. The bar
 * shows a level counter and the gem and candy balances, whose text is refreshed by CandyCave's
 * change listeners; tapping the hidden areas beside the plus icons opens the banks. The settings
 * panel slides up from below, while the credits and language pages slide sideways. Each slide
 * handler runs only while moving is true, clears it, and lets the TransitionTo completion callback
 * set it back, so this one flag keeps panel slides from overlapping. Awake publishes the component
 * through the static instance.
 */
using UnityEngine;

public class TopMenuBarUI : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the component that woke most recently, so other code can reach the menu
	/// without holding a reference.
	/// </summary>
	public static TopMenuBarUI instance;

	public GUIElement settingsMenuHolder;
	public GUIElement callSettingsMenu;

	public GUIElement upperBar;

	public GUIElement facebook;
	public GUIElement twitter;
	public GUIElement credits;
	public GUIElement achievements;
	public GUIElement creditsPage;
	public GUIElement closeCredits;
	public GUIElement networking;
	public GUIElement infoPage;


	public GUIElement soundEffects;
	public GUIElement music;

	public GUIElement level;
	public GUIElement levelFiller;

	public GUIElement playTutorial;

	public GUIElement premiumCandyText;
	public GUIElement candyText;

	//top page menu
	public GUIElement information;
	public GUIElement closeInformationPage;
	public GUIElement language;
	public GUIElement email;
	//language page
	public GUIElement languagePage;
	public GUIElement closeLanguagePage;

	public GUIElement topParent;
	public GUIElement closeSettingsMenu;
	public GUIElement[] divider;
	public GUIElement[] namesForCredits;

	//menu name
	public GUIElement settingsName;
	public string[] names;
	
	bool showAchievements = false;

	public bool inGame = true;
	/// <summary>
	/// True while no panel slide is running. Every panel shares it, so a credits slide also blocks
	/// opening or closing settings until it finishes.
	/// </summary>
	bool moving = true;
	/// <summary>
	/// True from when the settings panel starts opening until CloseSettings starts. It stops
	/// OpenSettings from stacking a second slide and a second dimmer.
	/// </summary>
	public bool swap = false;
	/// <summary>
	/// Set and cleared together with swap.
	/// </summary>
	public bool hold = false;
	/// <summary>
	/// Balances read once in Start for the counters' first text; later values arrive through the
	/// change listeners.
	/// </summary>
	int lastCandy;
	int lastGem;

	/// <summary>
	/// Created by each OpenSettings and destroyed when the closing slide completes.
	/// </summary>
	GameObject dimmer;

	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		#region establish parents
		// Three hidden squares act only as anchors: topParent, plus two children created at x 0
		// and x 1. These serve as the left-edge and right-edge parents for the settings button and
		// the level counter.
		topParent = GUI.Create("square.png", "square.png", 0.5f, 0f, 10f);
		
		GUIElement parentPinnedLeft = GUI.Create("square.png", "square.png", 0f, 0.5f, -100f);
		GUIElement parentPinned = GUI.Create("square.png", "square.png", 1f, 0.5f, -100f);
		
		parentPinnedLeft.SetParent(topParent);
		parentPinned.SetParent(topParent);	
		topParent.hidden = parentPinnedLeft.hidden = parentPinned.hidden = true;
		#endregion
		#region upper bar gui
		//establish upper bar
		upperBar = GUI.Create("top-bar.png", "top-bar.png", 0f, 0f, 2f);
		upperBar.SetParent(topParent);
		// The y offset is half the bar's own height, so for a height of 0.2 the bar sits 0.1 below
		// its parent's line.
		upperBar.SetFixedPosition(
			-0.01f, 
			-(upperBar.fixedHeight) * 0.5f);
		upperBar.scale = 0.85f;
		
		GUIElement levelCounter = GUI.Create("level-counter-cave.png", "level-counter-cave.png", 0f, 0f, 0f);
		levelCounter.SetParent(parentPinned);
		levelCounter.scale = 0.8f;
		// Placing the counter half its width to the left of the right-edge anchor keeps it fully
		// inside that edge, and reusing the bar's y lines it up with the bar.
		levelCounter.SetFixedPosition(-(levelCounter.fixedWidth * 0.5f), upperBar.fixedPosition.y);

		// Shows the current checkpoint number, read once here.
		GUIElement levelCounterText = GUI.CreateText(CandyCave.GetCheckpoint()+"", 0f, 0f, -1f);
		levelCounterText.SetParent(levelCounter);
		levelCounterText.SetFixedPosition(0f, 0f - 0.05f);
		levelCounterText.FitTextInside(levelCounter, 5f*6f, 0.5f, true);
		levelCounterText.scale = 0.8f;
	
		settingsMenuHolder = GUI.Create("currency-menu-holder.png", "currency-menu-holder.png", 0f, 0f, -3f);
		
		// The settings panel starts at y -0.5. OpenSettings lifts it by 0.971 to 0.471, and
		// CloseSettings lowers it by the same amount back to -0.5.
		settingsMenuHolder.SetPosition(0.5f, -0.5f);

		//credits
		creditsPage = GUI.Create("currency-menu-holder.png", "currency-menu-holder.png", 0f, 0f, -5f);
		// The credits, info and language pages start at x -0.5. The credits and language open
		// handlers move them right by 1 to x 0.5, and the close handlers move them back.
		creditsPage.SetPosition(-0.5f, 0.47f);
		//infoPage
		infoPage = GUI.Create("currency-menu-holder.png", "currency-menu-holder.png", 0f, 0f, -5f);
		infoPage.SetPosition(-0.5f, 0.47f);

		languagePage = GUI.Create("currency-menu-holder.png", "currency-menu-holder.png", 0f, 0f, -5f);
		languagePage.SetPosition(-0.5f, 0.47f);

		
		showAchievements = false;
		
		if(inGame)
		{
			upperBar.gameObject.SetActive(true);
		}
		
		// An invisible container scaled by 2.2 that serves only as the size limit both currency
		// texts are fitted into, at start and on each balance change.
		GUIElement candySizeBox = GUI.CreateContainer();
		candySizeBox.SetParent(upperBar);
		candySizeBox.SetFixedPosition(0f, 0);
		candySizeBox.scale = 2.2f;
		//blue
		GUIElement blueSign = GUI.Create("plus-icon.png", "plus-icon.png", 0f, 0f, -1f);	
		blueSign.SetParent(upperBar);
		blueSign.SetFixedPosition(-.056f, 0);
		blueSign.passthrough = true;
		// The touch target is a stretched square with its renderer turned off, so it receives taps
		// without being drawn; the plus icon is marked passthrough.
		GUIElement blueButton = GUI.Create("square.png", "square.png", 0, 0, -1);
		blueButton.transform.localScale = new Vector3(5, 2, .305f);
		blueButton.SetParent(upperBar);
		blueButton.SetFixedPosition(-.2072760f, .000308156f);
		blueButton.renderer.enabled = false;
		blueButton.onTouchUpInside += delegate(GUIElement sender) {
			CandyCave.OpenPremiumBank();
		};
		// Initial gem count; the listener below rewrites the text and refits it into candySizeBox
		// on each later change.
		lastGem = CandyCave.instance.identity.GetGems();
		premiumCandyText = GUI.CreateText(lastGem.ToString(), 0f, 0f, -1f);
		premiumCandyText.SetParent(upperBar);
		premiumCandyText.scale = .6f;
		premiumCandyText.textAnchor = TextAnchor.MiddleLeft;
		premiumCandyText.SetFixedPosition(-0.28f, 0);
		premiumCandyText.FitTextInside(candySizeBox, 0, .2f);
		// CandyCave clears these listeners when the next level loads.
		CandyCave.onGemChange.AddListener(delegate(int balance) {
			premiumCandyText.text = balance + "";
			premiumCandyText.FitTextInside(candySizeBox, 0, .2f);
		});
		//red
		GUIElement redSign = GUI.Create("plus-icon.png", "plus-icon.png", 0f, 0f, -1f);
		redSign.SetParent(upperBar);
		redSign.SetFixedPosition(0.35f, 0);
		redSign.passthrough = true;
		// Same hidden-button pattern as the gem side, opening the candy bank instead.
		GUIElement redButton = GUI.Create("square.png", "square.png", 0, 0, -1);
		redButton.transform.localScale = new Vector3(5, 2, .305f);
		redButton.SetParent(upperBar);
		redButton.SetFixedPosition(.2f, 0f);
		redButton.renderer.enabled = false;
		redButton.onTouchUpInside += delegate(GUIElement sender) {
			CandyCave.OpenBank();
		};
		lastCandy = CandyCave.instance.identity.GetCandy();
		candyText = GUI.CreateText(lastCandy.ToString(), 0f, 0f, -1f);
		candyText.SetParent(upperBar);
		candyText.scale = .6f;
		candyText.textAnchor = TextAnchor.MiddleLeft;
		candyText.SetFixedPosition(0.13f, 0);
		candyText.FitTextInside(candySizeBox, 0, .2f);
		// Like the gem listener, this rewrites and refits the candy text with each new balance.
		CandyCave.onCandyChange.AddListener(delegate(int balance) {
			candyText.text = balance + "";
			candyText.FitTextInside(candySizeBox, 0, .2f);
		});
		
		#endregion
		#region settings menu
		//establish settings menu
		divider = new GUIElement[15];
		namesForCredits = new GUIElement[16];
		// Thirteen credit names; the credits loop below reads exactly this many.
		names = new string[] {"Sam Porter", "Lena Brooks", "Nora Whitfield", "Priya Hale", "Marco Avery", "Elena Avery", "Clara Avery", "Deniz Avery", "Tom Ridley","Luca Fenwick","Paul Brooks","Dario Linden","Ian Mercer"};
		#region dividers
		// Builds five dividers. Indices 0 to 2 go on the settings panel at y -0.4, 0 and 0.4,
		// around its button rows at 0.2, -0.2 and -0.6. Indices 3 and 4 go on the credits page at
		// y -0.26 and 0.25.
		for(int i = 0; i < 5; i++)
		{
			divider[i] = GUI.Create("divider.png", "divider.png", 0f, 0f, -1f);
			if(i < 3)
			{
				divider[i].SetParent(settingsMenuHolder);
				divider[i].SetFixedPosition(0f, -0.4f+i*0.4f);
			}
			else
			{
				divider[i].SetParent(creditsPage);
				if(i == 3)
				{
					divider[i].SetFixedPosition(0f, -0.26f);
				}
				else
				{	
					divider[i].SetFixedPosition(0f, 0.25f);
				}
			}
			divider[i].passthrough = true;
		}

		#endregion
		#region toggles, UI
		callSettingsMenu = GUI.Create("settings-button.png", "settings-button.png", 0f, 0f, -1f);
		callSettingsMenu.scale = 0.9f;	
		callSettingsMenu.SetParent(parentPinnedLeft);
		// Half the button's width plus a 0.01 margin to the right of the left-edge anchor keeps it
		// inside that edge, at the same height as the bar.
		callSettingsMenu.SetFixedPosition(
			(callSettingsMenu.fixedWidth) * 0.5f + 0.01f , 
			upperBar.fixedPosition.y);
		callSettingsMenu.onTouchUpInside += OpenSettings;
		//menu
		closeSettingsMenu = GUI.Create("x.png", "x-depressed.png", 0f, 0f, -5f);
		closeSettingsMenu.SetParent(settingsMenuHolder);
		closeSettingsMenu.SetFixedPosition(0.417f, 0.74f);
		closeSettingsMenu.onTouchUpInside += CloseSettings;
		//twitter
		twitter = GUI.Create("twitter-button.png", "twitter-button-depressed.png", 0f, 0f, -1f);
		twitter.SetParent(settingsMenuHolder);
		twitter.SetFixedPosition(0.265f, -0.2f);
		twitter.onTouchUpInside += OpenTwitter;
		//facebook
		facebook = GUI.Create("facebook-button.png", "facebook-button-depressed.png", 0f, 0f, -1f);
		facebook.SetParent(settingsMenuHolder);
		facebook.SetFixedPosition(0, -0.2f);
		facebook.onTouchUpInside += OpenFacebook;

		//credits
		credits = GUI.Create("credits-button.png", "credits-button-depressed.png", 0f, 0f, -1f);
		credits.SetParent(settingsMenuHolder);
		credits.SetFixedPosition(-0.265f, 0.2f);
		credits.onTouchUpInside += OpenCreditsPage;

		// showAchievements is set false earlier in Start, so this block is skipped and
		// achievements is not assigned here.
		if(showAchievements)		
		{			
			achievements = GUI.Create("achievement-button.png", "achievement-button-depressed.png", 0f, 0f, -1f);
			achievements.SetParent(settingsMenuHolder);
			achievements.SetFixedPosition(0, -0.6f);
			achievements.onTouchUpInside += OpenAchievements;
		}					

		//language page
		language = GUI.Create("language-button.png", "language-button-depressed.png", 0f, 0f, -1f);
		language.SetParent(settingsMenuHolder);
		language.SetFixedPosition(0.265f, -0.6f);
		language.onTouchUpInside += OpenLanguage;
		// The language button is built and wired but hidden; its page and close button are still
		// created.
		language.hidden = true;
		closeLanguagePage = GUI.Create("x.png", "x-depressed.png", 0f, 0f, -5f);
		closeLanguagePage.SetParent(languagePage);
		closeLanguagePage.SetFixedPosition(0.417f, 0.74f);
		closeLanguagePage.onTouchUpInside += CloseLanguage;

		//emails
		email = GUI.Create("email-button.png", "email-button-depressed.png", 0f, 0f, -1f);
		email.SetParent(settingsMenuHolder);
		email.SetFixedPosition(-0.265f, -0.2f);
		email.onTouchUpInside += OpenEmail;
		//tutorial
		playTutorial = GUI.Create("tutorial-button.png", "tutorial-button-depressed.png", 0f,0f, -1f);
		playTutorial.SetParent(settingsMenuHolder);
		playTutorial.SetFixedPosition(-0.265f, -0.6f);
		playTutorial.onTouchUpInside += PlayTutorial;		
		//music
		music = GUI.CreateToggle("music-button.png", "music-button.png", "music-button-off.png", 0f, 0f, -1f);
		music.SetParent(settingsMenuHolder);
		music.SetFixedPosition(0.265f, 0.2f);
		music.onTouchUpInside += MuteMusic;
		// The toggle's state is the negation of the music setting, so state true means music off;
		// MuteMusic negates it back when calling CandyCave.
		music.SetToggleState(!CandyCave.GetMusicSetting());
		//sound effect
		soundEffects = GUI.CreateToggle("sound-button.png", "sound-button.png", "sound-button-off.png", 0f, 0f, -1f);
		soundEffects.SetParent(settingsMenuHolder);
		soundEffects.SetFixedPosition(0f, 0.2f);
		soundEffects.onTouchUpInside += MuteSoundEffects;		
		soundEffects.SetToggleState(!CandyCave.GetSFXSetting());
		//networking
		networking = GUI.CreateToggle("network-button.png", "network-button.png", "network-button-off.png", 0f, 0f, -1f);
		networking.SetParent(settingsMenuHolder);
		networking.SetFixedPosition(-0.265f, 0.2f);
		networking.onTouchUpInside += ToggleNetworking;		
		// The networking toggle is created hidden, and its handler only logs.
		networking.hidden = true;

		settingsName = GUI.CreateText("settingName", 0f, 0f, -1f);
		settingsName.SetParent(settingsMenuHolder);
		settingsName.scale = 2f;
		settingsName.SetFixedPosition(0f, 0.55f);
		settingsName.passthrough = true;
		settingsName.FitTextInside(settingsMenuHolder, 5f, 0.5f, true);

		// A copy of the title parented to it, placed at z 1 behind the z -1 text, offset by -0.3
		// on both axes and coloured dark blue to act as a drop shadow.
		GUIElement shadow = GUI.CreateText(settingsName.text, 0f, 0f, 1f);
		shadow.SetParent(settingsName);
		shadow.SetFixedPosition(-0.3f, -0.3f);
		shadow.transform.localScale = Vector3.one;
		shadow.SetColor((Color32)PopUp.darkBlue, 255);


		#endregion
		
		//settingsMenu credits
		closeCredits = GUI.Create("x.png", "x-depressed.png", 0f, 0f, -5f);
		closeCredits.SetParent(creditsPage);
		closeCredits.SetFixedPosition(0.417f, 0.74f);
		closeCredits.onTouchUpInside += CloseCreditsPage;
		#region names for credits
		// Lays out the names in three groups with different spacing. Names 0 to 3 run from y 0.65
		// down to 0.35, names 4 to 7 from 0.15 down to -0.15, and names 8 to 12 at 0.3 - 0.08i,
		// from -0.34 to -0.66. This puts the dividers at 0.25 and -0.26 between the groups.
		for(int i = 0; i < 13; i++)
		{
			//names
			namesForCredits[i] = GUI.CreateText(names[i], 0f, 0f, -7f);
			namesForCredits[i].SetParent(creditsPage);
			namesForCredits[i].scale = 0.8f;
			if(i < 4)
			{
				namesForCredits[i].SetFixedPosition(0, 0.65f-(0.1f*i));
			}
			else if(i < 8)
			{
				namesForCredits[i].SetFixedPosition(0, 0.55f-(0.1f*i));
			}
			else
			{
				namesForCredits[i].SetFixedPosition(0, 0.3f-(0.08f*i));
			}
			namesForCredits[i].passthrough = true;
		}
		#endregion
		//end of settingsMenuCredits
		#endregion
	}
	#region settings menu stuff
	public void OpenSettings(GUIElement sender = null)
	{
		// The moving flag blocks a second slide from starting until the current one ends; the
		// completion callback sets it back to true. swap blocks a second opening while open.
		if(moving && !swap)
		{
			moving = false;
			// From the -0.5 start, -0.5 + 0.971 = 0.471, close to the 0.47 of the side pages.
			float amountMoved = 0.971f;

			dimmer = GUI.CreateDimmer();
			// Placed 0.001 behind the panel on z, so it darkens what lies behind the panel but not
			// the panel itself.
			dimmer.transform.position = new Vector3(0, 0, settingsMenuHolder.transform.position.z + 0.001f);

			settingsMenuHolder.TransitionTo(1f, settingsMenuHolder.position + Vector2.up*amountMoved, -99999f, Easing.Quintic.easeInOut, delegate(GUIElement self){
				moving = true;
			});
			
			// swap and hold are set as soon as the slide starts, not when it finishes.
			swap = true;
			hold = true;
		}
	}
	
	public void CloseSettings(GUIElement sender = null)
	{
		// Unlike OpenSettings, only moving is checked here.
		if(moving)
		{
			moving = false;
			float amountMoved = 0.971f;
			// The dimmer fades out through its animation while the panel slides down; it is
			// destroyed only in the completion callback, after the slide of length 1.
			dimmer.animation.CrossFade("FadeDimmerOut", 0.1f);

			settingsMenuHolder.TransitionTo(1f, settingsMenuHolder.position - Vector2.up*amountMoved, -99999f, Easing.Quintic.easeInOut, delegate(GUIElement self){
				moving = true;
				Destroy(dimmer);
			});

			// swap is cleared while moving is still false, so reopening stays blocked until the
			// closing slide calls back.
			swap = false;
			hold = false;
		}
	}
	
	public void OpenFacebook(GUIElement sender = null)
	{
		Application.OpenURL("https://www.facebook.com/examplegamepage");		
	}
	
	public void OpenTwitter(GUIElement sender = null)
	{
		Application.OpenURL("https://twitter.com/examplegamepage");
	}
	
	public void MuteMusic(GUIElement sender = null)
	{
		// The toggle's state is negated, matching the setup in Start, so state false means music
		// on.
		CandyCave.SetMusic(!sender.GetToggleState());
	}
	
	public void MuteSoundEffects(GUIElement sender = null)
	{
		// Same negation as MuteMusic, for sound effects.
		CandyCave.SetSound(!sender.GetToggleState());
	}
	
	public void ToggleNetworking(GUIElement sender = null)
	{
		CandyCave.Log("networking");
	}
	
	public void OpenCreditsPage(GUIElement sender = null)
	{
		if(moving)
		{
			moving = false;
			// Moves the credits page right by 1, from x -0.5 to 0.5; CloseCreditsPage moves it
			// back by the same amount.
			float amountMoved = 1;

			creditsPage.TransitionTo(1f, creditsPage.position + Vector2.right*amountMoved, -99999f, Easing.Quintic.easeInOut, delegate(GUIElement self){
				moving = true;
			});
		}
	}
	
	public void CloseCreditsPage(GUIElement sender = null)
	{
		if(moving)
		{
			moving = false;
			float amountMoved = 1;
			
			creditsPage.TransitionTo(1f, creditsPage.position - Vector2.right*amountMoved, -99999f, Easing.Quintic.easeInOut, delegate(GUIElement self){
				moving = true;
			});
		}
	}
	/// <summary>
	/// Opens a web page instead of sliding infoPage, which only CloseInformation moves.
	/// </summary>
	public void OpenInformation(GUIElement sender = null)
	{
		Application.OpenURL("http://www.game-site.example/");		
	}
	
	public void CloseInformation(GUIElement sender = null)
	{
		if(moving)
		{
			moving = false;
			float amountMoved = 1;

			infoPage.TransitionTo(1f, infoPage.position - Vector2.right*amountMoved, -99999f, Easing.Quintic.easeInOut, delegate(GUIElement self){
				moving = true;
			});
		}
	}
	public void OpenLanguage(GUIElement sender = null)
	{
		if(moving)
		{
			moving = false;
			float amountMoved = 1;
			
			// Same sideways slide as the credits page, using the shared moving flag.
			languagePage.TransitionTo(1f, languagePage.position + Vector2.right*amountMoved, -99999f, Easing.Quintic.easeInOut, delegate(GUIElement self){
				moving = true;
			});
		}	
	}
	
	public void CloseLanguage(GUIElement sender = null)
	{
		if(moving)
		{
			moving = false;
			float amountMoved = 1;
			
			languagePage.TransitionTo(1f, languagePage.position - Vector2.right*amountMoved, -99999f, Easing.Quintic.easeInOut, delegate(GUIElement self){
				moving = true;
			});
		}
	}
	
	public void OpenAchievements(GUIElement sender = null)
	{
		// Shows the platform's achievements UI through Unity's Social API; Start wires this
		// handler only when showAchievements is true.
		Social.ShowAchievementsUI();
	}
	
	public void OpenEmail(GUIElement sender = null)
	{
		Application.OpenURL("mailto:support@studio-support.example?subject=Candy%20Cave");
	}

	void Update()
	{
	}
	
	void PlayTutorial(GUIElement sender = null)
	{
		// Closes settings first, which starts the panel's slide down and clears swap, before
		// asking the pop-up to load the tutorial.
		CloseSettings();
		// The first argument is true only when no tutorial is currently active.
		if(Tutorial.GetCurrentTutorial() == null)
		{
			CandyCave.popUp.LoadingTutorial(true, 0.5f);
		}
		else
		{			
			CandyCave.popUp.LoadingTutorial(false, 0.5f);
		}
	}
	#endregion
}
