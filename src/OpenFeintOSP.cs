/*
 * Adapts the OpenFeint social service to the OnlineServiceProvider contract by translating the
 * game's leaderboard and achievement enums into the service's numeric board and achievement IDs.
 * Awake fills three lookup maps, Start configures the dashboard, OnEnable attaches the callbacks,
 * and OnDisable detaches them. Every submit, unlock and show call first looks up its enum. A
 * result of 0 means there is no mapping, so the call logs a warning and skips the service. A score
 * can be posted twice: once to the visible board and once to a paired replica board.
 */
using UnityEngine;
using System.Collections.Generic;

public class OpenFeintOSP : OnlineServiceProvider
{
	/// <summary>
	/// Maps each enum to the ID of the board that players see; ShowLeaderboard reads only this map.
	/// </summary>
	Dictionary<PersistenceManager.LeaderboardId, long> leaderboardIdMap;
	/// <summary>
	/// Holds a second board ID per enum; SubmitHighscore also posts every score here while
	/// replicateLeaderboardsToGameCenter is set.
	/// </summary>
	Dictionary<PersistenceManager.LeaderboardId, long> invisibleLeaderboardIdMap;

	Dictionary<PersistenceManager.AchievementId, long> achievementIdMap;

	public override event OnlineServiceProvider.UserEventHandler OnUserChanged;
	
	/// <summary>
	/// Passed to SetDashboardOrientation once, in Start, so later changes to this field are not
	/// applied.
	/// </summary>
	public DeviceOrientation orientation = DeviceOrientation.Portrait;
	
	/// <summary>
	/// Forwarded on each unlock as UpdateAchievement's show-notification flag; Start enables
	/// service notifications whatever this is set to.
	/// </summary>
	public bool showNotifications = true;
	
	public bool replicateLeaderboardsToGameCenter = true;

	/// <summary>
	/// Builds the maps in Awake so they are ready before any call arrives. Each enum may appear
	/// only once, because Dictionary.Add throws on a repeated key.
	/// </summary>
	private void Awake()
	{
		leaderboardIdMap = new Dictionary<PersistenceManager.LeaderboardId, long>();
		invisibleLeaderboardIdMap = new Dictionary<PersistenceManager.LeaderboardId, long>();
		AddLeaderboard(PersistenceManager.LeaderboardId.TotalSquishes, 462454, 577414);
		AddLeaderboard(PersistenceManager.LeaderboardId.ScoreEasy, 449744, 577344);
		AddLeaderboard(PersistenceManager.LeaderboardId.ScoreNormal, 449754, 577354);
		AddLeaderboard(PersistenceManager.LeaderboardId.ScoreHard, 449764, 577374);
		AddLeaderboard(PersistenceManager.LeaderboardId.SquishStreakEasy, 462474, 577384);
		AddLeaderboard(PersistenceManager.LeaderboardId.SquishStreakNormal, 462494, 577394);
		AddLeaderboard(PersistenceManager.LeaderboardId.SquishStreakHard, 462484, 577404);
		achievementIdMap = new Dictionary<PersistenceManager.AchievementId, long>();
		achievementIdMap.Add(PersistenceManager.AchievementId.WinEasy, 546694);
		achievementIdMap.Add(PersistenceManager.AchievementId.WinNormal, 546714);
		achievementIdMap.Add(PersistenceManager.AchievementId.WinHard, 546724);
		achievementIdMap.Add(PersistenceManager.AchievementId.Exterminator, 546754);
		achievementIdMap.Add(PersistenceManager.AchievementId.HumanDDT, 546774);
		achievementIdMap.Add(PersistenceManager.AchievementId.PerfectAccuracy, 545292);
		achievementIdMap.Add(PersistenceManager.AchievementId.StreakEasy, 528824);
		achievementIdMap.Add(PersistenceManager.AchievementId.StreakNormal, 721272);
		achievementIdMap.Add(PersistenceManager.AchievementId.StreakHard, 721282);
		achievementIdMap.Add(PersistenceManager.AchievementId.MultiSquish2, 721312);
		achievementIdMap.Add(PersistenceManager.AchievementId.MultiSquish3, 721332);
		achievementIdMap.Add(PersistenceManager.AchievementId.MultiSquish4, 721342);
		achievementIdMap.Add(PersistenceManager.AchievementId.MultiSquish5, 721362);
		achievementIdMap.Add(PersistenceManager.AchievementId.BugLover, 721382);
		achievementIdMap.Add(PersistenceManager.AchievementId.BonusBugStreak, 721422);
		achievementIdMap.Add(PersistenceManager.AchievementId.SquishAtTheLimit, 721402);
	}
	
	/// <summary>
	/// Keeps both maps on the same keys, so a leaderboard registered here always has a replica ID
	/// as well.
	/// </summary>
	void AddLeaderboard(PersistenceManager.LeaderboardId id, long visibleBoardId, long invisibleBoardId)
	{
		leaderboardIdMap.Add(id, visibleBoardId);
		invisibleLeaderboardIdMap.Add(id, invisibleBoardId);
	}
	
