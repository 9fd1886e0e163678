/*
 * Each physics step adds one hundredth of force directly to the Rigidbody's velocity, ignoring
 * mass.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ConstantPhysicsVelocity : MonoBehaviour {
	public Vector3 force;
	
	private void FixedUpdate() {
		rigidbody.AddForce(0.01f * force, ForceMode.VelocityChange);
	}
}
