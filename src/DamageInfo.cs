/*
 * Carries a hit's data to a target. Apply sends it as an ApplyDamage message and returns whether
 * any receiver called MarkApplied during that synchronous call, so it returns false when no
 * receiver exists.
 */
using UnityEngine;

public class DamageInfo {
    public int damage;
    public Vector3 pos = Vector3.zero;
    public Vector3 normal = Vector3.up;
    public Vector3 dir = Vector3.forward;
    public GameObject inflictor;
    public GameObject attacker;
    public Vector3 knockback = Vector3.zero;
    public float knockbackDuration;
    private bool damageApplied;

    public void MarkApplied() {
	    damageApplied = true;
    }

    public bool Apply(GameObject target) {
	    damageApplied = false;
	    target.SendMessage("ApplyDamage", this, SendMessageOptions.DontRequireReceiver);
	    return damageApplied;
    }
}
