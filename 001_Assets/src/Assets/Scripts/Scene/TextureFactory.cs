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
		int num = 0;
		while (num < textures.length)
		{
			Texture2D texture2D = textures[num] as Texture2D;
			if (texture2D.name == textureName)
			{
				return texture2D;
			}
			num++;
		}
		Texture2D texture2D2 = Resources.Load(texturePath + textureName, typeof(Texture2D)) as Texture2D;
		if (!texture2D2 && (bool)localization)
		{
			texture2D2 = Resources.Load(texturePath + localization.GetDir() + textureName, typeof(Texture2D)) as Texture2D;
		}
		if ((bool)texture2D2)
		{
			textures.Add(texture2D2);
		}
		return texture2D2;
	}

	public virtual void Main()
	{
	}
}
