/*
 * Turns a world-positioned object into floating screen text. At Start it converts its position to
 * a screen rect and hands the text, motion, fade and shadow settings to the dynamic text manager.
 * When autoDestroy is set, it then returns its object to the pool, leaving the text running in the
 * manager.
 */
using UnityEngine;

public class Text3D : MonoBehaviour
{
    public string text;
    public Color color;
    public UIManager.TextSize size = UIManager.TextSize.Normal;
    public float duration;
    public bool fadeOut;
    public Vector2 velocity;
    public bool dropShadow;
    public Vector2 dropShadowOffset = new Vector2(2, 2);
    public Color dropShadowColor = Color.gray;

    public bool autoDestroy = true;

    private void Start()
    {
        Rect r = DynamicTextManager.Instance.FromWorld(transform.position);

        DynamicTextManager.Instance.Add(text, duration, r, velocity, color, size, fadeOut,
            dropShadow, dropShadowOffset, dropShadowColor);

        if (autoDestroy)
        {
            ObjectPoolManager.DestroyPooled(gameObject);
        }

    }
}
