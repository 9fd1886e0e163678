/*
 * Picks spawn positions inside this object's BoxCollider. It samples up to ten random points and
 * keeps the first one where a sphere of the given radius touches no collider.
 */
using UnityEngine;

public class BoxSpawnArea : SpawnArea {

	void Start () {
		if (!collider) {
			Debug.LogError ("SpawnArea has no collider");
			enabled = false;
			return;
		}
		
		// The check is for this exact type, so a collider of any other type disables the
		// component.
		if (collider.GetType() != typeof(BoxCollider)) {
			Debug.LogError ("SpawnArea collider must be of type BoxCollider");
			enabled = false;
			return;
		}
	}
	
	/// <summary>
	/// This samples the world-space axis-aligned bounds, so on a rotated box a point can lie inside
	/// the bounds but outside the box itself.
	/// </summary>
	Vector3 GetRandomPointInCollider(Collider c) {
		return new Vector3(Random.Range(c.bounds.min.x, c.bounds.max.x),
			Random.Range(c.bounds.min.y, c.bounds.max.y),
			Random.Range(c.bounds.min.z, c.bounds.max.z));
	}
	
	public override Vector3 FindRandomSpawnPoint (float radius)
	{
		Vector3 pos = this.transform.position;
		
		const int MAX_TIMES = 10;
		for (int i=0; i<MAX_TIMES; i++) {
			pos = GetRandomPointInCollider(this.collider);
			
			// If we've found a free space, stop looking		
			if (!Physics.CheckSphere(pos, radius))
				break;
				
		}
		// If all ten tries overlap something, the last sampled point is returned anyway.
		return pos;
	}
}
