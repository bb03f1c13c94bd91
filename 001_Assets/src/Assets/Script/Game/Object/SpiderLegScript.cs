/*
 * Drives one spider leg built from two hinged segments and positions its foot with two-bone
 * inverse kinematics. The foot target is in the same space as the leg's localPosition.
 * StretchToPoint, KeepInPoint, StretchByRope and HangRope only record a target, a legState and
 * tween timing (startMovePoint, moveTime, currentMoveTime); FixedUpdate then moves the foot a
 * little each physics step according to legState. Rope targets come from GetLocalPointOnRope,
 * which walks the spider's rope chain by chain. SetContentSize2D must run before any foot
 * placement, because it computes the world segment lengths that the kinematics and clamping use.
 */
using UnityEngine;

[System.Serializable]
public class SpiderLegScript : PhysicalObject2DScript {
	[HideInInspector]
	public SpiderScript spider;
	public PhysicalObject2DScript secondPart;
	[HideInInspector]
	public HingeJoint thisHingeJoint;
	[HideInInspector]
	private HingeJoint secondHingeJoint;
	[HideInInspector]
	public Sprite2DScript sprite1;
	[HideInInspector]
	public Sprite2DScript sprite2;
	[HideInInspector]
	public Sprite2DScript sprite3;
	public SpiderLegSideType sideType;
	public SpiderLegState legState;
	public float stepLength;
	private float passedStep;
	public bool holdRope;
	private bool moveWithShift;
	private float deltaDistance;
	private float moveTime;
	private float currentMoveTime;
	private Vector2 startMovePoint;
	private Vector2 chainOnRopeDir;
	public Vector2 pointOnRope;
	[HideInInspector]
	public float secondPartWidthScale;
	private float stretchSpeed;
	private Vector2 stretchPoint;
	private float stretchDistance;
	public bool haveStretchPoint;
	private float worldFirstPartLength;
	private float worldSecondPartLength;
	private Vector2 secondLocalEndPosition;
	public float worldLegLength;
	public Vector2 originLocalPosition;

	public override void Awake() {
		base.Awake();
		this.stretchSpeed = 0.5f;
		this.secondPartWidthScale = 1f;
		
		// Step length in world units: while the foot holds the rope, BendByDistance lets it use up
		// this much rope distance before it releases.
		this.stepLength = Screen2D.OriginScreenToWorld(15f);
		
		// The second segment hangs off this one through secondHingeJoint, pinned at the second
		// part's own pivot.
		this.secondPart = (this.AddObjectWithScript(typeof(PhysicalObject2DScript), false) as PhysicalObject2DScript);
		this.secondPart.SetAnchorPoint(0.1f, 0.5f);
		this.secondHingeJoint = (this.secondPart.gameObject.AddComponent(typeof(HingeJoint)) as HingeJoint);
		this.secondHingeJoint.axis = Vector3.forward;
		this.secondHingeJoint.anchor = Vector3.zero;
		this.secondHingeJoint.connectedBody = this.thisRigidbody;
		
		// Hinges turn about Vector3.forward, so both segments rotate only in the 2D plane.
		this.thisHingeJoint = (this.gameObject.AddComponent(typeof(HingeJoint)) as HingeJoint);
		this.thisHingeJoint.axis = Vector3.forward;
		
		// sprite1 draws the first segment and sprite2 the second. sprite3 is the foot:
		// SetContentSize2D moves it to the second segment's end, and FixedUpdate turns it to match
		// the rope.
		this.sprite1 = AddSprite("spider_h1", this.thisTransform);
		this.sprite2 = AddSprite("spider_h2", this.secondPart.thisTransform);
		this.sprite3 = AddSprite("spider_f", this.secondPart.thisTransform);
		this.sprite2.SetAnchorPoint(0.1f, 0.5f);
		
		this.SetAnchorPoint(0f, 0.5f);
		
		ResetObject();
	}
	
	public override void ResetObject()
	{
		// Left legs get only a lower bound of -30 degrees and right legs only an upper bound of
		// 30, so a leg can swing freely to one side only.
		this.thisHingeJoint.useLimits = true;
		JointLimits limits = this.thisHingeJoint.limits;
		if(this.sideType == SpiderLegSideType.Left) limits.min = -30;
		else limits.max = 30;
		this.thisHingeJoint.limits = limits;
	}
	
