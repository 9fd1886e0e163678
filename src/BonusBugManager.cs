/*
 * Fills a point pool on a timer and from rising squish streaks, and each time the pool reaches
 * poolMax it wraps and may queue a bonus bug. Update hands queued bugs one at a time to the
 * BugSpawner on this object, spaced by a random delay. Start must run first, since it creates the
 * queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class BonusBugManager : MonoBehaviour {
	public Bug scoreBug;
	public Bug lifeBug;
	
	public int poolMax = 100;
	public int poolRegenPerTick = 3;
	public float poolRegenInterval = 1f;
	
	public int poolStreakFactor = 1;
	
	public float minSpawnInterval = 1f;

	public int scoreBonusModulo = 10;
	public int lifeBonusModulo = 20;

	private int pool;
	private int fillCount;
	private float nextPoolRegenTime;
	
	private BugSpawner bugSpawner;
	
	private List<Bug> spawnQueue;
	private float nextSpawnTime;

	private void Start() {
		spawnQueue = new List<Bug>();
		
		Game.EventManager.AddListener<Player.StreaksChangedMessage>(OnPlayerStreaksChanged);
		
		bugSpawner = GetComponent(typeof(BugSpawner)) as BugSpawner;
		if (!bugSpawner) {
			Debug.LogError("No BugSpawner found on " + name);
		}
		
		pool = 0;
		fillCount = 0;
		nextPoolRegenTime = Time.time + poolRegenInterval;
	}
	
	private void OnDisable() {
		Game.EventManager.RemoveListener<Player.StreaksChangedMessage>(OnPlayerStreaksChanged);
	}
	
	private void Update() {
		if (nextPoolRegenTime <= Time.time) {
			Pool += poolRegenPerTick;
			nextPoolRegenTime = Time.time + poolRegenInterval;
		}
		
		if (nextSpawnTime <= Time.time && spawnQueue.Count > 0) {
			bugSpawner.Spawn(spawnQueue[0]);
			spawnQueue.RemoveAt(0);
			nextSpawnTime = Time.time + Random.Range(minSpawnInterval, 1.5f * minSpawnInterval);
		}
	}

	public int Pool {
		get { return pool; }
		set {
			pool = value;
			// The loop covers one large addition that passes poolMax several times: with poolMax
			// 100, setting 250 fills twice and leaves 50.
			while (pool >= poolMax) {
				pool -= poolMax;
				OnPoolFilled();
			}
		}
	}
	
	private void OnPoolFilled() {
		fillCount++;
		// A life bug is queued only while lives are below startLives; otherwise the same fill can
		// still yield a score bug, so with moduli 10 and 20, fill 20 at full lives queues a score
		// bug.
		if (fillCount % lifeBonusModulo == 0 && 
			GameDirector.Instance.Lives < GameDirector.Instance.startLives) {
			spawnQueue.Add(lifeBug);
		} else if (fillCount % scoreBonusModulo == 0) {
			spawnQueue.Add(scoreBug);
		}
	}
	
	private void OnPlayerStreaksChanged(Player.StreaksChangedMessage msg) {
		if (msg.StreakType == Player.StreakType.Squish) {
			// Only growth of the Squish streak adds points, scaled by the new value; drops and
			// resets add nothing.
			if (msg.NewValue > 0 && msg.NewValue > msg.OldValue) {
				Pool += poolStreakFactor * msg.NewValue;
			}
		}
	}
}
