/*
 * Holds motion, fade and timing values for a falling star sprite.
 */
using UnityEngine;
using System;

[Serializable]
public class FallingStarScript : AnimSpriteScript {

	public float lifeTime;
	public float vel;
	public float angVel;
	public float transparency;
	public float hideTime;
}
