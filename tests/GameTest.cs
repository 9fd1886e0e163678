using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from nothing: no objects, its own prefs file, a fixed seed and the game's
/// scenes registered anew, driven by the stand-in's loop.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly string prefs = Path.Combine(Path.GetTempPath(), "bugs-test-" + Guid.NewGuid().ToString("N") + ".txt");

	protected GameTest()
	{
		Restart();
		PlayerPrefs.Path = prefs;
		UnityEngine.Random.seed = 7;
		OpenFeint.Reset();
		Kongregate.SubmittedStats.Clear();
		Game.Difficulty = Game.DifficultyMode.Normal;
	}

	public void Dispose()
	{
		Assert.Empty(Engine.Errors);
		File.Delete(prefs);
	}

	/// <summary>The start scene and its first frame: the splash scene is loaded.</summary>
	protected static void Boot()
	{
		Engine.Boot(Scenes.Start);
		Engine.Frame();
	}

	/// <summary>The start scene with the splash screen held, for components of no scene.</summary>
	protected static void BootStill()
	{
		Boot();
		One<SplashScreen>().enabled = false;
	}

	/// <summary>Before a new start after a quit: the same prefs file, everything else anew.</summary>
	protected static void Restart()
	{
		Engine.Reset();
		Engine.Out = null;
		Scenes.Register();
	}

	protected static GameDirector Garden(Game.DifficultyMode mode, float duration = 90)
	{
		if (!GameObject.Find("Game")) Boot();
		Game.Difficulty = mode;
		Application.LoadLevel("garden");
		Engine.Frame();
		GameDirector director = GameDirector.Instance;
		director.gameDuration = duration;
		return director;
	}

	/// <summary>A round past its countdown; with quiet set, no bug is about and none spawns by itself.</summary>
	protected static GameDirector Playing(Game.DifficultyMode mode = Game.DifficultyMode.Normal, float duration = 90, bool quiet = true)
	{
		GameDirector director = Garden(mode, duration);
		Engine.Run(5.3f);
		Assert.Equal(GameDirector.GameState.Playing, director.State);
		if (!quiet) return director;
		One<SpawnScheduler>().enabled = false;
		One<BugSpawner>().enabled = false;
		foreach (Bug bug in All<Bug>()) ObjectPoolManager.DestroyPooled(bug.gameObject);
		return director;
	}

	protected static T One<T>() where T : Component { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }

	protected static T[] All<T>() where T : Component { return (T[])UnityEngine.Object.FindObjectsOfType(typeof(T)); }

	protected static GuiItem Item(string text) { return GUI.Items.LastOrDefault(i => i.text == text); }

	protected static bool Shows(string text) { return Item(text) != null; }

	protected static void ClickItem(string text)
	{
		GuiItem item = Item(text);
		Assert.True(item != null, "nothing shows " + text);
		Engine.Click(item.rect.x + item.rect.width / 2, item.rect.y + item.rect.height / 2);
	}

	protected static void ClickWorld(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		Engine.Click(p.x, Screen.height - p.y);
	}

	/// <summary>Spawns a bug through the round's own spawner, at a point, walking to the goal.</summary>
	protected static Bug Spawn(GameObject prefab, Vector3 position)
	{
		BugSpawner spawner = One<BugSpawner>();
		return spawner.Spawn(prefab.GetComponent<Bug>(), position, spawner.goal);
	}

	protected static int Count(string sound) { return Engine.Sounds.Count(s => s == sound); }

	protected static bool Logged(string text) { return Engine.Log.Any(l => l.Contains(text)); }
}
