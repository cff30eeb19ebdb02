/*
 * Builds and tracks the game's popups, keeping at most one live popup of each kind in an array
 * indexed by PopUpTypes. Each public entry point first throws away a stale popup of its kind, one
 * whose isActive is false. If an active one is still there, the call returns null and shows
 * nothing. Otherwise it builds the visuals with one of the template methods, wraps them in a
 * PopUpData and stores that in the slot. Every template creates a container at y 0, lays out its
 * children and slides the container in with TransitionTo. Update polls every slot each frame, and
 * Awake must run before any popup request because it allocates the array.
 */
using UnityEngine;
using System;
using System.Collections;

public class PopUp : MonoBehaviour {
	
	//move speed for transition
	public static float moveSpeed;
	
	/// <summary>
	/// Each value indexes the popups array. size is the count sentinel (14 here) and must stay
	/// last, because Awake and Update size and walk the array by it.
	/// </summary>
	private enum PopUpTypes { InvFull, RateUs, NoFunds, Earned, Error, Loading, Multiplayer, Update, Unlock, Recipe, Congrats, Info, SpendGems, ItemInfo, size };
	//add a int for each type of popup you want to be able to create
	
	public static UnityEngine.Color darkOrange = new Color(0.89803f, 0.41568f, 0.0196f, 1.0f);
	public static UnityEngine.Color darkPink = new Color(0.804f, 0.188f, 0.188f,1.0f);
	public static UnityEngine.Color darkBlue = new Color(0.26666668f, 0.5294118f, 0.5294118f, 1.0f);
	public static UnityEngine.Color darkGreen = new Color(0.09803922f, 0.6f, 0.37254903f, 1.0f);
	
	/// <summary>
	/// pink and green tint the deny and accept buttons through SetColor in the item and recipe
	/// templates.
	/// </summary>
	public static UnityEngine.Color orange = new Color(0.99607843f, 0.6627451f, 0.06666667f, 1.0f);
	public static UnityEngine.Color pink = new Color(0.92941177f, 0.33333334f, 0.33333334f, 1.0f);
	public static UnityEngine.Color blue = new Color(0.4f, 0.6627451f, 0.6627451f, 1.0f);
	public static UnityEngine.Color green = new Color(0.13333334f, 0.92941177f, 0.59607846f, 1.0f);
	
	/// <summary>
	/// One slot per PopUpTypes value. Null means free. Non-null with isActive false is stale: the
	/// next request of that kind destroys it, or Update nulls it.
	/// </summary>
	private PopUpData[] popups;
	
	public GameObject starEffect;
	
	// Use this for initialization
	void Awake () {
		// The array is created here, so calling any popup method before Awake has run throws a
		// NullReferenceException on the slot lookup.
		moveSpeed = 0.5f;
		//create the array
		popups = new PopUpData[(int)PopUpTypes.size];
	}	
	
	// Update is called once per frame
	void Update () {
		// Walks all slots each frame. Empty slots are skipped, active ones are ticked, and
		// inactive ones are released.
		for(int i = 0; i < (int)PopUpTypes.size; i ++){
			if(popups[i] != null) {
				if(popups[i].isActive){
					// Only active popups get WaitForTimer each frame. The timer-driven kinds rely
					// on this call while timerOn is set.
					popups[i].WaitForTimer();
				}  else {
					// Only the reference is dropped here, without DestroySelf. A request method
					// that runs first in the same frame takes the other path, destroying the stale
					// popup before replacing it.
					popups[i] = null;							
				}
			}
		}	
	}
	
	/// <summary>
	/// Shows a timed inventory-full banner through InventoryTemplate and returns its container, or
	/// null if one is already active.
	/// </summary>
	public GUIElement InventoryFull(float duration = 1f, float positionFromTop = 0.5f, float depth = -100f, System.Action onComplete = null) {
		// A popup that has gone inactive but has not yet been cleared by Update is destroyed and
		// freed, so a new one can take the slot right away.
		if(popups[(int)PopUpTypes.InvFull] != null && !popups[(int)PopUpTypes.InvFull].isActive) {
			popups[(int)PopUpTypes.InvFull].DestroySelf();
			popups[(int)PopUpTypes.InvFull] = null;
		}
		// Builds only into an empty slot. A still-active popup of this kind makes the call return
		// null.
		if(popups[(int)PopUpTypes.InvFull] == null) {
			PopUpData invFull = new PopUpData(true, duration, null, null, onComplete);
			// timerOn is flipped only in the slide-in completion, so the timer flag stays false
			// while the banner is moving. With the default positionFromTop of 0.5, the container
			// travels from y 0 to y 1.0.
			GUIElement blank = InventoryTemplate("INVENTORY_FULL", depth, positionFromTop, delegate() {
				invFull.timerOn = true;
			});
			invFull.SetGUIElement(blank);
			popups[(int)PopUpTypes.InvFull] = invFull;
			return blank;
		}
		return null;
	}
	
	/// <summary>
	/// Asks the player to rate the game. Accept opens the store page, runs onAccept, then destroys
	/// the popup. The X button only destroys it.
	/// </summary>
	public GUIElement RateUs(float positionFromTop = 0.5f, float depth = -100f, bool dimmer = true, System.Action onAccept = null) {
		if(popups[(int)PopUpTypes.RateUs] != null && !popups[(int)PopUpTypes.RateUs].isActive) {
			popups[(int)PopUpTypes.RateUs].DestroySelf();
			popups[(int)PopUpTypes.RateUs] = null;
		}
		if(popups[(int)PopUpTypes.RateUs] == null) {
			// Not timer-driven and has a zero duration, so this popup ends only through one of its
			// two button callbacks.
			PopUpData rateUs = new PopUpData(false, 0f, null, null, null);
			GUIElement prompt = ButtonPromptTemplate("LIKE_GAME_BLURB", "RATE_US", depth, positionFromTop, delegate() {
				OpenAppStore();
				if(onAccept != null) {
					onAccept();
				}
				rateUs.DestroySelf();
			},
			delegate() {
				rateUs.DestroySelf();
			}, null, false);
			// The dimmer is parented under the prompt by CreateDimmer and registered with
			// SetDimmer so the PopUpData knows about it.
			if(dimmer) {
				GameObject dim = CreateDimmer(prompt);
				rateUs.SetDimmer(dim);
			}
			rateUs.SetGUIElement(prompt);
			popups[(int)PopUpTypes.RateUs] = rateUs;
		}
		return null;
	}
	
