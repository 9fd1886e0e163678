using UnityEngine;

// Collapsed from randomscale and randomrotation
public class TransformRandomizer : MonoBehaviour
{
    public float minScaleModifier = 1.0f; // default unchanged
    public float maxScaleModifier = 2.0f; // Random.Range is min inclusive, max exclusive!
    public Vector3 minRotationOffset = Vector3.zero; // default unchanged
    public Vector3 maxRotationOffset = new Vector3( 360.0f, 360.0f, 360.0f ); // Random.Range is min inclusive, max exclusive!

    private Vector3 RandomVector( Vector3 min, Vector3 max )
    {
        return new Vector3( Random.Range( min.x, max.x ), Random.Range( min.y, max.y ), Random.Range( min.z, max.z ) );
    }

    void Start()
    {
        transform.localScale *= Random.Range( minScaleModifier, maxScaleModifier );
        transform.rotation = Quaternion.Euler( transform.rotation.eulerAngles + RandomVector( minRotationOffset, maxRotationOffset ) );
    }
}
