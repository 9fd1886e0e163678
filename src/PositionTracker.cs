using UnityEngine;

/*
Used when we can't just parent two objects, either because it would
muck up physics (parenting a rigidbody with a moving/scaling
transform) or because it's prefab scale would be distorted (parenting
a normal object to a rigidbody, usually because we need dynamic physics
components after creation).
*/
public class PositionTracker : MonoBehaviour
{
    public Transform target;
    public bool destroyWhenTargetIsInvalid = true;

    void LateUpdate()
    {
        // Remove if target is gone or inactive
        if( !target || !target.gameObject.active )
        {
            if( destroyWhenTargetIsInvalid )
                ObjectPoolManager.DestroyPooled( gameObject );
            return;
        }

        // Copy target's position
        transform.position = target.transform.position;
    }
}