	/// <summary>
	/// Timed banner for a failed purchase. The message depends on gems and itemID, and the
	/// completion callback may open a bank screen afterwards.
	/// </summary>
	public GUIElement InsuffientFunds(float duration = 1f, float positionFromTop = 0.5f, float depth = -100f, bool gems = false, bool dimmer = false, bool openBankOnComplete = true, System.Action onComplete = null, string itemID = null) {
		if(popups[(int)PopUpTypes.NoFunds] != null && !popups[(int)PopUpTypes.NoFunds].isActive) {
			popups[(int)PopUpTypes.NoFunds].DestroySelf();
			popups[(int)PopUpTypes.NoFunds] = null;
		}
		if(popups[(int)PopUpTypes.NoFunds] == null) {
			// The caller's onComplete always runs before any bank screen is opened.
			PopUpData noFunds = new PopUpData(true, duration, null, null, delegate() {
				if(onComplete != null) {
					onComplete();
				}
				// A bank opens only when openBankOnComplete is true and no itemID was given, with
				// gems choosing the premium bank. For example, gems=true with itemID "ABC" shows
				// the gem message but opens no bank.
				if(openBankOnComplete && itemID == null) {
					if(gems) {
						CandyCave.OpenPremiumBank();
					} else {
						CandyCave.OpenBank();
					}
				}
			});
			
			// gems takes priority over itemID. With neither set, the candy message key is used.
			string message = "INSUFFICIENT_FUNDS_CANDY";
			if(gems) {
				message = "INSUFFICIENT_FUNDS_GEMS";
			} else if(itemID != null) {
				string itemName = null;
				// The item name comes from its description through ReplaceAdjectives. If Lookup
				// returns null, the localized "TYPE_" + itemID entry is used instead; itemID "ABC"
				// reads key "TYPE_ABC".
				InventoryItemDescription description = InventoryItemDescription.Lookup(itemID);
				if(description != null) {
					itemName = InventoryItem.ReplaceAdjectives(description.name, null);
				} else {
					Hashtable typeData = GUI.LocalStringData("TYPE_" + itemID);
					itemName = (string)typeData["text"];
				}
				Hashtable itemData = GUI.LocalStringData("INSUFFICIENT_FUNDS_ITEM");
				// The localized prefix and the item name are joined with one space, and the result
				// is passed to InventoryTemplate as the message.
				message = itemData["text"] + " " + itemName;
			}
			
			GUIElement blank = InventoryTemplate(message, depth, positionFromTop, delegate() {
				noFunds.timerOn = true;
			});
			if(dimmer) {
				GameObject dim = CreateDimmer(blank);
				noFunds.SetDimmer(dim);
			}
			noFunds.SetGUIElement(blank);
			popups[(int)PopUpTypes.NoFunds] = noFunds;
			return blank;
		}
		return null;
	}
	
	/// <summary>
	/// Builds its layout inline rather than through a template, and returns the background rather
	/// than the container. The container itself is handed to the PopUpData constructor instead of
	/// going through SetGUIElement.
	/// </summary>
	public GUIElement CurrencyEarned(int numEarned, bool isGems = false, float duration = 1f, float positionFromTop = 0.5f, float depth = -100f, System.Action onComplete = null) {
		if(popups[(int)PopUpTypes.Earned] != null && !popups[(int)PopUpTypes.Earned].isActive) {
			popups[(int)PopUpTypes.Earned].DestroySelf();
			popups[(int)PopUpTypes.Earned] = null;
		}
		if(popups[(int)PopUpTypes.Earned] == null) {
			// Created at y 0, then slid to positionFromTop + 0.5 further down, just like the
			// templates.
			GUIElement container = GUI.CreateContainer(0.5f,0f, depth);
			container.hidden = true;
			
			GUIElement background = GUI.Create("level-complete-home-blank.png","level-complete-home-blank.png",0f, 0f, 0f);
			background.transform.localScale = new Vector3(1.15f,1.5f,1f);
			background.SetParent(container);
			background.SetPosition(0.5f, 0);
			
			GUIElement icon = GUI.Create("candy-icon1.png","candy-icon1.png",0f, 0f, -1f);
			icon.scale = 0.8f;
			icon.SetParent(background);
			icon.SetFixedPosition(0,-0.07f);
			
			//create text container
			GUIElement textContainer = GUI.CreateContainer(0f, 0f, 0f);
			textContainer.scale = 9.9f;
			textContainer.SetParent(background);
			textContainer.SetFixedPosition(0,0.025f);
			
			// Starts with the candy key. isGems swaps both the text key and the icon to their gem
			// versions.
			GUIElement messageTextElement = GUI.CreateText("EARNED_CANDY", 0f,0f,-1f);
			if(isGems) {
				messageTextElement.SetText("EARNED_GEMS");
				icon.SetImages("diamond-icon1.png","diamond-icon1.png");
			}
			// Appends the amount. numEarned 50 gives the localized earned text, a space, and "50".
			messageTextElement.text = messageTextElement.text + " " + numEarned;
			messageTextElement.scale = 0.85f;
			messageTextElement.SetParent(background);
			messageTextElement.SetFixedPosition(0, 0.025f);
			messageTextElement.FitTextInside(textContainer,0,0.5f, true);
			
			// The shadow copy is made after the amount is appended, because CreateUnderText copies
			// the text only once.
			CreateUnderText(messageTextElement, darkPink, -.5f);
			
			PopUpData earned = new PopUpData(true, duration, container, null, onComplete);
			// The timer flag is set only when the slide-in ends, the same as in InventoryFull.
			container.TransitionTo(moveSpeed,new Vector2(0.5f,positionFromTop+0.5f),-99999f,Easing.Quintic.easeInOut, delegate(GUIElement self){
				earned.timerOn = true;
			});
			popups[(int)PopUpTypes.Earned] = earned;
			return background;
		}
		return null;
	}
	
	/// <summary>
	/// Timed error banner through ErrorTemplate. Apart from the template used, it follows the same
	/// slot and timer rules as InventoryFull.
	/// </summary>
	public GUIElement Error(string errorMessage, float duration = 1f, float positionFromTop = 0.5f, float depth = -100f, System.Action onComplete = null) {
		if(popups[(int)PopUpTypes.Error] != null && !popups[(int)PopUpTypes.Error].isActive) {
			popups[(int)PopUpTypes.Error].DestroySelf();
			popups[(int)PopUpTypes.Error] = null;
		}
		if(popups[(int)PopUpTypes.Error] == null) {
			PopUpData error = new PopUpData(true, duration, null, null, onComplete);
			GUIElement blank = ErrorTemplate(errorMessage, depth, positionFromTop, delegate() {
				error.timerOn = true;
			});
			error.SetGUIElement(blank);
			popups[(int)PopUpTypes.Error] = error;
			return blank;
		}
		return null;
	}
	
	/// <summary>
	/// Confirms entering or leaving the tutorial. enter selects both the message key and whether
	/// CandyCave.StartTutorial or EndTutorial runs on accept.
	/// </summary>
	public GUIElement LoadingTutorial(bool enter = true, float positionFromTop = 0.5f, float depth = -100f, System.Action onComplete = null) {
		if(popups[(int)PopUpTypes.Loading] != null && !popups[(int)PopUpTypes.Loading].isActive) {
			popups[(int)PopUpTypes.Loading].DestroySelf();
			popups[(int)PopUpTypes.Loading] = null;
		}
		if(popups[(int)PopUpTypes.Loading] == null) {
			string message = "LOAD_TUTORIAL";
			if(!enter) {
				message = "END_TUTORIAL";
			}
			// The dimmer is created up front and given to the PopUpData constructor instead of
			// SetDimmer. It is then reparented under the prompt at local z 1.0001.
			GameObject dim = GUI.CreateDimmer(1);
			PopUpData loading = new PopUpData(false, 0f, null, dim, onComplete);
			GUIElement prompt = ButtonPromptTemplate(message, "CONFIRM", depth, positionFromTop, delegate() {
				if(enter) {
					CandyCave.StartTutorial();
				} else {
					CandyCave.EndTutorial();
				}
				// Marking the popup inactive before DestroySelf lets Update drop the slot, and
				// lets a later call build a new prompt instead of returning null.
				loading.isActive = false;
				loading.DestroySelf();
			},
			delegate() {
				// Only the decline path fades the dimmer, with a 0.1 crossfade to "FadeDimmerOut"
				// on its Animation component.
				dim.animation.CrossFade("FadeDimmerOut", 0.1f);
				loading.isActive = false;
				loading.DestroySelf();
			}, null, false);
			dim.transform.parent = prompt.transform;
			dim.transform.localPosition = new Vector3(0,0,1.0001f);
			
			loading.SetGUIElement(prompt);
			popups[(int)PopUpTypes.Loading] = loading;
			return prompt;
		}
		// A refused request logs the popup that still occupies the slot before returning null.
		CandyCave.Log(popups[(int)PopUpTypes.Loading]);
		return null;
	}
	
