/*
 * Each OnGUI pass draws the top bar, score, life icons and remaining time. On the Player's request
 * it also spawns pooled 3D text at world positions for scores, streaks and multiplier
 * announcements. The Player it reads the score from comes from the same GameObject in Start.
 */
using UnityEngine;

public class PlayerHud : BaseGUI
{
	public Texture topBarTexture;
	public Rect topBarRect;
	
	private Player player;
	
	public Texture2D lifeIcon;
	public UIManager.TextSize textSize = UIManager.TextSize.Huge;
	public Rect livesRect = new Rect(5f, 5f, 50f, 50f);
	public float livesIconSpacing = 15f;
	public Rect scoreRect = new Rect(5f, 5f, 300f, 50f);
	
	//Text3d prefabs
	public Text3D scoreTextPrefab;
	public Text3D streakTextPrefab;
	public Text3D announcementTextPrefab;

	//time left
	public Texture2D timeLeftIcon;
	public Rect timeLeftIconRect = new Rect(5f, 50f, 100f, 50f);
	public Rect timeLeftRect = new Rect(5f, 50f, 100f, 50f);
	public int timeAlertStart = 10; // when to start alerting that we're almost out of time
	public Color timeAlertColor = Color.red;

	// Use this for initialization
	void Awake()
	{
		// Turns off Unity's layout pass for this script, so only fixed-rect GUI calls are usable.
		useGUILayout = false;
	}
	
	void Start()
	{
		player = GetComponent(typeof(Player)) as Player;
	}

	protected override void OnGUI()
	{
		base.OnGUI();
		
		//stats bar
		GUI.DrawTexture(topBarRect, topBarTexture);
		
		DrawScore();
		DrawLives();
		DrawTimeLeft();
	}
	
	void DrawLives()
	{
		Rect r = livesRect;
		// Draws one icon per remaining life, each shifted right by livesIconSpacing. Zero lives
		// draws nothing.
		for (int i = 0; i < GameDirector.Instance.Lives; ++i)
		{
			GUI.DrawTexture(r, lifeIcon, ScaleMode.ScaleToFit);
			r.x += livesIconSpacing;
		}
	}
	
	void DrawScore ()
	{
		// The skin alignment is shared by all labels, so it is restored after drawing the score.
		TextAnchor anchor = GUI.skin.label.alignment;
		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		Game.UI.Label(scoreRect, Utils.FormatScore(player.Score), textSize, Color.white);
		GUI.skin.label.alignment = anchor;
	}
	
	private string FormatSeconds(int seconds)
	{
		// Pads to two digits, so 7 becomes "07".
		if (seconds < 10)
			return "0" + seconds.ToString();
		
		return seconds.ToString();
	}
	
	void DrawTimeLeft()
	{
		// Truncated to whole seconds. The alert colour is chosen from total seconds before
		// splitting, so 65.9 shows "1:05" in white with the default threshold of 10.
		int timeLeftSec = (int)GameDirector.Instance.TimeLeftToVictory;
		
		Color textColor = (timeLeftSec <= timeAlertStart ? timeAlertColor : Color.white);
		
		int timeLeftMin = timeLeftSec / 60;
		timeLeftSec -= (timeLeftMin * 60);
		string timeLeftStr = string.Format("{0}:{1}", timeLeftMin, FormatSeconds(timeLeftSec));
		
		GUI.DrawTexture(timeLeftIconRect, timeLeftIcon, ScaleMode.ScaleToFit);
		Game.UI.Label(timeLeftRect, timeLeftStr, textSize, textColor);
	}

	public void WriteScore (Vector3 pos, int score)
	{
		// Positive scores get a leading plus; zero and negative scores print as they are.
		string text = (score > 0 ? "+" + score : score.ToString());
		WriteText(scoreTextPrefab, pos, text);
	}

	public void WriteStreak (Vector3 pos, int streak)
	{
		WriteText(streakTextPrefab, pos, streak.ToString());
	}
	
	public void WriteMultiplier (Vector3 pos, string text)
	{
		WriteText(announcementTextPrefab, pos, text);
	}
	
	private void WriteText(Text3D textPrefab, Vector3 pos, string text)
	{
		// Pooled objects can be reused, and Unity runs Start only once per object. Start is
		// therefore sent again after the new text is set.
		GameObject go = ObjectPoolManager.CreatePooled(textPrefab.gameObject, pos, Quaternion.identity, false);
		Text3D t = go.GetComponent(typeof(Text3D)) as Text3D;
		t.text = text;
		t.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
	}
}
