/*
 * Serializable enum of twenty-two values, with Idle first and End as the last member.
 */
using System;

[Serializable]
public enum SpiderFaceAnimation 
{
	Idle,
	Climb,
	ElectricShock,
	Burn,
	Happy,
	LookAround,
	Slob,
	Blink,
	CalmMove,
	CalmClimb,
	Fool,
	Bubble,
	Attack,
	Fall,
	Flying,
	StartSleep,
	Sleep,
	Yawn,
	Stick,
	Sticked,
	Gum,
	End
}
