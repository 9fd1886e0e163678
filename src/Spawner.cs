using UnityEngine;

public abstract class Spawner : MonoBehaviour {

	/// <summary>
	/// Spawn this instance. Called by the SpawnScheduler.
	/// </summary>
	public abstract void Spawn();
}
