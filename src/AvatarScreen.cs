/*
 * Drives the avatar customisation screen. It mirrors the inventory's equipped armor and weapon
 * onto a 3D Avatar, builds the slot row, the rotation arrows and a skin-tone slider in a Start
 * that waits one frame, and then polls input each Update while open is true. Items dropped above
 * the inventory line go either to Equip or, for hair, to UseHairTonic. UseHairTonic builds a
 * temporary colour UI that AcceptHair or CancelHair removes through DestroyTonicUI.
 * EnterAvatarScreen and ExitAvatarScreen animate the panels and set plrInv.isInAvatarScreen. A
 * tutorial mode, started when the current tutorial is named "avatar", registers tracked objects
 * and broadcasts tutorial events as the player acts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvatarScreen : MonoBehaviour {		
	
	public Avatar player;	
	public InventoryUI plrInv;	
	public Shader uiShader;
	
	public MainScreenCamera SceneCam;
	/// <summary>
	/// Read by Start and StartAvatarTutorial: when true, Start leaves the screen open after setup
	/// and then resets this flag to false; when false, Start snaps the screen shut with
	/// ExitAvatarScreen(0).
	/// </summary>
	public static bool defaultOpen = false;
			
	public bool open = false;
	
	/// <summary>
	/// Rebuilt by CheckEquipped as one flag per armor type index, eight entries, true where the
	/// inventory reports an equipped item of that type.
	/// </summary>
	public bool[] isEquipped;
	public bool moveSlider = false;
	public float sliderWidth;
	private bool canMoveArrows = true;
	/// <summary>
	/// Records which of MoveArrows' two positions the arrows were last sent to, so repeated calls
	/// with the same direction do nothing; PlayerSwipe also uses it to choose the top limit of the
	/// swipe band.
	/// </summary>
	private bool arrowsUp = true;
	
	/// <summary>
	/// Touch position from the previous PlayerSwipe call; Vector2.zero means no touch, which skips
	/// rotation on the first frame of a drag.
	/// </summary>
	private Vector2 prevPos;
	/// <summary>
	/// Set by PlayerSwipe at the end of Update, so the tutorial counter earlier in Update reads the
	/// previous frame's value.
	/// </summary>
	private bool swiped = false;
	
	public GUIElement home;
	public GUIElement homeHolder;
	public GUIElement market;
	public GUIElement marketHolder;
	public GUIElement leftEdgeParent;
	public GUIElement leftEdgeInvParent;
	public GUIElement rightEdgeParent;
	public GUIElement mainParent;
	
	private GUIElement armorHolder;
	private GUIElement hat;
	private GUIElement hair;
	private GUIElement coat;
	private GUIElement shirt;	
	private GUIElement pants;
	private GUIElement boots;
	private GUIElement gloves;	
		
	private GameObject skinTone;
	private Texture2D skin;
	private GUIElement skinToneBox;
	private GUIElement skinToneSlider;
	
	private GUIElement tutBtn;
	
	private GUIElement leftArrow;
	private GUIElement rightArrow;
	private GUIElement arrowParent;
	
	private GUIElement lArrowHitBox;
	private GUIElement rArrowHitBox;
	
	private GUIElement hairOk;
	private GUIElement hairCancel;		
	private GUIElement hairBox;
	private GUIElement hairSlider;			
	private GUIElement hairCancelText;
	private GUIElement hairOkText;
	private GUIElement hairParent;
	
	private GameObject hairColor;
	private Texture2D hairTex;
	
	public bool moveHairSlider = false;
	
	/// <summary>
	/// True when the tonic's tint is not black; the colour slider is then hidden and the item keeps
	/// its own tint instead of a slider colour.
	/// </summary>
	private bool specialHair = false;
	
	
	/// <summary>
	/// True while the hair tonic UI exists; it gates hair-slider dragging, AcceptHair, CancelHair
	/// and DestroyTonicUI, and stops Update from re-showing the inventory.
	/// </summary>
	private bool tonicUI = false;
		
	private InventoryItem oldHair;
	// Whether the old hair's button was hidden before the tonic UI hid it; CancelHair puts it back.
	private bool oldHairHidden;
	private InventoryItem newHair;
	private GUIElement newHairBtn;
	
	/// <summary>
	/// Inventory open state captured when the tonic UI opens, so DestroyTonicUI can restore the
	/// same camera view and inventory state.
	/// </summary>
	private bool wasOpen = false;
	/// <summary>
	/// Tint of the new hair item before SetPlayerHairColor overwrote it; CancelHair writes it back.
	/// </summary>
	private Color oldColor;
	
	private List<GUIElement> armorBtns;
	
	/// <summary>
	/// Per-armor-type record of the item last attached to the avatar, indexed by (int)ArmorType
	/// with eight entries; the equipment listener compares against it to skip re-attaching
	/// unchanged items.
	/// </summary>
	private InventoryItem[] equipped;	
	
	public static AvatarScreen instance = null;
	
	private bool isTutorial = false;
	private bool tutorialSet = false;
	
	/// <summary>
	/// Counts consecutive swiping frames during the tutorial; it rises once per frame, not per
	/// second.
	/// </summary>
	private float sliderTime = 0;
	
	/// <summary>
	/// Fixed positions of armorHolder under rightEdgeParent; the closed position differs only in x,
	/// 0.545 further right.
	/// </summary>
	private Vector2 armorOpen;
	private Vector2 armorClosed;
		
	
	/// <summary>
	/// Publishes the instance in Awake so other components can reach it before this component's
	/// Start runs.
	/// </summary>
	void Awake() {
		instance = this;
	}
	
	/// <summary>
	/// Creates the element at the origin, assigns the parent, and only then applies x and y with
	/// SetFixedPosition; the sprite name serves as both the normal and the pressed image.
	/// </summary>
	private GUIElement CreateButtonWithParent(string image, float x, float y, float depth, float scale, GUIElement parent) {
		GUIElement b = GUI.Create(image, image, 0f, 0f, depth);
		b.scale = scale;
		b.SetParent(parent);
		b.SetFixedPosition(x,y);
		return b;
	}
	
	// Use this for initialization
	IEnumerator Start() {
		
		// Defers all of the setup below by one frame.
		yield return null;
		
		// callbacks for updating avatar handling equipping items
		CandyCave.onWeaponChange.AddListener(delegate(InventoryItem item) {
			if (item != null) {
				player.Attach(item);			
			} else {
				player.Clear(player.rightHand);
			}
		});
		CandyCave.onEquipmentChange.AddListener(delegate(List<InventoryItem> items) {
			foreach (InventoryItem item in items) {
				// && binds tighter than ||, so an item is attached when its slot holds a different
				// item, or when it is hair and the avatar shows hair, which re-applies hair even
				// when the item is unchanged.
				if (equipped[(int)item.description.armorType] != item || player.shouldShowHair && item.description.armorType == ArmorType.Hair) {
					equipped[(int)item.description.armorType] = item;
					player.Attach(item);
				}			
			}
			// Runs after the loop so that slots missing from the new list are detached and cleared
			// from equipped.
			CheckEquipped();
		});
		
		player.HideHealth();
		player.Play("bored");
		// Dresses the avatar from the inventory's current armor and weapon before any UI exists.
		player.AttachEquipment(plrInv.plrInvBtns.inventory.GetEquippedArmor());		
		player.Attach(plrInv.plrInvBtns.inventory.GetActiveWeapon());
		
		// positioning
		// -------------------
		mainParent = GUI.CreateContainer(0.5f, 0.5f, 500f);
		
		leftEdgeParent = GUI.CreateContainer(0f, 0.5f, 0f);// parent		
		leftEdgeParent.SetParent(mainParent);
		
		rightEdgeParent = GUI.CreateContainer(1f, 0.5f, 0f);// parent		
		rightEdgeParent.SetParent(mainParent);
		
		leftEdgeInvParent = GUI.CreateContainer(0f, 0.5f, 0f);// parent		
		// Parented to the inventory's own container rather than mainParent, so the home button
		// moves with the inventory.
		leftEdgeInvParent.SetParent(plrInv.invParent);
		
		homeHolder = GUI.Create("home-button-base.png", "home-button-base.png", 0f, 0f, 25f);		
		homeHolder.SetParent(leftEdgeInvParent);
		// Places the holder 0.98 of half its width in from the edge and two of its heights below
		// the container centre.
		homeHolder.SetFixedPosition(homeHolder.fixedWidth/2 * 0.98f, -homeHolder.fixedHeight*2);
		
		home = GUI.Create ("home-icon.png", "home-icon-depressed.png", 0, 0, -1);
		home.SetParent(homeHolder);
		home.SetFixedPosition(0.012f,0);
		home.isPlayingAudio = true;
		home.onTouchUpInside += delegate(GUIElement sender) {		
			ExitAvatarScreen(1f);
		};
		
		armorOpen = new Vector2(-0.045f, 0.25f);
		armorClosed = new Vector2(0.5f, 0.25f);
		
		armorHolder = GUI.Create("enter-box.png", "enter-box.png", 0f, 0f, 30f);				
		armorHolder.SetParent(rightEdgeParent);		
		// The holder is rotated a quarter turn and squashed to 0.83 in x; the slot offsets below
		// compensate for that scale.
		armorHolder.transform.Rotate(0, 0, -90); 
		armorHolder.transform.localScale = new Vector3(0.83f, 1f, 1f);				
		armorHolder.SetFixedPosition(armorOpen.x, armorOpen.y);
		
		
		float itemScale = 0.75f;
		hat = CreateButtonWithParent("small-item-box.png", 0f, 0f, -1f, itemScale, armorHolder);
		// Spacing between slot centres, in the holder's units: the box width divided by the
		// holder's 0.83 x-scale, times 1.1 for a gap, times the 0.75 item scale.
		float btnOffset = hat.fixedWidth/armorHolder.transform.localScale.x * 1.1f * hat.scale;
		// Slot order along the holder is icon at -2, then hat -1, coat 0, pants 1 and boots 2
		// offsets; pants is created after boots but still sits between coat and boots.
		CreateButtonWithParent("market-icon-armor.png", -2*btnOffset, -0.04f, -1f, 1f, armorHolder);
		hat.SetFixedPosition(-1*btnOffset, -0.04f);		
		
		coat = CreateButtonWithParent("small-item-box.png", 0*btnOffset, -0.04f, -1f, itemScale, armorHolder);		
		boots = CreateButtonWithParent("small-item-box.png", 2*btnOffset, -0.04f, -1f, itemScale, armorHolder);
		pants = CreateButtonWithParent("small-item-box.png",	1*btnOffset, -0.04f, -1f, itemScale, armorHolder);
		
		
		CreateButtonWithParent("armor-icon-head-greyscale.png", 0f, 0f, -1f, 1f, hat);
		CreateButtonWithParent("armor-icon-torso-greyscale.png", 0f, 0f, -1f, 1f, coat);
		CreateButtonWithParent("item-pants-icon-avatar.png", 0f, 0f, -1f, 0.5f, pants);
		CreateButtonWithParent("armor-icon-feet-greyscale.png", 0f, 0f, -1f, 1f, boots);

		// Only these four armor types get a slot parent here; equipped buttons are re-parented to
		// these entries.
		plrInv.equipParents[(int)ArmorType.Hat] = hat;
		plrInv.equipParents[(int)ArmorType.Coat] = coat;
		plrInv.equipParents[(int)ArmorType.Boots] = boots;
		plrInv.equipParents[(int)ArmorType.Pants] = pants;		
		
		// Eight entries, matching the eight armor type indices that CheckEquipped walks.
		equipped = new InventoryItem[8];		
		
		// Moves the button of each armor item that is already equipped and has a button into its
		// slot, at full scale and centred.
		foreach (InventoryItem item in plrInv.plrInvBtns.inventory.GetEquippedArmor()) {
			if (item != null && plrInv.btnDict.ContainsKey(item)) {
				GUIElement equippedBtn = plrInv.btnDict[item];
				equippedBtn.SetParent(plrInv.equipParents[(int)item.description.armorType]);
				equippedBtn.scale = 1.0f;
				equippedBtn.SetFixedPosition(0,0);
				// When the slot parent differs from inventoryBox, the button and its first child
				// are made visible.
				if (plrInv.equipParents[(int)item.description.armorType] != plrInv.inventoryBox) {
				    equippedBtn.hidden = false;
				    if (equippedBtn.transform.childCount > 0) {
				        equippedBtn.transform.GetChild(0).GetComponent<GUIElement>().hidden = false;
				    }
				    if (item.description.armorType != ArmorType.Hair) {
				        equippedBtn.passthrough = false;
				    } else { 
						equippedBtn.passthrough = true;
						equippedBtn.SetImages("item-potion-icon-avatar.png", "item-potion-icon-avatar.png");
						
				        Vector2 hairPos = Buttons.GetHairPos(item.description.imageName);
				        equippedBtn.transform.GetChild(0).GetComponent<GUIElement>().SetFixedPosition(hairPos.x, hairPos.y);
				    }
				}
				equipped[(int)item.description.armorType] = item;
			}
		}
		// arrows
		arrowParent = GUI.Create("square.png", "square.png", 0.5f, 0.5f, 30f);
		arrowParent.SetParent(mainParent);
		arrowParent.hidden = true;
				
		leftArrow = GUI.Create("avatar-arrow-left.png", "avatar-arrow-left.png", 0f, 0f , 0f);
		leftArrow.SetPosition(0.2f, 0.3f);
		leftArrow.scale = 0.5f;
		leftArrow.SetParent(arrowParent);
		leftArrow.passthrough = true;
		
		// Invisible child scaled 4 by 7 around the arrow; its renderer is disabled, so it draws
		// nothing.
		lArrowHitBox = GUI.Create("square.png", "square.png", 0f, 0f , 0f);
		lArrowHitBox.SetParent(leftArrow);
		lArrowHitBox.SetFixedPosition(0, 0);
		lArrowHitBox.transform.localScale = new Vector3(4f, 7f, 1f);		
		lArrowHitBox.renderer.enabled = false;
		
		rightArrow = GUI.Create("avatar-arrow-right.png", "avatar-arrow-right.png", 0f, 0f , 0f);
		rightArrow.SetPosition(0.8f, 0.3f);
		rightArrow.scale = 0.5f;
		rightArrow.SetParent(arrowParent);
		rightArrow.passthrough = true;	
		
		rArrowHitBox = GUI.Create("square.png", "square.png", 0f, 0f , 0f);
		rArrowHitBox.SetParent(rightArrow);
		rArrowHitBox.SetFixedPosition(0, 0);
		rArrowHitBox.transform.localScale = new Vector3(4f, 7f, 1f);
		rArrowHitBox.renderer.enabled = false;
		
		// color slider
		skinToneBox = GUI.Create("enter-box.png", "enter-box.png", 0.5f, 0.125f, 30f);				
		skinToneBox.transform.localScale = new Vector3(0.735f, 0.4f, 1f);				
		skinToneBox.SetParent(arrowParent);						
		// Touching either the box or the knob starts a skin-tone drag; Update moves the knob while
		// moveSlider is set.
		skinToneBox.onTouchDownInside += delegate(GUIElement sender) {			
			moveSlider = true;
		};
		
		// A cube primitive shows the colour gradient as a strip 0.86 wide inside the box, on the
		// UI layer; its collider is destroyed further down.
		skinTone = GameObject.CreatePrimitive(PrimitiveType.Cube);
		skinTone.transform.parent = skinToneBox.transform;
		skinTone.transform.localScale = new Vector3(0.86f, 0.19f, 1f);
		skinTone.transform.localPosition = new Vector3(0, -0.01f, -0.02f);
		skinTone.layer = LayerMask.NameToLayer("UILayer");
		
		// Both gradients are 256 by 1: pixel i samples the colour at i/256, so pixel 128 samples
		// 0.5 and the last pixel samples 255/256.
		hairTex = new Texture2D(256, 1);
		skin = new Texture2D(256, 1);		
		for (int i = 0; i < skin.width; i++) {			
			skin.SetPixel(i,0, CandyCave.GetSkintone((float)i/skin.width));
			hairTex.SetPixel(i, 0, CandyCave.GetNaturalHairColor((float)i/hairTex.width));
		}					
		skin.Apply();
		hairTex.Apply();
		
		skinTone.renderer.material.mainTexture = skin;
		
		GameObject.Destroy(skinTone.collider); 
		skinTone.renderer.material.shader = uiShader;
		
		skinToneSlider = GUI.Create("countdown-circle.png", "countdown-circle.png", 0f, 0f, -3f);
		skinToneSlider.scale = 0.5f;
		skinToneSlider.SetParent(skinToneBox);		
		// Maps the saved tone t to knob x = 0.86 × (t − 0.5): t = 0 gives −0.43 and t = 1 gives
		// 0.43, the same limits Update enforces while dragging.
		skinToneSlider.SetFixedPosition(0.86f * (CandyCave.GetCurrentSkintone()-0.5f), 0f);
		skinToneSlider.isPlayingAudio = true;
		skinToneSlider.onTouchDownInside += delegate(GUIElement sender) {			
			moveSlider = true;
		};
		// Colours the knob and the avatar from the knob position just set.
		SetPlayerSkintone();
		
		open = true;
		tonicUI = false;
		tutorialSet = false;
			
	    // StartAvatarTutorial runs only if the first two checks pass; when it succeeds the camera
	    // goes straight to the avatar view and the screen is kept open.
	    if (Tutorial.GetCurrentTutorial() != null && Tutorial.GetCurrentTutorial().name.Equals("avatar") && StartAvatarTutorial()) {            
            SceneCam.GoToAvatar(true, 0);        	
			defaultOpen = true;		
 	    } 
		        
        // Unless kept open, the screen closes instantly; speed 0 takes ExitAvatarScreen's snap
        // path.
        if (!defaultOpen) {      
        	ExitAvatarScreen(0);				 			
        	plrInv.isInAvatarScreen = false;                    		
        } else {
			defaultOpen = false;
			plrInv.isInAvatarScreen = true;
		}
		CheckEquipped();
	}
	
	// Update is called once per frame
	void Update ()
	{	
		if (open) {								
			if (plrInv != null) {	 
				// Retries starting the tutorial every frame until it starts or its setup has been
				// done.
				if (!isTutorial && !tutorialSet) {
					StartAvatarTutorial();
				}
				//if tutorial mode do shortcuts				
				if (isTutorial) {
					// One-time tutorial layout, deferred until the inventory reports it can move:
					// camera to the avatar, arrows down, inventory shown and opened.
					if (!tutorialSet && plrInv.canMove) {
						SceneCam.GoToAvatar(true, 0.3f);
						MoveArrows(false, 0.6f);
						if (plrInv.hidden) {						
						    plrInv.ShowAndOpenInventory(0.6f);						
						} else {
						    plrInv.OpenInventory(0.6f);						
						}
						tutorialSet = true;
					}
					
					
					// Only when arrowParent holds more than its own three children, the two arrows
					// and the skin-tone box. The swipe tutorial event fires once more than 10
					// consecutive swiping frames are counted; any frame without a swipe resets the
					// count.
					if (arrowParent.transform.childCount > 3) {
						if (swiped) {
							sliderTime++;
							if (sliderTime > 10) {
								arrowParent.onTutorialTouchUpInside.Broadcast(0);
							}
						} else {
							sliderTime = 0;
						}
					}
					
					// Runs before the release handling below clears moveSlider and moveHairSlider,
					// so the drag flags are still set when a release is checked here.
					if (Input.GetMouseButtonUp(0)) {					
						if (moveSlider) {
							skinToneSlider.onTutorialTouchUpInside.Broadcast(0);
						}	else if (moveHairSlider && tonicUI) {
							hairSlider.onTutorialTouchUpInside.Broadcast(0);						
						}	
					}
					
					// During the tutorial, home takes touches while it has children and passes
					// them through while it has none.
					if (home.passthrough && home.transform.childCount > 0) {
						home.passthrough = false;
					} else if (home.transform.childCount == 0) {
						home.passthrough = true;
					}
					
					// Broadcast before the block below consumes and clears the dropped item.
					if (plrInv.aboveLineItem != null) {
						plrInv.aboveLineBtn.onTutorialTouchUpInside.Broadcast(0);
					}
																					
					if (Tutorial.GetCurrentTutorial() != null) {
						if (!Tutorial.GetCurrentTutorial().name.Equals("avatar"))
							isTutorial = false;
					} else {
						isTutorial = false;
						home.passthrough = false;
					}
				} 						
				// An item dropped above the inventory line is handled once: hair goes to
				// UseHairTonic, anything else to Equip. Both fields are then cleared so the next
				// frame does not repeat it.
				if (plrInv.aboveLineItem != null) {
	                if (plrInv.aboveLineItem.description.armorType != ArmorType.Hair) {
	                    // equip          
	                    Equip(plrInv.aboveLineItem, plrInv.btnDict[plrInv.aboveLineItem]);
	                } else {
	                    UseHairTonic(plrInv.aboveLineItem, plrInv.aboveLineBtn);
	                }
	                plrInv.aboveLineBtn = null;
	                plrInv.aboveLineItem = null;					
	            }
				
				// Keeps the arrows in step with the inventory: up while it is open, down while
				// closed; MoveArrows ignores a request for the position the arrows already have.
				if (plrInv.open) {
					MoveArrows(true, 1f);
				} else {
					MoveArrows(false, 1f);
				}
				
									
			} 
			
			// skin tone stuff
			if (Input.GetMouseButtonUp(0)) {
				// Any release ends both drags and stores the avatar's current skin tone as the
				// saved tone.
				moveSlider = false;
				moveHairSlider = false;
				CandyCave.SetCurrentSkintone(player.skintone);
			}
			
			if (moveSlider) {			
				// Converts the pointer to the box's unscaled x by dividing by its 0.735 x-scale;
				// world x 0.2 gives about 0.272. Outside ±0.43 the knob is left where it was, not
				// pinned to the edge.
				Vector3 pos = plrInv.guiCam.camera.ScreenToWorldPoint(Input.mousePosition);
				pos = new Vector3(pos.x/0.735f, pos.y, pos.z);
				if (pos.x <= 0.43f && pos.x >= -0.43f) {
					skinToneSlider.fixedPosition = new Vector2(pos.x, skinToneSlider.fixedPosition.y);
				}				
				SetPlayerSkintone();					
			}
			
			// hair tonic status
			if (tonicUI) {
				if (moveHairSlider) {
					Vector3 pos = plrInv.guiCam.camera.ScreenToWorldPoint(Input.mousePosition);
					pos = new Vector3(pos.x/0.735f, pos.y, pos.z);
					if (pos.x <= 0.43f && pos.x >= -0.43f) {
						hairSlider.fixedPosition = new Vector2(pos.x, hairSlider.fixedPosition.y);
					}				
					SetPlayerHairColor();						
				}
			}
			
			// Outside the tonic UI, a hidden inventory is shown again each frame.
			if (!tonicUI && plrInv.hidden) {
				plrInv.ShowInventory(1f);
			} 
			
			PlayerSwipe();
		} 
		
		
	}
		
	
	/// <summary>
	/// Turns the avatar by horizontal drags. It reads the first touch, or the mouse when
	/// plrInv.mouseSwipe is set, and compares it with the previous frame's position.
	/// </summary>
	private void PlayerSwipe() {
		swiped = false;
		// While the inventory has a selection or a slider is dragged, nothing runs, and prevPos
		// keeps its last value.
		if (!plrInv.selected && !moveSlider && !moveHairSlider) {
			Vector2 touchPos = Vector2.zero;
			
			if (!plrInv.mouseSwipe) {
				if (Input.touches.Length > 0) {
					Touch t = Input.GetTouch(0);
					touchPos = new Vector2(t.position.x, t.position.y);
				} 
			}  else if (Input.GetMouseButton(0)) {				
				touchPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			}
			
			// Rotates only when both this and the previous frame had a touch and the touch is
			// above the inventory line, given as a fraction of screen height.
			if (touchPos != Vector2.zero && prevPos != Vector2.zero && touchPos.y/Screen.height > plrInv.invYline) {		
				// The top of the swipe band is 0.8 of screen height while the arrows are up and
				// 0.6 while they are down.
				if (arrowsUp && touchPos.y/Screen.height < 0.8f || !arrowsUp && touchPos.y/Screen.height < 0.6f) {
					// Half the pixel movement, negated and truncated to whole degrees: moving 30
					// px right turns −15, and 3 px turns −1.
					RotatePlayer(-(int)((touchPos.x - prevPos.x)/2));
					swiped = true;
				}
			}
			prevPos = touchPos;		
		}
	}
	
	
	/// <summary>
	/// Starts tutorial mode and returns true only when the current tutorial is "avatar", the screen
	/// is open and tutorial mode is not already on; otherwise it returns false with no effect.
	/// </summary>
	private bool StartAvatarTutorial() {
		if (Tutorial.GetCurrentTutorial() != null && Tutorial.GetCurrentTutorial().name.Equals("avatar") && open && !isTutorial) {												
            
			// find our tracked items
            bool clothesFound = false;
            bool hairFound = false;

            // Sorted keys make the scan pick the lowest-indexed matching items in a fixed order.
            List<int> keys = new List<int>(plrInv.plrInvBtns.inventory.lookup.Keys);
            keys.Sort();

            foreach (int index in keys) {
                InventoryItem item = plrInv.plrInvBtns.inventory.lookup[index];
                // Armor type values below 4 count as clothes; the first such item is tracked for
                // both the drag and unequip steps.
                if ((int)item.description.armorType < 4 && !clothesFound) {
                    Tutorial.TrackObject("T_DRAG_CLOTHES", plrInv.btnDict[item].transform.gameObject);
                    Tutorial.TrackObject("T_SELECT_UNEQUIP", plrInv.btnDict[item].transform.gameObject);
                    clothesFound = true;
                } else if (item.description.armorType == ArmorType.Hair && !hairFound) {
                    Tutorial.TrackObject("T_CHANGE_HAIR", plrInv.btnDict[item].transform.gameObject);
                    hairFound = true;
                }

                if (hairFound && clothesFound) {
                    break;
                }
            }
						
			
            // If either item is absent, the missing item is picked up and the scan is repeated.
            // The hair item is given a black tint, which UseHairTonic treats as natural hair with
            // a colour slider.
            if (!hairFound || !clothesFound) {
                CandyCave.Log("Incorrect items for tutorial!");
				if (!hairFound) {
					CandyCave.PickupItem(new InventoryItem("AW3") { tint = Color.black });					
				} 
				if (!clothesFound) {
					CandyCave.PickupItem(new InventoryItem("AS1"));
				}
				
				keys = new List<int>(plrInv.plrInvBtns.inventory.lookup.Keys);
            	keys.Sort();
				foreach (int index in keys) {
	                InventoryItem item = plrInv.plrInvBtns.inventory.lookup[index];
	                if ((int)item.description.armorType < 4 && !clothesFound) {
	                    Tutorial.TrackObject("T_DRAG_CLOTHES", plrInv.btnDict[item].transform.gameObject);
	                    Tutorial.TrackObject("T_SELECT_UNEQUIP", plrInv.btnDict[item].transform.gameObject);
	                    clothesFound = true;
	                } else if (item.description.armorType == ArmorType.Hair && !hairFound) {
	                    Tutorial.TrackObject("T_CHANGE_HAIR", plrInv.btnDict[item].transform.gameObject);
	                    hairFound = true;
	                }
	
	                if (hairFound && clothesFound) {
	                    break;
	                }
	            }
				
            }						
			
			home.passthrough = false;
			Tutorial.ShowNextTask();
						
			// With defaultOpen, the camera jumps almost instantly and the inventory is shown and
			// opened.
			if (defaultOpen) {
				SceneCam.GoToAvatar(!plrInv.open, 0.00001f);
				plrInv.ShowAndOpenInventory(0.1f);		
				
			}						
			isTutorial = true;				
									
			
			// Registers the remaining tutorial targets: inventory button, arrow container,
			// skin-tone knob and home button.
			Tutorial.TrackObject("T_CLOSE_INV", plrInv.invButton.gameObject);
			
            Tutorial.TrackObject("T_SWIPE_ROTATE", arrowParent.gameObject);

						
            Tutorial.TrackObject("T_DRAG_SKINTONE", skinToneSlider.gameObject);			
			
            Tutorial.TrackObject("T_GO_TO_MAIN_SCREEN", home.gameObject);

			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Handles a dropped item: equipment goes into its slot, a weapon into grid cell (0,0). Any
	/// item returned by the inventory call is animated back to its own grid cell.
	/// </summary>
	private void Equip(InventoryItem item, GUIElement btn) {
		float speed = 0.4f;
        // The double negative means only Equipment, Melee and Wand items are handled; any other
        // type is ignored.
        if (!(item.type != ItemType.Equipment && item.type != ItemType.Melee && item.type != ItemType.Wand)) {
            // Captured before EquipItem changes the equipped list, so the tutorial check below can
            // tell a newly equipped item from one already worn.
            bool old = plrInv.plrInvBtns.inventory.GetEquippedArmor().Contains(item);


            btn.passthrough = false;

            InventoryItem newItem;
            if (item.type == ItemType.Equipment) {
                //change to plr inv
                btn.SetParent(plrInv.equipParents[(int)item.description.armorType]);



                //tween back
                btn.TransitionTo(speed, Vector2.zero, -99999f, Easing.Quintic.easeIn, delegate(GUIElement self) {
                    self.scale = 1f;
                });


                // The item EquipItem returns is the one the block below moves back into the grid.
                newItem = plrInv.plrInvBtns.inventory.EquipItem(item);
            } else {
                btn.SetParent(plrInv.inventoryBox);

                // Weapons animate to grid cell (0,0) and are moved there in the inventory as well.
                btn.TransitionTo(speed, Buttons.GetPositionFromIndex(0, 0), -99999f, Easing.Quintic.easeInOut, delegate(GUIElement self) {
                    self.scale = 1f;
                });

                newItem = plrInv.plrInvBtns.inventory.MoveItem(item, 0, 0);
            }

            if (newItem != null && plrInv.btnDict.ContainsKey(newItem)) {
                GUIElement newBtn = plrInv.btnDict[newItem];

                // Items in rows below the first go under inventoryMover, row 0 under inventoryBox.
                if (newItem.y > 0) {
                    newBtn.SetParent(plrInv.inventoryMover);
                } else {
                    newBtn.SetParent(plrInv.inventoryBox);
                }
                // Drawn at depth −150 while it flies, so it renders above the grid, then set to −3
                // when the tween ends.
                newBtn.SetDepth(-150f);

                Vector2 pos = Buttons.GetPositionFromIndex(newItem.x, newItem.y);
                newBtn.TransitionTo(speed, pos, -99999f, Easing.Quintic.easeInOut, delegate(GUIElement self) {
                    self.SetDepth(-3f);
                });


                newBtn.ScaleTo(speed, 1f, Easing.Quintic.easeInOut, null);

                newBtn.passthrough = false;
            }

            player.Attach(item);
            // The tutorial event fires only for an item that was not already equipped, and only
            // when the button has at least one child for premium items or at least two otherwise.
            if (isTutorial && !old) {
                if ((item.description.isPremium && btn.transform.childCount > 0)
                    || (!item.description.isPremium && btn.transform.childCount > 1)) {
                    btn.onTutorialTouchUpInside.Broadcast(0);

                }
            }
        }
	}
	
	private void Unequip(GUIElement sender) {
		CandyCave.Log("Unequip " + sender);
	}
	
	/// <summary>
	/// Syncs the avatar with the inventory: slots with no equipped item are detached and cleared
	/// from equipped, hair is re-attached, and the right hand is cleared when no weapon is active.
	/// </summary>
	private void CheckEquipped() {
		isEquipped = new bool[8];
		foreach (InventoryItem item in plrInv.plrInvBtns.inventory.GetEquippedArmor()) {
			isEquipped[(int)item.description.armorType] = true;
		}
		for (int i = 0; i < 8; i++) {
			if (!isEquipped[i]) {
				player.Detach((ArmorType)i);
				equipped[i] = null;
			}
		}
		
		// Hair is attached again after the detach loop.
		foreach (InventoryItem item in plrInv.plrInvBtns.inventory.GetEquippedArmor()) {
			if (item.description.armorType == ArmorType.Hair) {
				player.Attach(item);
			}
		}
		
			
		if (plrInv.plrInvBtns.inventory.GetActiveWeapon() == null) {
			player.Clear(player.rightHand);
		} 
		
	}
	/// <summary>
	/// Down moves both arrows to y 0.6 and rightEdgeParent to 0.5; up moves the arrows to 0.3 and
	/// rightEdgeParent to 0.395. Only the arrow x is kept.
	/// </summary>
	private void MoveArrows(bool up, float speed = 1f) {
		if (canMoveArrows) {
			canMoveArrows = false;
			if (!up && arrowsUp) {
				leftArrow.TransitionTo(speed, new Vector2(leftArrow.position.x, 0.6f), -99999f, Easing.Quintic.easeInOut);
				rightArrow.TransitionTo(speed, new Vector2(rightArrow.position.x, 0.6f), -99999f, Easing.Quintic.easeInOut, delegate(GUIElement self) {
					canMoveArrows = true;
				});
				rightEdgeParent.TransitionTo(speed, new Vector2(rightEdgeParent.position.x, 0.5f), -99999f, Easing.Quintic.easeInOut);
				arrowsUp = false;
			} else if (up && !arrowsUp) {
				leftArrow.TransitionTo(speed, new Vector2(leftArrow.position.x, 0.3f), -99999f, Easing.Quintic.easeInOut);
				rightArrow.TransitionTo(speed, new Vector2(rightArrow.position.x, 0.3f), -99999f, Easing.Quintic.easeInOut, delegate(GUIElement self) {
					canMoveArrows = true;
				});
				rightEdgeParent.TransitionTo(speed, new Vector2(rightEdgeParent.position.x, 0.395f), -99999f, Easing.Quintic.easeInOut);
				arrowsUp = true;
			}
			canMoveArrows = true;
		}
		
	}
		
	/// <summary>
	/// Does nothing if the screen is already open or the inventory is in the market or a game. In
	/// tutorial mode the inventory opens and the arrows go up; otherwise the inventory closes and
	/// the arrows go down.
	/// </summary>
	public void EnterAvatarScreen(float speed = 1f) {
		if (!open && !plrInv.isInMarket && !plrInv.isInGame) {
			plrInv.isInAvatarScreen = true;
			open = true;
			plrInv.invButton.hidden = false;
			home.hidden = false;
			homeHolder.hidden = false;
			
			
			
			if (isTutorial) {				
				SceneCam.GoToAvatar(true, speed, Easing.Linear.easeInOut);
				MoveArrows(true, speed);
				if (plrInv.hidden) {
					plrInv.ShowAndOpenInventory(speed);
				} else {
					plrInv.OpenInventory(speed);
				}
			} else {
				SceneCam.GoToAvatar(false, speed, Easing.Linear.easeInOut);
				MoveArrows(false, speed);
				if (plrInv.hidden) {
					plrInv.ShowInventory(speed);
				}				
				plrInv.CloseInventory(speed);
			}
			
			// Speeds of 0.0001 or less place the holder and arrows at once instead of tweening
			// them.
			if (speed > 0.0001) {								
				armorHolder.TransitionTo(speed, armorOpen, -99999f, Easing.Quintic.easeInOut);
				arrowParent.TransitionTo(speed, new Vector2(0.5f, 0.5f), -99999f, Easing.Quintic.easeInOut);				
			} else {
				armorHolder.SetFixedPosition(armorOpen.x, armorOpen.y);
				arrowParent.SetPosition(0.5f, 0.5f);				
			}
		}
	}
	
	/// <summary>
	/// Does nothing unless the screen is open. The animated path hides home and its holder only
	/// when the armor holder tween ends; the snap path hides them at once and puts the arrows at y
	/// 0.3.
	/// </summary>
	public void ExitAvatarScreen(float speed = 0.7f) {
		if (open) {									
			plrInv.isInAvatarScreen = false;
			open = false;		
						
			
			
			if (speed > 0.0001) {												
				if (plrInv.open) {
					plrInv.CloseAndHideInventory(speed);
				} else {
					plrInv.HideInventory(speed);
				}
				armorHolder.TransitionTo(speed, armorClosed, -99999f, Easing.Quintic.easeInOut, delegate(GUIElement self) {
					home.hidden = true;
					homeHolder.hidden = true;
				});
					
				
				arrowParent.TransitionTo(speed, new Vector2(0.5f, 0f), -99999f, Easing.Quintic.easeInOut);
				MoveArrows(true, speed);
				
			} else {
				// In the snap path the inventory is left untouched while it is in the market.
				if (!plrInv.isInMarket)  {
					plrInv.CloseInventory(speed);
					plrInv.HideInventory(speed);
				}
				armorHolder.SetFixedPosition(armorClosed.x, armorClosed.y);
				arrowParent.SetPosition(0.5f, 0f);				
				home.hidden = true;
				homeHolder.hidden = true;
				leftArrow.SetPosition(leftArrow.position.x, 0.3f);
				rightArrow.SetPosition(rightArrow.position.x, 0.3f);
			}
			
		}
	}
	
	
	
	
	/// <summary>
	/// Inverse of the mapping in Start: tone = x / 0.86 + 0.5, so knob x 0.215 gives 0.75 and −0.43
	/// gives 0.
	/// </summary>
	private void SetPlayerSkintone() {	
		float skinTone = skinToneSlider.fixedPosition.x/0.86f + 0.5f;
		skinToneSlider.SetColor(CandyCave.GetSkintone(skinTone), 255);
		player.UpdateSkintone(skinTone);
	}
	
	/// <summary>
	/// Natural hair takes its tint from the knob with the same mapping as skin tone; special hair
	/// keeps the item's tint. Either way the avatar is recoloured.
	/// </summary>
	private void SetPlayerHairColor() {
		if (!specialHair) {
			float hairColor = hairSlider.fixedPosition.x/0.86f + 0.5f;
			hairSlider.SetColor(CandyCave.GetNaturalHairColor(hairColor), 255);
			newHair.tint = CandyCave.GetNaturalHairColor(hairColor);
		} 
		player.UpdateHairColor(newHair.tint);
		
	}
	
	/// <summary>
	/// Opens a hair preview for a dropped tonic. It builds a colour UI under hairParent, previews
	/// the new hair on the avatar, hides the old and new hair buttons, and slides the other panels
	/// away. A second call while the UI is open does nothing.
	/// </summary>
	private void UseHairTonic(InventoryItem item, GUIElement btn) {
		if (!tonicUI) {
			if (isTutorial) {
				btn.onTutorialTouchUpInside.Broadcast(0);
			}
			wasOpen = plrInv.open;
			tonicUI = true;											
													
			// Every tonic element is parented under this hidden container, so destroying it
			// removes the whole UI.
			hairParent = GUI.Create("square.png", "square.png", 0.5f, 0.5f, 0f);
			hairParent.hidden = true;
			
			// create elements
        	hairBox = GUI.Create("enter-box.png", "enter-box.png", 0.5f, 0.125f, 30f);
            hairBox.transform.localScale = new Vector3(0.735f, 0.4f, 1f);
            hairBox.SetParent(hairParent);
			hairBox.SetFixedPosition(0, -0.48f);
            hairBox.onTouchDownInside += delegate(GUIElement sender) {            	
                moveHairSlider = true;
            };
						
            hairColor = GameObject.CreatePrimitive(PrimitiveType.Cube);
            hairColor.transform.parent = hairBox.transform;
            hairColor.transform.localScale = new Vector3(0.86f, 0.19f, 1f);
            hairColor.transform.localPosition = new Vector3(0, -0.01f, -0.02f);
            hairColor.layer = LayerMask.NameToLayer("UILayer");

            hairColor.renderer.material.mainTexture = hairTex;
            hairColor.renderer.material.shader = uiShader;

            GameObject.Destroy(hairColor.collider);

            hairSlider = GUI.Create("countdown-circle.png", "countdown-circle.png", 0f, 0f, -3f);
            hairSlider.scale = 0.5f;
            hairSlider.SetParent(hairBox);
            // The knob always starts centred, so natural hair is first tinted with the colour at
            // 0.5.
            hairSlider.SetFixedPosition(0f, 0f);
            hairSlider.isPlayingAudio = true;
            hairSlider.onTouchDownInside += delegate(GUIElement sender) {                
                moveHairSlider = true;            
            };
									
			
			// okay button
			hairOk = GUI.Create("sell-button.png", "sell-button.png", 0.35f, 0.875f, 40f);
			hairOk.onTouchUpInside += delegate(GUIElement sender) {
				AcceptHair();				
			};
			hairOk.SetParent(hairParent);
			hairOk.isPlayingAudio = true;
			
			hairOkText = GUI.CreateText("CONFIRM", 0f, 0f, -1f);
			hairOkText.SetParent(hairOk);
			hairOkText.SetFixedPosition(0f, 0f);
			hairOkText.FitTextInside(hairOk, 0, 0.5f, true);
			
			
			// cancel button
			hairCancel = GUI.Create("sell-button-red.png", "sell-button-red.png", 0.65f, 0.875f, 40f);
			hairCancel.onTouchUpInside += delegate(GUIElement sender) {
				CancelHair();				
			};
			hairCancel.isPlayingAudio = true;
			hairCancel.SetParent(hairParent);
			
			hairCancelText = GUI.CreateText("DENY", 0f, 0f, -1f);
			hairCancelText.SetParent(hairCancel);
			hairCancelText.SetFixedPosition(0f, 0f);
			hairCancelText.FitTextInside(hairCancel, 0, 0.5f, true);						
												
			specialHair = false;
			if (item.tint != Color.black) {				
				hairSlider.hidden = true;
				hairBox.hidden = true;
				hairColor.renderer.enabled = false;
				specialHair = true;
			}
						
			// find our old hair
			oldHair = null;
			foreach (InventoryItem i in plrInv.plrInvBtns.inventory.GetEquippedArmor()) {
				if (i.description.armorType == ArmorType.Hair) {
					oldHair = i;
					break;
				}
			}
			   
			newHair = item;
			newHairBtn = btn;
			
			// Saved before SetPlayerHairColor, which for natural hair overwrites the tint at once.
			oldColor = newHair.tint;
			SetPlayerHairColor();			
			
			player.Attach(newHair);
			if (oldHair != null) {
				// Only done when there is old hair; its earlier hidden state is stored so
				// CancelHair can restore it.
				oldHairHidden = plrInv.btnDict[oldHair].hidden;
				plrInv.btnDict[oldHair].hidden = true;
				plrInv.btnDict[oldHair].transform.GetChild(0).GetComponent<GUIElement>().hidden = true;
			}
			
			newHairBtn.hidden = true;
			newHairBtn.transform.GetChild(0).GetComponent<GUIElement>().hidden = true;
			
			float speed = 0.5f;
			armorHolder.TransitionTo(speed, armorClosed, -99999f, Easing.Quintic.easeInOut, delegate(GUIElement self) {
				
            });			 
			
									
			skinTone.renderer.enabled = false;
			skinToneBox.hidden = true;
			skinToneSlider.hidden = true;
			skinToneSlider.passthrough = true;
			
			plrInv.invButton.hidden = true;			
			
			home.hidden = true;
			
			EnterMenu.instance.marketBtn.hidden = true;
			
			if (plrInv.open) {                				
				plrInv.CloseAndHideInventory(speed);
			} else {
				plrInv.HideInventory(speed);			
			}
			
			SceneCam.GoToHairUI(speed);
									
			
			// hair tutorial
			if (Tutorial.GetCurrentTutorial() != null && Tutorial.GetCurrentTutorial().name.Equals("avatar")) {
				Tutorial.TrackObject("T_DRAG_HAIR", hairSlider.gameObject);
				
				GUIElement tempEle = GUI.CreateContainer(0, 0, 0);
				tempEle.SetParent(hairParent);
				tempEle.hidden = true;
				
				Tutorial.TrackObject("T_CLOSE_HAIR", tempEle.gameObject);
				
				hairCancel.passthrough = true;
				hairOk.passthrough = true;
				hairSlider.onTutorialTouchUpInside.AddListener(delegate(int obj) {
					hairCancel.passthrough = false;
					hairOk.passthrough = false;
				});
							
			}																					
		}		
	}
	
	/// <summary>
	/// Restores the camera and inventory as they were when the tonic UI opened and brings back the
	/// panels, buttons and skin-tone controls it hid.
	/// </summary>
	private void DestroyTonicUI() {
		if (tonicUI) {
		    float speed = 0.5f;
		    if (wasOpen) {
		        SceneCam.GoToAvatar(true, speed);
		        plrInv.ShowAndOpenInventory(speed);
		    } else {
		        SceneCam.GoToAvatar(false, speed);
		        plrInv.ShowInventory(speed);
		    }
			
		    // Destroying the container also removes the box, gradient cube, knob, buttons, texts
		    // and any tutorial container under it.
		    GameObject.Destroy(hairParent.gameObject);
			
			
			armorHolder.TransitionTo(speed, armorOpen, -99999f, Easing.Quintic.easeInOut, delegate(GUIElement self) {

			});
						
			skinTone.renderer.enabled = true;
			skinToneBox.hidden = false;
			skinToneSlider.hidden = false;
			skinToneSlider.passthrough = false;
			
			plrInv.invButton.hidden = false;
			
			home.hidden = false;
						
			EnterMenu.instance.marketBtn.hidden = false;
			
			tonicUI = false;
			if (Tutorial.GetCurrentTutorial() != null && Tutorial.GetCurrentTutorial().name == "avatar") {
				
			}
		}		
	}
	
	/// <summary>
	/// Keeps the previewed hair: the old hair item is removed from the inventory when it differs,
	/// and the new one is equipped unless it is the same item.
	/// </summary>
	private void AcceptHair() {
		if (tonicUI) {
            if (oldHair != null && oldHair != newHair) {
				plrInv.RemoveItem(oldHair);
            }
						
			if (newHair != oldHair) {
				player.Attach(newHair);
				plrInv.Equip(newHair);
			}
			
			newHairBtn.hidden = true;
			newHairBtn.transform.GetChild(0).GetComponent<GUIElement>().hidden = true;
			
			DestroyTonicUI();
		}
	}
	
	/// <summary>
	/// Reverts the preview: the old hair is re-attached and its button visibility restored, or hair
	/// is detached when there was none. The new hair button becomes visible and touchable again,
	/// and its tint is reset.
	/// </summary>
	private void CancelHair() {
		if (tonicUI) {
			if (oldHair != null) {
				player.Attach(oldHair);
				plrInv.btnDict[oldHair].hidden = oldHairHidden;
				plrInv.btnDict[oldHair].transform.GetChild(0).GetComponent<GUIElement>().hidden = oldHairHidden;
			} else {
				player.Detach(ArmorType.Hair);
			}
			plrInv.btnDict[newHair].passthrough = false;
			plrInv.btnDict[newHair].hidden = false;
			plrInv.btnDict[newHair].transform.GetChild(0).GetComponent<GUIElement>().hidden = false;
			newHair.tint = oldColor;
			
			DestroyTonicUI();
		}
	}		
			

		
	/// <summary>
	/// Yaws the avatar about its up axis by the given whole number of degrees.
	/// </summary>
	private void RotatePlayer(int direction) {
		player.transform.Rotate(0, direction, 0);
	}
	
	/// <summary>
	/// Prevents a second wave from starting while one is running.
	/// </summary>
	private bool waving = false;
	public void Wave() {
		if (!waving) {
			StartCoroutine(_Wave());
		}
	}
	
	/// <summary>
	/// Plays "wave", waits by adding up frame times until the length of body.animation.clip has
	/// passed, then returns to "bored" and allows another wave.
	/// </summary>
	public IEnumerator _Wave() {
		waving = true;
		player.Play("wave");
		float duration = player.body.animation.clip.length;
		float timer = 0;
		while (timer < duration) {
			timer+=Time.deltaTime;
			yield return null;
		}
		player.Play("bored");
		waving = false;
	}
}
