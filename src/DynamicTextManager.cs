/*
 * Shows short-lived floating text labels from a fixed pool of TextElement slots that is built in
 * Start. Add claims the first inactive slot and fills it. Update moves each active slot and
 * expires it after its duration, and OnGUI draws the active ones after the base class applies
 * skin, depth and scaling. FromWorld turns a world position into a rect on the virtual screen for
 * use with Add. The single instance is exposed statically from Awake until the application quits.
 */
using System;
using UnityEngine;

public class DynamicTextManager : BaseGUI
{
    private static DynamicTextManager instance = null;

    /// <summary>
    /// Set in Awake and cleared in OnApplicationQuit, so it is null before any manager has awoken.
    /// </summary>
    public static DynamicTextManager Instance
    {
        get { return instance; }
    }

    [Serializable]
    public class TextElement
    {
        public string text = string.Empty;
        public UIManager.TextSize size = UIManager.TextSize.Normal;
        public float duration = 5;
        public bool fadeOut = true;
        public bool active;
        public Rect rect;
        public Vector2 velocity;
        public Color color;
        public Vector2 dropShadowOffset = new Vector2( 2, 2 );
        public Color dropShadowColor = Color.gray;

        /// <summary>
        /// Seconds after activation at which fading begins; Add sets it to three quarters of the
        /// duration.
        /// </summary>
        public float fadeStartTime;
        private float elapsed;
        /// <summary>
        /// Alpha taken from GUI.color on the first faded frame; zero means it has not been taken
        /// yet, which is why Reset clears it.
        /// </summary>
        private float startAlpha;
        public bool dropShadow;
        private Rect dropShadowRect;

        public TextElement()
        {
            Reset();
        }

        /// <summary>
        /// Only the timer and the captured alpha are cleared; Add overwrites every other field when
        /// the slot is reused.
        /// </summary>
        public void Reset()
        {
            elapsed = 0;
            startAlpha = 0;
        }

        public void Update()
        {
            // Move
            rect.x += ( velocity.x * Time.deltaTime );
            rect.y += ( velocity.y * Time.deltaTime );

            // Update timer
            elapsed += Time.deltaTime;
            // Expiry only clears active; the manager then skips the slot, and FindFreeElement may
            // hand it out again.
            if( elapsed >= duration )
                active = false;
        }

        public void Render()
        {
            // Fade
            Color renderColor = color;
            // Example: duration 4 gives fadeStartTime 3, so at elapsed 3.5 t is 0.5 and alpha is
            // half of startAlpha. Mathf.Lerp clamps t, so alpha stays at zero past the end, and
            // the fade starts from the GUI alpha rather than from color's own alpha.
            if( fadeOut && elapsed > fadeStartTime )
            {
                if( startAlpha <= 0 )
                    startAlpha = GUI.color.a;

                // Linear interpolation
                float t = ( elapsed - fadeStartTime ) / ( duration - fadeStartTime );
                renderColor.a = Mathf.Lerp( startAlpha, 0, t );
            }

            // Draw drop shadow with renderColor's alpha channel times our drop shadow color's alpha channel
            if( dropShadow )
            {
                Color localDropShadowColor = dropShadowColor;
                // Scaling the shadow alpha by the text alpha makes the shadow fade along with the
                // text.
                localDropShadowColor.a *= renderColor.a;

                dropShadowRect = rect;
                // Moving only xMin and yMin keeps xMax and yMax, so the shadow rect is shifted and
                // also narrowed by the offset.
                dropShadowRect.xMin += dropShadowOffset.x;
                dropShadowRect.yMin += dropShadowOffset.y;
                // The shadow is drawn first so the main text lands on top of it.
                Game.UI.Label( dropShadowRect, text, size, localDropShadowColor );
            }

            // Render the text (will apply color to style)
            Game.UI.Label( rect, text, size, renderColor );
        }
    }

    // Manager
    public TextElement[] elements;
    public int maxActiveElements = 10;

    void OnApplicationQuit()
    {
        instance = null;
    }

    // Converts a world position to a screen position
    public Rect FromWorld( Vector3 worldPos )
    {
        return FromWorld( worldPos, 300, 100 );
    }

    public Rect FromWorld( Vector3 worldPos, float width, float height )
    {
        // WorldToScreenPoint gives pixels with y counted up from the bottom. After the matrix, y
        // is flipped against the virtual screen height because GUI y runs down from the top, and
        // the rect is centred on the point. Example: width 300 and height 100 turn a transformed
        // point (400, 700) into a rect at (250, VirtualScreenHeight - 750).
        Vector3 nc = Game.UI.InvScaleMatrix * Camera.main.WorldToScreenPoint( worldPos );
        nc.x -= ( width / 2 );
        nc.y = UIManager.VirtualScreenHeight - nc.y - ( height / 2 );
        return new Rect( nc.x, nc.y, width, height );
    }

    /// <summary>
    /// Returns false and logs a warning when every slot is active, so the new text is dropped
    /// rather than replacing a visible one.
    /// </summary>
    public bool Add( string text, float duration, Rect rect, Vector2 velocity,
                        Color color, UIManager.TextSize size, bool fadeOut,
                        bool dropShadow, Vector2 dropShadowOffset, Color dropShadowColor )
    {
        // Find a free element
        TextElement textElem = FindFreeElement();
        if( textElem == null )
        {
            Debug.LogWarning( "Couldn't find a free text element. Raise maxActiveElements limit" );
            return false;
        }

        // Set all the values
        textElem.Reset();
        textElem.active = true;
        textElem.text = text;
        textElem.duration = duration;
        textElem.rect = rect;
        textElem.velocity = velocity;
        textElem.color = color;
        textElem.size = size;
        textElem.fadeOut = fadeOut;
        // Example: duration 2 starts the fade at 1.5 seconds, leaving the last half second to fade
        // out.
        textElem.fadeStartTime = 0.75f * duration;
        textElem.dropShadow = dropShadow;
        textElem.dropShadowOffset = dropShadowOffset;
        textElem.dropShadowColor = dropShadowColor;
        return true;
    }

    /// <summary>
    /// Linear scan that returns the lowest-indexed inactive slot, or null when all are active.
    /// </summary>
    TextElement FindFreeElement()
    {
        // Find an element that is free
        for( int i = 0; i < elements.Length; ++i )
            if( !elements[i].active )
                return elements[i];

        // Every element is taken
        return null;
    }

    /// <summary>
    /// Slots are only deactivated here; their fields are reset when Add reuses them.
    /// </summary>
    public void Clear()
    {
        foreach( TextElement t in elements )
            t.active = false;
    }

    void Awake()
    {
        instance = this;

        // We need "absolute" screen space positions to make our scaling work properly
        useGUILayout = false;
    }

    /// <summary>
    /// Builds the pool here, replacing whatever array was assigned, so the pool size is
    /// maxActiveElements as it stands when Start runs.
    /// </summary>
    void Start()
    {
        // Load the manager
        elements = new TextElement[maxActiveElements];
        for( int i = 0; i < elements.Length; ++i )
            elements[i] = new TextElement();
    }

    void Update()
    {
        // Update active elements
        foreach( TextElement textElem in elements )
        {
            if( !textElem.active )
                continue;

            textElem.Update();
        }
    }

    protected override void OnGUI()
    {
        // The base call applies the skin, depth and resolution scaling before any label is drawn.
        base.OnGUI();

        foreach( TextElement textElem in elements )
        {
            if( !textElem.active )
                continue;

            textElem.Render();
        }
    }
}
