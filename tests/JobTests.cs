using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One short test for each job of the game, in the order of the jobs list.</summary>
public class JobTests : GameTest
{
	[Fact]
	public void Job01_BootCachesManagersKeepsGameAndLoadsSettingsAndStats()
	{
		// Prefs are written before Boot so that the boot path reads them: music 0 turns music off
		// while sound effects keep their default of on, and the stored hard best score comes back
		// through Persistence.
		PlayerPrefs.SetInt("settings.music", 0);
		PlayerPrefs.SetInt("Stat.BestScoreHard", 1234);
		Boot();
		Assert.Equal(Scenes.Splash, Application.loadedLevel);
		Assert.NotNull(GameObject.Find("Game"));
		Assert.Same(GameObject.Find("Game").GetComponent<SoundManager>(), Game.SoundManager);
		Assert.NotNull(Game.EventManager);
		Assert.NotNull(Game.UI);
		Assert.NotNull(Game.DynamicTextManager);
		Assert.False(Game.SoundManager.MusicEnabled);
		Assert.True(Game.SoundManager.SoundFxEnabled);
		Assert.Equal(1234, Game.Persistence.GetBestScore(Game.DifficultyMode.Hard));
		// The first listener removes itself from inside Broadcast; heard ending at 1 shows that
		// this removal neither skips nor repeats the other listener during the same broadcast.
		int heard = 0;
		EventManager.MessageDelegate<GameDirector.LivesChangedMessage> once = null;
		once = m => Game.EventManager.RemoveListener(once);
		Game.EventManager.AddListener(once);
		Game.EventManager.AddListener<GameDirector.LivesChangedMessage>(m => heard++);
		Game.EventManager.Broadcast(new GameDirector.LivesChangedMessage(3, 2));
		Assert.Equal(1, heard);
	}

