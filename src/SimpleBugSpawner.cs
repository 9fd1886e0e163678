using UnityEngine;

public class SimpleBugSpawner : BugSpawner {
	// The type of Bug to emit
	public Bug prefab;
	
	public override void Spawn() {
		Spawn(prefab);
	}
}
