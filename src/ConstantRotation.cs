/*
 * Spins the object 90 degrees per second about its local y axis.
 */
using UnityEngine;

public class ConstantRotation : MonoBehaviour {
	private Vector3 rotation = new Vector3(0f, 90f, 0f);

    private void Update() {
        transform.Rotate(rotation * Time.deltaTime);
    }
}
