/// <summary>
/// One ingredient of a recipe: an item id and how many of it.
/// </summary>
public class RecipeItem {

	public string id;
	public int amount;
}