	/// <summary>
	/// Returns 0 for enums with no entry, such as AchievementId.None, and callers treat 0 as
	/// unsupported.
	/// </summary>
	long GetAchivementId(PersistenceManager.AchievementId achievement)
	{
		if (achievementIdMap.ContainsKey(achievement))
			return achievementIdMap[achievement];
		
		return 0;
	}
	
	long GetLeaderboardId(PersistenceManager.LeaderboardId leaderboard)
	{
		if (leaderboardIdMap.ContainsKey(leaderboard))
			return leaderboardIdMap[leaderboard];
		
		return 0;
	}
	
	long GetInvisibleLeaderboardId(PersistenceManager.LeaderboardId leaderboard)
	{
		if (invisibleLeaderboardIdMap.ContainsKey(leaderboard))
			return invisibleLeaderboardIdMap[leaderboard];
		
		return 0;
	}

    void Start()
    {
		OpenFeint.SetDashboardOrientation(orientation);
		OpenFeint.allowNotifications = true;
    }
	
	void OnEnable()
	{
		OpenFeint.OnUserLoggedIn += OpenFeint_OnUserLoggedIn;
		OpenFeint.OnAchievementUnlocked += OpenFeint_OnAchievementUnlocked;
        OpenFeint.OnHighScoreSubmitted += OpenFeint_OnHighScoreSubmitted;
    }
	
	/// <summary>
	/// Detaches the handlers that OnEnable attached, so the service stops calling into a disabled
	/// object.
	/// </summary>
	void OnDisable()
	{
        OpenFeint.OnUserLoggedIn -= OpenFeint_OnUserLoggedIn;
        OpenFeint.OnAchievementUnlocked -= OpenFeint_OnAchievementUnlocked;
        OpenFeint.OnHighScoreSubmitted -= OpenFeint_OnHighScoreSubmitted;
	}
	
    /// <summary>
    /// Ignores the service's user ID and forwards the local user name instead; the null check
    /// covers the case where nothing is subscribed.
    /// </summary>
    private void OpenFeint_OnUserLoggedIn(string userId)
    {
		if (OnUserChanged != null)
			OnUserChanged(UserName);
    }

    private void OpenFeint_OnHighScoreSubmitted(bool result)
    {
        Debug.Log("Highscore submitted: " + result);
    }

    private void OpenFeint_OnAchievementUnlocked(bool result)
    {
        Debug.Log("Achievement unlocked: " + result);
    }

	public override bool IsOnline
	{
		get { return OpenFeint.isOnline; }
	}
	
	public override bool IsApproved
	{
		get	{ return OpenFeint.hasUserApprovedFeint; }
	}
	
	public override string UserName
	{
		get { return OpenFeint.localUserName; }
	}

	/// <summary>
	/// Posts to the visible board first. Example: ScoreEasy with replication on makes two
	/// SubmitHighScore calls with the same score, one per board. If the replica ID were missing,
	/// the visible post would already have gone out before the warning.
	/// </summary>
	public override void SubmitHighscore(PersistenceManager.LeaderboardId leaderboard, int score)
	{
		long leaderboardId = GetLeaderboardId(leaderboard);
		if (leaderboardId == 0)
		{
			Debug.LogWarning ("Unsupported leaderboard: " + leaderboard.ToString());
			return;
		}
		
		OpenFeint.SubmitHighScore(score, leaderboardId);
		
		if (replicateLeaderboardsToGameCenter)
		{
			leaderboardId = GetInvisibleLeaderboardId(leaderboard);
			if (leaderboardId == 0)
			{
				Debug.LogWarning ("Unsupported GameCenter leaderboard: " + leaderboard.ToString());
				return;
			}
			
			OpenFeint.SubmitHighScore(score, leaderboardId);
		}
	}
	
	public override void UnlockAchievement(PersistenceManager.AchievementId achievement)
	{
		long achievementId = GetAchivementId(achievement);
		if (achievementId == 0)
		{
			Debug.LogWarning ("Unsupported achievement: " + achievement.ToString());
			return;
		}
		
		// Reports the achievement at 100, meaning fully complete, in a single call; no partial
		// progress is ever sent.
		OpenFeint.UpdateAchievement(achievementId, 100, showNotifications);
	}
	
	public override bool HasAchievement(PersistenceManager.AchievementId achievement)
	{
		return false;
	}

	public override void SwitchUser()
	{
		OpenFeint.LaunchDashboard(OpenFeint.eDashboardPage.Default);
	}

	/// <summary>
	/// Opens the dashboard on the visible board only; the replica IDs are never shown here.
	/// </summary>
	public override void ShowLeaderboard(PersistenceManager.LeaderboardId leaderboard)
	{
		long leaderboardId = GetLeaderboardId(leaderboard);
		if (leaderboardId == 0)
		{
			Debug.LogWarning ("Unsupported leaderboard: " + leaderboard.ToString());
			return;
		}
		
		OpenFeint.LaunchDashboardWithLeaderboardID(leaderboardId);
	}

	public override void RequestApproval ()
	{
		OpenFeint.PresentUserFeintApprovalModal();
	}
	
	public override void Show ()
	{
		OpenFeint.LaunchDashboard();
	}
}