	/// <summary>
	/// Two-step prompt held under one hidden square parent. Accepting the first panel slides it
	/// away and shows an info panel, and onAccept runs only when that second panel is dismissed.
	/// </summary>
	public GUIElement MultiplayerPrompt(float positionFromTop = 0.5f, float depth = -100f, bool dimmer = true, System.Action onAccept = null) {
		if(popups[(int)PopUpTypes.Multiplayer] != null && !popups[(int)PopUpTypes.Multiplayer].isActive) {
			popups[(int)PopUpTypes.Multiplayer].DestroySelf();
			popups[(int)PopUpTypes.Multiplayer] = null;
		}
		if(popups[(int)PopUpTypes.Multiplayer] == null) {
			GUIElement parent = GUI.Create("square.png", "square.png", 0.5f, 0.5f, 0f);
			parent.hidden = true;
			PopUpData multiplayer = new PopUpData(false, 1f, parent, null, null);
			
			GUIElement prompt = ButtonPromptTemplate("MULTIPLAYER_BLURB", "MULTIPLAYER_EXPLAIN", depth, positionFromTop, delegate() {
				GUIElement firstPrompt = parent.transform.GetChild(0).GetComponent<GUIElement>();
				GUIElement info = InfoTemplate("MULTIPLAYER_BLURB_2", depth, positionFromTop, delegate() {
					if(onAccept != null) {
						onAccept();
					}
					multiplayer.DestroySelf();
				});
				info.SetParent(parent);
				// The first prompt slides back to y 0 while the new info panel slides in under the
				// same parent.
				firstPrompt.TransitionTo(moveSpeed, new Vector2(0.5f, 0f), -99999f, Easing.Quintic.easeInOut, null);
			},
			delegate() {
				// The X on the first panel destroys the whole popup without running onAccept.
				multiplayer.DestroySelf();
			}, null, false);
			prompt.SetParent(parent);
			
			if(dimmer) {
				GameObject dim = GUI.CreateDimmer(1);
				dim.transform.parent = parent.transform;
				dim.transform.localPosition = new Vector3(0,0,1.0001f);
				multiplayer.SetDimmer(dim);
			}
			
			popups[(int)PopUpTypes.Multiplayer] = multiplayer;
			return parent;
		}
		return null;
	}
	
	/// <summary>
	/// Asks for an app update. Both buttons run onComplete and destroy the popup, and only accept
	/// opens the store page first.
	/// </summary>
	public GUIElement UpdateVersion(float positionFromTop = 0.5f, float depth = -100f, bool dimmer = true, System.Action onComplete = null) {
		if(popups[(int)PopUpTypes.Update] != null && !popups[(int)PopUpTypes.Update].isActive) {
			popups[(int)PopUpTypes.Update].DestroySelf();
			popups[(int)PopUpTypes.Update] = null;
		}
		if(popups[(int)PopUpTypes.Update] == null) {
			// The container is fixed at depth -100. The depth parameter goes only to the prompt
			// inside it.
			GUIElement container = GUI.CreateContainer(0.5f,0.5f, -100f);
			PopUpData update = new PopUpData(false, 1f, container, null, null);
		
			GUIElement button = ButtonPromptTemplate("UPDATE_BLURB", "UPDATE", depth, positionFromTop, delegate() {
				OpenAppStore();
				if(onComplete != null) {
					onComplete();
				}
				update.DestroySelf();
			},
			delegate() {
				if(onComplete != null) {
					onComplete();
				}
				update.DestroySelf();
			}, null, false);
			button.SetParent(container);
			
			if(dimmer) {
				GameObject dim = GUI.CreateDimmer(1);
				dim.transform.parent = container.transform;
				dim.transform.localPosition = new Vector3(0,0,1.0001f);
			}
			
			popups[(int)PopUpTypes.Update] = update;
			
			return container;
		}
		return null;
	}
	
	public GUIElement UnlockWithItem(string itemID, float numGems, float numItems, float positionFromTop = 0.3f, float depth = -100f, bool dimmer = true, System.Action onAcceptItem = null, System.Action onAcceptGem = null) {
		if(popups[(int)PopUpTypes.Unlock] != null && !popups[(int)PopUpTypes.Unlock].isActive) {
			popups[(int)PopUpTypes.Unlock].DestroySelf();
			popups[(int)PopUpTypes.Unlock] = null;
		}
		if(popups[(int)PopUpTypes.Unlock] == null) {
			// SpendItemOrGemTemplate reads text[0] for both the header and the accept label, and
			// text[1] for the subtext, so both entries must exist.
			string[] text = new string[] { "UNLOCK_TEXT_1", "UNLOCK_TEXT_2" };
			PopUpData unlock = new PopUpData(false, 0f, null, null, null);
			// Accept runs onAcceptItem, then destroys the popup. Decline only destroys it.
			GUIElement prompt = SpendItemOrGemTemplate(itemID, numItems, depth, positionFromTop, text, delegate() {
				if(onAcceptItem != null) {
					onAcceptItem();
				}
				unlock.DestroySelf();
			},
			delegate() {
				unlock.DestroySelf();
			}, null);
			if(dimmer) {
				GameObject dim = CreateDimmer(prompt);
				unlock.SetDimmer(dim);
			}
			unlock.SetGUIElement(prompt);
			popups[(int)PopUpTypes.Unlock] = unlock;
		}
		return null;
	}
	
	/// <summary>
	/// Offers a recipe through AddRecipeTemplate with a count of 1. Each button runs its caller
	/// callback before DestroySelf.
	/// </summary>
	public GUIElement AddRecipe(string recipeID, float positionFromTop = 0.3f, float depth = -100f, bool dimmer = true, System.Action onAccept = null, System.Action onDecline = null) {
		if(popups[(int)PopUpTypes.Recipe] != null && !popups[(int)PopUpTypes.Recipe].isActive) {
			popups[(int)PopUpTypes.Recipe].DestroySelf();
			popups[(int)PopUpTypes.Recipe] = null;
		}
		if(popups[(int)PopUpTypes.Recipe] == null) {
			string text = "ADD_RECIPE";
			PopUpData recipe = new PopUpData(false, 0f, null, null, null);
			GUIElement prompt = AddRecipeTemplate(recipeID, 1f, text, depth, positionFromTop, delegate() {
				if(onAccept != null) {
					onAccept();
				}
				recipe.DestroySelf();
			},
			delegate() {
				if(onDecline != null) {
					onDecline();
				}
				recipe.DestroySelf();
			}, null);
			if(dimmer) {
				GameObject dim = CreateDimmer(prompt);
				recipe.SetDimmer(dim);
			}
			recipe.SetGUIElement(prompt);
			popups[(int)PopUpTypes.Recipe] = recipe;
		}
		return null;
	}
	
