/*
 * Stands in for a real service in the editor. Every call only logs its arguments, and the fixed
 * values make the game see an online, approved user named Test.
 */
using UnityEngine;

public class TestOSP : OnlineServiceProvider 
{

	public override event UserEventHandler OnUserChanged;

	public override bool IsOnline { get { return true; } }
	/// <summary>
	/// Because both properties report true, PersistenceManager.Start never calls RequestApproval
	/// here but still clears its approval flag.
	/// </summary>
	public override bool IsApproved { get { return true; } }
	public override void RequestApproval() { Debug.Log ("RequestApproval"); }
	public override void Show() { Debug.Log ("Show"); }

	public override string UserName { get { return "Test"; } }
	public override void SwitchUser() { Debug.Log ("SwitchUser"); }

	public override void SubmitHighscore(PersistenceManager.LeaderboardId leaderboard, int score)
	{
		Debug.Log ("SubmitHighscore " + leaderboard.ToString() + " -> " + score);
	}
	
	public override void UnlockAchievement(PersistenceManager.AchievementId achievement)
	{
		Debug.Log ("UnlockAchievement " + achievement.ToString());
	}
	
	public override bool HasAchievement(PersistenceManager.AchievementId achievement) { return false; }

	public override void ShowLeaderboard(PersistenceManager.LeaderboardId leaderboard)
	{
		Debug.Log ("ShowLeaderboard " + leaderboard.ToString());
	}
}