	[Fact]
	public void Job02_SplashLoadsMenuAfterItsTimeOrOnAClickAndIntroAfterItsDelay()
	{
		Boot();
		// Boot already ran one frame, and this second one draws the splash image; the menu
		// replaces the splash within 2.1 s.
		Engine.Frame();
		Assert.True(Shows("splashImage"));
		Engine.Run(2.1f);
		Assert.Equal("menu", Application.loadedLevelName);

		// A hand-made IntroScene loads its nextScene within 0.3 s; pointing it back at the splash
		// lets the click path be checked too.
		IntroScene intro = new GameObject("Intro").AddComponent<IntroScene>();
		intro.nextScene = "splash";
		Engine.Run(0.3f);
		Assert.Equal("splash", Application.loadedLevelName);
		// A click at (320, 480), the centre of the 640 by 960 screen that Job20's full-screen rect
		// shows, skips the splash straight to the menu without running any time.
		Engine.Click(320, 480);
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void Job03_MenuStoresTheChoiceFadesOutAndLoadsTheGarden()
	{
		Boot();
		// Three seconds cover the splash, so the menu is up; the further Run(3) lets the intro
		// clip hand over to one of the two idle clips.
		Engine.Run(3);
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.True(Shows("background") && Shows("logo") && Shows("easyButtonStyle") && Shows("normalButtonStyle"));
		Animation animation = One<MainMenu>().animation;
		Assert.True(animation.IsPlaying("intro"));
		Engine.Run(3);
		Assert.True(animation.IsPlaying("idleWiggle") || animation.IsPlaying("idleBlink"));

		// Under the default setup, the sign-in button goes to the Kongregate provider, as the log
		// line shows.
		ClickItem("openFeintButtonStyle");
		Assert.True(Logged("[Kongregate] ShowSignIn"));

		// One click makes the whole choice: it stores the difficulty, plays one of two start
		// sounds, makes the last ScreenFade found a fade-out, starts a music fade and shows the
		// button's active style. The garden loads once 1.5 s have passed.
		ClickItem("hardButtonStyle");
		Assert.Equal(Game.DifficultyMode.Hard, Game.Difficulty);
		Assert.Equal(1, Count("startButtonSound1") + Count("startButtonSound2"));
		Assert.Equal(ScreenFade.FadeMode.FadeOut, All<ScreenFade>().Last().fadeMode);
		Assert.True(Game.SoundManager.IsFadingMusic);
		Assert.True(Shows("hardButtonStyle.active"));
		Engine.Run(1.5f);
		Assert.Equal("garden", Application.loadedLevelName);
	}

	[Fact]
	public void Job04_OptionsToggleAndSaveSettingsAndShowCredits()
	{
		Boot();
		Engine.Run(3);
		ClickItem("optionMenuStyle");
		Assert.True(Shows("Options"));
		// Toggles are found by their label as currently drawn. Each click flips the setting and
		// writes it under settings.sound or settings.music, which is read back with a default of
		// 1, so only a stored 0 passes. Turning music off also stops the music that is playing.
		ClickItem("Sound FX: ON");
		Assert.False(Game.SoundManager.SoundFxEnabled);
		Assert.Equal(0, PlayerPrefs.GetInt("settings.sound", 1));
		ClickItem("Music: ON");
		Assert.False(Game.SoundManager.MusicEnabled);
		Assert.False(Game.SoundManager.IsPlayingMusic);
		Assert.Equal(0, PlayerPrefs.GetInt("settings.music", 1));
		ClickItem("Show FPS: OFF");
		ClickItem("Cheats: OFF");
		Assert.True(Game.ShowFPS && Game.Cheats);
		ClickItem("Credits");
		Assert.True(Shows("Credits") && Shows("CODE & CONCEPT"));
		// The first Back goes from Credits to Options and the second closes the menu; after one
		// more frame neither the Options label nor any OptionMenu remains.
		ClickItem("Back");
		Assert.True(Shows("Options"));
		ClickItem("Back");
		Engine.Frame();
		Assert.False(Shows("Options"));
		Assert.Null(One<OptionMenu>());
	}

	[Fact]
	public void Job05_RoundStartShowsTheBestScoreAndCountsDownThenStartsTheSpawner()
	{
		// The value 4321 is stored before the garden loads and comes back formatted with a
		// thousands separator as Highscore: 4,321.
		PlayerPrefs.SetInt("Stat.BestScoreEasy", 4321);
		GameDirector director = Garden(Game.DifficultyMode.Easy);
		Engine.Frame();
		Assert.True(Shows("GET READY!") && Shows("Highscore: 4,321"));
		// Timeline from the garden's first frame: 3... shows by 1.1 s with one tick sound, and
		// GO!!! shows by 4.1 s with one go sound while the state is still Starting. The state is
		// Playing by 5.1 s, which is why GameTest.Playing waits 5.3 s.
		Engine.Run(1.1f);
		Assert.True(Shows("3..."));
		Assert.Equal(1, Count("initialCountdownTickSound"));
		Engine.Run(3);
		Assert.True(Shows("GO!!!"));
		Assert.Equal(1, Count("initialCountdownGoSound"));
		Assert.Equal(GameDirector.GameState.Starting, director.State);
		Engine.Run(1);
		Assert.Equal(GameDirector.GameState.Playing, director.State);
		// Easy picks the spawner whose clone is named EasySpawner(Clone), and that spawner is
		// parented under the director's transform.
		Assert.Equal("EasySpawner(Clone)", One<BugSpawner>().name);
		Assert.Same(director.transform, One<BugSpawner>().transform.parent);
	}

	[Fact]
	public void Job06_BugsSpawnInTheSpawnAreaAndWalkInsideTheAreaToTheGoal()
	{
		// With quiet false the scheduler and spawner keep running, so bugs already exist 0.1 s
		// into play.
		Playing(quiet: false);
		Engine.Run(0.1f);
		Bug[] bugs = All<Bug>();
		Assert.NotEmpty(bugs);
		Bounds spawn = One<BoxSpawnArea>().collider.bounds;
		Assert.All(bugs, b => Assert.InRange(b.transform.position.z, spawn.min.z - 0.2f, spawn.max.z + 2));
		Bug bug = bugs[0];
		float z = bug.transform.position.z;
		Engine.Run(1);
		// Over one second a bug gains more than 1 in z, and every bug's next waypoint stays within
		// the x extent of the Area collider.
		Assert.True(bug.transform.position.z > z + 1);
		Bounds area = GameObject.Find("Area").collider.bounds;
		Assert.All(All<Bug>(), b => Assert.InRange(b.WaypointPosition.x, area.min.x, area.max.x));
		BugSpawner spawner = One<BugSpawner>();
		Bug prefab = Scenes.enemyBug.GetComponent<Bug>();
		Collider other = GameObject.Find("Area").collider;
		// Given an explicit goal, Spawn uses it as the bug's Goal. With no spawnArea, the
		// one-argument Spawn has nowhere to place a bug and returns null.
		Assert.Same(other, spawner.Spawn(prefab, Vector3.zero, other).Goal);
		spawner.spawnArea = null;
		Assert.Null(spawner.Spawn(prefab));
	}

	[Fact]
	public void Job07_ASquishScoresWithFloatingTextAndAMissResetsTheStreak()
	{
		Playing();
		Player player = Player.Instance;
		// Clicking the screen point of the bug squishes it within the click itself, deactivating
		// it and playing deathSound before any time runs.
		Bug bug = Spawn(Scenes.enemyBug, Vector3.zero);
		ClickWorld(bug.transform.position);
		Assert.False(bug.gameObject.active);
		Assert.Equal(1, Count("deathSound"));
		Engine.Run(0.3f);
		// The score is read after 0.3 s and accepted from 100 to 102. The floating text begins
		// with +10, and the HUD shows the same score string.
		Assert.InRange(player.Score, 100, 102);
		Assert.Equal(1, player.Streak);
		Assert.Contains(GUI.Items, i => i.text.StartsWith("+10"));
		Assert.True(Shows(player.Score.ToString()));

		// A click on empty ground at (4, 0, 4) is a miss: the squish streak drops to 0, the
		// bug-lover streak counts 1, one hit in two shots gives Accuracy 0.5, and a MissFx clone
		// appears.
		ClickWorld(new Vector3(4, 0, 4));
		Assert.Equal(0, player.Streak);
		Assert.Equal(1, player.BugLoverStreak);
		Assert.Equal(0.5f, player.Accuracy);
		Assert.NotNull(GameObject.Find("MissFx(Clone)"));
	}

	[Fact]
	public void Job08_AnEnemyAtTheGoalCostsALifeAndABonusBugResetsTheBonusStreak()
	{
		GameDirector director = Playing();
		// Placed at z 8.95, the bug reaches the goal within 0.1 s, and lives go from the starting
		// 3 to 2 with one leak sound.
		Spawn(Scenes.enemyBug, new Vector3(0, 0, 8.95f));
		Engine.Run(0.1f);
		Assert.Equal(2, director.Lives);
		Assert.Equal(1, Count("lifeLeakSound"));

		// Squishing a life bug sets the bonus streak to 1. A second life bug that reaches the goal
		// resets it to 0, and lives end back at 3.
		Bug life = Spawn(Scenes.lifeBug, new Vector3(-3, 0, 0));
		ClickWorld(life.transform.position);
		Assert.Equal(1, Player.Instance.BonusBugStreak);
		Spawn(Scenes.lifeBug, new Vector3(3, 0, 8.95f));
		Engine.Run(0.1f);
		Assert.Equal(0, Player.Instance.BonusBugStreak);
		Assert.Equal(3, director.Lives);
	}

	[Fact]
	public void Job09_SquishStreaksFillThePoolWhichQueuesBonusBugs()
	{
		Playing();
		BonusBugManager bonus = One<BonusBugManager>();
		// A squish streak going from 0 to 5 adds 5 to the pool.
		Game.EventManager.Broadcast(new Player.StreaksChangedMessage(Player.StreakType.Squish, 0, 5));
		Assert.Equal(5, bonus.Pool);
		// Starting from 5, adding 2 * poolMax - 5 brings the sum to 2 * poolMax. The pool then
		// reads 0, so reaching the maximum spends the pool, and within 0.1 s a ScoreBug is out.
		bonus.Pool += 2 * bonus.poolMax - 5;
		Assert.Equal(0, bonus.Pool);
		Engine.Run(0.1f);
		Assert.Contains(All<Bug>(), b => b.name == "ScoreBug(Clone)");
	}

	[Fact]
	public void Job10_HudShowsScoreLivesAndTimeWithTheAlertColourAndFps()
	{
		// In an 11.5 s round, after the 5.3 s countdown the clock reads 0:1x in white, with three
		// life icons, a 0 score and the FPS line. With one life and 1.5 s more, one icon remains
		// and the clock reads 0:09 in red.
		GameDirector director = Garden(Game.DifficultyMode.Normal, 11.5f);
		Game.ShowFPS = true;
		Engine.Run(5.3f);
		Assert.Equal(3, GUI.Items.Count(i => i.text == "lifeIcon"));
		Assert.True(Shows("0"));
		Assert.Equal(Color.white, GUI.Items.Last(i => i.text.StartsWith("0:1")).color);
		Assert.Contains(GUI.Items, i => i.text.StartsWith("FPS: 5"));
		director.Lives = 1;
		Engine.Run(1.5f);
		Assert.Equal(1, GUI.Items.Count(i => i.text == "lifeIcon"));
		Assert.Equal(Color.red, Item("0:09").color);
	}

	[Fact]
	public void Job11_TimeUpTicksStopsTheSpawnerAndWinsOnceTheBugsAreGoneAndZeroLivesLose()
	{
		// In a 10.5 s round with spawning on, 10.5 s of play bring 10 final ticks, one timeUpSound
		// and a deactivated spawner. Victory still waits until every remaining bug is killed, then
		// follows within 0.1 s.
		GameDirector director = Playing(duration: 10.5f, quiet: false);
		Game.Cheats = true;
		BugSpawner spawner = One<BugSpawner>();
		Engine.Run(10.5f);
		Assert.Equal(10, Count("finalCountdownTickSound"));
		Assert.Equal(1, Count("timeUpSound"));
		Assert.False(spawner.gameObject.active);
		Assert.NotEqual(GameDirector.GameState.Victory, director.State);
		foreach (Bug bug in All<Bug>())
			bug.GetComponent<HealthComponent>().Die(bug.gameObject);
		Engine.Run(0.1f);
		Assert.Equal(GameDirector.GameState.Victory, director.State);

		// A second round loads in the same test. Setting Lives to 0 gives GameOver within one
		// frame, and the bugs stay in place but every Bug is disabled.
		director = Playing(quiet: false);
		Game.Cheats = false;
		Engine.Run(3);
		director.Lives = 0;
		Engine.Frame();
		Assert.Equal(GameDirector.GameState.GameOver, director.State);
		Assert.NotEmpty(All<Bug>());
		Assert.All(All<Bug>(), b => Assert.False(b.enabled));
		Assert.Equal("GAME OVER", One<EndGameScreen>().title);
	}

	[Fact]
	public void Job12_PauseStopsTimeAndMusicAndResumeReturns()
	{
		GameDirector director = Playing();
		Engine.Run(0.6f);
		// Pausing sets timeScale to 0 and stops the music, and TimeLeftToVictory does not move
		// over a second of Run. ShotsFired staying 0 shows that the click on the pause button did
		// not count as a shot.
		ClickItem("pauseButtonStyle");
		Assert.Equal(GameDirector.GameState.Paused, director.State);
		Assert.Equal(0, Time.timeScale);
		Assert.False(Game.SoundManager.IsPlayingMusic);
		float left = director.TimeLeftToVictory;
		Engine.Run(1);
		Assert.Equal(left, director.TimeLeftToVictory);
		Assert.Equal(0, Player.Instance.ShotsFired);
		ClickItem("RESUME");
		Assert.Equal(GameDirector.GameState.Playing, director.State);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Game.SoundManager.IsPlayingMusic);
	}

