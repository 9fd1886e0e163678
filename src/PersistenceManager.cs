/*
 * Keeps lifetime play statistics in PlayerPrefs and turns gameplay messages into stat updates,
 * achievement unlocks and leaderboard posts. Awake creates one online service provider under this
 * object, the test one in the editor and the web one elsewhere, and every online call goes through
 * it. Start subscribes to player and game-director messages, builds the per-difficulty lookup and
 * loads every stat. The handlers then change the in-memory stats, which are written back only when
 * the application quits.
 */
using UnityEngine;
using System.Collections.Generic;
using static Game;

public class PersistenceManager : MonoBehaviour 
{
	public enum StatId
	{
		TotalSquishes,
		BestScoreEasy,
		BestScoreNormal,
		BestScoreHard,
		BestSquishStreakEasy,
		BestSquishStreakNormal,
		BestSquishStreakHard,
		RoundsPlayed,
		RoundsWon,
		RoundsLost,
		RoundsWonEasy,
		RoundsWonNormal,
		RoundsWonHard,
		SquishesAtTheLimit,
		/// <summary>
		/// Count sentinel: InitStats loops up to it, so new stats must go above it. Stats are
		/// stored under "Stat." plus the member name, so renaming a member starts that stat again
		/// from 0.
		/// </summary>
		StatsCount
	}

	public enum AchievementId
	{
		None,
		WinEasy,
		WinNormal,
		WinHard,
		StreakEasy,
		StreakNormal,
		StreakHard,
		HumanDDT,
		Exterminator,
		PerfectAccuracy,
		BugLover,
		BonusBugStreak,
		SquishAtTheLimit,
		MultiSquish2,
		MultiSquish3,
		MultiSquish4,
		MultiSquish5,
	}
	
	public enum LeaderboardId
	{
		None,
		ScoreEasy,
		ScoreNormal,
		ScoreHard,
		TotalSquishes,
		SquishStreakEasy,
		SquishStreakNormal,
		SquishStreakHard,
	}

	public OnlineServiceProvider MobileOSP;
	public OnlineServiceProvider WebOSP;
	public OnlineServiceProvider TestOSP;
	/// <summary>
	/// The created provider; every public online call below dereferences it, so those calls rely on
	/// Awake having succeeded.
	/// </summary>
	OnlineServiceProvider osp;
	
	Dictionary<DifficultyMode, DifficultyInfo> difficultyInfo;
	/// <summary>
	/// Bundles the stat, leaderboard and achievement IDs that differ by difficulty, so one handler
	/// can pick the right ones for the current mode.
	/// </summary>
	public class DifficultyInfo
	{
		public StatId BestScoreStat;
		public StatId BestSquishStreakStat;
		public StatId RoundsWonStat;
		public LeaderboardId BestScoreLeaderboard;
		public LeaderboardId SquishStreakLeaderboard;
		public AchievementId WinAchievement;
	}

	Dictionary<StatId, int> stats;
	
	/// <summary>
	/// Saved as 1 or 0 under RequestApproval; the default of 1 means a first launch asks for
	/// approval.
	/// </summary>
	bool shouldRequestApproval = true;

	// achievement thresholds
	public float accuracyAchievementThreshold = 1f;
	public int easySquishStreak = 15;
	public int normalSquishStreak = 30;
	public int hardSquishStreak = 45;
	public int bonusBugStreak = 10;
	public int bugLoverStreak = 20;
	public int squishAtTheLimit = 50;

	/// <summary>
	/// Copies the prefab's name onto the instance so it does not carry Unity's "(Clone)" suffix;
	/// parenting keeps it under this manager.
	/// </summary>
	void CreateOSP(OnlineServiceProvider prefab)
	{
		Debug.Log ("Creating OnlineServerProvider: " + prefab.name);
		osp = Object.Instantiate(prefab) as OnlineServiceProvider;
		osp.transform.parent = transform;
		osp.gameObject.name = prefab.gameObject.name;
	}
	
	void SelectAndInstallOSP()
	{
		OnlineServiceProvider prefab = TestOSP;
		if (Application.isEditor == false)
			prefab = WebOSP;
		if (prefab != null)
			CreateOSP(prefab);
	}
	
	/// <summary>
	/// If no provider exists, the component disables itself before subscribing, and
	/// ShowIconInMainMenu tests enabled first for that case.
	/// </summary>
	void Awake()
	{
		SelectAndInstallOSP();
		if (osp == null)
		{
			Debug.LogError ("No OnlineServiceProvider installed - Disabling");
			enabled = false;
			return;
		}

		osp.OnUserChanged += osp_OnUserChanged;
	}
	
	public bool ShowIconInMainMenu { get { return enabled && osp.showInMainMenu; } }
	
