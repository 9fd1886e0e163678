using UnityEngine;

/*
Used to make pickup items appealing and more obvious; not usable as a platform!
*/
public class Oscillate : MonoBehaviour
{
    private float altitude;
    public float amplitude = 0.5f;
    public float frequency = 1.0f;

    void Start()
    {
        altitude = transform.position.y;
    }

    void Update()
    {
        Vector3 pos = transform.position;
        pos.y = altitude + amplitude * Mathf.Sin( frequency * Time.time );
        transform.position = pos;
    }
}
