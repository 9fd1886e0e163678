using UnityEngine;

public class SpawnScheduler : MonoBehaviour {
	
	public float startInterval = 3.0f;   // The number of seconds between spawning at the start of the game.
	public float endInterval = 6.0f;   // The number of seconds between spawning at the end of the game.
	public Spawner spawner;
	public float initialDelay = 0;
	
	float nextTime;
		
	public float SampleInterval(float t) {
		return Mathf.Lerp(startInterval, endInterval, t);	
	}

	void Start () {
		nextTime = initialDelay;
		
		if (!spawner) {
			spawner = GetComponent(typeof(Spawner)) as Spawner;
			if (!spawner) {
				Debug.LogError("SpawnSechduler without Spawner. Disabling");
				this.enabled = false;		
			}
		}
	}
	
	void Update() {
		if (nextTime<=Time.time) {
			spawner.Spawn();
			nextTime = Time.time + SampleInterval(GameDirector.Instance.GameProgress);
		}
	}
}