	void Start()
	{
		Game.EventManager.AddListener<Player.StreaksChangedMessage>(OnPlayerStreaksChanged);
		Game.EventManager.AddListener<GameDirector.GameStateChangedMessage>(OnGameStateChanged);
		Game.EventManager.AddListener<Player.SquishMessage>(OnBugSquished);
		Game.EventManager.AddListener<Player.MultiSquishMessage>(OnMultiSquish);
		
		InitDifficultyInfo();
		InitStats();
		
		// The flag clears only when this check runs while online, and it is saved on quit, so
		// later launches skip the request. When offline, the flag stays 1 and the check repeats on
		// the next launch.
		shouldRequestApproval = PlayerPrefs.GetInt("RequestApproval", 1) == 1;
		if (shouldRequestApproval && IsOnline)
		{
			if (IsApproved == false)
				RequestApproval();
			shouldRequestApproval = false;
		}
	}
	
	void osp_OnUserChanged(string userName)
	{
	}
	
	
	
	/// <summary>
	/// Only Easy, Normal and Hard are mapped; any other mode throws KeyNotFoundException.
	/// </summary>
	public DifficultyInfo GetInfo(DifficultyMode mode)
	{
		return difficultyInfo[mode];
	}
	
	void InitDifficultyInfo()
	{
		difficultyInfo = new Dictionary<DifficultyMode, DifficultyInfo>();
		
		DifficultyInfo info = new DifficultyInfo();
		info.BestScoreStat = StatId.BestScoreEasy;
		info.BestSquishStreakStat = StatId.BestSquishStreakEasy;
		info.RoundsWonStat = StatId.RoundsWonEasy;
		info.BestScoreLeaderboard = LeaderboardId.ScoreEasy;
		info.SquishStreakLeaderboard = LeaderboardId.SquishStreakEasy;
		info.WinAchievement = AchievementId.WinEasy;
		difficultyInfo[DifficultyMode.Easy] = info;
		
		info = new DifficultyInfo();
		info.BestScoreStat = StatId.BestScoreNormal;
		info.BestSquishStreakStat = StatId.BestSquishStreakNormal;
		info.RoundsWonStat = StatId.RoundsWonNormal;
		info.BestScoreLeaderboard = LeaderboardId.ScoreNormal;
		info.SquishStreakLeaderboard = LeaderboardId.SquishStreakNormal;
		info.WinAchievement = AchievementId.WinNormal;
		difficultyInfo[DifficultyMode.Normal] = info;
		
		info = new DifficultyInfo();
		info.BestScoreStat = StatId.BestScoreHard;
		info.BestSquishStreakStat = StatId.BestSquishStreakHard;
		info.RoundsWonStat = StatId.RoundsWonHard;
		info.BestScoreLeaderboard = LeaderboardId.ScoreHard;
		info.SquishStreakLeaderboard = LeaderboardId.SquishStreakHard;
		info.WinAchievement = AchievementId.WinHard;
		difficultyInfo[DifficultyMode.Hard] = info;
	}
	
	public Dictionary<StatId, int> Stats { get { return stats; } }

	void InitStats()
	{
		stats = new Dictionary<StatId, int>();
		// Loads each stat by index from 0 to StatsCount-1. A missing key reads as 0, so a fresh
		// install starts every stat at zero.
		for (int i=0; i<(int)StatId.StatsCount; ++i)
		{
			StatId id = (StatId)i;
			stats[id] = PlayerPrefs.GetInt("Stat."+id.ToString(), 0);
		}
	}

	/// <summary>
	/// Writes every stat back under the key InitStats reads; OnApplicationQuit is its only caller.
	/// </summary>
	void SaveStats()
	{
		foreach (var kvp in stats)
		{
			PlayerPrefs.SetInt("Stat."+kvp.Key.ToString(), kvp.Value);
			Debug.Log("Saving Stat: " + kvp.Key.ToString() + " = " + kvp.Value);
		}
	}
	
	public int GetBestScore(DifficultyMode difficulty)
	{
		return Stats[difficultyInfo[difficulty].BestScoreStat];
	}

	public void SubmitHighscore(LeaderboardId leaderboard, int score)
	{
		Debug.Log("Submitting highscore " + score + " to " + leaderboard.ToString() + " leaderboard");
		osp.SubmitHighscore(leaderboard, score);
	}

	public void ShowLeaderboards()
	{
		osp.Show();
	}

	public void ShowLeaderboard(LeaderboardId id)
	{
		osp.ShowLeaderboard(id);
	}

	public void UnlockAchievement(AchievementId achievement)
	{
		Debug.Log("Unlocking achievement: " + achievement.ToString());
		osp.UnlockAchievement(achievement);
	}

	public bool HasAchievement(AchievementId achievement)
	{
		return osp.HasAchievement(achievement);
	}
	
	void OnApplicationQuit()
	{
		PlayerPrefs.SetInt("RequestApproval", shouldRequestApproval ? 1 : 0);
		SaveStats();
	}
	
	public bool IsApproved
	{
		get { return osp.IsApproved;	}
	}

	public bool IsOnline
	{
		get { return osp.IsOnline;	}
	}

	public string UserName
	{
		get { return osp.UserName; }
	}

	public void SwitchUser()
	{
		osp.SwitchUser();
	}
	
	public void RequestApproval()
	{
		osp.RequestApproval();
	}

	// event handlers
	
