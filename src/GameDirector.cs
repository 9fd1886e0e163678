/*
 * Runs one timed round. Start loads the best score for the difficulty and runs a five-second
 * countdown coroutine, after which StartPlaying creates the difficulty's bug spawner. Update then
 * counts the timer down, plays the last-ten-seconds ticks and ends the round as game over when
 * lives reach zero, or as victory once time is up and no active bug is left. Lives and State
 * broadcast change messages through Game.EventManager. EndGame computes FinalScore before
 * switching State, so listeners to the state change can read it. Speed boosts are stored here and
 * pushed onto live bugs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameDirector : BaseGUI {

	/// <summary>
	/// The State setter turns any negative value into Init.
	/// </summary>
	public enum GameState
	{
		Init = 0,
		Starting,
		Playing, 
		Paused, 
		GameOver,
		Victory
	}

	public float gameDuration = 90; // in seconds

	public int startLives = 3;

	public GameObject easyDifficulty;
	public GameObject normalDifficulty;
	public GameObject hardDifficulty;

	public GameObject endGameGUI;

	public Texture2D startCountdownBackground;
	public Rect startCountdownTimerRect = new Rect(0, 100, 320, 50);
	public Color startCountdownTimerColor = Color.green;

	public Color scoreToBeatColor = Color.yellow;

	public Rect countdownLabelRect;
	public Rect highscoreLabelRect;

	public Rect pauseButtonRect;
	public GUIStyle pauseButtonStyle;

	public Rect resumeButtonRect;
	public Rect gamePausedLabelRect;

	public float resumeButtonWidth = 300;
	public float resumeButtonHeight = 60;

	[System.Serializable]
	public class EndGameScreenSettings
	{
		public string title;
		public Color titleColor;
		
		public AudioClip sound;
	}
	
	public EndGameScreenSettings gameOverScreen;
	public EndGameScreenSettings victoryScreen;

	public SpawnArea spawnArea;
	
	public Collider goal;

	public AudioClip lifeLeakSound;
	
	public AudioClip initialCountdownTickSound;
	public AudioClip initialCountdownGoSound;
	
	public AudioClip finalCountdownTickSound;

	public AudioClip timeUpSound;

	/// <summary>
	/// A life is only worth points when the timer ran out; the accuracy reward is the most one
	/// squish can earn, and the streak reward is paid per step of the best streak.
	/// </summary>
	public int scoreRewardPerLife = 10000;
	public int scoreRewardPerElapsedSecond = 100;
	public int scoreRewardMaxAccuracyBonusPerSquish = 100;
	public int scoreRewardStreakBonus = 100;

	/// <summary>
	/// A sound that Update plays once, when the remaining time first drops to Time.
	/// </summary>
	private class TimeNotificationEntry
	{
		public float Time;
		public AudioClip Sound;
		
		public TimeNotificationEntry(float time, AudioClip sound)
		{
			Time = time;
			Sound = sound;
		}
	}
	
	public class LivesChangedMessage : EventManager.ValueChangedMessage<int>
	{
		public LivesChangedMessage(int oldValue, int newValue) : base(oldValue, newValue)
		{}	
	}

	public class GameStateChangedMessage : EventManager.ValueChangedMessage<GameState>
	{
		public GameStateChangedMessage(GameState oldValue, GameState newValue) : base(oldValue, newValue) 
		{}
	}

	/// <summary>
	/// Filled in Start from 10 down to 1, so the entry due next is always at index 0.
	/// </summary>
	private List<TimeNotificationEntry> timeNotifications;

	private float timeLeftToVictory = 0;

	private int lives = 0;
	
	/// <summary>
	/// The state before the latest change; Resume returns to it.
	/// </summary>
	private GameState prevState = GameState.Init;
	private GameState state = GameState.Init;

	private BugSpawner bugSpawner;

	private int scoreToBeat = 0;
	
	static private GameDirector s_instance = null;

	/// <summary>
	/// Looks the director up in the scene on first use and caches it; logs an error and returns
	/// null if there is none.
	/// </summary>
	public static GameDirector Instance {
		get {
			if (!s_instance) {
				s_instance = FindObjectOfType(typeof(GameDirector)) as GameDirector;
				
				if (!s_instance) {
					Debug.LogError("Could not find GameDirector instance");
				}
			}
			
			return s_instance;
		}
	}
	
	/// <summary>
	/// Clears the cache so a later lookup searches the scene again.
	/// </summary>
	void OnApplicationQuit() {
		s_instance = null;
	}

	public float TimeLeftToVictory {
		get { return timeLeftToVictory; }
		// Clamped at 0, so the countdown never goes negative and TimeElapsed never exceeds
		// gameDuration.
		private set { timeLeftToVictory = Mathf.Max(0, value); }
	}

	public float TimeElapsed {
		get { return Mathf.Max(0, gameDuration - TimeLeftToVictory); }
	}

	public float GameProgress {
		// 0 at the start of play and 1 once the timer has run out, e.g. 30 s left of 90 gives 1 -
		// 30/90 ≈ 0.67.
		get { return 1 - TimeLeftToVictory / gameDuration; }
	}

	public int Lives {
		get { 
			return lives; 
		}
		// Negative values become 0, and assigning the current value does nothing. With cheats on,
		// any decrease is ignored.
		set {
			if (value < 0) {
				value = 0;
			}

			if (lives != value) {
				if (Game.Cheats && value < lives) {
					return;
				}

				// The message is sent while the field still holds the old value, so the old and
				// new values are both carried in the message.
				Game.EventManager.Broadcast(new LivesChangedMessage(lives, value));

				lives = value;
	        }
		}
	}

	public GameState State {
		get { 
			return state; 
		}
		// Broadcasts only on a real change, and records the outgoing state in prevState first.
		private set {
			if (value < 0) {
				value = GameState.Init;
			}

			if (state != value) {
				prevState = state;

				state = value;

				Game.EventManager.Broadcast(new GameStateChangedMessage(prevState, state));
	        }
		}
	}
	
	void OnEnable()
	{
		useGUILayout = false;

		// Subscribes in OnEnable so goal hits are heard from the start; OnDisable removes the
		// listener.
		Game.EventManager.AddListener<GoalTrigger.ObjectReachedGoalMessage>(OnObjectReachedGoal);
	}
	
	void OnDisable()
	{
		Game.EventManager.RemoveListener<GoalTrigger.ObjectReachedGoalMessage>(OnObjectReachedGoal);
	}

	/// <summary>
	/// Creates the spawner prefab at the director's pose as its child and hands it the shared spawn
	/// area and goal. If the prefab has no BugSpawner, bugSpawner is null.
	/// </summary>
	void InitDifficulty(GameObject prefab)
	{
		GameObject newSpawner = Instantiate(prefab, transform.position, transform.rotation) as GameObject;

		newSpawner.transform.parent = gameObject.transform;

		bugSpawner = newSpawner.GetComponent(typeof(BugSpawner)) as BugSpawner;

		if (bugSpawner) {
			bugSpawner.spawnArea = spawnArea;
			bugSpawner.goal = goal;
		}
	}

	public int ScoreToBeat {
		get { return scoreToBeat; }
	}
	
	void Start() {
		// Starting broadcasts a state change, while lives is set through the field, so no
		// LivesChangedMessage is sent for the initial value.
		scoreToBeat = Game.Persistence.GetBestScore(Game.Difficulty);

		timeNotifications = new List<TimeNotificationEntry>();

		for (int i = 10; i > 0; i--)
		{
			timeNotifications.Add(new TimeNotificationEntry(i, finalCountdownTickSound));
		}

		lives = startLives;
		State = GameState.Starting;
		timeLeftToVictory = gameDuration;

		// Pause leaves timeScale at 0, so it is reset here to make the round and the countdown's
		// waits run.
		Time.timeScale = 1;

		StartCoroutine("InitialCountdownCoroutine");
	}

	/// <summary>
	/// One second of "GET READY!", three one-second ticks, then one second of "GO!!!" before play.
	/// WaitForSeconds uses scaled time, so pausing also halts the countdown.
	/// </summary>
	IEnumerator InitialCountdownCoroutine() {
		initialCountdownText = "GET READY!";

		yield return new WaitForSeconds(1);

		int countdownSeconds = 3;

		while (countdownSeconds > 0) {
			initialCountdownText = countdownSeconds.ToString() + "...";

			Game.SoundManager.Play(initialCountdownTickSound);

			yield return new WaitForSeconds(1);

			--countdownSeconds;
		}

		initialCountdownText = "GO!!!";

		Game.SoundManager.Play(initialCountdownGoSound);

		yield return new WaitForSeconds(1);

		StartPlaying();
	}

	public Rect cheatWinButtonRect;
	public Rect cheatLoseButtonRect;

	private string initialCountdownText;

	/// <summary>
	/// Cheat buttons end the round at once. The pause overlay is drawn in Paused, the pause button
	/// only in Starting or Playing, and the countdown with the score to beat only in Starting.
	/// </summary>
	protected override void OnGUI()
	{
		base.OnGUI();

		// cheat menu
		if (Game.Cheats) {
			if (GUI.Button(cheatWinButtonRect, "WIN")) 
			{
				DoVictory();
			}

			if (GUI.Button(cheatLoseButtonRect, "LOSE")) 
			{
				DoGameOver();
			}
		}

		if (State == GameState.Paused) {
			GUI.DrawTexture (startCountdownTimerRect, startCountdownBackground);

			Game.UI.Label(gamePausedLabelRect, "GAME PAUSED", UIManager.TextSize.Huge, Color.yellow);
			
			// pause menu
			if (GUI.Button (resumeButtonRect, "RESUME")) 
			{
				Game.UI.PlayDeactivationSound();
	
				Resume();
			}
		}

		if (state == GameState.Starting || state == GameState.Playing) {
			if (GUI.Button (pauseButtonRect, string.Empty, pauseButtonStyle)) 
			{
				Game.UI.PlayActivationSound();
				
				Pause();
			}
		}

		if (State == GameState.Starting) {
			GUI.DrawTexture (startCountdownTimerRect, startCountdownBackground);

			Game.UI.Label(countdownLabelRect, initialCountdownText, UIManager.TextSize.Huge, startCountdownTimerColor);
			Game.UI.Label(highscoreLabelRect, "Highscore: " + Utils.FormatScore(ScoreToBeat), UIManager.TextSize.Normal, scoreToBeatColor);
		}
	}

	/// <summary>
	/// Counts the Bug components whose GameObject is active. Victory waits for this count to reach
	/// 0.
	/// </summary>
	public int GetActiveBugsCount() 
	{
		Object[] objects = FindObjectsOfType(typeof(Bug));
		
		int count = 0;
		
		foreach (var obj in objects) {
			Bug bugObj = obj as Bug;

			if (bugObj.gameObject.active) {
				count++;
			}
		}

		return count;
	}

	/// <summary>
	/// Any mode other than Easy or Hard uses the normal spawner. State becomes Playing only after
	/// the spawner exists, because Update relies on it.
	/// </summary>
	private void StartPlaying() {
		switch (Game.Difficulty) {
		case Game.DifficultyMode.Easy:
			InitDifficulty (easyDifficulty);
			break;
		case Game.DifficultyMode.Hard:
			InitDifficulty (hardDifficulty);
			break;
		default:
			InitDifficulty (normalDifficulty);
			break;
		}

		State = GameState.Playing;
	}

	void Update() 
	{
		if (State == GameState.Playing) {


			float lastTimeLeftToVictory = TimeLeftToVictory;
			// Uses scaled time, so nothing counts down while paused.
			TimeLeftToVictory -= Time.deltaTime;
	
			// Losing is checked before the timer, so running out of lives on the last frame still
			// ends in game over.
			if (Lives == 0) {
				DoGameOver();
			} else {
				// check victory conditions
				if (TimeLeftToVictory <= 0) 
				{
					// True only on the frame the timer crosses zero, so the spawner stops and the
					// time-up sound plays once. Later frames only wait for the remaining bugs.
					if (lastTimeLeftToVictory > 0) {
						bugSpawner.gameObject.active = false;

						if (timeUpSound) {
							Game.SoundManager.Play(timeUpSound);
						}
					}


					if (GetActiveBugsCount() == 0) 
					{
						DoVictory();
					}
				} 
				else if (timeNotifications.Count > 0) 
				{
					// At most one tick per frame; e.g. with 9.98 s left the entry for 10 plays and
					// is removed, and the one for 9 waits.
					TimeNotificationEntry entry = timeNotifications[0];

					if (TimeLeftToVictory <= entry.Time) 
					{
						Game.SoundManager.Play(entry.Sound);

						timeNotifications.RemoveAt(0);
					}
					
				}
			}
		}
	}

	/// <summary>
	/// Only objects of the enemy faction cost a life; anything else reaching the goal is ignored
	/// here.
	/// </summary>
	void OnObjectReachedGoal(GoalTrigger.ObjectReachedGoalMessage msg)
	{
		Faction faction = msg.Object.GetComponent(typeof(Faction)) as Faction;

		if (faction && faction.id == Faction.Factions.Enemies) 
		{
			Game.SoundManager.Play(lifeLeakSound);

			Lives--;
		}
	}

	/// <summary>
	/// Freezes scaled time first, so Update, the countdown coroutine and bug movement driven by
	/// scaled time all halt.
	/// </summary>
	public void Pause()
	{
		Time.timeScale = 0;

		State = GameState.Paused;

		Game.SoundManager.PauseMusic();
	}

	public void Resume()
	{
		// Returns to Starting or Playing, whichever was active when Pause was called.
		State = prevState;

		Game.SoundManager.ResumeMusic();

		Time.timeScale = 1;
	}

	/// <summary>
	/// Evaluates a cubic in accuracy and scales it by the maximum per-squish bonus. The cast
	/// truncates toward zero, e.g. accuracy 0 gives -0.0024 × 100 = -0.24, which becomes 0, and
	/// accuracy 1 gives about 0.919 × 100 = 91.
	/// </summary>
	private int GetAccuracyScoreBonus(float accuracy) 
	{
		double A = -0.0024013924632664187;
		double B = 0.7679627021015865;
		double C = -2.899791364202029;
		double D = 3.053088351995931;

		double factor = A + B * accuracy + C * accuracy * accuracy + D * accuracy * accuracy * accuracy;
		double points = factor * scoreRewardMaxAccuracyBonusPerSquish;

		return (int)points;
	}

	/// <summary>
	/// Builds the score lines from the player's squish score, survival, accuracy and best streak.
	/// Each entry's text chunks mark the numbers that are shown highlighted.
	/// </summary>
	private FinalScoreData CalcFinalScore() {
		FinalScoreData result = new FinalScoreData();
		Player player = Player.Instance;

		// bugs squished score
		FinalScoreData.Entry entry = new FinalScoreData.Entry();
		entry.points = player.Score;

		entry.AppendNormal("Earned");
		entry.AppendHighlighted(" " + Utils.FormatScore(player.Score));
		entry.AppendNormal(" points");

		result.Add(entry);

		// survival time / lives left score
		entry = new FinalScoreData.Entry();

		// e.g. 45.7 s elapsed × 100 = 4570 points.
		int survivalPoints = (int)(scoreRewardPerElapsedSecond * TimeElapsed);

		// Lives only pay out when the timer ran out: 90 s with 2 lives left gives 9000 + 2 × 10000
		// = 29000.
		if (TimeLeftToVictory <= 0) {
			entry.points = survivalPoints + scoreRewardPerLife * Lives;

			entry.AppendNormal("Survived with");
			entry.AppendHighlighted(" " + Lives);
			entry.AppendNormal(" lives left");
		}
		else {
			entry.points = survivalPoints;
			
			entry.AppendNormal("Survived for");
			entry.AppendHighlighted(" " + (int)TimeElapsed);
			entry.AppendNormal(" seconds");
		}

		result.Add(entry);

		// accuracy
		entry = new FinalScoreData.Entry();
		// The per-squish bonus times the number of squishes, e.g. 91 × 40 = 3640.
		entry.points = GetAccuracyScoreBonus(player.Accuracy) * player.Squishes;

		entry.AppendHighlighted(player.Squishes.ToString());
		entry.AppendNormal(" squishes at");
		entry.AppendHighlighted(" " + player.GetAccuracyString("N1") + "%");
		entry.AppendNormal(" accuracy");
		
		result.Add(entry);

		// bonus score for max streak
		if (player.BestStreak > 1) {
			// Only added for a streak of 2 or more, e.g. a best streak of 5 gives 500.
			entry = new FinalScoreData.Entry();
			entry.points = scoreRewardStreakBonus * player.BestStreak;
			
			entry.AppendNormal("Best streak:");
			entry.AppendHighlighted(" " + player.BestStreak);
			
			result.Add(entry);
		}

		return result;
	}

	FinalScoreData finalScore = null;

	public FinalScoreData FinalScore {
		get { return finalScore; }
	}

	public float winScreenDelay = 1;

	void EndGame(GameState state)
	{
		Game.SoundManager.StopMusic(0.5f);
		StopCoroutine("InitialCountdownCoroutine");

		// The score is computed before State changes, so handlers of the GameOver or Victory
		// message find FinalScore already set.
		finalScore = CalcFinalScore();
		State = state;
	}
	
	void ShowEndGameScreen(EndGameScreenSettings settings)
	{
		Game.SoundManager.Play(settings.sound);

		GameObject gui = Instantiate(endGameGUI) as GameObject;
		EndGameScreen screen = gui.GetComponent<EndGameScreen>();

		screen.title = settings.title;
		screen.titleColor = settings.titleColor;
	}

	void ShowGameOverScreen()
	{
		ShowEndGameScreen(gameOverScreen);
	}
	
	void ShowVictoryScreen()
	{
		ShowEndGameScreen(victoryScreen);
	}

	/// <summary>
	/// Stops spawning and disables every Bug script, leaving the bugs where they are.
	/// </summary>
	void FreezeBugs() 
	{
		if (bugSpawner)
			bugSpawner.gameObject.active = false;
		
		Object[] objects = FindObjectsOfType(typeof(Bug));
		
		foreach (var obj in objects) 
		{
			Bug bugObj = obj as Bug;
			bugObj.enabled = false;
		}
	}
	
	void DoGameOver()
	{
		Debug.Log("Triggering game over");

		FreezeBugs();
		
		EndGame(GameState.GameOver);
		ShowGameOverScreen();
	}
	
	void DoVictory()
	{
		Debug.Log("Triggering victory");
		
		EndGame(GameState.Victory);
		// Invoke runs on scaled time, so the screen waits winScreenDelay seconds of unpaused play.
		Invoke("ShowVictoryScreen", winScreenDelay);
	}	

	float speedBoost = 0;
	float speedBoostEndTime = 0;
	
	/// <summary>
	/// Reads as 0 once Time.time reaches the end time; the stored value is not cleared.
	/// </summary>
	public float SpeedBoost {
		get { 
			if (speedBoostEndTime <= Time.time) {
				return 0;
			}

			return speedBoost; 
		}
	}

	public void ApplySpeedBoost(float boost, float duration) 
	{
		Debug.Log ("Applying speed boost for " + duration.ToString("N2") + " seconds");

		// A boost applied while one is running adds to it, and the end time becomes the later of
		// the two. e.g. 0.5 followed by 0.5 gives 1.0.
		speedBoost = SpeedBoost + boost;
		speedBoostEndTime = Mathf.Max(speedBoostEndTime, Time.time + duration);

		Bug[] bugs = FindObjectsOfType(typeof(Bug)) as Bug[];
		
		foreach (var bug in bugs) 
		{
			if (!bug.gameObject.active) {
				continue;
			}

			// Multiplies each active bug by the total boost, so a bug already sped up is
			// multiplied again: 1.5 times on the first 0.5, then 2 times on the second.
			bug.Speed *= 1 + speedBoost;
			bug.ShowSpeedBoostEffect = true;
		}
	}

	public void Initialize(Bug bug) 
	{
		// Lets a newly created bug show the boost effect while a boost is still active.
		bug.ShowSpeedBoostEffect = SpeedBoost > 0;
	}
}
