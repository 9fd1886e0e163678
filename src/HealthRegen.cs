/*
 * Adds regenPerTick health to a sibling HealthComponent every regenInterval seconds, capped at its
 * MaxHealth; DelayNextTick postpones the next tick.
 */
using UnityEngine;

public class HealthRegen : MonoBehaviour
{
    public int regenPerTick = 1;
    public float regenInterval = 0.5f;
    public bool mustBeAlive = true;

    private float nextRegenTime;
    private HealthComponent healthComp;

    void Start()
    {
        nextRegenTime = 0.0f;
        healthComp = GetComponent( typeof( HealthComponent ) ) as HealthComponent;
    }

    void Update()
    {
        if( nextRegenTime <= Time.time )
        {
            // While the object is dead and mustBeAlive is set, nextRegenTime is not advanced, so
            // the check repeats each frame until the object is alive again.
            if( !mustBeAlive || healthComp.IsAlive() )
            {
                if( healthComp.Health + regenPerTick > healthComp.MaxHealth )
                    healthComp.Health = healthComp.MaxHealth;
                else
                    healthComp.Health += regenPerTick;

                nextRegenTime = Time.time + regenInterval;
            }
        }
    }

    public void DelayNextTick( float extraTime )
    {
        // Only ever pushes the tick later: with the next tick due at 10.2 and the time now 10,
        // extraTime 0.5 moves it to 10.5, while extraTime 0.1 leaves it unchanged.
        if( nextRegenTime < Time.time + extraTime )
            nextRegenTime = Time.time + extraTime;
    }
}