	[Fact]
	public void Job13_CheatButtonsWinAndLose()
	{
		GameDirector director = Playing();
		// The frame after setting Cheats draws the WIN button before it is clicked. The second
		// Playing call reloads the garden, where Cheats still holds because it is a static on
		// Game.
		Game.Cheats = true;
		Engine.Frame();
		ClickItem("WIN");
		Assert.Equal(GameDirector.GameState.Victory, director.State);
		director = Playing();
		ClickItem("LOSE");
		Assert.Equal(GameDirector.GameState.GameOver, director.State);
	}

	[Fact]
	public void Job14_EndScreenRevealsEntriesCountsTheTotalAndBlinksOnANewBest()
	{
		GameDirector director = Playing();
		// An end screen instantiated mid-round already lists Total Score and Menu after one frame;
		// it is destroyed again before the real end.
		GameObject early = (GameObject)UnityEngine.Object.Instantiate(Scenes.endGameScreen);
		Engine.Frame();
		Assert.True(Shows("Total Score") && Shows("Menu"));
		UnityEngine.Object.Destroy(early);
		Engine.Frame();
		// One squish gives a nonzero score before Lives = 0 ends the round with gameOverSound.
		ClickWorld(Spawn(Scenes.enemyBug, Vector3.zero).transform.position);
		Engine.Run(0.3f);
		director.Lives = 0;
		Engine.Run(0.1f);
		Assert.Equal(1, Count("gameOverSound"));
		// Entries are revealed in turn: just after the end, Earned is white while the seconds line
		// is still gray.
		Assert.Equal(Color.white, Item("Earned").color);
		Assert.Equal(Color.gray, Item(" seconds").color);
		// After eight more seconds the total is drawn. With this test's fresh prefs file it beats
		// the stored best, so highscoreSound plays once and the total's colour changes within 0.16
		// s as it blinks.
		Engine.Run(8);
		int total = director.FinalScore.Total;
		Assert.True(Shows(Utils.FormatScore(total)));
		Assert.Equal(1, Count("highscoreSound"));
		Color first = Item(Utils.FormatScore(total)).color;
		Engine.Run(0.16f);
		Assert.NotEqual(first, Item(Utils.FormatScore(total)).color);
		Assert.True(Shows("Menu") && Shows("Leaderboard"));
		// Retry reloads the garden in the Starting state, whose banner shows the score just saved
		// as the high score.
		ClickItem("Retry");
		Assert.Equal("garden", Application.loadedLevelName);
		Assert.Equal(GameDirector.GameState.Starting, GameDirector.Instance.State);
		Assert.True(Shows("Highscore: " + Utils.FormatScore(total)));
	}

