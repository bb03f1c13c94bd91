/*
 * Serializable enum of seven event values, from LevelLoaded through GameEnd.
 */
using System;

[Serializable]
public enum SceneObjectEvent
{
	LevelLoaded,
	GameStart,
	GameReset,
	GamePause,
	GameResume,
	CatchFly,
	GameEnd
}
