/*
 * Asks the GameDirector singleton for a speed boost of boost lasting duration seconds when this
 * object dies.
 */
using UnityEngine;

public class ApplySpeedBoostOnDeath : MonoBehaviour {
	public float boost = 0.35f;
	public float duration = 5f;
	public bool playMistakeSound = true;

    private void OnDeath(DeathInfo info) {
		GameDirector.Instance.ApplySpeedBoost(boost, duration);
	}
}
