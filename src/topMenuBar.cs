/*
 * Builds the in-game top bar and its slide-up settings menu in code when the scene starts, then
 * reacts to taps on the elements it created. Start lays out the whole hierarchy: a top anchor with
 * left and right edge anchors, the status bar with candy and gem counters, the settings panel, and
 * three side pages for credits, information and language. Each button's touch handler forwards to
 * one of the public open/close methods. All of those animated methods share one `moving` flag, so
 * only one slide can run at a time. The counters stay current through listeners registered on the
 * game's candy and gem change events.
 */
using UnityEngine;

public class topMenuBar : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake, so other scripts can reach the bar before Start runs, but every element field
	/// is still null until Start has built it.
	/// </summary>
	public static topMenuBar instance;
	
	public GUIElement settingsMenuHolder;
	public GUIElement callSettingsMenu;
	public GUIElement upperBar;
	public GUIElement facebook;
	public GUIElement twitter;
	public GUIElement credits;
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
	public GUIElement information;
	public GUIElement closeInformationPage;
	public GUIElement language;
	public GUIElement email;
	public GUIElement languagePage;
	public GUIElement closeLanguagePage;
	public GUIElement topParent;
	public GUIElement closeSettingsMenu;
	public GUIElement[] divider;
	public GUIElement[] NamesForCredits;
	public GUIElement settingsName;
	public string[] names;

	/// <summary>
	/// True means no slide is running. Every animated open/close method checks it, clears it while
	/// its transition plays, and the transition's completion callback sets it back. A tap during a
	/// slide is therefore dropped, not queued.
	/// </summary>
	private bool moving = true;
	/// <summary>
	/// Set to true by openSettings and to false by closeSettings, so together with hold it records
	/// whether the menu was last opened or closed.
	/// </summary>
	public bool swap;
	public bool hold;
	public bool inGame = true;
	
	/// <summary>
	/// Balances read once in Start to seed the counter text. The change listeners update the text
	/// afterwards and never write these fields back.
	/// </summary>
	private int lastCandy;
	private int lastGem;
	
	/// <summary>
	/// Created by openSettings and destroyed when the closing transition finishes, so it only
	/// exists while the menu is open or closing.
	/// </summary>
	private GameObject dimmer;

	void Awake() {
		instance = this;	
	}
	
	
	/// <summary>
	/// Everything is built here rather than in Awake. The balances read below come through
	/// CandyCave.instance, which must already exist when this runs.
	/// </summary>
	void Start() {
		
		names = new string[12] {
			"Alex Morgan",
			"Beth Collins",
			"Chris Walker",
			"Dana Price",
			"Evan Hale",
			"Fiona Hale",
			"Gina Hale",
			"Henry Hale",
			"Ian Brooks",
			"Jack Collins",
			"Kyle Bennett",
			"Liam Foster"
		};

		// An invisible anchor at the top centre of the screen; the status bar and both edge
		// anchors are parented to it.
		topParent = GUI.Create("square.png", "square.png", 0.5f, 0, 10);

		// Edge anchors at the left (x 0) and right (x 1) middle of the screen. The settings button
		// hangs off the left one and the level counter off the right one.
		GUIElement sideBars = GUI.Create("square.png", "square.png", 0, 0.5f, -100);
		GUIElement sideBars2 = GUI.Create("square.png", "square.png", 1, 0.5f, -100);
		sideBars.SetParent(topParent);
		sideBars2.SetParent(topParent);
		sideBars.hidden = sideBars2.hidden = topParent.hidden = true;

		// top status bar.
		upperBar = GUI.Create("top-bar.png", "top-bar.png", 0, 0, 2);
		upperBar.SetParent(topParent);
		// Offsetting by minus half its own height moves the bar's centre below the anchor, so its
		// top edge lines up with the top anchor.
		upperBar.SetFixedPosition(-0.01f, -1 * upperBar.fixedHeight * 0.5f);
		upperBar.scale = 0.85f;

		GUIElement levelHolder = GUI.Create ("level-counter-cave.png", "level-counter-cave.png", 0, 0, 0);
		levelHolder.SetParent (sideBars2);
		levelHolder.scale = 0.8f;
		// A negative half width pulls the counter inward until its right edge meets the right
		// screen anchor. Reusing the bar's y keeps it level with the status bar.
		levelHolder.SetFixedPosition (-levelHolder.fixedWidth *0.5f, upperBar.fixedPosition.y);

		// Shows the checkpoint number once, at build time. Nothing here refreshes it later.
		GUIElement levelText= GUI.CreateText(CandyCave.GetCheckpoint()+"", 0, 0, -1);
		levelText.SetParent(levelHolder);
		levelText.SetFixedPosition(0.0f, -0.05f);
		levelText.FitTextInside(levelHolder, 30, 0.50f, true);
		levelText.scale = 0.8f;
		
		// settings menu Holder.
		settingsMenuHolder = GUI.Create("currency-menu-holder.png", "currency-menu-holder.png", 0, 0, -3);
		// The settings panel starts below its open spot. openSettings lifts it by 0.971, from y
		// -0.5 to 0.471, and closeSettings lowers it by the same amount.
		settingsMenuHolder.SetPosition (0.5f, -0.5f);

// page 2: credits, mute, networking and information.
		creditsPage = GUI.Create("currency-menu-holder.png", "currency-menu-holder.png", 0, 0, -5);
		// All three side pages start at x -0.5, and their open methods slide them right by 1 to x
		// 0.5. The credits and language pages have that open slide; the info page has only a
		// closing slide.
		creditsPage.SetPosition (-0.5f, 0.47f);

	// page 3: information only.

		infoPage = GUI.Create("currency-menu-holder.png", "currency-menu-holder.png", 0, 0, -5);
		infoPage.SetPosition (-0.5f, 0.47f);

// page 4: language options.

		languagePage = GUI.Create("currency-menu-holder.png", "currency-menu-holder.png", 0, 0, -5);
		languagePage.SetPosition (-0.5f, 0.47f);
		
		// The bar is only activated explicitly while inGame is true. Because inGame is public, it
		// can be changed before Start runs.
		if(inGame) upperBar.gameObject.SetActive(true);
		
		// An empty, scaled box that is never shown. Both counters fit their text inside it, so
		// both numbers size against the same reference.
		GUIElement candySizeBox = GUI.CreateContainer();
		candySizeBox.SetParent(upperBar);
		candySizeBox.SetFixedPosition(0, 0);
		candySizeBox.scale = 2.2f;

		// gem counter button.
		GUIElement gemBalloon = GUI.Create("plus-icon.png", "plus-icon.png", 0, 0, -1);
		gemBalloon.SetParent(upperBar);
		gemBalloon.SetFixedPosition(-0.056f, 0f);
		gemBalloon.passthrough = true;
		
		GUIElement gemButton = GUI.Create("square.png", "square.png", 0, 0, -1);
		// Stretched to 5 by 2 so the hidden square covers both the plus icon and the number beside
		// it.
		gemButton.transform.localScale = new Vector3(5, 2, 0.305f);
		gemButton.SetParent(upperBar);
		gemButton.SetFixedPosition(-0.2072760f, 0.0003081560f);
		gemButton.renderer.enabled = false;
		
		
		// The button itself is invisible and only serves as the tap area over its icon.
		gemButton.onTouchUpInside += sender => {
			CandyCave.OpenPremiumBank();
		};
		
		lastGem = CandyCave.instance.identity.GetGems();

		premiumCandyText = GUI.CreateText(premiumCounter(lastGem), 0f, 0f);
		premiumCandyText.SetParent(upperBar);
		premiumCandyText.scale = 0.6f;
		premiumCandyText.textAnchor = TextAnchor.MiddleRight;
		premiumCandyText.SetFixedPosition(-0.28f, 0f);
		premiumCandyText.FitTextInside(candySizeBox, 0, 0.2f, false);
		
		// Each change event rewrites the number directly and refits it to the shared box, so a
		// longer balance, such as 999 growing to 1000, is shrunk to the same bounds.
		CandyCave.onGemChange.AddListener(
		(int balance) => {
				premiumCandyText.text = balance+"";
				premiumCandyText.FitTextInside(candySizeBox, 0, 0.2f, false);
		});
		
		
		
		// candy counter button.
		GUIElement candyBalloon = GUI.Create("plus-icon.png", "plus-icon.png", 0, 0, -1);
		candyBalloon.SetParent(upperBar);
		candyBalloon.SetFixedPosition(0.35f, 0f);
		candyBalloon.passthrough = true;
		
		GUIElement candyButton = GUI.Create("square.png", "square.png", 0, 0, -1);
		candyButton.transform.localScale = new Vector3(5, 2, 0.305f);
		candyButton.SetParent(upperBar);
		candyButton.SetFixedPosition(0.2f, 0f);
		candyButton.renderer.enabled = false;
		
		
		candyButton.onTouchUpInside += sender => {
			CandyCave.OpenBank();
		};
		
		
		lastCandy = CandyCave.instance.identity.GetCandy();
		
		candyText = GUI.CreateText(counter(lastCandy), 0f, 0f);
		candyText.SetParent(upperBar);
		candyText.scale = 0.6f;
		candyText.textAnchor = TextAnchor.MiddleRight;
		candyText.SetFixedPosition(0.13f, 0f);
		candyText.FitTextInside(candySizeBox, 0, 0.2f, false);
		
		CandyCave.onCandyChange.AddListener(
			(int balance) => {
			candyText.text = balance+"";
			candyText.FitTextInside(candySizeBox, 0, 0.2f, false);
		});
		
		
		
		// Both arrays are allocated larger than the loops below fill; only the first 5 dividers
		// and 12 names are created.
		divider = new GUIElement[15];
		NamesForCredits = new GUIElement[16];

		// Dividers 0 to 2 go on the settings panel and 3 and 4 on the credits page, each at its
		// own fixed height.
		for (int i = 0; i < 5; i++) {
			divider [i] = GUI.Create ("divider.png", "divider.png", 0,0,-1);
			
			if (i < 3)
			{
				divider[i].SetParent(settingsMenuHolder);
				if(i == 0) divider[i].SetFixedPosition(0f, -0.03f);
				else if(i == 1) divider[i].SetFixedPosition(0f, -0.38f);
				else if(i == 2) divider[i].SetFixedPosition(0f, 0.4f);}
			else
			{	
				divider[i].SetParent(creditsPage);
				if (i == 3) divider[i].SetFixedPosition(0, -0.26f);
				else divider[i].SetFixedPosition(0, 0.25f);
			}
			divider[i].passthrough = true;
		}



		// pull up menu.
		callSettingsMenu = GUI.Create("settings-button.png", "settings-button.png", 0, 0, -1);
		callSettingsMenu.scale = 0.9f;
		callSettingsMenu.SetParent(sideBars);
		// Half its width plus 0.01 puts the button's left edge just inside the left screen anchor,
		// level with the status bar.
		callSettingsMenu.SetFixedPosition(callSettingsMenu.fixedWidth * 0.5f + 0.01f, upperBar.fixedPosition.y);
		
		
		callSettingsMenu.onTouchUpInside+= sender => {
			openSettings(sender);
		};
		
		closeSettingsMenu = GUI.Create("x.png","x-depressed.png",0,0,-5);
		closeSettingsMenu.SetParent(settingsMenuHolder);
		closeSettingsMenu.SetFixedPosition(0.417f, 0.74f);	

		closeSettingsMenu.onTouchUpInside += sender => {
			closeSettings(sender); 
		};
		
		// Settings for menu page. Social Media & Networking.
		twitter = GUI.Create("twitter-button.png", "twitter-button-depressed.png", 0,0,-1);
		twitter.SetParent(settingsMenuHolder);
		twitter.SetFixedPosition (0.250f + 0.015f, -0.2f);
		twitter.onTouchUpInside += (GUIElement sender) => {
			openTwitter(sender);
		};

		facebook = GUI.Create ("facebook-button.png", "facebook-button-depressed.png", 0, 0, -1);
		facebook.SetParent (settingsMenuHolder);
		facebook.SetFixedPosition (-0.004688686f, -0.2f);

		facebook.onTouchUpInside += (GUIElement sender) => {
			openFacebook(sender);
		};

		credits = GUI.Create ("credits-button.png", "credits-button-depressed.png", 0, 0, -1);
		credits.SetParent (settingsMenuHolder);
		credits.SetFixedPosition (-0.265f, 0.1374645f);
		
		credits.onTouchUpInside += ( GUIElement sender ) => {
			openCreditsPage( sender );
		};
		
		language = GUI.Create ("language-button.png", "language-button-depressed.png", 0, 0, -1);
		language.SetParent(settingsMenuHolder);
		language.SetFixedPosition (0.265f, -0.55f);
		
		language.onTouchUpInside += ( GUIElement sender ) => {
			openLanguage( sender );
		};
		
		// Created and wired to openLanguage like the other buttons, but hidden, so the language
		// page cannot be reached from this button.
		language.hidden = true;

		closeLanguagePage = GUI.Create ("x.png", "x-depressed.png", 0, 0, -5);
		closeLanguagePage.SetParent (languagePage);
		closeLanguagePage.SetFixedPosition (0.417f, 0.74f);

		closeLanguagePage.onTouchUpInside += (GUIElement sender) => {
			closeLanguage(sender);
		};

		email = GUI.Create ("email-button.png", "email-button-depressed.png", 0, 0, -1);
		email.SetParent (settingsMenuHolder);
		email.SetFixedPosition (-0.265f, -0.2f);

		email.onTouchUpInside += (GUIElement sender) => {
			openEmail(sender);
		};


		playTutorial = GUI.Create ("tutorial-button.png", "tutorial-button-depressed.png", 0, 0, -1);
		playTutorial.SetParent (settingsMenuHolder);
		playTutorial.SetFixedPosition (-0.265f, -0.57f);	
		playTutorial.onTouchUpInside += ( GUIElement sender ) => {
			PlayTutorial( );
		};
		
		// The toggle's state is the inverse of the setting: when music is enabled the state is
		// false and the "on" image shows. muteMusic applies the same inversion when tapped.
		music = GUI.CreateToggle ("music-button.png", "music-button.png", "music-button-off.png", 0, 0, -1,"");
		music.SetParent (settingsMenuHolder);
		music.SetFixedPosition (0.265f, 0.1374645f);
				
		music.onTouchUpInside += muteMusic;

		music.SetToggleState(!CandyCave.GetMusicSetting());
		
		soundEffects = GUI.CreateToggle ("sound-button.png", "sound-button.png", "sound-button-off.png", 0, 0, -1,"");
		soundEffects.SetParent (settingsMenuHolder);
		soundEffects.SetFixedPosition (-0.004688686f, 0.1374645f);
		
		soundEffects.onTouchUpInside += muteSoundEffects;
		
		soundEffects.SetToggleState(!CandyCave.GetSFXSetting());


//---------------------------------------------------------------------------------- SETTINGS MENU.

		settingsName = (GUI.CreateText("settingName",0.0f,0.0f,-1f));
		settingsName.SetParent(settingsMenuHolder);
		settingsName.scale = 2f;
		settingsName.SetFixedPosition(0.0f,0.537f);
		settingsName.passthrough = true;
		settingsName.FitTextInside(settingsMenuHolder, 5.0f, 0.50f, true);

		// A dark blue copy of the title placed under it and offset by -0.3 on both axes, to act as
		// a drop shadow. It copies the text once, so a later change to settingsName.text would not
		// reach it.
		GUIElement nameShadow = GUI.CreateText(settingsName.text, 0f, 0f, 1f);
		nameShadow.SetParent(settingsName);
		nameShadow.SetFixedPosition(-0.3f, -0.3f);
		nameShadow.transform.localScale = Vector3.one;
		nameShadow.SetColor(PopUp.darkBlue, 255);

		//----------------------------------------------------------------------------------

		closeCredits = GUI.Create("x.png","x-depressed.png",0,0,-5);
		closeCredits.SetParent(creditsPage);
		closeCredits.SetFixedPosition(0.417f, 0.74f);	
		
		closeCredits.onTouchUpInside += sender => {
			closeCreditsPage(sender); 
		};
		
		// d runs one ahead of i, so the spacing term is 0.1 times i. Each group of four names is
		// moved down an extra 0.1, which leaves a blank row between groups.
		var d=1;
		for (int i = 0; i<12; i++)
		{
			NamesForCredits [i] = GUI.CreateText (names[i], 0, 0, -7);
			NamesForCredits [i].SetParent (creditsPage);
			NamesForCredits [i].scale = 0.8f;

			// Worked values: i = 3 gives 0.35 and i = 4 gives 0.15, a 0.2 gap across the group
			// break. i = 8 gives -0.35, and the last name at i = 11 lands at -0.65.
			if(i < 4)NamesForCredits [i].SetFixedPosition (0,0.65f - 0.1f*(d-1)); 
			else if(i < 8)NamesForCredits [i].SetFixedPosition (0, 0.65f -0.1f -0.1f*(d-1)); 
			else NamesForCredits [i].SetFixedPosition (0,  0.65f -0.2f - 0.1f*(d-1));
			
			NamesForCredits[i].passthrough = true;
			d++;
		}

	} // end Start.





	// settings menu current open and close functions.
	public void openSettings(GUIElement sender = null) {

		// make sure it stays down for longer.
		if (this.moving)
		{
			// Clearing the flag before the slide starts also blocks closeSettings and the page
			// methods until the callback sets it again.
			this.moving = false;
			float distanceToMove = 0.971f;
			// A fresh dimmer is made on each open and kept in the field so closeSettings can fade
			// it out and destroy it.
			dimmer = GUI.CreateDimmer(0f);
			// The dimmer sits 0.001 further along z than the panel, so the two never share the
			// same depth.
			dimmer.transform.position = new Vector3(0f, 0f, settingsMenuHolder.transform.position.z + 0.001f);
			// Moves the panel up by 0.971 over one second. Only the completion delegate reopens
			// the flag, so the next open or close must wait for the slide to finish.
			settingsMenuHolder.TransitionTo(1f, settingsMenuHolder.position + Vector2.up * distanceToMove, -99999f, Easing.Quintic.easeInOut, delegate(GUIElement self)
			                                
			                                {
				this.moving = true;
			});
			swap = true;
			hold = true;
		}

	} // end openSettings.

	public void closeSettings(GUIElement sender = null) {

		// make sure it closes for longer.
		if (this.moving)
		{
			this.moving = false;
			float distanceToMove = 0.971f;
			// The fade starts right away and runs alongside the panel's one-second slide. The
			// dimmer is destroyed only once that slide completes.
			dimmer.animation.CrossFade("FadeDimmerOut", 0.1f);
			settingsMenuHolder.TransitionTo(1f, settingsMenuHolder.position - Vector2.up * distanceToMove, -99999f, Easing.Quintic.easeInOut, delegate(GUIElement self)
			                                {
				this.moving = true;
				Destroy(dimmer);
			});
			swap = false;
			hold = false;
		}

	} // end closeSettings.



	// XYZ_button open & close functions.

	//for facebook page.
	
	public void openFacebook(GUIElement sender) 
	{
		Application.OpenURL("https://www.facebook.com/examplegame");
	}


	public void openTwitter(GUIElement sender) 
	{
		Application.OpenURL("https://twitter.com/examplegame");
	}
	
	// settings > sound toggles.

	public void muteMusic(GUIElement sender) 
	{
		// The tapped toggle's state is passed in inverted, matching how Start seeded it: state
		// true means music off.
		CandyCave.SetMusic(!sender.GetToggleState());
	}
		
	public void muteSoundEffects(GUIElement sender) 
	{
		// The same inversion as muteMusic, applied to the sound-effects setting.
		CandyCave.SetSound(!sender.GetToggleState());
	}
		

	
	public void toggleNetworking (GUIElement sender) 
	{
		CandyCave.Log ("networking");
	}
	
	public void openCreditsPage (GUIElement sender) 
	{
		// Uses the same shared flag as the settings panel, so opening credits while the panel is
		// still sliding does nothing.
		if (this.moving == true) {
			this.moving = false;
			float distanceToMove = 1f;
			
			creditsPage.TransitionTo (1, creditsPage.position + Vector2.right * distanceToMove, -99999, Easing.Quintic.easeInOut, delegate(GUIElement self) {
				this.moving = true;
			});

		}
	}
	
	public void closeCreditsPage(GUIElement sender ) 
	{
		if (this.moving == true) {
			this.moving = false;
			float distanceToMove = 1f;
			
			// The exact reverse of openCreditsPage: it slides the page left by the same distance
			// of 1, back to x -0.5.
			creditsPage.TransitionTo (1, creditsPage.position - Vector2.right * distanceToMove, -99999, Easing.Quintic.easeInOut, delegate(GUIElement self) {
				this.moving = true;
			});

		}
	}
	
	// settings > more info page close open functions.

	public void openInformation (GUIElement sender) 
	{
		Application.OpenURL ("http://www.game-site.example/");
	}

	public void closeInformation (GUIElement sender) 
	{
	
		if (this.moving == true) {
			this.moving = false;
			float distanceToMove = 1f;
		
			// Slides the info page left by 1 under the same single-slide rule as the other pages.
			infoPage.TransitionTo (1, infoPage.position - Vector2.right * distanceToMove, -99999, Easing.Quintic.easeInOut, delegate(GUIElement self) {
				this.moving = true;
			});
	}
}