	[Fact]
	public void Job15_StatsAreCountedSavedOnQuitAndLoadedOnTheNextStartAndApprovalIsAskedOnce()
	{
		// Swapping webOSP for mobileOSP routes the round through the OpenFeint provider, which
		// logs an approval request on this first start.
		Scenes.webOSP = Scenes.mobileOSP;
		GameDirector director = Playing();
		Assert.True(Logged("PresentUserFeintApprovalModal"));
		ClickWorld(Spawn(Scenes.enemyBug, Vector3.zero).transform.position);
		Engine.Run(0.3f);
		// The win comes after one squish, unlocks the expected achievement at 100 and submits the
		// final total. Quit then writes the stats and a RequestApproval of 0 to the prefs file.
		Game.Cheats = true;
		Engine.Frame();
		ClickItem("WIN");
		Assert.Equal(100, OpenFeint.Achievements[546714]);
		Assert.Contains(new KeyValuePair<long, long>(449754, director.FinalScore.Total), OpenFeint.SubmittedScores);
		Engine.Quit();
		Assert.Equal(1, PlayerPrefs.GetInt("Stat.TotalSquishes"));
		Assert.Equal(0, PlayerPrefs.GetInt("RequestApproval", 1));

		// Restart keeps the prefs file, and webOSP is set again because Restart re-registers the
		// scenes. The second boot reads back what Quit saved: no approval request, one squish, one
		// Normal win and a best score equal to the earlier total.
		Restart();
		OpenFeint.Reset();
		Scenes.webOSP = Scenes.mobileOSP;
		Boot();
		Assert.False(Logged("PresentUserFeintApprovalModal"));
		Assert.Equal(1, Game.Persistence.Stats[PersistenceManager.StatId.TotalSquishes]);
		Assert.Equal(1, Game.Persistence.Stats[PersistenceManager.StatId.RoundsWonNormal]);
		Assert.Equal(director.FinalScore.Total, Game.Persistence.GetBestScore(Game.DifficultyMode.Normal));
	}

