/*
 * Builds and runs the forge screen: a recipe browser grouped into sets, a crafting panel for the
 * selected recipe, a row for each running forge task, and an overview counter with one dot per
 * slot. Start wires the containers and creates every section, then Update polls the Forge model
 * each frame to refresh task timers, overview dots and the scroll bar. Inventory events and button
 * taps flow into AddInputItem, ShowRecipeTask and Craft, which ask Forge.RecipeCheck and the
 * inventory whether a recipe can be made and color rings green or red. Two nested classes keep the
 * elements of one task row and one recipe set so later calls can update them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ForgeUI : MonoBehaviour {

	/// <summary>
	/// Set in Awake, before any Start runs; the static Show, Hide, CanOpen and CanExit helpers and
	/// the tap handlers in ForgeRecipeSetUI all go through it.
	/// </summary>
	public static ForgeUI instance;

	public MainScreenCamera SceneCam;

	private Forge forge;
	private GUIElement forgeBox;
	private GUIElement parent, forgeParent, recipeParent;
	private GUIElement inputItemBox, inputItemHighlight, inputItemIcon;
	private GUIElement overviewTasksNumber, overviewTasksIcon;
	private GUIElement recipeItem1, recipeItem2, recipeItem3, recipeReward, recipeTime;
	private GUIElement rewardImage, rewardHighlight;
	private GUIElement plus1, plus2, equals;
	private GUIElement recipesScrollBox;
	private GUIElement setBtn, setBtnText, scrollBar, scrollIcon, homeBtn;
	private GUIElement craftBtn;
	private GUIElement forgeRecipeSwitch, forgeSwitchText;
	private GUIElement activeRecipeHeader;

	private GUIElement notifyBase, notifyToggle, notifyIcon;

	/// <summary>
	/// The three fixed ingredient boxes and the icons currently inside them share indexes, so
	/// ingredient i of the selected recipe is drawn into box i.
	/// </summary>
	private List<GUIElement> recipeItems;
	private List<GUIElement> recipeItemImages;
	/// <summary>
	/// One ring per ingredient of the recipe shown in the crafting panel, keyed by its RecipeItem
	/// so CheckCanCraftCurrentRecipe can recolor it; null while no recipe is shown.
	/// </summary>
	private Dictionary<RecipeItem, GUIElement> currentRecipeRings;
	/// <summary>
	/// Keyed by recipe set id and filled in CreateRecipesUI; every later change to a set's icons,
	/// rings, tags or header looks the set up here.
	/// </summary>
	private Dictionary<string, ForgeRecipeSetUI> recipeSetUIs;
	/// <summary>
	/// Row UI for each running task: entries are added when a row is built and removed on collect,
	/// and CheckTimers and UpdateTasksNotify skip any task without an entry.
	/// </summary>
	private Dictionary<ForgeTask, ForgeTaskUI> forgeUILookup;
	private GUIElement[] overviewTasks;
	/// <summary>
	/// Marks slots whose shrink animation has already started, so UpdateTaskOverview does not
	/// restart it every frame while the slot stays empty.
	/// </summary>
	private bool[] overviewShrinking = new bool[Forge.MAX_FORGE];
	
	/// <summary>
	/// The non-recipe inventory item placed in the input box; it is passed to RecipeCheck,
	/// GetReward and ForgeItem, and cleared once a forge task takes it.
	/// </summary>
	private InventoryItem inputItem;
	/// <summary>
	/// Green marks an ingredient, recipe or task that is available or ready and red one that is
	/// not; the nested ForgeRecipeSetUI reads both too.
	/// </summary>
	private static UnityEngine.Color red = new UnityEngine.Color(254f / 255f, 85f / 255f, 85f / 255f);
	private static UnityEngine.Color green = new UnityEngine.Color(48f / 255f, 195f / 255f, 33f / 255f);
	private Recipe selectedRecipe;
	private RecipeBook recipeBook;
	private RecipeSet selectedSet;

	/// <summary>
	/// showing and moving follow the slide animations; canOpen and canExit gate _Show and _Hide and
	/// are set through the static accessors.
	/// </summary>
	public bool showing, moving, canOpen, canExit;
	/// <summary>
	/// inForgeSection is true while the forge panel is slid in, scrolling while the scroll bar or
	/// its icon is being dragged.
	/// </summary>
	private bool inForgeSection, scrolling, taskNumBouncing;

	/// <summary>
	/// Targets for SetPosition and TransitionTo: the whole screen rests at y 0.5 shown and y 3.5
	/// hidden, the forge section moves between 0.5 and -1.5, and the recipe section between 0.5 and
	/// 1.5.
	/// </summary>
	private Vector2 hidePos, showPos, hideForgePos, hideRecipePos, showForgePos, showRecipePos;

	void Awake() {
		instance = this;
	}

	// Use this for initialization
	void Start () {
		// Saved tasks are loaded first because CreateForgeOverviewUI reads the task count and
		// CreateForgeUI builds a row for every occupied slot.
		forge = CandyCave.forge;
		recipeBook = CandyCave.instance.recipeBook;
		forge.LoadItemsBeingForged();
		// Must exist before CreateForgeUI, since building rows for loaded tasks adds entries to
		// it.
		forgeUILookup = new Dictionary<ForgeTask, ForgeTaskUI>();

		showPos = new Vector2(0.5f, 0.5f);
		hidePos = new Vector2(0.5f, 3.5f);
		// The recipe section starts in view and the forge section below it, which matches
		// inForgeSection false and the switch label FORGE, naming the section a tap will open.
		showForgePos = showRecipePos = new Vector2(0.5f, 0.5f);
		hideRecipePos = new Vector2(0.5f, 1.5f);
		hideForgePos = new Vector2(0.5f, -1.5f);
		showing = false;
		inForgeSection = false;
		canExit = canOpen = true;

		// The root starts at the show position and is only moved to hidePos after both sections
		// are attached to it.
		parent = GUI.CreateContainer(showPos.x, showPos.y, 700f);

		forgeRecipeSwitch = GUI.Create("forge-button.png", "forge-button-depressed.png", 0.9f, 0.1f, -20f);
		// The single switch button flips between the two sections; ShowForge and ShowRecipes also
		// relabel it.
		forgeRecipeSwitch.onTouchUpInside += delegate(GUIElement sender) {
			if(inForgeSection) {
				ShowRecipes();
			} else {
				ShowForge();
			}
		};
		forgeRecipeSwitch.scale = 1.1f;
		forgeRecipeSwitch.SetParent(parent);
		forgeRecipeSwitch.SetFixedPosition(0.35f, 0.75f);

		GUIElement arrows = GUI.Create("forge-switch.png", "forge-switch.png", 0, 0, -1);
		arrows.SetParent(forgeRecipeSwitch);
		arrows.SetFixedPosition(-0.08f, 0);
		forgeSwitchText = GUI.CreateText("FORGE", 0, 0, -1);
		forgeSwitchText.SetParent(forgeRecipeSwitch);
		forgeSwitchText.SetFixedPosition(0.02f, 0);
		forgeSwitchText.FitTextInside(forgeRecipeSwitch, 20f, 0.5f);

		// The home button sits in the inventory's button box at the inventory button's position;
		// it is revealed when _Show finishes and hides itself and the forge screen when tapped.
		homeBtn = GUI.Create("home-icon.png", "home-icon-depressed.png", 0, 0, -3);
		homeBtn.SetParent(InventoryUI.instance.invButtonBox);
		homeBtn.SetFixedPosition(InventoryUI.instance.invButton.fixedPosition.x, InventoryUI.instance.invButton.fixedPosition.y);
		homeBtn.onTouchUpInside += delegate(GUIElement sender) {
			Hide(0.4f);
			sender.hidden = true;
		};
		homeBtn.hidden = true;

		// The forge section is created off screen and the recipe section in place; both then
		// follow the root container.
		forgeParent = GUI.CreateContainer(hideForgePos.x, hideForgePos.y, 300f);
		recipeParent = GUI.CreateContainer(showRecipePos.x, showRecipePos.y, 300f);
		forgeParent.SetParent(parent);
		recipeParent.SetParent(parent);
		// Moving the root only now takes the already attached sections along, so the whole screen
		// starts hidden until _Show slides it in.
		parent.SetPosition(hidePos.x, hidePos.y);

		// Overview first, then the forge rows, then the recipe sets; CreateRecipesUI also creates
		// recipeSetUIs, which later handlers rely on.
		CreateForgeOverviewUI();
		CreateForgeUI();
		CreateRecipesUI();

		// Dragging an item up or tapping it in the inventory both go to UseInventoryItem, which
		// ignores the item unless the forge is open.
		InventoryUI.OnItemDraggedUp.AddListener(UseInventoryItem);
		InventoryUI.OnItemTapped.AddListener(UseInventoryItem);
	}

	/// <summary>
	/// Learns the recipe carried by a recipe inventory item: the recipe book records it, the set's
	/// row reveals the icon at the recipe's index, the set's rings are recolored, and if that
	/// completes the set's collect goal a congratulation popup opens whose confirm callback claims
	/// the reward. The popup shows gems when the set's collect gems are above zero, otherwise
	/// candy.
	/// </summary>
	public void AddRecipe(InventoryItem item) {
		if(item != null) {
			RecipeSet set = recipeBook.GetSet(item.id);
			Recipe recipe = Recipe.Lookup(item.id);
			recipeBook.AddRecipe(item.id);
			recipeSetUIs[set.id].AddRecipe(recipe, set.recipes.IndexOf(recipe), inputItem);
			CheckCanCraftRecipe(set, recipeSetUIs[set.id]);
			if(recipeBook.CanGetCollectReward(set.id)) {
				int amount = 0;
				string icon = null;
				if(set.collect.gems > 0) {
					icon = "diamond-xlarge.png";
					amount = set.collect.gems;
				} else {
					icon = "candy-xlarge.png";
					amount = set.collect.candy;
				}
				
				CandyCave.popUp.Congratulate("SET_COLLECT_BLURB", "GET_REWARD", icon, amount, true, 0.5f, -100f, true, null, delegate() {
					GetSetReward(set);
				});
			}
		}
	}

	/// <summary>
	/// Acts only while InventoryUI.isInForge is true, which _Show and _Hide toggle; ordinary items
	/// become the input item, recipe items go back to InventoryUI.AddRecipe with their inventory
	/// button.
	/// </summary>
	private void UseInventoryItem(InventoryItem item) {
		if(InventoryUI.instance.isInForge) {
			if(item.type != ItemType.Recipe) {
				AddInputItem(item);
			} else {
				InventoryUI.instance.AddRecipe(item, InventoryUI.instance.btnDict[item], true);
			}
		}
	}

	/// <summary>
	/// Replaces the input item. ClearInputItem runs first so the previous icon is destroyed; the
	/// new icon fills the input box, the highlight turns yellow, and the reward preview is rebuilt
	/// because the reward can depend on the input. A null item leaves the box empty with a red
	/// highlight.
	/// </summary>
	private void AddInputItem(InventoryItem item) {
		ClearInputItem();
		if(item != null) {
			inputItem = item;
			inputItemIcon = Buttons.CreateItemButton(item, inputItemBox);
			inputItemIcon.SetFixedPosition(0, 0);
			inputItemIcon.scale = 1;
			inputItemHighlight.SetColor(Color.yellow);
			RefreshRecipeRewardImage();
			// The condition comes down to: keep the box hidden unless the shown recipe has an
			// inputID.
			if ((selectedRecipe == null) || (selectedRecipe != null && selectedRecipe.inputID == null)) {
				SetInputItemHidden(true);
			}
			// Tapping the input icon bounces the box and opens an info popup with the item's own
			// name, description and tint.
			inputItemIcon.onTouchUpInside += delegate(GUIElement sender) {
				GUIElementEffects.BounceScaleUpDown(inputItemBox, 0.55f, 0.45f, 0.5f, 0.4f);
				CandyCave.popUp.ShowItemInfo(item.id, item.name, item.description.description, item.tint);
			};
			GUIElementEffects.BounceScaleUpDown(inputItemBox, 0.55f, 0.45f, 0.5f, 0.4f);
		} else {
			inputItemHighlight.SetColor(red);
		}
	}

	/// <summary>
	/// Drops the reference to the input item and destroys its icon, if one was ever created.
	/// </summary>
	private void ClearInputItem() {
		inputItem = null;
		if(inputItemIcon != null) {
			Destroy(inputItemIcon.gameObject);
		}
	}

	/// <summary>
	/// Hides or reveals the box together with every GUIElement below it, the icon and highlight
	/// included, since each element carries its own hidden flag.
	/// </summary>
	private void SetInputItemHidden(bool isHidden) {
		inputItemBox.hidden = isHidden;
		GUIElement[] children = inputItemBox.transform.GetComponentsInChildren<GUIElement>();
		for(int i = 0; i < children.Length; i++) {
			children[i].hidden = isHidden;
		}
	}

	/// <summary>
	/// Rebuilds the reward preview of the selected recipe and returns false, doing nothing, when no
	/// recipe is selected. The icon comes from GetReward with the current input, or an INVALID
	/// button when that gives null; the highlight ring is green when RecipeCheck returns null and
	/// red otherwise.
	/// </summary>
	private bool RefreshRecipeRewardImage() {
		if(selectedRecipe != null) {
			DestroyImage(rewardImage);
			if(selectedRecipe.GetReward(inputItem) != null) {
				rewardImage = Buttons.CreateItemButton(selectedRecipe.GetReward(inputItem), recipeReward);
			} else {
				rewardImage = Buttons.CreateItemButton("INVALID", recipeReward, 0);
			}
			rewardImage.scale = 1;
			rewardImage.SetFixedPosition(0, 0);
			// The description starts from the recipe's own entry and is replaced by the reward
			// item's description when GetReward(null) yields an item.
			InventoryItemDescription infoDescription = InventoryItemDescription.Lookup(selectedRecipe.id);
			string desc = infoDescription.description;
			InventoryItem item = selectedRecipe.GetReward(null);
			if(item != null) {
				desc = item.description.description;
			}
			string name = selectedRecipe.GetRewardItemName();
			rewardImage.onTouchUpInside += delegate(GUIElement sender) {
					// Resolved at tap time, so an input item chosen after this point supplies the
					// name when the recipe has none.
					if(name == null && inputItem != null) {
						name = inputItem.name;
					}
					GUIElementEffects.BounceScaleUpDown(recipeReward, 0.8f, 0.7f, 0.75f, 0.4f);
					CandyCave.popUp.ShowItemInfo(selectedRecipe.rewardID, name, desc, selectedRecipe.tint);
			};
			// The ring is a child of rewardImage, so it is destroyed with it on the next refresh
			// and is passthrough so taps still reach the icon.
			rewardHighlight = GUI.Create("item-highlight.png", "item-highlight.png", 0, 0, 1);
			rewardHighlight.SetParent(rewardImage);
			rewardHighlight.SetFixedPosition(0, 0);
			rewardHighlight.scale = 1.0f;
			rewardHighlight.SetColor((forge.RecipeCheck(selectedRecipe.id, inputItem, true) == null) ? green : red);
			rewardHighlight.passthrough = true;
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Starts a forge task for the recipe id. RecipeCheck returns null when the recipe can be made,
	/// otherwise a string that is passed to the insufficient-funds popup. On success a row is
	/// built, the input item is cleared if the task took it, and a crafted effect flies to the task
	/// counter.
	/// </summary>
	private void AddForgeItem(string id) {
		string returnType = forge.RecipeCheck(id, inputItem, true);
		if(returnType == null) {
			MarketUI.instance.SelectItemToSell(null);
			ForgeTask task = forge.ForgeItem(id, inputItem);
			// A null task from ForgeItem is shown as the FORGEFULL error.
			if(task != null) {
				CreateUIForExistingTask(task);
				if(task.inputItem != null) {
					ClearInputItem();
				}

				// The effect container is first attached to the craft button at its origin, then
				// reparented to the overview icon and moved to that icon's origin; when the move
				// ends the task counter bounces and refreshes.
				GUIElement container = GUI.CreateContainer(0, 0, -1);
				container.scale = 0.5f;
				container.SetParent(craftBtn);
				container.SetFixedPosition(0, 0);
				
				container.SetParent(overviewTasksIcon);
				container.SetDepth(-317);
				GameObject effect = CandyCave.Instantiate("ItemCraftedEffect", Vector3.zero, Quaternion.identity);
				effect.transform.parent = container.transform;
				effect.transform.localPosition = new Vector3(0, 0, 0);
				container.TransitionTo(0.7f, new Vector2(0, 0), -99999f, Easing.Quintic.easeInOut, delegate(GUIElement sender) {
					UpdateTasksNumber();
				});
				// Scales up to 1.3, then down to 0, and destroys itself along with the effect
				// instantiated under it.
				container.ScaleTo(0.9f, 1.3f, Easing.Quintic.easeInOut, delegate(GUIElement sender) {
					sender.ScaleTo(1.6f, 0, Easing.Quintic.easeInOut, delegate(GUIElement self) {
						Destroy(self.gameObject);
					});
				});
			} else {
				CandyCave.popUp.Error("FORGEFULL", 2f);
			}
		} else {
			CandyCave.popUp.InsuffientFunds(1f, 0.3f, -108f, false, false, true, null, returnType);
		}
	}

	/// <summary>
	/// Builds and registers the row for a task already placed in a slot. The row is put at the
	/// task's slot, its timer starts from the recipe's full time, and with always-notify on a
	/// notification is requested at once. Dictionary.Add throws if the same task is registered
	/// twice.
	/// </summary>
	private void CreateUIForExistingTask(ForgeTask forgeTask) {
		Recipe recipe = Recipe.Lookup(forgeTask.id);
		ForgeTaskUI forgeTaskUI = CreateForgeTaskUI(forgeTask, recipe.rewardID, forge.GetTaskForgeSlot(forgeTask), forgeTask.inputItem);
		forgeTaskUI.SetTime(recipe.time);
		if(CandyCave.instance.identity.GetShouldAlwaysNotify()) {
			forge.NotifyMe(forgeTask);
		}
		forgeUILookup.Add(forgeTask, forgeTaskUI);
	}

	/// <summary>
	/// Creates the row elements for one task under forgeBox and returns them as a ForgeTaskUI. The
	/// row starts in its running state with the collect button hidden; CheckTimers swaps in the
	/// collect button once the task is ready.
	/// </summary>
	private ForgeTaskUI CreateForgeTaskUI(ForgeTask task, string id, int numTask, InventoryItem inputItem) {

		GUIElement taskBox = GUI.Create("enter-box.png", "enter-box.png", 0, 0, -4);
		taskBox.SetParent(forgeBox);
		// Rows stack downward by slot: slot 0 sits at y 0.2784, slot 1 at 0.132, slot 2 at
		// -0.0144.
		taskBox.SetFixedPosition(-0.06f, 0.2784f - 0.1464f * numTask);

		// reward
		GUIElement icon = Buttons.CreateItemButton(task.recipe.GetReward(inputItem), taskBox);

		// text
		GUIElement time = GUI.CreateText("0", 0, 0, -1);

		// button
		GUIElement collectBtn = GUI.Create("forge-collect-button.png", "forge-collect-button.png", 0, 0, -3);
		collectBtn.SetParent(taskBox);
		collectBtn.SetFixedPosition(0.186f, 0);
		collectBtn.scale = 1.15f;
		GUIElement collectText = GUI.CreateText("Collect!", 0, 0, -1);
		collectText.SetParent(collectBtn);
		collectText.SetFixedPosition(0, 0);
		collectText.FitTextInside(collectBtn, 10, 0.5f);

		time.SetParent(taskBox);
		time.SetFixedPosition(-0.11f, 0.02f);
		time.scale = 0.75f;

		// The loading bar is a static base with a left cap fixed at -0.0975, plus a stretchable
		// square and a right cap that SetLoadingBar moves as the task progresses.
		GUIElement tBase = GUI.Create("forge-loading-bar-static.png", "forge-loading-bar-static.png", 0, 0, -1);
		tBase.SetParent(taskBox);
		tBase.SetFixedPosition(-0.11f, -0.022f);
		GUIElement tStart = GUI.Create("forge-loading-circle-left.png", "forge-loading-circle-left.png", 0, 0, -1);
		tStart.SetParent(tBase);
		tStart.SetFixedPosition(-0.0975f, 0);
		GUIElement tBar = GUI.Create("forge-loading-bar-square.png", "forge-loading-bar-square.png", 0, 0, -2);
		tBar.SetParent(tBase);
		GUIElement tEnd = GUI.Create("forge-loading-circle-right.png", "forge-loading-circle-right.png", 0, 0, -3);
		tEnd.SetParent(tBase);

		icon.SetParent(taskBox);
		icon.SetFixedPosition(-0.3615f, -0.0015f);
		icon.scale = 0.6f;

		GUIElement diamond = GUI.Create("forge-notification-toggle-circle.png", "forge-notification-toggle-circle.png", 0, 0, -1);
		diamond.SetParent(taskBox);
		diamond.SetFixedPosition(0.263f, 0);
		diamond.scale = 1.4f;
		// Speed-up: the popup shows the gem cost, and its confirm callback spends the gems and
		// speeds the task up, or opens the premium bank when SpendGems returns false.
		diamond.onTouchUpInside += delegate(GUIElement sender) {
			int numGems = task.GetNumGemsToSpeedUp();
			CandyCave.popUp.SpendGems("SPENDGEMS_SPEEDUP", numGems, 0.3f, -100f, true, delegate {
				if(CandyCave.SpendGems(numGems)) {
					forge.SpeedUp(task);
				} else {
					CandyCave.OpenPremiumBank();
				}
			});
		};

		GUIElement diamondIcon = GUI.Create("forge-icon-clock.png", "forge-icon-clock-depressed.png", 0, 0, -1);
		diamondIcon.SetParent(diamond);
		diamondIcon.SetFixedPosition(0, 0);
		diamondIcon.passthrough = true;

		// notification
		GUIElement notifyToggle = GUI.CreateToggle("forge-icon-bell-inactive.png", "forge-icon-bell-inactive-depressed.png", "forge-icon-bell-active.png", 0, 0, -1, "forge-icon-bell-active-depressed.png");;
		notifyToggle.SetParent(taskBox);
		notifyToggle.SetFixedPosition(0.121f, 0);
		notifyToggle.SetToggleState(task.notificationSet);
		notifyToggle.scale = 1.1f;
		// Flips this task's notification: turning it on stores the wish on the task and asks the
		// forge to notify, turning it off clears the wish and cancels it.
		notifyToggle.onTouchUpInside += delegate(GUIElement sender) {
			if(!task.notificationSet) {
				task.SetShouldNotify(true);
				forge.NotifyMe(task);
			} else {
				task.SetShouldNotify(false);
				forge.CancelNotifyMe(task);
			}
		};
		// While always-notify is on, the bell is forced on and made passthrough so taps do not
		// reach it; UpdateTasksNotify changes both when the setting changes.
		notifyToggle.passthrough = CandyCave.instance.identity.GetShouldAlwaysNotify();
		notifyToggle.SetToggleState(CandyCave.instance.identity.GetShouldAlwaysNotify() || task.notificationSet);


		// hide collect b/c task isn't done
		collectBtn.hidden = true;
		collectText.hidden = true;

		ForgeTaskUI forgeTaskUI = new ForgeTaskUI(taskBox, time, collectBtn, collectText, diamond, notifyToggle, tStart, tBar, tEnd);

		// Collect only tears the row down when CompleteTask returns true; the ingredient rings are
		// then checked again because the inventory may have changed.
		collectBtn.onTouchUpInside += delegate(GUIElement sender) {
			if(forge.CompleteTask(task)) {
				forgeUILookup.Remove(task);
				Destroy(taskBox.gameObject);
				UpdateTasksNumber();
				CheckCanCraftCurrentRecipe();
			}
		};

		return forgeTaskUI;
	}
	
	/// <summary>
	/// Builds the overhead strip shown above both sections: an icon with the current task count
	/// over the MAX_FORGE total, and a holder with five slot dots that UpdateTaskOverview shows,
	/// colors and hides.
	/// </summary>
	private void CreateForgeOverviewUI() {
		GUIElement overview = GUI.Create("forge-overhead-container.png", "forge-overhead-container.png", 0.5f, 0f, 710f);
		overview.SetParent(parent);
		overview.SetFixedPosition(0, 0.85f);
		overview.scale = 1.3f;

		overviewTasksIcon = GUI.Create("forge-active-icon.png", "forge-active-icon.png", 0, 0, -1);
		overviewTasksIcon.SetParent(overview);
		overviewTasksIcon.SetFixedPosition(-0.3f, -0.065f);
		overviewTasksIcon.scale = 0.75f;
	
		overviewTasksNumber = GUI.CreateText("0", 0, 0, -2);
		overviewTasksNumber.SetParent(overview);
		overviewTasksNumber.SetFixedPosition(-0.3f, -0.065f);
		overviewTasksNumber.scale = 0.75f;
		overviewTasksNumber.SetText(""+forge.GetNumItemsBeingForged());
		GUIElement overviewTasksMaxNumber = GUI.CreateText(" / " + Forge.MAX_FORGE, 0, 0, -2);
		overviewTasksMaxNumber.SetParent(overview);
		overviewTasksMaxNumber.SetFixedPosition(-0.232f, -0.065f);
		overviewTasksMaxNumber.scale = 0.75f;

		GUIElement tasksBox = GUI.Create("forge-counter-holder.png", "forge-counter-holder.png", 0, 0, -1);
		tasksBox.SetParent(overview);
		tasksBox.SetFixedPosition(0, -0.035f);
		
		overviewTasks = new GUIElement[5];
		
		for(int i = 0; i < 5; i++) {
			GUIElement overviewTask = GUI.Create("loading-circle.png", "loading-circle.png", 0, 0, -1);
			overviewTask.SetParent(tasksBox);
			// Dots are spaced 0.0635 apart from -0.127, giving x positions -0.127, -0.0635, 0,
			// 0.0635 and 0.127.
			overviewTask.SetFixedPosition(-0.127f + i*0.0635f, 0.002f);
			overviewTask.scale = 0.6f;
			overviewTask.hidden = true;
			overviewTask.SetColor(PopUp.orange);
			overviewTasks[i] = overviewTask;
		}
	}

	/// <summary>
	/// Builds the forge section: the stone panel that holds task rows, its header, the
	/// always-notify switch, and rows for every task loaded in Start.
	/// </summary>
	private void CreateForgeUI() {
		
		forgeBox = GUI.Create("forge-stone.png", "forge-stone.png", 0.5f, 0.25f, 700f);
		forgeBox.SetParent(forgeParent);
		forgeBox.SetFixedPosition(0, 0.22f);
		forgeBox.scale = 1.1f;

		GUIElement header = GUI.Create("forge-header.png", "forge-header.png", 0.5f, 0.25f, -100f);
		header.SetParent(forgeParent);
		header.SetFixedPosition(0, 0.7f);
		header.scale = 1.25f;
		GUIElement headerText = GUI.CreateText("FORGE", 0, 0, -1);
		headerText.SetParent(header);
		headerText.SetFixedPosition(0, 0);
		headerText.scale = 0.7f;
		headerText.FitTextInside(header, 10f, 0.5f);

		notifyBase = GUI.Create("forge-notification-toggle-bar-active.png", "forge-notification-toggle-bar-active.png", 0, 0, -1);
		notifyBase.SetParent(forgeBox);
		notifyBase.SetFixedPosition(0.368f, 0.182f);
		notifyBase.scale = 1.1f;
		// Flips the stored always-notify setting, slides the switch to match, and then brings
		// every running task's bell in line through UpdateTasksNotify.
		notifyBase.onTouchUpInside += delegate(GUIElement sender) {
			if(CandyCave.instance.identity.GetShouldAlwaysNotify()) {
				CandyCave.instance.identity.SetShouldAlwaysNotify(false);
				SetAlwaysNotifyToggle(false);
			} else {
				CandyCave.instance.identity.SetShouldAlwaysNotify(true);
				SetAlwaysNotifyToggle(true);
			}
			UpdateTasksNotify();
		};

		notifyToggle = GUI.Create("forge-notification-toggle-circle.png", "forge-notification-toggle-circle.png", 0, 0, -1);
		notifyToggle.SetParent(notifyBase);
		notifyToggle.SetFixedPosition(-0.45f, 0);
		notifyToggle.passthrough = true;
		notifyToggle.scale = 1f;

		notifyIcon = GUI.Create("forge-notification-toggle-icon-active.png", "forge-notification-toggle-icon-active.png", 0, 0, -1);
		notifyIcon.SetParent(notifyBase);
		notifyIcon.SetFixedPosition(0.028f, 0);
		notifyIcon.passthrough = true;
		notifyIcon.scale = 1f;

		GUIElement notifyText = GUI.CreateText("NOTIFY_ALWAYS", 0, 0, -1);
		notifyText.SetColor(new Color(0.2f, 0.2f, 0.2f));
		notifyText.SetParent(forgeBox);
		notifyText.SetFixedPosition(0.368f, 0.3f);
		notifyText.FitTextInside(notifyBase, 0f, 0.5f);

		// Puts the switch knob and images in step with the stored setting right after creation.
		SetAlwaysNotifyToggle(CandyCave.instance.identity.GetShouldAlwaysNotify());

		for(int i = 0; i < Forge.MAX_FORGE; i++) {
			if(forge.itemsBeingForged[i] != null) {
				CreateUIForExistingTask(forge.itemsBeingForged[i]);
			}
		}
	}

	/// <summary>
	/// Builds the recipe section: the crafting panel for the selected recipe, the scroll holding
	/// one row per recipe set, and the draggable scroll bar.
	/// </summary>
	private void CreateRecipesUI() {

		GUIElement header = GUI.Create("forge-header.png", "forge-header.png", 0.5f, 0.25f, -100f);
		header.SetParent(recipeParent);
		header.SetFixedPosition(0, 0.7f);
		header.scale = 1.25f;
		GUIElement headerText = GUI.CreateText("RECIPES", 0, 0, -1);
		headerText.SetParent(header);
		headerText.SetFixedPosition(0, 0);
		headerText.scale = 0.7f;
		headerText.FitTextInside(header, 10f, 0.5f);

		GUIElement box = GUI.Create("item-information-box.png", "item-information-box.png", 0, 0, 0);
		box.SetParent(recipeParent);
		box.SetFixedPosition(0.25f, 0.3f);
		box.scale = 1.5f;
		// The box's own image is hidden; the ingredient boxes, symbols, reward, time and craft
		// button under it carry their own hidden flags and are revealed by ShowRecipeTask and
		// AddInputItem.
		box.hidden = true;

		GUIElement header2 = GUI.Create("forge-title-long.png", "forge-title-long.png", 0, 0, -1);
		header2.SetParent(box);
		header2.SetFixedPosition(0, 0.200f);
		header2.scale = 0.600f;
		
		activeRecipeHeader = GUI.CreateText(string.Empty, 0, 0, -1);
		activeRecipeHeader.SetParent(header2);
		activeRecipeHeader.SetFixedPosition(0, 0);

		inputItemBox = GUI.Create("small-item-box.png", "small-item-box.png", 0, 0, -1);
		inputItemBox.SetParent(box);
		inputItemBox.SetFixedPosition(0, 0);
		inputItemBox.scale = 0.5f;
		inputItemBox.hidden = true;

		inputItemHighlight = GUI.Create("item-highlight.png", "item-highlight.png", 0, 0, -1);
		inputItemHighlight.SetParent(inputItemBox);
		inputItemHighlight.SetFixedPosition(0, 0);
		inputItemHighlight.scale = 1.0f;
		inputItemHighlight.hidden = true;
		inputItemHighlight.passthrough = true;
		inputItemHighlight.SetColor(red);

		recipeItem1 = GUI.Create("small-item-box.png", "small-item-box.png", 0, 0, -1);
		recipeItem1.SetParent(box);
		recipeItem1.SetFixedPosition(0, 0);
		recipeItem1.scale = 0.5f;
		recipeItem1.hidden = true;

		recipeItem2 = GUI.Create("small-item-box.png", "small-item-box.png", 0, 0, -1);
		recipeItem2.SetParent(box);
		recipeItem2.SetFixedPosition(0, 0);
		recipeItem2.scale = 0.5f;
		recipeItem2.hidden = true;

		recipeItem3 = GUI.Create("small-item-box.png", "small-item-box.png", 0, 0, -1);
		recipeItem3.SetParent(box);
		recipeItem3.SetFixedPosition(0, 0);
		recipeItem3.scale = 0.5f;
		recipeItem3.hidden = true;
		
		// Starts with three null entries so ShowRecipeTask can assign by index and
		// ClearRecipeImages can pass each entry to DestroyImage.
		recipeItemImages = new List<GUIElement>{null, null, null};
		recipeItems = new List<GUIElement>{recipeItem1, recipeItem2, recipeItem3};

		plus1 = GUI.CreateText("+", 0, 0, -1);
		plus2 = GUI.CreateText("+", 0, 0, -1);
		equals = GUI.CreateText("=", 0, 0, -1);
		plus1.SetParent(box);
		plus2.SetParent(box);
		equals.SetParent(box);
		plus1.hidden = plus2.hidden = equals.hidden = true;
		plus1.scale = plus2.scale = equals.scale = 0.5f;
		UnityEngine.Color darkBrown = new UnityEngine.Color(186f/255f, 169f/255f, 119f/255f);
		plus1.SetColor(darkBrown);
		plus2.SetColor(darkBrown);
		equals.SetColor(darkBrown);
		equals.SetFixedPosition(-0.032f, 0);

		recipeReward = GUI.Create("item-general-invalid-icon.png", "item-general-invalid-icon.png", 0, 0, -1);
		recipeReward.SetParent(box);
		recipeReward.SetFixedPosition(0.06f, 0.003f);
		recipeReward.hidden = true;
		recipeReward.scale = 0.75f;

		craftBtn = GUI.Create("forge-button.png", "forge-button-depressed.png", 0, 0, -1);
		craftBtn.SetParent(box);
		craftBtn.SetFixedPosition(0.06f, -0.140f);
		GUIElement craftBtnText = GUI.CreateText("CRAFT", 0, 0, -1);
		craftBtnText.SetParent(craftBtn );
		craftBtnText.SetFixedPosition(0, 0);
		craftBtnText.FitTextInside(craftBtn, 20f, 0.5f);
		craftBtnText.passthrough = true;
		craftBtn.onTouchUpInside += delegate(GUIElement sender) {
			Craft();
		};
		craftBtn.hidden = true;
		craftBtnText.hidden = true;

		recipeTime = GUI.CreateText("00:00", 0, 0, -1);
		recipeTime.SetParent(box);
		recipeTime.SetFixedPosition(0.06f, 0.130f);
		// The time text is sized against the craft button so it matches that width; ShowRecipeTask
		// refits it after each change.
		recipeTime.FitTextInside(craftBtn, 0f, 0.2f);
		recipeTime.hidden = true;

		GUIElement backScroll = GUI.Create("forge-scroll.png", "forge-scroll.png", 0, 0, 0);
		backScroll.SetParent(recipeParent);
		backScroll.SetFixedPosition(0, 0.18f);
		backScroll.scale = 1.1f;

		GUIElement scrollRegion = GUI.Create("forge-scroll-bucket.png", "forge-scroll-bucket.png", 0, 0, -1);
		scrollRegion.SetParent(backScroll);
		scrollRegion.SetFixedPosition(-0.25f, 0.03f);
		// The bucket only sets the region the scroll view works in; its own image stays hidden.
		scrollRegion.hidden = true;

		recipesScrollBox = GUI.CreateScrollView(scrollRegion);
		recipeSetUIs = new Dictionary<string, ForgeRecipeSetUI>();
		// Set ids are sorted so the rows always appear in the same order, because each row's
		// height comes from how many rows exist before it.
		List<string> sets = new List<string>(RecipeSet.recipeSets.Keys);
		sets.Sort();
		foreach(string id in sets) {
			AddRecipeSetUI(RecipeSet.recipeSets[id]);
		}
		// Scroll bounds are computed only once every set row has been added.
		recipesScrollBox.CalculateScrollBounds();

		scrollBar = GUI.Create("forge-scroll-bar.png", "forge-scroll-bar.png", 0, 0, -2);
		scrollBar.SetParent(backScroll);
		scrollBar.SetFixedPosition(-0.02f, 0.04f);
		// Pressing the bar or its icon starts a drag; Update ends it on mouse button release.
		scrollBar.onTouchDownInside += delegate(GUIElement sender) {
			scrolling = true;
		};

		scrollIcon = GUI.Create("forge-scroll-icon.png", "forge-scroll-icon.png", 0, 0, -1);
		scrollIcon.SetParent(scrollBar);
		scrollIcon.SetFixedPosition(0, 0);
		scrollIcon.onTouchDownInside += delegate(GUIElement sender) {
			scrolling = true;
		};

		scrollBar.scale = 0.88f;
		scrolling = false;
	}

	/// <summary>
	/// Builds one recipe-set row inside the scroll: a header with the next reward, then per recipe
	/// an unknown-item box with a hidden ring and new tag, filled in with a tappable icon when the
	/// recipe is already known. Registers the row in recipeSetUIs, colors its rings, and returns
	/// the holder, or null for a null set.
	/// </summary>
	private GUIElement AddRecipeSetUI(RecipeSet set) {
		if(set != null) {
			GUIElement holder = GUI.Create("forge-recipe-set-holder.png", "forge-recipe-set-holder.png", 0, 0, -1);
			holder.SetParent(recipesScrollBox);
			// Rows stack down by 0.2 per existing row: the first at y 0.5, the second at 0.3, the
			// third at 0.1.
			holder.SetFixedPosition(0, 0.5f - 0.2f * recipeSetUIs.Count);
			holder.passthrough = true;

			GUIElement headerBack = GUI.Create("forge-recipe-header-sand.png", "forge-recipe-header-sand.png", 0, 0, -1);
			headerBack.SetParent(holder);
			headerBack.SetFixedPosition(0, 0.1f);

			List<GUIElement> recipeItemBoxes = new List<GUIElement>();
			List<GUIElement> rings = new List<GUIElement>();
			List<GUIElement> newTags = new List<GUIElement>();
			int i = 0;
			foreach(Recipe recipe in set.recipes) {
				GUIElement recipeItemBox = GUI.Create("item-general-unknown-icon.png", "item-general-unknown-icon.png", 0, 0, -2);
				recipeItemBox.SetParent(holder);
				// Recipes go into three columns at x -0.13, 0 and 0.13 chosen by i % 3, all at the
				// same height.
				recipeItemBox.SetFixedPosition(-0.13f+0.13f*(i%3), 0);
				recipeItemBox.scaleFactor = 40f/15f;
				recipeItemBox.scale = 0.7f;
				recipeItemBox.passthrough = true;
				
				GUIElement ring = GUI.Create("item-highlight.png", "item-highlight.png", 0, 0, -1);
				ring.SetParent(recipeItemBox);
				ring.SetFixedPosition(0, 0);
				ring.passthrough = true;
				ring.hidden = true;
				rings.Add(ring);

				GUIElement newTag = GUI.Create("forge-new-icon.png", "forge-new-icon.png", 0, 0, -4);
				newTag.SetParent(recipeItemBox);
				newTag.SetFixedPosition(0.07f, 0.07f);
				newTag.hidden = true;
				newTag.scale = 1.25f;
				newTag.transform.localRotation = Quaternion.Euler(0, 0, -30);
				newTags.Add(newTag);
				// Only recipes already in the recipe book get an icon, ring and tap handler; a
				// recipe that has not been used yet also shows its new tag.
				if(recipeBook.HasRecipe(recipe.id)) {
					InventoryItem item = recipe.GetReward(inputItem);
					GUIElement icon;
					if(item != null) {
						// An amount of 1 or less is replaced with -1 before the button is built,
						// both on the item GetReward returned and on the recipe's own amount.
						if(item.amount <= 1) {
							item.amount = -1;
						}
						icon = Buttons.CreateItemButton(item, recipeItemBox);
					} else {
						int amount = recipe.amount;
						if(amount <= 1) {
							amount = -1;
						}
						icon = Buttons.CreateItemButton(recipe.rewardID, recipeItemBox, recipe.tint, amount);
					}
					icon.SetFixedPosition(0, 0);
					icon.scale = 1;
					if(!recipeBook.HasUsedRecipe(recipe.id)) {
						newTag.hidden = false;
					}

					// The copy gives each tap handler its own recipe reference rather than the
					// loop variable.
					Recipe temp = recipe;
					icon.onTouchUpInside += delegate(GUIElement sender) {
						OnRecipeTouched(recipeItemBox, temp);
					};
					ring.hidden = false;
					ring.scale = 1;
				}
				i++;
				recipeItemBoxes.Add(recipeItemBox);
			}
			// The header names the next unclaimed reward: COLLECT until the collect reward is
			// taken, then MASTER until that is taken, else nothing. Gems win over candy; with no
			// reward the amount stays 0 and SetHeader hides the reward parts.
			int reward = 0;
			string reward_type = null;
			RecipeSetReward setReward = null;
			bool isGems = false;
			if(!recipeBook.HasGottenCollectedReward(set.id)) {
				reward_type = "COLLECT";
				setReward = set.collect;
			} else if(!recipeBook.HasGottenMasteredReward(set.id)) {
				reward_type = "MASTER";
				setReward = set.master;
			}
			if(setReward != null) {
				if(setReward.gems > 0) {
					reward = setReward.GetGemReward();
					isGems = true;
				} else if(setReward.candy > 0) {
					reward = setReward.GetCandyReward();
				}
			}

			GUIElement rewardIcon = GUI.Create("x.png", "x.png", 0, 0, -1);
			rewardIcon.scale = 0.23f;
			rewardIcon.SetParent(headerBack);
			rewardIcon.SetFixedPosition(0.18f, 0);
			GUIElement rewardAmount = GUI.CreateText(string.Empty, 0, 0, -1);
			rewardAmount.scale = 0.5f;
			rewardAmount.textAnchor = TextAnchor.MiddleRight;
			rewardAmount.SetParent(headerBack);
			rewardAmount.SetFixedPosition(0.16f, 0);
			GUIElement rewardText = GUI.CreateText(string.Empty, 0, 0, -1);
			rewardText.scale = 0.5f;
			rewardText.textAnchor = TextAnchor.MiddleLeft;
			rewardText.SetParent(headerBack);
			rewardText.SetFixedPosition(-0.20f, 0);

			ForgeRecipeSetUI ui = new ForgeRecipeSetUI(holder, headerBack, rewardIcon, rewardAmount, rewardText, recipeItemBoxes, rings, newTags);
			ui.SetHeader(reward_type, reward, isGems);


			// Tapping the header explains the next goal, collect before master, with its gem or
			// candy amount; it bounces either way.
			headerBack.onTouchUpInside += delegate(GUIElement sender) {
				if(!recipeBook.HasCollected(set.id)) {
					int amount = 0;
					string icon = null;
					if(set.collect.gems > 0) {
						icon = "diamond-xlarge.png";
						amount = set.collect.gems;
					} else {
						icon = "candy-xlarge.png";
						amount = set.collect.candy;
					}
					CandyCave.popUp.Info("COLLECT_INFO", icon, amount);
				} else if(!recipeBook.HasMastered(set.id)) {
					int amount = 0;
					string icon = null;
					if(set.master.gems > 0) {
						icon = "diamond-xlarge.png";
						amount = set.master.gems;
					} else {
						icon = "candy-xlarge.png";
						amount = set.master.candy;
					}
					CandyCave.popUp.Info("MASTER_INFO", icon, amount);
				}
				GUIElementEffects.BounceScaleUpDown(sender, 1.1f, 0.9f, 1, 0.4f);
			};
			recipeSetUIs.Add(set.id, ui);

			// check if can craft this recipe
			CheckCanCraftRecipe(set.id, null);

			return holder;
		}
		return null;
	}

	/// <summary>
	/// Refreshes a set's header after a reward has been claimed, choosing the next reward the same
	/// way AddRecipeSetUI does. When a reward remains, a change effect plays on the reward icon;
	/// when both are claimed, SetHeader(null, 0, false) hides the reward parts.
	/// </summary>
	private void SetSetReward(string id) {
		if(recipeSetUIs.ContainsKey(id)) {
			ForgeRecipeSetUI ui = recipeSetUIs[id];
			RecipeSet set = RecipeSet.Lookup(id);
			int reward = 0;
			string reward_type = null;
			RecipeSetReward setReward = null;
			if(!recipeBook.HasGottenCollectedReward(id)) {
				reward_type = "COLLECT";
				setReward = set.collect;
			} else if(!recipeBook.HasGottenMasteredReward(id)) {
				reward_type = "MASTER";
				setReward = set.master;
			}
			if(setReward != null) {
				if(setReward.gems > 0) {
					reward = setReward.GetGemReward();
				} else if(setReward.candy > 0) {
					reward = setReward.GetCandyReward();
				}
				GameObject effect = CandyCave.Instantiate("ElementChangeEffect", Vector3.zero, Quaternion.identity);
				effect.transform.parent = ui.rewardIcon.transform;
				effect.transform.localPosition = new Vector3(0, 0, -0.001f);
				ui.SetHeader(reward_type, reward, setReward.gems > 0);
			} else {
				ui.SetHeader(null, 0, false);
			}
		}
	}

	/// <summary>
	/// Fills the crafting panel with a recipe: old images are cleared, the time, name and reward
	/// preview are set, the ingredient boxes are laid out for 1 to 3 ingredients, and each
	/// ingredient gets an icon and a ring. A null recipe hides the time and symbols and drops the
	/// rings; it does not clear selectedRecipe.
	/// </summary>
	public void ShowRecipeTask(Recipe recipe) {
		ClearRecipeImages();
		if(recipe != null) {
			selectedRecipe = recipe;
			recipeTime.SetText(GetTimeAsString(recipe.time));
			recipeTime.FitTextInside(craftBtn, 0f, 0.2f);
			recipeTime.hidden = false;
			// The input box is hidden by default; only the layouts for a recipe with an inputID
			// reveal it again.
			SetInputItemHidden(true);
			selectedSet = recipeBook.GetSet(recipe.id);

			// Appending string.Empty turns a null reward name into an empty header instead of
			// null.
			activeRecipeHeader.text = recipe.GetRewardItemName() + string.Empty;
			activeRecipeHeader.scale = 0.67f;
			activeRecipeHeader.FitTextInside(activeRecipeHeader.transform.parent.GetComponent<GUIElement>(), 5f, 0.5f, false);

			RefreshRecipeRewardImage();

			equals.hidden = false;
			activeRecipeHeader.hidden = false;

			// Three vertical slots at y 0.115, -0.02 and -0.155 with plus signs at 0.047 and
			// -0.088 between them; when the recipe takes an input item, the input box takes the
			// top slot.
			int numRecipes = recipe.recipe.Count;
			if(numRecipes == 3) {
				recipeItem1.SetFixedPosition(-0.1f, 0.115f);
				recipeItem2.SetFixedPosition(-0.1f, -0.02f);
				recipeItem3.SetFixedPosition(-0.1f, -0.155f);
				plus1.hidden = plus2.hidden = false;
				plus1.SetFixedPosition(-0.1f, 0.047f);
				plus2.SetFixedPosition(-0.1f, -0.088f);
			} else if(numRecipes == 2) {
				if(recipe.inputID != null) {
					inputItemBox.SetFixedPosition(-0.1f, 0.115f);
					recipeItem1.SetFixedPosition(-0.1f, -0.02f);
					recipeItem2.SetFixedPosition(-0.1f, -0.155f);
					SetInputItemHidden(false);
					plus1.hidden = plus2.hidden = false;
					plus1.SetFixedPosition(-0.1f, 0.047f);
					plus2.SetFixedPosition(-0.1f, -0.088f);
				} else {
					// With two ingredients and no input, the second ingredient sits above the
					// first, at 0.07 and -0.07 with one plus at 0.
					recipeItem1.SetFixedPosition(-0.1f, -0.07f);
					recipeItem2.SetFixedPosition(-0.1f, 0.07f);
					plus1.hidden = false;
					plus2.hidden = true;
					plus1.SetFixedPosition(-0.1f, 0f);
				}
			} else if(numRecipes == 1) {
				if (recipe.inputID != null) {
					inputItemBox.SetFixedPosition(-0.1f, -0.07f);
					recipeItem1.SetFixedPosition(-0.1f, 0.07f);
					SetInputItemHidden(false);
					plus1.hidden = false;
					plus2.hidden = true;
					plus1.SetFixedPosition(-0.1f, 0f);
				} else {
					recipeItem1.SetFixedPosition(-0.1f, 0f);
					plus1.hidden = plus2.hidden = true;
				}
			}

			// A fresh dictionary each time, because the old rings were destroyed with their icons
			// in ClearRecipeImages.
			currentRecipeRings = new Dictionary<RecipeItem, GUIElement>();

			// craft & insufficient checks
			bool canCraft = forge.GetNumItemsBeingForged() < Forge.MAX_FORGE;
			for(int i = 0; i < numRecipes; i++) {
				recipeItemImages[i] = Buttons.CreateItemButton(recipe.recipe[i].id, recipeItems[i], recipe.recipe[i].amount);
				if(recipeItemImages[i] != null) {
					recipeItemImages[i].SetFixedPosition(0, 0);
					recipeItemImages[i].scale = 1;
					
					string id = recipe.recipe[i].id;
					InventoryItemDescription desc = InventoryItemDescription.Lookup(id);
					GUIElement holder = recipeItems[i];
					recipeItemImages[i].onTouchUpInside += delegate(GUIElement sender) {
						GUIElementEffects.BounceScaleUpDown(holder, 0.55f, 0.45f, 0.5f, 0.4f);
						CandyCave.popUp.ShowItemInfo(id, desc.name, desc.description, Color.white);
					};

					GUIElement ring = GUI.Create("item-highlight.png", "item-highlight.png", 0, 0, 0);
					ring.SetParent(recipeItemImages[i]);
					ring.SetFixedPosition(0, 0);
					ring.scale = 1;
					if(CandyCave.instance.inventory.Contains(recipe.recipe[i].id, recipe.recipe[i].amount)) {
						ring.SetColor(green);
					} else {
						ring.SetColor(red);
						canCraft = false;
					}
					ring.passthrough = true;
					currentRecipeRings.Add(recipe.recipe[i], ring);
				}
			}
			SetCraftBtnEnabled(canCraft);
		} else {
			recipeTime.hidden = true;
			currentRecipeRings = null;
			plus1.hidden = plus2.hidden = equals.hidden = true;
		}
	}

	private void ClearRecipeImages() {
		DestroyImage(rewardImage);
		foreach(GUIElement item in recipeItemImages) {
			DestroyImage(item);
		}
	}

	/// <summary>
	/// Reveals the craft button and its label the first time, then shows normal images and white
	/// text when enabled, grey images and grey text when not. The disabled branch does not change
	/// passthrough. The label is reached as the button's first child.
	/// </summary>
	private void SetCraftBtnEnabled(bool enabled) {
		if(craftBtn.hidden) {
			craftBtn.hidden = false;
			craftBtn.transform.GetChild(0).GetComponent<GUIElement>().hidden = false;
		}
		if(enabled) {
			craftBtn.SetImages("forge-button.png", "forge-button-depressed.png");
			craftBtn.passthrough = false;
			craftBtn.transform.GetChild(0).GetComponent<GUIElement>().SetColor(Color.white);
		} else {
			craftBtn.SetImages("forge-button-grey.png", "forge-button-grey.png");
			craftBtn.transform.GetChild(0).GetComponent<GUIElement>().SetColor(new Color(0.8f, 0.8f, 0.8f));
		}
	}

	/// <summary>
	/// Public so ForgeRecipeSetUI handlers can call it through the instance: shows the recipe in
	/// the crafting panel and bounces the tapped box.
	/// </summary>
	public void OnRecipeTouched(GUIElement recipeHolder, Recipe recipe) {
		ShowRecipeTask(recipe);
		GUIElementEffects.BounceScaleUpDown(recipeHolder, 0.85f, 0.65f, 0.7f, 0.5f);
	}

	/// <summary>
	/// Resolves a set and its row UI from a set id if that id has a row, otherwise from a recipe id
	/// through the recipe book; when neither resolves, the other overload does nothing.
	/// </summary>
	private void CheckCanCraftRecipe (string setID = null, string recipeID = null) {
		ForgeRecipeSetUI ui = null;
		RecipeSet set = null;
		if(setID != null && recipeSetUIs.ContainsKey(setID)) {
			set = RecipeSet.Lookup(setID);
			ui = recipeSetUIs[setID];
		} else if(recipeID != null) {
			set = recipeBook.GetSet(recipeID);
			ui = recipeSetUIs[set.id];
		}
		CheckCanCraftRecipe(set, ui);
	}

	/// <summary>
	/// Colors every ring of one set by asking RecipeCheck for each recipe without an input item.
	/// The list and the rings line up because both follow set.recipes in order.
	/// </summary>
	private void CheckCanCraftRecipe(RecipeSet set, ForgeRecipeSetUI ui) {
		if(set != null && ui != null) {
			List<bool> canCraft = new List<bool>();
			foreach(Recipe recipe in set.recipes) {
				canCraft.Add(forge.RecipeCheck(recipe.id, null, false) == null);
			}
			ui.SetRingsState(canCraft);
		}
	}

	/// <summary>
	/// Recolors the crafting panel after the inventory or slot count may have changed: ingredient
	/// rings by inventory contents, the reward ring by RecipeCheck with the current input, and the
	/// craft button off when any ingredient is missing or every forge slot is taken. Needs
	/// ShowRecipeTask to have built the rings first.
	/// </summary>
	private void CheckCanCraftCurrentRecipe() {
		if(selectedRecipe != null && currentRecipeRings != null) {
			bool canCraft = true;
			foreach(RecipeItem item in selectedRecipe.recipe) {
				if(currentRecipeRings.ContainsKey(item)) {
					if(CandyCave.instance.inventory.Contains(item.id, item.amount)) {
						currentRecipeRings[item].SetColor(green);
					} else {
						currentRecipeRings[item].SetColor(red);
						canCraft = false;
					}
				}
			}
			if(rewardHighlight != null) {
				rewardHighlight.SetColor((forge.RecipeCheck(selectedRecipe.id, inputItem, true) == null) ? green : red);
			}
			if(forge.GetNumItemsBeingForged() >= Forge.MAX_FORGE) {
				canCraft = false;
			}
			SetCraftBtnEnabled(canCraft);
		}
	}

	/// <summary>
	/// Recolors the rings of every set that has a row; ids without a row are skipped.
	/// </summary>
	private void CheckCanCraftAllRecipes() {
		foreach(string id in RecipeSet.recipeSets.Keys) {
			ForgeRecipeSetUI ui = null;
			RecipeSet set = null;
			if(id != null && recipeSetUIs.ContainsKey(id)) {
				set = RecipeSet.Lookup(id);
				ui = recipeSetUIs[id];
				CheckCanCraftRecipe(set, ui);
			}
		}
	}

	/// <summary>
	/// The recipe book records the claim first so SetSetReward then finds the next reward, or none.
	/// </summary>
	private void GetSetReward(RecipeSet set) {
		if(set != null) {
			recipeBook.GetSetReward(set.id);
			SetSetReward(set.id);
		}
	}

	/// <summary>
	/// Slides the knob to x 0.045 for on or -0.045 for off and the icon the other way by 0.028, and
	/// swaps the bar and icon images to their active or inactive versions once the knob has
	/// arrived.
	/// </summary>
	private void SetAlwaysNotifyToggle(bool on) {
		if(on) {
			notifyToggle.TransitionTo(0.4f, new Vector2(0.045f, 0), -99999f, Easing.Quintic.easeInOut, delegate(GUIElement toggle) {
				notifyBase.SetImages("forge-notification-toggle-bar-active.png", "forge-notification-toggle-bar-active.png");
				notifyIcon.SetImages("forge-notification-toggle-icon-active.png", "forge-notification-toggle-icon-active.png");
			});
			notifyIcon.TransitionTo(0.4f, new Vector2(-0.028f, 0), -99999f, Easing.Quintic.easeInOut, null);
		} else {
			notifyToggle.TransitionTo(0.4f, new Vector2(-0.045f, 0), -99999f, Easing.Quintic.easeInOut, delegate(GUIElement toggle) {
				notifyBase.SetImages("forge-notification-toggle-bar-inactive.png", "forge-notification-toggle-bar-inactive.png");
				notifyIcon.SetImages("forge-notification-toggle-icon-inactive.png", "forge-notification-toggle-icon-inactive.png");
			});
			notifyIcon.TransitionTo(0.4f, new Vector2(0.028f, 0), -99999f, Easing.Quintic.easeInOut, null);
		}
	}

	/// <summary>
	/// These four accessors read and write the flags on the instance set in Awake.
	/// </summary>
	public static bool CanOpen() {
		return instance.canOpen;
	}

	public static void SetCanOpen(bool canOpen) {
		instance.canOpen = canOpen;
	}

	public static bool CanExit() {
		return instance.canExit;
	}

	public static void SetCanExit(bool canExit) {
		instance.canExit = canExit;
	}

	/// <summary>
	/// Timers run first so the rows show the forge's latest state; a released mouse ends any scroll
	/// drag before UpdateScrollPosition runs, so on that frame the icon already follows the scroll
	/// view again.
	/// </summary>
	void Update() {
		CheckTimers ();
		if(Input.GetMouseButtonUp(0)) {
			scrolling = false;
		}
		UpdateScrollPosition();
		UpdateTaskOverview();
	}

	/// <summary>
	/// Both the icon and the count bounce, and the count text changes only in the bounce's
	/// callback, after the animation.
	/// </summary>
	private void UpdateTasksNumber() {
		GUIElementEffects.BounceScaleUpDown(overviewTasksIcon, 1.1f, 0.65f, 0.75f, 0.6f);
		GUIElementEffects.BounceScaleUpDown(overviewTasksNumber, 1.1f, 0.65f, 0.75f, 0.6f, delegate() {
			overviewTasksNumber.SetText(""+forge.GetNumItemsBeingForged());
		});
	}

	/// <summary>
	/// Keeps each overview dot in step with its slot every frame: an occupied slot's dot pops in
	/// once if hidden, is green and bounced while the task is ready, and orange otherwise. An empty
	/// slot starts one shrink animation that hides the dot, guarded by overviewShrinking.
	/// </summary>
	private void UpdateTaskOverview() {
		for(int i = 0; i < Forge.MAX_FORGE; i++) {
			if(forge.itemsBeingForged[i] != null) {
				overviewShrinking[i] = false;
				if(overviewTasks[i].hidden) {
					overviewTasks[i].hidden = false;
					GUIElement elem = overviewTasks[i];
					GUIElementEffects.BounceScaleUpDown(elem, 1.1f, 0.5f, 0.6f, 1.5f);
				}
				if(forge.itemsBeingForged[i].isReady) {
					GUIElementEffects.BounceScaleUpDown(overviewTasks[i], 0.8f, 0.4f, 0.6f, 0.4f);
					overviewTasks[i].SetColor(green);
				} else {
					overviewTasks[i].SetColor(PopUp.orange);
				}
			} else if(!overviewShrinking[i]) {
				overviewShrinking[i] = true;
				GUIElement elem = overviewTasks[i];
				GUIElementEffects.ScaleUpShrink(elem, 0.8f, 0.8f, delegate() {
					elem.hidden = true;
				});
			}
		}
	}

	/// <summary>
	/// Two-way link between the scroll icon and the scroll view. While dragging, the icon follows
	/// the pointer's height, is clamped to ±0.3275, and sets the scroll position; otherwise the
	/// icon follows the scroll position. Top 0.3275 maps to 0, middle 0 to 0.5, bottom -0.3275 to
	/// 1.
	/// </summary>
	private void UpdateScrollPosition() {
		if(scrolling) {
			Vector3 point = GUI.GetGUICamera().ScreenToWorldPoint(Input.mousePosition);
			scrollIcon.transform.position = new Vector3(scrollIcon.transform.position.x, point.y, scrollIcon.transform.position.z);
			if(scrollIcon.fixedPosition.y > 0.327500f) {
				scrollIcon.SetFixedPosition(0, 0.327500f);
			} else if(scrollIcon.fixedPosition.y < -0.327500f) {
				scrollIcon.SetFixedPosition(0, -0.327500f);
			}
			float percent = (scrollIcon.fixedPosition.y + 0.327500f)/0.655f*-1f + 1f;
			recipesScrollBox.SetScrollPosition(percent);
		} else {
			float percent = recipesScrollBox.GetScrollPosition();
			float iconPosition = (percent*0.655f - 0.327500f)*-1f;
			scrollIcon.SetFixedPosition(0, iconPosition);
		}
	}

	/// <summary>
	/// Brings the bell of every running, unfinished task with a row in line with the always-notify
	/// setting. With it on, each task is notified and its bell is locked on; with it off, tasks
	/// whose shouldNotify is false have the notification cancelled and their bell turned off, the
	/// others keep it on, and every bell is tappable again.
	/// </summary>
	private void UpdateTasksNotify() {
		ForgeTask task;
		bool shouldAlwaysNotify = CandyCave.instance.identity.GetShouldAlwaysNotify();
		for(int i = 0; i < Forge.MAX_FORGE; i++) {
			task = forge.itemsBeingForged[i];
			if(task != null && forgeUILookup.ContainsKey(task) && !task.isReady) {
				if(shouldAlwaysNotify) {
					forge.NotifyMe(task);
					forgeUILookup[task].notify.SetToggleState(true);
					forgeUILookup[task].notify.passthrough = true;
				} else {
					if(!task.shouldNotify) {
						forge.CancelNotifyMe(task);
						forgeUILookup[task].notify.SetToggleState(false);
					} else {
						forgeUILookup[task].notify.SetToggleState(true);
					}
					forgeUILookup[task].notify.passthrough = false;
				}
			}
		}
	}

	/// <summary>
	/// The static helper does nothing until Awake has set the instance.
	/// </summary>
	public static void Show(float speed = 1) {
		if(instance != null) {
			instance._Show(speed);
		}
	}
	
	/// <summary>
	/// Slides the screen in unless it is already showing or opening is blocked. Marks the inventory
	/// as in the forge so item taps come here, moves the scene camera to the forge, and rechecks
	/// every set and the current recipe because the inventory may have changed while hidden. The
	/// home button appears when the slide ends.
	/// </summary>
	public void _Show(float speed = 1) {
		if(!showing && canOpen) {
			InventoryUI.instance.SetShouldShowItemHighlight(true);
			InventoryUI.instance.isInForge = true;
			showing = true;
			moving = true;
			parent.TransitionTo(speed, showPos, -99999f, Easing.Quintic.easeInOut, delegate(GUIElement s) {
				moving = false;
				homeBtn.hidden = false;
			});
			SceneCam.GoToForge(speed, Easing.Linear.easeInOut);

			foreach(RecipeSet set in RecipeSet.recipeSets.Values) {
				CheckCanCraftRecipe(set.id, null);
			}
			CheckCanCraftCurrentRecipe();
		}
	}

	public static void Hide(float speed = 1) {
		if(instance != null) {
			instance._Hide(speed);
		}
	}
	
	/// <summary>
	/// Slides the screen out unless it is already hidden or exit is blocked, stops routing
	/// inventory taps here at once, and hides the home button when the slide ends.
	/// </summary>
	public void _Hide(float speed = 1) {
		if(showing && canExit) {
			InventoryUI.instance.isInForge = false;
			showing = false;
			moving = true;
			parent.TransitionTo(speed, hidePos, -99999f, Easing.Quintic.easeInOut, delegate(GUIElement s) {
				moving = false;
				homeBtn.hidden = true;
			});
		}
	}

	/// <summary>
	/// Slides the forge section in and the recipe section out over 0.4 seconds, relabels the switch
	/// RECIPES, and does nothing if the forge section is already shown.
	/// </summary>
	private void ShowForge() {
		if(!inForgeSection) {
			forgeSwitchText.SetText("RECIPES");
			forgeSwitchText.FitTextInside(forgeRecipeSwitch, 20f, 0.5f);
			inForgeSection = true;
			moving = true;
			forgeParent.TransitionTo(0.4f, showForgePos, -99999f, Easing.Quintic.easeInOut, delegate(GUIElement s) {
				moving = false;
			});
			recipeParent.TransitionTo(0.4f, hideRecipePos, -99999f, Easing.Quintic.easeInOut, null);
		}
	}

	/// <summary>
	/// The mirror of ShowForge: recipes in, forge out, switch labelled FORGE.
	/// </summary>
	private void ShowRecipes() {
		if(inForgeSection) {
			forgeSwitchText.SetText("FORGE");
			forgeSwitchText.FitTextInside(forgeRecipeSwitch, 20f, 0.5f);
			inForgeSection = false;
			moving = true;
			forgeParent.TransitionTo(0.4f, hideForgePos, -99999f, Easing.Quintic.easeInOut, delegate(GUIElement s) {
				moving = false;
			});
			recipeParent.TransitionTo(0.4f, showRecipePos, -99999f, Easing.Quintic.easeInOut, null);
		}
	}

	/// <summary>
	/// Lets the forge update its task timers, then refreshes each row that has a UI: a ready task
	/// shows zero time, the finished bar and the collect button; a running task shows remaining
	/// seconds and progress.
	/// </summary>
	private void CheckTimers() {
		forge.CheckForgeTimers ();
		if (forge.itemsBeingForged != null) {
			for(int i = 0; i < Forge.MAX_FORGE; i++) {
				if(forge.itemsBeingForged[i] != null) {
					if(forgeUILookup.ContainsKey(forge.itemsBeingForged[i])) {
						if(forge.itemsBeingForged[i].isReady) {
							forgeUILookup[forge.itemsBeingForged[i]].SetTime(0);
							forgeUILookup[forge.itemsBeingForged[i]].SetLoadingBar(1, true);
							// The argument is the collect button's hidden flag, so false shows it
							// and hides the speed-up circle and the bell.
							forgeUILookup[forge.itemsBeingForged[i]].SetCollectButtonVisibility(false);
						} else {
							forgeUILookup[forge.itemsBeingForged[i]].SetTime(forge.itemsBeingForged[i].GetRemainingSeconds());
							forgeUILookup[forge.itemsBeingForged[i]].SetLoadingBar(forge.itemsBeingForged[i].GetPercentDone(), false);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears a selected item image.
	/// </summary>
	private void DestroyImage(GUIElement element) {
		if(element != null) {
			Destroy(element.gameObject);
		}
	}

	/// <summary>
	/// Starts the selected recipe, then refreshes the panel and the set: the new tag is hidden once
	/// the recipe counts as used, and a congratulation popup opens when the set's master reward has
	/// become available. All set rings are rechecked last because crafting can use up shared
	/// ingredients.
	/// </summary>
	private void Craft() {
		if(selectedRecipe != null) {
			AddForgeItem(selectedRecipe.id);			
			CheckCanCraftCurrentRecipe();
			if(selectedSet != null) {
				// Read from recipeSetUIs with the indexer, so selectedSet is assumed to have a
				// row.
				ForgeRecipeSetUI ui = recipeSetUIs[selectedSet.id];
				if(recipeBook.HasUsedRecipe(selectedRecipe.id)) {
					int i = selectedSet.recipes.IndexOf(selectedRecipe);
					if(i > -1) {
						ui.SetUsed(true, i);
					}
				}
				if(recipeBook.CanGetMasterReward(selectedSet.id)) {
					int amount = 0;
					string icon = null;
					if(selectedSet.master.gems > 0) {
						icon = "diamond-xlarge.png";
						amount = selectedSet.master.gems;
					} else {
						icon = "candy-xlarge.png";
						amount = selectedSet.master.candy;
					}
					
					CandyCave.popUp.Congratulate("SET_MASTER_BLURB", "GET_REWARD", icon, amount, true, 0.5f, -100f, true, null, delegate() {
						GetSetReward(selectedSet);
					});
				}
				CheckCanCraftAllRecipes();
			}
		}
	}

	/// <summary>
	/// Formats a time into a string
	/// </summary>
	/// <returns>The seconds as string.</returns>
	public static string GetTimeAsString(float seconds) {
		// Fractions are truncated and hours appear only when non-zero. Example: 3725 seconds gives
		// 1 hour, 2 minutes and 5 seconds, shown as 01:02:05; 125 seconds gives 02:05.
		int sec = (int)seconds;
		int hours = sec/60/60;
		int min = sec%3600/60;
		int s = sec%3600%60;
		string text = string.Empty;
		if(hours > 0) {
			if(hours < 10) {
				text += "0";
			}
			text += hours+":";
		}
		if(min < 10) {
			text += "0";
		}
		text += min+":";
		if(s < 10) {
			text += "0";
		}
		text += s;
		return text;
	}

	/// <summary>
	/// Holds the elements of one task row so CheckTimers, UpdateTasksNotify and the collect handler
	/// can update the row after it is built.
	/// </summary>
	public class ForgeTaskUI {

		GUIElement container;
		GUIElement timer;
		public GUIElement collectButton;
		public GUIElement collectText;
		public GUIElement diamond;
		public GUIElement notify;
		public GUIElement tStart;
		public GUIElement tBar;
		public GUIElement tEnd;

		public ForgeTaskUI(GUIElement container, GUIElement timer, GUIElement collectButton, GUIElement collectText, GUIElement diamond, GUIElement notify,
			GUIElement tStart, GUIElement tBar, GUIElement tEnd) {
			this.container = container;
			// The row's container has its hidden flag set as soon as it is wrapped.
			this.container.hidden = true;
			this.timer = timer;
			this.collectButton = collectButton;
			this.collectText = collectText;
			this.diamond = diamond;
			this.notify = notify;
			this.tStart = tStart;
			this.tBar = tBar;
			this.tEnd = tEnd;
		}

		/// <summary>
		/// Switches a row between its two states: with isHidden false the collect button and text
		/// show while the speed-up circle, its clock icon and the bell hide, and with true the
		/// reverse.
		/// </summary>
		public void SetCollectButtonVisibility(bool isHidden) {
			collectButton.hidden = isHidden;
			collectText.hidden = isHidden;
			diamond.hidden = !isHidden;
			diamond.transform.GetChild(0).GetComponent<GUIElement>().hidden = !isHidden;
			notify.hidden = !isHidden;
		}

		public void SetTime(float seconds) {
			timer.SetText(ForgeUI.GetTimeAsString(seconds));
			// Fitted to the loading bar base, which is tBar's parent.
			timer.FitTextInside(tBar.transform.parent.GetComponent<GUIElement>(), 0f, 0.5f);
		}

		/// <summary>
		/// Grows the bar rightward from the fixed left cap at -0.0975 across a width of 0.195. At
		/// 50% the right cap is at 0, the square is centred halfway at -0.04875, and its x scale is
		/// 4.5. When done, the base switches to the finished image and the caps and square are
		/// hidden.
		/// </summary>
		public void SetLoadingBar(float percent, bool done = false) {
			if(!done) {
				float endX = -0.0975f+0.195f*percent;
				float barX = (-0.0975f+0.195f*percent/2f);
				tEnd.SetFixedPosition(endX, 0);
				tBar.SetFixedPosition(barX, 0);
				tBar.transform.localScale = new Vector3(9f*percent, 1, 1);
			} else {
				tBar.transform.parent.GetComponent<GUIElement>().SetImages("forge-loading-bar-finished.png", "forge-loading-bar-finished.png");
				tEnd.hidden = tStart.hidden = tBar.hidden = true;
			}
		}
	}

	/// <summary>
	/// Holds one set row's elements, with the recipe boxes, rings and new tags in the same order as
	/// the set's recipes, so an index from set.recipes addresses all three lists.
	/// </summary>
	public class ForgeRecipeSetUI {
		
		public GUIElement box, header, rewardIcon, rewardAmount, rewardText;
		private List<GUIElement> recipes, rings, tags;

		public ForgeRecipeSetUI(GUIElement box, GUIElement header, GUIElement rewardIcon, GUIElement rewardAmount, GUIElement rewardText, List<GUIElement> recipes, List<GUIElement> rings, List<GUIElement> tags) {
		  this.box = box;
		  this.header = header;
		  this.rewardIcon = rewardIcon;
		  this.rewardAmount = rewardAmount;
		  this.rewardText = rewardText;
		  this.recipes = recipes;
		  this.rings = rings;
		  this.tags = tags;
		}

		/// <summary>
		/// Reveals a newly learned recipe in its box: builds the icon the same way AddRecipeSetUI
		/// does, wires the tap to ForgeUI.OnRecipeTouched, shows the ring and the new tag, and
		/// plays an added effect on the icon. The guard skips indexes outside the list, such as -1
		/// from IndexOf.
		/// </summary>
		public void AddRecipe(Recipe recipe, int i, InventoryItem inputItem) {
			if(i > -1 && i < recipes.Count && recipes[i].transform.childCount > 0) {
				int amount = recipe.amount;
				InventoryItem item = recipe.GetReward(inputItem);
				GUIElement icon;
				if(item != null) {
					// The test reads the recipe's amount and, when it is 1 or less, writes -1 to
					// the item's amount.
					if(amount <= 1) {
						item.amount = -1;
					}
					icon = Buttons.CreateItemButton(item, recipes[i]);
				} else {
					if(amount <= 1) {
						amount = -1;
					}
					icon = Buttons.CreateItemButton(recipe.rewardID, recipes[i], recipe.tint, amount);
				}
				icon.SetParent(recipes[i]);
				icon.SetFixedPosition(0, 0);
				icon.scale = 1;

				icon.onTouchUpInside += delegate(GUIElement sender) {
					ForgeUI.instance.OnRecipeTouched(recipes[i], recipe);
				};

				rings[i].hidden = false;
				rings[i].scale = 1;
				tags[i].hidden = false;


				GameObject effect = CandyCave.Instantiate("RecipeAddedEffect", Vector3.zero, Quaternion.identity);
				effect.transform.parent = icon.transform;
				effect.transform.localPosition = new Vector3(0, 0, -0.001f);
			}
		}

		/// <summary>
		/// Expects at least as many entries in canCraft as there are rings; CheckCanCraftRecipe
		/// builds one entry per recipe in the set.
		/// </summary>
		public void SetRingsState(List<bool> canCraft) {
			for(int i = 0; i < rings.Count; i++) {
				if(canCraft[i]) {
					rings[i].SetColor(ForgeUI.green);
				} else {
					rings[i].SetColor(ForgeUI.red);
				}
			}
		}

		/// <param name="rewardType">Reward Type: "COLLECT", "MASTER", or null. Null indicates a colorless box (should use before claiming any rewards).</param>
		public void SetHeader(string rewardType, int amount, bool isGems) {
			// The icon and its scale are chosen first, diamond for gems and candy otherwise. With
			// an amount above zero, the amount, label and header colors are set: blue header with
			// dark green text for COLLECT, orange with dark orange text for MASTER, sand with
			// white text otherwise. With zero, the reward parts are hidden and the header becomes
			// a plain sand bar that lets taps pass through.
			string icon;
			if(isGems) {
				icon = "diamond-xlarge.png";
				rewardIcon.scale = 0.23f;
			} else {
				icon = "candy-small.png";
				rewardIcon.scale = 0.55f;
			}
			if(amount > 0) {
				rewardIcon.SetImages(icon, icon);
				rewardAmount.text = amount+"";
				rewardAmount.FitTextInside(header, 80f, 0.5f, false);
				rewardText.SetText(rewardType);
				rewardText.FitTextInside(header, 40f, 0.5f, false);
				if(rewardType == "COLLECT") {
					header.SetImages("forge-recipe-header-blue.png", "forge-recipe-header-blue.png");
					rewardText.SetColor(PopUp.darkGreen);
					rewardAmount.SetColor(PopUp.darkGreen);
				} else if(rewardType == "MASTER") {
					header.SetImages("forge-recipe-header-orange.png", "forge-recipe-header-orange.png");
					rewardText.SetColor(PopUp.darkOrange);
					rewardAmount.SetColor(PopUp.darkOrange);
				} else {
					header.passthrough = true;
					header.SetImages("forge-recipe-header-sand.png", "forge-recipe-header-sand.png");
					rewardText.SetColor(Color.white);
				}
			} else {
				rewardAmount.hidden = true;
				rewardIcon.hidden = true;
				rewardText.hidden = true;
				header.passthrough = true;
				header.SetImages("forge-recipe-header-sand.png", "forge-recipe-header-sand.png");
			}
		}

		/// <summary>
		/// The index follows set.recipes; a used recipe hides its new tag.
		/// </summary>
		public void SetUsed(bool used, int i) {
			tags[i].hidden = used;
		}
	}
}
