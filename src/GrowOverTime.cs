/*
 * Grows the local scale by growthPerSec each second, either without end or until maxGrowthDuration
 * seconds have run out.
 */
using UnityEngine;

public class GrowOverTime : MonoBehaviour
{
    public Vector3 growthPerSec = new Vector3( 1.0f, 1.0f, 1.0f );
    public float maxGrowthDuration = 0.0f; // 0 = no limit

    private float growthTimeLeft;

    void Start()
    {
        growthTimeLeft = maxGrowthDuration;
    }

    void Update()
    {
        // Growth continues until the remaining time drops below zero, not when it reaches zero.
        if( maxGrowthDuration > 0.0f && growthTimeLeft < 0.0f )
            return;

        transform.localScale += growthPerSec * Time.deltaTime;
        growthTimeLeft -= Time.deltaTime;
    }
}
