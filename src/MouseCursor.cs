/*
 * Replaces the system cursor with a texture centred on the mouse, drawn in OnGUI at a low GUI
 * depth so it sits above other GUI. While a GUI control holds the mouse, the system cursor returns
 * and the texture is hidden; disabling the component restores the system cursor.
 */
using UnityEngine;

public class MouseCursor : MonoBehaviour
{
    public const float VirtualScreenWidth = 1024;
    public const float VirtualScreenHeight = 768;

    public Texture2D cursorTexture;
    public int guiDepth = -200;
    public float size = 32.0f;
    public bool proportional = true;

    private void Awake()
    {
    }

    private void Start()
    {
        Screen.showCursor = false;
    }

    void OnDisable()
    {
        Screen.showCursor = true;
    }

    private void Update()
    {
        // hotControl is nonzero while a GUI control is being pressed or dragged.
        Screen.showCursor = (GUIUtility.hotControl != 0);
    }

    void OnGUI()
    {
        if (!Screen.showCursor)
        {
            GUI.depth = guiDepth;

            float actualSize = size;
            if (proportional)
            {
                // The size scales with screen width against 1024; for example, 32 at a 2048-pixel
                // width becomes 64.
                actualSize = size * Screen.width / VirtualScreenWidth;
            }

            float offset = actualSize / 2; // the cross in the middle
            // Mouse y counts from the bottom and GUI y from the top, so y is flipped; the offset
            // centres the texture on the pointer.
            Rect position = new Rect(Input.mousePosition.x - offset, Screen.height - (Input.mousePosition.y + offset),
                                     actualSize, actualSize);
            GUI.DrawTexture(position, cursorTexture, ScaleMode.ScaleToFit, true);
        }
    }

    public void PlayPressAnimation()
    {
        animation.Stop();
        animation.Play();
    }
}
