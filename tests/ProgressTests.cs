/*
 * Tests how gameplay events become lifetime stats, achievement unlocks and online-provider calls.
 * Each test seeds or edits stats, drives the game through broadcast messages or clicks, and then
 * counts the "Unlocking achievement:" lines in the engine log. The last test uses the OpenFeint
 * component on its own to check how game ids map to provider ids.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Stats, achievement thresholds and the online providers' maps.</summary>
public class ProgressTests : GameTest
{
	/// <summary>
	/// Counts exact log matches, so a test can prove that an achievement unlocked once and did not
	/// fire again.
	/// </summary>
	static int Unlocks(string achievement) { return Engine.Log.Count(l => l == "Unlocking achievement: " + achievement); }

	static void Streak(Player.StreakType type, int from, int to)
	{
		Game.EventManager.Broadcast(new Player.StreaksChangedMessage(type, from, to));
	}

	[Fact]
	public void StreakAchievementsUnlockOnlyOnTheExactThresholdOfTheirDifficulty()
	{
		// Streak thresholds depend on difficulty: on Easy, 14→15 unlocks StreakEasy and 15→16 does
		// not. 29→30 unlocks nothing because the game is still on Easy. After switching to Hard,
		// 44→45 unlocks StreakHard.
		Boot();
		Game.Difficulty = Game.DifficultyMode.Easy;
		Streak(Player.StreakType.Squish, 14, 15);
		Streak(Player.StreakType.Squish, 15, 16);
		Streak(Player.StreakType.Squish, 29, 30);
		Game.Difficulty = Game.DifficultyMode.Hard;
		Streak(Player.StreakType.Squish, 44, 45);
		Streak(Player.StreakType.BonusBug, 9, 10);
		Streak(Player.StreakType.BugLover, 19, 20);
		// A drop back to 0 after reaching 20 must not unlock BugLover a second time.
		Streak(Player.StreakType.BugLover, 20, 0);
		Assert.Equal(1, Unlocks("StreakEasy"));
		Assert.Equal(0, Unlocks("StreakNormal"));
		Assert.Equal(1, Unlocks("StreakHard"));
		Assert.Equal(1, Unlocks("BonusBugStreak"));
		Assert.Equal(1, Unlocks("BugLover"));
	}

	[Fact]
	public void SquishMilestonesAndSquishesAtTheLimitCountOverALifetime()
	{
		// Preset one below each milestone, so a single squish reaches 4999+1=5000 and 49+1=50.
		PlayerPrefs.SetInt("Stat.TotalSquishes", 4999);
		PlayerPrefs.SetInt("Stat.SquishesAtTheLimit", 49);
		Playing();
		// The bug is spawned far back and then moved forward. Only this late squish counts toward
		// SquishesAtTheLimit, as the origin squish below shows.
		Bug late = Spawn(Scenes.enemyBug, new Vector3(0, 0, -8));
		late.transform.position = new Vector3(0, 0, 6);
		ClickWorld(late.transform.position);
		Dictionary<PersistenceManager.StatId, int> stats = Game.Persistence.Stats;
		Assert.Equal(5000, stats[PersistenceManager.StatId.TotalSquishes]);
		Assert.Equal(50, stats[PersistenceManager.StatId.SquishesAtTheLimit]);
		Assert.Equal(1, Unlocks("HumanDDT"));
		Assert.Equal(1, Unlocks("SquishAtTheLimit"));
		ClickWorld(Spawn(Scenes.enemyBug, Vector3.zero).transform.position);
		Assert.Equal(50, stats[PersistenceManager.StatId.SquishesAtTheLimit]);
		// Editing the live stats dictionary takes effect at once: the next squish makes
		// 19999+1=20000 and unlocks Exterminator.
		stats[PersistenceManager.StatId.TotalSquishes] = 19999;
		ClickWorld(Spawn(Scenes.enemyBug, Vector3.zero).transform.position);
		Assert.Equal(1, Unlocks("Exterminator"));

		// Across both messages the log must hold exactly one MultiSquish unlock line, and that
		// line must be MultiSquish5.
		Game.EventManager.Broadcast(new Player.MultiSquishMessage(6));
		Game.EventManager.Broadcast(new Player.MultiSquishMessage(5));
		Assert.Single(Engine.Log, l => l.StartsWith("Unlocking achievement: MultiSquish"));
		Assert.Equal(1, Unlocks("MultiSquish5"));
	}

	[Fact]
	public void RoundsAreCountedBestScoresKeptAndPerfectAccuracyOnlyAboveEasy()
	{
		// The preset Easy best is above anything one squish can score, so the best must stay at
		// 100000.
		PlayerPrefs.SetInt("Stat.BestScoreEasy", 100000);
		GameDirector director = Playing(Game.DifficultyMode.Easy);
		ClickWorld(Spawn(Scenes.enemyBug, Vector3.zero).transform.position);
		Game.Cheats = true;
		Engine.Frame();
		ClickItem("WIN");
		Dictionary<PersistenceManager.StatId, int> stats = Game.Persistence.Stats;
		Assert.Equal(100000, stats[PersistenceManager.StatId.BestScoreEasy]);
		// The round's total is submitted even though it is not a new best, together with its
		// squish streak of 1.
		Assert.Contains(new KeyValuePair<string, int>("ScoreEasy", director.FinalScore.Total), Kongregate.SubmittedStats);
		Assert.Contains(new KeyValuePair<string, int>("SquishStreakEasy", 1), Kongregate.SubmittedStats);
		Assert.Equal(1, Unlocks("WinEasy"));
		// An Easy win with no misses still gives no PerfectAccuracy; the Hard round below does
		// unlock it.
		Assert.Equal(0, Unlocks("PerfectAccuracy"));

		director = Playing(Game.DifficultyMode.Hard);
		ClickWorld(Spawn(Scenes.enemyBug, Vector3.zero).transform.position);
		Game.Cheats = true;
		Engine.Frame();
		ClickItem("WIN");
		Assert.Equal(1, Unlocks("PerfectAccuracy"));
		Assert.Equal(director.FinalScore.Total, stats[PersistenceManager.StatId.BestScoreHard]);

		Playing();
		Game.Cheats = true;
		Engine.Frame();
		ClickItem("LOSE");
		// Across three rounds: two wins (one Easy, one Hard) and one loss on the default
		// difficulty, so RoundsWonNormal stays 0.
		Assert.Equal(new[] { 3, 2, 1, 1, 0, 1 }, new[] { PersistenceManager.StatId.RoundsPlayed, PersistenceManager.StatId.RoundsWon,
			PersistenceManager.StatId.RoundsLost, PersistenceManager.StatId.RoundsWonEasy, PersistenceManager.StatId.RoundsWonNormal,
			PersistenceManager.StatId.RoundsWonHard }.Select(id => stats[id]));
		// One squish in each winning round gives a lifetime TotalSquishes of 2.
		Assert.Contains(new KeyValuePair<string, int>("TotalSquishes", 2), Kongregate.SubmittedStats);
	}

	[Fact]
	public void OpenFeintSkipsUnmappedIdsHonoursReplicationAndForwardsTheLogin()
	{
		BootStill();
		OpenFeintOSP feint = new GameObject("OpenFeint").AddComponent<OpenFeintOSP>();
		List<string> users = new List<string>();
		feint.OnUserChanged += users.Add;
		Engine.Frame();
		feint.replicateLeaderboardsToGameCenter = false;
		// Only this mapped leaderboard reaches the provider. The three None-id calls after it each
		// log a "Warning: Unsupported" line and send nothing.
		feint.SubmitHighscore(PersistenceManager.LeaderboardId.SquishStreakHard, 45);
		feint.SubmitHighscore(PersistenceManager.LeaderboardId.None, 1);
		feint.UnlockAchievement(PersistenceManager.AchievementId.None);
		feint.ShowLeaderboard(PersistenceManager.LeaderboardId.None);
		Assert.Equal(new[] { new KeyValuePair<long, long>(462484, 45) }, OpenFeint.SubmittedScores);
		Assert.Empty(OpenFeint.Achievements);
		Assert.Equal(3, Engine.Log.Count(l => l.StartsWith("Warning: Unsupported")));
		Assert.False(feint.IsApproved);
		feint.RequestApproval();
		Assert.True(feint.IsApproved);
		// Approval forwards the user name exactly once to OnUserChanged subscribers.
		Assert.Equal(new[] { feint.UserName }, users);
		feint.enabled = false;
		// A disabled component must not forward the login again.
		feint.RequestApproval();
		Assert.Single(users);
	}
}
