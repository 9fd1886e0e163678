/*
 * Destroys its own GameObject once its transform has no children left, checked on each physics
 * step.
 */
using UnityEngine;

public class DestroyWithChildren : MonoBehaviour
{
    void FixedUpdate()
    {
        if( transform.GetChildCount() == 0 )
        {
            Object.Destroy( gameObject );
            enabled = false; // in case we use ObjectPoolManager
        }
    }
}