	/// <summary>
	/// Congratulation prompt, optionally with a currency plaque, a dimmer and a stars effect, all
	/// grouped under one hidden square container that is returned.
	/// </summary>
	public GUIElement Congratulate(string congratsText, string acceptText, string currencyImage = null, int currencyAmount = (-1), bool stars = true, float positionFromTop = 0.5f, float depth = -100f, bool dimmer = true, System.Action onComplete = null, System.Action onAccept = null) {
		if(popups[(int)PopUpTypes.Congrats] != null && !popups[(int)PopUpTypes.Congrats].isActive) {
			popups[(int)PopUpTypes.Congrats].DestroySelf();
			popups[(int)PopUpTypes.Congrats] = null;
		}
	
		if(popups[(int)PopUpTypes.Congrats] == null) {
			GUIElement container = GUI.Create("square.png", "square.png" ,0.5f, 0.5f, 0f);
			container.hidden = true;
			PopUpData congrats = new PopUpData(false, 1f, container, null, null);
			
			// The third delegate is the template's onCompleteMove, so onComplete fires when the
			// slide-in ends, not when the popup is dismissed.
			GUIElement button = ButtonPromptTemplate(congratsText,  acceptText, depth, positionFromTop, delegate() {
				if(onAccept != null) {
					onAccept();
				}
				congrats.DestroySelf();
			},
			delegate() {
				congrats.DestroySelf();
			},
			delegate() {
				if(onComplete != null) {
					onComplete();
				}
			}, false);
			button.SetParent(container);
			
			// The plaque, with its icon and amount, is built only when currencyImage is non-null.
			// It is parented to the button so it moves with the prompt.
			if(currencyImage != null) {
				GUIElement plaque = GUI.Create("forge-header.png","forge-header.png", 0f, 0f, 98f);
				plaque.SetParent(button);
				plaque.SetFixedPosition(0.18f, 1.12f);
				plaque.scale = 1.5f;
				
				GUIElement currency = GUI.Create(currencyImage,currencyImage, 0f, 0f, -1f);
				GUIElement number = GUI.CreateText(currencyAmount+ string.Empty, 0f, 0f, -1f);
				
				currency.SetParent(plaque);
				number.SetParent(plaque);
				currency.SetFixedPosition(0.06f, -0.004f);
				number.SetFixedPosition(0.02f, -0.004f);
				number.FitTextInside(plaque,50,0.5f, true);
				// Image names without "diamond" move the icon from x 0.06 to 0.07. For example,
				// "candy-icon1.png" ends at 0.07, while "diamond-icon1.png" stays at 0.06.
				if(!currencyImage.Contains("diamond")) {
					currency.SetFixedPosition(0.07f,-0.004f);
				}
				currency.scale = 0.4f;
				
				number.textAnchor = TextAnchor.MiddleRight;
			}
			
			if(dimmer) {
				GameObject dim = GUI.CreateDimmer(1);
				dim.transform.parent = container.transform;
				// This dimmer sits at local z 1.0004 under the container and is registered with
				// SetDimmer.
				dim.transform.localPosition = new Vector3(0,0,1.0004f);
				congrats.SetDimmer(dim);
			}
			
			if(stars) {
				// The effect is spawned through CandyCave.Instantiate, then reparented to the
				// button and given local position (0, 1, 1.0001), so it follows the prompt.
				GameObject starsEffect = CandyCave.Instantiate("StarsCongratsEffect", Vector3.zero + new Vector3(0f, positionFromTop - 0.5f, 0f), Quaternion.identity, false);
				starsEffect.transform.parent = button.transform;
				starsEffect.transform.localPosition = new Vector3(0f, 1f, 1.0001f);
			}

			popups[(int)PopUpTypes.Congrats] = congrats;
			return container;		
		}
		
		return null;
	}
	
	/// <summary>
	/// Same plaque layout as Congratulate, parented to the prompt, so it moves with the
	/// slide-in.
	/// </summary>
	public GUIElement Info(string info, string currencyImage = null, int currencyAmount = (-1), float positionFromTop = 0.3f, float depth = -100f, bool dimmer = true, System.Action onDismiss = null) {
		if(popups[(int)PopUpTypes.Info] != null && !popups[(int)PopUpTypes.Info].isActive) {
			popups[(int)PopUpTypes.Info].DestroySelf();
			popups[(int)PopUpTypes.Info] = null;
		}
		if(popups[(int)PopUpTypes.Info] == null) {
			// Not timer-driven, so it ends only when InfoTemplate's X button runs the dismiss
			// delegate.
			PopUpData infoPopup = new PopUpData(false, 0f, null, null, null);
			GUIElement prompt = InfoTemplate(info, depth, positionFromTop, delegate() {
				if(onDismiss != null) {
					onDismiss();
				}
				infoPopup.DestroySelf();
			});
			
			if(currencyImage != null) {
				GUIElement plaque = GUI.Create("forge-header.png","forge-header.png", 0f, 0f, 98f);
				plaque.SetParent(prompt);
				plaque.SetFixedPosition(0.18f, 1.12f);
				plaque.scale = 1.5f;
				
				GUIElement currency = GUI.Create(currencyImage,currencyImage, 0f, 0f, -1f);
				GUIElement number = GUI.CreateText(currencyAmount+ string.Empty, 0f, 0f, -1f);
				
				currency.SetParent(plaque);
				number.SetParent(plaque);
				currency.SetFixedPosition(0.06f, -0.004f);
				number.SetFixedPosition(0.02f, -0.004f);
				number.FitTextInside(plaque,50,0.5f, true);
				// Same icon x adjustment as in Congratulate: image names without "diamond" sit at
				// 0.07.
				if(!currencyImage.Contains("diamond")) {
					currency.SetFixedPosition(0.07f,-0.004f);
				}
				currency.scale = 0.4f;
				
				number.textAnchor = TextAnchor.MiddleRight;
			}
			
			if(dimmer) {
				GameObject dim = CreateDimmer(prompt);
				infoPopup.SetDimmer(dim);
			}
			infoPopup.SetGUIElement(prompt);
			popups[(int)PopUpTypes.Info] = infoPopup;
			return prompt;
		}
		return null;
	}
	
