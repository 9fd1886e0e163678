using UnityEngine;

public class Faction : MonoBehaviour {

	public Factions id = new Factions();														// Guarante No OOB Error
	public enum Factions {World, Player, Enemies}
	public bool friendlyFireCollision= false;

	public bool IsFriendly (Faction other){
		if (!other) {											//if whatever we hit is NOT GameObject w/ Faction script attached, null should return false.
			return false;
		}
		return (other.id == id);
	}

	public bool IsFriendly (GameObject other){								//overloaded method
		return IsFriendly (other.GetComponent(typeof(Faction)) as Faction);
	}
}
