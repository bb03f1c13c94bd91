/*
 * Serializable enum of three values: Init, Update and End.
 */
using System;

[Serializable]
public enum SceneObjectState
{
	Init,
	Update,
	End
}