	private Sprite2DScript AddSprite(string texName, Transform transformParent)
	{
		Sprite2DScript tempSprite = (this.AddObjectWithScript(typeof(Sprite2DScript), false) as Sprite2DScript);
		tempSprite.SetAnchorPoint(0f, 0.5f);
		tempSprite.thisTransform.parent = transformParent;
		tempSprite.thisTransform.localPosition = Vector3.zero;
		tempSprite.SetTransparent(true);
		tempSprite.SetTexture(texName, "Texture/Game/Spider/");
		tempSprite.thisMeshRenderer.material.shader = Shader.Find("Transparent/Diffuse");
		return tempSprite;
	}
	
	public virtual void SetSide(SpiderLegSideType value)
	{
		this.sideType = value;
		// Each side flips a different sprite, and ResetObject reapplies the joint bound for the
		// new side.
		if(this.sideType == SpiderLegSideType.Right) this.sprite2.SetFlipY(true);
		else this.sprite3.SetFlipY(true);
		ResetObject();
	}
	
	/// <summary>
	/// The second segment starts at the first one's far end (local x = contentWidth). Its reach is
	/// 90% of its width: with width 100 and scale 1, first = W(100) and second = W(90), where W is
	/// the screen-to-world conversion.
	/// </summary>
	public override void SetContentSize2D(float contentWidth, float contentHeight) {
		base.SetContentSize2D(contentWidth, contentHeight);
		this.sprite1.SetContentSize2D(contentWidth, contentHeight);
		this.secondPart.SetContentSize2D(contentWidth*this.secondPartWidthScale, contentHeight);
		this.secondPart.SetLocalPosition2D(contentWidth, 0f);
		this.sprite2.SetContentSize2D(contentWidth*this.secondPartWidthScale, contentHeight);
		this.secondHingeJoint.anchor = Vector3.zero;
		
		this.worldFirstPartLength = Screen2D.OriginScreenToWorld(contentWidth);
		this.worldSecondPartLength = Screen2D.OriginScreenToWorld(contentWidth*this.secondPartWidthScale*0.9f);
		
		// The foot sprite is 1.3 times as wide as it is tall and sits exactly at the second
		// segment's reach point.
		this.sprite3.SetContentSize2D(contentHeight*1.3f, contentHeight);
		this.sprite3.SetWorldLocalPosition2D(this.worldSecondPartLength, 0f);
		this.secondLocalEndPosition = new Vector2(this.worldSecondPartLength, 0f);
		
		this.worldLegLength = this.worldFirstPartLength + this.worldSecondPartLength;
	}
	
	/// <summary>
	/// Mass is split evenly between the two segments; zero or negative values are ignored.
	/// </summary>
	public virtual void SetMass(float value)
	{
		if(value <= 0) return;
		float half = value/2;
		this.secondPart.thisRigidbody.mass = half;
		this.thisRigidbody.mass = half;
	}
	
	public virtual void SetOriginPosition(Vector2 value) {
		this.originLocalPosition = value;
	}
	/// <summary>
	/// Puts both segments back to their rest offsets and re-zeroes each hinge anchor at its part's
	/// pivot.
	/// </summary>
	public virtual void MoveToOriginPosition() {
		this.SetLocalPosition2D(this.originLocalPosition.x, this.originLocalPosition.y);
		this.thisHingeJoint.anchor = Vector3.zero;
		this.secondPart.SetLocalPosition2D(this.contentSize.x, 0f);
		this.secondHingeJoint.anchor = Vector3.zero;
	}
	
	/// <summary>
	/// Targets beyond reach are pulled onto the circle of radius worldLegLength around the leg
	/// root. With root (0,0), length 2 and target (3,4) at distance 5, stretchPoint becomes
	/// (1.2,1.6).
	/// </summary>
	public virtual void StretchToPoint(Vector2 localPoint, float moveT)
	{
		this.legState = SpiderLegState.StretchToPoint;
		this.moveTime = moveT;
		this.currentMoveTime = 0f;
		this.startMovePoint = GetLocalFootEndPoint();
		this.haveStretchPoint = true;
		
		if(Vector2.Distance(localPoint, (Vector2)this.thisTransform.localPosition) > this.worldLegLength)
			this.stretchPoint = (Vector2)this.thisTransform.localPosition + (localPoint - (Vector2)this.thisTransform.localPosition).normalized*this.worldLegLength;
		else this.stretchPoint = localPoint;
	}
	
