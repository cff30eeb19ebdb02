/*
 * Exercises the level scene, scene 2, after the menu has started the game, and the objects that
 * live in it: the top bar, home, debug, death and tutorial screens, chests, collectables,
 * switches, shots, spells and several scene helpers. Objects are built by hand with only the
 * fields a test needs, often while inactive and switched on last. Networking is checked through
 * CandyCaveServer: Sent reads back what this client published, while Join, Publish and Leave act
 * as a second peer. SetAuthority(false) shows what a client without authority does, and is always
 * set back to true afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class LevelTests
{
	// The menu scene starts the game (its CandyCave object), then level 2 loads as "tap to play" loads it.
	static void Play()
	{
		StartMenu(NewDataPath());
		Driver.LoadScene(2);
		Driver.Run(0.2f);
	}

	static List<CandyCaveServer.Message> Sent(string topic)
	{
		// Only messages from this client's own network ID count, so a message a test publishes as
		// a peer isn't picked up.
		return CandyCaveServer.kept.Where(m => m.topic == topic && m.from == CandyCaveNet.GetNetworkID()).ToList();
	}

	static GameObject Animated(string name, params string[] clips)
	{
		GameObject go = new GameObject(name);
		Animation animation = go.AddComponent<Animation>();
		foreach (string clip in clips) {
			// Each clip is one second long and is registered under its own name, which is how
			// tests play and check it.
			animation.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
		}
		return go;
	}

	[Fact]
	public void TopBarFollowsItsEventsAndItsTogglesKeepTheSettings()
	{
		Play();
		// The bar starts on 1 and, after the earnings, level 12 and a second player, must show 7,
		// 3, 12 and 2.
		Assert.True(Shows("1"));
		CandyCave.EarnCandy(7);
		CandyCave.EarnGems(3);
		CandyCave.LevelUp(12);
		CandyCave.AddPlayer(99, CandyCave.mainPlayer);
		Driver.Run(1f);
		Assert.True(Shows("7", "3", "12", "2"));

		// While held, the settings button shows its pressed image; released, it opens the settings.
		Vector2 settings = Centre("settings-button.png");
		Driver.Press(settings);
		Driver.Frame();
		Assert.True(Shows("settings-button.png"));
		Driver.Release(settings);
		Driver.Run(1f);
		// Each toggle flips its setting, music in the saved identity as well, and the sound button
		// then shows its off image, which is tapped to turn sound back on.
		Tap("sound-button.png");
		Assert.False(CandyCave.GetSFXSetting());
		Tap("music-button.png");
		Assert.False(CandyCave.GetMusicSetting());
		Assert.False(CandyCave.instance.identity.GetMusicSetting());
		Tap("sound-button-off.png");
		Assert.True(CandyCave.GetSFXSetting());
	}

	[Fact]
	public void HomeButtonAsksAndGoesBackToTheMenu()
	{
		Play();
		Tap("home-icon.png", 1.5f);
		Tap("x.png", 1.5f);
		Assert.False(Shows("okay-button.png"));

		Tap("home-icon.png", 1.5f);
		// The first X cancels the question; okay then loads level 5, the menu, and no Garden
		// instance remains.
		Tap("okay-button.png", 0.1f);
		Assert.Equal(5, Application.loadedLevel);
		Assert.True(Garden.instance == null);
	}

	[Fact]
	public void DebugPanelShowsTheNetworkAndLevelUpBringsTheNextLevel()
	{
		StartMenu(NewDataPath());
		Driver.LoadScene(2);
		// Before the panel's Start has made its texts, a call is ignored.
		InGameDebugUI.SetLogText("early");
		Driver.Run(0.2f);
		// The panel shows this client's network ID, and a published message as topic: key=value.
		Assert.True(Shows("ID: " + CandyCaveNet.GetNetworkID()));
		Assert.True(Shows("LA: True"));
		CandyCaveNet.instance.Publish("hello", new Map { { "a", 1 } }, false);
		Assert.True(Shows("hello: a=1"));

		CandyCave.EarnCandy(4);
		CandyCave.EarnGems(9);
		CandyCave.AddToEnemyDefeatedStat(6);
		// Level Up first shows 4, 6, 5 and the next-waypoint text with 5; the world level turns 2
		// only some seconds later, when candy earned this level resets to 0, and the screen is
		// gone 2 seconds after that.
		Tap("Level Up", 0.5f);
		Assert.True(Shows("4", "6", "5", Text("NEXT_WAYPOINT") + " 5"));
		Driver.Run(3f);
		Assert.True(Shows("2"));
		Assert.Equal(1, CandyCave.world.level);
		Driver.Run(2f);
		Assert.True(Shows("0"));
		Assert.Equal(2, CandyCave.world.level);
		Assert.Equal(0, CandyCave.candyEarnedThisLevel);
		Driver.Run(2f);
		Assert.False(Shows("death-next-level-screen-blank.png"));
		Assert.True(Shows("2"));
	}

	[Fact]
	public void DeathShowsTheRunAndGoesHome()
	{
		Play();
		CandyCave.EarnCandy(8);
		CandyCave.AddToEnemyDefeatedStat(3);
		CandyCave.OnDeath(CandyCave.mainPlayer.gameObject);
		Driver.Run(0.5f);
		// The death screen shows 8, 3 and 1, and its home button loads the menu, level 5.
		Assert.True(Shows("8", "3", "1"));
		Tap("level-complete-home-blank.png", 0.1f);
		Assert.Equal(5, Application.loadedLevel);
	}

	[Fact]
	public void InSceneChecksPassOnTheShippedData()
	{
		Play();
		// The scene writes its own data checks to the log: six item checks each report an empty
		// failure list, and both recipe checks pass.
		Assert.Equal(6, log.Count(line => line == "items failed: "));
		Assert.DoesNotContain(log, line => line.StartsWith("items failed: ") && line != "items failed: ");
		Assert.Contains("CollectableIsInARecipe: test passed", log);
		Assert.Contains("RecipeIsInRecipeSet: test passed", log);
	}

	[Fact]
	public void TutorialLevelCompletesAndEndsBackInTheMenu()
	{
		StartMenu(NewDataPath());
		CandyCave.instance.identity.SetCandy(9);
		CandyCave.StartTutorial();
		Driver.Frame();
		Driver.LoadScene(4);
		Driver.Run(0.2f);
		// The tutorial level plays on a profile with no candy; ending the tutorial from settings
		// returns to the menu and to the 9 candy set before.
		Assert.Equal(0, CandyCave.instance.identity.GetCandy());

		CandyCave.LevelUp();
		Driver.Run(0.5f);
		Assert.True(Shows(Text("TutorialCompleteButton")));

		Tap("settings-button.png");
		Tap("tutorial-button.png");
		Tap("level-complete-continue-blank.png", 0.1f);
		Assert.Equal(5, Application.loadedLevel);
		Assert.Equal(9, CandyCave.instance.identity.GetCandy());
	}

	static Chest MakeChest(bool locked)
	{
		GameObject go = new GameObject("Chest");
		Chest chest = go.AddComponent<Chest>();
		// Both effects share one object, the enemy spawn point is the chest itself and KY1 is its
		// key; Init places it at (2, 0, 2) turned 90 degrees about y.
		chest.lid = Animated("Lid", "ChestOpen").transform;
		chest.animationName = "ChestOpen";
		chest.onOpenEffect = chest.onEnemyEffect = new GameObject("Effect");
		chest.enemyName = "goblin";
		chest.enemySpawnPoint = go.transform;
		chest.isLocked = locked;
		chest.keyItemID = "KY1";
		chest.Init(new Vector3(2, 0, 2), Quaternion.Euler(0, 90, 0), "wood", ItemCollections.Common);
		return chest;
	}

	[Fact]
	public void ChestOpensForItsKeyAndDropsAnItemOrAnEnemy()
	{
		Play();
		World world = CandyCave.world;
		Chest locked = MakeChest(true);
		// Without the key the unlock tap leaves the chest shut; with KY1 it opens, uses the key up
		// and drops one object into the world, whose child count allows for one child already
		// there.
		locked.AttemptToOpen();
		Driver.Run(0.5f);
		Tap(Text("UNLOCK_TEXT_1") + " Cave Key");
		Assert.False(locked.IsOpen());
		CandyCave.PickupItem(new InventoryItem("KY1"));
		locked.AttemptToOpen();
		Driver.Run(0.5f);
		Tap(Text("UNLOCK_TEXT_1") + " Cave Key");
		Assert.True(locked.IsOpen());
		Assert.False(CandyCave.instance.inventory.Contains("KY1", 1));
		Assert.Equal(1, world.transform.childCount - 1);
		Assert.True(locked.lid.animation.IsPlaying("ChestOpen"));

		Chest enemyChest = MakeChest(false);
		enemyChest.Decode(new Dictionary<string, object> { { "e", true }, { "o", false }, { "i", 0 } });
		// With e true and o false decoded, opening spawns exactly one Enemy under the world.
		enemyChest.Open();
		Assert.Single(world.GetComponentsInChildren<Enemy>());

		// Without authority, opening spawns nothing here and publishes one spawn message naming
		// the goblin; back with authority, that message relayed by a joined peer spawns the second
		// enemy after a frame.
		CandyCave.SetAuthority(false);
		Chest remote = MakeChest(false);
		remote.Decode(new Dictionary<string, object> { { "e", true }, { "o", false }, { "i", 1 } });
		remote.Open();
		Assert.Single(world.GetComponentsInChildren<Enemy>());
		Assert.Equal("goblin", Sent("spawn").Single().data["name"]);
		CandyCave.SetAuthority(true);
		int peer = CandyCaveServer.Join(message => { });
		CandyCaveServer.Publish(peer, "spawn", Sent("spawn").Single().data, false);
		CandyCaveServer.Leave(peer);
		Driver.Frame();
		Assert.Equal(2, world.GetComponentsInChildren<Enemy>().Length);

		// The remote chest now encodes o as true and keeps i at 1, and a fresh chest that decodes
		// this state is open.
		Dictionary<string, object> state = remote.Encode();
		Assert.Equal(true, state["o"]);
		Assert.Equal(1, state["i"]);
		Chest copy = MakeChest(false);
		copy.Decode(state);
		Assert.True(copy.IsOpen());
	}

	static Collectable MakeCandy(Vector3 position)
	{
		GameObject go = new GameObject("Candy");
		// Stays inactive until the collider, body, shadow, clips and effect are set; the network
		// ID is generated last.
		go.SetActive(false);
		go.tag = "Collectable";
		go.transform.position = position;
		go.transform.parent = CandyCave.world.transform;
		go.AddComponent<SphereCollider>().isTrigger = true;
		Collectable candy = go.AddComponent<Collectable>();
		candy.body = new GameObject("Body", typeof(MeshRenderer)).transform;
		candy.shadow = new GameObject("Shadow", typeof(MeshRenderer)).transform;
		candy.body.parent = candy.shadow.parent = go.transform;
		candy.onDrop = new AnimationClip { name = "drop", length = 0.5f };
		candy.onFallThrough = new AnimationClip { name = "fall", length = 0.5f };
		candy.onCollectEffect = new GameObject("Effect");
		go.SetActive(true);
		candy.GenerateNetworkID();
		return candy;
	}

	[Fact]
	public void CollectableLandsIsGivenToItsPlayerAndEarnsOneCandy()
	{
		Play();
		Collectable hole = MakeCandy(new Vector3(7, 0, 0));
		// The one made at x = 7 and sent right encodes c as false with an a entry, while the one
		// at x = 0.5 sent left encodes c as true.
		hole.SetDestination(Vector3.right, 3f);
		Assert.Equal(false, hole.Encode()["c"]);
		Assert.True(hole.Encode().ContainsKey("a"));

		Collectable candy = MakeCandy(new Vector3(0.5f, 0, 0));
		candy.SetDestination(Vector3.left, 0.5f);
		Assert.Equal(true, candy.Encode()["c"]);
		Driver.Run(1f);
		// Within a second the near one is collected: one candy, the object destroyed, and the last
		// published state under its encoded ID names the main player's network ID as o; another
		// second adds nothing.
		Assert.Equal(1, CandyCave.instance.identity.GetCandy());
		Assert.True(candy == null);
		Dictionary<string, object> published = (Dictionary<string, object>)Sent("state").Last().data[candy.GetEncodedNetworkID()];
		Assert.Equal(CandyCave.mainPlayer.networkID, published["o"]);
		Driver.Run(1f);
		Assert.Equal(1, CandyCave.instance.identity.GetCandy());

		Collectable remote = MakeCandy(new Vector3(5, 0, 5));
		// State arriving with c true and o set to the main player also collects, bringing candy to
		// 2.
		remote.Decode(new Dictionary<string, object> { { "c", true }, { "o", CandyCave.mainPlayer.networkID } });
		Driver.Run(1f);
		Assert.True(remote == null);
		Assert.Equal(2, CandyCave.instance.identity.GetCandy());

		// canPlayCollect counts down by one per frame.
		Collectable.canPlayCollect = 10;
		Driver.Frame();
		Assert.Equal(9, Collectable.canPlayCollect);

		Collectable timed = MakeCandy(new Vector3(5, 0, 5));
		// With c true, a t and no o, t round-trips as 25 and the object goes within 0.6 s without
		// paying; the one sent right is gone 5 s later, still without candy.
		timed.Decode(new Dictionary<string, object> { { "c", true }, { "t", 25 } });
		Assert.Equal(25, timed.Encode()["t"]);
		Driver.Run(0.6f);
		Assert.True(timed == null);
		Driver.Run(5f);
		Assert.True(hole == null);
		Assert.Equal(2, CandyCave.instance.identity.GetCandy());
	}

	[Fact]
	public void ADroppedItemIsTakenByTheMainPlayerWhoTouchesItOnceTheInventoryHasRoom()
	{
		Play();
		// Picks up coats until PickupItem returns false, so the inventory is full before the heart
		// is dropped.
		while (CandyCave.PickupItem(new InventoryItem("AS1"))) { }
		GameObject heart = CandyCave.world.SpawnItem(new Vector3(2, 0, 0), "AH6");
		CandyCave.mainPlayer.SetDestination(heart.transform.position);
		Driver.Run(1f);
		// While full, walking over the heart leaves it; once one item is removed and the player
		// sent back to the start, the same walk takes it.
		Assert.True(heart != null);
		CandyCave.RemoveItem(CandyCave.GetInventory()[0]);
		CandyCave.mainPlayer.GotoStartPosition();
		Driver.Frame();
		CandyCave.mainPlayer.SetDestination(heart.transform.position);
		Driver.Run(1f);
		Assert.True(heart == null);
		Assert.True(CandyCave.instance.inventory.Contains("AH6", 1));
	}

	[Fact]
	public void APeerJoiningTheRoomIsAPlayerUntilItLeaves()
	{
		Play();
		int peer = CandyCaveServer.Join(message => { });
		Driver.Run(1f);
		// The joined peer is a second player, not the main one, and raises the peak to 2; leaving
		// removes it and its count.
		Assert.True(Shows("2"));
		Assert.False(CandyCave.LookupPlayer(peer).isMainPlayer);
		Assert.Equal(2, CandyCave.peakPlayersThisRun);
		CandyCaveServer.Leave(peer);
		Driver.Run(1f);
		Assert.False(Shows("2"));
		Assert.False(CandyCave.HasPlayer(peer));
	}

	[Fact]
	public void SwitchOnlyEverEngages()
	{
		Play();
		Switch lever = new GameObject("Switch").AddComponent<Switch>();
		lever.body = Animated("Body", "SwitchEngage");
		lever.bodyGround = Animated("Ground", "SwitchEngageGround");
		lever.Init(new Vector3(1, 0, 1), Quaternion.identity, false);
		// Decoded e false leaves it unengaged and not dead through a round trip; e true engages it
		// and plays SwitchEngage, and a later e false only marks it dead, with e still encoded as
		// true.
		lever.Decode(new Dictionary<string, object> { { "e", false } });
		Assert.False(lever.IsEngaged());
		lever.Decode(lever.Encode());
		Assert.False(lever.IsDead());
		lever.Decode(new Dictionary<string, object> { { "e", true } });
		Assert.True(lever.IsEngaged() && lever.body.animation.IsPlaying("SwitchEngage"));
		lever.Decode(new Dictionary<string, object> { { "e", false } });
		Assert.True(lever.IsDead());
		Assert.Equal(true, lever.Encode()["e"]);

		Switch other = new GameObject("Switch").AddComponent<Switch>();
		other.body = Animated("Body", "SwitchEngage");
		other.bodyGround = Animated("Ground", "SwitchEngageGround");
		// Engage also works without Init and plays the ground clip.
		other.Engage();
		Assert.True(other.bodyGround.animation.IsPlaying("SwitchEngageGround"));
	}

	static Shot Fire(Enemy target, bool isMainPlayer)
	{
		GameObject go = new GameObject("Shot");
		go.SetActive(false);
		Shot shot = go.AddComponent<Shot>();
		// A flat curve at 1 from 0 to 1; the target and which copy this is come from the
		// arguments, with the main player's network ID passed for both copies.
		shot.curve = AnimationCurve.Linear(0, 1, 1, 1);
		shot.impactPrefab = new GameObject("Impact");
		go.SetActive(true);
		shot.SetData(target, CandyCave.mainPlayer.networkID, 1f, isMainPlayer, ElementType.None, 0f, 0f);
		return shot;
	}

	[Fact]
	public void ShotFliesToItsEnemyAndTheMainPlayersCopyAttacksOnce()
	{
		Play();
		Enemy goblin = CandyCave.world.SpawnEnemy(new Vector3(3, 0, 0), "goblin", null, false, 0f);
		Shot shot = Fire(goblin, true);
		Shot copy = Fire(goblin, false);
		Driver.Frame();
		Driver.Frame();
		// Two frames in, the shot lies between x = 0 and the goblin's x = 3.
		Assert.True(shot.transform.position.x > 0f && shot.transform.position.x < 3f);
		Driver.Run(1f);
		Assert.True(shot == null);
		Assert.True(copy == null);
		// Both copies are gone after a second, yet only one attack message goes out, carrying the
		// goblin's encoded ID, and its health encodes as 2.
		Assert.Equal(goblin.encodedNetworkID, Sent("attack").Single().data["eid"]);
		Assert.Equal(2f, goblin.Encode()["h"]);
	}

	static Vector2 Point(Vector3 world)
	{
		// Projects the world point through the main camera, moves the pointer there and returns
		// the screen point for presses.
		Vector3 screen = Camera.main.WorldToScreenPoint(world);
		Driver.MoveTo(new Vector2(screen.x, screen.y));
		return new Vector2(screen.x, screen.y);
	}

	[Fact]
	public void SpellFollowsTheCursorAndHitsEveryEnemyInItsRadiusOnce()
	{
		Play();
		World world = CandyCave.world;
		Enemy near = world.SpawnEnemy(new Vector3(1, 0, 0), "goblin", null, false, 0f);
		Enemy near2 = world.SpawnEnemy(new Vector3(-1, 0, 0.5f), "goblin", null, false, 0f);
		Enemy far = world.SpawnEnemy(new Vector3(5, 0, 0), "goblin", null, false, 0f);
		Spell spell = new GameObject("Spell").AddComponent<Spell>();
		// At scale 4 the enemies at distances 1 and about 1.12, √(1 + 0.25), from the origin must
		// die and the one at 5 mustn't.
		spell.transform.localScale = Vector3.one * 4f;

		Point(new Vector3(3, 0.1f, 2));
		Driver.Frame();
		// Before any press the spell follows the pointer to within 0.01; pressing keeps it at the
		// pressed point near the origin, and releasing casts it, removes it and defeats two
		// enemies.
		Assert.True((spell.transform.position - new Vector3(3, 0.1f, 2)).magnitude < 0.01f);
		Vector2 centre = Point(new Vector3(0, 0.1f, 0));
		Driver.Press(centre);
		Driver.Frame();
		Assert.True(spell.transform.position.magnitude < 0.11f);
		Driver.Release(centre);
		Driver.Run(0.2f);
		Assert.True(spell == null);
		Assert.True(near.IsDead() && near2.IsDead() && !far.IsDead());
		Assert.Equal(2, CandyCave.enemiesDefeatedThisRun);
	}

	[Fact]
	public void ShopKeepReturnsToIdleAfterAOnceAnimation()
	{
		Play();
		GameObject body = Animated("Body", "shopkeep_idle", "shopkeep_wave");
		// The wave clip is set to 3 s; played once, it still runs at 2.5 s and by 3.5 s the keeper
		// is back on idle with shopkeep_idle playing.
		body.animation["shopkeep_wave"].clip.length = 3f;
		GameObject go = new GameObject("ShopKeep");
		go.SetActive(false);
		ShopKeep keeper = go.AddComponent<ShopKeep>();
		keeper.body = body;
		go.SetActive(true);
		Driver.Frame();
		keeper.Play("wave", true);
		Driver.Run(2.5f);
		Assert.Equal("wave", keeper.currentAnimation);
		Driver.Run(1f);
		Assert.Equal("idle", keeper.currentAnimation);
		Assert.True(body.animation.IsPlaying("shopkeep_idle"));
	}

	[Fact]
	public void DestructablePointerSitsOnTheGroundAndShowsAndHides()
	{
		Play();
		GameObject go = new GameObject("Pointer");
		go.SetActive(false);
		DestructablePointer pointer = go.AddComponent<DestructablePointer>();
		pointer.scaler = Animated("Scaler", "pulse");
		pointer.scaler.animation.clip = pointer.scaler.animation.GetClip("pulse");
		pointer.segments = new List<GameObject>();
		for (int i = 0; i < 3; i++) {
			GameObject segment = Animated("Segment", "pulse");
			segment.AddComponent<MeshRenderer>();
			segment.AddComponent<MeshFilter>().mesh.vertices = new Vector3[4];
			pointer.segments.Add(segment);
		}
		go.SetActive(true);
		Driver.Frame();

		// Placed at (1, 3, 1) the pointer goes down to y = 0.05, while at (20, 3, 0) it keeps y =
		// 3.
		pointer.Place(new Vector3(1, 3, 1));
		Assert.Equal(0.05f, pointer.transform.position.y, 3);
		pointer.Place(new Vector3(20, 3, 0));
		Assert.Equal(3f, pointer.transform.position.y);
		// Hide turns off every segment renderer and stops the scaler; Show turns them back on, and
		// the segment meshes carry the dark orange vertex colour.
		pointer.Hide();
		Assert.DoesNotContain(pointer.segments, s => s.renderer.enabled);
		Assert.False(pointer.scaler.animation.isPlaying);
		pointer.Show();
		Assert.All(pointer.segments, s => Assert.True(s.renderer.enabled));
		Assert.True(pointer.scaler.animation.isPlaying);
		Assert.Equal((Color32)PopUp.darkOrange, pointer.segments[0].GetComponent<MeshFilter>().mesh.colors32[0]);
	}

	[Fact]
	public void CombineChildrenMergesChildMeshesIntoOne()
	{
		Play();
		GameObject parent = new GameObject("Rocks");
		parent.SetActive(false);
		foreach (Vector3 at in new[] { new Vector3(1, 0, 0), new Vector3(0, 0, 2) }) {
			GameObject child = new GameObject("Rock");
			child.AddComponent<MeshFilter>().mesh.vertices = new Vector3[] { Vector3.zero, Vector3.up, Vector3.right };
			child.transform.parent = parent.transform;
			child.transform.position = at;
		}
		parent.AddComponent<CombineChildren>();
		parent.SetActive(true);
		Driver.Frame();
		// Two three-vertex triangles give six vertices: vertex 1 is up moved by the first rock's
		// (1, 0, 0), giving (1, 1, 0), and vertex 5 is right moved by the second's (0, 0, 2),
		// giving (1, 0, 2), so children keep their order and world offsets.
		Vector3[] merged = parent.GetComponent<MeshFilter>().mesh.vertices;
		Assert.Equal(6, merged.Length);
		Assert.Equal(new Vector3(1, 1, 0), merged[1]);
		Assert.Equal(new Vector3(1, 0, 2), merged[5]);
	}

	[Fact]
	public void RoomConflictsArePushedApartWithTheFirstFixed()
	{
		Driver.Reset();
		List<Room> rooms = new List<Room>();
		foreach (Vector3 at in new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 0, 1.5f) }) {
			GameObject go = new GameObject("Room");
			go.transform.position = at;
			rooms.Add(new Room { go = go, radius = 2f });
		}
		// Three rooms of radius 2, all within 1.5 of each other, are pushed apart: the first stays
		// at the origin and every pair ends at least 3.5 apart.
		PositionConflictResolver.ResolveRoomConficts(rooms);
		Assert.Equal(Vector3.zero, rooms[0].go.transform.position);
		for (int i = 0; i < rooms.Count; i++) {
			for (int j = i + 1; j < rooms.Count; j++) {
				Assert.True((rooms[i].go.transform.position - rooms[j].go.transform.position).magnitude >= 3.5f);
			}
		}
	}
}
