using UnityEngine;

// Animates a sprite by drawing frames as sequential offsets
// of a texture.  Assumes all frames are in a straight line.
public class AnimatedSprite : MonoBehaviour
{
    public float frameSize = 0.33f;
    public int frameCount = 2;
    public int fps = 24;

    private float timePerFrame;
    private float elapsedTime;
    private int frame;

    public int Frame
    {
        get { return frame; }
        set
        {
            frame = value % frameCount;
            Vector2 offset = renderer.material.mainTextureOffset;
            offset.x = -frame * frameSize; // Offset in the opposite direction seems correct
            renderer.material.mainTextureOffset = offset;
        }
    }

    // Use this for initialization
    void Start()
    {
        Frame = 0;
        elapsedTime = 0.0f;
        timePerFrame = 1.0f / fps;
    }

    // Update is called once per frame
    void Update()
    {
        elapsedTime += Time.deltaTime;
        while( elapsedTime >= timePerFrame )
        {
            elapsedTime -= timePerFrame;
            ++Frame;
        }
    }
}
