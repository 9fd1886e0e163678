/*
 * On death, adds lives times the bonus Multiplier to the director's lives.
 */
using UnityEngine;

public class LifeBonus : Bonus {
	public int lives = 1;

    private void OnDeath(DeathInfo info) {
		GameDirector.Instance.Lives += lives * Multiplier;
	}
}