	/// <summary>
	/// Reuses StretchToPoint's clamping, then switches state so that FixedUpdate moves the foot at
	/// a fixed speed instead of along a timed tween.
	/// </summary>
	public virtual void KeepInPoint(Vector2 localPoint)
	{
		StretchToPoint(localPoint, 0f);
		this.legState = SpiderLegState.KeepInPoint;
	}
	
	/// <summary>
	/// Forward kinematics: root position plus the rotated offset of the second part plus the
	/// twice-rotated foot offset. Scale is not applied.
	/// </summary>
	public virtual Vector2 GetLocalFootEndPoint()
	{
		Vector2 returnValue = (Vector2)this.thisTransform.localPosition;
		returnValue += (Vector2)(this.thisTransform.localRotation*this.secondPart.thisTransform.localPosition);
		returnValue += (Vector2)(this.thisTransform.localRotation*this.secondPart.thisTransform.localRotation*(Vector3)this.secondLocalEndPosition);
		return returnValue;
	}
	
	/// <summary>
	/// Law of cosines gives the angle between sides a and b, opposite side c, in degrees; for
	/// example a=3, b=4, c=5 gives 90. If the ratio falls outside [-1,1], Mathf.Acos returns NaN.
	/// </summary>
	public virtual float GetAngleAB(float a, float b, float c)
	{
		return Mathf.Acos((a*a + b*b - c*c)/(2*a*b))*Mathf.Rad2Deg;
	}
	
	public virtual void SetFootToPoint(Vector2 localPoint)
	{
		float spiderSideSign = 1f;
		if(this.sideType == SpiderLegSideType.Left) spiderSideSign = -1f;
		
		// Clamping dist between first minus second and the full length keeps the triangle
		// solvable.
		float dist = Mathf.Min(Vector2.Distance((Vector2)this.thisTransform.localPosition, localPoint), this.worldLegLength);
		dist = Mathf.Max(dist, this.worldFirstPartLength - this.worldSecondPartLength);
		// alpha is the hip angle between the target line and the first segment, and beta is the
		// knee angle. With both segments 1 and dist √2, alpha=45 and beta=90.
		float alpha = GetAngleAB(dist, this.worldFirstPartLength, this.worldSecondPartLength);
		float beta = GetAngleAB(this.worldFirstPartLength, this.worldSecondPartLength, dist);
		float angleToPoint = GFunc.Vector2ToAngle(localPoint - (Vector2)this.thisTransform.localPosition);
		
		Vector3 angles = this.thisTransform.localEulerAngles;
		angles.z = angleToPoint;
		this.thisTransform.localEulerAngles = angles;
		// Right legs subtract alpha and left legs add it, so the two sides bend their knees in
		// opposite directions.
		float bentAngle = this.thisTransform.localEulerAngles.z + alpha*-spiderSideSign;
		angles = this.thisTransform.localEulerAngles;
		angles.z = bentAngle;
		this.thisTransform.localEulerAngles = angles;
		Vector3 secondAngles = this.secondPart.thisTransform.localEulerAngles;
		// The second segment's angle is relative to the first, so 180-beta unfolds the knee; in
		// the example above it becomes 90 times the side sign.
		secondAngles.z = (180f - beta)*spiderSideSign;
		this.secondPart.thisTransform.localEulerAngles = secondAngles;
	}
	
	/// <summary>
	/// Reaches toward the rope point dist along the rope from the spider. holdRope stays false
	/// until FixedUpdate finishes the tween.
	/// </summary>
	public virtual void StretchByRope(float dist, float moveT)
	{
		this.legState = SpiderLegState.StretchByRope;
		this.stretchDistance = dist;
		this.holdRope = false;
		this.moveWithShift = true;
		
		this.haveStretchPoint = true;
		this.moveTime = moveT;
		this.currentMoveTime = 0f;
		this.startMovePoint = GetLocalFootEndPoint();
	}
	
