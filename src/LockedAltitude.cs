using UnityEngine;

/*
This ugly hack keeps the GameObject this script is attached to
at a fixed altitude, which is required for the top-down view
(so that the ground remains within view for all positions)
*/
public class LockedAltitude : MonoBehaviour
{
    public int altitude;

    // Need LateUpdate() so that transform changes in Update()
    // don't overwrite our changes.
    void LateUpdate()
    {
        Vector3 pos = transform.position;
        pos.y = altitude; // corrrect height to match artwork
        transform.position = pos;
    }
}
