/*
 * Shared GUI helper: it maps a 640×960 virtual layout to the real screen with a scale matrix,
 * keeps a stack for saving and restoring GUI.matrix, picks fonts by TextSize, and plays activation
 * and deactivation sounds. Both Label overloads reuse one GUIStyle, so each call overwrites the
 * previous color and font before drawing.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour
{
    public const float VirtualScreenWidth = 640;
    public const float VirtualScreenHeight = 960;

	public static Rect VirtualScreenRect = new Rect(0, 0, VirtualScreenWidth, VirtualScreenHeight);
    
	public Font smallFont;
    public Font normalFont;
    public Font bigFont;
    public Font hugeFont;

    public GUISkin skin;

    public AudioClip activationSound;
    public AudioClip deactivationSound;
    public bool soundEnabled = true;

    private bool updateUIScale = true;
    private Matrix4x4 scaleMatrix = Matrix4x4.identity;
    private Matrix4x4 invScaleMatrix = Matrix4x4.identity;

    /// <summary>
    /// Created in Awake, so a subclass overriding Awake must call the base before pushing; each
    /// push needs a matching pop.
    /// </summary>
    private Stack<Matrix4x4> guiMatrixStack;
 
    private GUIStyle labelStyle;

    public enum TextSize
    {
        Small, Normal, Big, Huge
    }

    public void PlayActivationSound()
    {
        if (soundEnabled)
            Game.SoundManager.Play(activationSound);
    }

    public void PlayDeactivationSound()
    {
        if (soundEnabled)
            Game.SoundManager.Play(deactivationSound);
    }

    public Matrix4x4 ScaleMatrix
    {
        get
        {
            // Computed on first access and then cached, except in the editor, where it is rebuilt
            // on every read so a resized game view is followed.
            if ((updateUIScale == true) || (Application.isEditor))
            {
                // For example, a 1280×1920 screen gives a scale of 2 on both axes; unequal ratios
                // stretch the layout.
                Vector3 scale = new Vector3(Screen.width / VirtualScreenWidth, Screen.height / VirtualScreenHeight, 1.0f);
                scaleMatrix = Matrix4x4.Scale(scale);

                invScaleMatrix = scaleMatrix.inverse;

                updateUIScale = false;
            }

            return scaleMatrix;
        }
    }

    public Matrix4x4 InvScaleMatrix
    {
        get
        {
            // Stays identity until ScaleMatrix has been read once.
            return invScaleMatrix;
        }
    }

    public void ApplyResolutionScaling()
    {
        GUI.matrix = ScaleMatrix;
    }

    public void PushGuiMatrix()
    {
        guiMatrixStack.Push(GUI.matrix);
    }

    public void PopGuiMatrix()
    {
        GUI.matrix = guiMatrixStack.Pop();
    }

    protected virtual void Awake()
    {
        guiMatrixStack = new Stack<Matrix4x4>();
    }

    void Start()
    {
        skin.font = normalFont;        
    }
	
	public Font GetFont(TextSize textSize)
    {	
		switch (textSize)
		{
			case TextSize.Huge: 
				return hugeFont;
								
			case TextSize.Big:
				return bigFont;
			
			case TextSize.Small:
				return smallFont;
				
			// Normal and any unlisted value fall back to normalFont.
			default:
				return normalFont;
		}
	}
	
	private void SetLabelStyle(TextSize textSize, Color color)
	{
		if (labelStyle == null)
		{
			labelStyle = new GUIStyle();
		}
		
		labelStyle.alignment = TextAnchor.MiddleCenter;
		labelStyle.normal.textColor = color;
        labelStyle.font = GetFont(textSize);
	}
    
	public void Label(Rect rect, string text, TextSize textSize, Color color)
    {
		SetLabelStyle(textSize, color);		
        GUI.Label(rect, text, labelStyle);
    }

	public void Label(string text, TextSize textSize, Color color, params GUILayoutOption[] options)
    {
		SetLabelStyle(textSize, color);
        GUILayout.Label(text, labelStyle, options);
    }
}
