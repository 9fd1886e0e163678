/*
 * Tracks hit points for a GameObject and turns incoming DamageInfo into effects, knockback, health
 * loss and death. ApplyDamage first checks CanTakeDamage, then spawns blood, broadcasts
 * OnTakeDamage to sibling components, pushes the rigidbody and subtracts the damage; reaching zero
 * or below calls Die and tells the attacker with OnKill. Die notifies OnDeath subscribers and
 * components, spawns death effects, and returns the object to ObjectPoolManager when
 * destroyOnDeath is set. Health starts at zero and is filled to maxHealth in Start.
 */
using UnityEngine;

public class HealthComponent : MonoBehaviour
{
    public delegate void DeathEventHandler( GameObject go );

    public GameObject bloodEffect;
    public bool attachBloodEffect;
    public GameObject deathEffect;
    public GameObject pooledDeathEffect; // prefab for ObjectPoolManager
    public event DeathEventHandler OnDeath;
    public int maxHealth = 100;
    public bool destroyOnDeath = true;

    public bool applyKnockback;
    public bool useKnockbackConstraints;
    public Vector3 knockbackConstraints = Vector3.one;

    public AudioClip painSound;

    private int health;
    private Faction faction;

    /// <summary>
    /// The setter does no clamping, so callers such as HealthRegen cap the value themselves.
    /// </summary>
    public int Health
    {
        get { return health; }
        set { health = value; }
    }

    public int MaxHealth
    {
        get { return maxHealth; }
        set { maxHealth = value; }
    }

    /// <summary>
    /// The cast avoids integer division; for example, 25 of 100 gives 0.25.
    /// </summary>
    public float HealthPercent
    {
        get { return (float)health / maxHealth; }
    }

    // Use this for initialization
    void Start()
    {
        // Faction may be absent, in which case friendly-fire filtering is skipped.
        faction = GetComponent( typeof( Faction ) ) as Faction;
        RestoreFullHealth();
    }

    public void RestoreFullHealth()
    {
        health = maxHealth;
    }

    public bool IsAlive()
    {
        return health > 0;
    }

    /// <summary>
    /// Rejects damage to a dead object. It also rejects damage from a friendly attacker when a
    /// Faction is present with friendlyFireCollision off; a null attacker always passes that second
    /// check.
    /// </summary>
    public bool CanTakeDamage( DamageInfo dmgInfo )
    {
        if( !IsAlive() )
            return false;

        // Prevent collisions between friendlies and projectiles
        if( dmgInfo.attacker && faction && !faction.friendlyFireCollision
            && faction.IsFriendly( dmgInfo.attacker ) )
        {
            Debug.LogWarning( gameObject.name + ": attacker " + dmgInfo.attacker.name + " is friendly, cannot take damage" );
            return false;
        }

        return true;
    }

    // Returns damage dealt, zero if couldn't take damage for whtaever reason
    public int ApplyDamage( DamageInfo dmgInfo )
    {
        if( !CanTakeDamage( dmgInfo ) )
            return 0;

        // Marked only once the damage is known to be accepted, before any effect runs.
        dmgInfo.MarkApplied();

        // First do some stuff that doesn't depend on the hit info
        int damage = dmgInfo.damage;
        if( bloodEffect != null )
        {
            // The blood effect sits 0.05 units off the surface along the hit normal and faces
            // along it.
            GameObject toNuke = Instantiate( bloodEffect, dmgInfo.pos + 0.05f * dmgInfo.normal, Quaternion.LookRotation( dmgInfo.normal ) ) as GameObject;
            if( attachBloodEffect )
                toNuke.transform.parent = gameObject.transform;
        }

        // Sent before health changes, so receivers such as FlickerOnHit and
        // ShakeCameraOnTakeDamage also run on the killing hit.
        SendMessage( "OnTakeDamage", dmgInfo, SendMessageOptions.DontRequireReceiver ); // generic handler

        if( applyKnockback && rigidbody )
        {
            if( useKnockbackConstraints )
            {
                // Constraints change direction but not strength. Knockback (3, 4, 0) with
                // constraints (1, 0, 1) becomes (3, 0, 0), is normalized to (1, 0, 0), and is
                // scaled back to the original magnitude 5.
                Vector3 constrainedKnockback = new Vector3( knockbackConstraints.x * dmgInfo.knockback.x,
                    knockbackConstraints.y * dmgInfo.knockback.y, knockbackConstraints.z * dmgInfo.knockback.z );
                constrainedKnockback.Normalize();
                constrainedKnockback *= dmgInfo.knockback.magnitude;
                rigidbody.AddForce( constrainedKnockback, ForceMode.Impulse );
            }
            else
            {
                rigidbody.AddForce( dmgInfo.knockback, ForceMode.Impulse );
            }
        }

        // Update health and see if we died
        health -= damage;
        // Health may go negative and the full damage is still returned; later hits are refused
        // because IsAlive is then false.
        if( health <= 0 )
        {
            // Tell subscribers we died
            DeathInfo deathInfo = new DeathInfo();
            deathInfo.killer = dmgInfo.attacker;
            deathInfo.knockback = dmgInfo.knockback;
            deathInfo.hitPos = dmgInfo.pos;
            // Die runs before OnKill, so the attacker hears of the kill only after this object's
            // death handling, including its pooled destroy when destroyOnDeath is set.
            Die( deathInfo );

            // Really ugly, but I need this hook so that AI's can update their target if attacker died
            if( dmgInfo.attacker )
                dmgInfo.attacker.SendMessage( "OnKill", gameObject, SendMessageOptions.DontRequireReceiver );
        }
        // else, hurt sound
        else if( painSound )
        {
            // The pain sound plays only on hits the object survives.
            Game.SoundManager.Play( painSound );
        }

        return damage;
    }

    /// <summary>
    /// Builds a DeathInfo with zero knockback and the object's own position as the hit position.
    /// </summary>
    public void Die( GameObject killer )
    {
        DeathInfo eventArgs = new DeathInfo();
        eventArgs.killer = killer;
        eventArgs.knockback = Vector3.zero;
        eventArgs.hitPos = transform.position;
        Die( eventArgs );
    }

    /// <summary>
    /// Notifications come before effects and destruction, so listeners such as SplashDamageOnDeath
    /// still see the object in place.
    /// </summary>
    public void Die( DeathInfo info )
    {
        // Notify external code that we're dead
        if( OnDeath != null )
            OnDeath( gameObject );

        // Notify other components that we're dead
        SendMessage( "OnDeath", info, SendMessageOptions.DontRequireReceiver );

        if( deathEffect )
            Instantiate( deathEffect, transform.position, transform.rotation );

        if( pooledDeathEffect )
        {
            // deathEffect is created with Instantiate and pooledDeathEffect through
            // ObjectPoolManager; both may be set at once.
            ObjectPoolManager.CreatePooled( pooledDeathEffect, transform.position, transform.rotation );
        }

        if( destroyOnDeath )
        {
            ObjectPoolManager.DestroyPooled( gameObject );
        }
    }
}

/// <summary>
/// Carries the killer, the knockback of the fatal hit and the hit position to OnDeath receivers.
/// </summary>
public class DeathInfo
{
    public GameObject killer;
    public Vector3 knockback;
    public Vector3 hitPos;
}
