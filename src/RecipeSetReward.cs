using System;
using System.Collections;

/// <summary>
/// What a recipe set pays once: gems, or candy when it has no gems.
/// </summary>
public class RecipeSetReward {

	public int gems;
	public int candy;

	public RecipeSetReward(Hashtable data) {
		gems = Convert.ToInt32(data["gems"]);
		candy = Convert.ToInt32(data["candy"]);
	}

	public int GetGemReward() {
		return gems;
	}

	public int GetCandyReward() {
		return candy;
	}
}
