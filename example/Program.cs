/*
 * Starts the game: loads scene 0 and runs frames at a fixed step, reading commands from standard
 * input, one a line: wait SECONDS, click X Y (top-left screen coordinates), show, quit. Options:
 * --prefs FILE (where PlayerPrefs are kept) and --seed N (fixed random seed).
 */
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--prefs") PlayerPrefs.Path = args[++i];
			else if (args[i] == "--seed") UnityEngine.Random.seed = int.Parse(args[++i]);
		}
		Scenes.Register();
		Engine.Boot(Scenes.Start);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (words[0] == "quit") break;
			if (words[0] == "wait" && words.Length == 2) Engine.Run(Number(words[1]));
			else if (words[0] == "click" && words.Length == 3) Engine.Click(Number(words[1]), Number(words[2]));
			else if (words[0] == "show") Show();
			else Console.WriteLine("commands: wait SECONDS | click X Y | show | quit");
		}
		Engine.Quit();
		return 0;
	}

	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	static void Show()
	{
		Console.WriteLine("-- " + Application.loadedLevelName + " at " + Time.realtimeSinceStartup.ToString("F2") + " s");
		foreach (GuiItem item in GUI.Items)
			Console.WriteLine("  " + item);
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
			if (source.loop && source.isPlaying)
				Console.WriteLine("  music \"" + source.clip.name + "\" volume " + source.volume.ToString("F2"));
		Camera camera = Camera.main;
		if (!camera) return;
		foreach (Sprite sprite in UnityEngine.Object.FindObjectsOfType(typeof(Sprite)))
		{
			if (!sprite.enabled) continue;
			Vector3 p = camera.WorldToScreenPoint(sprite.transform.position);
			Console.WriteLine("  sprite " + sprite.name + " at (" + p.x.ToString("F0") + ", " + (Screen.height - p.y).ToString("F0") + ")");
		}
	}
}