	public virtual void HangRope(float moveT, float stretchFactor)
	{
		// The rope distance defaults to the foot's current distance from the local origin. A
		// nonzero stretchFactor overrides it as a fraction of leg length, so factor 0.5 with
		// length 2 gives 1.
		StretchByRope(Vector2.Distance(GetLocalFootEndPoint(), Vector2.zero), moveT);
		
		if(stretchFactor != 0) this.stretchDistance = this.worldLegLength*stretchFactor;
		this.legState = SpiderLegState.HangingOnRope;
		// haveStretchPoint is cleared and shift is off: HangingOnRope recomputes the rope point
		// every step and never finishes.
		this.haveStretchPoint = false;
		this.holdRope = false;
		this.moveWithShift = false;
	}
	
	public virtual void BendByDistance(float dist)
	{
		// Acts only on a foot that holds the rope. dist is capped at what remains of the step:
		// with stepLength 0.3, passedStep 0.25 and dist 0.1, only 0.05 is used and the rope is
		// released. Release alone does not start a new reach, because FixedUpdate also needs
		// haveStretchPoint, which the finished reach cleared.
		if(this.legState == SpiderLegState.StretchByRope && this.holdRope == true) {
			float curDist = dist;
			float diff = this.stepLength - this.passedStep;
			if(curDist > diff) {
				curDist = diff;
				this.holdRope = false;
				this.moveWithShift = true;
			}
			this.passedStep += curDist;
			// Growing passedStep slides the foot to rope points closer to the spider.
			SetFootToPoint(GetLocalPointOnRope(this.stretchDistance - this.passedStep));
		}
	}
	
	/// <summary>
	/// Measures dist along the rope from the spider, first to the last chain and then backward by
	/// chain id. Each chain gap counts as a fixed chainWidth plus two jointDistance, not the
	/// measured spacing. Returns Vector2.zero if there is no spider or rope, or if the rope is too
	/// short; callers read zero as "no point". As a side effect it sets chainOnRopeDir.
	/// </summary>
	public virtual Vector2 GetLocalPointOnRope(float dist)
	{
		Vector2 returnValue = Vector2.zero;
		if(this.spider && this.spider.rope) {
			RopeScript rope = this.spider.rope;
			ChainScript lastChain = rope.GetLastChain();
			ChainScript p_lastChain = rope.GetPenultimateChain();
			Vector2 worldPoint1 = Vector2.zero;
			Vector2 worldPoint2 = Vector2.zero;
			float lerpFactor = 0f;
			
			// With dist 0.5 and the last chain 0.8 away, curDist is -0.3 and lerpFactor is
			// 1-0.3/0.8=0.625, which is 0.5 from the spider.
			float curDist = dist - Vector2.Distance((Vector2)this.spider.thisTransform.position, (Vector2)lastChain.thisTransform.position);
			if(curDist <= 0f) {
				worldPoint1 = (Vector2)this.spider.thisTransform.position;
				worldPoint2 = (Vector2)lastChain.thisTransform.position;
				lerpFactor = 1f - (Mathf.Abs(curDist)/Vector2.Distance((Vector2)this.spider.thisTransform.position, (Vector2)lastChain.thisTransform.position));
			}
			if(curDist > 0f && !p_lastChain) return Vector2.zero;
			
			while(curDist > 0 && p_lastChain) {
				worldPoint1 = (Vector2)lastChain.thisTransform.position;
				worldPoint2 = (Vector2)p_lastChain.thisTransform.position;
				float distBetweenChains = Screen2D.OriginScreenToWorld(rope.chainWidth) + Screen2D.OriginScreenToWorld(rope.jointDistance)*2f;
				curDist -= distBetweenChains;
				if(curDist <= 0) {
					lerpFactor = 1f - Mathf.Abs(curDist)/distBetweenChains;
					break;
				}
				lastChain = p_lastChain;
				p_lastChain = rope.GetChainById(p_lastChain.id - 1);
				if(!p_lastChain) return Vector2.zero;
			}
			
			returnValue = Vector2.Lerp(worldPoint1, worldPoint2, lerpFactor);
			this.chainOnRopeDir = (Vector2)lastChain.thisTransform.up;
			// Left and right feet sit 0.04 on opposite sides of the chain, along its up axis.
			if(this.sideType == SpiderLegSideType.Left) returnValue -= this.chainOnRopeDir*0.04f;
			else returnValue += this.chainOnRopeDir*0.04f;
			// Converts the result into the spider's local space.
			returnValue = (Vector2)this.spider.thisTransform.InverseTransformPoint((Vector3)returnValue);
		}
		return returnValue;
	}
	