	/// <summary>
	/// Gem spending confirmation. Both buttons run their caller callback before DestroySelf, and
	/// numGems is shown on the accept button by SpendGemsTemplate.
	/// </summary>
	public GUIElement SpendGems(string spendText, float numGems, float positionFromTop = 0.3f, float depth = -100f, bool dimmer = true, System.Action onAccept = null, System.Action onDecline = null) {
		if(popups[(int)PopUpTypes.SpendGems] != null && !popups[(int)PopUpTypes.SpendGems].isActive) {
			popups[(int)PopUpTypes.SpendGems].DestroySelf();
			popups[(int)PopUpTypes.SpendGems] = null;
		}
		if(popups[(int)PopUpTypes.SpendGems] == null) {
			PopUpData gemsPopup = new PopUpData(false, 0f, null, null, null);
			GUIElement prompt = SpendGemsTemplate(numGems, spendText, depth, positionFromTop, delegate() {
				if(onAccept != null) {
					onAccept();
				}
				gemsPopup.DestroySelf();
			},
			delegate() {
				if(onDecline != null) {
					onDecline();
				}
				gemsPopup.DestroySelf();
			}, null);
			if(dimmer) {
				GameObject dim = CreateDimmer(prompt);
				gemsPopup.SetDimmer(dim);
			}
			gemsPopup.SetGUIElement(prompt);
			popups[(int)PopUpTypes.SpendGems] = gemsPopup;
			return prompt;
		}
		return null;
	}
	
	public GUIElement ShowItemInfo(string id, string name, string description, Color tint, float positionFromTop = 0.3f, float depth = -100f, bool dimmer = true, System.Action onDismiss = null) {
		// CanCreateNewPopup and SetPopup apply the same stale-slot and one-per-kind rules that the
		// other entry points write inline.
		if(CanCreateNewPopup(PopUpTypes.ItemInfo)) {
			PopUpData infoPopup = new PopUpData(false, 0f, null, null, null);
			GUIElement prompt = ItemInfoTemplate(name, description, id, tint, depth, positionFromTop, delegate() {
				if(onDismiss != null) {
					onDismiss();
				}
				infoPopup.DestroySelf();
			}, null);
			if(dimmer) {
				GameObject dim = CreateDimmer(prompt);
				infoPopup.SetDimmer(dim);
			}
			infoPopup.SetGUIElement(prompt);
			SetPopup(PopUpTypes.ItemInfo, infoPopup);
			return prompt;
		}
		return null;
	}
	
	/// <summary>
	/// Logs the action, then delegates to CandyCave.OpenAppPage. Used by both RateUs and
	/// UpdateVersion.
	/// </summary>
	private void OpenAppStore(){
		CandyCave.Log("Opening Candy Cave App Store Page");
		CandyCave.OpenAppPage();
	}
	
	/// <summary>
	/// General message prompt with one accept button and an optional X. The container starts at y 0
	/// and slides to positionFromTop + 0.5, and onCompleteMove runs when it arrives.
	/// </summary>
	public GUIElement ButtonPromptTemplate(string messageText, string acceptText= "CONFIRM", float depth = -100f, float positionFromTop = 0.5f, System.Action onAcceptPress = null, System.Action onDeclinePress = null, System.Action onCompleteMove = null, bool hideX = false) {
		GUIElement container = GUI.CreateContainer(0.5f, 0f, depth);		
		
		GUIElement background = GUI.Create("box-girl-blank.png","box-girl-blank.png",0f, 0f, 0f);
		background.SetParent(container);
		background.SetPosition(0.5f, 0);
		
		//create container for button location starting from the middle of the screen
		GUIElement textContainer = GUI.CreateContainer(0f, 0f, -1f);
		textContainer.SetParent(background);
		textContainer.SetFixedPosition(0f,0f);
		// This invisible container, scaled 6.2, is only the fitting box for the message text.
		textContainer.scale = 6.2f;
		
		//create text
		GUIElement messageTextElement = GUI.CreateText(messageText, 0f,0f,-2f);
		messageTextElement.SetParent(background);
		messageTextElement.SetFixedPosition(0.18f, -0.023f);
		messageTextElement.scale = 0.8f;
		messageTextElement.FitTextInside(textContainer,0,0.8f, true);
		
		CreateUnderText(messageTextElement, darkOrange, -.5f);
		
		//create the button
		GUIElement button = GUI.Create("level-complete-continue-blank.png","level-complete-continue-blank-depressed.png", 0f, 0f, 
		                               -1f);
		button.SetParent(background);
		button.SetFixedPosition(0.18f, -0.23f);
		// Accept runs onAcceptPress only. Destroying the popup is left to the caller's delegate.
		button.onTouchUpInside += (guiElement) => {
			if (onAcceptPress != null) {
				onAcceptPress ();
			}
		};
		button.scale = 0.55f;
		
		//create text
		GUIElement confirmText = GUI.CreateText(acceptText, 0f,0f,-2f);
		confirmText.FitTextInside(button,10f,0.5f, true);
		confirmText.SetParent(button);
		confirmText.SetFixedPosition(0, 0);
	
		CreateUnderText(confirmText, darkGreen, -.5f);
		
		//create buttonish thing
		if(!hideX) {
			GUIElement xButton = GUI.Create("x.png", "x-depressed.png", 0f,0f,-1f);
			xButton.SetParent(background);
			xButton.SetFixedPosition(0.47f, 0.135f);
			
			xButton.onTouchUpInside += (guiElement) => {
				if(onDeclinePress != null) {
					onDeclinePress();			
				}
			};
		}
		
		container.TransitionTo(moveSpeed,new Vector2(0.5f,positionFromTop+0.5f),-99999f,Easing.Quintic.easeInOut, delegate(GUIElement self){
			if(onCompleteMove != null) {
				onCompleteMove();
			}
		});
			
		return container;
	}
	
	/// <summary>
	/// Timed error layout: a scaled background, an icon, and the message fitted into a 9.9-scaled
	/// box at y 0.017. onCompleteMove runs once the slide-in finishes.
	/// </summary>
	public GUIElement ErrorTemplate(string errorMessage, float depth, float positionFromTop, System.Action onCompleteMove) {
		GUIElement container = GUI.CreateContainer(0.5f,0f, depth);
		container.hidden = true;
		
		GUIElement background = GUI.Create("level-complete-home-blank.png","level-complete-home-blank.png",0f, 0f, 0f);
		background.transform.localScale = new Vector3(1.15f,1.5f,1f);
		background.SetParent(container);
		background.SetPosition(0.5f, 0);
	
		GUIElement icon = GUI.Create("icon-deadgoblin.png","icon-deadgoblin.png",0f, 0f, -1f);
		icon.scale = 0.8f;
		icon.SetParent(background);
		icon.SetFixedPosition(0,-0.07f);
	
		//create text container
		GUIElement textContainer = GUI.CreateContainer(0f, 0f, 0f);
		textContainer.scale = 9.9f;
		textContainer.SetParent(background);
		textContainer.SetFixedPosition(0,0.017f);
		
		GUIElement messageTextElement = GUI.CreateText(errorMessage, 0f,0f,-1f);
		messageTextElement.scale = 0.85f;
		messageTextElement.SetParent(background);
		messageTextElement.SetFixedPosition(0, 0.017f);
		messageTextElement.FitTextInside(textContainer,0,0.5f, true);
		
		CreateUnderText(messageTextElement, darkPink, -.5f);
		
		container.TransitionTo(moveSpeed,new Vector2(0.5f,positionFromTop+0.5f),-99999f,Easing.Quintic.easeInOut, delegate(GUIElement self){
			if(onCompleteMove != null) {
				onCompleteMove();
			}
		});
		return container;
	}
	
