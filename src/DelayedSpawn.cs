/*
 * Spawns one copy of prefab at this object's position and rotation, after delay seconds, or at
 * once when delay is zero or less.
 */
using UnityEngine;

public class DelayedSpawn : MonoBehaviour
{
    public GameObject prefab;
    public float delay = 0.0f;

    void Start()
    {
        if( delay > 0.0f )
            Invoke( "SpawnIt", delay );
        else
            SpawnIt();
    }

    void SpawnIt()
    {
        Object.Instantiate( prefab, transform.position, transform.rotation );
    }
}
