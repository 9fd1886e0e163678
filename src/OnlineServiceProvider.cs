/*
 * Defines the abstract contract that every online service provider implements; PersistenceManager
 * holds one instance and routes all login, approval, leaderboard and achievement calls through it.
 */
using UnityEngine;

public abstract class OnlineServiceProvider : MonoBehaviour 
{
	/// <summary>
	/// Read by PersistenceManager.ShowIconInMainMenu together with that manager's enabled state.
	/// </summary>
	public bool showInMainMenu = true;
	
	public abstract event UserEventHandler OnUserChanged;
	public delegate void UserEventHandler(string userName);
	
	public abstract bool IsOnline { get; }
	public abstract bool IsApproved { get; }
	public abstract void RequestApproval();
	public abstract void Show();
	
	public abstract string UserName { get; }
	public abstract void SwitchUser();

	public abstract void SubmitHighscore(PersistenceManager.LeaderboardId leaderboard, int score);
	public abstract void UnlockAchievement(PersistenceManager.AchievementId achievement);
	public abstract bool HasAchievement(PersistenceManager.AchievementId achievement);
	public abstract void ShowLeaderboard(PersistenceManager.LeaderboardId leaderboard);
}
