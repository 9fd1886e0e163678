/*
 * Holds the packed atlas texture, the UV rect of each source sprite and the material for drawing
 * it. If no material is assigned, Start builds one from the Sprite shader with the atlas as its
 * main texture.
 */
using UnityEngine;

public class SpriteAtlas : MonoBehaviour
{
	public int maxAtlasSize = 1024;
	public int atlasPadding = 10;
	public bool compress = true;
	
	public Texture2D[] sprites;
	public Texture2D atlasTexture;
	public Rect[] atlasUV;
	public Material material;
	
	public Material Material
	{
		get { return material; }
		set { material = value; }
	}
	
	// Use this for initialization
	void Start ()
	{
		if (!material)
		{
			material = new Material(Shader.Find("Sprite"));
			material.mainTexture = atlasTexture;
		}
	}
	
	/// <summary>
	/// Compares by reference. The returned index is used as the slot in atlasUV, and -1 means the
	/// texture is not in this atlas.
	/// </summary>
	public int GetIndexOf(Texture2D spriteTexture)
	{
		for (int i = 0; i < sprites.Length; ++i)
		{
			if (sprites[i] == spriteTexture)
				return i;
		}
		
		return -1;
	}
}
