/*
 * Serializable enum with two values: Left and Right.
 */
using System;

[Serializable]
public enum SpiderLegSideType
{
	Left,
	Right
}
