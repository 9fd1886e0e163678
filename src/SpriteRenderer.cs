/*
 * SpriteRenderInfo describes one quad to draw in the current frame. SpriteRenderer gathers the
 * infos passed to Add during the frame, and in LateUpdate sorts them by layer and then creation
 * order, writes them into preallocated vertex, UV and colour arrays, and uploads the result to its
 * own mesh with the atlas material. The list is then emptied, so sprites must be added again every
 * frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpriteRenderInfo
{
	private static int nextSortIndex = 0;
	
	public int Layer;
	public int TextureId;
	
	public Matrix4x4 Transform = Matrix4x4.identity;
	public Vector3 Offset = Vector3.zero;
	public Color Color = Color.white;

	private int sortIndex;
	public int SortIndex
	{
		get { return sortIndex; }
	}

	public SpriteRenderInfo()
	{
		// Each new info takes the next creation number modulo 999999, so the counter wraps back to
		// 0 once it reaches 999999.
		sortIndex = ++nextSortIndex % 999999;
	}
}

class SortSpritesByLayer : IComparer<SpriteRenderInfo>
{
	/// <summary>
	/// Orders lower Layer first and breaks ties by creation order. For example, layer 2 sorts
	/// before layer 5.
	/// </summary>
	public int Compare(SpriteRenderInfo x, SpriteRenderInfo y)
	{
		if (x.Layer > y.Layer)
			return 1;
		if (x.Layer < y.Layer)
			return -1;
		
		if (x.SortIndex > y.SortIndex)
			return 1;
		if (x.SortIndex < y.SortIndex)
			return -1;
		
		return 0;
	}
}

[RequireComponent(typeof(SpriteAtlas))]
public class SpriteRenderer : MonoBehaviour
{
	private SpriteAtlas atlas;
	private MeshRenderer meshRenderer;
	private MeshFilter meshFilter;
	private List<SpriteRenderInfo> sprites;
	private SortSpritesByLayer spriteSorter;
	
	private Vector3[] vertices;
	private Vector2[] uv;
	private Color[] colors;
	private int[] triangles;
	
	private bool needSorting;
	private int capacity;
	
	private Vector3[] quadVertices;

	public SpriteAtlas Atlas
	{
		get { return atlas; }
	}
		
	public int defaultPoolSize = 20;
	
	public int Capacity
	{
		get { return capacity; }
		set
		{
			// Capacity only grows; a smaller value is ignored. Growing reallocates the arrays and
			// drops their contents, which are rebuilt every frame anyway.
			if (value <= capacity) return;
			
			capacity = value;
			ReallocQuads(capacity);
		}
	}
	
	void ReallocQuads(int count)
	{
		vertices = new Vector3[4 * count];
		uv = new Vector2[4 * count];
		colors = new Color[4 * count];
		triangles = new int[6 * count];
		
		int v = 0;
		int t = 0;
		
		for (int i = 0; i < count; ++i)
		{
			// Each quad uses its four vertices as the two triangles (0, 3, 1) and (1, 3, 2). This
			// index buffer stays fixed between reallocations.
			triangles[t]     = v;
			triangles[t + 1] = v + 3;
			triangles[t + 2] = v + 1;
			triangles[t + 3] = v + 1;
			triangles[t + 4] = v + 3;
			triangles[t + 5] = v + 2;
			
			v += 4;
			t += 6;
		}
	}
	
	
	void Awake()
	{
		spriteSorter = new SortSpritesByLayer();
		
		sprites = new List<SpriteRenderInfo>();
		quadVertices = new Vector3[4];
		// A unit square in the XZ plane centred on the origin. Its corner order matches the UV
		// corners set in UpdateVertexBuffer.
		quadVertices[0] = new Vector3(-0.5f, 0.0f,  0.5f);
		quadVertices[1] = new Vector3(-0.5f, 0.0f, -0.5f);
		quadVertices[2] = new Vector3( 0.5f, 0.0f, -0.5f);
		quadVertices[3] = new Vector3( 0.5f, 0.0f,  0.5f);
	}

	// Use this for initialization
	void Start ()
	{
		// The vertices are already in world space, so the renderer object is kept at the origin
		// with no rotation.
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		
		atlas = GetComponent(typeof(SpriteAtlas)) as SpriteAtlas;
		
		meshFilter = gameObject.AddComponent("MeshFilter") as MeshFilter;
		meshRenderer = gameObject.AddComponent("MeshRenderer") as MeshRenderer;
		meshRenderer.material = atlas.Material;

		Capacity = defaultPoolSize;
	}
	
	public void Add(SpriteRenderInfo sprite)
	{
		sprites.Add(sprite);
		
		// Sorting is skipped only while every added entry shares the first entry's creation
		// number.
		if (!needSorting && sprites.Count > 1)
			needSorting = (sprites[0].SortIndex != sprite.SortIndex);
	}

	void UpdateVertexBuffer(List<SpriteRenderInfo> sortedList)
	{
		if (sortedList.Count > Capacity)
			Capacity = sortedList.Count + 20;
		
		for (int i = 0; i < sortedList.Count; ++i)
		{
			SpriteRenderInfo spriteInfo = sortedList[i];
			int vertexIndex = 4 * i;
			
			for (int p = 0; p < 4; ++p)
				vertices[vertexIndex + p] = spriteInfo.Transform.MultiplyPoint(quadVertices[p]) + spriteInfo.Offset;
			
			Rect spriteRect = atlas.atlasUV[spriteInfo.TextureId];
			uv[vertexIndex]   .x = spriteRect.xMin; uv[vertexIndex]   .y = spriteRect.yMax;
			uv[vertexIndex+1] .x = spriteRect.xMin; uv[vertexIndex+1] .y = spriteRect.yMin;
			uv[vertexIndex+2] .x = spriteRect.xMax; uv[vertexIndex+2] .y = spriteRect.yMin;
			uv[vertexIndex+3] .x = spriteRect.xMax; uv[vertexIndex+3] .y = spriteRect.yMax;
			
			colors[vertexIndex] = spriteInfo.Color;
			colors[vertexIndex + 1] = spriteInfo.Color;
			colors[vertexIndex + 2] = spriteInfo.Color;
			colors[vertexIndex + 3] = spriteInfo.Color;
		}
		
		// Unused quads collapse to the origin and so render nothing.
		for (int i = 4 * sortedList.Count; i < vertices.Length; ++i)
			vertices[i] = Vector3.zero;
	}
	
	void LateUpdate()
	{
		if (needSorting)
			sprites.Sort(spriteSorter);
		
		UpdateVertexBuffer(sprites);
		
		Mesh mesh = meshFilter.mesh;
		// Clearing first lets the vertex count change after a capacity grow without the old
		// triangles being checked against it.
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.triangles = triangles;
		mesh.uv = uv;
		
		sprites.Clear();
		needSorting = false;
	}
}