	[Fact]
	public void Job16_ProvidersForwardSubmissionsUnlocksAndViews()
	{
		// With isEditor set, the boot's provider reports its calls in the log, such as
		// UnlockAchievement WinEasy and Show.
		Application.isEditor = true;
		Boot();
		Game.Persistence.UnlockAchievement(PersistenceManager.AchievementId.WinEasy);
		Game.Persistence.ShowLeaderboards();
		Assert.True(Logged("UnlockAchievement WinEasy"));
		Assert.Contains("Show", Engine.Log);

		// After Restart, the provider forwards a highscore to Kongregate as a ScoreEasy stat and
		// an achievement as Achievement.BugLover with value 1. It takes the user name from
		// Environment.UserName.
		Restart();
		Boot();
		Game.Persistence.SubmitHighscore(PersistenceManager.LeaderboardId.ScoreEasy, 900);
		Game.Persistence.UnlockAchievement(PersistenceManager.AchievementId.BugLover);
		Assert.Contains(new KeyValuePair<string, int>("ScoreEasy", 900), Kongregate.SubmittedStats);
		Assert.Contains(new KeyValuePair<string, int>("Achievement.BugLover", 1), Kongregate.SubmittedStats);
		Assert.Equal(Environment.UserName, Game.Persistence.UserName);

		// A hand-made OpenFeintOSP gets one frame to start. One SubmitHighscore call is expected
		// to post 500 to two leaderboard ids, and the unlock to set its achievement to 100. Both
		// results and the leaderboard view are expected in the log.
		OpenFeintOSP feint = new GameObject("OpenFeint").AddComponent<OpenFeintOSP>();
		Engine.Frame();
		feint.SubmitHighscore(PersistenceManager.LeaderboardId.ScoreEasy, 500);
		feint.UnlockAchievement(PersistenceManager.AchievementId.WinHard);
		feint.ShowLeaderboard(PersistenceManager.LeaderboardId.ScoreHard);
		Assert.Equal(new[] { new KeyValuePair<long, long>(449744, 500), new KeyValuePair<long, long>(577344, 500) }, OpenFeint.SubmittedScores);
		Assert.Equal(100, OpenFeint.Achievements[546724]);
		Assert.True(Logged("Highscore submitted: True") && Logged("Achievement unlocked: True"));
		Assert.True(Logged("LaunchDashboardWithLeaderboardID 449764"));
	}

	[Fact]
	public void Job17_SoundChannelsEffectsSwitchAndMusicPlayers()
	{
		BootStill();
		SoundManager sound = Game.SoundManager;
		AudioClip clip = Scenes.Clip("effect", 1);
		// Two plays of the same 1 s clip leave three AudioSources on the sound manager. After 1.1
		// s both plays have ended, so a third play still finds three.
		sound.Play(clip);
		sound.Play(clip);
		Assert.Equal(3, sound.GetComponents(typeof(AudioSource)).Length);
		Engine.Run(1.1f);
		sound.Play(clip);
		Assert.Equal(3, sound.GetComponents(typeof(AudioSource)).Length);
		new GameObject("SoundPlayer").AddComponent<SoundPlayer>().sound = Scenes.Clip("single");
		new GameObject("RandomSoundPlayer").AddComponent<RandomSoundPlayer>().sounds = new[] { Scenes.Clip("random") };
		// The music waits for its 0.5 s delay: it is not playing at 0.3 s but is playing and
		// fading at 0.8 s. The 1 s fade is over by 1.9 s, leaving the looping source at volume
		// 0.8.
		MusicPlayer music = new GameObject("Music").AddComponent<MusicPlayer>();
		music.music = Scenes.Clip("tune", 60);
		music.delay = 0.5f;
		music.fadeInTime = 1;
		music.volume = 0.8f;
		Engine.Run(0.3f);
		Assert.True(Count("single") == 1 && Count("random") == 1);
		Assert.False(sound.IsPlayingMusic);
		Engine.Run(0.5f);
		Assert.True(sound.IsPlayingMusic && sound.IsFadingMusic);
		Engine.Run(1.1f);
		Assert.False(sound.IsFadingMusic);
		Assert.Equal(0.8f, sound.GetComponents(typeof(AudioSource)).Cast<AudioSource>().Single(s => s.loop).volume);
		sound.PauseMusic();
		Assert.False(sound.IsPlayingMusic);
		sound.ResumeMusic();
		Assert.True(sound.IsPlayingMusic);
		// Destroying the player's object stops the music. A player with stopOnDisable false keeps
		// its music playing when its object is deactivated.
		UnityEngine.Object.Destroy(music.gameObject);
		Engine.Frame();
		Assert.False(sound.IsPlayingMusic);
		MusicPlayer kept = new GameObject("Kept").AddComponent<MusicPlayer>();
		kept.music = Scenes.Clip("theme", 60);
		kept.stopOnDisable = false;
		Engine.Run(0.1f);
		kept.gameObject.active = false;
		Assert.True(sound.IsPlayingMusic);
		// With effects off, Play adds nothing, so effect stays at the three plays made earlier.
		sound.SoundFxEnabled = false;
		sound.Play(clip);
		Assert.Equal(3, Count("effect"));
	}

