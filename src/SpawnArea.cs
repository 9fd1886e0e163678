/*
 * Base for components that return a spawn position, given the radius of the object to be placed.
 */
using UnityEngine;

public abstract class SpawnArea : MonoBehaviour {

	public abstract Vector3 FindRandomSpawnPoint(float objectRadius);
}
