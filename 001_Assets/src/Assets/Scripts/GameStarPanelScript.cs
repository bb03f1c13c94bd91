using System;
using UnityEngine;

// Панель звёзд на экране игры; строка текстуры фона выбирается по номеру комнаты
[Serializable]
public class GameStarPanelScript : StarPanelScript
{
	private float texTileY = 1;

	public override void Awake()
	{
		base.Awake();
		SetStarsInfo(0.15f, 0.75f, 0.1f, 0.5f);
	}

	public virtual void SetTexTileY(float value)
	{
		texTileY = value;
	}

	public virtual void SetTexTile(int roomId)
	{
		SetTexCoord(0.0f, 1.0f - roomId * texTileY, 1.0f, 1.0f - (roomId - 1) * texTileY);
	}
}
