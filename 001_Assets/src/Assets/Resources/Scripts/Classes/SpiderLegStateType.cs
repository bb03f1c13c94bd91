/*
 * Serializable enum SpiderLegState with five values, from Default through KeepInPoint.
 */
using System;

[Serializable]
public enum SpiderLegState
{
	Default,
	StretchToPoint,
	StretchByRope,
	HangingOnRope,
	KeepInPoint
}