// settings > language page open close functions.
	
	
	public void openLanguage (GUIElement sender) 
	{
			if (this.moving == true) {
			this.moving = false;
			float distanceToMove = 1f;
			
			// Moves the language page right by 1 into view and releases the shared flag when the
			// slide completes.
			languagePage.TransitionTo (1, languagePage.position + Vector2.right * distanceToMove, -99999, Easing.Quintic.easeInOut, delegate(GUIElement self) {
			this.moving = true;
			});

		}
	}

	public void closeLanguage(GUIElement sender ) 
	{
		if (this.moving == true) {
			this.moving = false;
			float distanceToMove = 1f;
			
			languagePage.TransitionTo (1, languagePage.position - Vector2.right * distanceToMove, -99999, Easing.Quintic.easeInOut, delegate(GUIElement self) {
				this.moving = true;
			});

		}
	}

// opens up the email address for messaging.
	public void openEmail (GUIElement sender) 
	{
		Application.OpenURL ("mailto:support@help-desk.example?subject=Candy%20Cave");
	}


// counter string text for candy counter.
	public string counter(int sum)
	{
        // Plain decimal text with no grouping or padding: 1250 becomes "1250".
        return sum + "";
	}
	
	// counter string text for premium candy counter.
	public string premiumCounter(int sum)
	{
        // Formats the same way as counter. The gem change listener in Start builds the identical
        // string directly, without calling this.
        return sum + "";
	}


	void Update() {}
	
	
	
    //-------------------------------------------------------------------------------------------------------------------
    // Tutorial/Tour Functions.
    // plays tutorial, starts it from the beginning.
    private void PlayTutorial( )
    {
    	// Starts the settings panel closing before the tutorial loads. If a slide is already
    	// running, closeSettings ignores the call but the tutorial still loads.
    	closeSettings();
    	
    	// The first argument to LoadingTutorial is true only when no tutorial is currently active;
    	// both branches pass the same 0.5.
    	if( Tutorial.GetCurrentTutorial( ) == null )
    	    CandyCave.popUp.LoadingTutorial( true, 0.5f );
    	else
    	    CandyCave.popUp.LoadingTutorial( false, 0.5f );
    } // end PlayTutorial.
	
}
