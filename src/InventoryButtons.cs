/// <summary>
/// The inventory whose items the inventory panel shows as buttons.
/// </summary>
public class InventoryButtons {
	public Inventory inventory;

	public InventoryButtons(Inventory inventory) {
		this.inventory = inventory;
	}
}
