using System;

/// <summary>
/// One item in the forge: its recipe, the input item it took, and its start and end times in
/// CandyCaveNet time.
/// </summary>
public class ForgeTask {

	public string id;
	public Recipe recipe;
	public InventoryItem inputItem;
	public double startTime, endTime;
	public bool isReady;
	public bool notificationSet;
	public bool shouldNotify;

	public ForgeTask(Recipe recipe, InventoryItem inputItem, double startTime, double endTime) {
		id = recipe.id;
		this.recipe = recipe;
		this.inputItem = inputItem;
		this.startTime = startTime;
		this.endTime = endTime;
	}

	public void SetShouldNotify(bool value) {
		shouldNotify = value;
	}

	public float GetRemainingSeconds() {
		return (float)Math.Max(0, endTime - CandyCaveNet.GetTime());
	}

	public float GetPercentDone() {
		double length = endTime - startTime;
		return length > 0 ? (float)Math.Max(0, Math.Min(1, 1 - GetRemainingSeconds() / length)) : 1f;
	}

	/// <summary>
	/// One gem per minute left or part of one.
	/// </summary>
	public int GetNumGemsToSpeedUp() {
		return Math.Max(1, (int)Math.Ceiling(GetRemainingSeconds() / 60f));
	}
}