	public virtual bool UpdateFootPosition(Vector2 localStretchPoint)
	{
		bool isEnd = false;
		// When moveTime is 0, the first step gives t=+infinity, which clamps to 1 and ends at
		// once.
		this.currentMoveTime += Time.deltaTime;
		float moveTimeLerp = this.currentMoveTime/this.moveTime;
		if(moveTimeLerp > 1f) {
			moveTimeLerp = 1f;
			this.currentMoveTime = this.moveTime;
			isEnd = true;
		}
		
		Vector2 offset = Vector2.zero;
		if(this.moveWithShift) {
			Vector2 norDir = (localStretchPoint - this.startMovePoint).normalized;
			// The sideways lift sin(t·180°)·0.1 is zero at both ends and 0.1 at mid-move; the two
			// sides lift in opposite perpendicular directions.
			if(this.sideType == SpiderLegSideType.Left) offset = GFunc.Vector2Perp(norDir)*(Mathf.Sin(moveTimeLerp*0.5f*360f*Mathf.Deg2Rad))*0.1f;
			else offset = GFunc.Vector2RPerp(norDir)*(Mathf.Sin(moveTimeLerp*0.5f*360f*Mathf.Deg2Rad))*0.1f;
		}
		// The target is passed in again on every step, so a moving rope point is followed during
		// the tween.
		this.SetFootToPoint(Vector2.Lerp(this.startMovePoint, localStretchPoint, moveTimeLerp) + offset);
		return isEnd;
	}
	
	public override void FixedUpdate()
	{
		switch(this.legState)
		{
		case (SpiderLegState.StretchToPoint):
			// A finished stretch returns the leg to Default.
			if(UpdateFootPosition(this.stretchPoint)) this.legState = SpiderLegState.Default;
			break;
		case (SpiderLegState.StretchByRope):
			if(!this.holdRope && this.haveStretchPoint && this.spider.rope) {
				this.pointOnRope = GetLocalPointOnRope(this.stretchDistance);
				if(this.pointOnRope != Vector2.zero) {
					// The foot sprite is turned 90 degrees from the chain direction that
					// GetLocalPointOnRope just stored.
					float angle = GFunc.Vector2ToAngle(this.chainOnRopeDir) + 90f;
					Vector3 footAngles = this.sprite3.thisTransform.eulerAngles;
					footAngles.z = angle;
					this.sprite3.thisTransform.eulerAngles = footAngles;
					if(UpdateFootPosition(this.pointOnRope)) {
						// When the reach ends, the foot grips the rope and passedStep restarts, so
						// BendByDistance begins a fresh step.
						this.haveStretchPoint = false;
						this.holdRope = true;
						this.passedStep = 0;
					}
				}
			}
			break;
		case (SpiderLegState.HangingOnRope):
			if(this.spider.rope) {
				this.pointOnRope = GetLocalPointOnRope(this.stretchDistance);
				if(this.pointOnRope != Vector2.zero) {
					float angle = GFunc.Vector2ToAngle(this.chainOnRopeDir) + 90f;
					Vector3 footAngles = this.sprite3.thisTransform.eulerAngles;
					footAngles.z = angle;
					this.sprite3.thisTransform.eulerAngles = footAngles;
					// The finished flag is ignored. After the tween ends, t stays at 1 and the
					// foot simply tracks the rope point.
					UpdateFootPosition(this.pointOnRope);
				}
			}
			break;
		case (SpiderLegState.KeepInPoint):
			Vector2 prevFootEndPos = GetLocalFootEndPoint();
			// The foot moves 3.4 world units per second, capped at the remaining distance so it
			// never overshoots. This state never ends on its own.
			float speed = 3.4f * Time.deltaTime;
			float distToTarPos = Vector2.Distance(this.stretchPoint, prevFootEndPos);
			if(speed > distToTarPos) speed = distToTarPos;
			this.SetFootToPoint(prevFootEndPos + ((this.stretchPoint - prevFootEndPos).normalized)*speed);
			break;
		}
	}
}
