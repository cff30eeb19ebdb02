/*
 * Tests three pieces that need no menu scene: SocialHelper's achievement tracking and its
 * social.hex save file, StateMachine's enter, exit and action timing counted in Step calls, and
 * PositionConflictResolver separating overlapping children of its object.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static Game;

public class CoreTests
{
	[Fact]
	public void SocialHelperEarnsAnAchievementOnceAndReadsItBackAfterARestart()
	{
		string dir = NewDataPath();
		CandyCave.persistentDataPath = dir;
		string file = dir + "/social.hex";
		SocialHelper.Init();
		SocialHelper.instance = new SocialHelper();

		SocialHelper.TrackAchievementData("EnemiesDefeated", 4);
		SocialHelper.ConditionallyEarnAchievement("Defeat10Enemies", "EnemiesDefeated", 10);
		SocialHelper.SaveIfNeeded();
		Assert.False(CandyCaveFile.Load(file)[0].ContainsKey("Defeat10Enemies"));
		// Tracked values add up: 4 and then 6 reach the threshold of 10, so only this second check
		// earns the achievement, which the next instance reads back as if after a restart.
		SocialHelper.TrackAchievementData("EnemiesDefeated", 6);
		SocialHelper.ConditionallyEarnAchievement("Defeat10Enemies", "EnemiesDefeated", 10);
		SocialHelper.SaveIfNeeded();

		SocialHelper.instance = new SocialHelper();
		Assert.Equal(10, SocialHelper.GetAchievementData("EnemiesDefeated"));
		Assert.Equal(1, CandyCaveFile.Load(file)[0]["Defeat10Enemies"]);
		// With the file deleted, earning the same achievement again must not write a new file, so
		// an earned achievement is saved once.
		File.Delete(file);
		SocialHelper.EarnAchievement("Defeat10Enemies");
		SocialHelper.SaveIfNeeded();
		Assert.False(File.Exists(file));
	}

	[Fact]
	public void StateMachineRunsExitThenEnterAndStepsTheCurrentActionAfterItsDelay()
	{
		List<string> calls = new List<string>();
		StateMachine machine = new StateMachine(2);
		machine.AddState(0, () => 0f, () => -1f, () => { calls.Add("exit0"); return 0f; });
		machine.AddState(1, () => { calls.Add("enter1"); return 2f; }, () => { calls.Add("act1"); return -1f; });
		for (int i = 0; i < 10; i++) {
			machine.Step();
		}

		// Entered at step 10 with a delay of 2, the first action comes at step 71.
		machine.ChangeState(1);
		Assert.Equal(new[] { "exit0", "enter1" }, calls);
		for (int i = 10; i < 71; i++) {
			machine.Step();
		}
		Assert.Equal(2, calls.Count);
		// act1 runs on two Steps in a row, so its return of -1 puts no wait before the next call.
		machine.Step();
		machine.Step();
		Assert.Equal(new[] { "exit0", "enter1", "act1", "act1" }, calls);
	}

	[Fact]
	public void PositionConflictResolverPushesOverlappingBodiesApart()
	{
		Driver.Reset();
		GameObject group = new GameObject("Bodies");
		group.AddComponent<PositionConflictResolver>();
		Transform a = new GameObject("A").transform, b = new GameObject("B").transform;
		a.parent = group.transform;
		b.parent = group.transform;
		a.position = new Vector3(0f, 1f, 0f);
		b.position = new Vector3(0.5f, 0f, 0f);

		Driver.Frame();
		// One frame already widens the 0.5 gap; after a second the pair is at least 2 apart, its
		// midpoint stays at the starting mean (0 + 0.5) / 2 = 0.25, and A has come down from y = 1
		// to 0.
		Assert.True(b.position.x - a.position.x > 0.5f);
		Driver.Run(1f);
		Assert.True(b.position.x - a.position.x >= 2f);
		Assert.Equal(0.25f, (a.position.x + b.position.x) / 2f, 3);
		Assert.Equal(0f, a.position.y);
	}
}
