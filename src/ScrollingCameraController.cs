/*
 * Each LateUpdate passes the tracked object's position to the ScrollingCamera on this object as
 * its LookAt; with nothing tracked, the camera keeps its last target.
 */
using UnityEngine;

public class ScrollingCameraController : MonoBehaviour {
	public GameObject m_trackedObject;
	
	public GameObject TrackedObject {
		set { m_trackedObject = value; }
		get { return m_trackedObject; }
	}
	
	private ScrollingCamera m_scrollCam;

	public float m_minDistance = 10f;
	public float m_maxDistance = 30f;
	public float m_zoomSpeed = 10f;
	
	// Use this for initialization
	void Start () {
		// Looks up the camera component by its type name string.
		m_scrollCam = GetComponent("ScrollingCamera") as ScrollingCamera;
		if (!m_scrollCam) {
			Debug.LogError("No scrolling camera!");
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (m_trackedObject) {
			m_scrollCam.LookAt = m_trackedObject.transform.position;
		}
	}
}
