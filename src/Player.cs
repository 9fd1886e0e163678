/*
 * Turns Fire1 clicks during play into splash damage at the ground point under the cursor, and
 * turns the kills reported to OnKill into score. Kills are buffered, and a batch is scored once
 * maxMultiKillTime has passed since its first kill, so kills in the same window share a
 * multiplier. Misses and friendly kills cancel that multiplier for the pending batch. The three
 * streak counters broadcast StreaksChangedMessage through Game.EventManager whenever their value
 * changes. The HUD and Faction are taken from the same GameObject in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
	public float splashRadius = 1.0f;
	public float maxMultiKillTime = 0.25f;
	
	public MouseCursor mouseCursor;
	public Collider clickableArea;
	public AudioClip mistakeSound;
	
	public enum StreakType { Squish, BonusBug, BugLover };
	
	/// <summary>
	/// Tells listeners which streak changed, along with its old and new value.
	/// </summary>
	public class StreaksChangedMessage : EventManager.ValueChangedMessage<int>
	{
		private StreakType streakType;
		
		public StreaksChangedMessage(StreakType type, int oldValue, int newValue) : base(oldValue, newValue)
		{
			streakType = type;
		}
		
		public StreakType StreakType
		{
			get { return streakType; }
		}
	}

	public class MultiSquishMessage : EventManager.Message
	{
		private int count;
		
		public MultiSquishMessage(int squishCount)
		{
			count = squishCount;
		}
		
		public int Count
		{
			get { return count; }
		}
	}
	
	public class SquishMessage : EventManager.Message
	{
		private Bug bug;
		
		public SquishMessage(Bug squishedBug)
		{
			bug = squishedBug;
		}
		
		public Bug Bug
		{
			get { return bug; }
		}
	}
	
	public GameObject hitMissFx;
	
	// HUD
	private PlayerHud hud;
	
	// Beliefs
	private Faction faction;
	
	// Singleton happiness
	private static Player s_instance = null;
	/// <summary>
	/// Looks up the Player with FindObjectOfType on first use and caches it. If none is found it
	/// logs an error and returns null, and it searches again on the next access.
	/// </summary>
	public static Player Instance
	{
		get {
			if (!s_instance) {
				s_instance = FindObjectOfType(typeof(Player)) as Player;	
				if (!s_instance)
					Debug.LogError("Could not find Player instance");
			}
			
			return s_instance;
		}
	}
	private void OnApplicationQuit()
	{
		s_instance = null;
	}
	
	// Score
	private int score = 0;
	public int Score
	{
		get { return score; }
		set { score = value; }
	}

	private int squishes = 0;
	public int Squishes 
	{
		get { return squishes; }
		private set { squishes = value; }
	}

	private Vector3 lastHitPos = Vector3.zero;
	
	/// <summary>
	/// shotsHit counts only clicks that damaged something. Clicks outside clickableArea return
	/// before either counter moves.
	/// </summary>
	private int shots = 0;
	private int shotsHit = 0;
	public int ShotsFired
	{
		get { return shots; }
		private set { shots = value; }
	}

	private int streak = 0;
	public int Streak
	{
		get { return streak; }
		private set
		{
			if (streak != value)
			{
				// Broadcasts only on a real change and before storing, so the message carries the
				// previous value. BestStreak follows the highest streak reached.
				Game.EventManager.Broadcast(new StreaksChangedMessage(StreakType.Squish, streak, value));
				streak = value;
				BestStreak = Mathf.Max(BestStreak, streak);
			}
		}
	}

	private int bestStreak = 0;
	public int BestStreak
	{
		get { return bestStreak; }
		private set { bestStreak = value; }
	}
	
	/// <summary>
	/// Set when the first kill of an empty batch is registered. Later kills do not extend it.
	/// </summary>
	private float nextProcessKillsTime = 0.0f;
	/// <summary>
	/// Set by a miss or a friendly kill. It makes the next batch score with a multiplier of 1, and
	/// it is cleared after that batch.
	/// </summary>
	private bool discardMultiSquishOnNextProcess = false; 
	
	public float Accuracy
	{
		get
		{
			// Returns 0 before any shot. For example, 3 hits from 4 shots gives 0.75, which
			// GetAccuracyString turns into 75 with format "0".
			if(ShotsFired < 1) return 0.0f;
			
			return (float)shotsHit/ShotsFired;
		}
	}
	
	public string GetAccuracyString(string format)
	{
		return (100.0f*Accuracy).ToString(format);
	}
	
	private int bugLoverStreak = 0;
	public int BugLoverStreak
	{
		get { return bugLoverStreak; }
		private set
		{
			if (bugLoverStreak != value)
			{
				Game.EventManager.Broadcast(new StreaksChangedMessage(StreakType.BugLover, bugLoverStreak, value));
				bugLoverStreak = value;
			}
		}
	}
	
	
	private int bonusBugStreak = 0;
	public int BonusBugStreak
	{
		get { return bonusBugStreak; }
		private set
		{
			if (bonusBugStreak != value)
			{
				Game.EventManager.Broadcast(new StreaksChangedMessage(StreakType.BonusBug, bonusBugStreak, value));
				bonusBugStreak = value;
			}
		}
	}
	
	private class KillRecord
	{
		public float Timestamp;
		public int Score;
		public Vector3 Position;
	}
	
	private List<KillRecord> killRecords;
	
	void Awake()
	{
		killRecords = new List<KillRecord>();
	}

	void Start()
	{
		hud = GetComponent(typeof(PlayerHud)) as PlayerHud;
		faction = GetComponent(typeof(Faction)) as Faction;
	}
	
	void OnEnable()
	{
		Game.EventManager.AddListener<GoalTrigger.ObjectReachedGoalMessage>(OnObjectReachedGoal);
	}
	
	void OnDisable()
	{
		Game.EventManager.RemoveListener<GoalTrigger.ObjectReachedGoalMessage>(OnObjectReachedGoal);

	}
	
	/// <summary>
	/// A bonus bug that reaches a goal breaks the bonus bug streak.
	/// </summary>
	void OnObjectReachedGoal(GoalTrigger.ObjectReachedGoalMessage msg)
	{
        Bug bug = msg.Object.GetComponent<Bug>();
        if( bug && bug.isBonus )
        {
            BonusBugStreak = 0;
        }
    }

	bool CanFire()
	{
		if (GameDirector.Instance.State != GameDirector.GameState.Playing)
			return false;
		
		// A non-zero hotControl means an IMGUI control holds the mouse, so the click belongs to
		// the UI.
		if (GUIUtility.hotControl != 0)
			return false;
		
		return true;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (CanFire() && Input.GetButtonDown("Fire1"))
			Squish(Input.mousePosition);
		
		// Scores the pending batch once its window has elapsed.
		if (killRecords.Count > 0 && nextProcessKillsTime <= Time.time)
			ProcessKills();
	}
	
	Vector3 Screen2GroundPos(Vector3 screenPos)
	{
		// Perform raycast of camera 
		Ray ray = Camera.main.ScreenPointToRay(screenPos);
		// Intersects the camera ray with the plane y = 0. For example, an origin at y 10 and a
		// direction with y -0.5 give t = 20.
		float t = -ray.origin.y / ray.direction.y;
		
		return ray.GetPoint(t);
	}
	
	void Squish(Vector3 screenPos)
	{
		// Perform raycast on mouse click position to find target object(s)
		Vector3 pos = Screen2GroundPos(screenPos);
		// Clicks outside the bounds are dropped completely: no animation, no streak change and no
		// shot counted.
		if (clickableArea)
		{
			if (!clickableArea.bounds.Contains(pos))
				return;
		}
		
		if (mouseCursor && mouseCursor.enabled)
			mouseCursor.PlayPressAnimation();
		
		lastHitPos = pos;
	
		// One damage point with no knockback. The return value of Apply serves as the hit flag.
		bool hit = DealSplashDamage(1, splashRadius, pos, 0, 0);
		if (!hit)
		{
			// A miss breaks the squish streak, extends the bug lover streak and cancels the
			// multiplier for the pending batch.
			ResetStreak();
			discardMultiSquishOnNextProcess = true;
			++BugLoverStreak;
			
			if (hitMissFx)
				Instantiate(hitMissFx, pos + 0.5f * Vector3.up, Quaternion.identity);
		}
		else
			++shotsHit;
		
		++ShotsFired;
	}
	
	bool DealSplashDamage(int damage, float radius, Vector3 pos, float knockback, float knockbackDuration)
	{
		SplashDamage splashDamage = new SplashDamage();
		splashDamage.origin = pos;
		splashDamage.damage = damage;
		splashDamage.radius = radius;
		splashDamage.knockback = knockback;
		splashDamage.knockbackDuration = knockbackDuration;
		splashDamage.inflictor = this.gameObject;
		splashDamage.attacker = this.gameObject;
		splashDamage.attenuate = false;
		
		return splashDamage.Apply();
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(lastHitPos, splashRadius);
	}
	
	public void NotifyMistake()
	{
		Game.SoundManager.Play(mistakeSound);
	}
	
	public void ResetStreak()
	{
		Streak = 0;
	}
	
	private void RegisterKill(Vector3 pos, int score)
	{
		KillRecord killRecord = new KillRecord();
		killRecord.Score = score;
		killRecord.Timestamp = Time.time;
		killRecord.Position = pos;
		
		// Only the first kill of a batch opens the timing window.
		if (killRecords.Count == 0)
			nextProcessKillsTime = Time.time + maxMultiKillTime;
		
		killRecords.Add(killRecord);
	}
	
	private void ProcessKills()
	{
		// With three kills worth 10, 20 and 30 and no discard, each is multiplied by 3, adding 180
		// in total and showing "3X HIT!" at their average position.
		int combo = discardMultiSquishOnNextProcess ? 1 : killRecords.Count;
		Vector3 avgPos = Vector3.zero;
		
		foreach (KillRecord killRecord in killRecords)
		{
			int finalScore = combo * killRecord.Score;
			this.Score += finalScore;
			hud.WriteScore(killRecord.Position, finalScore);
			avgPos += killRecord.Position;
		}
		// The count is non-zero here because Update calls this only when records exist.
		avgPos /= killRecords.Count;
		
		if(combo > 1)
		{
			hud.WriteMultiplier(avgPos, combo.ToString() + "X HIT!");
			Game.EventManager.Broadcast(new MultiSquishMessage(combo));
		}

		killRecords.Clear();
		discardMultiSquishOnNextProcess = false;
	}
	
	private float GetStreakBonusFactor(int streakValue)
	{
		// Grows as e raised to streak/45. A streak of 10 gives about 1.249, and a streak of 45
		// gives about 2.718.
		return Mathf.Exp(streakValue / 45.0f);
	}
	
	private int ApplyStreakBonus(int score)
	{
		// Apply streak bonus exponentially
		if (Streak <= 1)
			return score;
		
		return (int)(score * GetStreakBonusFactor(Streak));
	}
	
	private int ApplyDistanceBonus(int score, float /*in [0, 1]*/ percentTraveled)
	{
		// Score 100 at 0.5 traveled gives 150, and a full trip doubles the score.
		return (int)((1.0f + percentTraveled) * score);
	}

	/// <summary>
	/// Handles a killed object and ignores anything without a Bug component. Any bug kill breaks
	/// the bug lover streak and is broadcast as a SquishMessage.
	/// </summary>
	void OnKill(GameObject go)
	{
		Bug bug = go.GetComponent(typeof(Bug)) as Bug;
		if (bug)
		{
			++Squishes;
			
			if( bug.isBonus )
			{
				++BonusBugStreak;
			}
			
			BugLoverStreak = 0;
			
			Game.EventManager.Broadcast(new SquishMessage(bug));
			
			// A friendly kill resets the streak before scoring, so its score gets no streak bonus
			// and it does not extend the streak.
			if(faction.IsFriendly(go))
			{
				discardMultiSquishOnNextProcess = true;
				NotifyMistake();
				ResetStreak();
			}
			
			if(bug.score != 0)
			{
				// Applies the distance bonus, then the streak bonus, using the streak from before
				// this kill. For example, 100 at 0.5 traveled gives 150, and with streak 10 that
				// becomes (int)(150 × 1.249) = 187.
				int finalScore = ApplyStreakBonus(ApplyDistanceBonus(bug.score, bug.TotalPercentTraveled));
				RegisterKill(bug.transform.position, finalScore);
				if (!faction.IsFriendly(go))
					++Streak;
				
				// Shows the streak label slightly toward -z of the bug.
				if (Streak > 1)
					hud.WriteStreak(bug.transform.position - 0.5f * Vector3.forward, Streak);
			}
		}
	}
}
