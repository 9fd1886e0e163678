/*
 * Draws a textured quad through a shared batched renderer, not through its own mesh. Start asks
 * SpriteManager which renderer and atlas slot hold the texture, and each Update submits the
 * current transform as a SpriteRenderInfo through SpriteManager.Draw. An optional trail keeps a
 * ring buffer of recent poses, dropped at a fixed interval. Each pose is drawn as a smaller,
 * fainter copy one layer value below the sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Sprite : MonoBehaviour
{
	public int layer = 0;            // Layer must be in range of [0 ... 255].
									 // Lower values are closer to camera, higher are farther.
	
	public Vector3 offset = Vector3.zero;
	public Color color = Color.white;
	
	public Texture2D texture;
	
	private int rendererId = -1;
	private SpriteRenderer spriteRenderer;
	/// <summary>
	/// Created in Awake so that RenderColor and Alpha can be used before Start. Start then
	/// overwrites the color with the color field.
	/// </summary>
	private SpriteRenderInfo renderInfo;
	
	public int RendererId
	{
		get { return rendererId; }
	}
	
	public Color RenderColor
	{
		get { return renderInfo.Color; }
		set { renderInfo.Color = value; }
	}
	
	public float Alpha
	{
		get { return renderInfo.Color.a; }
		set { renderInfo.Color.a = value; }
	}
	
	public bool forceZeroY = true;

    public float trailStartAlpha = 0.15f;
    public float trailNextAlphaFactor = 0.75f;
    public float trailScaleFactor = 0.9f;
	public float trailNodeDropInterval = 0.10f;
	public int trailSpriteCount = 0;
	public bool trailAlwaysOn = false;

	public class TrailSpriteRenderInfo : SpriteRenderInfo
	{
		public Vector3 Scale = Vector3.one;
	}
	
	private TrailSpriteRenderInfo[] trailSprites = null;
	public class TrailNode
	{
		public Vector3 Position = Vector3.zero;
		public Quaternion Rotation = Quaternion.identity;
	}
	
	/// <summary>
	/// A fixed-capacity ring buffer. Nodes are preallocated and overwritten, startIndex points at
	/// the newest node, and enumeration runs from newest to oldest.
	/// </summary>
	public class TrailNodeList : IEnumerable<TrailNode>
	{
		private TrailNode[] nodes;
		private int count = 0;
		private int startIndex = -1;
		
		public TrailNodeList(int capacity)
		{
			nodes = new TrailNode[capacity];
			for (int i = 0; i < capacity; ++i)
				nodes[i] = new TrailNode();
		}
		
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		
		private int Wrap(int index)
		{
			return index % nodes.Length;
		}
		
		public void Add(Vector3 position, Quaternion rotation)
		{
			// The first add after Clear moves startIndex from -1 to 0. With capacity 3, writes go
			// to slots 0, 1, 2, 0, overwriting the oldest, and count stops at 3.
			startIndex = Wrap(startIndex + 1);
			
			TrailNode node = nodes[startIndex];
			node.Position = position;
			node.Rotation = rotation;
			
			if (count < nodes.Length)
				++count;
		}
		
		public int Count
		{
			get { return count; }
		}
		
		public TrailNode At(int index)
		{
			return nodes[Wrap(index)];
		}
		
		public TrailNode First
		{
			get { return At(startIndex); }
		}
		
		public void Clear()
		{
			count = 0;
			startIndex = -1;
		}
		
		public IEnumerator<TrailNode> GetEnumerator()
		{
			// Adding nodes.Length keeps the index non-negative for the modulo. With capacity 3,
			// startIndex 0 and count 3, the raw indices 3, 2, 1 wrap to slots 0, 2, 1.
			for (int i = 0; i < count; ++i)
				yield return At(nodes.Length + startIndex - i);
		}
	}
	
	private TrailNodeList trailNodes;
	private float nextTrailNodeDropTime = 0.0f;
	private bool showTrail = false;
	
    void Awake()
    {
        renderInfo = new SpriteRenderInfo();
    }

	// Use this for initialization
	void Start () {
		// On failure the component disables itself, so Update never draws with renderer id -1.
		if (!SpriteManager.GetGFXHandles(texture, out rendererId, out renderInfo.TextureId))
		{
			Debug.LogError("Failed to get valid sprite GFX handles for " + gameObject.name);
			enabled = false;
		}
 
		renderInfo.Layer = layer;
		renderInfo.Offset = offset;
		renderInfo.Color = color;
		
		// Snaps the sprite onto the ground plane once, at Start.
		if (forceZeroY)
			transform.position = new Vector3(transform.position.x, 0.0f, transform.position.z);
		
		// Reset before InitTrail so its ShowTrail assignment counts as a change and seeds the
		// trail.
		showTrail = false;
		nextTrailNodeDropTime = 0.0f;
		InitTrail();
	}
	
	public bool ShowTrail
	{
		get { return showTrail; }
		set
		{
			// Any toggle clears the history. Turning the trail on seeds it with the current pose.
			if (showTrail != value)
			{
				showTrail = value;
				if (trailNodes != null)
				{
					trailNodes.Clear();					
					if (showTrail)
						trailNodes.Add(transform.position, transform.rotation);
				}
			}
		}
	}
	
	public void InitTrail()
	{
		if (trailSpriteCount <= 0)
			return;
		
		// The arrays are rebuilt only when the count changes. The node list has the same capacity,
		// so UpdateTrail's index never runs past trailSprites.
		if (trailSprites == null || trailSprites.Length != trailSpriteCount)
		{
			trailSprites = new TrailSpriteRenderInfo[trailSpriteCount];
			
			for (int i = 0; i < trailSprites.Length; ++i)
				trailSprites[i] = new TrailSpriteRenderInfo();
			
			trailNodes = new TrailNodeList(trailSprites.Length);
		}
		
		Vector3 scale = transform.localScale;
		int layer = renderInfo.Layer;
		float nextAlpha = trailStartAlpha;
		
		// Copy i gets alpha trailStartAlpha × factor^i and scale localScale × trailScaleFactor^i.
		// With the defaults the alphas are 0.15, 0.1125, about 0.084 and so on.
		for (int i = 0; i < trailSprites.Length; ++i)
		{
			TrailSpriteRenderInfo trailSprite = trailSprites[i];
			trailSprite.TextureId = renderInfo.TextureId;
			trailSprite.Color = new Color(renderInfo.Color.r, renderInfo.Color.g, renderInfo.Color.b, nextAlpha);
			trailSprite.Layer = layer - 1;
			trailSprite.Offset = renderInfo.Offset;
			trailSprite.Scale = scale;
			
			scale *= trailScaleFactor;
			nextAlpha *= trailNextAlphaFactor;
		}
		
		ShowTrail = trailAlwaysOn;
	}
	
	public void UpdateTrail()
	{
		// Drops at most one node per interval. Nodes come newest first, so the newest pose gets
		// the largest and most opaque copy.
		if (nextTrailNodeDropTime < Time.time)
		{
			trailNodes.Add(transform.position, transform.rotation);
			nextTrailNodeDropTime = Time.time + trailNodeDropInterval;        		    
		}
		
		int i = 0;
		foreach (TrailNode node in trailNodes)
		{
			TrailSpriteRenderInfo trailSprite = trailSprites[i];
			trailSprite.Transform.SetTRS(node.Position, node.Rotation, trailSprite.Scale);
			SpriteManager.Draw(RendererId, trailSprite);
			
			++i;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Copies the Unity transform into the matrix each frame. The renderer needs it again every
		// frame because it clears its list after drawing.
		renderInfo.Transform.SetTRS(transform.position, transform.rotation, transform.localScale);
		SpriteManager.Draw(RendererId, renderInfo);
        if (ShowTrail)
            UpdateTrail();
	}
}
