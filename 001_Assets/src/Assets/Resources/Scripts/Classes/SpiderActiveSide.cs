/*
 * Serializable enum with two values: Top and Bottom.
 */
using System;

[Serializable]
public enum SpiderActiveSide 
{
	Top,
	Bottom
}
