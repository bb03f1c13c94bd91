/*
 * Caches Texture2D assets by name in a persistent singleton. A lookup scans the cache first. On a
 * miss it loads from Resources at the path plus name, and then tries the localization directory.
 * Only loads that succeed are cached.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class TextureFactory : MonoBehaviour
{
	private UnityScript.Lang.Array textures;

	private Localization localization;

	[NonSerialized]
	private static TextureFactory instance;

	public static TextureFactory GetInstance()
	{
		return instance;
	}

	public virtual void Awake()
	{
		if (instance != null && instance != this)
		{
			UnityEngine.Object.Destroy(gameObject);
			return;
		}
		instance = this;
		textures = new UnityScript.Lang.Array();
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	public virtual void Start()
	{
		localization = Localization.GetInstance();
	}

	public virtual void ClearTextures()
	{
		textures.Clear();
	}

	public virtual Texture2D FindOrCreateTexture(string textureName, string texturePath)
	{
		int index = 0;
		while (index < textures.length)
		{
			Texture2D cachedTexture = textures[index] as Texture2D;
			// Matches on name only, so a later request with the same name but a different path
			// returns the cached texture.
			if (cachedTexture.name == textureName)
			{
				return cachedTexture;
			}
			index++;
		}
		Texture2D texture = Resources.Load(texturePath + textureName, typeof(Texture2D)) as Texture2D;
		// The localized fallback works only after Start has fetched the localization.
		if (!texture && localization)
		{
			texture = Resources.Load(texturePath + localization.GetDir() + textureName, typeof(Texture2D)) as Texture2D;
		}
		if (texture)
		{
			textures.Add(texture);
		}
		return texture;
	}

	public virtual void Main()
	{
	}
}
