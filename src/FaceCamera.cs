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
		if (Camera.current)
			transform.LookAt(Camera.current.transform);
	}
}
