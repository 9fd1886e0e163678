/*
 * Tests the scoring rules: distance and streak bonuses, multi-kill multipliers, final-score
 * entries, lives limits, pausing, bonus bugs and the end screen. Each test starts a round,
 * squishes bugs with clicks, advances engine time, and then reads the player's score, the
 * director's state and lives, and the GUI items the end screen draws.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Scoring, lives and round states: the rules the squish, HUD and end screen rest on.</summary>
public class ScoringTests : GameTest
{
	/// <summary>
	/// Spawns a bug, clicks it, and runs 0.3 s so the squish and its effects finish before the test
	/// asserts.
	/// </summary>
	static Bug Squish(GameObject prefab, Vector3 position)
	{
		Bug bug = Spawn(prefab, position);
		ClickWorld(bug.transform.position);
		Engine.Run(0.3f);
		return bug;
	}

	[Fact]
	public void DistanceAndStreakBonusesScaleTheSquishScore()
	{
		Playing();
		// Spawned far back and then moved forward, this bug scores 150 instead of the 100 that a
		// bug at the origin scores.
		Bug far = Spawn(Scenes.enemyBug, new Vector3(0, 0, -8));
		far.transform.position = new Vector3(0, 0, 0.5f);
		ClickWorld(far.transform.position);
		Engine.Run(0.3f);
		Assert.Equal(150, Player.Instance.Score);
		Squish(Scenes.enemyBug, Vector3.zero);
		Assert.Equal(250, Player.Instance.Score);
		Assert.True(Shows("2"));
		Squish(Scenes.enemyBug, Vector3.zero);
		// The third squish in a row gets the streak bonus: 100·e^(2/45) ≈ 104.5, cast down to 104,
		// for a total of 354.
		Assert.Equal(250 + (int)(100 * Mathf.Exp(2 / 45f)), Player.Instance.Score);
		Assert.Equal(3, Player.Instance.BestStreak);
	}

	[Fact]
	public void KillsInOneClickMultiplyUnlessOneWasAFriend()
	{
		Playing();
		// A second enemy within reach of the click, so one click kills two. Two kills at 100 each,
		// doubled, give 400.
		Spawn(Scenes.enemyBug, new Vector3(0.5f, 0, 0));
		Squish(Scenes.enemyBug, Vector3.zero);
		Assert.Equal(400, Player.Instance.Score);
		Assert.True(Shows("2X HIT!"));
		Assert.True(Logged("Unlocking achievement: MultiSquish2"));

		Playing();
		Spawn(Scenes.friendlyBug, new Vector3(0.5f, 0, 0));
		// When a friendly bug dies in the same click, the multiplier is dropped: only the enemy's
		// 100 counts and the mistake sound plays once.
		Squish(Scenes.enemyBug, Vector3.zero);
		Assert.Equal(100, Player.Instance.Score);
		Assert.Equal(1, Count("mistakeSound"));
		Assert.Single(Engine.Log, l => l.StartsWith("Unlocking achievement: MultiSquish"));
	}

	[Fact]
	public void FinalScorePaysLivesOnlyWhenTimeRanOutAndTheStreakOnlyAboveOne()
	{
		GameDirector director = Playing(duration: 2);
		Squish(Scenes.enemyBug, Vector3.zero);
		Engine.Run(2);
		Assert.Equal(GameDirector.GameState.Victory, director.State);
		List<FinalScoreData.Entry> entries = director.FinalScore.Entries.ToList();
		// On a timed victory, lives pay 3·10000 plus 200 and accuracy pays 91. There is no streak
		// entry because the best streak is 1, so the total is 100+30200+91=30391.
		Assert.Equal(new[] { 100, 200 + 3 * 10000, 91 }, entries.Select(e => e.points));
		Assert.Equal("1 squishes at 100.0% accuracy", string.Concat(entries[2].chunks.Select(c => c.text)));
		Assert.Equal(30391, director.FinalScore.Total);

		director = Playing();
		Squish(Scenes.enemyBug, Vector3.zero);
		Squish(Scenes.enemyBug, Vector3.zero);
		// A click on empty ground counts as a miss, so accuracy becomes 2 of 3, which is 66.7%.
		ClickWorld(new Vector3(3, 0, 3));
		Engine.Run(0.5f);
		// Running out of lives ends the round without the lives bonus. Instead, entry 1 pays 100
		// points per second survived.
		director.Lives = 0;
		Engine.Frame();
		entries = director.FinalScore.Entries.ToList();
		Assert.Equal(" seconds", entries[1].chunks.Last().text);
		Assert.Equal((int)(100 * director.TimeElapsed), entries[1].points);
		Assert.Equal(2 * 12, entries[2].points);
		Assert.Equal(" 66.7%", entries[2].chunks[2].text);
		Assert.Equal("Best streak: 2", string.Concat(entries[3].chunks.Select(c => c.text)));
		Assert.Equal(200, entries[3].points);
	}

	[Fact]
	public void LivesStayAtOrAboveZeroCheatsKeepThemAndChangesAreBroadcast()
	{
		GameDirector director = Playing();
		List<int> seen = new List<int>();
		Game.EventManager.AddListener<GameDirector.LivesChangedMessage>(m => { seen.Add(m.OldValue); seen.Add(m.NewValue); });
		// A friendly bug close to the far end leaves lives at 3.
		Spawn(Scenes.friendlyBug, new Vector3(0, 0, 8.95f));
		Engine.Run(0.1f);
		Assert.Equal(3, director.Lives);
		// Lives are clamped to zero, and the message carries the clamped value (3→0), not -3.
		director.Lives = -3;
		Assert.Equal(new[] { 3, 0 }, seen);
		Assert.Equal(0, director.Lives);

		director = Playing();
		Game.Cheats = true;
		// With cheats on, losing a life is ignored while gaining one still counts.
		director.Lives--;
		Assert.Equal(3, director.Lives);
		director.Lives++;
		Assert.Equal(4, director.Lives);
	}

	[Fact]
	public void PauseDuringTheCountdownResumesTheCountdown()
	{
		GameDirector director = Garden(Game.DifficultyMode.Normal);
		// Pauses 1.5 s into the countdown. Ten seconds of pause must not advance the round, and
		// resuming returns to Starting rather than Playing.
		Engine.Run(1.5f);
		director.Pause();
		Engine.Run(10);
		Assert.Equal(GameDirector.GameState.Paused, director.State);
		ClickItem("RESUME");
		Assert.Equal(GameDirector.GameState.Starting, director.State);
		Engine.Run(4);
		Assert.Equal(GameDirector.GameState.Playing, director.State);
	}

	[Fact]
	public void BonusBugsPayPerHitAddLivesAndAFriendlyKillSpeedsUpLiveBugs()
	{
		GameDirector director = Playing();
		Bug bonus = Spawn(Scenes.scoreBug, new Vector3(-3, 0, -8));
		for (int hit = 0; hit < 4; hit++)
		{
			ClickWorld(bonus.transform.position);
			// After each of the first three hits, the bonus bug's sprite must be hidden. The
			// fourth hit kills it, for a total of 1100 points.
			Assert.False(bonus.GetComponent<Sprite>().enabled && hit < 3);
			Engine.Run(0.6f);
		}
		Assert.Equal(1100, Player.Instance.Score);
		Assert.False(bonus.gameObject.active);

		director.Lives = 2;
		// The life bug restores a lost life and follows the scoring bug as the second bonus bug in
		// the streak.
		Squish(Scenes.lifeBug, Vector3.zero);
		Assert.Equal(3, director.Lives);
		Assert.Equal(2, Player.Instance.BonusBugStreak);

		Bug walker = Spawn(Scenes.enemyBug, new Vector3(4, 0, -5));
		float speed = walker.Speed;
		// A friendly kill sets a 0.35 speed boost. It scales bugs already walking by 1.35 and
		// marks new spawns with the effect, and it is gone after 5 s.
		Squish(Scenes.friendlyBug, Vector3.zero);
		Assert.Equal(0.35f, director.SpeedBoost);
		Assert.Equal(speed * 1.35f, walker.Speed, 3);
		Assert.True(walker.GetComponent<Sprite>().ShowTrail);
		Assert.True(Spawn(Scenes.enemyBug, new Vector3(-4, 0, -5)).ShowSpeedBoostEffect);
		Engine.Run(5);
		Assert.Equal(0, director.SpeedBoost);
	}

	[Fact]
	public void EndScreenCounterRampsStaysStillWithoutANewBestAndItsButtonsLead()
	{
		// A best score no single squish can beat, so the end screen must not celebrate a new best.
		PlayerPrefs.SetInt("Stat.BestScoreNormal", 1000000);
		Application.isEditor = true;
		GameDirector director = Playing();
		Squish(Scenes.enemyBug, Vector3.zero);
		director.Lives = 0;
		Engine.Run(1.2f);
		// 1.2 s after the loss, the number after the "Total Score" label is still ramping up,
		// somewhere between 1 and 99.
		Assert.InRange(int.Parse(GUI.Items[GUI.Items.FindIndex(i => i.text == "Total Score") + 1].text), 1, 99);
		Engine.Run(8);
		Assert.True(Shows(Utils.FormatScore(director.FinalScore.Total)));
		Color color = Item(Utils.FormatScore(director.FinalScore.Total)).color;
		Engine.Run(0.2f);
		// Without a new best, the final number's colour must not change between frames, and the
		// highscore sound does not play.
		Assert.Equal(color, Item(Utils.FormatScore(director.FinalScore.Total)).color);
		Assert.Equal(0, Count("highscoreSound"));
		ClickItem("Leaderboard");
		Assert.True(Logged("ShowLeaderboard ScoreNormal"));
		ClickItem("Menu");
		Assert.Equal("menu", Application.loadedLevelName);
	}
}
