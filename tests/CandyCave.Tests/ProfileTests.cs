/*
 * Checks the CandyCave profile API after StartGame on a fresh data folder: currencies, inventory,
 * equipment, checkpoints and saved settings. Listeners added to CandyCave's events record every
 * change, so the tests can assert both the values and which calls notify. Saved data is read back
 * by building new Identity(true) and Inventory(true) objects, which load what the running game
 * wrote to the same folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class ProfileTests
{
	[Fact]
	public void CandyAndGemsAreEarnedSpentAndChecked()
	{
		StartGame(NewDataPath());
		List<int> candy = new List<int>(), gems = new List<int>();
		// The listeners record each value sent, so the expected lists also show which calls fire
		// an event.
		CandyCave.onCandyChange.AddListener(n => candy.Add(n));
		CandyCave.onGemChange.AddListener(n => gems.Add(n));

		Assert.False(CandyCave.CanAffordCandy(1));
		CandyCave.EarnCandy(10);
		// A negative earn leaves 10 but still notifies, while the refused spends of 0 and 11
		// notify nothing. Spending 4 then gives 6, hence 10, 10, 6.
		CandyCave.EarnCandy(-5);
		Assert.False(CandyCave.SpendCandy(0));
		Assert.False(CandyCave.SpendCandy(11));
		Assert.True(CandyCave.CanAffordCandy(10));
		Assert.True(CandyCave.SpendCandy(4));
		Assert.Equal(new[] { 10, 10, 6 }, candy);
		Assert.Equal(6, CandyCave.instance.identity.GetCandy());

		CandyCave.EarnGems(3);
		// Gems work the same way: -2 is ignored but notifies with 3, zero is never affordable, -1
		// and 4 are refused, and spending all 3 reaches 0.
		CandyCave.EarnGems(-2);
		Assert.False(CandyCave.CanAffordGems(0));
		Assert.False(CandyCave.SpendGems(-1));
		Assert.False(CandyCave.SpendGems(4));
		Assert.True(CandyCave.SpendGems(3));
		Assert.Equal(new[] { 3, 3, 0 }, gems);
		Assert.Equal(0, CandyCave.instance.identity.GetGems());
	}

	[Fact]
	public void ItemsArePickedUpBoughtSoldAndRemoved()
	{
		StartGame(NewDataPath());
		List<InventoryItem> picked = new List<InventoryItem>();
		CandyCave.onPickup.AddListener(item => picked.Add(item));
		CandyCave.EarnCandy(200);

		InventoryItem crystal = new InventoryItem("CO1");
		Assert.True(CandyCave.PickupItem(crystal));
		Assert.True(CandyCave.instance.inventory.Contains("CO1", 1));

		InventoryItem coat = new InventoryItem("AS1");
		// Buying costs the description's cost in candy and fires onPickup, just as a pickup does.
		Assert.True(CandyCave.BuyItem(coat));
		Assert.Equal(200 - coat.description.cost, CandyCave.instance.identity.GetCandy());
		Assert.True(CandyCave.BuyItem(new InventoryItem("AS3")));
		int left = CandyCave.instance.identity.GetCandy();
		// With what is left after the coat and AS3, AS2 is refused and candy is untouched. The
		// refused buy sends no pickup, so only three were recorded.
		Assert.False(CandyCave.BuyItem(new InventoryItem("AS2")));
		Assert.Equal(left, CandyCave.instance.identity.GetCandy());
		Assert.Equal(3, picked.Count);

		// Selling refunds half the cost with integer division: a cost of 15 would return 7.
		CandyCave.SellItem(coat);
		Assert.DoesNotContain(coat, CandyCave.GetInventory());
		Assert.Equal(left + coat.description.cost / 2, CandyCave.instance.identity.GetCandy());
		CandyCave.RemoveItem(crystal);
		Assert.False(CandyCave.instance.inventory.Contains("CO1", 1));

		// Once the inventory is full, picking up and buying both fail, and the refused buy takes
		// no candy even after 100 more is earned.
		while (!CandyCave.IsInventoryFull()) {
			Assert.True(CandyCave.PickupItem(new InventoryItem("AS2")));
		}
		Assert.False(CandyCave.PickupItem(new InventoryItem("AS4")));
		CandyCave.EarnCandy(100);
		Assert.False(CandyCave.BuyItem(new InventoryItem("AS4")));
		Assert.Equal(left + coat.description.cost / 2 + 100, CandyCave.instance.identity.GetCandy());
	}

	[Fact]
	public void ArmourAndWeaponAreEquippedWithTheirEvents()
	{
		StartGame(NewDataPath());
		List<InventoryItem> weapons = new List<InventoryItem>();
		List<List<InventoryItem>> equipment = new List<List<InventoryItem>>();
		CandyCave.onWeaponChange.AddListener(item => weapons.Add(item));
		// The listener stores a copy of each list, so every entry is a snapshot of that moment.
		CandyCave.onEquipmentChange.AddListener(items => equipment.Add(new List<InventoryItem>(items)));
		Inventory inventory = CandyCave.instance.inventory;

		InventoryItem sword = new InventoryItem("WP1");
		// The first weapon picked up becomes active by itself. Moving sword2 to 0,0 returns the
		// sword it displaced and makes sword2 active, and each change fires onWeaponChange.
		CandyCave.PickupItem(sword);
		Assert.Same(sword, CandyCave.GetActiveWeapon());
		InventoryItem sword2 = new InventoryItem("WP1");
		CandyCave.PickupItem(sword2);
		Assert.Same(sword, inventory.MoveItem(sword2, 0, 0));
		Assert.Same(sword2, CandyCave.GetActiveWeapon());
		Assert.Equal(new[] { sword, sword2 }, weapons);

		InventoryItem coat = new InventoryItem("AS1"), coat2 = new InventoryItem("AS1");
		CandyCave.PickupItem(coat);
		CandyCave.PickupItem(coat2);
		// Equipping into an empty armour slot returns null. Equipping coat2 returns the coat it
		// replaces, which takes coat2's old grid cell and stays in the inventory.
		Assert.Null(inventory.EquipItem(coat));
		int x = coat2.x, y = coat2.y;
		Assert.Same(coat, inventory.EquipItem(coat2));
		Assert.Equal(new[] { coat2 }, CandyCave.GetEquipment());
		Assert.Equal(x, coat.x);
		Assert.Equal(y, coat.y);
		Assert.Contains(coat, CandyCave.GetInventory());
		Assert.Equal(2, equipment.Count);
		Assert.Equal(new[] { coat2 }, equipment[1]);

		// Removing the active weapon clears it and sends null to the listeners.
		CandyCave.RemoveItem(sword2);
		Assert.Null(CandyCave.GetActiveWeapon());
		Assert.Null(weapons.Last());
	}

	[Fact]
	public void CheckpointsOnlyMoveForwardWithinTwoCheckpointDistances()
	{
		StartGame(NewDataPath());
		Assert.Equal(0, CandyCave.GetCheckpoint());
		// From 5 the next checkpoint is 10, a gap of 5. 3 goes backwards and 15 is 10 ahead, not
		// under twice the gap, so both are ignored. 14 is 9 ahead and accepted.
		CandyCave.CheckpointReached(5);
		Assert.Equal(5, CandyCave.GetCheckpoint());
		Assert.Equal(10, CandyCave.GetNextCheckpoint());
		CandyCave.CheckpointReached(3);
		CandyCave.CheckpointReached(15);
		Assert.Equal(5, CandyCave.GetCheckpoint());
		CandyCave.CheckpointReached(14);
		Assert.Equal(14, CandyCave.GetCheckpoint());
	}

	[Fact]
	public void SettingsAndTheProfileAreReadBackAfterSavingButNotTheTutorialsUntilAsked()
	{
		StartGame(NewDataPath());
		Assert.True(CandyCave.GetMusicSetting() && CandyCave.GetSFXSetting());
		CandyCave.EarnCandy(30);
		CandyCave.EarnGems(5);
		CandyCave.CheckpointReached(5);
		CandyCave.SetCurrentSkintone(0.75f);
		CandyCave.SetMusic(false);
		CandyCave.SetSound(false);
		Assert.Equal(0.75f, CandyCave.GetCurrentSkintone());
		Assert.False(CandyCave.GetMusicSetting() || CandyCave.GetSFXSetting());
		InventoryItem coat = new InventoryItem("AS1");
		CandyCave.PickupItem(coat);
		CandyCave.instance.inventory.EquipItem(coat);
		CandyCave.PickupItem(new InventoryItem("WP1"));
		CandyCave.PickupItem(new InventoryItem("CO2"));
		CandyCave.PickupItem(new InventoryItem("CO2"));
		CandyCave.PickupItem(new InventoryItem("AW3") { tint = Color.black });
		string guid = CandyCave.instance.identity.GetGUID();
		// SaveIfNeeded writes the profile. Fresh Identity and Inventory objects must then read
		// back every field, tint included.
		CandyCave.instance.identity.SaveIfNeeded();

		Identity identity = new Identity(true);
		Inventory inventory = new Inventory(true);
		Assert.False(identity.isNew);
		Assert.Equal(guid, identity.GetGUID());
		Assert.Equal(30, identity.GetCandy());
		Assert.Equal(5, identity.GetGems());
		Assert.Equal(5, identity.GetCheckpoint());
		Assert.Equal(0.75f, identity.GetSkintone());
		Assert.False(identity.GetMusicSetting());
		Assert.False(identity.GetSFXSetting());
		Assert.Equal("AS1", inventory.GetEquippedArmor().Single().id);
		Assert.Equal("WP1", inventory.GetActiveWeapon().id);
		Assert.True(inventory.Contains("CO2", 2));
		Assert.Equal(Color.black, inventory.inventory.Single(i => i.id == "AW3").tint);

		string dir = CandyCave.persistentDataPath;
		// A byte snapshot of every saved file lets the test prove that the temporary identity's
		// earnings and save leave the disk unchanged.
		Dictionary<string, byte[]> files = Directory.GetFiles(dir).ToDictionary(f => f, File.ReadAllBytes);
		CandyCave.instance.CreateTemporaryIdentity();
		Assert.True(CandyCave.IsUsingTempIdentity());
		CandyCave.EarnCandy(7);
		CandyCave.PickupItem(new InventoryItem("AS4"));
		CandyCave.instance.identity.SaveIfNeeded();
		Assert.Equal(files.Keys.OrderBy(f => f), Directory.GetFiles(dir).OrderBy(f => f));
		Assert.All(files, f => Assert.Equal(f.Value, File.ReadAllBytes(f.Key)));

		// Only SaveTutorialInventoryProgress writes the temporary profile out, replacing the saved
		// candy with 7 and the inventory with the single AS4.
		CandyCave.SaveTutorialInventoryProgress();
		Assert.Equal(7, new Identity(true).GetCandy());
		Assert.Equal("AS4", new Inventory(true).inventory.Single().id);
	}
}
