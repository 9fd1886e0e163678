/*
 * Draws a full-screen texture whose alpha moves linearly over duration after an initial delay: a
 * fade-in goes from opaque to clear, a fade-out from clear to opaque, at GUI depth zpos.
 */
using UnityEngine;

public class ScreenFade : MonoBehaviour
{
    public enum FadeMode
    {
        FadeIn,
        FadeOut
    }

    public Texture2D texture;
    public float duration;
    public float delay;
    public FadeMode fadeMode;
    public int zpos = 10;

    private Rect rect;
    private float timeLeft;
    private float delayLeft;

    void Start()
    {
        delayLeft = delay;
        timeLeft = duration;
        // The screen size is captured once here, so the rect keeps this size afterwards.
        rect = new Rect(0, 0, Screen.width, Screen.height);
        Debug.Log("Starting screen " + fadeMode.ToString() + " over " + duration.ToString("N2") + " seconds");
    }

    void Update()
    {
        delayLeft -= Time.deltaTime;

        if (delayLeft <= 0.0f)
        {
            // Clamped at zero, so the final alpha holds once the fade ends.
            timeLeft = Mathf.Max(0.0f, timeLeft - Time.deltaTime);       
        }
    }

    void OnGUI()
    {
        GUI.depth = zpos;

        Color c = GUI.color;

        if (fadeMode == FadeMode.FadeIn)
        {
            // For example, duration 2 with 0.5 s left gives alpha 0.25 for a fade-in and 0.75 for
            // a fade-out.
            c.a = timeLeft / duration;
        }
        else
        {
            c.a = 1.0f - timeLeft / duration;
        }

        GUI.color = c;
        GUI.DrawTexture(rect, texture, ScaleMode.StretchToFill, true);
    }
}
