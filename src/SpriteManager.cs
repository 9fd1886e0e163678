using UnityEngine;
using System.Collections.Generic;

public class SpriteManager : MonoBehaviour
{
	private List<SpriteRenderer> spriteRenderers;
	
	// Singleton
	private static SpriteManager instance = null;
		
	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		
		spriteRenderers = new List<SpriteRenderer>();
		
		// Gather all sprite renderers attached to the manager or its children.
		Component[] components = GetComponentsInChildren(typeof(SpriteRenderer));
		foreach (Component component in components)
			spriteRenderers.Add(component as SpriteRenderer);
		
		SpriteRenderer immediateSpriteRenderer = GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
		if (immediateSpriteRenderer && !spriteRenderers.Contains(immediateSpriteRenderer))
			spriteRenderers.Add(immediateSpriteRenderer);
	}
	
	private void OnApplicationQuit ()
	{
		instance = null;
	}

	/// <summary>
	/// Gets the GFX renderer id and sprite id of the given sprite texture.
	/// </summary>
	/// <returns><c>true</c>, if GFX handles was gotten, <c>false</c> otherwise.</returns>
	public static bool GetGFXHandles(Texture2D spriteTexture, out int rendererId, out int spriteId)
	{
		for (int i = 0; i < instance.spriteRenderers.Count; ++i)
		{
			SpriteRenderer spriteRenderer = instance.spriteRenderers[i];
			int spriteIndex = spriteRenderer.Atlas.GetIndexOf(spriteTexture);
			if (spriteIndex != -1)
			{
				rendererId = i;
				spriteId = spriteIndex;
				return true; // found!
			}
		}
		
		rendererId = -1;
		spriteId = -1;
		return false; // not found
	}
	
	public static void Draw(int rendererId, SpriteRenderInfo spriteInfo)
	{
		instance.spriteRenderers[rendererId].Add(spriteInfo);
	}
}
