/*
 * Tests the world around the bugs: wave spawning, spawn areas, bugs walking in line, bug pooling,
 * music fading, sprite effects and menu panels. Most tests start a round or a still boot, build
 * objects by hand, advance engine time, and check positions, renderer state or GUI items and sound
 * counts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Spawning, walking, pooling, sound, sprite effects and menu panels.</summary>
public class WorldTests : GameTest
{
	[Fact]
	public void WavesFollowTheirElementsOverTimeAndHardUsesTheSimpleSpawner()
	{
		Playing(quiet: false);
		// Disables the scheduler and moves the goal far away, so the only bugs present come from
		// the wave elements and none reach the goal.
		One<SpawnScheduler>().enabled = false;
		GameObject.Find("Goal").transform.position = new Vector3(0, 0, 100);
		Assert.Single(All<Bug>());
		Engine.Run(3);
		// After 3 s the Normal wave has added two enemies and one friendly to the single starting
		// bug, compared as sorted names.
		Assert.Equal(new[] { "EnemyBug(Clone)", "EnemyBug(Clone)", "FriendlyBug(Clone)" }, All<Bug>().Select(b => b.name).OrderBy(n => n));

		Playing(Game.DifficultyMode.Hard, quiet: false);
		// On Hard, at least two bugs appear within 1.5 s and all of them are enemies.
		Engine.Run(1.5f);
		Assert.True(All<Bug>().Length >= 2);
		Assert.All(All<Bug>(), b => Assert.Equal("EnemyBug(Clone)", b.name));
	}

	[Fact]
	public void SpawnAreasPickPointsInsideThemAndABoxAreaNeedsABoxCollider()
	{
		BootStill();
		DiscSpawnArea disc = new GameObject("Disc").AddComponent<DiscSpawnArea>();
		disc.transform.position = new Vector3(1, 0, 1);
		disc.minRadius = 2;
		disc.maxRadius = 4;
		GameObject box = new GameObject("Box");
		box.transform.position = new Vector3(0, 0, 5);
		box.AddComponent<BoxCollider>().size = new Vector3(4, 0, 2);
		BoxSpawnArea boxArea = box.AddComponent<BoxSpawnArea>();
		GameObject round = new GameObject("Round");
		round.AddComponent<SphereCollider>();
		BoxSpawnArea wrong = round.AddComponent<BoxSpawnArea>();
		Engine.Frame();
		// Fifty samples: each disc point lies between the 2 and 4 radii around the disc centre,
		// and each box point lies inside the box collider's bounds.
		for (int i = 0; i < 50; i++)
		{
			Assert.InRange(Vector3.Distance(disc.transform.position, disc.FindRandomSpawnPoint(0.5f)), 2, 4);
			Vector3 p = boxArea.FindRandomSpawnPoint(0.5f);
			Assert.True(box.collider.bounds.Contains(p));
		}
		Assert.True(boxArea.enabled);
		// A box area on a sphere collider disables itself and logs the required collider type.
		Assert.False(wrong.enabled);
		Assert.True(Logged("SpawnArea collider must be of type BoxCollider"));
	}

	[Fact]
	public void ABugPausesBehindABugAheadOfIt()
	{
		Playing();
		Bug behind = Spawn(Scenes.enemyBug, Vector3.zero);
		// The bug ahead starts 0.7 units in front. After 0.06 s the bug behind has not moved while
		// the bug ahead has passed 0.75. Within a further second the bug behind has moved past 1.
		Bug ahead = Spawn(Scenes.enemyBug, new Vector3(0, 0, 0.7f));
		Engine.Run(0.06f);
		Assert.Equal(0, behind.transform.position.z);
		Assert.True(ahead.transform.position.z > 0.75f);
		Engine.Run(1);
		Assert.True(behind.transform.position.z > 1);
	}

	[Fact]
	public void ABugReusedFromThePoolGetsAFreshSpeedAndFullHealth()
	{
		Playing();
		Bug first = Spawn(Scenes.enemyBug, Vector3.zero);
		float speed = first.Speed;
		ClickWorld(first.transform.position);
		// The squished bug is handed out again by the next spawn of the same prefab. It must be
		// active, with a new speed in the range 4 to 6.9 and with health back at 1.
		Bug again = Spawn(Scenes.enemyBug, new Vector3(2, 0, -4));
		Assert.Same(first, again);
		Assert.True(again.gameObject.active);
		Assert.NotEqual(speed, again.Speed);
		Assert.InRange(again.Speed, 4, 6 * 1.15f);
		Assert.Equal(1, again.GetComponent<HealthComponent>().Health);
		Engine.Run(0.5f);
		Assert.True(again.transform.position.z > -3.5f);
	}

	[Fact]
	public void MusicFadesOutThenStopsAndTheMusicSwitchPausesItAndBlocksIt()
	{
		BootStill();
		SoundManager sound = Game.SoundManager;
		AudioClip tune = Scenes.Clip("tune", 60);
		sound.PlayMusic(tune, 0, 0.7f);
		AudioSource channel = sound.GetComponents(typeof(AudioSource)).Cast<AudioSource>().Single(s => s.loop);
		Assert.Equal(0.7f, channel.volume);
		// Turning music off stops playback and turning it on resumes it.
		sound.MusicEnabled = false;
		Assert.False(sound.IsPlayingMusic);
		sound.MusicEnabled = true;
		Assert.True(sound.IsPlayingMusic);
		sound.StopMusic(1);
		Engine.Run(0.5f);
		// A 1 s fade from 0.7, checked halfway through, leaves the volume near 0.35 with music
		// still playing. After 1.1 s nothing is playing or fading.
		Assert.InRange(channel.volume, 0.3f, 0.4f);
		Assert.True(sound.IsPlayingMusic);
		Engine.Run(0.6f);
		Assert.False(sound.IsPlayingMusic || sound.IsFadingMusic);
		sound.MusicEnabled = false;
		// While music is switched off, PlayMusic starts nothing.
		sound.PlayMusic(tune, 0, 1);
		Assert.False(sound.IsPlayingMusic);
	}

	[Fact]
	public void AnimatedSpritesStepFramesFlickersEndAndTimedDestructionFades()
	{
		BootStill();
		GameObject strip = new GameObject("Strip");
		strip.AddComponent<MeshRenderer>().material = new Material(null);
		AnimatedSprite animated = strip.AddComponent<AnimatedSprite>();
		animated.fps = 10;
		animated.frameCount = 3;
		GameObject blinker = new GameObject("Blinker");
		blinker.AddComponent<MeshRenderer>();
		Flicker flicker = blinker.AddComponent<Flicker>();
		flicker.maxBlinks = 2;
		flicker.autoDestroyAfterMaxBlinks = true;
		GameObject fading = new GameObject("Fading");
		fading.AddComponent<MeshRenderer>().material = new Material(null);
		TimedDestruction timed = fading.AddComponent<TimedDestruction>();
		timed.delay = 1;
		timed.fadeOut = true;
		timed.fadeStartTime = 0.5f;
		timed.destructionEffect = Scenes.missFx;
		Engine.Frame();
		// One blink hides the renderer on the next frame. With maxBlinks 2 and auto-destroy on,
		// the blinker is gone about 0.75 s later.
		flicker.Apply(1);
		Engine.Frame();
		Assert.False(blinker.renderer.enabled);
		Engine.Run(0.25f);
		// At 10 fps, about 0.25 s in, the strip shows frame 2 of its three, with the texture
		// shifted left.
		Assert.Equal(2, animated.Frame);
		Assert.Equal(-0.66f, strip.renderer.material.mainTextureOffset.x, 3);
		Engine.Run(0.5f);
		// The fade runs from 0.5 s to the 1 s delay, so at about 0.75 s alpha is about 0.5.
		Assert.Equal(0.5f, fading.renderer.material.color.a, 1);
		Assert.False(blinker);
		Engine.Run(0.3f);
		Assert.False(fading);
		// On destruction, the fading object leaves its miss effect behind.
		Assert.NotNull(GameObject.Find("MissFx(Clone)"));
	}

	[Fact]
	public void AnOpenPanelStealsClicksAndSoundFxSoundsOnlyWhenSwitchedOn()
	{
		Boot();
		Engine.Run(3);
		ClickItem("optionMenuStyle");
		// With the options panel open, this click must not reach the difficulty buttons: Hard
		// stays inactive and the difficulty stays Normal.
		Engine.Click(320, 700);
		Assert.False(Shows("hardButtonStyle.active"));
		Assert.Equal(Game.DifficultyMode.Normal, Game.Difficulty);
		int clicks = Count("activationSound");
		ClickItem("Sound FX: ON");
		// Clicking "Sound FX: ON" switches effects off, so that click plays no activation sound.
		// Switching back on plays one, and Credits plays another.
		Assert.Equal(clicks, Count("activationSound"));
		ClickItem("Sound FX: OFF");
		Assert.Equal(clicks + 1, Count("activationSound"));
		ClickItem("Credits");
		Assert.Equal(clicks + 2, Count("activationSound"));
	}
}