	void OnGameStateChanged(GameDirector.GameStateChangedMessage msg)
	{
		Debug.Log ("OnGameStateChanged: " + msg.NewValue.ToString());
		// Looked up on every state change, so Game.Difficulty must be a mapped mode even for
		// states that change nothing.
		DifficultyInfo info = difficultyInfo[Game.Difficulty];
		if (msg.NewValue == GameDirector.GameState.Victory)
		{
			// unlock win achievement
			UnlockAchievement(info.WinAchievement);
			// increment rounds won stat
			Stats[StatId.RoundsWon]++;
			Stats[info.RoundsWonStat]++;
			// Perfect accuracy counts only above Easy; with the default threshold of 1, accuracy
			// must reach 1.
			if (Game.Difficulty != Game.DifficultyMode.Easy && Player.Instance.Accuracy >= accuracyAchievementThreshold)
				UnlockAchievement(AchievementId.PerfectAccuracy);
		}
		else if (msg.NewValue == GameDirector.GameState.GameOver)
		{
			Stats[StatId.RoundsLost]++;
		}
		
		if (msg.NewValue == GameDirector.GameState.Victory || msg.NewValue == GameDirector.GameState.GameOver)
		{
			Stats[StatId.RoundsPlayed]++;
			// Posts the round's own score and streak, not the stored bests. Example: with a best
			// of 1200 and a round of 900, the stat stays 1200 but 900 is submitted. TotalSquishes
			// sends the running lifetime count.
			int score = GameDirector.Instance.FinalScore.Total;
			if (score > Stats[info.BestScoreStat])
			{
				Stats[info.BestScoreStat] = score;
			}
			int streak = Player.Instance.BestStreak;
			if (streak > Stats[info.BestSquishStreakStat])
			{
				Stats[info.BestSquishStreakStat] = streak;
			}
			
			// submit highscore(s) to leaderboards
			SubmitHighscore(info.BestScoreLeaderboard, score);
			SubmitHighscore(info.SquishStreakLeaderboard, streak);
			SubmitHighscore(LeaderboardId.TotalSquishes, Stats[StatId.TotalSquishes]);
		}
	}
	
	void OnPlayerStreaksChanged(Player.StreaksChangedMessage msg)
	{
		// Zero is skipped, so streak resets never unlock anything.
		if (msg.NewValue > 0)
		{
			if (msg.StreakType == Player.StreakType.Squish)
			{
				// Uses equality, not >=, so the unlock fires once as the streak reaches the exact
				// threshold. Example on Easy: going from 14 to 15 unlocks StreakEasy, and 16 calls
				// nothing. A streak that jumped past 15 would not unlock it.
				if (Game.Difficulty == Game.DifficultyMode.Easy && msg.NewValue == easySquishStreak)
					UnlockAchievement(AchievementId.StreakEasy);
				else if (Game.Difficulty == Game.DifficultyMode.Normal &&  msg.NewValue == normalSquishStreak)
					UnlockAchievement(AchievementId.StreakNormal);
				else if (Game.Difficulty == Game.DifficultyMode.Hard && msg.NewValue == hardSquishStreak)
					UnlockAchievement(AchievementId.StreakHard);
			}
			else if (msg.StreakType == Player.StreakType.BonusBug)
			{
				if (msg.NewValue == bonusBugStreak)
					UnlockAchievement(AchievementId.BonusBugStreak);
			}
			else if (msg.StreakType == Player.StreakType.BugLover)
			{
				if (msg.NewValue == bugLoverStreak)
					UnlockAchievement(AchievementId.BugLover);
			}
		}
	}
	
	void OnBugSquished(Player.SquishMessage msg)
	{
		// Pre-increment, so the first squish on a fresh install is compared as 1. The 5000 and
		// 20000 milestones fire once, when the lifetime count hits them exactly.
		int totalSquishes = ++Stats[StatId.TotalSquishes];
		if (totalSquishes == 5000)
		{
			UnlockAchievement(AchievementId.HumanDDT);
		}
		else if (totalSquishes == 20000)
		{
			UnlockAchievement(AchievementId.Exterminator);
		}
		// Counts squishes of bugs that have travelled more than three quarters of their path. The
		// counter is lifetime, so the 50 can build up over several sessions.
		if (msg.Bug.TotalPercentTraveled > 0.75f)
		{
			Stats[StatId.SquishesAtTheLimit] ++;
			if (Stats[StatId.SquishesAtTheLimit] == squishAtTheLimit)
				UnlockAchievement(AchievementId.SquishAtTheLimit);
		}
	}
	
	void OnMultiSquish(Player.MultiSquishMessage msg)
	{
		// Counts 2 to 5 map to their achievements; any other count unlocks nothing.
		if (msg.Count == 2)
			UnlockAchievement(AchievementId.MultiSquish2);
		else if (msg.Count == 3)
			UnlockAchievement(AchievementId.MultiSquish3);
		else if (msg.Count == 4)
			UnlockAchievement(AchievementId.MultiSquish4);
		else if (msg.Count == 5)
			UnlockAchievement(AchievementId.MultiSquish5);
	}

}