	[Fact]
	public void Job18_SpritesAreBatchedIntoOneMeshSortedByLayerWithTrails()
	{
		BootStill();
		Sprite high = new GameObject("high").AddComponent<Sprite>();
		high.texture = Scenes.splat.GetComponent<Sprite>().texture;
		high.layer = 9;
		high.color = Color.red;
		Sprite low = new GameObject("low").AddComponent<Sprite>();
		low.texture = Scenes.enemyBug.GetComponent<Sprite>().texture;
		low.layer = 2;
		low.color = Color.green;
		low.trailSpriteCount = 2;
		low.trailAlwaysOn = true;
		low.transform.position = new Vector3(2, 0, 0);
		Engine.Run(0.3f);
		// The mesh has four vertices per quad. Indices 0 to 7 hold low's two trail quads at alpha
		// 0.15, 8 to 11 low itself in green at x 2, and 12 to 15 high in red at the origin, so
		// layer 2 comes before layer 9; index 16 stays zero. Vertex 8, (1.5, 0, 0.5), is low's
		// corner half a unit from its centre.
		Mesh mesh = One<SpriteRenderer>().GetComponent<MeshFilter>().mesh;
		Assert.Equal(0.15f, mesh.colors[0].a, 3);
		Assert.Equal(Color.green, mesh.colors[8]);
		Assert.Equal(Color.red, mesh.colors[12]);
		Assert.Equal(new Vector3(1.5f, 0, 0.5f), mesh.vertices[8]);
		Assert.Equal(new Vector3(-0.5f, 0, 0.5f), mesh.vertices[12]);
		Assert.Equal(Vector3.zero, mesh.vertices[16]);
	}

	[Fact]
	public void Job19_PooledObjectsAreRecycledAndReusedWithStartAgain()
	{
		BootStill();
		// A pooled splat goes inactive within 2.1 s but is not destroyed. The next CreatePooled of
		// the same prefab hands back that object, active again and still active 1.5 s later.
		GameObject first = ObjectPoolManager.CreatePooled(Scenes.splat, Vector3.zero, Quaternion.identity);
		Engine.Run(2.1f);
		Assert.True(first && !first.active);
		GameObject second = ObjectPoolManager.CreatePooled(Scenes.splat, new Vector3(1, 0, 1), Quaternion.identity);
		Assert.Same(first, second);
		Assert.True(second.active);
		Engine.Run(1.5f);
		Assert.True(second.active);
		GameObject plain = new GameObject("plain");
		ObjectPoolManager.DestroyPooled(plain);
		// Loading the menu destroys both the plain object given to DestroyPooled and the pooled
		// splat, so the pool then builds a new object.
		Application.LoadLevel("menu");
		Engine.Frame();
		Assert.False(plain);
		Assert.False(first);
		Assert.NotSame(first, ObjectPoolManager.CreatePooled(Scenes.splat, Vector3.zero, Quaternion.identity));
	}

	[Fact]
	public void Job20_ScreenFadeFullscreenImageAndMouseCursor()
	{
		BootStill();
		UnityEngine.Object.Instantiate(Scenes.fadeOut);
		FullscreenImage image = new GameObject("Image").AddComponent<FullscreenImage>();
		image.image = Scenes.Tex("full");
		GameObject pointer = new GameObject("Cursor");
		MouseCursor cursor = pointer.AddComponent<MouseCursor>();
		cursor.cursorTexture = Scenes.Tex("cursor");
		pointer.AddComponent<Animation>().clip = new AnimationClip { name = "press" };
		// Mouse y 860 counts from the bottom, which on the 960-pixel screen is 100 from the top. A
		// 20 by 20 cursor centred at (100, 100) therefore starts at (90, 90).
		Input.mousePosition = new Vector3(100, 860, 0);
		Engine.Run(0.5f);
		// Half a second into the fade the texture alpha is about 0.5, and the full-screen image
		// covers the whole 640 by 960 screen.
		Assert.InRange(Item("fadeTexture").color.a, 0.45f, 0.55f);
		Assert.Equal(new Rect(0, 0, 640, 960), Item("full").rect);
		Assert.False(Screen.showCursor);
		Assert.Equal(new Rect(90, 90, 20, 20), Item("cursor").rect);
		// The press animation plays the clip added to the cursor's object, and disabling the
		// cursor shows the system cursor again.
		cursor.PlayPressAnimation();
		Assert.True(cursor.animation.IsPlaying("press"));
		cursor.enabled = false;
		Assert.True(Screen.showCursor);
	}