	/// <summary>
	/// Message panel with a single X button wired to OnDismiss. Its slide completion only logs, so
	/// callers cannot hook the arrival.
	/// </summary>
	public GUIElement InfoTemplate(string info, float depth, float positionFromTop, System.Action OnDismiss = null) {
		GUIElement container = GUI.CreateContainer(0.5f, 0f, depth);
		
		GUIElement background = GUI.Create("box-girl-blank.png","box-girl-blank.png",0f, 0f, 0f);
		background.SetParent(container);
		background.SetPosition(0.5f, 0);
		
		GUIElement textContainer = GUI.CreateContainer(0f, 0f, -1f);
		textContainer.SetParent(background);
		textContainer.SetFixedPosition(0f,0f);
		textContainer.scale = 6.2f;
		
		//create text
		GUIElement infoText = GUI.CreateText(info, 0f,0f,-2f);
		infoText.SetParent(background);
		infoText.SetFixedPosition(0.18f, -0.08f);
		infoText.scale = 0.8f;
		infoText.FitTextInside(textContainer,0,0.8f, true);
		
		CreateUnderText(infoText, darkOrange, -.5f);
		
		GUIElement xButton = GUI.Create("x.png", "x-depressed.png", 0f,0f,-1f);
		xButton.SetParent(background);
		xButton.SetFixedPosition(0.47f, 0.135f);
		xButton.onTouchUpInside += (guiElement) => {
			if(OnDismiss != null) {
				OnDismiss();
			}
		};
		
		container.TransitionTo(moveSpeed,new Vector2(0.5f,positionFromTop+0.5f),-99999f,Easing.Quintic.easeInOut, delegate(GUIElement self){
			CandyCave.Log("moved");
		});
		return container;
	}
	
	/// <summary>
	/// Buttonless banner. The text and its fitting box are both offset 0.125 to the right on the
	/// background, and onCompleteMove runs after the slide.
	/// </summary>
	public GUIElement InventoryTemplate(string messageText, float depth, float positionFromTop, System.Action onCompleteMove) {
		GUIElement container = GUI.CreateContainer(0.5f, 0f, depth);
		
		GUIElement background = GUI.Create("inventory-full.png","inventory-full.png",0f, 0f, 0f);
		background.SetParent(container);
		background.SetPosition(0.5f, 0);
		
		GUIElement textContainer = GUI.CreateContainer(0f, 0f, 0f);
		textContainer.SetParent(background);
		textContainer.SetFixedPosition(0.125f,0f);
		textContainer.scale = 6f;
		
		GUIElement messageTextElement = GUI.CreateText(messageText, 0f,0f,-1f);
		messageTextElement.SetParent(background);
		messageTextElement.SetFixedPosition(0.125f, 0f);
		messageTextElement.scale = 0.8f;
		messageTextElement.FitTextInside(textContainer,0,0.5f, true);
		
		CreateUnderText(messageTextElement, darkOrange, -.5f);
		
		container.TransitionTo(moveSpeed,new Vector2(0.5f,positionFromTop+0.5f),-99999f,Easing.Quintic.easeInOut, delegate(GUIElement self){
			if(onCompleteMove != null) {
				onCompleteMove();
			}
		});
		return container;
	}
	
	/// <summary>
	/// Preconditions: text must hold at least two entries, and itemID must resolve through
	/// InventoryItemDescription.Lookup. The default null text, or an unknown id, throws.
	/// </summary>
	public GUIElement SpendItemOrGemTemplate(string itemID, float numItems, float depth = -100f, float positionFromTop = 0.5f, string[] text = null, System.Action onAcceptItemPress = null, System.Action onDeclinePress = null, System.Action onCompleteMove = null) {
		float buttonScale = 0.68f;
		GUIElement container = GUI.CreateContainer(0.5f, 0f, depth);
		
		GUIElement background = GUI.Create("bubble.png","bubble.png",0f, 0f, 0f);
		background.SetParent(container);
		background.SetPosition(0.5f, 0);
		background.scale = 1.5f;
		
		// Three invisible fitting boxes at scales 8.3, 4 and 3.2 size the subtext, the item name
		// and the header.
		GUIElement wideContainer = GUI.CreateContainer(0f, 0f, -1f);
		wideContainer.scale = 8.3f;
		wideContainer.SetParent(background);
		wideContainer.SetFixedPosition(0f,0f);
		
		GUIElement nameContainer = GUI.CreateContainer(0f, 0f, -1f);
		nameContainer.scale = 4f;
		nameContainer.SetParent(background);
		nameContainer.SetFixedPosition(0f,0f);
		
		GUIElement headerContainer = GUI.CreateContainer(0f, 0f, -1f);
		headerContainer.scale = 3.2f;
		headerContainer.SetParent(background);
		headerContainer.SetFixedPosition(0f,0f);
		
		GUIElement headerText = GUI.CreateText(text[0], 0f,0f,-2f);
		headerText.SetParent(background);
		headerText.SetFixedPosition(0.07f, 0.073f);
		headerText.scale = 0.75f;
		headerText.textAnchor = TextAnchor.LowerRight;
		headerText.FitTextInside(headerContainer,0,0.8f, true);
		CreateUnderText(headerText, darkOrange, -.5f);
		headerText.passthrough = true;
		
		GUIElement subText = GUI.CreateText(text[1], 0f,0f,-2f);
		subText.SetParent(background);
		subText.SetFixedPosition(0.11f, 0.049f);
		subText.scale = 0.75f;
		subText.FitTextInside(wideContainer,0,0.8f, true);
		CreateUnderText(subText, darkOrange, -.5f);
		subText.passthrough = true;
		
		InventoryItemDescription item = InventoryItemDescription.Lookup(itemID);
		// The result is written back to item.name, so both the name label and the accept label use
		// the adjusted name.
		item.name = InventoryItem.ReplaceAdjectives(item.name, null);
		
		GUIElement itemImage = GUI.Create(item.imageName, item.imageName, 0f, 0f, -1f);
		itemImage.scale = 1.3f;
		itemImage.SetParent(background);
		itemImage.SetFixedPosition(-0.22f, 0.03f);
		
		GUIElement itemText = GUI.CreateText(item.name, 0f,0f,-2f);
		itemText.SetParent(background);
		itemText.SetFixedPosition(0.08f, 0.073f);
		itemText.scale = 1f;
		// Prefixes the count. numItems 2 with the name "Gumdrop" gives "2x Gumdrop", set before
		// CreateUnderText so the shadow matches.
		string amountText = numItems + "x " + itemText.text;
		itemText.SetText(amountText);
		itemText.textAnchor = TextAnchor.LowerLeft;
		itemText.FitTextInside(nameContainer,0,1f, true);
		CreateUnderText(itemText, darkOrange, -.5f);
		itemText.passthrough = true;
		
		//create the accept button
		GUIElement acceptButton = GUI.Create("blank-button-bw.png","blank-button-bw-depressed.png", 0f, 0f, -1f);
		acceptButton.SetColor(green, 255);
		acceptButton.SetParent(background);
		acceptButton.SetFixedPosition(0f, -0.045f);
		acceptButton.scale = buttonScale;
		acceptButton.onTouchUpInside += (guiElement) => {
			if(onAcceptItemPress != null) {
				onAcceptItemPress();
			}
		};
		
		GUIElement acceptText = GUI.CreateText(text[0], 0f,0f,-2f);
		// The accept label is the header text plus a space and the item name.
		acceptText.SetText(acceptText.text + " " + item.name);
		acceptText.FitTextInside(acceptButton,10f,0.5f, true);
		acceptText.SetParent(acceptButton);
		acceptText.SetFixedPosition(0, 0);
		CreateUnderText(acceptText, darkGreen, -.5f);
		acceptText.passthrough = true;
		
		//create the deny button
		GUIElement denyButton = GUI.Create("blank-button-bw.png","blank-button-bw-depressed.png", 0f, 0f, -1f);
		denyButton.SetColor(pink, 255);
		denyButton.SetParent(background);
		denyButton.SetFixedPosition(0.21f, -0.045f);
		denyButton.onTouchUpInside += (guiElement) => {
			if(onDeclinePress != null) {
				onDeclinePress();
			}
		};
		denyButton.scale = buttonScale;
		
		GUIElement denyText = GUI.CreateText("DENY", 0f,0f,-2f);
		denyText.FitTextInside(denyButton,10f,0.5f, false);
		denyText.SetParent(denyButton);
		denyText.SetFixedPosition(0, 0);
		CreateUnderText(denyText, darkPink, -.5f);
		denyText.passthrough = true;
		
		container.TransitionTo(moveSpeed,new Vector2(0.5f,positionFromTop+0.5f),-99999f,Easing.Quintic.easeInOut, delegate(GUIElement self){
			if(onCompleteMove != null) {
				onCompleteMove();
			}
		});
		return container;
	}
	
