/*
 * Serializable enum of three values: Idle, Burn and ElectricShock.
 */
using System;

[Serializable]
public enum SpiderBodyAnimation 
{
	Idle, 
	Burn,
	ElectricShock
}
