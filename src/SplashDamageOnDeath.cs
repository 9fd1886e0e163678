/*
 * Deals area damage around the object when it dies, driven by the OnDeath message sent from
 * HealthComponent.Die.
 */
using UnityEngine;

/*
Used for rocket explosions, barrels, grenade, other stuff.
*/
public class SplashDamageOnDeath : MonoBehaviour
{
    public int damage = 25;
    public float damageRadius = 5.0f;
    public float knockback = 2.0f;
    public float knockbackDuration = 0.5f;

    void OnDeath( DeathInfo info )
    {
        // The dying object is the inflictor, so Apply skips its own collider, and the killer is
        // credited as the attacker.
        new SplashDamage()
        {
            origin = transform.position,
            damage = damage,
            radius = damageRadius,
            knockback = knockback,
            knockbackDuration = knockbackDuration,
            inflictor = gameObject,
            attacker = info.killer
        }.Apply();
    }

    /// <summary>
    /// Shows the damage radius in the editor while the object is selected.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if( damageRadius > 0.0f )
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawWireSphere( transform.position, damageRadius );
        }
    }
}