	/// <summary>
	/// Gem spending panel. The accept button shows the UNLOCK_TEXT_1 label followed by the amount,
	/// with a diamond icon beside it, and an X button declines.
	/// </summary>
	public GUIElement SpendGemsTemplate(float numGems, string spendText, float depth = -100f, float positionFromTop = 0.5f, System.Action onAcceptItemPress = null, System.Action onDeclinePress = null, System.Action onCompleteMove = null) {
		GUIElement container = GUI.CreateContainer(0.5f, 0f, depth);
		
		GUIElement background = GUI.Create("level-complete-continue-blank.png","level-complete-continue-blank.png",0f, 0f, 0f);
		background.SetParent(container);
		background.SetPosition(0.5f, 0);
		background.scale = 1.1f;
		
		GUIElement diamond = GUI.Create("diamond-xlarge.png","diamond-xlarge.png",0f, 0f, 1f);
		diamond.SetParent(background);
		diamond.SetFixedPosition(-0.36f, 0.09f);
		diamond.scale = 1.5f;
		
		GUIElement spendTextElement = GUI.CreateText(spendText, 0f,0f,-1f);
		spendTextElement.SetParent(background);
		spendTextElement.SetFixedPosition(0f, 0.01f);
		spendTextElement.scale = 1.2f;
		spendTextElement.FitTextInside(background,5f,0.5f, true);
		spendTextElement.SetColor(darkGreen, 255);
		
		GUIElement acceptButton = GUI.Create("forge-collect-button.png","forge-collect-button.png", 0f, 0f, -1f);
		acceptButton.SetParent(background);
		acceptButton.SetFixedPosition(0f, -0.12f);
		acceptButton.onTouchUpInside += (guiElement) => {
			if(onAcceptItemPress != null) {
				onAcceptItemPress();
			}
		};
		acceptButton.scale = 1.4f;
		
		GUIElement acceptText = GUI.CreateText("UNLOCK_TEXT_1", 0f,0f,-2f);
		// numGems 25 gives the localized label, a space, and "25". The text is right-anchored at x
		// 0.04, and the small diamond sits just to its right at x 0.076.
		acceptText.SetText(acceptText.text + " " + numGems);
		acceptText.SetParent(acceptButton);
		acceptText.SetFixedPosition(0.04f, 0f);
		acceptText.passthrough = true;
		acceptText.textAnchor = TextAnchor.MiddleRight;
		acceptText.FitTextInside(acceptButton,40f,0.5f, false);
		
		GUIElement buttonDiamond = GUI.Create("diamond-xlarge.png","diamond-xlarge.png",0f, 0f, -1f);
		buttonDiamond.SetParent(acceptButton);
		buttonDiamond.SetFixedPosition(0.076f, 0f);
		buttonDiamond.scale = 0.4f;
		buttonDiamond.passthrough = true;
		
		GUIElement xButton = GUI.Create("x.png", "x-depressed.png", 0f,0f,-1f);
		xButton.SetParent(background);
		xButton.SetFixedPosition(0.36f, 0.09f);
		xButton.onTouchUpInside += (guiElement) => {
			if(onDeclinePress != null) {
				onDeclinePress();
			}
		};
		
		container.TransitionTo(moveSpeed,new Vector2(0.5f,positionFromTop+0.5f),-99999f,Easing.Quintic.easeInOut, delegate(GUIElement self){
			if(onCompleteMove != null) {
				onCompleteMove();
			}
		});
		return container;
	}
	
	/// <summary>
	/// Recipe confirmation layout. itemID must resolve through Lookup, or item.name throws.
	/// </summary>
	public GUIElement AddRecipeTemplate(string itemID, float numItems, string text, float depth = -100f, float positionFromTop = 0.5f, System.Action onAcceptItemPress = null, System.Action onDeclinePress = null, System.Action onCompleteMove = null) {
		float buttonScale = 0.8f;
		GUIElement container = GUI.CreateContainer(0.5f, 0f, depth);
		
		GUIElement background = GUI.Create("inventory-full.png","inventory-full.png",0f, 0f, 0f);
		background.SetParent(container);
		background.SetPosition(0.5f, 0);
		background.scale = 1.1f;
		
		GUIElement textContainer = GUI.CreateContainer(0f, 0f, -1f);
		textContainer.scale = 6.1f;
		textContainer.SetParent(background);
		textContainer.SetFixedPosition(0f,0f);
		
		GUIElement holder = GUI.Create("upper-holder.png","upper-holder.png",0f, 0f, -1f);
		holder.scale = 0.8f;
		holder.SetParent(background);
		holder.SetFixedPosition(0f, 0.185f);
		
		// The header text is fitted into the holder image at the top of the background.
		GUIElement headerText = GUI.CreateText(text, 0f,0f,-2f);
		headerText.SetParent(holder);
		headerText.SetFixedPosition(0f, 0f);
		headerText.FitTextInside(holder,10f,0.5f, false);
		CreateUnderText(headerText, darkBlue, -.5f);
		headerText.passthrough = true;
		
		InventoryItemDescription item = InventoryItemDescription.Lookup(itemID);
		item.name = InventoryItem.ReplaceAdjectives(item.name, null);
		
		GUIElement itemImage = GUI.Create(item.imageName, item.imageName, 0f, 0f, -1f);
		itemImage.SetParent(background);
		itemImage.SetFixedPosition(-0.25f, -0.016f);
		itemImage.scale = 1f;
		
		GUIElement itemText = GUI.CreateText(item.name, 0f,0f,-2f);
		itemText.SetParent(background);
		itemText.SetFixedPosition(0.141f, 0.051f);
		itemText.scale = 1f;
		itemText.FitTextInside(textContainer,0,0.7f, true);
		CreateUnderText(itemText, darkOrange, -.5f);
		itemText.passthrough = true;
		
		//create the accept button
		GUIElement acceptButton = GUI.Create("blank-button-bw.png","blank-button-bw-depressed.png", 0f, 0f, -1f);
		acceptButton.SetColor(green, 255);
		acceptButton.SetParent(background);
		acceptButton.SetFixedPosition(0.005f, -0.09f);
		acceptButton.scale = buttonScale;
		acceptButton.onTouchUpInside += (guiElement) => {
			if(onAcceptItemPress != null) {
				onAcceptItemPress();
			}
		};
		
		GUIElement confirmText = GUI.CreateText("CONFIRM", 0f,0f,-2f);
		confirmText.FitTextInside(acceptButton,10f,0.5f, true);
		confirmText.SetParent(acceptButton);
		confirmText.SetFixedPosition(0, 0);
		CreateUnderText(confirmText, darkGreen, -.5f);
		confirmText.passthrough = true;
		
		//create the deny button
		GUIElement denyButton = GUI.Create("blank-button-bw.png","blank-button-bw-depressed.png", 0f, 0f, -1f);
		denyButton.SetColor(pink, 255);
		denyButton.SetParent(background);
		denyButton.SetFixedPosition(0.265f, -0.09f);
		denyButton.onTouchUpInside += (guiElement) => {
			if(onDeclinePress != null) {
				onDeclinePress();
			}
		};
		denyButton.scale = buttonScale;
		
		GUIElement denyText = GUI.CreateText("DENY", 0f,0f,-2f);
		denyText.FitTextInside(denyButton,10f,0.5f, false);
		denyText.SetParent(denyButton);
		denyText.SetFixedPosition(0, 0);
		CreateUnderText(denyText, darkPink, -.5f);
		denyText.passthrough = true;
		
		container.TransitionTo(moveSpeed,new Vector2(0.5f,positionFromTop+0.5f),-99999f,Easing.Quintic.easeInOut, delegate(GUIElement self){
			if(onCompleteMove != null) {
				onCompleteMove();
			}
		});
		return container;
	}
	
