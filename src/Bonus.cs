/*
 * Base for bonus components, holding an integer Multiplier that Start resets to 1.
 */
using UnityEngine;

public abstract class Bonus : MonoBehaviour {
	private int multiplier = 1;
	
	public int Multiplier {
		get { return multiplier; }
		set { multiplier = value; }
	}
	
    protected virtual void Start() {
		multiplier = 1;
	}
}
