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
}
