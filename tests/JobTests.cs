using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One short test for each job of the game, in the order of the jobs list.</summary>
public class JobTests : GameTest
{
	[Fact]
	public void Job01_BootCachesManagersKeepsGameAndLoadsSettingsAndStats()
	{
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
	}

	[Fact]
	public void Job02_SplashLoadsMenuAfterItsTimeOrOnAClickAndIntroAfterItsDelay()
	{
		Boot();
		Engine.Frame();
		Assert.True(Shows("splashImage"));
		Engine.Run(2.1f);
		Assert.Equal("menu", Application.loadedLevelName);

		IntroScene intro = new GameObject("Intro").AddComponent<IntroScene>();
		intro.nextScene = "splash";
		Engine.Run(0.3f);
		Assert.Equal("splash", Application.loadedLevelName);
		Engine.Click(320, 480);
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void Job03_MenuStoresTheChoiceFadesOutAndLoadsTheGarden()
	{
		Boot();
		Engine.Run(3);
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.True(Shows("background") && Shows("logo") && Shows("easyButtonStyle") && Shows("normalButtonStyle"));
		Animation animation = One<MainMenu>().animation;
		Assert.True(animation.IsPlaying("intro"));
		Engine.Run(3);
		Assert.True(animation.IsPlaying("idleWiggle") || animation.IsPlaying("idleBlink"));

		ClickItem("openFeintButtonStyle");
		Assert.True(Logged("[Kongregate] ShowSignIn"));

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
		PlayerPrefs.SetInt("Stat.BestScoreEasy", 4321);
		GameDirector director = Garden(Game.DifficultyMode.Easy);
		Engine.Frame();
		Assert.True(Shows("GET READY!") && Shows("Highscore: 4,321"));
		Engine.Run(1.1f);
		Assert.True(Shows("3..."));
		Assert.Equal(1, Count("initialCountdownTickSound"));
		Engine.Run(3);
		Assert.True(Shows("GO!!!"));
		Assert.Equal(1, Count("initialCountdownGoSound"));
		Assert.Equal(GameDirector.GameState.Starting, director.State);
		Engine.Run(1);
		Assert.Equal(GameDirector.GameState.Playing, director.State);
		Assert.Equal("EasySpawner(Clone)", One<BugSpawner>().name);
		Assert.Same(director.transform, One<BugSpawner>().transform.parent);
	}

	[Fact]
	public void Job06_BugsSpawnInTheSpawnAreaAndWalkInsideTheAreaToTheGoal()
	{
		Playing(quiet: false);
		Engine.Run(0.1f);
		Bug[] bugs = All<Bug>();
		Assert.NotEmpty(bugs);
		Bounds spawn = One<BoxSpawnArea>().collider.bounds;
		Assert.All(bugs, b => Assert.InRange(b.transform.position.z, spawn.min.z - 0.2f, spawn.max.z + 2));
		Bug bug = bugs[0];
		float z = bug.transform.position.z;
		Engine.Run(1);
		Assert.True(bug.transform.position.z > z + 1);
		Bounds area = GameObject.Find("Area").collider.bounds;
		Assert.All(All<Bug>(), b => Assert.InRange(b.WaypointPosition.x, area.min.x, area.max.x));
	}

	[Fact]
	public void Job07_ASquishScoresWithFloatingTextAndAMissResetsTheStreak()
	{
		Playing();
		Player player = Player.Instance;
		Bug bug = Spawn(Scenes.enemyBug, Vector3.zero);
		ClickWorld(bug.transform.position);
		Assert.False(bug.gameObject.active);
		Assert.Equal(1, Count("deathSound"));
		Engine.Run(0.3f);
		Assert.InRange(player.Score, 100, 102);
		Assert.Equal(1, player.Streak);
		Assert.Contains(GUI.Items, i => i.text.StartsWith("+10"));
		Assert.True(Shows(player.Score.ToString()));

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
		Spawn(Scenes.enemyBug, new Vector3(0, 0, 8.95f));
		Engine.Run(0.1f);
		Assert.Equal(2, director.Lives);
		Assert.Equal(1, Count("lifeLeakSound"));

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
		Game.EventManager.Broadcast(new Player.StreaksChangedMessage(Player.StreakType.Squish, 0, 5));
		Assert.Equal(5, bonus.Pool);
		bonus.Pool += 2 * bonus.poolMax - 5;
		Assert.Equal(0, bonus.Pool);
		Engine.Run(0.1f);
		Assert.Contains(All<Bug>(), b => b.name == "ScoreBug(Clone)");
	}

	[Fact]
	public void Job10_HudShowsScoreLivesAndTimeWithTheAlertColourAndFps()
	{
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
		ClickWorld(Spawn(Scenes.enemyBug, Vector3.zero).transform.position);
		Engine.Run(0.3f);
		director.Lives = 0;
		Engine.Run(0.1f);
		Assert.Equal(1, Count("gameOverSound"));
		Assert.Equal(Color.white, Item("Earned").color);
		Assert.Equal(Color.gray, Item(" seconds").color);
		Engine.Run(8);
		int total = director.FinalScore.Total;
		Assert.True(Shows(Utils.FormatScore(total)));
		Assert.Equal(1, Count("highscoreSound"));
		Color first = Item(Utils.FormatScore(total)).color;
		Engine.Run(0.16f);
		Assert.NotEqual(first, Item(Utils.FormatScore(total)).color);
		Assert.True(Shows("Menu") && Shows("Leaderboard"));
		ClickItem("Retry");
		Assert.Equal("garden", Application.loadedLevelName);
		Assert.Equal(GameDirector.GameState.Starting, GameDirector.Instance.State);
		Assert.True(Shows("Highscore: " + Utils.FormatScore(total)));
	}
}
