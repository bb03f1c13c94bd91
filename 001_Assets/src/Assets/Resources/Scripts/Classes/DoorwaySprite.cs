/*
 * Serializable enum with six values, starting with Door and ending with Handle.
 */
using System;

[Serializable]
public enum DoorwaySprite
{
	Door,
	Plate,
	Star,
	HookUp,
	HookDown,
	Handle
}
