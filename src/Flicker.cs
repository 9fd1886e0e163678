using UnityEngine;

/*
Lets you "flicker" an object's renderer on and off.
*/
public class Flicker : MonoBehaviour
{
    public bool alwaysOn = false;
    public float timeUp = 0.100f;
    public float timeDown = 0f;
    public int maxBlinks = 0;
    public bool autoDestroyAfterMaxBlinks = false;

    private float nextTime;
    private float timeRemaining;
    private int blinks;

    float TimeRemaining
    {
        get { return timeRemaining; }
        set
        {
            if( timeRemaining > 0 && value <= 0 ) // just went from a nonzero duration to <= 0
            {
                // Make sure the sprite is visible when the flicker finishes, so that we don't
                // get stuck with a hidden sprite
                Show = true;
                timeRemaining = 0;
            }
            else
                timeRemaining = value;
        }
    }

    public bool IsFlickering
    {
        get
        {
            if( maxBlinks > 0 && blinks >= maxBlinks )
                return false;
            return alwaysOn || TimeRemaining > 0;
        }
    }

    protected virtual bool Show
    {
        get { return renderer.enabled; }
        set { renderer.enabled = value; }
    }

    protected virtual void Start()
    {
        if( timeDown <= 0 )
            timeDown = timeUp;

        blinks = 0;
        nextTime = 0f;
        TimeRemaining = 0f;
    }

    void Update()
    {
        if( IsFlickering )
        {
            if( nextTime <= Time.time )
            {
                Show = !Show;
                nextTime = Time.time + ( Show ? timeUp : timeDown );
                if( Show )
                    blinks++;
            }

            // (Not going to error check this right now)
            TimeRemaining -= Time.deltaTime;
        }

        // Account for maxBlinks
        else if( maxBlinks > 0 && blinks >= maxBlinks )
        {
            if( autoDestroyAfterMaxBlinks )
                ObjectPoolManager.DestroyPooled( gameObject );
        }
    }

    public void Apply( float duration )
    {
        TimeRemaining = duration;
    }

    public void Stop()
    {
        TimeRemaining = 0.0f;
    }
}
