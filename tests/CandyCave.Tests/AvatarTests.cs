using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AvatarTests : IDisposable
{
	string dataPath = Path.Combine(Path.GetTempPath(), "CandyCaveAvatarTests", Guid.NewGuid().ToString());

	// The menu scene, built through the host's scene builder, after its Start frames.
	void StartMenu()
	{
		Driver.Reset();
		Tutorial.CompleteCurrentTutorial();
		Application.persistentDataPath = dataPath;
		Driver.sceneBuilder = Scenes.Build;
		Driver.LoadScene(5);
		Driver.Run(1f);
	}

	// A tutorial left running would open the next test's menu on the avatar screen.
	public void Dispose()
	{
		Tutorial.CompleteCurrentTutorial();
	}

	static string Line(string label)
	{
		return GUI.Describe().Split('\n').FirstOrDefault(l => l.StartsWith(label + "  "));
	}

	static bool Shows(string label)
	{
		return Line(label) != null;
	}

	static int[] Rect(string label)
	{
		return Line(label).Substring(label.Length).Split(new[] { ' ', '\r' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
	}

	static Vector2 Centre(string label)
	{
		int[] r = Rect(label);
		return new Vector2(r[0] + r[2] / 2f, r[1] + r[3] / 2f);
	}

	static void TapOn(string label, float wait = 1.5f)
	{
		Driver.Tap(Centre(label));
		Driver.Run(wait);
	}

	// Taps inside the lower-left corner, beside a label that takes the touches over the button's centre.
	static void TapCorner(string label)
	{
		int[] r = Rect(label);
		Driver.Tap(new Vector2(r[0] + 5, r[1] + 5));
		Driver.Run(1.5f);
	}

	static void DragTo(string label, Vector2 to)
	{
		Driver.Drag(Centre(label), to);
		Driver.Run(1f);
	}

	static string Text(string key)
	{
		return (string)GUI.LocalStringData(key)["text"];
	}

	// The part the avatar shows for an item, or null.
	static Transform Part(string id)
	{
		return AvatarUI.instance.player.body.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == id);
	}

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
		StartMenu();
		TapOn("avatar-icon.png");
		Assert.True(AvatarUI.instance.open);
		Avatar avatar = AvatarUI.instance.player;

		float turn = avatar.transform.eulerAngles.y;
		Driver.Drag(new Vector2(300, 300), new Vector2(600, 300));
		Assert.NotEqual(turn, avatar.transform.eulerAngles.y);

		DragTo("countdown-circle.png", Centre("enter-box.png") + new Vector2(90, 0));
		Assert.True(avatar.skintone > 0.8f);
		Assert.Equal(CandyCave.GetSkintone(avatar.skintone), avatar.body.renderer.material.color);
		Assert.Equal(avatar.skintone, CandyCave.GetCurrentSkintone());

		TapOn("home-icon.png");
		Assert.False(AvatarUI.instance.open);
		Assert.True(EnterMenuUI.instance.open);

		float tone = avatar.skintone;
		Driver.Quit();
		StartMenu();
		Assert.Equal(tone, CandyCave.GetCurrentSkintone());
		Assert.Equal(tone, AvatarUI.instance.player.skintone, 3);
	}

	[Fact]
	public void ClothingDraggedAboveTheLineIsWornAndATapTakesItOff()
	{
		StartMenu();
		InventoryItem coat = Give("AS1", Color.white);
		TapOn("avatar-icon.png");
		Inventory inventory = InventoryUI.instance.plrInvBtns.inventory;

		DragTo("item-candy-coat.png", new Vector2(480, 400));
		Assert.Contains(coat, inventory.GetEquippedArmor());
		Assert.Equal(InventoryUI.instance.equipParents[(int)ArmorType.Coat].transform, InventoryUI.instance.btnDict[coat].transform.parent);
		Assert.NotNull(Part("AS1"));

		TapOn("item-candy-coat.png");
		Assert.DoesNotContain(coat, inventory.GetEquippedArmor());
		Assert.Null(Part("AS1"));
	}

	[Fact]
	public void HairTonicSliderColoursTheHairOkKeepsItAndXCancels()
	{
		StartMenu();
		InventoryItem first = Give("AW3", Color.black);
		TapOn("avatar-icon.png");
		TapOn("item-hair-tonic.png");
		DragTo("countdown-circle.png", Centre("enter-box.png") - new Vector2(90, 0));
		Color dyed = Part("AW3").renderer.material.color;
		Assert.NotEqual(Color.black, dyed);
		TapCorner("sell-button.png");
		Assert.False(Shows("sell-button.png"));
		Assert.Equal(dyed, first.tint);
		Assert.Contains(first, InventoryUI.instance.plrInvBtns.inventory.GetEquippedArmor());

		InventoryItem second = Give("AW3", Color.black);
		TapOn("item-hair-tonic.png");
		DragTo("countdown-circle.png", Centre("enter-box.png") + new Vector2(90, 0));
		Assert.NotEqual(dyed, Part("AW3").renderer.material.color);
		TapCorner("sell-button-red.png");
		Assert.False(Shows("sell-button-red.png"));
		Assert.Equal(Color.black, second.tint);
		Assert.Equal(dyed, Part("AW3").renderer.material.color);
		Assert.Contains(first, InventoryUI.instance.plrInvBtns.inventory.GetEquippedArmor());
		Assert.DoesNotContain(second, InventoryUI.instance.plrInvBtns.inventory.GetEquippedArmor());
	}

	[Fact]
	public void AvatarTutorialShowsEachTaskInTurnThenLoadsTheTutorialLevel()
	{
		StartMenu();
		TapOn("settings-button.png");
		TapOn("tutorial-button.png", 3f);
		TapCorner("level-complete-continue-blank.png");
		Driver.Run(1.5f);
		Assert.True(CandyCave.IsUsingTempIdentity());
		Assert.Equal("avatar", Tutorial.GetCurrentTutorial().name);
		string completed = null;
		Tutorial.onTutorialComplete.AddListener(name => completed = name);

		Assert.True(Shows(Text("T_DRAG_CLOTHES")));
		DragTo("item-candy-coat.png", new Vector2(480, 400));
		Assert.False(Shows(Text("T_DRAG_CLOTHES")));
		Assert.True(Shows(Text("T_SELECT_UNEQUIP")));
		TapOn("item-candy-coat.png");
		Assert.True(Shows(Text("T_CHANGE_HAIR")));
		TapOn("item-hair-tonic.png");
		Assert.True(Shows(Text("T_DRAG_HAIR")));
		DragTo("countdown-circle.png", Centre("enter-box.png") - new Vector2(90, 0));
		Assert.True(Shows(Text("T_CLOSE_HAIR")));
		TapCorner("sell-button.png");
		Assert.True(Shows(Text("T_CLOSE_INV")));
		TapOn("inventory-icon.png");
		Assert.True(Shows(Text("T_SWIPE_ROTATE")));
		Driver.Press(new Vector2(300, 300));
		for (int x = 300; x <= 600; x += 20) {
			Driver.MoveTo(new Vector2(x, 300));
			Driver.Frame();
		}
		Driver.Release(new Vector2(600, 300));
		Driver.Run(1f);
		Assert.True(Shows(Text("T_DRAG_SKINTONE")));
		DragTo("countdown-circle.png", Centre("enter-box.png") + new Vector2(90, 0));
		Assert.True(Shows(Text("T_GO_TO_MAIN_SCREEN")));
		TapOn("home-icon.png");
		Assert.Null(completed);
		Assert.Equal(5, Application.loadedLevel);

		TapOn(Text("T_PLAY_GAME"), 0.1f);
		Assert.Equal("avatar", completed);
		Assert.Equal(4, Application.loadedLevel);
	}
}
