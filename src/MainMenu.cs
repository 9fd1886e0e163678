/*
 * Runs the title screen: it draws a stretched background, then a logo and three difficulty buttons
 * under a shared logo scale, then buttons for user switching and the options panel. Choosing a
 * difficulty stores it on Game and plays a start sound, then loads the game scene either at once
 * or after a fade-out prefab finishes. A coroutine started in Start plays the clips in randomAnims
 * in shuffled rounds with random pauses between them. Every PushGuiMatrix is paired with a
 * PopGuiMatrix so the shared matrix stack stays balanced.
 */
using System.Collections;
using UnityEngine;

public class MainMenu : BaseGUI
{
    #region Assets
    public GameObject optionMenu;
    public Rect optionMenuButtonRect;
    public GUIStyle optionMenuStyle;
    public Rect openFeintButtonRect;
    public GUIStyle openFeintButtonStyle;
    public GameObject creditsWindowPrefab;
    public GameObject fadeInFx;
    public GameObject fadeOutFx;
    #endregion

    private GameObject optionMenuInstance;

    /// <summary>
    /// Once set, the chosen difficulty's button is drawn as a static pressed image instead of a
    /// clickable button.
    /// </summary>
    private bool difficultyPicked;

    public AudioClip[] startButtonSounds;

    public Texture2D background;
    public Texture2D logo;
    public Rect logoRect;
	
	public float logoScale = 1.0f;
    private Vector3 logoScaleVector = Vector3.one;

    public Vector3 easyButtonTranslation;
    public GUIStyle easyButtonStyle;
    public Rect easyButtonRect;

    public Vector3 normalButtonTranslation;
    public GUIStyle normalButtonStyle;
    public Rect normalButtonRect;

    public Vector3 hardButtonTranslation;
    public GUIStyle hardButtonStyle;
    public Rect hardButtonRect;
	
    public AnimationClip[] randomAnims;
	public float initialRandomAnimDelay = 3.0f;
	public float minRandomAnimInterval = 4.0f;
	public float maxRandomAnimInterval = 8.0f;

    #region Initialization
    private void Awake()
    {
        useGUILayout = false; // Disables an unused GUILayout pass done by Unity
      
    }

    private void Start()
    {
        Time.timeScale = 1.0f; // Failsafe

        if (fadeInFx != null)
        {
            Instantiate(fadeInFx);
        }

        if (animation != null)
        {
            animation.Play();
        }
		
        StartCoroutine(DoRandomAnims());
    }
    #endregion

    #region Update
    protected override void OnGUI()
    {
        base.OnGUI();

        GUI.DrawTexture(UIManager.VirtualScreenRect, background, ScaleMode.StretchToFill);

        // Only x and y are scaled; z stays 1 from Vector3.one.
        logoScaleVector.x = logoScale;
        logoScaleVector.y = logoScale;
        Matrix4x4 logoScaleMatrix = Matrix4x4.Scale(logoScaleVector);
        PushGuiMatrix();
        // The scale multiplies on the right, so logoRect and the difficulty button rects are
        // scaled about the current GUI origin; a logoScale of 0.5 halves both their sizes and
        // their offsets.
        GUI.matrix = GUI.matrix * logoScaleMatrix;
        GUI.DrawTexture(logoRect, logo, ScaleMode.StretchToFill);

        SelectDifficultyButton(Game.DifficultyMode.Easy, easyButtonRect, easyButtonStyle, easyButtonTranslation);
        SelectDifficultyButton(Game.DifficultyMode.Normal, normalButtonRect, normalButtonStyle, normalButtonTranslation);
        SelectDifficultyButton(Game.DifficultyMode.Hard, hardButtonRect, hardButtonStyle, hardButtonTranslation);

        PopGuiMatrix();
        
        // The short-circuit keeps this button from existing at all when persistence hides the
        // icon.
        if (Game.Persistence.ShowIconInMainMenu && GUI.Button(openFeintButtonRect, string.Empty, openFeintButtonStyle))
        {
            Game.UI.PlayActivationSound();
            Game.Persistence.SwitchUser();
        }

        // The click is tested first, but a new options panel is only created while
        // optionMenuInstance is null, which happens again once the panel destroys its object.
        if (GUI.Button(optionMenuButtonRect, string.Empty, optionMenuStyle) && optionMenuInstance == null)
        {
            Game.UI.PlayActivationSound();
            optionMenuInstance = Instantiate(optionMenu) as GameObject;
        }
    }
    #endregion

