/*
 * Serializable enum of nine values, from Idle through HeadStars.
 */
using System;

[Serializable]
public enum SpiderState {
	Idle,
	Climb,
	Hang,
	Fall,
	ElectricShock,
	MoveToPoint,
	Sleep,
	Sticked,
	HeadStars
}
