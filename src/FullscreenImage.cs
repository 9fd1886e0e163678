/*
 * Draws one texture over the whole screen in raw pixels at the given GUI depth, without the UI
 * manager's scaling.
 */
using UnityEngine;

public class FullscreenImage : MonoBehaviour
{
    public Texture2D image;
    public ScaleMode scaleMode = ScaleMode.StretchToFill;
    public bool alphaBlend = false;
    public int depth = 0;

    private Rect screenRect;

    // Use this for initialization
    void Start()
    {
        screenRect = new Rect( 0, 0, Screen.width, Screen.height );
    }

    void OnGUI()
    {
        GUI.depth = depth;
        // The size is refreshed on every OnGUI so the image follows resolution changes.
        screenRect.width = Screen.width;
        screenRect.height = Screen.height;
        GUI.DrawTexture( screenRect, image, scaleMode, alphaBlend );
    }
}
