/*
 * Clears the live particles of the attached legacy particle emitter whenever this component is
 * disabled.
 */
using UnityEngine;

public class ClearParticlesOnDisable : MonoBehaviour {
	private void OnDisable() {
		if (particleEmitter) {
			particleEmitter.ClearParticles();
		}
	}
}
