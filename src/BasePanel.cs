using UnityEngine;

/*
The base panel uses a fixed virtual resolution (640 x 960) to absorb any
differences in the resolution.
*/
public abstract class BasePanel : BaseGUI
{
    public bool stealUIEvents = false;
    public Texture2D fullscreenBackgroundImage;
    public Texture2D backgroundImage;
    public float panelWidth = UIManager.VirtualScreenWidth;
    public float panelHeight = UIManager.VirtualScreenHeight;
    public Vector2 innerMargin = new Vector2( 10f, 10f );

    // Note that GUIStyles would be useless here since we can't set a background image.
    protected void BeginPanel( string title )
    {
        BeginPanel( title, Color.white );
    }

    protected void BeginPanel( string title, Color titleColor )
    {
        if( fullscreenBackgroundImage )
            GUI.DrawTexture( UIManager.VirtualScreenRect, fullscreenBackgroundImage, ScaleMode.StretchToFill );

        // Center the panel on the virtual screen
        float panelY = 0.5f * ( UIManager.VirtualScreenHeight - panelHeight );
        float panelX = 0.5f * ( UIManager.VirtualScreenWidth - panelWidth );
        GUILayout.BeginArea( new Rect( panelX, panelY, panelWidth, panelHeight ) );

        GUI.DrawTexture( new Rect( 0f, 0f, panelWidth, panelHeight ), backgroundImage, ScaleMode.StretchToFill );
        GUILayout.BeginArea( new Rect( innerMargin.x, innerMargin.y, panelWidth - ( 2f * innerMargin.x ), panelHeight - ( 2f * innerMargin.y ) ) );
        GUILayout.BeginVertical();

        Game.UI.Label( title, UIManager.TextSize.Huge, titleColor );
    }

    protected void EndPanel()
    {
        GUILayout.EndVertical();
        GUILayout.EndArea();
        GUILayout.EndArea();

        if( stealUIEvents )
        {
            switch( Event.current.type )
            {
                // Note: if we have buttons that are currently on the screen, obscured by the
                // cover while it's animating, you'll be able to press those buttons.
                case EventType.mouseDown:
                case EventType.mouseUp:
                case EventType.mouseDrag:
                    Event.current.Use();
                    break;
            }
        }
    }
}