    #region Helpers
    private bool SelectDifficultyButton(Game.DifficultyMode difficulty, Rect buttonRect, GUIStyle buttonStyle, Vector3 offset)
    {
        PushGuiMatrix();

        // Each button gets its own translation on top of the scaled matrix; the pop on either
        // return path restores it.
        GUI.matrix = GUI.matrix * Matrix4x4.TRS(offset, Quaternion.identity, Vector3.one);

        if (difficultyPicked && difficulty == Game.Difficulty)
        {
            // Drawn with the style's active background so the choice stays visibly pressed while
            // the fade runs.
            GUI.DrawTexture(buttonRect, buttonStyle.active.background, ScaleMode.StretchToFill, true);
        }
        else if (GUI.Button(buttonRect, string.Empty, buttonStyle) && !difficultyPicked)
        {
            Game.SoundManager.PlayRandom(startButtonSounds);
			
			difficultyPicked = true;
            Game.Difficulty = difficulty;

            bool transitionStarted = false;

            if (fadeOutFx != null)
            {
                GameObject fade = Instantiate(fadeOutFx) as GameObject;
                ScreenFade sf = fade.GetComponent(typeof(ScreenFade)) as ScreenFade;

                if (sf != null)
                {
                    transitionStarted = true;
                    Game.SoundManager.StopMusic(sf.duration);

                    // StartGame is invoked by name, so renaming it breaks the delayed load; the
                    // extra 0.5 s lets the screen sit fully faded before the scene changes.
                    Invoke("StartGame", sf.duration + 0.5f);
                }
            }

            // Without a fade prefab carrying a ScreenFade, the game scene loads immediately.
            if (!transitionStarted)
            {
                StartGame();
            }

            PopGuiMatrix();
            return true;
        }

        PopGuiMatrix();
        return false;
    }

    private void StartGame()
    {
        Application.LoadLevel("garden");
    }
    #endregion

    #region RandomAnim coroutines
    /// <summary>
    /// Swaps each slot with one picked from the whole array; Random.Range with ints excludes the
    /// upper bound, so j is always a valid index.
    /// </summary>
    public static void ShuffleInPlace<T>(T[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            int j = UnityEngine.Random.Range(0, array.Length);
            T temp = array[j];
            array[j] = array[i];
            array[i] = temp;
        }
    }

    /// <summary>
    /// Returns the identity index list; for example, size 3 gives {0, 1, 2}.
    /// </summary>
    public static int[] FillArray(int size)
    {
        int[] array = new int[size];

        for (int i = 0; i < size; i++)
        {
            array[i] = i;
        }

        return array;
    }

    private IEnumerator DoRandomAnims()
    {
        Debug.Log("Starting RandomAnims CoRoutine");

        yield return new WaitForSeconds(initialRandomAnimDelay);

        int[] animIndexArray = FillArray(randomAnims.Length);

        // With no clips, the coroutine ends after the initial delay.
        if (animIndexArray.Length == 0)
        {
            yield break;
        }

        while (true)
        {
            // Each round plays every clip exactly once in a new order before reshuffling.
            ShuffleInPlace(animIndexArray);

            for (int i = 0; i < animIndexArray.Length; ++i)
            {
                string anim = randomAnims[animIndexArray[i]].name;
                animation.Play(anim, AnimationPlayMode.Mix);

                yield return new WaitForSeconds(Random.Range(minRandomAnimInterval, maxRandomAnimInterval));
            }
        }
    } 
    #endregion
}
