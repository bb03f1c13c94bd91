using System;
using UnityEngine;

// Кнопка с надписью; строка текстуры выбирается по номеру комнаты
[Serializable]
public class TileLabelButtonScript : LabelButtonScript
{
	private float texTileY = 1;

	public virtual void SetTexTileY(float value)
	{
		texTileY = value;
	}

	public virtual void SetTileForButton(int roomId)
	{
		SetTexCoord(0.0f, 1.0f - roomId * texTileY, 1.0f, 1.0f - (roomId - 1) * texTileY);
		SetRelativeWidthFromTexture();
		ReplaceCaptionInCenter();
	}
}
