/*
 * Turns the object to look at the main camera on Awake, Start and every frame, and skips any call
 * made while no main camera exists.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour
{
	void Awake()
	{
		UpdateFacing();
	}
	
	void Start()
	{
		UpdateFacing();
	}
	
	void Update()
	{
		UpdateFacing();
	}
	
	void UpdateFacing()
	{
		if (Camera.main)
			transform.LookAt(Camera.main.transform);
	}
}
