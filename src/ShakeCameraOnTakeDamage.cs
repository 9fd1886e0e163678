using UnityEngine;

/*
Shakes the main camera whenever the object this is attached to takes damage,
scaled by the damage taken.
*/
public class ShakeCameraOnTakeDamage : MonoBehaviour
{
    public float shakeFactor = 0.25f;
    public float shakeDuration = .4f;

    void OnTakeDamage( DamageInfo info )
    {
        ScrollingCamera mainCamera = (ScrollingCamera)Camera.main.gameObject.GetComponent( typeof( ScrollingCamera ) );
        if( mainCamera )
            mainCamera.Shake( info.damage * shakeFactor, shakeDuration );
    }
}
