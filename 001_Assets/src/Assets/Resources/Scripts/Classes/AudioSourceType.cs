/*
 * Serializable enum with three values, the first being None.
 */
using System;

[Serializable]
public enum AudioSourceType
{
	None,
	Sound,
	Music
}
