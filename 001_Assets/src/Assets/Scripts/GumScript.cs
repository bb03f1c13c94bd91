/*
 * Anchors an elastic joint between a gum and the spider. Each FixedUpdate measures the spider's
 * distance: within two spider radii it attaches, then stretches and rotates a joint sprite between
 * the two and rewrites the spider's velocity to pull it back. The static jointCount is shared by
 * every gum. ClearJoints zeroes it, which makes each attached gum cut its joint on its next
 * FixedUpdate. A joint is also cut when the segment of the latest touch movement crosses it, or
 * after cutTime fixed steps when other joints exist.
 */
using UnityEngine;

[System.Serializable]public class GumScript : SceneObjectScript
{
	
	[HideInInspector] public int cutTime = 180; // if joint exists for this many fixed updates, it will be cut.
	/// <summary>
	/// Number of attached joints across all gums. HideJoint decrements it and ShowJoint increments
	/// it.
	/// </summary>
	[System.NonSerialized]public static int jointCount = 0;
	private Rigidbody thisRigidbody;				
	private Sprite2DScript gumSprite;
	
	private Sprite2DScript jointSprite;
	private Transform jointTransform;
	private SpiderScript spider;

	private bool isNowJointed;
	private bool hasCollision;
	private bool isBackMove;
	private Vector3 selfPosition;
	private Vector3 moveVector;
	private float currDist;
	private float prevDist;
	private int selfTouch;
	private bool startStickAnim;
	private Vector2 currTouchPosition;
	private Vector2 prevTouchPosition;
	private int cutCounter;
	private float zGumOrder;
	private float elast;
	private bool pressed = false;
	/// <summary>
	/// Shared by all gums; written by setTouchCoords and read while a touch is pressed.
	/// </summary>
	[System.NonSerialized] private static Vector3 touch;

	
	
	public static void ClearJoints() {jointCount = 0;}
	private void HideJoint()			//set gum joint invisible
	{
		// The joint is hidden by pushing its z to 280 rather than disabling it. The guard keeps
		// the count at zero after ClearJoints.
		int zOffset = 280;
		Vector3 pos = jointTransform.position;
		pos.z = zOffset;
		jointTransform.position = pos;
		isNowJointed = false;
		if (jointCount > 0) jointCount --;
	}
	
	private void ShowJoint()			//set gum joint visible
	{
		
		Vector3 pos = jointTransform.position;
		pos.z = zGumOrder;
		jointTransform.position = pos;
		
		// The joint starts with zero length until updateGumJoint sets its scale.
		int scaleOffset = 0;
		Vector3 scale;
		scale = jointTransform.localScale;	
		scale.x = scaleOffset;
		jointTransform.localScale = scale;
		
		isNowJointed = true;
		++jointCount;
	}
	
	public override void Awake()
	{
		base.Awake();
		texturePath = "Texture/Game/Gum/";
		
		jointSprite = AddSprite(typeof(Sprite2DScript), "gum_stick",1.0f, 2.0f, 250);
		jointTransform = jointSprite.thisTransform;
		// zGumOrder must be read before HideJoint changes z; otherwise ShowJoint would restore z
		// 280.
		zGumOrder = jointTransform.position.z;
		HideJoint();
		jointSprite.SetAnchorPoint(0.5f, 0.5f);
		
		gumSprite = AddSprite(typeof(Sprite2DScript),"gum_1", 1.0f, 1.0f, 255);
		thisRigidbody = (Rigidbody)this.gameObject.AddComponent(typeof(Rigidbody));
		thisRigidbody.constraints = RigidbodyConstraints.FreezePosition;
		hasCollision = false;
		startStickAnim = false;
	}
	
	public override void SetContentSize(float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio)
	{
		base.SetContentSize (contentWidth, contentHeight, screenSize, orthoSize, screenRatio);
		if (gumSprite)
		{
			gumSprite.SetContentSize2D (contentWidth * 0.8f, contentHeight * 0.8f);
			gumSprite.SetLocalPosition2D (0.0f, 2.0f * contentHeight / 40.0f);
		}
		if (jointSprite)
		{
			jointSprite.SetContentSize2D(contentWidth * 1.05f, contentHeight * 0.4f);
			jointSprite.SetLocalPosition2D(0.0f, 0.0f);
		}
	}
	
	public virtual void StickInGum()
	{
		// moveVector points from gum to spider, so negating it pulls the spider toward the gum.
		// The speed grows with distance; for example, currDist 1 gives 0.85 × 2.45 ≈ 2.08 per unit
		// of moveVector.
		spider.thisRigidbody.velocity = moveVector * -0.85f * ((currDist) * 0.45f + 2);
		spider.thisRigidbody.angularVelocity = new Vector3(0f, 0f, 0f);
		spider.gumPosition = selfPosition;
		if(currDist < 0.1f) 
		{
			// Zeroing the shared count makes every gum cut on its next step. startStickAnim blocks
			// StickInGum from firing again.
			ClearJoints();						//small delay smashed gum.
			spider.DestroyRope(0.8f);
			startStickAnim = true;
			spider.ChangeState(SpiderState.Sticked);
		}
	}
	
	public virtual void JoinToGum()
	{
		ShowJoint();
		selfPosition = thisTransform.position;
		soundManager.PlaySound("gum_compress", AudioSourceType.Sound, false);
		startStickAnim = false;
		// Collapsing the touch segment keeps an earlier swipe from cutting the new joint at once.
		prevTouchPosition = currTouchPosition;
		isBackMove = false;
		cutCounter = 0;
	}
	
	public virtual void CutJoint(bool playSound, bool isBackMove)
	{
		HideJoint();
		if(playSound) soundManager.PlaySound("gum_cut", AudioSourceType.Sound, false);
		if(isBackMove)
		{
			spider.thisRigidbody.isKinematic = false;
			spider.thisRigidbody.velocity = new Vector3(0f, 0f, 0f);
		}
		
		spider.thisRigidbody.useGravity = true;
		cutCounter = 0;
	}
	
	public virtual float findAngle(Vector3 moveVector)
	{
		// Example: moveVector (1,0) has an angle of 180 to -X, is not upward, and +180 gives 360.
		// Moving up (0,1) gives 90, negated to -90, and +180 gives 90. The gum sprite's z rotation
		// is then subtracted.
		float angle = Vector3.Angle(moveVector, new Vector3(-1.0f, 0.0f, 0.0f));
		if(Vector3.Angle(moveVector, Vector3.up) < 90.0f)
		{ 
			angle = -angle;
		}
		angle += 180;
		angle -= gumSprite.thisTransform.eulerAngles.z;
		return angle;
	}
	
	public virtual void updateGumJoint(float currDist, Vector3 spiderPosition)
	{
		cutCounter++;
		
		spider.currentClimbDelay = 1.1f; //to prevent climbing on the gum.
		
		Vector3 scale;
		Vector3 rotate;
		Vector3 pos;
		
		pos = (selfPosition + spiderPosition) / 2.0f; //joint sits at the midpoint between gum and spider
		jointTransform.position = pos;
		// The z is reset to the stored order so the midpoint's z does not change the layering.
		pos = jointTransform.position;
		pos.z = zGumOrder;
		jointTransform.position = pos;
		
		
		// This recomputes the local currDist, which shadows the field.
		moveVector = spiderPosition-selfPosition;
		currDist = moveVector.magnitude;
		
		
		//angle
		float angle = findAngle(moveVector);
		
		rotate = jointTransform.localEulerAngles;
		rotate.z = angle;
		jointTransform.localEulerAngles = rotate;
		
		float offset_scale_x = currDist - 0.25f;	//if current distance drops below 0.25, scale will be 0 => looks like gum is cut.
		if(offset_scale_x < 0) offset_scale_x = 0;	//for negativity
		
		scale = jointTransform.localScale;			//local scale -> [x: length btw spider and gum minus offset], [y: length of gum]
		scale.x = offset_scale_x;
		jointTransform.localScale = scale;
		spider.thisRigidbody.isKinematic = false;
		//While the spider is moving toward the gum, isBackMove is true.
		//Within twice the spider radius, isBackMove keeps its previous value.
		if (currDist >= spider.worldObjectRadius * 2) isBackMove = (prevDist > currDist) ? true : false;	// exclude the case spider is above gum
		//Sticking to gum. set state to Sticked
		if((currDist < spider.worldObjectRadius) && (isBackMove) && (!startStickAnim) && (spider.state != SpiderState.ElectricShock)) StickInGum();
		
		//still acceleration
		if(!isBackMove) 
		{
			if(elast > 20) isBackMove = true;
			// The damping factor is 1 − 0.003 × elast; for example, elast 10 keeps 97% of the
			// velocity each step. An elast above 20 flips to back-move, but this step still uses
			// this branch.
			spider.thisRigidbody.velocity = spider.thisRigidbody.velocity * (1 - 0.003f * elast) + moveVector * -0.045f * (currDist * 0.5f + 2);
			if (currDist > 5.8f)
				spider.thisRigidbody.velocity *= 0.8f;
		}
		//acceleration
		else 
		{
			spider.thisRigidbody.useGravity = false;
			// In the pull-back phase gravity is off, velocity is damped to 92%, and the spider is
			// pulled by 0.032 × (0.5d + 2) per unit of moveVector.
			spider.thisRigidbody.velocity = spider.thisRigidbody.velocity * 0.92f + moveVector * -0.032f * (currDist * 0.5f + 2);
		}
		
		// Stored for the next step's approach test and for CutJoint's flag.
		prevDist = currDist;
	}
	
	public override void OnTouchBegan(Vector2 worldPosition)
	{
		prevTouchPosition = currTouchPosition;
		currTouchPosition = worldPosition;
		pressed = true;
	}

	public override void OnTouchEnd(Vector2 worldPosition)
	{
		prevTouchPosition = worldPosition;
		currTouchPosition = worldPosition;
		pressed = false;
	}

	
	public static void setTouchCoords(Vector2 worldPosition)
	{
		touch = worldPosition;
	}

	public override void FixedUpdate()
	{
		// While pressed, the static touch is fed in again so that the previous and current
		// positions span the movement between consecutive fixed steps.
		if (pressed)
			OnTouchBegan (touch);
		// The first FixedUpdate only caches the spider.
		if(!spider) { spider = gameManager.spider; return; }	//initialize spider object.
		
		Vector3 spiderPosition = spider.thisTransform.position;
		currDist = Vector3.Distance(spiderPosition, thisTransform.position);
		
		
		if(!isNowJointed)
		{
			//if spider is in radius range, join!
			if(currDist < spider.worldObjectRadius * 2)
			{ 
				//JointGum..!
				if(!hasCollision && spider.state != SpiderState.ElectricShock && !spider.catchFly) 
				{
					// hasCollision allows one join per approach. It clears only after the spider
					// leaves 2.4 radii, so a joint just cut does not re-attach while the spider is
					// still close.
					JoinToGum(); 
					hasCollision = true;
				}
				spider.jointGum = true;
			}
			//check collision
			if(currDist > spider.worldObjectRadius * 2.4f) hasCollision = false;
		}
		else
		{
			// Any of these conditions zeroes the shared count so that every gum cuts below.
			if(spider.catchFly || gameManager.gameState == GameState.Result || !spider.jointGum || spider.state == SpiderState.ElectricShock || spider.state == SpiderState.Sticked)
				ClearJoints();
			//IMPORTANT: Gum destroy when:
			// - jointCount is equal to 0;
			// - cutCounter is > cutTime && at least 2 gums exists
			// - Intersect with touch ray
			if(jointCount == 0 || ((cutCounter > cutTime) && (jointCount > 1)) || GFunc.IntersectLine(currTouchPosition, prevTouchPosition, spiderPosition, selfPosition)) CutJoint(GFunc.IntersectLine(currTouchPosition, prevTouchPosition, spiderPosition, selfPosition), (prevDist > currDist) );
			else
			{
				// With cutTime 180, a joint is cut after 180 steps when other joints exist. A sole
				// joint is never cut that way, and after 200 steps the rope is destroyed instead.
				if (cutCounter > cutTime + 20 && jointCount == 1) spider.DestroyRope(0.3f);
				updateGumJoint(currDist, spiderPosition);
			}
		}
	}

	public virtual void SetGumSpecies(int gumType) 		//get gumSprite's texture by gumType
	{
		// Types 0 to 3 have their own textures; any other value uses gum_4. The anchor is set
		// again after the texture changes.
		switch (gumType)
		{
		case 0:
			gumSprite.SetTexture("gum_0", texturePath);
			break;
		case 1:
			gumSprite.SetTexture("gum_1", texturePath);
			break;
		case 2:
			gumSprite.SetTexture("gum_2", texturePath);
			break;
		case 3:
			gumSprite.SetTexture("gum_3", texturePath);
			break;
		default:
			gumSprite.SetTexture("gum_4", texturePath);
			break;
		}
		gumSprite.SetAnchorPoint(0.5f, 0.5f);
	}

	
	public virtual void SetGumElast(float elastValue) //set elsatic level (elsatic level = bounce)
	{
		// elast sets the damping and the back-move threshold in updateGumJoint.
		elast = elastValue;
	}
	
	public override void OnGameReset()
	{
		base.OnGameReset();
		SetEnable(true);
	}
	
	public override void OnGameStart()
	{
		base.OnGameStart();
		SetEnable(true);
	}
}
