using UnityEngine;

/*
Starts the attached Flicker whenever this object takes damage.
*/
[RequireComponent( typeof( Flicker ) )]
public class FlickerOnHit : MonoBehaviour
{
    public float duration = 0.5f;

    private Flicker flicker;

    void Awake()
    {
        flicker = GetComponent( typeof( Flicker ) ) as Flicker;
    }

    void OnTakeDamage( DamageInfo info )
    {
        flicker.Apply( duration );
    }
}
