using UnityEngine;

/*
Flicker variant that toggles the Sprite component instead of the renderer.
*/
public class SpriteFlicker : Flicker
{
    private Sprite sprite;

    protected override void Start()
    {
        sprite = GetComponent( typeof( Sprite ) ) as Sprite;
        base.Start();
    }

    protected override bool Show
    {
        get { return sprite.enabled; }
        set { sprite.enabled = value; }
    }
}
