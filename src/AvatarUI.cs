/*
 * Runs the avatar customisation screen: a side panel of equipment slots, rotation arrows, a skin
 * tone slider, drag-to-rotate, the avatar tutorial, and a hair tonic panel that is built on
 * demand. Start waits one frame, subscribes to equipment, weapon and inventory events, builds the
 * GUI, and then either opens the screen for the tutorial or snaps it shut. After that, Update runs
 * only while open is true; it drives slider dragging, swipe rotation and tutorial progress.
 * UseHairTonic sets tonicUI, which swaps the normal controls for the hair panel, and AcceptHair or
 * CancelHair clears it through DestroyTonicUI. The equipped array, indexed by ArmorType, mirrors
 * what is attached to the player model.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvatarUI : MonoBehaviour {
	public Avatar player;
	public InventoryUI plrInv;
	public Shader uiShader;
	public MainScreenCamera SceneCam;

	public static bool defaultOpen = false;

	/// <summary>
	/// Set in Awake, so the last AvatarUI to wake is the one other code reaches through this field.
	/// </summary>
	public static AvatarUI instance = null;

	public bool open;

	/// <summary>
	/// One flag per ArmorType value, rebuilt from scratch by CheckEquipped on every call.
	/// </summary>
	public bool[] isEquipped;

	// slider for skintone
	public bool moveSlider = false;
	public float sliderWidth;

	// swipe logic
	private Vector2 prevPos;
	private bool swiped = false;

	// buttons
	public GUIElement home;
	public GUIElement homeHolder;
	public GUIElement market;
	public GUIElement marketHolder;
	public GUIElement leftEdgeParent;
	public GUIElement leftEdgeInvParent;
	public GUIElement rightEdgeParent;
	public GUIElement mainParent;

	GUIElement armorHolder;
	GUIElement hat, hair, coat, shirt, pants, boots, gloves;

	// skintone
	GameObject skinTone;
	/// <summary>
	/// A 256x1 gradient of skin tones, shown on the skinTone plane behind the skin tone slider.
	/// </summary>
	Texture2D skin;
	GUIElement skinToneBox;
	GUIElement skinToneSlider;

	// tutorial
	GUIElement tutHair;
	GUIElement tutArmor;

	GUIElement leftArrow;
	GUIElement rightArrow;
	GUIElement arrowParent;

	GUIElement lArrowHitBox;
	GUIElement rArrowHitBox;

	bool canMoveArrows = true;
	bool arrowsUp = true;

	// hair tonic
	GUIElement hairOk;
	GUIElement hairCancel;
	GUIElement hairBox;
	GUIElement hairSlider;
	GUIElement hairCancelText;
	GUIElement hairOkText;
	GUIElement hairParent;

	GameObject hairColor;
	/// <summary>
	/// A 256x1 gradient of natural hair colours. It is built once in Start and reused by every hair
	/// tonic panel.
	/// </summary>
	Texture2D hairTex;

	public bool moveHairSlider = false;
	/// <summary>
	/// True when the tonic being used has a non-black tint. That tint is kept as is, and the colour
	/// slider is hidden.
	/// </summary>
	bool specialHair = false;
	/// <summary>
	/// True while the hair tonic panel exists. Update reads it to enable hair slider dragging and
	/// to stop re-showing the inventory that the panel hid.
	/// </summary>
	bool tonicUI = false;

	InventoryItem oldHair;
	// Whether the old hair's button was hidden before the tonic panel hid it; Cancel puts it back.
	bool oldHairHidden;
	/// <summary>
	/// The hair item chosen in UseHairTonic. AcceptHair and CancelHair read it, along with
	/// newHairBtn, oldHair and oldColor.
	/// </summary>
	InventoryItem newHair;
	GUIElement newHairBtn;

	/// <summary>
	/// Whether the inventory was open when the tonic panel appeared, so DestroyTonicUI can restore
	/// the same state.
	/// </summary>
	bool wasOpen;

	/// <summary>
	/// The chosen hair item's tint when the panel opened. CancelHair writes it back.
	/// </summary>
	Color oldColor;

	private List<GUIElement> armorBtns;

	/// <summary>
	/// The armor item currently attached per slot, indexed by (int)ArmorType, so every ArmorType
	/// value used here must be below 8.
	/// </summary>
	InventoryItem[] equipped;

	bool isTutorial = false;
	bool tutorialSet = false;

	/// <summary>
	/// Counts consecutive frames of tutorial swiping. It resets to 0 on any frame without a swipe.
	/// </summary>
	float sliderTime =0;

	/// <summary>
	/// Positions of armorHolder inside rightEdgeParent. x -.045 keeps it on screen, and x .5 slides
	/// it away when the screen or tonic panel closes.
	/// </summary>
	Vector2 armorOpen;
	Vector2 armorClosed;

	bool waving;


	void Awake () {
		instance = this;
	}

	/// <summary>
	/// The same image is used for both the normal and pressed state. The element is parented before
	/// its fixed position is set.
	/// </summary>
	GUIElement CreateButtonWithParent(string image, float x, float y, float depth, float scale, GUIElement parent) {
		GUIElement item = GUI.Create(image, image, 0, 0, depth);
		item.scale = scale;
		item.SetParent(parent);
		item.SetFixedPosition(x, y);
		return item;
	}

	/// <summary>
	/// The initial yield defers everything below by one frame, so Start methods of other objects in
	/// the scene have already run.
	/// </summary>
	IEnumerator Start() {
		yield return null;

		// A null weapon empties the right hand, and any other weapon is attached.
		CandyCave.onWeaponChange.AddListener((InventoryItem obj) => {
			if(obj != null) {
				player.Attach(obj);
			} else {
				player.Clear(player.rightHand);
			}
		});
		
		// Only items whose slot content changed are reattached. Hair is also reattached whenever
		// the player should show hair. CheckEquipped then detaches every slot missing from the
		// equipped list.
		CandyCave.onEquipmentChange.AddListener((List<InventoryItem> objs) => {
			foreach(InventoryItem item in objs) {
				if(equipped[(int)item.description.armorType] != item || (player.shouldShowHair && item.description.armorType == ArmorType.Hair)) {
					equipped[(int)item.description.armorType] = item;
					player.Attach(item);
				}
			}
			
			CheckEquipped();
		});

		InventoryUI.OnItemTapped.AddListener(UseInventoryItem);
		InventoryUI.OnItemDraggedUp.AddListener(UseInventoryItem);

		player.HideHealth();
		player.Play("bored");
		
		player.AttachEquipment(plrInv.plrInvBtns.inventory.GetEquippedArmor());

		player.Attach(plrInv.plrInvBtns.inventory.GetActiveWeapon());
		
		// mainParent sits at screen centre. The edge containers are anchored to the left and right
		// edges at mid-height, and the inventory's left-edge container moves with the inventory.
		mainParent = GUI.CreateContainer(.5f, .5f, 500);
		
		leftEdgeParent = GUI.CreateContainer(0f, .5f, 0f);
		leftEdgeParent.SetParent(mainParent);
		rightEdgeParent = GUI.CreateContainer(1f, .5f, 0f);
		rightEdgeParent.SetParent(mainParent);
		leftEdgeInvParent = GUI.CreateContainer(0f, .5f, 0f);
		leftEdgeInvParent.SetParent(plrInv.invParent);
		
		homeHolder = GUI.Create("home-button-base.png", "home-button-base.png", 0, 0, 25);
		homeHolder.SetParent(leftEdgeInvParent);
		// Placed half its width in from the left edge (times .98) and two heights below the
		// container's centre.
		homeHolder.SetFixedPosition(homeHolder.fixedWidth/2f * .98f, -homeHolder.fixedHeight * 2);
		home = GUI.Create("home-icon.png", "home-icon-depressed.png", 0, 0, -1);
		home.SetParent(homeHolder);
		home.SetFixedPosition(.012f, 0);
		home.isPlayingAudio = true;
		home.onTouchUpInside += (GUIElement sender) => {
			ExitAvatarScreen(1);
		};

		// armorHolder starts at the open position. ExitAvatarScreen in Start snaps it to
		// armorClosed when the screen does not start open.
		armorOpen = new Vector2(-.045f, .25f);
		armorClosed = new Vector2(.5f, .25f);

		armorHolder = GUI.Create("enter-box.png", "enter-box.png", 0, 0, 130);
		armorHolder.SetParent(rightEdgeParent);
		// The holder image is rotated a quarter turn and squashed to .83 on x, so the slot row
		// runs along it.
		armorHolder.transform.Rotate(0, 0, -90);
		armorHolder.transform.localScale = new Vector3(0.83f, 1f, 1f);
		armorHolder.SetFixedPosition(armorOpen.x, armorOpen.y);

		float itemScale = 0.75f;

		// hat is first created at 0,0 only so its width can be measured for the spacing of the
		// row.
		hat = CreateButtonWithParent("small-item-box.png", 0, 0, -1, itemScale, armorHolder); 
		// The spacing is the button width corrected for the holder's .83 x scale, with 10% gap, at
		// the .75 button scale. Order along the row: armor icon -2, hat -1, coat 0, pants 1, boots
		// 2.
		float btnOffset = (hat.fixedWidth / armorHolder.transform.localScale.x) * 1.1f * hat.scale;
		CreateButtonWithParent("market-icon-armor.png", btnOffset * -2, -0.04f, -1, 1, armorHolder);  
		hat.SetFixedPosition(btnOffset * -1, -0.04f);
		coat = CreateButtonWithParent("small-item-box.png", btnOffset * 0, -0.04f, -1, itemScale, armorHolder); 
		boots = CreateButtonWithParent("small-item-box.png", btnOffset * 2, -0.04f, -1, itemScale, armorHolder); 
		pants = CreateButtonWithParent("small-item-box.png", btnOffset * 1, -0.04f, -1, itemScale, armorHolder); 

		CreateButtonWithParent("armor-icon-head-greyscale.png", 0, 0, -1, 1, hat); 
		CreateButtonWithParent("armor-icon-torso-greyscale.png", 0, 0, -1, 1, coat); 
		CreateButtonWithParent("item-pants-icon-avatar.png", 0, 0, -1, .5f, pants); 
		CreateButtonWithParent("armor-icon-feet-greyscale.png", 0, 0, -1, 1, boots); 

		// Only hat, coat, boots and pants slots are registered here. Hair has no slot in this
		// panel.
		plrInv.equipParents[(int)ArmorType.Hat] = hat;
		plrInv.equipParents[(int)ArmorType.Coat] = coat;
		plrInv.equipParents[(int)ArmorType.Boots] = boots;
		plrInv.equipParents[(int)ArmorType.Pants] = pants;
		
		equipped = new InventoryItem[8];
		
		// Moves each equipped item's inventory button into its slot at full scale. If the slot is
		// the inventory box itself, the button stays in the inventory without being un-hidden.
		foreach(InventoryItem item in plrInv.plrInvBtns.inventory.GetEquippedArmor()) {
			if(item != null && plrInv.btnDict.ContainsKey(item)) {
				GUIElement equippedBtn = plrInv.btnDict[item];
				
				equippedBtn.SetParent(plrInv.equipParents[(int)item.description.armorType]);
				equippedBtn.scale = 1;
				equippedBtn.SetFixedPosition(0, 0);
				
				if(plrInv.equipParents[(int)item.description.armorType] != plrInv.inventoryBox) {
					equippedBtn.hidden = false;
					if(equippedBtn.transform.childCount > 0)
						equippedBtn.transform.GetChild(0).GetComponent<GUIElement>().hidden = false;
					if(item.description.armorType != ArmorType.Hair) {
						// Non-hair buttons catch touches in their slot. Hair buttons let touches
						// pass through.
						equippedBtn.passthrough = false;
					} else {
						equippedBtn.passthrough = true;
					}
				}
				equipped[(int)item.description.armorType] = item;
			}
		}
		
		// arrowParent is an invisible container for the arrows and the skin tone box. Open and
		// exit slide it between y .5 and y 0.
		arrowParent = GUI.Create("square.png", "square.png", .5f, .5f, 30);
		arrowParent.SetParent(mainParent);
		arrowParent.hidden = true;
		
		leftArrow = GUI.Create("avatar-arrow-left.png", "avatar-arrow-left.png", 0, 0, 0);
		leftArrow.SetPosition(.2f, .3f);
		leftArrow.scale = .5f;
		leftArrow.SetParent(arrowParent);
		leftArrow.passthrough = true;
		
		lArrowHitBox = GUI.Create("square.png", "square.png", 0, 0, 0);
		lArrowHitBox.SetParent(leftArrow);
		lArrowHitBox.SetFixedPosition(0, 0);
		// The arrows themselves are passthrough. These invisible, enlarged squares (4 by 7)
		// receive the touches instead.
		lArrowHitBox.transform.localScale = new Vector3(4, 7, 1);
		lArrowHitBox.renderer.enabled = false;
		
		rightArrow = GUI.Create("avatar-arrow-right.png", "avatar-arrow-right.png", 0, 0, 0);
		rightArrow.SetPosition(.8f, .3f);
		rightArrow.scale = .5f;
		rightArrow.SetParent(arrowParent);
		rightArrow.passthrough = true;
		
		rArrowHitBox = GUI.Create("square.png", "square.png", 0, 0, 0);
		rArrowHitBox.SetParent(rightArrow);
		rArrowHitBox.SetFixedPosition(0, 0);
		rArrowHitBox.transform.localScale = new Vector3(4, 7, 1);
		rArrowHitBox.renderer.enabled = false;
		
		// The x scale of .735 here is why Update divides the pointer's world x by .735 before
		// placing the slider.
		skinToneBox = GUI.Create("enter-box.png", "enter-box.png", .5f, .125f, 30);
		skinToneBox.transform.localScale = new Vector3(.735f, .4f, 1);
		skinToneBox.SetParent(arrowParent);
		
		skinToneBox.onTouchDownInside += (GUIElement sender) => {
			moveSlider = true;
		};
		
		moveSlider = false;
		
		skinTone = GameObject.CreatePrimitive(PrimitiveType.Plane);
		skinTone.transform.parent = skinToneBox.transform;
		// The plane fills .86 of the box width, giving the slider a travel of -.43 to .43 in box
		// space.
		skinTone.transform.localScale = new Vector3(0.86f, 0.19f, 1);
		skinTone.transform.localPosition = new Vector3(0, -0.01f, -0.02f);
		skinTone.layer = LayerMask.NameToLayer("UILayer");

		hairTex = new Texture2D(256, 1);
		skin = new Texture2D(256, 1);

		// Pixel i samples the tone at i/256, covering 0 up to 255/256.
		for(int i = 0 ; i < skin.width; i++) {
			skin.SetPixel(i, 0, CandyCave.GetSkintone((float)i/skin.width));
			hairTex.SetPixel(i, 0, CandyCave.GetNaturalHairColor((float)i/hairTex.width));
		}

		skin.Apply();
		hairTex.Apply();

		skinTone.renderer.material.mainTexture = skin;
		// The primitive's collider is removed, and its material gets the UI shader on the UI
		// layer, so it only draws.
		Destroy(skinTone.collider);
		skinTone.renderer.material.shader = uiShader;
		
		skinToneSlider = GUI.Create("countdown-circle.png", "countdown-circle.png", 0, 0, -3);
		skinToneSlider.scale = 0.5f;
		skinToneSlider.SetParent(skinToneBox);
		// Inverse of SetPlayerSkintone's mapping. For example, a stored tone of .75 gives x = .86
		// * .25 = .215.
		skinToneSlider.SetFixedPosition(.86f * (CandyCave.GetCurrentSkintone() - 0.5f), 0);
		skinToneSlider.isPlayingAudio = true;
		
		skinToneSlider.onTouchDownInside += (GUIElement sender) => {
			moveSlider = true;
		};
		
		SetPlayerSkintone();
		
		// Set before the check below, because ExitAvatarScreen does nothing unless open is true.
		open = true;
		
		tonicUI = false;
		tutorialSet = false;

		if(Tutorial.GetCurrentTutorial() != null)
			if(Tutorial.GetCurrentTutorial().name.Equals("avatar")) {
				if(StartAvatarTutorial())
				{
					SceneCam.GoToAvatar(true, 0);
					defaultOpen = true;
				}
			}
		
		if(!defaultOpen)
		{
			// Speed 0 takes ExitAvatarScreen's instant path, so the screen starts closed without
			// animation.
			ExitAvatarScreen(0);
			plrInv.isInAvatarScreen = false;
		}
		else
		{
			EnterMenuUI.instance.leftButtonBox.SetParent(leftEdgeInvParent);
			// The static request is used once: it is cleared so a later Start does not open by
			// default again.
			defaultOpen = false;
			plrInv.isInAvatarScreen = true;
		}
		
		// Syncs the model with the equipped list after the attachments done above.
		CheckEquipped();
	}

	void Update() {


		if(open)
		{
			if(plrInv != null)
			{
				if(plrInv.isInAvatarScreen)
				{
					// Keeps retrying to start the tutorial on every frame until it succeeds.
					if(!isTutorial && !tutorialSet)
						StartAvatarTutorial();
					if(isTutorial)
					{
						// Runs once per tutorial, as soon as the inventory is free to move.
						if(!tutorialSet && plrInv.canMove)
						{
							SceneCam.GoToAvatar(true, .3f);
							MoveArrows(false, .6f);
							if(plrInv.hidden) plrInv.ShowAndOpenInventory(.6f); else plrInv.OpenInventory(.6f);
							tutorialSet = true;
						}

						// arrowParent normally holds three children (two arrows and the skin tone
						// box). The swipe step is only checked when more are attached. It
						// completes after more than 10 consecutive swiping frames.
						if(arrowParent.transform.childCount > 3)
							if(swiped) {
								sliderTime++;

								if(sliderTime > 10) {
								arrowParent.onTutorialTouchUpInside.Broadcast();
								}
							} else sliderTime = 0;

						// This runs before the general mouse-up block below clears moveSlider and
						// moveHairSlider, so it can still see which slider was being dragged.
						if(Input.GetMouseButtonUp(0)) {
							if(moveSlider) {
								skinToneSlider.onTutorialTouchUpInside.Broadcast();
							} else if (moveHairSlider && tonicUI) {
								hairSlider.onTutorialTouchUpInside.Broadcast();
							}
						}

						// While home has a child attached it takes touches, and once it has none
						// it lets them pass through.
						if(home.passthrough && home.transform.childCount > 0)
							home.passthrough = false;
						else if (home.transform.childCount == 0)
							home.passthrough = true;
						

						if(Tutorial.GetCurrentTutorial() != null) {
							if(!Tutorial.GetCurrentTutorial().name.Equals("avatar"))
								isTutorial = false;
						} else {
							isTutorial = false;
							home.passthrough = false;
						}
					}


					if(plrInv.open)
						MoveArrows(true);
					else
						MoveArrows(false);
				}
				
			}


			// Releasing the pointer ends both drags and stores the player's current skin tone.
			// Hair colour is only kept through AcceptHair.
			if(Input.GetMouseButtonUp (0)) {
				moveSlider = false;
				moveHairSlider = false;
				CandyCave.SetCurrentSkintone(player.skintone);
			}
			
			if(moveSlider == true) {
				Vector3 mouse = plrInv.guiCam.camera.ScreenToWorldPoint(Input.mousePosition);
				// Undoes the box's .735 x scale. Positions outside ±.43 are ignored, so the knob
				// stops at the last in-range point rather than clamping to the end.
				mouse = new Vector3(mouse.x/.735f, mouse.y, mouse.z);
				
				if(mouse.x <= .43f && mouse.x >= -.43f)
				{
					skinToneSlider.fixedPosition = new Vector2(mouse.x, skinToneSlider.fixedPosition.y);
				}
				SetPlayerSkintone();
			}

			if(tonicUI && moveHairSlider == true) {
				Vector3 mouse = plrInv.guiCam.camera.ScreenToWorldPoint(Input.mousePosition);
				mouse = new Vector3(mouse.x/.735f, mouse.y, mouse.z);

				if(mouse.x <= .43f && mouse.x >= -.43f)
				{
					hairSlider.fixedPosition = new Vector2(mouse.x, hairSlider.fixedPosition.y);
				}
				SetPlayerHairColor();
			}

			// The inventory is re-shown every frame it is hidden, except while the tonic panel is
			// up, which depends on tonicUI being set before that panel hides it.
			if(!tonicUI && plrInv.hidden)
				plrInv.ShowInventory();

			PlayerSwipe();
		}
	}

	private void PlayerSwipe()
	{
		// Cleared every frame, so the tutorial counter in Update only sees swipes made in the
		// current frame.
		swiped = false;
		// No rotation happens while an inventory item is selected or a slider is being dragged.
		if(!plrInv.selected && moveSlider == false && moveHairSlider == false)
		{
			Vector2 currPos = Vector2.zero;
			if(plrInv.mouseSwipe == false) {
				if(Input.touches.Length > 0) {
					Touch touch = Input.GetTouch(0);
					currPos = new Vector2(touch.position.x, touch.position.y);
				}
			} else {
				if(Input.GetMouseButton(0)) {
					currPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				}
			}
			
			// A zero position means no touch or button this frame. Requiring both positions to be
			// non-zero stops a jump when a new drag begins.
			if(currPos != Vector2.zero && prevPos != Vector2.zero) {
				// Only counts inside a vertical band: above the inventory line and below 80% of
				// screen height, or below 60% when the arrows are down.
				if(currPos.y/Screen.height > plrInv.invYline)
					if(((arrowsUp && currPos.y/Screen.height < .8f) || (!arrowsUp && currPos.y/Screen.height < .60f)))
				{
					// Half the horizontal pixel movement, negated and truncated, becomes degrees
					// of yaw. For example, moving 10 px right turns the player -5 degrees, and 1
					// px turns it 0.
					RotatePlayer(-(int)((currPos.x - prevPos.x) / 2));
					swiped = true;
				}
			}
			
			prevPos = currPos;
			
		}
	}

	/// <summary>
	/// Returns true only when it starts the avatar tutorial, which requires that tutorial to be
	/// current, the screen to be open and no tutorial to be running.
	/// </summary>
	bool StartAvatarTutorial()
	{
		if(Tutorial.GetCurrentTutorial() != null) 
			if(Tutorial.GetCurrentTutorial().name.Equals("avatar") && open && !isTutorial)
		{
			bool armor = false;
			bool hair = false;

			// The ids are sorted so the same first armor piece and first hair item are chosen on
			// every run.
			List<int> keys = new List<int>(plrInv.plrInvBtns.inventory.lookup.Keys);
			keys.Sort();
			foreach (int id in keys) {
				InventoryItem item = plrInv.plrInvBtns.inventory.lookup[id];
				// Armor types below 4 count as clothing for the drag and unequip steps.
				if((int)item.description.armorType < 4) 
				{
					if(!armor)
					{
						tutArmor = plrInv.btnDict[item];

						Tutorial.TrackObject("T_DRAG_CLOTHES", tutArmor.gameObject);
						Tutorial.TrackObject("T_SELECT_UNEQUIP", tutArmor.gameObject);
						armor = true;
					}
				} else if(item.description.armorType == ArmorType.Hair)
				{
					if(!hair)
					{
						tutHair = plrInv.btnDict[item];
						// Tracks the hair button's first child, not the button itself.
						Tutorial.TrackObject("T_CHANGE_HAIR", tutHair.transform.GetChild(0).gameObject);
						hair = true;
					}
				}

				if(hair && armor)
					break;
			}

			if(!hair || !armor)
			{
				CandyCave.Log("Incorrect items for tutorial!");
				// When a needed item is missing, items with the given ids are created and picked
				// up. The loop below then expects each one to already have a button in btnDict.
				List<InventoryItem> tempItemList = new List<InventoryItem>();

				if(!hair)
				{
					InventoryItem newHair = new InventoryItem("AW3");
					// A black tint marks the hair as natural, so UseHairTonic shows the colour
					// slider for it.
					newHair.tint = Color.black;
					CandyCave.PickupItem(newHair);
					tempItemList.Add(newHair);
				}

				if(!armor)
				{
					InventoryItem newArmor = new InventoryItem("AS1");
					CandyCave.PickupItem(newArmor);
					tempItemList.Add(newArmor);
				}

				foreach (InventoryItem item in tempItemList) {
					InventoryItem i = item;
					if((int)i.description.armorType < 4) 
					{
						if(!armor)
						{
							tutArmor = plrInv.btnDict[i];
							
							Tutorial.TrackObject("T_DRAG_CLOTHES", tutArmor.gameObject);
							Tutorial.TrackObject("T_SELECT_UNEQUIP", tutArmor.gameObject);
							armor = true;
						}
					} else if(i.description.armorType == ArmorType.Hair)
					{
						if(!hair)
						{
							Tutorial.TrackObject("T_CHANGE_HAIR", plrInv.btnDict[i].transform.GetChild(0).gameObject);
							hair = true;
						}
					}
					
					if(hair && armor)
						break;
				}
			}

			home.passthrough = false;

			Tutorial.ShowNextTask();

			// The camera call with its tiny duration only happens when Start has requested the
			// screen open by default.
			if(defaultOpen) {
				SceneCam.GoToAvatar(!plrInv.open, 0.00001f);
				plrInv.ShowAndOpenInventory(.1f);
			}

			isTutorial = true;
			Tutorial.TrackObject("T_CLOSE_INV", plrInv.invButton.gameObject);
			Tutorial.TrackObject("T_SWIPE_ROTATE", arrowParent.gameObject);
			Tutorial.TrackObject("T_DRAG_SKINTONE", skinToneSlider.gameObject);

			Tutorial.TrackObject("T_GO_TO_MAIN_SCREEN", home.gameObject);

			return true;
		}

		return false;
	}

	/// <summary>
	/// Rebuilds isEquipped, then detaches and clears every slot that has no equipped item. Hair is
	/// reattached on every call, and the right hand is emptied when there is no active weapon.
	/// </summary>
	void CheckEquipped() {
		isEquipped = new bool[8];
		foreach(InventoryItem item in plrInv.plrInvBtns.inventory.GetEquippedArmor()) {
			isEquipped[(int)item.description.armorType] = true;
		}
		
		for(int i=0; i<8; ++i) {
			if(!isEquipped[i]) {
				player.Detach((ArmorType)i);
				equipped[i] = null;
			}
		}
		
		foreach (InventoryItem item in plrInv.plrInvBtns.inventory.GetEquippedArmor()) {
			if(item.description.armorType == ArmorType.Hair) {
				player.Attach(item);
			}
		}
		if(plrInv.plrInvBtns.inventory.GetActiveWeapon() == null) {
			player.Clear(player.rightHand);
		}
	}

	/// <summary>
	/// Arrows go to y .3 and rightEdgeParent to y .395 when up, and to .6 and .5 when down. Nothing
	/// moves if arrowsUp already matches the request.
	/// </summary>
	void MoveArrows(bool up, float speed = 1)
	{
		if(canMoveArrows) {
			canMoveArrows = false;
			if(!up && arrowsUp)
			{
				leftArrow.TransitionTo(speed, new Vector2(leftArrow.position.x, .6f), Easing.Quintic.easeInOut);
				rightArrow.TransitionTo(speed, new Vector2(rightArrow.position.x, .6f), Easing.Quintic.easeInOut, (GUIElement self) => {
					canMoveArrows = true;
				});

				rightEdgeParent.TransitionTo(speed, new Vector2(rightEdgeParent.position.x, .5f), Easing.Quintic.easeInOut);
				arrowsUp = false;
			} else if (up && !arrowsUp) {
				leftArrow.TransitionTo(speed, new Vector2(leftArrow.position.x, .3f), Easing.Quintic.easeInOut);
				rightArrow.TransitionTo(speed, new Vector2(rightArrow.position.x, .3f), Easing.Quintic.easeInOut, (GUIElement self) => {
					canMoveArrows = true;
				});
				rightEdgeParent.TransitionTo(speed, new Vector2(rightEdgeParent.position.x, .395f), Easing.Quintic.easeInOut);
				arrowsUp = true;
			}

			canMoveArrows = true;
		}
	}

	/// <summary>
	/// Does nothing if the screen is already open or the inventory is in the market or a game. The
	/// tutorial enters with the inventory opened, and normal use enters with it closed.
	/// </summary>
	public void EnterAvatarScreen(float speed = 1)
	{
		if(!open && !plrInv.isInMarket && !plrInv.isInGame) 
		{
			plrInv.isInAvatarScreen = true;
			open = true;

			plrInv.SetShouldShowItemHighlight(false);
			plrInv.invButton.hidden = false;
			home.hidden = false;
			homeHolder.hidden = false;
			
			if(isTutorial)
			{
				SceneCam.GoToAvatar(true, speed, Easing.Linear.easeInOut);
				MoveArrows(true, speed);
				if(plrInv.hidden) plrInv.ShowAndOpenInventory(speed); else plrInv.OpenInventory(speed);
			}
			else
			{
				SceneCam.GoToAvatar(false, speed, Easing.Linear.easeInOut);
				MoveArrows(false, speed);
				if(plrInv.hidden) plrInv.ShowInventory(speed);
				plrInv.CloseInventory(speed);
			}	
			
			// Durations of .0001 or less snap to place instead of animating. ExitAvatarScreen uses
			// the same threshold.
			if(speed > .0001f) {
				armorHolder.TransitionTo(speed, armorOpen, Easing.Quintic.easeInOut);
				arrowParent.TransitionTo(speed, new Vector2(.5f, .5f), Easing.Quintic.easeInOut);
			} else {
				armorHolder.SetFixedPosition(armorOpen.x, armorOpen.y);
				arrowParent.SetPosition(.5f, .5f);
			}	
		}
	}

	public void ExitAvatarScreen(float speed = .7f)
	{
		if(open)
		{
			plrInv.isInAvatarScreen = false;
			open = false;

			if(speed > .0001f) {
				if(plrInv.open)
					plrInv.CloseAndHideInventory(speed);
				else
					plrInv.HideInventory(speed);

				// The home buttons hide only when the slide-out finishes, so they stay visible
				// during the animation.
				armorHolder.TransitionTo(speed, armorClosed, Easing.Quintic.easeInOut, (GUIElement self) => {
					home.hidden = true;
					homeHolder.hidden = true;
				});

				arrowParent.TransitionTo(speed, new Vector2(.5f, 0), Easing.Quintic.easeInOut);

				MoveArrows(true, speed);
			} else {
				// On the instant path the inventory is left alone while it is in the market.
				if(!plrInv.isInMarket) {
					plrInv.CloseInventory(speed);
					plrInv.HideInventory(speed);
				}
				
				armorHolder.SetFixedPosition(armorClosed.x, armorClosed.y);
				arrowParent.SetPosition(.5f, 0);
				home.hidden = true;
				homeHolder.hidden = true;
				leftArrow.SetPosition(leftArrow.position.x, .3f);
				rightArrow.SetPosition(rightArrow.position.x, .3f);
			}
		}
	}

	/// <summary>
	/// Maps knob x in ±.43 to a tone from 0 to 1 as x/.86 + .5. For example, x = -.215 gives .25,
	/// and x = 0 gives .5. It tints the knob and the player model.
	/// </summary>
	void SetPlayerSkintone()
	{
		float skinToneTemp = (skinToneSlider.fixedPosition.x/(.86f) + 0.5f);		
		skinToneSlider.SetColor(CandyCave.GetSkintone(skinToneTemp));
		player.UpdateSkintone(skinToneTemp);
	}

	void SetPlayerHairColor()
	{
		player.UpdateHairColor(GetTempHairColor());
	}

	/// <summary>
	/// Special hair keeps its own tint. Otherwise the colour comes from the slider in the same way
	/// as the skin tone, and the knob is tinted to match.
	/// </summary>
	Color GetTempHairColor()
	{
		Color c = newHair.tint;

		if(!specialHair) {
			float hairColorTemp = (hairSlider.fixedPosition.x/(.86f) + 0.5f);
			hairSlider.SetColor(CandyCave.GetNaturalHairColor(hairColorTemp));
			c = CandyCave.GetNaturalHairColor(hairColorTemp);
		} 

		return c;
	}

	/// <summary>
	/// Only one panel can exist at a time. During the tutorial it opens only when the button's
	/// first child has children, and otherwise the call does nothing.
	/// </summary>
	void UseHairTonic(InventoryItem item, GUIElement btn) {

		if(!tonicUI)
		{
			if(isTutorial) {
				if(btn.transform.GetChild(0).childCount > 0) {
					btn.transform.GetChild(0).GetComponent<GUIElement>().onTutorialTouchUpInside.Broadcast();
				} else {
					return;
				}
			}

			// Recorded before the inventory is hidden below, so DestroyTonicUI can restore it.
			wasOpen = plrInv.open;
			tonicUI = true;

			// Every panel element hangs off hairParent, so destroying it in DestroyTonicUI removes
			// the whole panel.
			hairParent = GUI.Create("square.png", "square.png", .5f, .5f, 0);
			hairParent.hidden = true;

			hairBox = GUI.Create("enter-box.png", "enter-box.png", .5f, .125f, 30);
			hairBox.transform.localScale = new Vector3(.735f, .4f, 1);
			hairBox.SetParent(hairParent);
			hairBox.SetFixedPosition(0, -0.48f);

			hairBox.onTouchDownInside += (GUIElement sender) => {
				moveHairSlider = true;
			};
			
			hairColor = GameObject.CreatePrimitive(PrimitiveType.Plane);
			hairColor.transform.parent = hairBox.transform;
			hairColor.transform.localScale = new Vector3(0.86f, 0.19f, 1);
			hairColor.transform.localPosition = new Vector3(0, -0.01f, -0.02f);
			hairColor.layer = LayerMask.NameToLayer("UILayer");

			hairColor.renderer.material.mainTexture = hairTex;
			hairColor.renderer.material.shader = uiShader;
			Destroy(hairColor.collider);

			hairSlider = GUI.Create("countdown-circle.png", "countdown-circle.png", 0, 0, -3);
			hairSlider.scale = 0.5f;
			hairSlider.SetParent(hairBox);
			hairSlider.SetFixedPosition(0, 0);
			hairSlider.isPlayingAudio = true;

			hairSlider.onTouchDownInside += (GUIElement sender) => {
				moveHairSlider = true;
			};

			hairOk = GUI.Create("sell-button.png", "sell-button.png", .35f, .875f, 40);
			hairOk.onTouchUpInside += (GUIElement sender) => {
				AcceptHair();
			};
			
			hairOk.SetParent(hairParent);
			hairOk.isPlayingAudio = true;
			
			hairOkText = GUI.CreateText("CONFIRM", 0, 0, -1);
			hairOkText.SetParent(hairOk);
			hairOkText.SetFixedPosition(0, 0);
			hairOkText.FitTextInside(hairOk, 0, 0.5f);

			hairCancel = GUI.Create("sell-button-red.png", "sell-button-red.png", 0.65f, 0.875f, 40);
			hairCancel.onTouchUpInside += (GUIElement sender) => {
				CancelHair();
			};
			
			hairCancel.isPlayingAudio = true;
			hairCancel.SetParent(hairParent);
			
			hairCancelText = GUI.CreateText("DENY", 0, 0, -1);
			hairCancelText.SetParent(hairCancel);
			hairCancelText.SetFixedPosition(0, 0);
			hairCancelText.FitTextInside(hairCancel, 5, 0.5f);

			specialHair = false;
			
			// Any non-black tint turns off the colour slider and keeps that tint.
			if(item.tint != Color.black) {
				hairSlider.hidden = true;
				hairBox.hidden = true;
				hairColor.renderer.enabled = false;
				
				specialHair = true;
			}
			
			// The first equipped hair, if any, becomes oldHair so it can be replaced or restored.
			oldHair = null;
			foreach (InventoryItem i in plrInv.plrInvBtns.inventory.GetEquippedArmor()) {
				if(i.description.armorType == ArmorType.Hair) {
					oldHair = i;
					break;
				}
			}
			
			newHair = item;
			newHairBtn = btn;
			
			oldColor = newHair.tint;
			
			SetPlayerHairColor();
			// The chosen hair is shown on the model as a preview. It is not equipped until
			// AcceptHair.
			player.Attach(newHair);
			
			if(oldHair != null) {
				// Its visibility is saved before hiding, so CancelHair can put it back as it was.
				oldHairHidden = plrInv.btnDict[oldHair].hidden;
				plrInv.btnDict[oldHair].hidden = true;
				plrInv.btnDict[oldHair].transform.GetChild(0).GetComponent<GUIElement>().hidden = true;
			}
			
			newHairBtn.hidden = true;
			newHairBtn.transform.GetChild(0).GetComponent<GUIElement>().hidden = true;
			
			float speed = .5f;
			armorHolder.TransitionTo(speed, armorClosed, Easing.Quintic.easeInOut, (GUIElement self) => {
				
			});
			skinTone.renderer.enabled = false;
			skinToneBox.hidden = true;
			skinToneSlider.hidden = true;
			skinToneSlider.passthrough = true;
			plrInv.invButton.hidden = true;
			home.hidden = true;
			EnterMenuUI.instance.forgeBtn.hidden = true;
			EnterMenuUI.instance.marketBtn.hidden = true;
			
			SetPlayerHairColor();

			if(plrInv.open)
				plrInv.CloseAndHideInventory(speed);
			else
				plrInv.HideInventory(speed);

			SceneCam.GoToHairUI(speed);
			
			if(Tutorial.GetCurrentTutorial() != null)
				if(Tutorial.GetCurrentTutorial().name.Equals("avatar"))
			{
				Tutorial.TrackObject("T_DRAG_HAIR", hairSlider.gameObject);
				GUIElement t = GUI.CreateContainer(0, 0);
				t.SetParent(hairParent);
				t.hidden = true;
				Tutorial.TrackObject("T_CLOSE_HAIR", t.gameObject);
				hairCancel.passthrough = true;
				hairOk.passthrough = true;
				// The confirm and deny buttons ignore touches until the hair slider's tutorial
				// step fires.
				hairSlider.onTutorialTouchUpInside.AddListener((int obj) => {
					hairCancel.passthrough = false;
					hairOk.passthrough = false;
				});
			}

		}
	}
	
	/// <summary>
	/// Reverses UseHairTonic's hiding and camera move, and restores the inventory open or closed
	/// according to wasOpen.
	/// </summary>
	void DestroyTonicUI() {
		
		if(tonicUI) {
			
			float speed = .5f;
			
			if(wasOpen) {
				SceneCam.GoToAvatar(true, speed);
				plrInv.ShowAndOpenInventory(speed);
			}
			else {
				SceneCam.GoToAvatar(false, speed);
				plrInv.ShowInventory(speed);
			}
			
			Destroy(hairParent.gameObject);
			
			armorHolder.TransitionTo(speed, armorOpen, Easing.Quintic.easeInOut, (GUIElement self) => {
				
			});
			skinTone.renderer.enabled = true;
			skinToneBox.hidden = false;
			skinToneSlider.hidden = false;
			skinToneSlider.passthrough = false;
			plrInv.invButton.hidden = false;
			home.hidden = false;
			EnterMenuUI.instance.marketBtn.hidden = false;
			EnterMenuUI.instance.forgeBtn.hidden = false;
			
			tonicUI = false;
		}
	}
	
	/// <summary>
	/// The old hair item is removed from the inventory only when a different one was picked. The
	/// slider colour is then stored in the new item's tint before it is equipped.
	/// </summary>
	void AcceptHair() {
		if(tonicUI) {
			if(oldHair != null) {
				if(oldHair != newHair)
					plrInv.RemoveItem(oldHair);
			}
			
			if(newHair != oldHair) {
				newHair.tint = GetTempHairColor();
				player.Attach(newHair);
				plrInv.Equip(newHair, .2f);
			}
			
			newHairBtn.hidden = true;
			newHairBtn.transform.GetChild(0).GetComponent<GUIElement>().hidden = true;
			
			DestroyTonicUI();
		}
	}	
	
	/// <summary>
	/// Restores the previous hair on the model, or removes hair when there was none. It also
	/// re-shows the new item's button and resets its tint.
	/// </summary>
	void CancelHair() {
		if(tonicUI) {
			if(oldHair != null)
			{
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

	void RotatePlayer(int direction) {
		player.transform.Rotate(0, direction, 0);
	}

	/// <summary>
	/// Inventory taps and drag-ups act only on the avatar screen. Hair opens the tonic panel, and
	/// clothing or equipment is equipped over .4 seconds.
	/// </summary>
	private void UseInventoryItem(InventoryItem item) {
		if(plrInv.isInAvatarScreen) {
			if(item.description.armorType == ArmorType.Hair) {
				UseHairTonic(item, plrInv.btnDict[item]);
				plrInv.btnDict[item].onTutorialTouchUpInside.Broadcast();
			} else if (item.type == ItemType.Clothing || item.type == ItemType.Equipment){
				plrInv.Equip(item, .4f);
			}
		}
	}
	
	/// <summary>
	/// The waving flag prevents a second wave from starting while one is playing.
	/// </summary>
	public void Wave() {
		if(!waving)
			StartCoroutine(_Wave());
	}
	
	public IEnumerator _Wave() {
		waving = true;
		player.Play("wave");
		
		// Read right after Play. The coroutine waits that many seconds of frame time, then returns
		// to the idle animation.
		float duration = player.body.animation.clip.length;
		float timer = 0;
		
		while(timer < duration)
		{
			timer += Time.deltaTime;
			yield return null;
		}
		
		player.Play("bored");
		
		waving = false;
	}
}