	/// <summary>
	/// Item detail panel. Callers can pass a raw name, because adjectives are replaced here before
	/// display.
	/// </summary>
	public GUIElement ItemInfoTemplate(string name, string description, string id, Color tint, float depth = -100f, float positionFromTop = 0.5f, System.Action onDismiss = null, System.Action onCompleteMove = null) {
		GUIElement container = GUI.CreateContainer(0.5f, 0f, depth);
		
		GUIElement background = GUI.Create("inventory-full.png","inventory-full.png",0f, 0f, 0f);
		background.SetParent(container);
		background.SetPosition(0.5f, 0);
		background.scale = 1.1f;
		
		GUIElement textContainer = GUI.CreateContainer(0f, 0f, -1f);
		textContainer.scale = 6.1f;
		textContainer.SetParent(background);
		textContainer.SetFixedPosition(0f,0f);
		
		GUIElement holder = GUI.Create("upper-holder.png","upper-holder.png",0f, 0f, -1f);
		holder.scale = 0.7f;
		holder.SetParent(background);
		holder.SetFixedPosition(-0.028f, 0.185f);
		
		name = InventoryItem.ReplaceAdjectives(name, null);
		GUIElement nameText = GUI.CreateText(name, 0f,0f,-2f);
		nameText.SetParent(holder);
		nameText.SetFixedPosition(0f, 0f);
		nameText.FitTextInside(holder,10f,0.5f, false);
		nameText.passthrough = true;
		CreateUnderText(nameText, darkBlue, -.5f);
		
		// The item visual comes from Buttons.CreateItemButton with the given tint, then is
		// positioned and scaled like the item image in AddRecipeTemplate.
		GUIElement itemButton = Buttons.CreateItemButton(id, background, tint, 0);
		itemButton.SetFixedPosition(-0.25f, -0.016f);
		itemButton.scale = 1.5f;
		
		GUIElement descriptionText = GUI.CreateText(description, 0f,0f,-2f);
		descriptionText.SetParent(background);
		descriptionText.SetFixedPosition(0.141f, -0.011f);
		descriptionText.scale = 1f;
		descriptionText.FitTextInside(textContainer,0,0.7f, true);
		descriptionText.passthrough = true;
		CreateUnderText(descriptionText, darkOrange, -.5f);
		
		// The same image is used for the normal and pressed states. The X runs onDismiss only.
		GUIElement xButton = GUI.Create("x.png", "x.png", 0f,0f,-1f);
		xButton.SetParent(background);
		xButton.SetFixedPosition(0.38f, 0.135f);
		xButton.scale = 1f;
		xButton.onTouchUpInside += (guiElement) => {
			if(onDismiss != null) {
				onDismiss();
			}
		};
		
		container.TransitionTo(moveSpeed,new Vector2(0.5f,positionFromTop+0.5f),-99999f,Easing.Quintic.easeInOut, delegate(GUIElement self){
			if(onCompleteMove != null) {
				onCompleteMove();
			}
		});
		return container;
	}

	/// <summary>
	/// Adds a coloured copy of a label as its child at z 1, shifted by offset on both axes (default
	/// -0.5). text.text and textAnchor are copied once, so call this after the label's final
	/// SetText and anchor change.
	/// </summary>
	public static GUIElement CreateUnderText(GUIElement text, Color color, float offset = -.5f) {
		GUIElement underText = GUI.CreateText(text.text, 0f,0f, 1f);
		underText.SetParent(text);
		underText.SetFixedPosition(offset, offset);
		underText.transform.localScale = Vector3.one;
		underText.SetColor(color, 255);
		underText.textAnchor = text.textAnchor;
		underText.passthrough = true;
		
		return underText;
	}
	
	/// <summary>
	/// Parents a GUI.CreateDimmer(1) object under the given element at local z 1.0201 and returns
	/// it for SetDimmer.
	/// </summary>
	private GameObject CreateDimmer(GUIElement parent) {
		GameObject dim = GUI.CreateDimmer(1);
		dim.transform.parent = parent.transform;
		dim.transform.localPosition = new Vector3(0, 0,1.0201f);       
		return dim;
	}
	
	/// <summary>
	/// Frees a stale slot first, so this returns true when the slot is empty or held only an
	/// inactive popup.
	/// </summary>
	private bool CanCreateNewPopup(PopUpTypes type) {
		DestroyInactivePopup(type);
		return !DoesPopupExist(type);
	}
	
	private void DestroyInactivePopup(PopUpTypes type) {
		if(popups[(int)type] != null) {
			if(!popups[(int)type].isActive) {
				popups[(int)type].DestroySelf();
				popups[(int)type] = null;
			}		
		}
	}
	
	private bool DoesPopupExist(PopUpTypes type) {
		return popups[(int)type] != null;	
	}
	
	private void SetPopup(PopUpTypes type, PopUpData popup) {
		popups[(int)type] = popup;
	}
	
	/// <summary>
	/// Destroys the GameObject of popup.parent only. The popups array is left alone, so the slot
	/// stays set until Update or a later request clears it.
	/// </summary>
	public static void DestroyPopup(PopUpData popup) {
		GameObject.Destroy(popup.parent.gameObject);
	}

}
