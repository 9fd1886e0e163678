/*
 * Connects the online service interface to the Kongregate API. Online status, user name and
 * sign-in come from it, highscores go out as stats named after the leaderboard, and achievements
 * as "Achievement.<name>" with value 1. Approval is always granted, HasAchievement always returns
 * false, and the show methods do nothing.
 */
using UnityEngine;

public class KongregateOSP : OnlineServiceProvider {

	public override event UserEventHandler OnUserChanged;

	// Use this for initialization
	void Start () {
	
	}
	
	public override bool IsOnline 
	{
		get { return Kongregate.isConnected; }
	}

	public override bool IsApproved 
	{
		get { return true; }
	}

	public override void RequestApproval()
	{}

	public override void Show()
	{}

	public override string UserName 
	{
		get { return Kongregate.username; }
	}
	
	public override void SwitchUser() 
	{
		Kongregate.ShowSignIn();
	}

	public override void SubmitHighscore(PersistenceManager.LeaderboardId leaderboard, int score) {
		Kongregate.SubmitStat(leaderboard.ToString(), score);
	}

	public override void UnlockAchievement(PersistenceManager.AchievementId achievement)
	{
		Kongregate.SubmitStat("Achievement." + achievement.ToString(), 1);
	}

	public override bool HasAchievement(PersistenceManager.AchievementId achievement) 
	{
		return false;
	}

	public override void ShowLeaderboard(PersistenceManager.LeaderboardId leaderboard) {
	}
}
