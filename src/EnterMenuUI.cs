 /*
  * Builds the main menu in Start and keeps it in step with the market, avatar and forge screens
  * and the inventory in Update. Start creates containers anchored to screen edges, side button
  * stacks (market over forge on the left, avatar on the right) with enlarged invisible hit boxes,
  * and a play button, and may begin already closed on the avatar or market view. Update slides the
  * menu out while another screen is open and back in when none is, and performs switches queued by
  * the _Open methods once the inventory can move. ExitMainMenu and EnterMainMenu act only when
  * open and canMove allow it.
  */
 using UnityEngine;

public class EnterMenuUI : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; the static Open wrappers check it, so they do nothing when no menu
    /// exists.
    /// </summary>
    public static EnterMenuUI instance;

    /// <summary>
    /// Large invisible box under mainParent; its passthrough is set when the menu exits and cleared
    /// on return unless a tutorial flag is set.
    /// </summary>
    public GUIElement waveHitBox;

    // can we move everything? Transition animations should set this to true/false appropriately.
    private bool canMove = true;
    /// <summary>
    /// True while the menu is on screen; ExitMainMenu clears it and EnterMainMenu sets it, so their
    /// opposite play-button moves always alternate.
    /// </summary>
    public bool open = true;

    public GUIElement bottomEdgeParent;
    public GUIElement rightEdgeParent;
    public GUIElement leftEdgeParent;

    public GUIElement leftButtonBox;
    public GUIElement rightButtonBox;
    public GUIElement marketBtn;
    public GUIElement avatarBtn;
    public GUIElement leftButtonBox2;
    public GUIElement playText;
    public GUIElement avatarHitBox;
    public GUIElement marketHitBox;
    public GUIElement mainParent;

    /// <summary>
    /// Set by MoveSideButtons when it shrinks a side box to 0.75; EnterMainMenu uses them to scale
    /// that box back to 1 and clears them.
    /// </summary>
    private bool leftScaled;
    private bool rightScaled;

    /// <summary>
    /// Switches queued by the _Open methods when leaving one screen for another; Update opens the
    /// queued screen and clears the flag once inv.canMove is true.
    /// </summary>
    private bool openAvatar;
    private bool openMarket;
    private bool openForge;

    public GUIElement playBtn;
    public GUIElement forgeBtn;
    public GUIElement forgeHitBox;
   
    public MainScreenCamera SceneCam;
    public MarketUI marketGUI;
    public AvatarUI avatarGUI;
    public ForgeUI forgeGUI;
    private InventoryUI inv;

    /// <summary>
    /// Make the tutorial passthrough setup in Update run once per tutorial; reset when no tutorial
    /// is current.
    /// </summary>
    private bool avatarTutorialSet;
    private bool marketTutorialSet;
    /// <summary>
    /// Stops Update from re-entering the menu while no screen reports open yet; set when Start
    /// opens on the avatar view and cleared once a screen reports open.
    /// </summary>
    public bool holdClosed;
   

    void Awake() {
        // Runs before any Start, so other objects can reach the instance from their own Start.
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        inv = InventoryUI.instance;

        MusicController.FadeMusicIn("inMenuMusic");

        // Add edge containers to GUI screen (Edge containers anchored at screen's bottom, left, right)
        mainParent = GUI.CreateContainer(0.5f, 0.5f, 500);
        // mainParent, a depth 500 container at the screen centre, parents the three edge anchors,
        // hidden squares used only for placement, and waveHitBox.
        bottomEdgeParent = GUI.Create("square.png", "square.png", 0.5f, 1.0f, 0);
        bottomEdgeParent.hidden = true;
        bottomEdgeParent.SetParent(mainParent);
        
        leftEdgeParent = GUI.Create("square.png", "square.png", 0.0f, 0.5f, 120);
        leftEdgeParent.hidden = true;
        leftEdgeParent.SetParent(mainParent);

        rightEdgeParent = GUI.Create("square.png", "square.png", 1.0f, 0.5f, 120);
        rightEdgeParent.hidden = true;
        rightEdgeParent.SetParent(mainParent);

		// Add sidebar-near items to right and left edge containers (these are items we don't want to move ever
		// and really just want it to be a cute shortcut to the market and crafting menus.)
		leftButtonBox = GUI.Create("home-button-base.png", "home-button-base.png", 0f, 0f, -1f);
		leftButtonBox.SetParent(leftEdgeParent);
        // Half the box width times 0.98 keeps it just inside the left edge, and minus two heights
        // drops it below the anchor; for a box 0.2 wide and 0.1 high that is (0.098, -0.2). The
        // same expression is saved as marketBoxDefaultPos, the home position later layouts return
        // to.
        leftButtonBox.SetFixedPosition(leftButtonBox.fixedWidth / 2f * 0.98f, -leftButtonBox.fixedHeight * 2);

        // save default position
        marketBoxDefaultPos = new Vector2(leftButtonBox.fixedWidth / 2f * 0.98f, -leftButtonBox.fixedHeight * 2);

		marketBtn = GUI.Create("marketplace-icon.png", "marketplace-icon-depressed.png", 0f, 0f, -1f);
		marketBtn.SetParent(leftButtonBox);
        marketBtn.SetFixedPosition(0.012f, 0f);
		marketBtn.isPlayingAudio = true;
		marketBtn.onTouchUpInside += (sender => {
            _OpenMarketMenu();
		});

        // Invisible square child scaled 4 by 4 around the icon, wired to the same action so taps
        // near the icon also open the market; the forge and avatar buttons repeat this.
        marketHitBox = GUI.Create("square.png", "square.png", 0.0f, 0.0f, 0);
        marketHitBox.SetParent(marketBtn);
        marketHitBox.SetFixedPosition(0.0f, 0.0f);
        marketHitBox.transform.localScale = new Vector3(4, 4, 1f);
        marketHitBox.onTouchUpInside += (sender => {
            _OpenMarketMenu();
        });
        marketHitBox.renderer.enabled = false; // invisble

        // Parented to the market box at local y 0.25, so the forge button moves and scales with
        // it.
        leftButtonBox2 = GUI.Create("home-button-base.png", "home-button-base.png", 0f, 0f, -1f);
        leftButtonBox2.SetParent(leftButtonBox);
        leftButtonBox2.SetFixedPosition(0, 0.25f);

        forgeBtn = GUI.Create("forge-icon.png", "forge-icon-depressed.png", 0f, 0f, -1f);
        forgeBtn.SetParent(leftButtonBox2);
        forgeBtn.SetFixedPosition(0.012f, 0f);
        forgeBtn.isPlayingAudio = true;
        forgeBtn.onTouchUpInside += (sender => {
            _OpenForgeMenu();
        });
        forgeHitBox = GUI.Create("square.png", "square.png", 0.0f, 0.0f, 0);
        forgeHitBox.SetParent(forgeBtn);
        forgeHitBox.SetFixedPosition(0.0f, 0.0f);
        forgeHitBox.transform.localScale = new Vector3(4, 4, 1f);
        forgeHitBox.onTouchUpInside += (sender => {
            _OpenForgeMenu();
        });
        forgeHitBox.renderer.enabled = false; // invisble

        openForge = false;

        rightButtonBox = GUI.Create("inventory-button-base.png", "inventory-button-base.png", 0f, 0f, -1f);
        rightButtonBox.SetParent(rightEdgeParent);
        // Mirror of the left box: negative x keeps it inside the right edge.
        rightButtonBox.SetFixedPosition(-rightButtonBox.fixedWidth / 2f * 0.98f, -rightButtonBox.fixedHeight * 2);

        // save default position
        avatarBoxDefaultPos = new Vector2(-rightButtonBox.fixedWidth / 2f * 0.98f, -rightButtonBox.fixedHeight * 2);

        avatarBtn = GUI.Create("avatar-icon.png", "avatar-icon-depressed.png", 0f, 0f, -1f);
        avatarBtn.SetParent(rightButtonBox);
        avatarBtn.SetFixedPosition(-0.012f, 0f);
        avatarBtn.isPlayingAudio = true;
        avatarBtn.onTouchUpInside += (sender => {
            _OpenAvatarMenu();
        });
        avatarHitBox = GUI.Create("square.png", "square.png", 0.0f, 0.0f, 0);
        avatarHitBox.SetParent(avatarBtn);
        avatarHitBox.SetFixedPosition(0.0f, 0.0f);
        avatarHitBox.transform.localScale = new Vector3(4, 4, 1f);
        avatarHitBox.onTouchUpInside += (sender => {
            _OpenAvatarMenu();
        });
        avatarHitBox.renderer.enabled = false; // invisble

		playBtn = GUI.Create("tap-to-play-button.png", "tap-to-play-button.png", 0.5f, 0.75f, -10f);
		playBtn.SetParent(bottomEdgeParent);
        // Raised 0.6 of its own height above the bottom anchor; ExitMainMenu and EnterMainMenu
        // shift it by 0.56 from here.
        playBtn.SetFixedPosition(0.0f, playBtn.fixedHeight * 0.6f);
		playBtn.scale = 0.8f;
        playBtn.isPlayingAudio = true;
        playBtn.onTouchUpInside += (sender => {
            LoadGame();
        });
        playText = GUI.CreateText("T_PLAY_GAME", 0f, 0, -1f);
        playText.scale = 1.6f;
        playText.SetParent(playBtn);
        playText.FitTextInside(playBtn, 10.0f, 0.5f, true);
        playText.SetFixedPosition(0.0f, -0.014f);
        // Marked passthrough so the label does not catch taps meant for the play button.
        playText.passthrough = true;
        playText.SetColor(new Color(0.1568628f, 0.7490196f, 0.5921569f));


        waveHitBox = GUI.Create("square.png", "square.png", 0.5f, 0.5f, 300);
        waveHitBox.transform.localScale = new Vector3(6.6f, 11, 1);
        waveHitBox.SetFixedPosition(0.04f, -0.2f);
        waveHitBox.renderer.enabled = false;
        waveHitBox.SetParent(mainParent);
        waveHitBox.onTouchUpInside += (sender) => {
            if (avatarGUI != null) {
            }
        };

        // Starts on the avatar view when AvatarUI asks for it or the avatar tutorial is current:
        // camera, menu and side buttons are placed instantly, since speed 0 takes the non-animated
        // branches. holdClosed keeps Update from bringing the menu back before avatarGUI reports
        // open.
        if ((avatarGUI != null && AvatarUI.defaultOpen) || (Tutorial.GetCurrentTutorial() != null && 
            Tutorial.GetCurrentTutorial().name.Equals("avatar"))) {
            SceneCam.GoToAvatar(false, 0f);
            ExitMainMenu(0f);
            MoveSideButtons(0f, true, false);
			holdClosed = true;
        } else if (marketGUI != null && MarketUI.defaultOpen) {
            ExitMainMenu(0f);
        } 

		// The prompt appears only when the menu stayed open, so not when starting on the avatar or
		// market view.
		if (open && !CandyCave.CheckVersion()) {
			CandyCave.MultiplayerPrompt();
		}

      
        avatarTutorialSet = marketTutorialSet = false;
    }

    // Update is called once per frame
    #region
    void Update()
    {
        // check if we are closed
        if (!openAvatar && !openMarket && !openForge) {
            // With no switch queued and no hold, an empty screen brings the menu in over one
            // second; any open screen sends it out and releases the hold.
            if (!marketGUI.open && !avatarGUI.open && !holdClosed && !forgeGUI.showing) {
                EnterMainMenu(1f);
            } else if (marketGUI.open || avatarGUI.open || forgeGUI.showing) {
                ExitMainMenu(0.2f);
				holdClosed = false;
            }
        }

        // Make sure we aren't in the market and not the avatar screen at the same time.
        // and then, run the correct transition animations.
        if (forgeGUI.showing) {
            // One screen wins per frame, forge before avatar before market; the others are closed
            // and the menu exits. With forge and market both open, the market is exited and the
            // inventory shown.
            marketGUI.ExitMarket(0.2f);
            avatarGUI.ExitAvatarScreen(0.2f);
            inv.ShowAndOpenInventory(0.2f);
            ExitMainMenu(0.2f);
        } else if (avatarGUI.open) {
            marketGUI.ExitMarket(0.2f);
            ForgeUI.Hide(0.2f);
            ExitMainMenu(0.2f);
        } else if (marketGUI.open) {
            avatarGUI.ExitAvatarScreen(0.2f);
            ForgeUI.Hide(0.2f);
            inv.ShowAndOpenInventory(0.2f);
            ExitMainMenu(0.2f);
        }

        if (inv.canMove) { // don't do any of this stuff unless they can move. Otherwise we may not transition correctly.

            if (openAvatar) {
                avatarGUI.EnterAvatarScreen(0.4f);
                ExitMainMenu(0.4f);
                openAvatar = false;
            } else if (openMarket) {
                marketGUI.EnterMarket(0.4f);
                ExitMainMenu(0.4f);
                openMarket = false;
            } else if (openForge) { 
                ForgeUI.Show(0.4f);
                ExitMainMenu(0.4f);
                openForge = false;
            }
            // While the menu is open the inventory is closed and hidden, or only hidden if it was
            // already closed.
            if (open) {
                if (inv.open && !inv.hidden) {
                    inv.CloseAndHideInventory(0.4f);
                } else if (!inv.hidden) {
                    inv.HideInventory(0.4f);
                }
            }
        }

        // Tutorial stuff
        if(Tutorial.GetCurrentTutorial() != null) {
            // Market tutorial: play, wave and both side buttons ignore taps; the setup flag stops
            // this repeating every frame.
            if (!marketTutorialSet && Tutorial.GetCurrentTutorial().name.Equals("market")) {
                avatarBtn.passthrough = avatarHitBox.passthrough = true;
                marketBtn.passthrough = marketHitBox.passthrough = true; 
                waveHitBox.passthrough = true;
                playBtn.passthrough = true;
                marketTutorialSet = true;
            } else if(!avatarTutorialSet && Tutorial.GetCurrentTutorial().name.Equals("avatar")) {
                waveHitBox.passthrough = true;
                playBtn.passthrough = true;
                avatarTutorialSet = true;
                avatarBtn.passthrough = avatarHitBox.passthrough = true;
                marketBtn.passthrough = marketHitBox.passthrough = true;
                forgeBtn.passthrough = forgeHitBox.passthrough = true;
                Tutorial.TrackObject("T_PLAY_GAME", playBtn.gameObject);

                Tutorial.onTutorialComplete.AddListener((tutorialName => {
                    if(tutorialName.Equals("avatar")) {
                        Application.LoadLevel(4);
                    }
                }));
            }

            if(avatarTutorialSet || marketTutorialSet) {

				// The market button's only child from Start is its hit box, so a count above one
				// means another object was attached, and the button and hit box take taps again.
				if (marketBtn.transform.childCount > 1) {
					marketBtn.passthrough = false;
					marketHitBox.passthrough = false;
				}
            }

        } else if(avatarTutorialSet || marketTutorialSet) {
            // Once no tutorial is current, the flags reset and the play, market and avatar
            // controls take taps again.
            marketTutorialSet = avatarTutorialSet = false;
            playBtn.passthrough = false;
            marketBtn.passthrough = marketHitBox.passthrough = false; 
            avatarBtn.passthrough = avatarHitBox.passthrough = false;
        }
    }
    #endregion

    /// <summary>
    /// Static entry points forward to the instance and do nothing while it is null.
    /// </summary>
    public static void OpenMarketMenu(float speed = 0.4f) {
        if (instance != null) {
            instance._OpenMarketMenu();
        }
    }
    /// <summary>
    /// Ignored while anything is moving. Coming from the avatar screen, the camera pans to the
    /// market, the avatar screen closes and the market is queued for Update; EnterMainMenu runs
    /// with the play button hidden, which starts a transition and clears canMove.
    /// </summary>
    public void _OpenMarketMenu(float speed = 0.4f) {
        if (!IsMoving()) {
            if (avatarGUI.open) {
                SceneCam.GoToMarket(1f, null);
                avatarGUI.ExitAvatarScreen(0.4f);
                openMarket = true;
                EnterMainMenu(0.4f);
                playText.hidden = true;
                playBtn.hidden = true;
            } else {
                marketGUI.EnterMarket(1f);
            }
        }
        // Runs even when the request was ignored, but does nothing while canMove is false, as
        // after the EnterMainMenu above; leaving the menu then falls to Update.
        ExitMainMenu();
    }
    public static void OpenForgeMenu(float speed = 0.4f) {
        if (instance != null) {
            instance._OpenForgeMenu(speed);
        }
    }
    /// <summary>
    /// Same pattern for the forge; without the avatar screen open, forge and inventory open at once
    /// with the given speed.
    /// </summary>
    public void _OpenForgeMenu(float speed = 0.4f) {
        if (!IsMoving()) {
            if (avatarGUI.open) {
                SceneCam.GoToForge(1f, null);
                avatarGUI.ExitAvatarScreen(speed);
                openForge = true;
                EnterMainMenu(speed);
                playText.hidden = true;
                playBtn.hidden = true;
            } else {
                ForgeUI.Show(speed);
                inv.ShowAndOpenInventory(speed);
            }
        }
    }
    public static void OpenAvatarMenu(float speed = 0.4f) {
        if(instance != null) {
            instance._OpenAvatarMenu();
        }
    }
    /// <summary>
    /// Same pattern from the market side: the camera pans to the avatar and the avatar screen is
    /// queued; otherwise it opens directly and the menu exits.
    /// </summary>
    public void _OpenAvatarMenu(float speed = 0.4f) {
        if (!IsMoving()) {
            if (marketGUI.open) {
                SceneCam.GoToAvatar(false, 1f, null);
                marketGUI.ExitMarket(speed);
                openAvatar = true;
                EnterMainMenu(speed);
                playText.hidden = true;
                playBtn.hidden = true;
            } else {
                avatarGUI.EnterAvatarScreen(1f);
                ExitMainMenu();
            }
        }
    }

    /// <summary>
    /// Hit boxes stop taking taps as soon as the menu leaves; the play button drops by 0.28 times 2
    /// = 0.56, matching EnterMainMenu's rise.
    /// </summary>
    public void ExitMainMenu(float speed = 1f) {
        if(open && canMove) {

            open = false;

            avatarHitBox.passthrough = true;
            waveHitBox.passthrough = true;
            marketHitBox.passthrough = true;

            // Speeds at or below 0.0001 move instantly and leave canMove set; otherwise canMove
            // stays false until the slide's completion callback.
            if (speed > 0.0001f) {
                canMove = false;

                playBtn.TransitionTo(speed, playBtn.fixedPosition - Vector2.up * 0.28f * 2f, -99999f, new EasingDelegate(Easing.Quintic.easeInOut), delegate (GUIElement self) {
                    canMove = true;
                });
            } else {
                playBtn.SetFixedPosition(playBtn.fixedPosition.x, playBtn.fixedPosition.y - 0.56f);
            }

            MoveSideButtons(speed);
        }
    }

    /// <summary>
    /// Reverse of ExitMainMenu: the play button rises 0.56, side boxes return to their saved
    /// positions at scale 1, and the camera goes back to the cave mouth.
    /// </summary>
    public void EnterMainMenu(float speed = 1f) {
        if(!open && canMove) {
            open = true;

            playBtn.hidden = playText.hidden = false;
            if (speed > 0.0001f) {

                canMove = false;

                // Controls take taps again only when the slide finishes; wave box and play button
                // stay blocked while a tutorial flag is set.
                playBtn.TransitionTo(speed, playBtn.fixedPosition + Vector2.up * 0.28f * 2f, -99999f, new EasingDelegate(Easing.Quintic.easeInOut), delegate(GUIElement self) {
                    canMove = true;
                    avatarHitBox.passthrough = false;
                    marketHitBox.passthrough = false;
                    if(!avatarTutorialSet && !marketTutorialSet) {
                        waveHitBox.passthrough = false;
                        playBtn.passthrough = false;
                    }
                });

                if(leftScaled) {
                    leftButtonBox.ScaleTo(speed, 1f, new EasingDelegate(Easing.Quintic.easeInOut));
                    leftScaled = false;
				}

				leftButtonBox.TransitionTo(speed, marketBoxDefaultPos, -99999f, new EasingDelegate (Easing.Quintic.easeInOut), delegate (GUIElement self) {
				});


                if(rightScaled) {
                        rightButtonBox.ScaleTo(speed, 1f, new EasingDelegate(Easing.Quintic.easeInOut));
                        rightScaled = false;
                }
					rightButtonBox.TransitionTo(speed, avatarBoxDefaultPos, -99999f, new EasingDelegate(Easing.Quintic.easeInOut), delegate(GUIElement self) {
					});
					
            } else {
                playBtn.SetFixedPosition(playBtn.fixedPosition.x, playBtn.fixedPosition.y + 0.56f);

                if(leftScaled) {
                    leftButtonBox.scale = 1f;
                    leftScaled = false;
                }
                
                leftButtonBox.SetFixedPosition(marketBoxDefaultPos.x, marketBoxDefaultPos.y);

                if(rightScaled) {
                    rightButtonBox.scale = 1f;
                    rightScaled = false;
                }
                
                rightButtonBox.SetFixedPosition(avatarBoxDefaultPos.x, avatarBoxDefaultPos.y);
                avatarBtn.hidden = false;

                avatarHitBox.passthrough = false;
                marketHitBox.passthrough = false;
                if (!avatarTutorialSet && !marketTutorialSet) {
                    waveHitBox.passthrough = false;
                    playBtn.passthrough = false;
                }
            }

            SceneCam.GoToCaveMouth(speed, new EasingDelegate(Easing.Linear.easeInOut));
        }
    }

    /// <summary>
    /// True while the forge or market is animating, the inventory cannot move, or this menu's own
    /// slide runs; the _Open methods ignore requests then.
    /// </summary>
    bool IsMoving() {
        return (forgeGUI.moving || marketGUI.opening || inv.canMove == false || canMove == false);
    }

    // move it so it doesn't get in the way.
    private Vector2 avatarBoxDefaultPos = new Vector2(0, 0);
    /// <summary>
    /// Both defaults are computed in Start from the box sizes and are zero until then.
    /// </summary>
    private Vector2 marketBoxDefaultPos = new Vector2(0, 0);
    /// <summary>
    /// Clears the side boxes for the active screen: the other screen's box shrinks to 0.75 and
    /// moves up, and any box not shrunk slides off screen by its own width. avatar and market force
    /// a layout; otherwise open or queued screens decide.
    /// </summary>
    void MoveSideButtons(float speed=1f, bool avatar=false, bool market=false) {

        if (speed > 0.001f) {
            // && binds tighter than ||, so an explicit market flag wins, while an open or queued
            // market counts only when no avatar switch is queued.
            if(!avatar && (market || (marketGUI.open || openMarket) && !openAvatar)) {
                rightButtonBox.TransitionTo(speed, avatarBoxDefaultPos + Vector2.up * rightButtonBox.fixedHeight * 2.5f + Vector2.right * 0.028366f, -99999f, new EasingDelegate(Easing.Quintic.easeInOut));
                rightButtonBox.ScaleTo(speed, 0.75f, new EasingDelegate(Easing.Quintic.easeInOut), delegate (GUIElement self) {
                });
                rightScaled = true;
                leftScaled = false;
                leftButtonBox.ScaleTo(speed, 1f, new EasingDelegate(Easing.Quintic.easeInOut));
            } else if(!market && (avatar || (avatarGUI.open || openAvatar) && !openMarket)) {
                // Avatar layout: the left box rises 0.8 of its height and shifts left by 0.028366,
                // then after shrinking is re-parented under the avatar screen's left edge
                // container.
                leftButtonBox.TransitionTo(speed, marketBoxDefaultPos + Vector2.up * leftButtonBox.fixedHeight * 0.8f - Vector2.right * 0.028366f, -99999f, new EasingDelegate(Easing.Quintic.easeInOut));
                leftButtonBox.ScaleTo(speed, 0.75f, new EasingDelegate(Easing.Quintic.easeInOut), delegate (GUIElement self) {
                    if(avatarGUI != null)
                        leftButtonBox.SetParent(avatarGUI.leftEdgeInvParent);
                });
                leftScaled = true;
                rightScaled = false;
                 
                rightButtonBox.ScaleTo(speed, 1f, new EasingDelegate(Easing.Quintic.easeInOut));
            }

            // An unscaled box slides out by its width; a left box 0.2 wide goes from x 0.098 to
            // -0.102.
            if (!leftScaled) {
				leftButtonBox.SetParent(leftEdgeParent);
				leftButtonBox.TransitionTo(speed, marketBoxDefaultPos - Vector2.right * leftButtonBox.fixedWidth, -99999f, new EasingDelegate (Easing.Quintic.easeInOut));
            }
            if (!rightScaled) {
				rightButtonBox.TransitionTo(speed, avatarBoxDefaultPos + Vector2.right * rightButtonBox.fixedWidth, -99999f, new EasingDelegate(Easing.Quintic.easeInOut));
            }

        } else {
            // Instant version of the same layouts: positions and scales are set directly instead
            // of animated.
            if (!avatar && (market || marketGUI.open || openMarket)) {

                if (avatarGUI != null && avatarGUI.leftEdgeInvParent != null) {
                    leftButtonBox.SetParent(avatarGUI.leftEdgeInvParent);
                }

                leftButtonBox.SetFixedPosition(marketBoxDefaultPos.x - leftButtonBox.fixedWidth, marketBoxDefaultPos.y);
                rightButtonBox.SetFixedPosition(avatarBoxDefaultPos.x + 0.028366f, avatarBoxDefaultPos.y + rightButtonBox.fixedHeight * 2.5f);
                leftButtonBox.scale = 1f;
                rightButtonBox.scale = 0.75f;
                rightScaled = true;
                leftScaled = false;
            } else if(!market && (avatar || avatarGUI.open || openAvatar)) {
                leftButtonBox.scale = 0.75f;
                rightButtonBox.scale = 1f;
                leftButtonBox.SetFixedPosition(marketBoxDefaultPos.x - 0.028366f, marketBoxDefaultPos.y + leftButtonBox.fixedHeight * 0.8f);
                rightButtonBox.SetFixedPosition(avatarBoxDefaultPos.x + rightButtonBox.fixedWidth, avatarBoxDefaultPos.y);
                rightScaled = false;
                leftScaled = true;
            }
            if (!leftScaled) {
				leftButtonBox.SetParent(leftEdgeParent);
				leftButtonBox.SetFixedPosition(marketBoxDefaultPos.x - leftButtonBox.fixedWidth, marketBoxDefaultPos.y);
				leftButtonBox.scale = 1f;
            }
            if (!rightScaled) {
            	rightButtonBox.SetFixedPosition(avatarBoxDefaultPos.x + rightButtonBox.fixedWidth, avatarBoxDefaultPos.y);
				rightButtonBox.scale = 1f;
            }
        }

   
    }

    /// <summary>
    /// Stops menu music and resets the player identity before the scene change.
    /// </summary>
    void LoadGame() {
        MusicController.StopMusic();
        CandyCave.instance.ResetIdentity();
        // to the main game yo!
        Application.LoadLevel(2);
    }
	
}
