using UnityEngine;

/// <summary>
/// This class associates easing functions with GUIElements
/// This class is used for simple visual things for the GUIElement that DO NOT affect it's actual transform (ie not the GUIElementWrapper)
/// </summary>
public class GUIElementEffects
{
	/// <summary>
	/// Scales the element up by a multiple and when it is finished scales it to the end scale
	/// </summary>
	/// <param name="elem">The elem.</param>
	/// <param name="maxScale">Max scale.</param>
	/// <param name="endScale">End scale.</param>
	/// <param name="duration">Duration.</param>
	public static void BounceScaleUp(GUIElement elem, float maxScale, float endScale, float duration = 0.4f, System.Action onComplete = null)
	{
		// Each stage takes a third of the duration, but only two stages run, so the whole bounce
		// lasts two thirds of it, e.g. 0.4 gives about 0.27 seconds.
		elem.ScaleTo(duration / 3.0f, maxScale, Easing.Quintic.easeIn, (GUIElement self) =>
		{
			// The end scale is applied only after the max scale is reached, so onComplete fires
			// once, after both stages.
			self.ScaleTo(duration / 3.0f, endScale, Easing.Quintic.easeOut,  (GUIElement self2) =>
			{
				if (onComplete != null)
					onComplete();
			});
		});
	}

	/// <summary>
	/// Three stages of a third each, so the full duration is used: up to maxScale, down to
	/// minScale, then settle at endScale.
	/// </summary>
	public static void BounceScaleUpDown(GUIElement elem, float maxScale, float minScale, float endScale,
	                                     float duration = 0.4f, System.Action onComplete = null)
	{
		elem.ScaleTo(duration / 3.0f, maxScale, Easing.Quintic.easeIn, (GUIElement self) =>
		{         self.ScaleTo(duration / 3.0f, minScale, Easing.Quintic.easeIn, (GUIElement self2) =>
		  {   self2.ScaleTo(duration / 3.0f,endScale, Easing.Quintic.easeOut,  (GUIElement self3) =>
			  {  if (onComplete != null)  onComplete();});});});
	}

	public static void BounceVertical(GUIElement elem, float offset, float duration = 0.4f, System.Action onComplete = null)
	{
		// The start position is captured once, so every stage is measured from it rather than from
		// wherever the element has moved to.
		Vector3 pos = elem.fixedPosition;
		// Subtracting a negated offset equals adding it, so the second stage targets the same
		// point as the first and only the third stage returns to pos.
		elem.TransitionTo(duration / 3.0f, pos + new Vector3(0f, offset, 0f), -99999f, Easing.Quintic.easeIn, (GUIElement self) =>
		                  {     self.TransitionTo(duration / 3.0f, pos - new Vector3(0f, -offset, 0f), -99999f, Easing.Quintic.easeIn,(GUIElement self2) =>
			              {  self2.TransitionTo(duration / 3.0f, pos, -99999f, Easing.Quintic.easeIn, (GUIElement self3) =>
				          { if (onComplete != null) onComplete();});});});
	}

	public static void BounceHorizontal(GUIElement elem, float offset, float duration = 0.4f, System.Action onComplete = null)
	{
		Vector3 pos = elem.fixedPosition;
		// As with the vertical bounce, the first two stages both aim at pos plus offset, and only
		// the last stage returns, with different easings per stage.
		elem.TransitionTo(duration / 3.0f, pos + new Vector3(offset, 0f, 0f), -99999f, Easing.Quintic.easeIn, (GUIElement self) =>
		                              {   self.TransitionTo(duration / 3.0f, pos - new Vector3(-offset, 0f, 0f), -99999f, Easing.Quintic.easeInOut,(GUIElement self2) => 
			                          {  self2.TransitionTo(duration / 3.0f, pos, -99999f, Easing.Quintic.easeOut, (GUIElement self3) => 
				                      {   if (onComplete != null)onComplete();});});});
	}

	/// <summary>
	/// Scales the elem up, to the max scale passed in and then scales it down to zero. Usually used for lid's
	/// </summary>
	/// <param name="elem">Elem.</param>
	/// <param name="maxScale">Max scale.</param>
	/// <param name="duration">Duration.</param>
	public static void ScaleUpShrink(GUIElement elem, float maxScale, float duration = 0.4f, System.Action onComplete = null)
	{
		// Shrinks to 0.0001 rather than exactly zero, as Shrink does too; each half of the
		// duration goes to one stage.
		elem.ScaleTo(duration / 2.0f, maxScale, Easing.Quintic.easeIn, (GUIElement self) =>
		             {   self.ScaleTo(duration / 2.0f, 0.0001f, Easing.Quintic.easeInOut, (GUIElement self2) =>
			         {  if (onComplete != null)  onComplete();});});
	}
	/// <summary>
	/// Simple method to just scale the element down to zero. Usually used for removing popups and whatnot
	/// </summary>
	/// <param name="elem">Elem.</param>
	/// <param name="duration">Duration.</param>
	public static void Shrink(GUIElement elem, float duration = 0.4f, System.Action onComplete = null)
	{
		// The whole duration is used for a single shrink stage, ending at 0.0001 instead of zero.
		elem.ScaleTo(duration, 0.0001f, Easing.Quintic.easeInOut, (GUIElement self2) => 
		             { if (onComplete != null) onComplete(); });
	}
	/// <summary>
	/// Simple method to have the element transition <em>PAST</em> the pos and overshoot by an amount and then go back to the position
	/// This method last <b>TIME</b> total including the subsequent "Bounce Back"
	/// </summary>
	/// <param name="elem">Elem.</param>
	/// <param name="pos">Pos.</param>
	/// <param name="overshootBy">Overshoot by.</param>
	public static void TransitionToWithOvershoot(GUIElement elem, float time, Vector2 pos, Vector2 overshootBy, float depth = -99999f,
	                                             System.Action onComplete = null)
	{
		// Three quarters of the time go to reaching the overshoot point and the last quarter to
		// settling back, e.g. time 1 gives 0.75 then 0.25 seconds.
		elem.TransitionTo(time * 0.75f, pos + overshootBy, depth, Easing.Quintic.easeIn, (GUIElement self) => 
		             { self.TransitionTo(time * 0.25f, pos, depth, Easing.Quintic.easeOut, (GUIElement self2) => 
			         {  if (onComplete != null)  onComplete();});});
	}
}