	[Fact]
	public void Job21_ScrollingCameraTracksTiltsAndShakesAndFaceCameraTurns()
	{
		BootStill();
		GameObject target = new GameObject("Target");
		target.transform.position = new Vector3(3, 0, 4);
		GameObject view = new GameObject("Camera");
		view.AddComponent<Camera>();
		ScrollingCamera scrolling = view.AddComponent<ScrollingCamera>();
		view.AddComponent<ScrollingCameraController>().TrackedObject = target;
		// After 3 s the camera sits 10 above the target at (3, 0, 4), looking straight down.
		Engine.Run(3);
		Assert.True(Vector3.Distance(new Vector3(3, 10, 4), view.transform.position) < 0.01f);
		Assert.True(Vector3.Distance(Vector3.up * -1, view.transform.forward) < 0.01f);

		GameObject victim = new GameObject("Victim");
		victim.AddComponent<HealthComponent>();
		victim.AddComponent<ShakeCameraOnTakeDamage>();
		Engine.Frame();
		// Four damage to an object with ShakeCameraOnTakeDamage moves the camera off its rest
		// point within one frame, and within 1.5 s it settles back to within 0.1.
		new DamageInfo { damage = 4 }.Apply(victim);
		Engine.Frame();
		Assert.True(Vector3.Distance(new Vector3(3, 10, 4), view.transform.position) > 0.01f);
		Engine.Run(1.5f);
		Assert.True(Vector3.Distance(new Vector3(3, 10, 4), view.transform.position) < 0.1f);

		// A 30 degree tilt turns the view from straight down to (0, -cos 30°, sin 30°), about (0,
		// -0.866, 0.5).
		scrolling.tiltAngle = 30;
		Engine.Run(3);
		Assert.True(Vector3.Distance(new Vector3(0, -Mathf.Cos(30 * Mathf.Deg2Rad), Mathf.Sin(30 * Mathf.Deg2Rad)), view.transform.forward) < 0.01f);
		GameObject facing = new GameObject("Facing");
		facing.AddComponent<FaceCamera>();
		Engine.Frame();
		// A FaceCamera object's forward points at the camera to a dot product above 0.99.
		Assert.True(Vector3.Dot((view.transform.position - facing.transform.position).normalized, facing.transform.forward) > 0.99f);
	}

	[Fact]
	public void Job22_MoversMoveTurnPushBobGrowLockSnapTrackAndRandomize()
	{
		BootStill();
		ConstantMove move = new GameObject("Move").AddComponent<ConstantMove>();
		move.velocity = new Vector3(1, 0, 0);
		ConstantRotation turn = new GameObject("Turn").AddComponent<ConstantRotation>();
		GameObject pushed = new GameObject("Pushed");
		pushed.AddComponent<Rigidbody>();
		pushed.AddComponent<ConstantPhysicsVelocity>().force = new Vector3(0, 0, 100);
		Oscillate bob = new GameObject("Bob").AddComponent<Oscillate>();
		GrowOverTime grow = new GameObject("Grow").AddComponent<GrowOverTime>();
		grow.maxGrowthDuration = 0.5f;
		LockedAltitude locked = new GameObject("Locked").AddComponent<LockedAltitude>();
		locked.altitude = 7;
		GameObject snap = new GameObject("Snap");
		snap.transform.position = new Vector3(1, 5, 1);
		snap.AddComponent<SnapToGround>();
		PositionTracker tracker = new GameObject("Tracker").AddComponent<PositionTracker>();
		tracker.target = move.transform;
		TransformRandomizer randomized = new GameObject("Randomized").AddComponent<TransformRandomizer>();
		GameObject painted = new GameObject("Painted");
		painted.AddComponent<MeshRenderer>();
		Material[] materials = { new Material(null), new Material(null) };
		painted.AddComponent<MaterialRandomizer>().materials = materials;
		// One second of run: velocity (1, 0, 0) reaches x 1, and the default rotation turns 90
		// degrees. A force of 100 on z gives more than 40 speed and 20 distance, Oscillate follows
		// 0.5 sin(time), and growth lands between 1.49 and 1.56. SnapToGround drops y 5 to 0.05.
		Engine.Run(1);
		Assert.Equal(1, move.transform.position.x, 1);
		Assert.Equal(90, turn.transform.rotation.eulerAngles.y, 0);
		Assert.True(pushed.rigidbody.velocity.z > 40 && pushed.transform.position.z > 20);
		Assert.Equal(0.5f * Mathf.Sin(Time.time), bob.transform.position.y, 3);
		Assert.InRange(grow.transform.localScale.x, 1.49f, 1.56f);
		Assert.Equal(7, locked.transform.position.y);
		Assert.Equal(0.05f, snap.transform.position.y);
		Assert.Equal(move.transform.position, tracker.transform.position);
		Assert.InRange(randomized.transform.localScale.x, 1, 2);
		Assert.Contains(painted.renderer.material, materials);
		// Once its target is destroyed, the PositionTracker tests false within 0.1 s.
		UnityEngine.Object.Destroy(move.gameObject);
		Engine.Run(0.1f);
		Assert.False(tracker);
	}

