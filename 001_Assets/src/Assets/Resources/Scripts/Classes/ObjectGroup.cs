/*
 * Serializable enum numbered from 1 to 3, so the default value 0 matches no member.
 */
using System;

[Serializable]
public enum ObjectGroup
{
	Menu = 1,
	Level = 2,
	Option = 3
}
