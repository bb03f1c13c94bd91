/*
 * Serializable enum with two values: FirstToLast and FirstToLastAndBack.
 */
using System;

[Serializable]
public enum PlaybackMethod
{
	FirstToLast,
	FirstToLastAndBack
}
