/*
 * Shows an averaged frames-per-second figure at a fixed screen rect. Update counts frames and
 * elapsed time and turns them into a rate once per refreshInterval, and the component disables
 * itself at start when the game's FPS option is off.
 */
using UnityEngine;

public class FrameRateCounter : MonoBehaviour
{
    public Rect rect = new Rect(140.0f, 35.0f, 100.0f, 50.0f);

    public float refreshInterval = 0.25f;

    private float nextRefreshTime;
    private float fps;
    private int frames;
    private float elapsedTime;

    private void Start()
    {
        if (!Game.ShowFPS)
        {
            // Disabling the component also stops its OnGUI, so nothing is drawn.
            enabled = false;
        }
    }

    private void Update()
    {
        ++frames;
        elapsedTime += Time.deltaTime;

        if (nextRefreshTime < Time.time && elapsedTime > 0.0f)
        {
            // The rate is averaged over the whole window, so 15 frames over 0.25 s gives 60; the
            // elapsedTime check prevents division by zero.
            fps = (frames / elapsedTime);
            frames = 0;
            elapsedTime = 0.0f;

            nextRefreshTime = Time.time + refreshInterval;
        }
    }

    private void OnGUI()
    {
        GUI.Label(rect, "FPS: " + (int)fps);
    }
}
