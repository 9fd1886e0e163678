using UnityEngine;

public class StopEmitting : MonoBehaviour
{
    public float delay = 5.0f;

    void Start()
    {
        if( !particleEmitter )
        {
            Debug.LogError( "No particle emitter!" );
            Object.Destroy( this ); // don't want to add structure to the scene unless necessary
        }
    }

    void Update()
    {
        delay -= Time.deltaTime;
        if( delay < 0.0f )
        {
            particleEmitter.emit = false;
            Debug.Log( "stopping particle emission" );
            Object.Destroy( this ); // don't want to add structure to the scene unless necessary
        }
    }
}
