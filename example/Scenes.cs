/*
 * The host's part of the game: the scenes and prefabs that Unity would load from scene files,
 * built in code. Values are the ones an inspector would hold; art, fonts and sounds are blank
 * placeholders named after their field. Register makes the prefabs anew and registers the scenes
 * by index and name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Register must run before any scene loads, because the Build methods read the static prefab
/// fields that MakePrefabs fills; Program calls it just before Engine.Boot. Engine.Load calls a
/// Build method after destroying the live objects that are not kept, so each Build method makes
/// that scene's objects from nothing every time the scene loads.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Indices passed to Engine.RegisterScene. Start is the index Program boots, and the Game
	/// object built there is given Splash as its level to load.
	/// </summary>
	public const int Start = 0;
	public const int Splash = 1;
	public const int Menu = 2;
	public const int Garden = 3;
	/// <summary>
	/// Layer given to every bug prefab in MakeBug.
	/// </summary>
	public const int BugLayer = 8;

	/// <summary>
	/// Prefab references filled by MakePrefabs and read later by the Build methods and by other
	/// prefabs; a second Register replaces them all with new objects.
	/// </summary>
	public static GameObject enemyBug, friendlyBug, scoreBug, lifeBug, splat, missFx;
	public static GameObject easySpawner, normalSpawner, hardSpawner;
	public static GameObject endGameScreen, optionMenu, fadeIn, fadeOut;
	public static Text3D scoreText, streakText, announcementText;
	public static OnlineServiceProvider testOSP, webOSP, mobileOSP;

	/// <summary>
	/// Every texture made through SpriteTexture, in creation order. BuildStart hands this list to
	/// the SpriteAtlas, so the prefabs must exist before the start scene is built.
	/// </summary>
	static List<Texture2D> spriteTextures;

	public static void Register()
	{
		// Made fresh before MakePrefabs, so a repeated Register does not leave the earlier
		// prefabs' textures in the atlas.
		spriteTextures = new List<Texture2D>();
		MakePrefabs();
		Engine.RegisterScene(Start, "start", BuildStart);
		Engine.RegisterScene(Splash, "splash", BuildSplash);
		Engine.RegisterScene(Menu, "menu", BuildMenu);
		Engine.RegisterScene(Garden, "garden", BuildGarden);
	}

	/// <summary>
	/// Each call gives a new blank 64 by 64 texture, so two calls with the same name give two
	/// distinct textures.
	/// </summary>
	public static Texture2D Tex(string name)
	{
		Texture2D t = new Texture2D(64, 64);
		t.name = name;
		return t;
	}

	public static AudioClip Clip(string name, float length = 0.5f)
	{
		return new AudioClip { name = name, length = length };
	}

	static Font MakeFont(string name) { return new Font { name = name }; }

	static AnimationClip Anim(string name) { return new AnimationClip { name = name }; }

	/// <summary>
	/// Only the active state gets a background: a texture named after the style plus ".active".
	/// </summary>
	static GUIStyle Style(string name)
	{
		GUIStyle style = new GUIStyle { name = name };
		style.active.background = Tex(name + ".active");
		return style;
	}

	/// <summary>
	/// Only textures made here enter spriteTextures and so the atlas; plain Tex calls do not.
	/// </summary>
	static Texture2D SpriteTexture(string name)
	{
		Texture2D t = Tex(name);
		spriteTextures.Add(t);
		return t;
	}

	static Sprite AddSprite(GameObject go, string texture, int layer)
	{
		Sprite sprite = go.AddComponent<Sprite>();
		sprite.texture = SpriteTexture(texture);
		sprite.layer = layer;
		return sprite;
	}

	/// <summary>
	/// The three text prefabs share duration, fade, velocity and shadow; only name, color and size
	/// differ.
	/// </summary>
	static Text3D MakeText(string name, Color color, UIManager.TextSize size)
	{
		Text3D text = Engine.Prefab(name).AddComponent<Text3D>();
		text.color = color;
		text.size = size;
		text.duration = 1.5f;
		text.fadeOut = true;
		text.velocity = new Vector2(0, -30);
		text.dropShadow = true;
		return text;
	}

	/// <summary>
	/// Fading starts halfway through the delay. Splat, with a 2 s delay, gets 1 s; MissFx gets 0.25
	/// s from its 0.5 s delay, but it has fading turned off.
	/// </summary>
	static GameObject MakeEffect(string name, string texture, int layer, float delay, bool fade)
	{
		GameObject go = Engine.Prefab(name);
		AddSprite(go, texture, layer);
		TimedDestruction timed = go.AddComponent<TimedDestruction>();
		timed.delay = delay;
		timed.fadeOut = fade;
		timed.fadeStartTime = delay / 2;
		return go;
	}

	/// <summary>
	/// Reads the static splat field for the death effect, so MakePrefabs has to make Splat before
	/// any bug. Every bug gets health 1, layer BugLayer, a sprite on layer 5 with 4 trail sprites
	/// and a sphere collider of radius 0.5.
	/// </summary>
	static GameObject MakeBug(string name, Faction.Factions side, int score, bool isBonus)
	{
		GameObject go = Engine.Prefab(name);
		go.layer = BugLayer;
		Bug bug = go.AddComponent<Bug>();
		bug.score = score;
		bug.isBonus = isBonus;
		bug.deathSound = Clip("deathSound");
		go.AddComponent<Faction>().id = side;
		HealthComponent health = go.AddComponent<HealthComponent>();
		health.maxHealth = 1;
		health.pooledDeathEffect = splat;
		AddSprite(go, name + ".texture", 5).trailSpriteCount = 4;
		go.AddComponent<SphereCollider>().radius = 0.5f;
		return go;
	}

	/// <summary>
	/// Needs scoreBug and lifeBug to exist already, since it takes their Bug components. The hard
	/// spawner and both wave spawners get the same bonus settings: pool 30, score modulo 2, life
	/// modulo 3.
	/// </summary>
	static void AddBonusBugs(GameObject spawner)
	{
		BonusBugManager bonus = spawner.AddComponent<BonusBugManager>();
		bonus.scoreBug = scoreBug.GetComponent<Bug>();
		bonus.lifeBug = lifeBug.GetComponent<Bug>();
		bonus.poolMax = 30;
		bonus.scoreBonusModulo = 2;
		bonus.lifeBonusModulo = 3;
	}

	/// <summary>
	/// Two WaveElement components sit on one object: the first for enemy bugs, the second for
	/// friendly ones, each with a start and an end count. Easy, for example, gets intervals 4 and
	/// 3, enemies 1 to 3 and friends 0 to 2; both bug prefabs must already exist.
	/// </summary>
	static GameObject MakeWaveSpawner(string name, float startInterval, float endInterval, int enemiesStart, int enemiesEnd, int friendsStart, int friendsEnd)
	{
		GameObject go = Engine.Prefab(name);
		WaveElement enemies = go.AddComponent<WaveElement>();
		enemies.prefab = enemyBug.GetComponent<Bug>();
		enemies.startCount = enemiesStart;
		enemies.endCount = enemiesEnd;
		WaveElement friends = go.AddComponent<WaveElement>();
		friends.prefab = friendlyBug.GetComponent<Bug>();
		friends.startCount = friendsStart;
		friends.endCount = friendsEnd;
		go.AddComponent<WaveBugSpawner>();
		SpawnScheduler scheduler = go.AddComponent<SpawnScheduler>();
		scheduler.startInterval = startInterval;
		scheduler.endInterval = endInterval;
		AddBonusBugs(go);
		return go;
	}

	/// <summary>
	/// Both fades share the texture name, a 1 s duration and z position -100; only the mode
	/// differs.
	/// </summary>
	static GameObject MakeFade(string name, ScreenFade.FadeMode mode)
	{
		ScreenFade fade = Engine.Prefab(name).AddComponent<ScreenFade>();
		fade.texture = Tex("fadeTexture");
		fade.duration = 1;
		fade.fadeMode = mode;
		fade.zpos = -100;
		return fade.gameObject;
	}

	/// <summary>
	/// The BasePanel constraint lets the shared fields be set on either panel type: a 560 by 840
	/// panel with a background image, depth -10 and stealUIEvents on.
	/// </summary>
	static T MakePanel<T>(string name) where T : BasePanel
	{
		T panel = Engine.Prefab(name).AddComponent<T>();
		panel.backgroundImage = Tex("backgroundImage");
		panel.panelWidth = 560;
		panel.panelHeight = 840;
		panel.stealUIEvents = true;
		panel.depth = -10;
		return panel;
	}

	/// <summary>
	/// Order matters here. Splat exists before the bugs that point at it, and all four bugs exist
	/// before the spawners and AddBonusBugs read them.
	/// </summary>
	static void MakePrefabs()
	{
		splat = MakeEffect("Splat", "splat.texture", 20, 2, true);
		missFx = MakeEffect("MissFx", "miss.texture", 3, 0.5f, false);

		enemyBug = MakeBug("EnemyBug", Faction.Factions.Enemies, 100, false);
		friendlyBug = MakeBug("FriendlyBug", Faction.Factions.Player, 0, false);
		// Only the friendly bug gets friendlyFireCollision and ApplySpeedBoostOnDeath.
		friendlyBug.GetComponent<Faction>().friendlyFireCollision = true;
		friendlyBug.AddComponent<ApplySpeedBoostOnDeath>();
		scoreBug = MakeBug("ScoreBug", Faction.Factions.World, 0, true);
		scoreBug.AddComponent<ScoreBonus>().hitScore = new int[] { 100, 200, 300, 500 };
		scoreBug.AddComponent<SpriteFlicker>();
		scoreBug.AddComponent<FlickerOnHit>();
		lifeBug = MakeBug("LifeBug", Faction.Factions.World, 0, true);
		lifeBug.AddComponent<LifeBonus>();

		easySpawner = MakeWaveSpawner("EasySpawner", 4, 3, 1, 3, 0, 2);
		normalSpawner = MakeWaveSpawner("NormalSpawner", 3, 2.5f, 2, 4, 1, 2);
		// The hard spawner has no WaveElements. It is a SimpleBugSpawner given only the enemy bug,
		// with intervals 1 and 0.6 and the same bonus bugs.
		hardSpawner = Engine.Prefab("HardSpawner");
		hardSpawner.AddComponent<SimpleBugSpawner>().prefab = enemyBug.GetComponent<Bug>();
		SpawnScheduler hardScheduler = hardSpawner.AddComponent<SpawnScheduler>();
		hardScheduler.startInterval = 1;
		hardScheduler.endInterval = 0.6f;
		AddBonusBugs(hardSpawner);

		scoreText = MakeText("ScoreText", Color.white, UIManager.TextSize.Normal);
		streakText = MakeText("StreakText", Color.yellow, UIManager.TextSize.Big);
		announcementText = MakeText("AnnouncementText", Color.red, UIManager.TextSize.Huge);

		EndGameScreen end = MakePanel<EndGameScreen>("EndGameScreen");
		end.highscoreSound = Clip("highscoreSound");
		end.leaderbordButtonContent = new GUIContent("Leaderboard");
		endGameScreen = end.gameObject;
		optionMenu = MakePanel<OptionMenu>("OptionMenu").gameObject;
		fadeIn = MakeFade("FadeIn", ScreenFade.FadeMode.FadeIn);
		fadeOut = MakeFade("FadeOut", ScreenFade.FadeMode.FadeOut);

		// One provider prefab of each kind; BuildStart hands all three to the PersistenceManager.
		testOSP = Engine.Prefab("TestOSP").AddComponent<TestOSP>();
		webOSP = Engine.Prefab("KongregateOSP").AddComponent<KongregateOSP>();
		mobileOSP = Engine.Prefab("OpenFeintOSP").AddComponent<OpenFeintOSP>();
	}

	static void BuildStart()
	{
		// This one object carries every manager component of the start scene; m_levelToLoad points
		// it at the splash scene.
		GameObject game = new GameObject("Game");
		game.AddComponent<Game>().m_levelToLoad = Splash;
		game.AddComponent<SoundManager>();
		PersistenceManager persistence = game.AddComponent<PersistenceManager>();
		persistence.TestOSP = testOSP;
		persistence.WebOSP = webOSP;
		persistence.MobileOSP = mobileOSP;
		game.AddComponent<EventManager>();
		UIManager ui = game.AddComponent<UIManager>();
		ui.smallFont = MakeFont("smallFont");
		ui.normalFont = MakeFont("normalFont");
		ui.bigFont = MakeFont("bigFont");
		ui.hugeFont = MakeFont("hugeFont");
		ui.skin = new GUISkin { name = "skin" };
		ui.activationSound = Clip("activationSound");
		ui.deactivationSound = Clip("deactivationSound");
		game.AddComponent<DynamicTextManager>();

		GameObject sprites = new GameObject("SpriteManager");
		sprites.AddComponent<SpriteManager>();
		GameObject batch = new GameObject("SpriteRenderer");
		batch.transform.parent = sprites.transform;
		SpriteAtlas atlas = batch.AddComponent<SpriteAtlas>();
		atlas.sprites = spriteTextures.ToArray();
		atlas.atlasTexture = Tex("atlasTexture");
		atlas.atlasUV = new Rect[atlas.sprites.Length];
		// Splits the atlas into equal vertical strips, one per texture, in list order. With the
		// six textures MakePrefabs makes (two effects, four bugs), texture 2 starts at x 2/6 ≈
		// 0.333, is 1/6 ≈ 0.167 wide and spans the full height.
		for (int i = 0; i < atlas.atlasUV.Length; i++)
			atlas.atlasUV[i] = new Rect((float)i / atlas.atlasUV.Length, 0, 1f / atlas.atlasUV.Length, 1);
		batch.AddComponent<SpriteRenderer>();
	}

	static void BuildSplash()
	{
		SplashScreen splash = new GameObject("SplashScreen").AddComponent<SplashScreen>();
		// Given by name, not index: it must match a name passed to Engine.RegisterScene, since
		// Engine.SceneIndex throws for an unknown name.
		splash.nextScene = "menu";
		splash.splashImage = Tex("splashImage");
		splash.splashRect = new Rect(0, 0, 640, 960);
	}

	static void BuildMenu()
	{
		GameObject go = new GameObject("MainMenu");
		MainMenu menu = go.AddComponent<MainMenu>();
		menu.optionMenu = optionMenu;
		menu.optionMenuButtonRect = new Rect(20, 870, 70, 70);
		menu.optionMenuStyle = Style("optionMenuStyle");
		menu.openFeintButtonRect = new Rect(550, 870, 70, 70);
		menu.openFeintButtonStyle = Style("openFeintButtonStyle");
		menu.fadeInFx = fadeIn;
		menu.fadeOutFx = fadeOut;
		menu.startButtonSounds = new AudioClip[] { Clip("startButtonSound1"), Clip("startButtonSound2") };
		menu.background = Tex("background");
		menu.logo = Tex("logo");
		menu.logoRect = new Rect(70, 80, 500, 250);
		// All three buttons get the same rect. Only the translations below set them apart: (0,130)
		// for normal and (0,260) for hard, while easy gets none.
		menu.easyButtonRect = menu.normalButtonRect = menu.hardButtonRect = new Rect(170, 400, 300, 90);
		menu.normalButtonTranslation = new Vector3(0, 130, 0);
		menu.hardButtonTranslation = new Vector3(0, 260, 0);
		menu.easyButtonStyle = Style("easyButtonStyle");
		menu.normalButtonStyle = Style("normalButtonStyle");
		menu.hardButtonStyle = Style("hardButtonStyle");
		menu.randomAnims = new AnimationClip[] { Anim("idleWiggle"), Anim("idleBlink") };
		Animation animation = go.AddComponent<Animation>();
		animation.clip = Anim("intro");
		foreach (AnimationClip clip in menu.randomAnims)
			animation.AddClip(clip, clip.name);

		MusicPlayer music = new GameObject("Music").AddComponent<MusicPlayer>();
		music.music = Clip("menuMusic", 60);
		music.fadeInTime = 1;
	}

	static GameObject Box(string name, Vector3 position, Vector3 size)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	static void BuildGarden()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(0, 20, 0);
		// Rotating 90 degrees about x turns the camera's forward axis from +z to -y, so from y 20
		// it looks straight down on the xz plane where the boxes lie.
		camera.transform.rotation = Quaternion.Euler(90, 0, 0);
		camera.AddComponent<Camera>();

		// The area is 12 wide in x and 24 long in z, centred on the origin. The goal at z 9 is 14
		// wide, wider than the area, and the flat spawn strip at z -9.5 is 10 wide at the opposite
		// end.
		Box("Area", Vector3.zero, new Vector3(12, 1, 24));
		GameObject goal = Box("Goal", new Vector3(0, 0, 9), new Vector3(14, 1, 1));
		goal.AddComponent<Faction>();
		goal.AddComponent<GoalTrigger>();
		GameObject spawn = Box("SpawnArea", new Vector3(0, 0, -9.5f), new Vector3(10, 0, 1));
		BoxSpawnArea spawnArea = spawn.AddComponent<BoxSpawnArea>();
		// The clickable box spans z from -11.5 to 9.5 (centre -1, length 21) and is 12 wide in x,
		// like the area.
		GameObject clickable = Box("ClickableArea", new Vector3(0, 0, -1), new Vector3(12, 2, 21));

		GameDirector director = new GameObject("GameDirector").AddComponent<GameDirector>();
		director.easyDifficulty = easySpawner;
		director.normalDifficulty = normalSpawner;
		director.hardDifficulty = hardSpawner;
		director.endGameGUI = endGameScreen;
		director.startCountdownBackground = Tex("startCountdownBackground");
		director.startCountdownTimerRect = new Rect(120, 300, 400, 220);
		director.countdownLabelRect = new Rect(120, 320, 400, 100);
		director.highscoreLabelRect = new Rect(120, 430, 400, 60);
		director.pauseButtonRect = new Rect(570, 10, 60, 60);
		director.pauseButtonStyle = Style("pauseButtonStyle");
		director.gamePausedLabelRect = new Rect(120, 320, 400, 100);
		director.resumeButtonRect = new Rect(170, 430, 300, 70);
		director.cheatWinButtonRect = new Rect(5, 90, 60, 50);
		director.cheatLoseButtonRect = new Rect(5, 150, 60, 50);
		director.gameOverScreen = new GameDirector.EndGameScreenSettings { title = "GAME OVER", titleColor = Color.red, sound = Clip("gameOverSound") };
		director.victoryScreen = new GameDirector.EndGameScreenSettings { title = "VICTORY!", titleColor = Color.green, sound = Clip("victorySound") };
		director.spawnArea = spawnArea;
		// This is the BoxCollider that Box added.
		director.goal = goal.collider;
		director.lifeLeakSound = Clip("lifeLeakSound");
		director.initialCountdownTickSound = Clip("initialCountdownTickSound");
		director.initialCountdownGoSound = Clip("initialCountdownGoSound");
		director.finalCountdownTickSound = Clip("finalCountdownTickSound");
		director.timeUpSound = Clip("timeUpSound");

		GameObject go = new GameObject("Player");
		// The player has the same Player faction as the friendly bug prefab.
		go.AddComponent<Faction>().id = Faction.Factions.Player;
		Player player = go.AddComponent<Player>();
		PlayerHud hud = go.AddComponent<PlayerHud>();
		MouseCursor cursor = go.AddComponent<MouseCursor>();
		cursor.cursorTexture = Tex("cursorTexture");
		go.AddComponent<Animation>().clip = Anim("press");
		player.mouseCursor = cursor;
		player.clickableArea = clickable.collider;
		player.mistakeSound = Clip("mistakeSound");
		player.hitMissFx = missFx;
		hud.topBarTexture = Tex("topBarTexture");
		hud.topBarRect = new Rect(0, 0, 640, 80);
		hud.lifeIcon = Tex("lifeIcon");
		hud.livesRect = new Rect(10, 15, 50, 50);
		hud.livesIconSpacing = 55;
		hud.scoreRect = new Rect(170, 10, 300, 60);
		hud.timeLeftIcon = Tex("timeLeftIcon");
		hud.timeLeftIconRect = new Rect(440, 15, 50, 50);
		hud.timeLeftRect = new Rect(490, 10, 80, 60);
		hud.scoreTextPrefab = scoreText;
		hud.streakTextPrefab = streakText;
		hud.announcementTextPrefab = announcementText;

		new GameObject("FrameRateCounter").AddComponent<FrameRateCounter>();
		MusicPlayer music = new GameObject("Music").AddComponent<MusicPlayer>();
		music.music = Clip("gardenMusic", 60);
		// The garden music is held back 0.5 s; the menu music sets only a fade-in.
		music.delay = 0.5f;
	}
}
