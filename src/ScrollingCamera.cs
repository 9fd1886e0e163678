/*
 * Keeps the camera Distance back from LookAt plus offset along a fixed viewing direction, easing
 * toward that spot each LateUpdate with separate horizontal and vertical springs. The first update
 * after TeleportOnNextUpdate is set jumps straight there. Shake adds random jitter for a set time,
 * and the camera faces along the viewing direction, not at the target.
 */
using UnityEngine;

public class ScrollingCamera : MonoBehaviour {
	public bool track = true;
    public float distance = 10f;
    public float horizontalSpring = 4f;
    public float verticalSpring = 4f;
	public enum Orientation { TopDown, Side };
	public Orientation orientation;
	public float tiltAngle = 0f;

	private Vector3 lookAt = Vector3.zero;
	private bool teleportOnNextUpdate = true;
    public Vector3 offset = Vector3.zero;
    
    private float shakeAmount;
    private float shakeTime;

	public bool TeleportOnNextUpdate {
		get { return teleportOnNextUpdate; }
		set { teleportOnNextUpdate = value; }
	}

	public Vector3 LookAt {
		get { return lookAt; }
		set { lookAt = value; }
	}

	public float Distance {
		get { return distance; }
		set { distance = value; }
	}

	private Vector3 GetIdealCameraDirection() {
		// A nonzero tiltAngle overrides orientation; 30 degrees gives (0, -0.866, 0.5), looking
		// down and toward +z.
		if (tiltAngle != 0) {
			float cos = Mathf.Cos(Mathf.Deg2Rad * tiltAngle);
			float sin = Mathf.Sin(Mathf.Deg2Rad * tiltAngle);
			return new Vector3(0f, -cos, sin);
		} else if (orientation == Orientation.Side) {
			return Vector3.forward;
		} else {
			return -Vector3.up;
		}
	}

	private void LateUpdate() {
		if (!track) {
			return;
		}
	
		Vector3 cameraDir = GetIdealCameraDirection();

		// The camera sits Distance units back against the view direction: top-down with Distance
		// 10 puts it 10 above the target.
		Vector3 idealPosition = LookAt + offset - Distance * cameraDir;
		if (TeleportOnNextUpdate) {
			transform.position = idealPosition;
			TeleportOnNextUpdate = false;
		} else {
			Vector3 newPos = new Vector3();
			// Lerp by deltaTime times spring closes a fixed fraction of the gap each frame: spring
			// 4 at 60 fps closes about 6.7% per frame.
			newPos.x = Mathf.Lerp(transform.position.x, idealPosition.x, Time.deltaTime * horizontalSpring);
			newPos.y = Mathf.Lerp(transform.position.y, idealPosition.y, Time.deltaTime * verticalSpring);
			newPos.z = Mathf.Lerp(transform.position.z, idealPosition.z, Time.deltaTime * horizontalSpring);
			transform.position = newPos;
		}
		
		UpdateShake();
		
		// Facing comes only from cameraDir, so shake moves the position without turning the view.
		transform.LookAt(transform.position + cameraDir);
	}
	
	private void UpdateShake() {
		if (shakeTime > 0f) {
			// The jitter is written to the position, so the next frame's Lerp starts from the
			// shaken spot.
			Vector3 shakeDir = (shakeAmount * Random.insideUnitSphere);
			shakeDir.y *= 0.25f; // Tone down shake in y, since it's VERY FOCUSED.
			shakeTime -= Time.deltaTime;
			
			// Only apply to transform, not lookat too, or it won't do anything in
			// the 3rd person view for most cases.
			transform.position = transform.position + shakeDir;
		}
	}
	
	/// <summary>
	/// A new call replaces any running shake rather than adding to it.
	/// </summary>
	public void Shake(float power, float duration) {
		shakeAmount = power;
		shakeTime = duration;
	}
	
	public void ClearShake() {
		shakeAmount = 0f;
		shakeTime = 0f;
	}
}
