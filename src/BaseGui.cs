/*
 * Base for GUI components: each OnGUI applies the shared skin when set, this component's draw
 * depth, and the UI manager's resolution scaling.
 */
using UnityEngine;

public abstract class BaseGUI : MonoBehaviour
{
    public int depth = 0;

    protected void PushGuiMatrix()
    {
        Game.UI.PushGuiMatrix(); // transparent
    }
    protected void PopGuiMatrix()
    {
        Game.UI.PopGuiMatrix(); // transparent
    }

    protected virtual void OnGUI()
    {
        if( Game.UI.skin != null )
            GUI.skin = Game.UI.skin;
        GUI.depth = depth;
        Game.UI.ApplyResolutionScaling();
    }
}
