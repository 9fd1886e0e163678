/*
 * A panel with two screens swapped in place: an options screen whose buttons flip sound, music
 * and, when showDevOptions is set, FPS display and cheats, plus a credits screen reached from it.
 * Toggles write straight back to Game and its sound manager on every pass. Back either returns
 * from credits or destroys the panel's object. After drawing, mouse events are marked used, so GUI
 * code handled later in the same event does not react to clicks on the panel.
 */
using UnityEngine;

public class OptionMenu : BasePanel
{
    public float titleSpacing = 20;
    public float buttonsHeight = 60;
    public float buttonSpacing = 10;

    public bool showDevOptions = true;

    public Color creditCategoryColor = Color.yellow;
    public UIManager.TextSize creditCategorySize = UIManager.TextSize.Normal;
    public float creditsBlockSpacing = 5;

    /// <summary>
    /// Inside this class, Screen names this enum rather than UnityEngine.Screen; its value name
    /// also serves as the panel title.
    /// </summary>
    private enum Screen
    {
        None,
        Options,
        Credits	
    }; 

    private Screen screen = Screen.Options;

    /// <summary>
    /// When false, Button stays silent; only the Sound FX toggle turns it off.
    /// </summary>
    private bool playActivateSound = true;

    private bool Button(string text)
    {
        if (GUILayout.Button(text, GUILayout.Height(buttonsHeight)))
        {
            if (playActivateSound)
            {
                Game.UI.PlayActivationSound();
            }
            return true;
        }
        return false;
    }

    private bool ToggleButton(string text, bool value)
    {
        return ToggleButton(text, value, "ON", "OFF");
    }

    /// <summary>
    /// Returns the flipped value only on the pass where the button is clicked, so assigning the
    /// result back on every pass leaves the setting unchanged otherwise.
    /// </summary>
    private bool ToggleButton(string text, bool value, string on, string off)
    {
        if (Button(text + ": " + (value ? on : off)))
        {
            return !value;
        }
        else
        {
            return value;
        }
    }

    private void LayoutOptionScreen()
    {
        // The Sound FX click is muted because the setting changes in the same call; if it was just
        // switched on, the activation sound plays afterwards, while switching it off stays silent.
        playActivateSound = false;
        bool activateSound = Game.SoundManager.SoundFxEnabled;
        Game.SoundManager.SoundFxEnabled = ToggleButton("Sound FX", Game.SoundManager.SoundFxEnabled);
        GUILayout.Space(buttonSpacing);
        playActivateSound = true;
        if (activateSound != Game.SoundManager.SoundFxEnabled && activateSound == false)
        {
            Game.UI.PlayActivationSound(); // Emulate the sound that should have been played if we were enabling SoundFxEnabled from the start.
        }

        Game.SoundManager.MusicEnabled = ToggleButton("Music", Game.SoundManager.MusicEnabled);
        GUILayout.Space(buttonSpacing);
        
        if (showDevOptions)
        {
            Game.ShowFPS = ToggleButton("Show FPS", Game.ShowFPS);
            GUILayout.Space(buttonSpacing);
            
            Game.Cheats = ToggleButton("Cheats", Game.Cheats);
            GUILayout.Space(buttonSpacing);
		}

        if (Button("Credits"))
        {
            screen = Screen.Credits;
        }
    }

    private void LayoutCreditScreen()
    {
        Game.UI.Label("CODE & CONCEPT", creditCategorySize, creditCategoryColor);
        Game.UI.Label("Alex Morgan", UIManager.TextSize.Small, Color.white);
        
        GUILayout.Space(creditsBlockSpacing);

        Game.UI.Label("ART", creditCategorySize, creditCategoryColor);
        Game.UI.Label("Pixel-K", UIManager.TextSize.Small, Color.white);
        Game.UI.Label("Jordan Blake (NS)", UIManager.TextSize.Small, Color.white);
        Game.UI.Label("Casey Lund (NS)", UIManager.TextSize.Small, Color.white);
        
        GUILayout.Space(creditsBlockSpacing);

        Game.UI.Label("SOUNDS & MUSIC", creditCategorySize, creditCategoryColor);
        Game.UI.Label("Robin Hale", UIManager.TextSize.Small, Color.white);

        GUILayout.Space(creditsBlockSpacing);

        Game.UI.Label("EXEC PRODUCER", creditCategorySize, creditCategoryColor);
        Game.UI.Label("Taylor Quinn (NS)", UIManager.TextSize.Small, Color.white);
    }

    protected override void OnGUI()
    {
        base.OnGUI();

        // The title is the enum name, "Options" or "Credits".
        BeginPanel(screen.ToString());

        GUILayout.Space(titleSpacing);

        if (screen == Screen.Credits)
        {
            LayoutCreditScreen();
        }
        else
        {
            LayoutOptionScreen();
        }

        GUILayout.FlexibleSpace();
        if (GUILayout.Button("Back", GUILayout.Height(buttonsHeight)))
		{
            Game.UI.PlayDeactivationSound();
            
            // Back from options closes the whole panel; from credits it only returns to options.
            if (screen == Screen.Options)
            {
                Destroy(gameObject);
            }
            else
            {
                screen = Screen.Options;
            }
		}

        EndPanel();

        switch (Event.current.type)
        {
            case EventType.MouseDown:
            case EventType.MouseDrag:
            case EventType.MouseUp:
                Event.current.Use();
                break;
        }
    }
}
