/*
 * Names the game's states; members take the values 0 to 5 in declaration order.
 */
using System;

[Serializable]
public enum GameState
{
	Init,
	Zoom,
	Play,
	Anim,
	Result,
	WaitForRestart
}
