using UnityEngine;

public abstract class BugSpawner : Spawner {
	/** Optional: where bugs should be spawned */
	public SpawnArea spawnArea;
	
	/** Optional: a collider that spawned bugs try to touch */
	public Collider goal;

	/** Speed will be multiplied by this to compute effective bug speed at game start */
	public float startSpeedModifier = 1f;
	
	/** Speed will be multiplied by this to compute effective bug speed at game end */
	public float endSpeedModifier = 1.15f;
	
	public float SampleSpeedModifier(float t) {
		return Mathf.Lerp(startSpeedModifier, endSpeedModifier, t);
	}
	
	protected virtual void Awake() {
	}
	
	protected virtual void Start() {
	}
	
	/** Spawns a bug from the given prefab, according to its settings */
	public Bug Spawn(Bug prefab) {
		if (!spawnArea) {
			Debug.LogError("Invalid SpawnArea oject on " + gameObject.name + " when spawning " + prefab.name);
			return null;
		}
		return Spawn(prefab, spawnArea.FindRandomSpawnPoint(0.5f), goal);
	}
	
	/** Spawns a bug from the given prefab, with given position and goal */
	public Bug Spawn(Bug prefab, Vector3 pos, Collider goal) {
		GameObject bugObj = ObjectPoolManager.CreatePooled(prefab.gameObject, pos, transform.rotation);
		Bug bug = bugObj.GetComponent(typeof(Bug)) as Bug;
		Initialize(bug);
		bug.Goal = goal;
		bug.Spawn();
		return bug;
	}
	
	protected virtual void Initialize(Bug bug) {
		bug.Goal = goal;
		bug.Speed *= GameDirector.Instance.SpeedBoost + SampleSpeedModifier(GameDirector.Instance.GameProgress);
		bug.ShowSpeedBoostEffect = (GameDirector.Instance.SpeedBoost > 0f);
	}
}
