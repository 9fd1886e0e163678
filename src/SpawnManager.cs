/*
 * Holds spawn settings that the inspector can edit: normal and bonus spawn areas, the friendly,
 * enemy and bonus bug prefabs, the size of each wave, a speed modifier, and a queue of prefabs
 * each paired with a spawn time.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnManager : MonoBehaviour {

	public SpawnArea[] normalSpawns;
	public SpawnArea[] bonusSpawns;

	public Bug friendlyBug;
	public Bug enemyBug;
	public Bug bonusBug;

	public int enemyCountPerWave = 5;
	public int friendlyCountPerWave = 2;

	public float speedModifier = 1;

	[System.Serializable]
	public class SpawnQueueEntry 
	{
		public Bug prefab;
		public float spawnTime;
		
		public SpawnQueueEntry(Bug prefab, float spawnTime)
		{
			this.prefab = prefab;
			this.spawnTime = spawnTime;
		}
		
		public Bug Prefab {
			get { return prefab; }
		}
		
		public float SpawnTime {
			get { return spawnTime; }
		}
	}
	
	public List<SpawnQueueEntry> spawnQueue;

	// Use this for initialization
	void Start () {
	
	}
}
