/*
 * Drives the avatar screen end to end through the statically imported Game helpers and the Driver:
 * taps and drags on named images, then checks the avatar's transform, colours, worn parts and
 * inventory. Most tests build a fresh data path, and those that check saving quit the Driver and
 * start the menu again on the same path. Give puts an item straight into the inventory and returns
 * it, so tests can look for it among the worn armour and read back its tint. The last test walks
 * the avatar tutorial's prompts in order and checks the profile that returns when it ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class AvatarTests
{
	/// <summary>
	/// Presses on the centre of the labelled image, drags to the screen point and then runs a
	/// second of game time before the caller asserts.
	/// </summary>
	static void DragTo(string label, Vector2 to)
	{
		Driver.Drag(Centre(label), to);
		Driver.Run(1f);
	}

	// The part the avatar shows for an item, or null.
	static Transform Part(string id)
	{
		// Searches every transform under the avatar's body and takes the first whose name equals
		// the item id, so a second part with the same id would go unseen.
		return AvatarUI.instance.player.body.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == id);
	}

	/// <summary>
	/// The tint is set before pickup and one frame runs afterwards, before any screen is opened by
	/// the caller.
	/// </summary>
	static InventoryItem Give(string id, Color tint)
	{
		InventoryItem item = new InventoryItem(id) { tint = tint };
		CandyCave.PickupItem(item);
		Driver.Frame();
		return item;
	}

	[Fact]
	public void AvatarScreenTurnsTheAvatarKeepsItsSkinToneAndGoesHome()
	{
		string dataPath = NewDataPath();
		StartMenu(dataPath);
		Tap("avatar-icon.png");
		Assert.True(AvatarUI.instance.open);
		Avatar avatar = AvatarUI.instance.player;

		// A 300-pixel horizontal swipe must change the avatar's world yaw; only the inequality is
		// checked, not the direction or the amount.
		float turn = avatar.transform.eulerAngles.y;
		Driver.Drag(new Vector2(300, 300), new Vector2(600, 300));
		Assert.NotEqual(turn, avatar.transform.eulerAngles.y);

		// Dropping the knob 90 pixels right of the enter box's centre must give a tone above 0.8,
		// the body colour must be exactly what GetSkintone maps that tone to, and the game must
		// already report it as current.
		DragTo("countdown-circle.png", Centre("enter-box.png") + new Vector2(90, 0));
		Assert.True(avatar.skintone > 0.8f);
		Assert.Equal(CandyCave.GetSkintone(avatar.skintone), avatar.body.renderer.material.color);
		Assert.Equal(avatar.skintone, CandyCave.GetCurrentSkintone());

		Tap("home-icon.png");
		Assert.False(AvatarUI.instance.open);
		Assert.True(EnterMenuUI.instance.open);

		// After the restart the saved tone must match exactly, while the avatar's own value needs
		// to agree only to three decimal places.
		float tone = avatar.skintone;
		Driver.Quit();
		StartMenu(dataPath);
		Assert.Equal(tone, CandyCave.GetCurrentSkintone());
		Assert.Equal(tone, AvatarUI.instance.player.skintone, 3);
	}

	[Fact]
	public void ClothingDraggedAboveTheLineIsWornAndATapTakesItOff()
	{
		string dataPath = NewDataPath();
		StartMenu(dataPath);
		InventoryItem coat = Give("AS1", Color.white);
		Tap("avatar-icon.png");
		Inventory inventory = InventoryUI.instance.plrInvBtns.inventory;

		// Dropped at (480, 400), the coat is worn and its button moves under the slot found by
		// using ArmorType.Coat as an index.
		DragTo("item-candy-coat.png", new Vector2(480, 400));
		Assert.Contains(coat, inventory.GetEquippedArmor());
		Assert.Equal(InventoryUI.instance.equipParents[(int)ArmorType.Coat].transform, InventoryUI.instance.btnDict[coat].transform.parent);
		Assert.NotNull(Part("AS1"));

		// Worn from the save, it comes off with a tap too.
		Driver.Quit();
		StartMenu(dataPath);
		Tap("avatar-icon.png");
		inventory = InventoryUI.instance.plrInvBtns.inventory;
		Assert.NotEmpty(inventory.GetEquippedArmor());
		// A tap on the worn coat's button takes it off, and the AS1 part must leave the avatar.
		Tap("item-candy-coat.png");
		Assert.Empty(inventory.GetEquippedArmor());
		Assert.Null(Part("AS1"));
	}

	[Fact]
	public void HairTonicSliderColoursTheHairOkKeepsItAndXCancels()
	{
		StartMenu(NewDataPath());
		InventoryItem first = Give("AW3", Color.black);
		Tap("avatar-icon.png");
		// With no hair worn, X takes the preview off and gives the tonic back.
		Tap("item-hair-tonic.png");
		// Tapping the tonic shows an AW3 hair part at once as a preview.
		Assert.NotNull(Part("AW3"));
		Tap("sell-button-red.png");
		Assert.Null(Part("AW3"));
		Assert.True(Shows("item-hair-tonic.png"));

		Tap("item-hair-tonic.png");
		DragTo("countdown-circle.png", Centre("enter-box.png") - new Vector2(90, 0));
		Color dyed = Part("AW3").renderer.material.color;
		Assert.NotEqual(Color.black, dyed);
		// The sell-button image acts as OK: its pop-up closes, the item's tint takes the previewed
		// colour and the hair stays worn.
		Tap("sell-button.png");
		Assert.False(Shows("sell-button.png"));
		Assert.Equal(dyed, first.tint);
		Assert.Contains(first, InventoryUI.instance.plrInvBtns.inventory.GetEquippedArmor());

		// A second tonic is dyed the other way and then cancelled: its tint stays black, the first
		// hair's colour returns on the part and only the first item stays worn.
		InventoryItem second = Give("AW3", Color.black);
		Tap("item-hair-tonic.png");
		DragTo("countdown-circle.png", Centre("enter-box.png") + new Vector2(90, 0));
		Assert.NotEqual(dyed, Part("AW3").renderer.material.color);
		Tap("sell-button-red.png");
		Assert.False(Shows("sell-button-red.png"));
		Assert.Equal(Color.black, second.tint);
		Assert.Equal(dyed, Part("AW3").renderer.material.color);
		Assert.Contains(first, InventoryUI.instance.plrInvBtns.inventory.GetEquippedArmor());
		Assert.DoesNotContain(second, InventoryUI.instance.plrInvBtns.inventory.GetEquippedArmor());
	}

	[Fact]
	public void AvatarTutorialShowsEachTaskInTurnAndEndsOnTheSavedProfile()
	{
		StartMenu(NewDataPath());
		// Nine candy go into the saved profile before the tutorial, so the end of the test can see
		// that profile return untouched.
		CandyCave.instance.identity.SetCandy(9);
		Tap("settings-button.png");
		Tap("tutorial-button.png", 3f);
		Tap("level-complete-continue-blank.png", 2.5f);
		Assert.True(CandyCave.IsUsingTempIdentity());
		Assert.Equal("avatar", Tutorial.GetCurrentTutorial().name);
		string completed = null;
		// Records the name of any tutorial that completes, so the test can tell that going home
		// alone doesn't complete it.
		Tutorial.onTutorialComplete.AddListener(name => completed = name);

		Assert.True(Shows(Text("T_DRAG_CLOTHES")));
		DragTo("item-candy-coat.png", new Vector2(480, 400));
		Assert.False(Shows(Text("T_DRAG_CLOTHES")));
		Assert.True(Shows(Text("T_SELECT_UNEQUIP")));
		Tap("item-candy-coat.png");
		Assert.True(Shows(Text("T_CHANGE_HAIR")));
		Tap("item-hair-tonic.png");
		Assert.True(Shows(Text("T_DRAG_HAIR")));
		DragTo("countdown-circle.png", Centre("enter-box.png") - new Vector2(90, 0));
		Assert.True(Shows(Text("T_CLOSE_HAIR")));
		Tap("sell-button.png");
		Assert.True(Shows(Text("T_CLOSE_INV")));
		Tap("inventory-icon.png");
		Assert.True(Shows(Text("T_SWIPE_ROTATE")));
		Driver.Drag(new Vector2(300, 300), new Vector2(600, 300));
		Driver.Run(1f);
		Assert.True(Shows(Text("T_DRAG_SKINTONE")));
		DragTo("countdown-circle.png", Centre("enter-box.png") + new Vector2(90, 0));
		Assert.True(Shows(Text("T_GO_TO_MAIN_SCREEN")));
		// Going home loads level 5 while the tutorial is still open; only the Play Game text,
		// which loads level 4, completes it under the name avatar.
		Tap("home-icon.png");
		Assert.Null(completed);
		Assert.Equal(5, Application.loadedLevel);

		Tap(Text("T_PLAY_GAME"), 0.1f);
		Assert.Equal("avatar", completed);
		Assert.Equal(4, Application.loadedLevel);

		// Continue on the tutorial-complete screen ends the tutorial: the saved profile, the market open.
		CandyCave.LevelUp();
		Driver.Run(0.5f);
		Tap("level-complete-continue-blank.png");
		Assert.Equal(5, Application.loadedLevel);
		Assert.Null(Tutorial.GetCurrentTutorial());
		Assert.False(CandyCave.IsUsingTempIdentity());
		// The coat AS1 handed out in the tutorial must not be in the restored inventory.
		Assert.Equal(9, CandyCave.instance.identity.GetCandy());
		Assert.DoesNotContain(CandyCave.GetInventory(), item => item.id == "AS1");
		Assert.True(MarketUI.instance.open);
		Tap("home-icon.png");
		Tap("avatar-icon.png");
		Assert.True(AvatarUI.instance.open);
	}
}