	[Fact]
	public void Job23_DelayedSpawnDestroyWithChildrenStopEmittingAndClearParticles()
	{
		BootStill();
		DelayedSpawn delayed = new GameObject("Delayed").AddComponent<DelayedSpawn>();
		delayed.prefab = Scenes.missFx;
		delayed.delay = 0.5f;
		GameObject parent = new GameObject("Parent");
		GameObject child = new GameObject("Child");
		child.transform.parent = parent.transform;
		parent.AddComponent<DestroyWithChildren>();
		GameObject emitter = new GameObject("Emitter");
		emitter.AddComponent<ParticleEmitter>().particleCount = 12;
		emitter.AddComponent<StopEmitting>().delay = 0.3f;
		emitter.AddComponent<ClearParticlesOnDisable>();
		// At 0.4 s the 0.5 s DelayedSpawn has not fired, while the 0.3 s StopEmitting has turned
		// emission off and removed itself; by 0.6 s the MissFx clone exists.
		Engine.Run(0.4f);
		Assert.Null(GameObject.Find("MissFx(Clone)"));
		Assert.False(emitter.particleEmitter.emit);
		Assert.Null(emitter.GetComponent<StopEmitting>());
		Engine.Run(0.2f);
		Assert.NotNull(GameObject.Find("MissFx(Clone)"));
		Assert.True(parent);
		// The parent lives while its child does and is gone within 0.1 s of the child's
		// destruction. Deactivating the emitter clears its 12 particles at once.
		UnityEngine.Object.Destroy(child);
		Engine.Run(0.1f);
		Assert.False(parent);
		emitter.active = false;
		Assert.Equal(0, emitter.particleEmitter.particleCount);
	}

	[Fact]
	public void Job24_HealthRegenSplashDamageOnDeathCirclesAndKnockback()
	{
		BootStill();
		GameObject bomb = new GameObject("Bomb");
		bomb.AddComponent<HealthComponent>().maxHealth = 1;
		bomb.AddComponent<SphereCollider>();
		bomb.AddComponent<SplashDamageOnDeath>();
		GameObject tank = new GameObject("Tank");
		tank.transform.position = new Vector3(2, 0, 0);
		tank.AddComponent<SphereCollider>();
		HealthComponent health = tank.AddComponent<HealthComponent>();
		health.applyKnockback = true;
		Rigidbody body = tank.AddComponent<Rigidbody>();
		HealthRegen regen = tank.AddComponent<HealthRegen>();
		regen.regenPerTick = 5;
		// One frame starts the components before the regen is delayed by a second. The bomb has 1
		// health, so 1 damage kills it, and its splash takes the tank 2 units away down to 85 and
		// knocks it along +x and upward.
		Engine.Frame();
		regen.DelayNextTick(1);
		new DamageInfo { damage = 1 }.Apply(bomb);
		Assert.Equal(85, health.Health);
		Assert.True(body.velocity.x > 0 && body.velocity.y > 0);
		// The delayed regen ticks once, adding regenPerTick 5 to reach 90.
		Engine.Run(1.1f);
		Assert.Equal(90, health.Health);
		// The circle ignores height: in 3D the point is over 5 from the tank, but across the
		// ground it is 1.4 from the centre at (2, 0, 0). Counting the 0.5 sphere radius brings
		// that to 0.9, within radius 1.
		Assert.Equal(new[] { tank.collider }, SplashDamage.FindCollidersInCircle(new Vector3(3.4f, 5, 0), 1));
	}

	[Fact]
	public void Job25_CatmullRomSplinesPassThroughTheirInnerPoints()
	{
		// Solve(t) runs from the second point at 0 to the third at 1. At 0.5, x is 0.5 * (2*1 +
		// 0.5*(3-0) + 0.25*(0-5+12-4) + 0.125*(-0+3-9+4)) = 0.5 * (2 + 1.5 + 0.75 - 0.25) = 2, the
		// standard Catmull-Rom form. y gives 2.25 the same way, and the 2D curve matches.
		CatmullRom curve = new CatmullRom(new Vector3(0, 0, 0), new Vector3(1, 2, 0), new Vector3(3, 2, 1), new Vector3(4, 0, 1));
		Assert.Equal(new Vector3(1, 2, 0), curve.Solve(0));
		Assert.Equal(new Vector3(3, 2, 1), curve.Solve(1));
		Assert.Equal(new Vector3(2, 2.25f, 0.5f), curve.Solve(0.5f));
		CatmullRom2D flat = new CatmullRom2D(new Vector2(0, 0), new Vector2(1, 2), new Vector2(3, 2), new Vector2(4, 0));
		Assert.Equal(new Vector2(2, 2.25f), flat.Solve(0.5f));
	}
}
