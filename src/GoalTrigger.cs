/*
 * A goal zone: any collider entering the trigger is announced with an ObjectReachedGoalMessage and
 * its object is destroyed. ForceTouch runs the same path without a physics contact.
 */
using UnityEngine;

[RequireComponent(typeof(Faction))]
public class GoalTrigger : MonoBehaviour {

	public class ObjectReachedGoalMessage : EventManager.Message {

		GoalTrigger source;
		GameObject obj;

		public ObjectReachedGoalMessage(GoalTrigger source, GameObject obj) {
			this.source = source;
			this.obj = obj;
		}

		public GoalTrigger Source {
			get { return source; }
		}

		public GameObject Object {
			get { return obj; }
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		// The message goes out before Destroy, which Unity defers to the end of the frame, so
		// listeners can still inspect the object.
		Game.EventManager.Broadcast(new ObjectReachedGoalMessage(this, other.gameObject));

		Destroy(other.gameObject);
	}

	public void ForceTouch(Collider other)
	{
		OnTriggerEnter(other);
	}
}
