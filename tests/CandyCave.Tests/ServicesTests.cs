/*
 * Checks CandyCave's ties to outside services: the analytics file, billing, free gems and video,
 * the cached version, the rating and multiplayer prompts, the back button, pausing and intents.
 * Each test starts on a fresh folder and, where persistence matters, quits and starts again on it.
 * Analytics and the cached version are plain files in that folder, so the tests read and write
 * them directly.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class ServicesTests
{
	[Fact]
	public void StartUpSendsAnalyticsAndInstallsOnlyOnce()
	{
		string dir = NewDataPath();
		StartGame(dir);
		string guid = CandyCave.instance.identity.GetGUID();
		Driver.Quit();
		StartGame(dir);

		string[] lines = File.ReadAllLines(dir + "/analytics.txt");
		// Every line carries the player's GUID and v1011. Two starts log two GameStart lines, but
		// the install and user lines only once.
		Assert.All(lines, l => Assert.Contains("\t" + guid + "\tv1011\t", l));
		Assert.Single(lines, l => l.StartsWith("design") && l.Contains("\tinstalls\t1\t"));
		Assert.Single(lines, l => l.StartsWith("user\t"));
		Assert.Equal(2, lines.Count(l => l.Contains("\tGameStart\t")));
	}

	[Fact]
	public void BankPurchaseIsUnpaidUnlessTheStorePays()
	{
		string dir = NewDataPath();
		StartGame(dir);
		int gems = CandyCave.instance.identity.GetGems();

		// Starting a purchase alone grants nothing. Only the store's paid callback for 2.gems adds
		// 300 gems and shows the earned notice.
		CandyCave.InitiateInAppPurchase("1.gems");
		Assert.Equal(gems, CandyCave.instance.identity.GetGems());
		Assert.True(CandyCave.CanStartPurchase());

		InAppBillingHelper.PaidPurchaseForTest("2.gems");
		Driver.Run(1f);
		Assert.Equal(gems + 300, CandyCave.instance.identity.GetGems());
		Assert.True(Shows(Text("EARNED_GEMS") + " 300"));
		Assert.True(CandyCave.CanStartPurchase());

		// The price goes out in whole cents.
		Assert.Contains(File.ReadAllLines(dir + "/analytics.txt"), line => line.EndsWith("2.gems\tUSD\t499"));
	}

	[Fact]
	public void FreeGemsOncePerMinuteAndNoVideoService()
	{
		StartGame(NewDataPath());
		int gems = CandyCave.instance.identity.GetGems();
		CandyCave.lastGetFreeGems = 0;

		// Free gems give 10 and then lock: they are still locked 58 s later and available again at
		// 61 s, which brackets one minute.
		Assert.True(CandyCave.CanGetFreeGems());
		Assert.Equal(10, CandyCave.EarnFreeGems());
		Assert.Equal(gems + 10, CandyCave.instance.identity.GetGems());
		Driver.Run(58f);
		Assert.False(CandyCave.CanGetFreeGems());
		Driver.Run(3f);
		Assert.True(CandyCave.CanGetFreeGems());

		CandyCave.ShowVideoAd();
		Driver.Run(1f);
		Assert.True(Shows(Text("VIDEO_SERVICE_NA")));
	}

	[Fact]
	public void CachedNewerVersionShowsUpdateInsteadOfTheMultiplayerPrompt()
	{
		string dir = NewDataPath();
		StartGame(dir);
		// Checkpoint 20 is enough for the multiplayer prompt at menu start. The cached
		// current_version.txt decides whether the update prompt replaces it: 1012 is above the
		// logged v1011, and 1011 is not.
		CandyCave.instance.identity.SetCheckpoint(20);
		Driver.Quit();
		File.WriteAllText(dir + "/current_version.txt", "1012");
		StartMenu(dir);
		Assert.True(Shows(Text("UPDATE_BLURB")));
		Assert.False(Shows(Text("MULTIPLAYER_BLURB")));

		File.WriteAllText(dir + "/current_version.txt", "1011");
		StartMenu(dir);
		Assert.Equal(1011, CandyCave.latestVersion);
		Assert.False(Shows(Text("UPDATE_BLURB")));
		Assert.True(Shows(Text("MULTIPLAYER_BLURB")));
	}

	[Fact]
	public void RateAndMultiplayerPromptsShowOnce()
	{
		string dir = NewDataPath();
		StartGame(dir);
		Identity identity = CandyCave.instance.identity;

		// Rating is not due at checkpoint 20 but is at 30. Once both prompts have shown, a restart
		// on the same folder must show neither.
		identity.SetCheckpoint(20);
		Assert.False(CandyCave.RateIfNeeded());
		CandyCave.MultiplayerPrompt();
		identity.SetCheckpoint(30);
		CandyCave.RateIfNeeded();
		Driver.Run(1f);
		Assert.True(Shows(Text("MULTIPLAYER_BLURB")));
		Assert.True(Shows(Text("LIKE_GAME_BLURB")));

		Driver.Quit();
		StartGame(dir);
		CandyCave.RateIfNeeded();
		CandyCave.MultiplayerPrompt();
		Driver.Run(1f);
		Assert.False(Shows(Text("MULTIPLAYER_BLURB")));
		Assert.False(Shows(Text("LIKE_GAME_BLURB")));
	}

	[Fact]
	public void BackButtonRunsHandlerOnceThenQuits()
	{
		StartGame(NewDataPath());
		int runs = 0;
		CandyCave.SetOnBackButton(e => runs++);
		// While disabled, Escape is ignored. Once enabled, the first Escape runs the handler and
		// the next one quits.
		CandyCave.DisableBackButton();
		Driver.KeyDown(KeyCode.Escape);
		Driver.Frame();
		Assert.Equal(0, runs);
		Assert.False(Application.isQuitting);

		CandyCave.EnableBackButton();
		Driver.KeyDown(KeyCode.Escape);
		Driver.Frame();
		Assert.Equal(1, runs);
		Assert.False(Application.isQuitting);

		Driver.KeyDown(KeyCode.Escape);
		Driver.Frame();
		Assert.Equal(1, runs);
		Assert.True(Application.isQuitting);
	}

	[Fact]
	public void PauseResumeAndQuitSaveAndRebindBilling()
	{
		string dir = NewDataPath();
		StartGame(dir);
		SocialHelper.instance = new SocialHelper(); // Init keeps the first test's folder
		int gems = CandyCave.instance.identity.GetGems();
		Assert.True(InAppBillingHelper.connected);

		CandyCave.EarnGems(5);
		CandyCave.AddToEnemyDefeatedStat(1);
		int defeated = SocialHelper.GetAchievementData("EnemiesDefeated");
		// Pausing disconnects billing and saves, so the disk already holds the 5 new gems.
		// Reloading achievements drops the unsaved bump of 5, because the count saved at pause is
		// what loads.
		Driver.Pause(true);
		Assert.False(InAppBillingHelper.connected);
		Assert.Equal(gems + 5, new Identity(true).GetGems());
		SocialHelper.TrackAchievementData("EnemiesDefeated", 5);
		SocialHelper.instance.Load();
		Assert.Equal(defeated, SocialHelper.GetAchievementData("EnemiesDefeated"));

		Driver.Pause(false);
		Assert.True(InAppBillingHelper.connected);

		// Quitting saves too, so the 7 gems earned after resuming reach the disk, 12 in all.
		CandyCave.EarnGems(7);
		Driver.Quit();
		Assert.False(InAppBillingHelper.connected);
		Assert.Equal(gems + 12, new Identity(true).GetGems());
	}

	[Fact]
	public void ForgeIntentOpensTheForge()
	{
		StartMenu(NewDataPath());
		Assert.False(ForgeUI.instance.showing);

		// The forge intent opens the forge screen within a second of menu time.
		CandyCave.HandleIntentData("forge");
		Driver.Run(1f);
		Assert.True(ForgeUI.instance.showing);
	}
}
