/*
 * Picks spawn positions on a flat ring around this object, in the plane of its right and forward
 * axes. It retries up to ten times until a sphere of the object's radius overlaps nothing. In the
 * editor it draws the ring's radii as gizmos.
 */
using UnityEngine;

public class DiscSpawnArea : SpawnArea {

	public float minRadius = 0;
	public float maxRadius = 10;
	
	public override Vector3 FindRandomSpawnPoint (float objectRadius)
	{
		Vector3 pos = Vector3.zero;
		
		const int MAX_TIMES = 10;
		for (int i=0; i<MAX_TIMES; i++) {
			float angle = Random.Range(0, 2 * Mathf.PI);
			Vector3 direction = this.transform.right * Mathf.Cos (angle) +
						this.transform.forward * Mathf.Sin (angle);
						
			// The distance is uniform between minRadius and maxRadius, so with 0 to 10 a point
			// lands near radius 1 as often as near radius 9, which packs points denser toward the
			// centre.
			pos = this.transform.position + Random.Range(minRadius, maxRadius) * direction;

			// If we've found a free space, stop looking		
			if (!Physics.CheckSphere(pos, objectRadius))
				break;				
		}
		return pos;
	}
	
	void OnDrawGizmosSelected() {
		// A zero inner radius would draw only a point, so it is skipped.
		if (minRadius > 0) {
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(transform.position, minRadius);
		}
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, maxRadius);
	}
}
