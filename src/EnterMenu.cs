/*
 * Drives the main menu screen: Start builds the play button, the market and avatar side buttons
 * with their enlarged invisible hit boxes, and the edge containers they hang from, and Update
 * keeps the menu in step with the market, avatar and inventory screens each frame. ExitMainMenu
 * and EnterMainMenu slide the play button down or up and move the side boxes, while the canMove
 * flag makes any call during a running animation a no-op. Switching straight from one side screen
 * to the other sets openMarket or openAvatar, and Update opens the target screen once the
 * inventory reports canMove. Tutorial handling in Update toggles passthrough on the menu elements.
 */
using UnityEngine;

public class EnterMenu : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened menu is the one other code reaches through
    /// it.
    /// </summary>
    public static EnterMenu instance;

    /// <summary>
    /// Starts true because the menu is built in its shown layout; Enter/ExitMainMenu only act when
    /// this differs from the requested state, which keeps their relative play button moves
    /// balanced.
    /// </summary>
    public bool open = true;

    public GUIElement waveHitBox;
    public GUIElement bottomEdgeParent, rightEdgeParent, leftEdgeParent;
    public GUIElement leftButtonBox;
    public GUIElement rightButtonBox;
    public GUIElement marketBtn, avatarBtn, forgeBtn;

    public GUIElement playText;
    public GUIElement avatarHitBox, marketHitBox;

    public GUIElement mainParent;
    public GUIElement playBtn;

    /// <summary>
    /// Cleared when an animated transition of the play button starts and set again in its
    /// completion callback, so Enter/ExitMainMenu calls made mid-animation are dropped rather than
    /// queued.
    /// </summary>
    bool canMove = true;

    /// <summary>
    /// Set when MoveSideButtons shrinks a box to 0.75 for a side screen; EnterMainMenu uses them to
    /// know which box must be scaled back to 1.
    /// </summary>
    [HideInInspector]
    private bool leftScaled, rightScaled;

    public MainScreenCamera SceneCam;

    public MarketUI marketGUI;
    public PopUp popup;

    public AvatarScreen avatarGUI;
    private InventoryUI inv;

    // for directly moused over the market/avatar screen, 
    // so that it's guaranteed to move to the right place
    // before changing into the other screen
    private bool openAvatar, openMarket;

    /// <summary>
    /// Runs before Start, so other objects can read instance during their own Start.
    /// </summary>
    void Awake()
    {
        instance = this;
    }

	// Use this for initialization
	void Start ()
    {
        // Needs InventoryUI to have set its instance already; Update dereferences inv every frame.
        inv = InventoryUI.instance;

        MusicController.FadeMusicIn("inMenuMusic");

        // All edge containers and the wave hit box hang under this container, so their positions
        // follow it.
        mainParent = GUI.CreateContainer(0.5f, 0.5f, 500);

        // Hidden anchors at the bottom, left and right screen edges; the visible buttons are
        // parented to them so they stay pinned to those edges.
        bottomEdgeParent = GUI.Create("square.png", "square.png", 0.5f, 1f, 0);
        bottomEdgeParent.hidden = true;
        bottomEdgeParent.SetParent(mainParent);

        leftEdgeParent = GUI.Create("square.png", "square.png", 0f, 0.5f, 120);
        leftEdgeParent.hidden = true;
        leftEdgeParent.SetParent(mainParent);

        rightEdgeParent = GUI.Create("square.png", "square.png", 1f, 0.5f, 120);
        rightEdgeParent.hidden = true;
        rightEdgeParent.SetParent(mainParent);

        // Placed about half its own width in from the left edge (0.98 pulls it slightly past half)
        // and two heights below the edge anchor.
        leftButtonBox = GUI.Create("home-button-base.png", "home-button-base.png", 0, 0, -1);
        leftButtonBox.SetParent(leftEdgeParent);
        leftButtonBox.SetFixedPosition(leftButtonBox.fixedWidth / 2f * 0.98f,
            -leftButtonBox.fixedHeight * 2f);

        // Same values as the position just set, kept so EnterMainMenu and MoveSideButtons can
        // return to or offset from the resting spot; e.g. a width of 0.2 gives x = 0.1 * 0.98 =
        // 0.098.
        marketBoxDefaultPos = new Vector2(leftButtonBox.fixedWidth / 2f * 0.98f,
            -leftButtonBox.fixedHeight * 2f);

        marketBtn = GUI.Create("marketplace-icon.png", "marketplace-icon-depressed.png", 0, 0, -1);
        marketBtn.SetParent(leftButtonBox);
        marketBtn.SetFixedPosition(.012f, 0);

        marketBtn.isPlayingAudio = true;
        // From the avatar screen the camera heads to the market while the avatar screen closes;
        // openMarket defers the actual market opening to Update, and the menu is briefly entered
        // with the play controls hidden so the side boxes reset.
        marketBtn.onTouchUpInside += (GUIElement sender) =>
            {
                if(avatarGUI.open)
                {
                    SceneCam.GoToMarket(1, null);
                    avatarGUI.ExitAvatarScreen(0.4f);
                    openMarket = true;
                    EnterMainMenu(0.4f);
                    playText.hidden = true;
                    playBtn.hidden = true;
                }
                else
                {
                    marketGUI.EnterMarket();
                }
                // If EnterMainMenu above started an animation, canMove is now false and this call
                // does nothing; it only takes effect when the menu was not entered just now.
                ExitMainMenu();
            };

        // A child of the market icon scaled 4x4 with its renderer off, giving an invisible larger
        // touch area whose handler repeats the icon's own logic.
        marketHitBox = GUI.Create("square.png", "square.png", 0, 0, 0);
        marketHitBox.SetParent(marketBtn);
        marketHitBox.SetFixedPosition(0f, 0f);

        marketHitBox.transform.localScale = new Vector3(4, 4, 1);

        marketHitBox.onTouchUpInside += (GUIElement sender) =>
            {
                if (avatarGUI.open)
                {
                    SceneCam.GoToMarket(1, null);
                    avatarGUI.ExitAvatarScreen(0.4f);
                    openMarket = true;
                    EnterMainMenu(0.4f);
                    playText.hidden = true;
                    playBtn.hidden = true;
                }
                else
                {
                    marketGUI.EnterMarket();
                }
                ExitMainMenu();
            };

        marketHitBox.renderer.enabled = false;

        rightButtonBox = GUI.Create("inventory-button-base.png", "inventory-button-base.png", 0, 0, -1);
        rightButtonBox.SetParent(rightEdgeParent);
        rightButtonBox.SetFixedPosition(-rightButtonBox.fixedWidth / 2f * 0.98f,
            -rightButtonBox.fixedHeight * 2f);

        avatarBoxDefaultPos = new Vector2(-rightButtonBox.fixedWidth / 2f * 0.98f,
            -rightButtonBox.fixedHeight * 2f);

        avatarBtn = GUI.Create("avatar-icon.png", "avatar-icon-depressed.png", 0, 0, -1);
        avatarBtn.SetParent(rightButtonBox);
        avatarBtn.SetFixedPosition(-.012f, 0);

        avatarBtn.isPlayingAudio = true;
        // Mirror of the market handler, but ExitMainMenu is only called in the else branch, so the
        // avatar screen is entered with the menu exited in one step.
        avatarBtn.onTouchUpInside += (GUIElement sender) =>
            {
                if (marketGUI.open)
                {
                    SceneCam.GoToAvatar(false, 1f, null);
                    marketGUI.ExitMarket(0.4f);
                    openAvatar = true;
                    EnterMainMenu(0.4f);
                    playText.hidden = true;
                    playBtn.hidden = true;
                }
                else
                {
                    avatarGUI.EnterAvatarScreen(1f);
                    ExitMainMenu();
                }
            };

        // Invisible 4x4 touch area over the avatar icon with the same behaviour as the icon.
        avatarHitBox = GUI.Create("square.png", "square.png", 0, 0, 0);
        avatarHitBox.SetParent(avatarBtn);
        avatarHitBox.SetFixedPosition(0f, 0f);

        avatarHitBox.transform.localScale = new Vector3(4, 4, 1);

        avatarHitBox.onTouchUpInside += (GUIElement sender) =>
            {
                if (marketGUI.open)
                {
                    SceneCam.GoToAvatar(false, 1f, null);
                    marketGUI.ExitMarket(0.4f);
                    openAvatar = true;
                    EnterMainMenu(0.4f);
                    playText.hidden = true;
                    playBtn.hidden = true;
                }
                else
                {
                    avatarGUI.EnterAvatarScreen(1f);
                    ExitMainMenu();
                }
            };

        avatarHitBox.renderer.enabled = false;

        // Anchored under the bottom edge container and lifted 0.6 of its height; ExitMainMenu
        // pushes it down by 0.56 and EnterMainMenu pulls it back by the same amount.
        playBtn = GUI.Create("tap-to-play-button.png", "tap-to-play-button.png", 0.5f, 0.75f, -10);
        playBtn.SetParent(bottomEdgeParent);
        playBtn.SetFixedPosition(0, (playBtn.fixedHeight * .6f));
        playBtn.scale = 0.8f;

        playBtn.isPlayingAudio = true;
        playBtn.onTouchUpInside += (GUIElement sender) =>
            {
                LoadGame();
            };

        // Passthrough is set on the label so touches on it reach the play button beneath.
        playText = GUI.CreateText("T_PLAY_GAME", 0, 0, -1);
        playText.scale = 1.6f;
        playText.SetParent(playBtn);
        playText.FitTextInside(playBtn, 10);
        playText.SetFixedPosition(0, -.014f);
        playText.passthrough = true;

        playText.SetColor(new Color(0.15686275f, 0.7490196f, 0.5921569f), 255);

        // Invisible 6.6 by 11 area in the middle of the screen whose touch handler does nothing;
        // its passthrough is toggled with the menu's state.
        waveHitBox = GUI.Create("square.png", "square.png", 0.5f, 0.5f, 300);
        waveHitBox.transform.localScale = new Vector3(6.6f, 11f, 1f);
        waveHitBox.SetFixedPosition(0.04f, -0.2f);
        waveHitBox.renderer.enabled = false;
        waveHitBox.SetParent(mainParent);

        waveHitBox.onTouchUpInside += (GUIElement sender) =>
            {
            };

        // && binds tighter than ||, so an active "avatar" tutorial opens the avatar view even when
        // avatarGUI is null; the camera jumps with speed 0 and the menu closes instantly.
        if (avatarGUI != null && AvatarScreen.defaultOpen || (Tutorial.GetCurrentTutorial() != null
            && Tutorial.GetCurrentTutorial().name.Equals("avatar")))
        {
            SceneCam.GoToAvatar(true, 0, null);
            ExitMainMenu(0);
            // Stops Update from reopening the menu on the frames before the avatar screen reports
            // open; Update clears it once either side screen is open.
            holdClosed = true;
        }

        if (marketGUI != null && MarketUI.defaultOpen)
        {
            ExitMainMenu(0);
        }

        // Only checked when the menu is still open, so starting directly in the avatar or market
        // view skips this prompt.
        if (open && !CandyCave.CheckVersion())
        {
            CandyCave.MultiplayerPrompt();
        }

        avatarTutorialSet = marketTutorialSet = false;
    }

    bool avatarTutorialSet, marketTutorialSet;
	
	// Update is called once per frame
	void Update ()
    {
	    // While no cross-screen switch is pending, the menu opens whenever both side screens are
	    // closed and holdClosed is clear, and closes as soon as either one opens.
	    if(!openAvatar && !openMarket)
	    {
	        if (!marketGUI.open && !avatarGUI.open && !holdClosed)
	        {
	            EnterMainMenu(1);
	        }
	        else if (marketGUI.open || avatarGUI.open)
	        {
	            ExitMainMenu(0.2f);
	            holdClosed = false;
	        }
	    }

        // Both screens are never left open together; if both report open, the avatar screen wins
        // and the market is closed.
        if (avatarGUI.open)
        {
            marketGUI.ExitMarket(0.2f);
            ExitMainMenu(0.2f);
        }
        else if (marketGUI.open)
        {
            avatarGUI.ExitAvatarScreen(.2f);
            ExitMainMenu(.2f);
        }

	    // A pending switch waits until the inventory reports canMove, so the side screen opens
	    // only after the inventory finishes moving.
	    if(inv.canMove)
	    {
	        if (openAvatar)
	        {
                avatarGUI.EnterAvatarScreen(0.4f);
                ExitMainMenu(0.4f);
	            openAvatar = false;
	        }
	        else if (openMarket)
	        {
                marketGUI.EnterMarket(0.4f);
                ExitMainMenu(0.4f);
	            openMarket = false;
	        }

            // While the menu is open the inventory is closed and hidden if open, or just hidden
            // otherwise, with a 0.4 second transition.
            if (open)
            {
                if (inv.open && !inv.hidden)
                {
                    inv.CloseAndHideInventory(0.4f);
                }
                else if (!inv.hidden)
                {
                    inv.HideInventory(0.4f);
                }
            }
	    }

        if (Tutorial.GetCurrentTutorial() != null)
        {
            // Set up once per tutorial: every menu element becomes passthrough, then touching the
            // avatar hit box forwards the event to the avatar button's tutorial event and restores
            // the market elements, and the play controls too if the menu is open.
            if (!marketTutorialSet && Tutorial.GetCurrentTutorial().name.Equals("market"))
            {
                Tutorial.TrackObject("T_GO_TO_AVATAR", avatarBtn.gameObject);
                avatarHitBox.onTutorialTouchUpInside.AddListener((int obj) =>
                {
                    // Clearing first makes this listener run only once, so the broadcast below
                    // cannot trigger it again.
                    avatarHitBox.onTutorialTouchUpInside.ClearListeners();
                    avatarBtn.onTutorialTouchUpInside.Broadcast();
                    marketBtn.passthrough = marketHitBox.passthrough = false;
                    if (open)
                    {
                        waveHitBox.passthrough = false;
                        playBtn.passthrough = false;
                    }
                });
                avatarBtn.onTutorialTouchUpInside.AddListener((int obj) =>
                {
                    marketBtn.passthrough = marketHitBox.passthrough = false;
                    if (open)
                    {
                        waveHitBox.passthrough = false;
                        playBtn.passthrough = false;
                    }
                });
                avatarBtn.passthrough = avatarHitBox.passthrough =
                    marketBtn.passthrough = marketHitBox.passthrough =
                    waveHitBox.passthrough = playBtn.passthrough = true;

                marketTutorialSet = true;
            }
            else if (!avatarTutorialSet && Tutorial.GetCurrentTutorial().name.Equals("avatar"))
            {
                waveHitBox.passthrough = playBtn.passthrough = true;
                avatarTutorialSet = true;
                avatarBtn.passthrough = avatarHitBox.passthrough =
                    marketBtn.passthrough = marketHitBox.passthrough = true;
            }

            // Checked every frame: a button with more than one child transform (the hit box is
            // one) gets its passthrough cleared, the avatar button taking precedence over the
            // market one.
            if (avatarTutorialSet || marketTutorialSet)
            {
                if (avatarBtn.transform.childCount > 1)
                {
                    avatarBtn.passthrough = avatarHitBox.passthrough = false;
                }
                else if (marketBtn.transform.childCount > 1)
                {
                    marketBtn.passthrough = marketHitBox.passthrough = false;
                }
            }
        }
        else if (avatarTutorialSet || marketTutorialSet)
        {
            marketTutorialSet = avatarTutorialSet = false;
            playBtn.passthrough = false;
            marketBtn.passthrough = marketHitBox.passthrough = false;
            avatarBtn.passthrough = avatarHitBox.passthrough = false;
        }
    }

    /// <summary>
    /// Speeds at or below 0.0001 snap instantly without touching canMove; larger ones animate over
    /// that many seconds and lock canMove until done.
    /// </summary>
    public void ExitMainMenu(float speed = 1f)
    {
        if (open && canMove)
        {
            open = false;

            avatarHitBox.passthrough = true;

            waveHitBox.passthrough = true;

            marketHitBox.passthrough = true;

            if (speed > 0.0001f)
            {
                canMove = false;
                // The target is computed from the current position, so the move is relative: 0.28
                // * 2 = 0.56 down, matching the snap branch.
                playBtn.TransitionTo(speed, playBtn.fixedPosition - Vector2.up * 0.28f * 2f, -99999,
                    Easing.Quintic.easeInOut, delegate(GUIElement self)
                    {
                        canMove = true;
                    });
            }
            else
            {
                playBtn.SetFixedPosition(playBtn.fixedPosition.x, playBtn.fixedPosition.y - 0.56f);
            }

            // The side boxes move regardless of which branch ran, using the same speed.
            MoveSideButtons(speed);
        }
    }

    /// <summary>
    /// Reverses ExitMainMenu; hit boxes take touches again only once the play button animation
    /// completes, and the wave box and play button only when no tutorial is active.
    /// </summary>
    public void EnterMainMenu(float speed = 1f)
    {
        if (!open && canMove)
        {
            open = true;

            playBtn.hidden = playText.hidden = false;

            if (speed > 0.0001f)
            {
                canMove = false;

                playBtn.TransitionTo(speed, playBtn.fixedPosition + Vector2.up * 0.28f * 2f, -99999,
                    Easing.Quintic.easeInOut, delegate(GUIElement self)
                    {
                        canMove = true;

                        avatarHitBox.passthrough = false;
                        marketHitBox.passthrough = false;

                        if (!avatarTutorialSet && !marketTutorialSet)
                        {
                            waveHitBox.passthrough = false;
                            playBtn.passthrough = false;
                        }
                    });

                // Scale is restored only for a box that MoveSideButtons shrank, then both boxes
                // slide back to their saved resting positions.
                if (leftScaled)
                {
                    leftButtonBox.ScaleTo(speed, 1, Easing.Quintic.easeInOut);
                    leftScaled = false;
                }

                leftButtonBox.TransitionTo(speed, marketBoxDefaultPos, -99999,
                    Easing.Quintic.easeInOut, delegate(GUIElement self)
                    {
                    });

                if (rightScaled)
                {
                    rightButtonBox.ScaleTo(speed, 1, Easing.Quintic.easeInOut);
                    rightScaled = false;
                }

                rightButtonBox.TransitionTo(speed, avatarBoxDefaultPos, -99999,
                    Easing.Quintic.easeInOut, delegate(GUIElement self)
                {
                });

            }
            else
            {
                // The instant path raises the play button by 0.56, matching the 0.56 drop in
                // ExitMainMenu's instant path.
                playBtn.SetFixedPosition(playBtn.fixedPosition.x, playBtn.fixedPosition.y + 0.56f);

                if (leftScaled)
                {
                    leftButtonBox.scale = 1;
                    leftScaled = false;
                }

                leftButtonBox.SetFixedPosition(marketBoxDefaultPos.x, marketBoxDefaultPos.y);

                if (rightScaled)
                {
                    rightButtonBox.scale = 1;
                    rightScaled = false;
                }

                rightButtonBox.SetFixedPosition(avatarBoxDefaultPos.x, avatarBoxDefaultPos.y);

                // Only the instant path clears avatarBtn.hidden.
                avatarBtn.hidden = false;

                avatarHitBox.passthrough = false;
                marketHitBox.passthrough = false;
                if (!avatarTutorialSet && !marketTutorialSet)
                {
                    waveHitBox.passthrough = false;
                    playBtn.passthrough = false;
                }
            }

            // The camera returns using the same speed, so a speed of 0 also moves it instantly.
            SceneCam.GoToCaveMouth(speed, Easing.Linear.easeInOut);
        }
    }

    /// <summary>
    /// Set by Start when opening straight into the avatar view, and cleared by Update once a side
    /// screen is open.
    /// </summary>
    public bool holdClosed;
    Vector2 avatarBoxDefaultPos, marketBoxDefaultPos;

    /// <summary>
    /// Places the side boxes for the screen being entered: the market screen keeps the avatar box
    /// shrunk and raised, the avatar screen keeps the market box shrunk and raised, and each
    /// unscaled box slides one width off its edge. The threshold here is 0.001, so a speed between
    /// 0.0001 and 0.001 animates the play button but snaps these boxes.
    /// </summary>
    void MoveSideButtons(float speed = 1)
    {
        if (speed > 0.001f)
        {
            if (marketGUI != null)
            {
                // openAvatar excludes the case where the market is closing on the way to the
                // avatar screen.
                if (marketGUI.open || openMarket)
                {
                    if (!openAvatar)
                    {
                        rightButtonBox.TransitionTo(speed,
                            avatarBoxDefaultPos + Vector2.up * rightButtonBox.fixedHeight * 2.5f
                            + Vector2.right * .028366f,
                            -99999f,
                            Easing.Quintic.easeInOut);
                        // Set to 0.75 and moved up by 2.5 box heights and right by 0.028366 from
                        // its resting spot.
                        rightButtonBox.ScaleTo(speed,
                            .75f,
                            Easing.Quintic.easeInOut, delegate(GUIElement self)
                            {
                            });
                        rightScaled = true;
                        leftScaled = false;

                        leftButtonBox.ScaleTo(speed, 1, Easing.Quintic.easeInOut);

                    }
                }
            }

            if (avatarGUI != null)
            {
                // Checked after the market block, so if both conditions hold the avatar layout
                // overrides the scaled flags set above.
                if (avatarGUI.open || openAvatar)
                {
                    if (!openMarket)
                    {
                        leftButtonBox.TransitionTo(speed,
                            marketBoxDefaultPos + Vector2.up * leftButtonBox.fixedHeight * .8f
                            - Vector2.right * .028366f,
                            -99999f,
                            Easing.Quintic.easeInOut);
                        // The box is reparented to the avatar screen's left edge container only
                        // when the scale animation completes, and only if avatarGUI still exists
                        // then.
                        leftButtonBox.ScaleTo(speed,
                            .75f,
                            Easing.Quintic.easeInOut, delegate(GUIElement self)
                            {
                                if (avatarGUI != null)
                                {
                                    leftButtonBox.SetParent(avatarGUI.leftEdgeInvParent);
                                }
                            });
                        leftScaled = true;
                        rightScaled = false;

                        rightButtonBox.ScaleTo(speed, 1, Easing.Quintic.easeInOut);
                    }
                }
            }

            // An unscaled market box is returned to the left edge container before sliding one
            // width left of its resting spot.
            if (!leftScaled)
            {
                leftButtonBox.SetParent(leftEdgeParent);
                leftButtonBox.TransitionTo(speed, marketBoxDefaultPos - Vector2.right * leftButtonBox.fixedWidth,
                    -99999f, Easing.Quintic.easeInOut);
            }

            // The unscaled avatar box stays under its edge container and slides one width right.
            if (!rightScaled)
            {
                rightButtonBox.TransitionTo(speed, avatarBoxDefaultPos + Vector2.right * rightButtonBox.fixedWidth,
                    -99999f, Easing.Quintic.easeInOut);
            }
        }
        else
        {
            // Instant variant of the same layout; both boxes' scales are assigned directly rather
            // than animated.
            if (marketGUI != null)
            {
                if (marketGUI.open || openMarket)
                {
                    // Unless the avatar block below sets leftScaled, the !leftScaled step
                    // afterwards returns this box to leftEdgeParent.
                    if (avatarGUI != null && avatarGUI.leftEdgeInvParent != null)
                    {
                        leftButtonBox.SetParent(avatarGUI.leftEdgeInvParent);
                    }
                    leftButtonBox.SetFixedPosition(marketBoxDefaultPos.x - leftButtonBox.fixedWidth, marketBoxDefaultPos.y);
                    rightButtonBox.SetFixedPosition(avatarBoxDefaultPos.x + 0.028366f,
                        avatarBoxDefaultPos.y + rightButtonBox.fixedHeight * 2.5f);

                    leftButtonBox.scale = 1;
                    rightButtonBox.scale = .75f;
                    rightScaled = true;
                    leftScaled = false;
                }
            }

            if (avatarGUI != null)
            {
                if (avatarGUI.open || openAvatar)
                {
                    leftButtonBox.scale = .75f;
                    rightButtonBox.scale = 1;
                    leftButtonBox.SetFixedPosition(marketBoxDefaultPos.x - 0.028366f,
                        marketBoxDefaultPos.y + leftButtonBox.fixedHeight * .8f);
                    rightButtonBox.SetFixedPosition(avatarBoxDefaultPos.x + rightButtonBox.fixedWidth,
                        avatarBoxDefaultPos.y);
                    rightScaled = false;
                    leftScaled = true;
                }
            }

            if (!leftScaled)
            {
                leftButtonBox.SetParent(leftEdgeParent);
                leftButtonBox.SetFixedPosition(marketBoxDefaultPos.x - leftButtonBox.fixedWidth, marketBoxDefaultPos.y);
                leftButtonBox.scale = 1;
            }

            if (!rightScaled)
            {
                rightButtonBox.SetFixedPosition(avatarBoxDefaultPos.x + rightButtonBox.fixedWidth,
                    avatarBoxDefaultPos.y);
                rightButtonBox.scale = 1;
            }
        }
    }

    /// <summary>
    /// Stops the menu music and resets identity on CandyCave.instance before loading the scene at
    /// build index 2; all three calls run synchronously in this order.
    /// </summary>
    private void LoadGame()
    {
        MusicController.StopMusic();

        CandyCave.instance.ResetIdentity();

        Application.LoadLevel(2);
    }
}
