/*
 * Tests pop-ups and GUI effects on their own after a Driver reset: the error toast's timing, the
 * rate-us dialog's X button and BounceScaleUp's scale curve.
 */
using System;
using UnityEngine;
using Xunit;
using static Game;

public class GuiTests
{
	static PopUp NewPopUp()
	{
		Driver.Reset();
		return new GameObject("PopUp").AddComponent<PopUp>();
	}

	[Fact]
	public void ErrorToastSlidesInStaysItsDurationAndIsRemoved()
	{
		PopUp popUp = NewPopUp();
		int completed = 0;
		// Traced from the checks: nothing shows at first, the toast is mid-slide at 0.25 s, at
		// rest at y = 1 by 0.55 s, still there at 1.35 s and gone by 1.65 s, with the callback run
		// once.
		GUIElement toast = popUp.Error("FORGEFULL", 1f, 0.5f, -100f, () => completed++);
		Assert.False(Shows(Text("FORGEFULL")));

		Driver.Run(0.25f);
		Assert.InRange(toast.position.y, 0.05f, 0.95f);
		Driver.Run(0.3f);
		Assert.Equal(1f, toast.position.y, 3);
		Assert.True(Shows(Text("FORGEFULL")));

		Driver.Run(0.8f);
		Assert.True(toast != null);
		Assert.Equal(0, completed);
		Driver.Run(0.3f);
		Assert.True(toast == null);
		Assert.False(Shows(Text("FORGEFULL")));
		Assert.Equal(1, completed);
	}

	[Fact]
	public void RateUsXButtonClosesItAndRemovesItsDimmer()
	{
		PopUp popUp = NewPopUp();
		popUp.RateUs(0.5f, -100f, true);
		Driver.Run(0.6f);
		Assert.True(Shows("dimmer", Text("LIKE_GAME_BLURB")));

		// The X must take the dimmer and the blurb away with itself.
		Driver.Tap(Centre("x.png"));
		Assert.False(Shows("x.png"));
		Assert.False(Shows("dimmer"));
		Assert.False(Shows(Text("LIKE_GAME_BLURB")));
	}

	[Fact]
	public void BounceScaleUpEndsAtTheEndScaleAndCallsBackOnce()
	{
		Driver.Reset();
		GUIElement icon = GUI.Create("candy-xlarge.png", "candy-xlarge.png", 0.5f, 0.5f, 0f);
		int calls = 0;
		float peak = 0f;
		// Over 15 frames the scale must peak at 1.5, end at 0.8 and call back exactly once.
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
