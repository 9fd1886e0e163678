/*
 * Removes its GameObject through ObjectPoolManager after delay seconds, optionally spawning an
 * effect first and fading alpha linearly to zero from fadeStartTime on.
 */
using UnityEngine;

public class TimedDestruction : MonoBehaviour
{
    public float delay = 3.0f;
    public GameObject destructionEffect;

    public bool fadeOut = false;
    public float fadeStartTime = 1.0f;

    private float elapsedTime;
    private Sprite sprite;

    float Alpha
    {
        // Alpha is read from and written to the Sprite component when one is present, otherwise
        // the renderer's material color.
        get { return sprite ? sprite.Alpha : renderer.material.color.a; }
        set
        {
            if( sprite )
                sprite.Alpha = value;
            else
            {
                Color tempColor = renderer.material.color;
                tempColor.a = value;
                renderer.material.color = tempColor;
            }
        }
    }

    void Start()
    {
        sprite = GetComponent( typeof( Sprite ) ) as Sprite;
        elapsedTime = 0.0f;

        // If we are fading out the sprite, then the default alpha should be 1.0
        if( fadeOut )
            Alpha = 1.0f;
    }

    void Update()
    {
        // Example: delay 3 and fadeStartTime 1 give alpha 0.5 at elapsed 2. Elapsed is read before
        // this frame's increment, so alpha lags by one frame.
        if( fadeOut && elapsedTime > fadeStartTime )
        {
            // Y = 1 - (x - fadeStartTime) / (delay - fadeStartTime)
            Alpha = 1.0f - ( elapsedTime - fadeStartTime ) / ( delay - fadeStartTime );
        }

        elapsedTime += Time.deltaTime;
        if( elapsedTime >= delay )
            SelfDestruct();
    }

    void SelfDestruct()
    {
        if( destructionEffect )
            Instantiate( destructionEffect, transform.position, transform.rotation );

        // The effect is spawned first, at the object's last position and rotation, before the
        // object is removed.
        ObjectPoolManager.DestroyPooled( gameObject );
    }
}
