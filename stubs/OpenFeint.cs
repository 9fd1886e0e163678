// Stand-in for the OpenFeint social service (not rebuilt): each call is printed, scores and
// achievements are kept, the matching result event is raised after a submit or an update, and the
// approval modal gives approval and logs the local user in.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class OpenFeint
{
	public enum eDashboardPage { Default }

	public static event Action<string> OnUserLoggedIn;
	public static event Action<bool> OnAchievementUnlocked;
	public static event Action<bool> OnHighScoreSubmitted;

	public static bool allowNotifications;
	public static readonly List<KeyValuePair<long, long>> SubmittedScores = new List<KeyValuePair<long, long>>();
	public static readonly Dictionary<long, float> Achievements = new Dictionary<long, float>();
	static bool approved;

	public static bool isOnline { get { return true; } }

	public static bool hasUserApprovedFeint { get { return approved; } }

	public static string localUserName { get { return Environment.UserName; } }

	public static void SetDashboardOrientation(DeviceOrientation orientation)
	{
		Debug.Log("[OpenFeint] SetDashboardOrientation " + orientation);
	}

	public static void SubmitHighScore(long score, long leaderboardId)
	{
		Debug.Log("[OpenFeint] SubmitHighScore " + score + " to " + leaderboardId);
		SubmittedScores.Add(new KeyValuePair<long, long>(leaderboardId, score));
		if (OnHighScoreSubmitted != null) OnHighScoreSubmitted(true);
	}

	public static void UpdateAchievement(long achievementId, float percentComplete, bool showNotification)
	{
		Debug.Log("[OpenFeint] UpdateAchievement " + achievementId + " " + percentComplete + "%");
		Achievements[achievementId] = percentComplete;
		if (OnAchievementUnlocked != null) OnAchievementUnlocked(true);
	}

	public static void LaunchDashboard() { LaunchDashboard(eDashboardPage.Default); }

	public static void LaunchDashboard(eDashboardPage page)
	{
		Debug.Log("[OpenFeint] LaunchDashboard " + page);
	}

	public static void LaunchDashboardWithLeaderboardID(long leaderboardId)
	{
		Debug.Log("[OpenFeint] LaunchDashboardWithLeaderboardID " + leaderboardId);
	}

	public static void PresentUserFeintApprovalModal()
	{
		Debug.Log("[OpenFeint] PresentUserFeintApprovalModal: approved");
		approved = true;
		if (OnUserLoggedIn != null) OnUserLoggedIn(localUserName);
	}

	/// <summary>Forgets approval, listeners, scores and achievements, as a new install would.</summary>
	public static void Reset()
	{
		approved = false;
		OnUserLoggedIn = null;
		OnAchievementUnlocked = null;
		OnHighScoreSubmitted = null;
		SubmittedScores.Clear();
		Achievements.Clear();
	}
}
