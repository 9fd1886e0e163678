using UnityEngine;

/*
Forcibly move the given object's Y position to the ground plane
plus an optional small innocuous offset.
*/
public class SnapToGround : MonoBehaviour
{
    public float offset = 0.05f;

    // Use this for initialization
    void Start()
    {
        Vector3 pos = transform.position;
        pos.y = offset;
        transform.position = pos;
    }
}
