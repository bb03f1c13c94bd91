/*
 * Serializable enum of four values, from ToRope through ToFly.
 */
using System;

[Serializable]
public enum SpiderFaceOrientation
{
	ToRope,
	FromRope,
	Down,
	ToFly
}
