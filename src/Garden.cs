using UnityEngine;
using System.Collections;

/// <summary>
/// Runs a level run of scene "main": starts at the player's checkpoint, moves on to the next level
/// after the level-up screen, shows the game-over screen and publishes the world's state to peers.
/// </summary>
public class Garden : MonoBehaviour
{
	public static Garden instance;

	public World world;
	public levelUp levelUpScreen;
	public DeathUI deathScreen;

	/// <summary>
	/// Set to publish the world's state on the next Update.
	/// </summary>
	public bool doPublishUpdate;

	private bool paused;
	private bool dead;
	private bool levelingUp;

	void Awake()
	{
		instance = this;
	}

	IEnumerator Start()
	{
		CandyCave.ResetStats();
		world.level = Mathf.Max(1, CandyCave.GetCheckpoint());
		// The screens add their listeners one frame after their Start.
		yield return null;
		yield return null;
		CandyCave.LevelUp(world.level);
	}

	void Update()
	{
		if (doPublishUpdate && !paused && CandyCaveNet.instance != null) {
			doPublishUpdate = false;
			CandyCaveNet.instance.Publish("state", world.Encode(), false);
		}
	}

	public void LevelUp()
	{
		if (!levelingUp && !dead) {
			StartCoroutine(NextLevel());
		}
	}

	/// <summary>
	/// The level-up screen reads the level just finished; the next level starts once its countdown
	/// ends or it is dismissed.
	/// </summary>
	IEnumerator NextLevel()
	{
		levelingUp = true;
		levelUpScreen.LevelUpStart();
		while (levelUpScreen.counting) {
			yield return null;
		}
		world.level++;
		if (world.level % CandyCave.distanceBetweenCheckpoints == 0) {
			CandyCave.CheckpointReached(world.level);
		}
		CandyCave.candyEarnedThisLevel = 0;
		CandyCave.enemiesDefeatedThisLevel = 0;
		CandyCave.LevelUp(world.level);
		levelingUp = false;
	}

	/// <summary>
	/// The portal opens once no enemy is left in the level.
	/// </summary>
	public bool CanPortal()
	{
		foreach (Enemy enemy in world.GetComponentsInChildren<Enemy>()) {
			if (!enemy.IsDead()) {
				return false;
			}
		}
		return !dead;
	}

	public void PortalUp()
	{
		if (CanPortal()) {
			LevelUp();
		}
	}

	public void OnDeath(GameObject anchor)
	{
		if (!dead) {
			dead = true;
			deathScreen.OnDeath();
		}
	}

	public void LeaveGame()
	{
		doPublishUpdate = false;
		CandyCave.RemoveAllOtherPlayers();
	}

	public void OnPause()
	{
		paused = true;
	}

	public void OnResume()
	{
		paused = false;
		doPublishUpdate = true;
	}

	public void OnQuit()
	{
		LeaveGame();
	}
}
