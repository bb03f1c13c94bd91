using System;
using UnityEngine;

// Панель звёзд на экране игры; строка текстуры фона выбирается по номеру комнаты
[Serializable]
public class GameStarPanelScript : StarPanelScript
{
	public override void Awake()
	{
		base.Awake();
		SetStarsInfo(0.15f, 0.75f, 0.1f, 0.5f);
	}
}
