/*
 * Serializable enum of thirteen ordered steps, from Init through End.
 */
using System;

[Serializable]
public enum FirstClipState
{
	Init,
	ShowBell,
	ZoomRoom,
	BlinkEyes,
	LightUp,
	Wonder,
	StartThink,
	Think,
	EndThink,
	Jump,
	Rope,
	LightDown,
	End
}
