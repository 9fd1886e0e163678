/*
 * Translates the object at a fixed world velocity per second, independent of frame rate.
 */
using UnityEngine;

public class ConstantMove : MonoBehaviour {
	public Vector3 velocity;

    private void Update() {
        transform.position = transform.position + velocity * Time.deltaTime;
    }
}
