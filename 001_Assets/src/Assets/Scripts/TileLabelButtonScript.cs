using System;
using UnityEngine;

// Кнопка с надписью; строка текстуры выбирается по номеру комнаты
[Serializable]
public class TileLabelButtonScript : LabelButtonScript
{
	public virtual void SetTileForButton(int roomId)
	{
		SetTexTile(roomId);
		SetRelativeWidthFromTexture();
		ReplaceCaptionInCenter();
	}
}
