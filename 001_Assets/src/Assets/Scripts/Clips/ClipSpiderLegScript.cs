/*
 * Poses a three-part sprite leg with two-bone inverse kinematics. Awake builds the upper, lower
 * and tip sprites. SetContentSize fixes the part lengths in world units, and it must run before
 * posing because SetFootToPoint does nothing while worldLegLength is zero. MoveToPoint clamps a
 * target to the leg's reach and passes it to SetFootToPoint, which aims the leg and bends the knee
 * using angles from GetAngleAB.
 */
using UnityEngine;
using System;

[Serializable]
public class ClipSpiderLegScript : SceneObjectScript {

	public SpiderLegSideType sideType;
	private float worldPart1Length;
	private float worldPart2Length;
	private Vector2 secondLocalEndPosition;
	public float worldLegLength;

	public Sprite2DScript part1Sprite;
	public Sprite2DScript part2Sprite;
	public Sprite2DScript part3Sprite;

	public override void Awake()
	{
		base.Awake ();

		texturePath = "Texture/Game/Intro/";

		part1Sprite = AddSprite(typeof(Sprite2DScript), "intro_leg_a", 0.5f, 0, 0);
		part2Sprite = AddSprite(typeof(Sprite2DScript), "intro_leg_b", 0.5f, 0, 0);
		part3Sprite = AddSprite(typeof(Sprite2DScript), "intro_leg_c", 0.5f, 0, 0);
		// The tip is a child of the lower part, so the knee rotation set on part2 carries the tip
		// with it.
		part3Sprite.thisTransform.parent = part2Sprite.thisTransform;

		part1Sprite.SetZOrder(255);
		part2Sprite.SetZOrder(255);
		part3Sprite.SetZOrder(255);

		this.SetAnchorPoint(0.5f, 0);
	}
	/**
	 * Sets the size of content for SceneObject with a specified width and height.
	 * @param contentWidth 
	 * @param contentHeight  
	 * @param screenSize 
	 * @param orthoSize 
	 * @param screenRatio 
	 */
	public override void SetContentSize(float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio)
	{
		base.SetContentSize(contentWidth, contentHeight, screenSize, orthoSize, screenRatio);
		
		// Unity's object test is false until Awake has made the sprites, so an earlier call only
		// sizes the base object.
		if (part1Sprite)
		{
			part1Sprite.SetContentSize2D(contentWidth, contentHeight);
			part2Sprite.SetContentSize2D(contentWidth, contentHeight);
			// The lower part starts at the top of the upper part, which is the knee. The
			// quarter-height tip sits at the top of the lower part.
			part2Sprite.SetLocalPosition2D(0, contentHeight);
			part3Sprite.SetContentSize2D(contentWidth, contentHeight * 0.25f);
			part3Sprite.SetLocalPosition2D(0, contentHeight);
			
			worldPart1Length = Screen2D.OriginScreenToWorld(contentHeight);
			worldPart2Length = Screen2D.OriginScreenToWorld(contentHeight);
			secondLocalEndPosition = new Vector2(0, worldPart2Length);
			// Both parts get the same length, so full reach is twice one part: parts of 1 world
			// unit give a worldLegLength of 2.
			worldLegLength = worldPart1Length + worldPart2Length;
		}
	}

	public virtual void SetSide(SpiderLegSideType value)
	{
		sideType = value;
		// The tip is flipped for the side opposite to the one that flips the other two parts.
		part1Sprite.SetFlipX((value == SpiderLegSideType.Right));
		part2Sprite.SetFlipX((value == SpiderLegSideType.Right));
		part3Sprite.SetFlipX((value == SpiderLegSideType.Left));
	}

	public virtual void MoveToPoint(float localPointX, float localPointY, bool invert)
	{
		Vector2 point = new Vector2(localPointX, localPointY);
		Vector2 footPoint = new Vector2();

		// A target beyond reach is moved onto the circle of radius worldLegLength around the leg
		// origin. With the origin at (0,0) and a reach of 2, the target (4,0) gives the foot
		// (2,0).
		if ( Vector2.Distance(point, thisTransform.localPosition) <= worldLegLength ) footPoint = point;
			else footPoint = (Vector2)thisTransform.localPosition + ((point- (Vector2)thisTransform.localPosition).normalized * worldLegLength);
		
		SetFootToPoint(footPoint, invert);

	}

	public virtual float GetAngleAB(float a, float b, float c)
	{
		// Law of cosines: returns the angle in degrees between sides a and b, opposite side c.
		// Sides 1, 1 and 1 give acos(0.5) = 60.
		return Mathf.Acos((a*a + b*b - c*c) / (2*a*b))*Mathf.Rad2Deg;
	}

	public virtual void SetFootToPoint(Vector2 localPoint, bool invert)
	{
		if (worldLegLength > 0)
		{
			float sideScale = 1f;
			// Right gives +1 and Left gives -1, and invert flips the sign. The result sets which
			// way the hip and knee bend.
			if (sideType == SpiderLegSideType.Left) sideScale = -1f;
			if (invert) sideScale *= -1f;
			
			float tempHipipoze = Mathf.Min(Vector2.Distance( thisTransform.localPosition, localPoint), worldLegLength);
			// The distance is clamped between the part difference and the full length so the three
			// sides stay a possible triangle. At full reach with parts of 1 and 1, angle is 0 and
			// angle2 is 180, so the knee angle is 0 and the leg is straight.
			tempHipipoze = Mathf.Max(tempHipipoze, worldPart1Length-worldPart2Length);
			
			float angle = GetAngleAB(tempHipipoze, worldPart1Length, worldPart2Length);
			float angle2 = GetAngleAB(worldPart1Length, worldPart2Length, tempHipipoze);

			// The leg is first aimed along the root-to-target direction, and then the hip angle is
			// added on top of that heading.
			float rootAngle = 270+GFunc.Vector2ToAngle(localPoint - (Vector2)thisTransform.localPosition);
			
			thisTransform.localEulerAngles = new Vector3(thisTransform.localEulerAngles.x, thisTransform.localEulerAngles.y, rootAngle);

			float addRotZ = thisTransform.localEulerAngles.z + angle * -sideScale;
			thisTransform.localEulerAngles = new Vector3(thisTransform.localEulerAngles.x, thisTransform.localEulerAngles.y, addRotZ);
			
			float kolenoAngleZ = (180 - angle2) * sideScale;
			part2Sprite.thisTransform.localEulerAngles = new Vector3(part2Sprite.thisTransform.localEulerAngles.x, part2Sprite.thisTransform.localEulerAngles.y, kolenoAngleZ);
		}
	}
	
}
