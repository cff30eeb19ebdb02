using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GuiTests
{
	static PopUp NewPopUp()
	{
		Driver.Reset();
		return new GameObject("PopUp").AddComponent<PopUp>();
	}

	static string Text(string key)
	{
		return (string)GUI.LocalStringData(key)["text"];
	}

	// The line of GUI.Describe() that shows label, or null.
	static string Line(string label)
	{
		return GUI.Describe().Split('\n').FirstOrDefault(l => l.StartsWith(label + "  "));
	}

	static Vector2 Centre(string label)
	{
		int[] r = Line(label).Substring(label.Length).Split(new[] { ' ', '\r' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
		return new Vector2(r[0] + r[2] / 2f, r[1] + r[3] / 2f);
	}

	[Fact]
	public void ErrorToastSlidesInStaysItsDurationAndIsRemoved()
	{
		PopUp popUp = NewPopUp();
		int completed = 0;
		GUIElement toast = popUp.Error("FORGEFULL", 1f, 0.5f, -100f, () => completed++);
		Assert.Null(Line(Text("FORGEFULL")));

		Driver.Run(0.25f);
		Assert.InRange(toast.position.y, 0.05f, 0.95f);
		Driver.Run(0.3f);
		Assert.Equal(1f, toast.position.y, 3);
		Assert.NotNull(Line(Text("FORGEFULL")));

		Driver.Run(0.8f);
		Assert.True(toast != null);
		Assert.Equal(0, completed);
		Driver.Run(0.3f);
		Assert.True(toast == null);
		Assert.Null(Line(Text("FORGEFULL")));
		Assert.Equal(1, completed);
	}

	[Fact]
	public void RateUsXButtonClosesItAndRemovesItsDimmer()
	{
		PopUp popUp = NewPopUp();
		popUp.RateUs(0.5f, -100f, true);
		Driver.Run(0.6f);
		Assert.NotNull(Line("dimmer"));
		Assert.NotNull(Line(Text("LIKE_GAME_BLURB")));

		Driver.Tap(Centre("x.png"));
		Assert.Null(Line("x.png"));
		Assert.Null(Line("dimmer"));
		Assert.Null(Line(Text("LIKE_GAME_BLURB")));
	}

	[Fact]
	public void SettingsToggleFlipsOnATapAndItsHandlerReadsTheNewState()
	{
		Driver.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "cc-gui-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		new GameObject("CandyCave").AddComponent<CandyCave>();
		new GameObject("TopMenuBar").AddComponent<TopMenuBarUI>();
		Driver.Frame();
		Assert.True(CandyCave.GetSFXSetting());

		Driver.Tap(Centre("settings-button.png"));
		Driver.Run(1.1f);
		Driver.Tap(Centre("sound-button.png"));
		Assert.False(CandyCave.GetSFXSetting());
		Assert.NotNull(Line("sound-button-off.png"));

		Driver.Tap(Centre("sound-button-off.png"));
		Assert.True(CandyCave.GetSFXSetting());
		Assert.NotNull(Line("sound-button.png"));
	}

	[Fact]
	public void PassthroughLabelLetsATapReachTheButtonBehindIt()
	{
		PopUp popUp = NewPopUp();
		int accepted = 0;
		popUp.SpendGems("SPENDGEMS_SPEEDUP", 5, 0.3f, -100f, true, () => accepted++);
		Driver.Run(0.6f);

		Driver.Tap(Centre(Text("UNLOCK_TEXT_1") + " 5"));
		Assert.Equal(1, accepted);
		Assert.Null(Line("dimmer"));
	}

	[Fact]
	public void BounceScaleUpEndsAtTheEndScaleAndCallsBackOnce()
	{
		Driver.Reset();
		GUIElement icon = GUI.Create("candy-xlarge.png", "candy-xlarge.png", 0.5f, 0.5f, 0f);
		int calls = 0;
		float peak = 0f;
		GUIElementEffects.BounceScaleUp(icon, 1.5f, 0.8f, 0.3f, () => calls++);
		for (int i = 0; i < 15; i++)
		{
			Driver.Frame();
			peak = Math.Max(peak, icon.scale);
		}
		Assert.Equal(1.5f, peak, 3);
		Assert.Equal(0.8f, icon.scale, 3);
		Assert.Equal(1, calls);
	}
}
