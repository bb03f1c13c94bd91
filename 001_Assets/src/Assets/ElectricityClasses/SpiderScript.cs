/*
 * Drives a rope-hanging spider built from a physics body, eight jointed leg objects and layered
 * animated sprites (body, face, head stars, gum face), where the extra sprites are parented to the
 * body and shown or hidden by moving their z. ChangeState switches behaviour: it frees both audio
 * sources, recentres the body sprite, then sets animations and legs for the new state. Update
 * advances the chosen state each frame, covering the sleep timer and random faces while hanging,
 * climbing by shrinking a ConfigurableJoint limit to the rope's last chain, and the on/off
 * electric shock cycle. It also runs scaling, move-to-point and face turning toward the fly.
 * FixedUpdate records positions and steps the gum-stuck timeline by a frame counter. Legs 0–3 and
 * 4–7 form two groups of four; legsSide and activeSide pick which group holds the rope.
 */
using UnityEngine;

[System.Serializable]
public class SpiderScript : PhysicalObject2DScript
{
	/// <summary>
	/// Current behaviour state; inside this class it is assigned only by ChangeState, which also
	/// sets up animations and legs for it.
	/// </summary>
	public SpiderState state;
	public SpiderFaceOrientation faceOrientation;
	
	/// <summary>
	/// Position from the FixedUpdate before last; SetWorldPosition2D sets it and lastPosition to
	/// the new spot, so the next FixedUpdate sees no displacement from a jump.
	/// </summary>
	public Vector2 prevPosition;
	
	private Vector2 lastPosition;
	
	/// <summary>
	/// The face, head-star and gum-face sprites are parented to bodySprite in Awake, so they follow
	/// the body's transform.
	/// </summary>
	private AnimSpriteScript bodySprite;
	private AnimSpriteScript faceSprite;
	private AnimSpriteScript headStarsSprite;
	
	/// <summary>
	/// Hidden by z 280 and shown by z 0 through gumFaceHide/gumFaceShow; its visibility flag is not
	/// touched.
	/// </summary>
	public Sprite2DScript gumFaceSprite;
	
	private SpiderBodyAnimation bodyAnimation;
	public SpiderFaceAnimation faceAnimation;
	
	//count = 8 
	public SpiderLegScript[] legs;
	private int legCount;
	/// <summary>
	/// Starts at 30 and 8, then SetContentSize recomputes both from the content height.
	/// </summary>
	private int legWidth;
	private int legHeight;
	/// <summary>
	/// Last value passed to SetLegsKinematic; OnGameResume reapplies it when the body is physically
	/// active.
	/// </summary>
	private bool legsIsKinematic;
	
	
	public SpiderNestScript nest;
	
	private BubbleScript bubble;
	
	public bool stickAnimated;
	
	/// <summary>
	/// Physics-step counter increased in FixedUpdate while Sticked; AnimateSticked keys its sounds
	/// and movement on this number.
	/// </summary>
	public int stickAnim;
	
	/// <summary>
	/// Point the body and feet are pulled toward during the gum-stuck animation.
	/// </summary>
	public Vector3 gumPosition;
	
	
	//rope
	public NailScript nail;
	public RopeScript rope;
	private ChainScript chain;
	
	/// <summary>
	/// World units per second by which the joint's linear limit shrinks while climbing, converted
	/// from 38 origin-screen units.
	/// </summary>
	public float climbSpeed;
	
	//0 4
	private int legsSide;
	private SpiderActiveSide activeSide;
	public bool topIsCurrentSide;
	
	
	//scale
	private int scalePhase;
	
	/// <summary>
	/// Climbing stops and the spider hangs once the attached chain's id is at or below this value
	/// and the joint limit is under 0.3.
	/// </summary>
	public int chainToStop;
	
	//inbubble
	public bool inBubble;
	public bool jointGum;
	public bool inTeleport;
	
	/// <summary>
	/// Seconds spent in Climb before the joint limit starts shrinking; currentClimbDelay counts up
	/// to it.
	/// </summary>
	private float delayBeforeClimb;
	public float currentClimbDelay;
	
	/// <summary>
	/// While hanging, positive velocity components are damped only after currenDampDelay reaches
	/// this; ending a climb resets the counter to 0.
	/// </summary>
	private float delayBeforeDamp;
	private float currenDampDelay;
	
	/// <summary>
	/// Duration of the face-rotation tween that Update runs after OrientateFace starts it.
	/// </summary>
	private float faceDirectTime;
	private float currentFaceDirectTime;
	
	/// <summary>
	/// Countdown in Hang to the next random face animation; it is reset to 2 s after each pick.
	/// </summary>
	public float animChangeTime;
	
	/// <summary>
	/// True while a shock discharge is running (spider physics off, legs kinematic); false during
	/// the rest between discharges.
	/// </summary>
	private bool electricDischarge;
	private float dischargeTime;
	private float dischargeDelay;
	private float currentDischargeTime;
	private float currentDischargeDelay;
	
	private float scaleTime;
	private float currentScaleTime;
	
	public bool catchFly;
	/// <summary>
	/// Number of finished discharges; the shock cycle in Update stops after 4.
	/// </summary>
	private int shockCount;
	
	/// <summary>
	/// 90 s of hanging while physically active sends the spider to Sleep.
	/// </summary>
	private float timeToSleep;
	private float currentTimeToSleep;
	
	/// <summary>
	/// Distance climbed since entering Climb; reaching three body heights starts a looping sound
	/// once.
	/// </summary>
	private float passed;
	
	private float currentFaceAngle;
	private float targetFaceAngle;
	
	
	/// <summary>
	/// Start and end of the linear MoveToPoint glide.
	/// </summary>
	Vector2 fromPoint;
	Vector2 toPoint;
	
	private float updateTime;
	private float currentUpdateTime;
	
	/// <summary>
	/// Countdown from entering Climb to the climb face and step sound; 0 means it has already
	/// fired.
	/// </summary>
	private float timeToClimbAnimation;
	
	/// <summary>
	/// Forces the first leg stretches on the opening climb frame; it is cleared once leg legsSide+3
	/// has been stretched.
	/// </summary>
	private bool startClimb;
	
	/// <summary>
	/// Set once the swing is fast enough to show the flying face; it stays set until the next Climb
	/// entry.
	/// </summary>
	private bool playFlyingAnimation;
	
	/// <summary>
	/// Joint from the body to the rope's last chain; null when not attached.
	/// </summary>
	private ConfigurableJoint thisConfigurableJoint;
	
	private SMAudioSource soundSource;
	private SMAudioSource soundSource2;
	
	//счетчик времени 
	private int headStarsCounter; 
	
	/// <summary>
	/// Hides by pushing the sprite to z 280 and keeps its x and y; gumFaceShow returns it to z 0.
	/// </summary>
	virtual public void gumFaceHide()
	{
		gumFaceSprite.thisTransform.position = new Vector3(gumFaceSprite.thisTransform.position.x, gumFaceSprite.thisTransform.position.y, 280);
	}

	virtual public void gumFaceShow()
	{
		gumFaceSprite.thisTransform.position = new Vector3(gumFaceSprite.thisTransform.position.x, gumFaceSprite.thisTransform.position.y, 0);
	}	
	/// <summary>
	/// Uses the same z 280 / z 0 scheme as the gum face, for the head-star sprite.
	/// </summary>
	virtual public void headStarsHide()
	{
		headStarsSprite.thisTransform.position = new Vector3(headStarsSprite.thisTransform.position.x, headStarsSprite.thisTransform.position.y, 280);
	}	
	virtual public void headStarsShow()
	{
		headStarsSprite.thisTransform.position = new Vector3(headStarsSprite.thisTransform.position.x, headStarsSprite.thisTransform.position.y, 0);
	}
	
	
	/// <summary>
	/// base.Awake runs first, and the sprites and legs are built after it. By the end, legs 0–3 are
	/// kinematic (detached) and legs 4–7 hang on the body, because activeSide starts as Top and
	/// legsSide as 0.
	/// </summary>
	override public void Awake ()
	{
		base.Awake();
		
		legCount = 8;
		
		legWidth = 30;
		legHeight = 8;
		
		timeToSleep = 90f;
		
		delayBeforeClimb = 1.2f;
		
		delayBeforeDamp = 0.3f;
		
		faceDirectTime = 0.5f;
		
		dischargeTime = 1f;
		dischargeDelay = 0.6f;
		
		chainToStop = 2;
		
		legsSide = 0;
		activeSide = SpiderActiveSide.Top;
		
		faceOrientation = SpiderFaceOrientation.ToRope;
		
		climbSpeed = Screen2D.OriginScreenToWorld(38.0f);

		string imagePath = "Texture/Game/Spider/";
		
		// Created with no texture; SetFaceAnimation supplies one at the end of Awake.
		faceSprite = AddSprite(typeof(AnimSpriteScript), null, 0.5f, 0.5f, 251) as AnimSpriteScript;
		
		bodySprite = AddSprite(typeof(AnimSpriteScript), null, 0.5f, 0.5f, 252) as AnimSpriteScript;
		
		// Parenting to the body and zeroing the local position keep the face centred on the body
		// as it moves and rotates.
		faceSprite.thisTransform.parent = bodySprite.thisTransform;
		faceSprite.thisTransform.localPosition = Vector3.zero;
		faceSprite.SetZOrder(254);
		
		headStarsSprite = AddSprite(typeof(AnimSpriteScript), imagePath + "spider_headstars", 0.5f,-0.65f, 251) as AnimSpriteScript;
		
		headStarsSprite.thisTransform.parent = bodySprite.thisTransform;
		
		headStarsSprite.thisTransform.localPosition = Vector3.zero;
		
		headStarsSprite.SetZOrder(254);
		 
		//29 на 58 кадров 4 0.05
		headStarsSprite.SetAnimInfo(58f, 29f, 1, 4, 0.05f,0);
		
		headStarsSprite.PlayAnim();
		
		headStarsHide();
		
		
		gumFaceSprite = AddSprite(typeof(Sprite2DScript), imagePath + "gum_face", 0.5f, 0.5f, 254);
		
		gumFaceSprite.thisTransform.parent = bodySprite.thisTransform;
		
		gumFaceSprite.thisTransform.localPosition = Vector3.zero;
		
		gumFaceSprite.SetZOrder(253);
		
		gumFaceHide();
		

		
		// Each leg's hinge connects to this body. The first part gets no drag and the second part
		// gets drag 4.5, the value that the Idle state and OnGameReset restore after freeLegs or
		// an electric shock set it to 2.
		legs = new SpiderLegScript[legCount];
		for (int i = 0; i < legCount; i++)
		{
			legs[i] = AddObjectWithScript(typeof(SpiderLegScript), false) as SpiderLegScript;
			legs[i].thisHingeJoint.connectedBody = thisRigidbody;
			legs[i].thisRigidbody.drag = 0;
			legs[i].thisRigidbody.angularDrag = 0;
			
			legs[i].secondPart.thisRigidbody.drag = 4.5f;
			legs[i].secondPart.thisRigidbody.angularDrag = 0;
			
			legs[i].spider = this;
			
			//set very low mass = for not disturb spider
			legs[i].SetMass(0.0001f);
			
			legs[i].SetZOrder(253);
		
		}
		
		//slower spider
		thisRigidbody.mass = 0.005f;
		thisRigidbody.drag = 0.13f;
		thisRigidbody.angularDrag = 10f;
		
		SetLayer(8);
		
		SetLegsKinematic(true);
		
		SetBodyAnimation(SpiderBodyAnimation.Idle);
		
        SetFaceAnimation(SpiderFaceAnimation.Idle, false);
	}
	
	/// <summary>
	/// Returns the source to the manager and nulls the field, so a second call does nothing.
	/// </summary>
	virtual public void FreeAudioSource()
	{
        if (soundSource != null)
		{
			soundManager.FreeSource(soundSource);
			soundSource = null;
		}
	}
	
	virtual public void FreeAudioSource2()
	{
		if (soundSource2 != null)
		{
			soundManager.FreeSource(soundSource2);
			soundSource2 = null;
		}
	}
	
	override public void OnDestruction()
	{
		base.OnDestruction();
		
		FreeAudioSource();
		FreeAudioSource2();
	}
	
	/// <summary>
	/// Puts the spider back to a hidden, idle, unattached state: scale 1, x and y 0, bubble and
	/// rope removed, gum joints cleared, sounds freed, and leg drag restored.
	/// </summary>
	override public void OnGameReset()
	{
		base.OnGameReset();
		
		gumFaceHide();

		thisTransform.localScale = Vector3.one;
		thisTransform.position = new Vector3(0, 0, thisTransform.position.z);
		RemoveAdvanceObjects();
		ChangeState(SpiderState.Idle);
		SetPhysicalActive(false);
		SetVisible(false);
		SetRotation2D(0);
		SetAlpha(1f);
		inBubble = false;
		jointGum = false;
		GumScript.ClearJoints();
		stickAnimated = false;
		bubble = null;
		FreeAudioSource();
		FreeAudioSource2();
		catchFly = false;
		
		// The body is made non-kinematic while its velocity is zeroed, then left kinematic.
		thisRigidbody.isKinematic = false;
		thisRigidbody.useGravity = true;
		thisRigidbody.velocity = new Vector3(0,0,0);
		thisRigidbody.isKinematic = true;
		
		if (jointGum)
		   jointGum = false;
		
		for (int i = 0; i < legCount; i++)
		{
			legs[i].OnGameReset();

			legs[i].secondPart.thisRigidbody.drag = 4.5f;
		}
		
		
	}
	
	/// <summary>
	/// Pausing only stops the sources and keeps them, so OnGameResume can play them again.
	/// </summary>
	override public void OnGamePause()
	{
		base.OnGamePause();
		
        if (soundSource != null)
			soundManager.StopSource(soundSource);
		if (soundSource2 != null)
			soundManager.StopSource(soundSource2);
	}
	
	/// <summary>
	/// During a shock, physics mirrors the discharge phase: discharging means the body is off and
	/// all legs are kinematic. Otherwise the leg setting is reapplied only when the body is
	/// physically active.
	/// </summary>
	override public void OnGameResume()
	{
		base.OnGameResume();
		
		if (state == SpiderState.ElectricShock)
		{
			SetPhysicalActive(!electricDischarge);
			
			for (int i = 0; i < legCount; ++i)
				SetLegKinematic(legs[i], electricDischarge);
		}
		else if (physicalActive)
		   SetLegsKinematic(legsIsKinematic);
		
		// The first source resumes unless a shock is resting after at least one discharge, which
		// matches Update stopping it when each discharge ends.
		if (soundSource != null && (state != SpiderState.ElectricShock || electricDischarge || shockCount == 0))
			soundManager.PlaySource(soundSource);
		if (soundSource2 != null)
			soundManager.PlaySource(soundSource2);
	}

	
	/// <summary>
	/// Tints the body, face and all three sprites of every leg; the head-star and gum-face sprites
	/// are not included.
	/// </summary>
	virtual public void SetAlpha(float alpha)
	{
		Color color = new Color(1,1,1, alpha);
		bodySprite.SetColor(color);
		faceSprite.SetColor(color);
		for (int i = 0;i < legCount; ++i)
		{
			legs[i].sprite1.SetColor(color);
			legs[i].sprite2.SetColor(color);
			legs[i].sprite3.SetColor(color);
		}
	}
	
	
	/// <summary>
	/// Leg sizes follow content height; for example, height 50 gives legWidth 30 and legHeight
	/// (int)6.5 = 6.
	/// </summary>
	override public void SetContentSize (float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio)
	{
		base.SetContentSize(contentWidth, contentHeight, screenSize, orthoSize, screenRatio);
		
		legWidth = (int)(contentHeight * 0.6f);
		legHeight = (int)(contentHeight * 0.13f);

		bodySprite.SetContentSize2D(contentWidth, contentHeight);
		
		faceSprite.SetContentSize2D(contentWidth * 0.6f, contentHeight * 0.6f);
		
		headStarsSprite.SetContentSize2D(contentWidth * 1f, contentHeight * 0.5f);
		
		gumFaceSprite.SetContentSize2D(contentWidth * 0.95f, contentHeight * 0.95f);
		
		for (int i = 0; i < legCount; i++)
			legs[i].SetContentSize2D(legWidth, legHeight);
		
		
		// Each leg starts at 0.3 of the content height from the centre along its angle. Legs 0–3
		// use angles 10–170 and legs 4–7 use 190–350, so each group fills one half of the circle
		// in left/right pairs.
		float shift = contentHeight * 0.3f;
		
		SetStartLegPosition(legs[0], 120, shift, SpiderLegSideType.Left);
		SetStartLegPosition(legs[1], 60, shift, SpiderLegSideType.Right);
			
		SetStartLegPosition(legs[2], 170, shift, SpiderLegSideType.Left);
		
		SetStartLegPosition(legs[3], 10, shift, SpiderLegSideType.Right);
				
		SetStartLegPosition(legs[4], 240, shift, SpiderLegSideType.Right);
		
		SetStartLegPosition(legs[5], 300, shift, SpiderLegSideType.Left);
		
		SetStartLegPosition(legs[6], 190, shift, SpiderLegSideType.Right);
		
		SetStartLegPosition(legs[7], 350, shift, SpiderLegSideType.Left);
		
		
		// Anchors are zeroed only after every leg has been positioned and rotated.
		for (int i = 0; i < legCount; i++)
			legs[i].thisHingeJoint.anchor = Vector3.zero;
		
		
	}

	/// <summary>
	/// Every case starts from the normal content size, so leaving ElectricShock (1.4× larger)
	/// restores the body to its usual size.
	/// </summary>
	virtual public void SetBodyAnimation(SpiderBodyAnimation value)
	{
		bodyAnimation = value;
		
		Vector2 cs = contentSize;
		
		string textureName = null;
		
		switch (bodyAnimation)
		{
			case SpiderBodyAnimation.Idle:
				textureName = "spider_b";
				
				bodySprite.SetAnimInfo(57,58,1,5,0.2f,0);
				break;
			
			case SpiderBodyAnimation.Burn:
				textureName = "spider_burn";
				
				bodySprite.SetAnimInfo(53,56,1,1,10,0);
				break;
			
			case SpiderBodyAnimation.ElectricShock:
				textureName = "spider_elcity";
				
				cs *= 1.4f;
				
				bodySprite.SetAnimInfo(84,83,1,4,0.2f,0);
				break;
		}
		
		bodySprite.SetTexture(textureName, "Texture/Game/Spider/");
		bodySprite.SetContentSize2D(cs.x, cs.y);
		bodySprite.PlayAnim();
	}

	override public void SetWorldPosition2D (float positionX, float positionY)
	{
		base.SetWorldPosition2D(positionX, positionY);
		lastPosition = prevPosition = new Vector2(positionX, positionY);
	}
	
	/// <summary>
	/// Size and anchor are chosen first by animation group, then the switch sets timing and
	/// texture. The default size is 60% of content, so a 50×50 spider gets a 30×30 face.
	/// </summary>
	virtual public void SetFaceAnimation (SpiderFaceAnimation value, bool playOnce)
	{
		faceAnimation = value;
		
		string textureName = null;
		
		Vector2 fsize = contentSize * 0.6f;
		
		Vector2 anchorPoint = new Vector2(0.5f, 0.5f);
		
		bool toggleFace = false;
		
		if (faceAnimation == SpiderFaceAnimation.Slob)
		{
			fsize = new Vector2(contentSize.x * 0.65f, contentSize.y * 1.1f);
			anchorPoint = new Vector2(0.5f, 0.65f);
		}
		
		if (faceAnimation == SpiderFaceAnimation.Yawn || faceAnimation == SpiderFaceAnimation.Attack)
		{
			fsize = new Vector2(contentSize.x * 0.65f, contentSize.y * 0.9f);
			anchorPoint = new Vector2(0.5f, 0.6f);
		}
		
		
		if (faceAnimation == SpiderFaceAnimation.StartSleep || faceAnimation == SpiderFaceAnimation.Sleep)
		{
			fsize = new Vector2(contentSize.x * 0.95f, contentSize.y * 0.9f);
			anchorPoint = new Vector2(0.3f, 0.4f);
		}
		
		
		if (faceAnimation == SpiderFaceAnimation.Sticked || faceAnimation == SpiderFaceAnimation.Stick || faceAnimation == SpiderFaceAnimation.Gum)
		{
			fsize = new Vector2(contentSize.x * 0.85f, contentSize.y * 0.85f);
			anchorPoint = new Vector2(0.45f, 0.55f);
		}

		// Reset on every call, so only Happy plays back and forth.
		faceSprite.playbackMethod = PlaybackMethod.FirstToLast;
		
		switch (faceAnimation)
		{
			case SpiderFaceAnimation.Idle:
				faceSprite.SetAnimInfo(34,33,1,1,1,0);
				textureName = "spider_calm";
				break;
			
			case SpiderFaceAnimation.Climb:
				faceSprite.SetAnimInfo(40,35,1,6,0.1f,0);
				textureName = "spider_climb";
				break;	
			
			case SpiderFaceAnimation.ElectricShock:
				toggleFace = true;
				break;		
			
			// ElectricShock and Burn hide and stop the face and return early, leaving its size,
			// anchor and flip unchanged.
			case SpiderFaceAnimation.Burn:
				toggleFace = true;
				break;		
			
			case SpiderFaceAnimation.Happy:
				faceSprite.playbackMethod = PlaybackMethod.FirstToLastAndBack;
				faceSprite.SetAnimInfo(36,39,1,3,0.1f,0);
				textureName = "spider_lol";
				break;
			
			case SpiderFaceAnimation.LookAround:
				faceSprite.SetAnimInfo(34,35,1,2,0.3f,0);
				textureName = "spiderf_sidelook";
				break;
			
			// Slob and Yawn start a sound on every call, in addition to their animation.
			case SpiderFaceAnimation.Slob:
				soundManager.PlaySound("spider_nyam", AudioSourceType.Sound, 0.3f, false);
				faceSprite.SetAnimInfo(36,66,1,11,0.1f,0);
				textureName = "spiderf_slob";
				break;
			
			case SpiderFaceAnimation.Blink:
				faceSprite.SetAnimInfo(34,32,1,1,0.2f,0);
				textureName = "spiderf_blink";
				break;
			
			case SpiderFaceAnimation.CalmMove:
				faceSprite.SetAnimInfo(36,34,1,2,0.2f,0);
				textureName = "spiderf_calmmove";
				break;
			
			case SpiderFaceAnimation.CalmClimb:
				faceSprite.SetAnimInfo(40,35,1,7,0.1f,0);
				textureName = "spiderf_climb";
				break;	
			
			case SpiderFaceAnimation.Fool:
				faceSprite.SetAnimInfo(34,37,1,3,0.1f,0);
				textureName = "spiderf_fool";
				break;
			
			case SpiderFaceAnimation.Bubble:
				faceSprite.SetAnimInfo(35,35,1,11,0.1f,0);
				textureName = "spiderf_bubble";
				break;
			
			case SpiderFaceAnimation.Attack:
				faceSprite.SetAnimInfo(39,47,1,10,0.1f,0);
				textureName = "spiderf_attack";
				break;
			
			case SpiderFaceAnimation.Fall:
				faceSprite.SetAnimInfo(32,38,1,3,0.1f,0);
				textureName = "spiderf_fall";
				break;
			
			case SpiderFaceAnimation.Flying:
				faceSprite.SetAnimInfo(34,37,1,3,0.5f,0);
				textureName = "spiderf_flying";
				break;
			
			case SpiderFaceAnimation.StartSleep:
				faceSprite.SetAnimInfo(49,47,1,11,0.1f,0);
				textureName = "spiderf_sleep";
				break;
			
			case SpiderFaceAnimation.Sleep:
				faceSprite.SetAnimInfo(49,47,6,6,0.1f,0);
				textureName = "spiderf_sleep";
				break;
			
			//когда изначально при соприкосновении со слоупоком
			case SpiderFaceAnimation.Stick:
                faceSprite.SetAnimInfo(50, 42.3f, 1, 5, 0.15f, 0);
				textureName = "spiderf_gum";
				break;
			//когда залип в слоуп
			case SpiderFaceAnimation.Sticked:
                faceSprite.SetAnimInfo(50, 42.3f, 15, 1, 0.1f, 0);
				textureName = "spiderf_gum";
				break;
			
			case SpiderFaceAnimation.Gum:
                faceSprite.SetAnimInfo(50, 42.3f, 6, 10, 0.15f, 0);
				textureName = "spiderf_gum";
				break;
			
			
			case SpiderFaceAnimation.Yawn:	
				soundManager.PlaySound("spider_zevaet", AudioSourceType.Sound, 0.3f, false);
				faceSprite.SetAnimInfo(34,44,1,13,0.07f,0);
				textureName = "spiderf_zevaet";
				break;
			
			case SpiderFaceAnimation.End:
				faceSprite.SetAnimInfo(40,35,1,7,0.1f,0);
				textureName = "spiderf_climb";
				break;		
		}
		
		if (toggleFace)
		{
			faceSprite.SetVisible(false);
			faceSprite.StopAnim();
			return;
		}
		
		// Clears the flip that the Flying face may have set during a climb.
		faceSprite.SetFlipX(false);
		
		// The face is made visible again only while the spider itself is visible.
		if (!faceSprite.visible && visible)
			faceSprite.SetVisible(true);
		
		faceSprite.SetContentSize2D(fsize.x, fsize.y);
		faceSprite.SetAnchorPoint(anchorPoint.x, anchorPoint.y);
		faceSprite.SetTexture(textureName, "Texture/Game/Spider/");
		faceSprite.playOnce = playOnce;
		faceSprite.PlayAnim();
	}

	/// <summary>
	/// Places the leg at the unit vector for ang times shift and rotates it to the same angle;
	/// MoveToOriginPosition uses this stored position later.
	/// </summary>
	virtual public void SetStartLegPosition(SpiderLegScript leg, float ang, float shift, SpiderLegSideType sideType)
	{
		leg.originLocalPosition = GFunc.AngleToVector2(ang) * shift;
		leg.MoveToOriginPosition();
		leg.SetRotation2D(ang);
		leg.SetSide(sideType);
	}
	
	/// <summary>
	/// Called every Update frame during a discharge, so each leg returns home and jitters by up to
	/// ±5° on both parts.
	/// </summary>
	virtual public void SetElectricShockLegs(SpiderLegScript leg, float ang)
	{	
		leg.MoveToOriginPosition();
		leg.SetRotation2D(ang + Random.Range(-5f,5f));
		leg.secondPart.SetRotation2D(Random.Range(-5f,5f));
	}
	
	/// <summary>
	/// Pushes each leg's second part with force 0.01 in a random direction; Update calls it when a
	/// discharge ends.
	/// </summary>
	virtual public void SetElectricShockForce()
	{
		float shockForceVal = 0.01f;
		
		for (int i = 0; i < legCount; ++i)
		{
			Vector2 shockForce = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized * shockForceVal;
			
			legs[i].secondPart.thisRigidbody.AddForce(shockForce);
		}
		
	}
	
	/// <summary>
	/// Eases the body 20% of the way toward gumPosition+shiftPoint per call, e.g. a gap of 1
	/// becomes 0.8 and then 0.64. Legs are detached, and each foot is set to its scaled origin
	/// offset plus the body-to-gum vector, so the feet gather around the gum point. The scale runs
	/// from 0.022 for leg 5 to 0.032 for leg 0.
	/// </summary>
	virtual public void SetLegsAnimation(Vector3 shiftPoint)
	{
		Vector3 p = new Vector3();
		Vector3 tp = thisTransform.position;
		thisRigidbody.isKinematic = false;
		tp = tp * 0.8f + (gumPosition + shiftPoint) * 0.2f;
		thisRigidbody.velocity = Vector3.zero;
		thisTransform.position = tp;
		for (int i = 0; i < legCount; ++i)
		{
			p = (Vector3)(legs[i].originLocalPosition * (0.022f + Mathf.Abs(i - 5) * 0.002f) + (Vector2)(gumPosition - tp));
			SetLegKinematic(legs[i], true);
			legs[i].sprite3.SetRotation2D(0);
			legs[i].SetFootToPoint(p);
		}
	}
	
	/// <summary>
	/// Reattaches every leg to the body as a loose, unlimited hinge with second-part drag 2, ending
	/// the gum pose.
	/// </summary>
	virtual public void freeLegs()
	{
		for (int i = 0; i < legCount; ++i)
		{
			SetLegKinematic(legs[i], false);
			legs[i].legState = SpiderLegState.Default;
			legs[i].secondPart.thisRigidbody.drag = 2;
			legs[i].thisHingeJoint.useLimits = false;
		}
	}
	

	/// <summary>
	/// One step of the stuck timeline, called from FixedUpdate with stickAnim. Every call resets
	/// face and body rotation, turns gravity off and shows the gum face. Frames 1–89 and 91–179
	/// sway the body along two mirrored directions, with gum sounds at 16, 45, 106 and 135.
	/// </summary>
	virtual public void AnimateSticked(int anim)
	{
		faceSprite.SetRotation2D(0);
		thisRigidbody.useGravity = false;
		thisTransform.eulerAngles = new Vector3(0, 0, 0);
		gumFaceShow();
		if (anim == 16)
			soundManager.PlaySound("gum_anim", AudioSourceType.Sound, false);
		if (anim == 45)
			soundManager.PlaySound("gum_anim", AudioSourceType.Sound, false);
		if (anim == 106)
			soundManager.PlaySound("gum_anim", AudioSourceType.Sound, false);
		if (anim == 135)
			soundManager.PlaySound("gum_anim", AudioSourceType.Sound, false);
		if (anim == 220)
			soundManager.PlaySound("gum_bubble", AudioSourceType.Sound, false);
		
		// Shift multiplier across frames 1–89: it climbs to 30 at frame 30, dips to 15 at 45
		// (15+|anim−45|), is back to 30 at 60, then falls to 1 at 89. Frame 90 is skipped, and
		// frames 91–179 repeat the same shape around 135.
		if (anim > 0 && anim < 90)
		{
			if (anim > 30 && anim < 60)
				SetLegsAnimation(new Vector3(0.01f, 0.021f, 0) * (15 + Mathf.Abs(anim - 45)));
			else
				SetLegsAnimation(new Vector3(0.01f, 0.021f, 0) * (45 - Mathf.Abs(anim - 45)));
		}
		
		if (anim > 90 && anim < 180)
		{
			if (anim > 120 && anim < 150)
				SetLegsAnimation(new Vector3(-0.01f, 0.023f, 0) * (15 + Mathf.Abs(anim - 135)));
			else
				SetLegsAnimation(new Vector3(-0.01f, 0.023f, 0) * (45 - Mathf.Abs(anim - 135)));
		}
		// At 180 the gum face plays once. Frames 181–209 pull the body onto gumPosition with
		// gravity off, 210 frees the legs, and frames after 210 keep easing the body with gravity
		// on.
		if (anim == 180)
		{
			SetFaceAnimation(SpiderFaceAnimation.Gum, true);
			soundManager.PlaySound("gum_breath", AudioSourceType.Sound, false);
		}
		if (anim > 180 && anim < 210)
		{
			SetLegsAnimation(Vector3.zero);
			thisRigidbody.isKinematic = false;
			thisRigidbody.useGravity = false;
			thisTransform.position = thisTransform.position * 0.8f + gumPosition * 0.2f;
			thisRigidbody.velocity = Vector3.zero;
		}
		if (anim == 210)
			freeLegs();
		// Frame 320 ends the stuck sequence by resetting the current level.
		if (anim == 320)
			gameManager.ResetCurrentLevel();
		if (anim > 210)
		{
			thisRigidbody.isKinematic = false;
			thisRigidbody.useGravity = true;
			thisTransform.position = thisTransform.position * 0.8f + gumPosition * 0.2f;
			thisRigidbody.velocity = Vector3.zero;
		}
	}

	override public void SetPhysicalActive(bool value)
	{
	    base.SetPhysicalActive(value);
	}
	
	/// <summary>
	/// The chain joint's anchor is re-zeroed after any move so it stays at the body centre.
	/// </summary>
	override public void SetPosition2D(float worldPosX, float worldPosY)
	{
		base.SetPosition2D(worldPosX, worldPosY);
		
		if (thisConfigurableJoint)
			thisConfigurableJoint.anchor = Vector3.zero;
	}
	
	/// <summary>
	/// Here "kinematic" means the leg's physics is off and its hinge is disconnected; false
	/// reconnects the hinge to this body.
	/// </summary>
	virtual public void SetLegKinematic(SpiderLegScript leg, bool value)
	{
		leg.SetPhysicalActive(!value);
		
		if (value)
			leg.thisHingeJoint.connectedBody = null;
		else
			leg.thisHingeJoint.connectedBody = thisRigidbody;
		
	}
	
	/// <summary>
	/// Legs outside the rope group are always made dynamic, and only the legsSide group takes
	/// value.
	/// </summary>
	virtual public void SetLegsKinematic(bool value)
	{
		legsIsKinematic = value;
		
		int otherLegsSide = 0;
		
		if (activeSide == SpiderActiveSide.Top)
			otherLegsSide = 4;
		
		for (int i = otherLegsSide; i < otherLegsSide + 4; ++i)
			SetLegKinematic(legs[i], false);
		
		for (int i = legsSide; i < legsSide + 4; ++i)
			SetLegKinematic(legs[i], value);
	}
	
	/// <summary>
	/// inBubble comes from the object's null test, so passing null clears it. Without a rope, the
	/// body also leaves any chain joint and shows the bubble or falling face; with a rope, only
	/// leaving a bubble turns the face away from the rope.
	/// </summary>
	virtual public void SetInsideBubble(BubbleScript newBubble)
	{
		inBubble = newBubble;
		
		bubble = newBubble;
		
		if (!rope)
		{
			DetachFromChain();
			if (inBubble)
			   SetFaceAnimation(SpiderFaceAnimation.Bubble, false);
			else
				SetFaceAnimation(SpiderFaceAnimation.Fall, true);
		}
		else
		{
			if (!inBubble)
				OrientateFace(SpiderFaceOrientation.FromRope, 0.5f);
		}
	}
	
	/// <summary>
	/// The rope is made nearly massless and drag-free before it is destroyed after destroyTime, and
	/// the links both ways are cleared.
	/// </summary>
	virtual public void DestroyRope(float destroyTime)
	{
		if (rope)
		{
			DetachFromChain();
			rope.SetChainMass(0.00001f);
			rope.SetChainDrag(0);
			rope.DestroyThroughTime(destroyTime);
			rope.spider = null;
			rope = null;
			nail = null;
		}
		
		// If a grow scale is in progress, the body snaps to full size and the non-holding legs are
		// returned and reattached.
		if (scalePhase == 2)
		{
			thisTransform.localScale = new Vector3(1f,1f,thisTransform.localScale.z);
			
			int otherLegsSide = 0;
		
			if (activeSide == SpiderActiveSide.Top)
				otherLegsSide = 4;
		
			for (int i = otherLegsSide; i < otherLegsSide + 4; ++i)
			{
				legs[i].MoveToOriginPosition();
				SetLegKinematic(legs[i], false);
			}
		}
	}
	
	/// <summary>
	/// Detaches the leg group that is not holding the rope, which is what ScaleUp and ScaleDown do
	/// before Update animates the scale.
	/// </summary>
	virtual public void SetBottomLegKinematic()
	{
		int otherLegsSide = 0;
		
		if (activeSide == SpiderActiveSide.Top)
			otherLegsSide = 4;
		
		for (int i = otherLegsSide; i < otherLegsSide + 4; ++i)
			SetLegKinematic(legs[i], true);
	}

	virtual public void ScaleUp(float sTime)
	{
		scalePhase = 2;
		scaleTime = sTime;
		currentScaleTime = 0;
		SetBottomLegKinematic();
	}
	
	virtual public void ScaleDown(float sTime)
	{
		scalePhase = 1;
		scaleTime = sTime;
		currentScaleTime = 0;
		SetBottomLegKinematic();
	}

	/// <summary>
	/// A null newRope does nothing. An existing rope is cut to its full length and released over 1
	/// s before the new rope's last chain is attached.
	/// </summary>
	virtual public void SetRope(RopeScript newRope, NailScript newNail)
	{
		if (newRope)
		{
			if (rope)
			{
				rope.isCut = true;
				rope.OnChangeLength(rope.chainCount);
				rope.DestroyThroughTime(1f);
				rope.spider = null;
			}
			
			rope = newRope;
				
			nail = newNail;
				
			chain = rope.GetLastChain();
			AttachToChain(chain);
				
			rope.spider = this;
			
			// The chain's direction (its z angle minus 270) is compared with the body's facing. A
			// Top spider stays Top only while the dot product is at least 0.5 (within about 60°),
			// and a Bottom spider stays Bottom only at −0.5 or below. For example, a dot of 0.2
			// turns Top into Bottom and moves legsSide to 4.
			Vector2 chainAngle = GFunc.AngleToVector2(chain.thisTransform.eulerAngles.z - 270f).normalized;
			Vector2 spiderAngle = GFunc.AngleToVector2(thisTransform.eulerAngles.z).normalized;
				
			if (activeSide == SpiderActiveSide.Top)
			{
				if (Vector2.Dot(chainAngle, spiderAngle) < 0.5f)
				{
					activeSide = SpiderActiveSide.Bottom;
					legsSide = 4;
				}
			}
			else
			{
				if (Vector2.Dot(chainAngle, spiderAngle) > -0.5f)
				{
					activeSide = SpiderActiveSide.Top;
					legsSide = 0;
				}
			}
				
			// Passes true when Bottom, so the group that is not holding the rope is the one laid
			// out.
			MoveLegsToBasePosition(activeSide == SpiderActiveSide.Bottom);
				
			rope.StringUpRope();
				
			if (newNail)
				soundManager.PlaySound("rope_get", AudioSourceType.Sound, false);
		}
	}
	
	virtual public void DetachFromChain()
	{
		Destroy(thisConfigurableJoint);
		thisConfigurableJoint = null;
	}
	
	
	//спайдер цепляется
	virtual public void AttachToChain(ChainScript chain)
	{
		if (!thisConfigurableJoint)
		{
			thisConfigurableJoint = gameObject.AddComponent(typeof(ConfigurableJoint)) as ConfigurableJoint;
			thisConfigurableJoint.xMotion = ConfigurableJointMotion.Limited;
			thisConfigurableJoint.yMotion = ConfigurableJointMotion.Limited;
			thisConfigurableJoint.zMotion = ConfigurableJointMotion.Limited;
			thisConfigurableJoint.axis = Vector3.forward;
		}
		
		
		Vector3 tp = thisTransform.position;
		thisTransform.position = chain.thisTransform.position;
		thisConfigurableJoint.connectedBody = chain.thisRigidbody;
		thisConfigurableJoint.anchor = Vector3.zero;
		float dist = Vector3.Distance(tp, chain.thisTransform.position);
		
		
		
		
		
		SoftJointLimit linearLimit = thisConfigurableJoint.linearLimit;
		linearLimit.limit = dist;
		thisConfigurableJoint.linearLimit = linearLimit;
		linearLimit = thisConfigurableJoint.linearLimit;
		linearLimit.damper = 100f;
		thisConfigurableJoint.linearLimit = linearLimit;
		thisTransform.position = tp;
	}
	
	/// <summary>
	/// Every call frees both audio sources and recentres the body sprite, which undoes the climb
	/// shake. States without a case here, such as MoveToPoint, get only that.
	/// </summary>
	virtual public void ChangeState(SpiderState newState)
	{
		state = newState;
		
		FreeAudioSource();
		FreeAudioSource2();
		
		bodySprite.SetWorldLocalPosition2D(0,0);
		
		switch (state)
		{
			case SpiderState.Idle:

				SetFaceAnimation(SpiderFaceAnimation.Idle, true);
				SetBodyAnimation(SpiderBodyAnimation.Idle);
				
				for (int i = 0; i < legCount; ++i)
				{
					legs[i].thisRigidbody.drag = 0f;
					legs[i].thisRigidbody.angularDrag = 0f;
					
					legs[i].secondPart.thisRigidbody.drag = 4.5f;
					legs[i].secondPart.thisRigidbody.angularDrag = 0f;
				}
				
				break;
			
			case SpiderState.Fall:
				
				if (nest && nest.enable)
					nest.Hide(1f);
				
				if (inBubble)
					SetFaceAnimation(SpiderFaceAnimation.Bubble, false);
				else
					SetFaceAnimation(SpiderFaceAnimation.Fall, true);
				OrientateFace(SpiderFaceOrientation.Down, 0.5f);
				soundManager.PlaySound("char_flydown", AudioSourceType.Sound, false);
				break;
			
			case SpiderState.HeadStars:

				SetFaceAnimation(SpiderFaceAnimation.Fall, true);
				OrientateFace(SpiderFaceOrientation.Down, 0.5f);
				soundManager.PlaySound("weights_tuck", AudioSourceType.Sound, false);
				
			
				headStarsShow();
				
				// Counted down once per Update frame.
				headStarsCounter = WeightScript.headStarsTime;
				break;
				
				
			case SpiderState.Climb:
				
				// Without a rope, entering Climb sets nothing else, and Update then switches to
				// Hang.
				if (rope)
				{
					passed = 0;
					
					if (nest && nest.enable)
						nest.Hide(1f);
					
					SetFaceAnimation(SpiderFaceAnimation.Idle, true);
					
					SetLegsKinematic(true);
					
					currentClimbDelay = 0;
					
					timeToClimbAnimation = 2f;
					
					legs[legsSide + 0].HangRope(1f, 0.9f);
					legs[legsSide + 1].HangRope(1f, 0.75f);
					legs[legsSide + 2].HangRope(10f, 0.6f);
					legs[legsSide + 3].HangRope(10f, 0.45f);
					
					startClimb = true;
					
					playFlyingAnimation = false;
					
					OrientateFace(SpiderFaceOrientation.ToRope, 0.5f);
				}

				
				break;
			
			case SpiderState.Hang:
				
				// The sleep countdown restarts on every entry to Hang.
				currentTimeToSleep = timeToSleep;

				animChangeTime = 1f;
				
				legs[legsSide + 0].HangRope(0.2f, 0);
				legs[legsSide + 1].HangRope(0.2f, 0f);
				legs[legsSide + 2].HangRope(0.2f, 0f);
				legs[legsSide + 3].HangRope(0.2f, 0f);
				
				if (!inBubble)
					OrientateFace(SpiderFaceOrientation.FromRope, 0.5f);

				SetFaceAnimation(SpiderFaceAnimation.Idle, true);
				
				break;
			
			//спит
			case SpiderState.Sleep:
				
				SetFaceAnimation(SpiderFaceAnimation.StartSleep, true);
					
				break;
			
			//state electric
			case SpiderState.ElectricShock:
				
				RemoveAdvanceObjects();
				
				shockCount = 0;
				
				electricDischarge = false;
				currentDischargeTime = 0;
				// Presetting the delay to its full value makes the first Update frame start a
				// discharge at once.
				currentDischargeDelay = dischargeDelay;
				
				
				
				for (int i = 0; i < legCount; ++i)
				{
					legs[i].legState = SpiderLegState.Default;
					legs[i].sprite3.SetRotation2D(0);
					
					legs[i].thisRigidbody.drag = 2;
					legs[i].secondPart.thisRigidbody.drag = 2;
					
					legs[i].thisHingeJoint.useLimits = false;
				}
				
				// The source is marked busy so the manager keeps it; Update plays it during each
				// discharge and stops it during each rest.
				soundSource = soundManager.GetFreeSource(true);
				
				soundManager.PlaySound("Sound/elcity_get", soundSource, AudioSourceType.Sound, false);
				
				soundSource.busy = true;
				
				break;
			
			case SpiderState.Sticked:
				
				RemoveAdvanceObjects();
				
				// stickAnimated keeps a re-entry from restarting the timeline; OnGameReset clears
				// it.
				if (!stickAnimated)
				{
					stickAnim = 0;
					stickAnimated = true;
					SetFaceAnimation(SpiderFaceAnimation.Stick, false);
				}

				break;
		}
	}

	//state= hang
	virtual public void HangRope(float stretchFactor) 
	{
		ChangeState(SpiderState.Hang);
		//0.1 4 лапы
		legs[legsSide + 0].HangRope(0.1f, stretchFactor - 0f);
		legs[legsSide + 1].HangRope(0.1f, stretchFactor - 0.15f);
		legs[legsSide + 2].HangRope(0.1f, stretchFactor - 0.3f);
		legs[legsSide + 3].HangRope(0.1f, stretchFactor - 0.45f);
	}

	/// <summary>
	/// true lays out legs 0–3 upward and false lays out legs 4–7 downward. The first two legs of
	/// the group are held 0.6 of a leg length out and the other two 0.4.
	/// </summary>
	virtual public void MoveLegsToBasePosition(bool topLegs)
	{
		float dir = 1f;
		
		int i = 0;
		
		if (!topLegs)
		{
			dir = -1.0f;
			i = 4;
		}
		
		for (int l = i; l < i + 4; l++)
		{
			
			legs[l].MoveToOriginPosition();
			legs[l].sprite3.SetRotation2D(0);
			if (l < i+2)
				legs[l].KeepInPoint(legs[l].thisTransform.localPosition + (Vector3)(Vector2.up * legs[l].worldLegLength * 0.6f * dir));
			else
				legs[l].KeepInPoint(legs[l].thisTransform.localPosition + (Vector3)(Vector2.up * legs[l].worldLegLength * 0.4f * dir));
		}
	}
	
	
	/// <summary>
	/// Down and ToFly use the face's world angle; the others use its angle relative to the body,
	/// aiming at 180 for ToRope on Top or FromRope on Bottom and 0 otherwise. If the current and
	/// target angles are within 90°, the face snaps (30 → 0 snaps); otherwise Update tweens it over
	/// rotationTime (170 → 0 tweens).
	/// </summary>
	virtual public void OrientateFace(SpiderFaceOrientation newOrientation, float rotationTime)
	{
		if (newOrientation == SpiderFaceOrientation.Down || newOrientation == SpiderFaceOrientation.ToFly)
		{
			currentFaceAngle = faceSprite.thisTransform.eulerAngles.z;
			targetFaceAngle = 0;
		}
		else
		{
			currentFaceAngle = faceSprite.thisTransform.localEulerAngles.z;
			targetFaceAngle = 0;
			
			if ( (activeSide == SpiderActiveSide.Top && newOrientation == SpiderFaceOrientation.ToRope)
			    || (activeSide != SpiderActiveSide.Top && newOrientation == SpiderFaceOrientation.FromRope))
				targetFaceAngle = 180f;
		}
		
		if (Vector2.Dot(GFunc.AngleToVector2(currentFaceAngle), GFunc.AngleToVector2(targetFaceAngle)) > 0)
		{
			currentFaceDirectTime = rotationTime;
			if (newOrientation == SpiderFaceOrientation.Down)
			{
				float sz = targetFaceAngle;
				faceSprite.thisTransform.eulerAngles = new Vector3(faceSprite.thisTransform.eulerAngles.x, faceSprite.thisTransform.eulerAngles.y, sz);
				currentFaceAngle = sz;
			}
			else
			{
				float sz = targetFaceAngle;
				faceSprite.thisTransform.localEulerAngles = new Vector3(faceSprite.thisTransform.localEulerAngles.x, faceSprite.thisTransform.localEulerAngles.y, sz);
			}
		}
		else
		{
			faceDirectTime = rotationTime;
			currentFaceDirectTime = 0;
		}
		
		faceOrientation = newOrientation;
	}

	/// <summary>
	/// Turns the body toward the chain direction (180° more when Bottom) by lerping unit vectors
	/// with factor 5·dt, about 0.083 per frame at 60 fps, so the body eases in rather than
	/// snapping.
	/// </summary>
	virtual public void DirectingAlongChain()
	{
		if (chain)
		{
			float addAngle = 0;
			
			if (activeSide == SpiderActiveSide.Bottom)
				addAngle = 180;
			
			Vector2 toAngle = GFunc.AngleToVector2(chain.thisTransform.eulerAngles.z - 270f + addAngle);
			Vector2 fromAngle = GFunc.AngleToVector2(thisTransform.eulerAngles.z);
			
			Vector2 resultAngle = Vector2.Lerp(fromAngle, toAngle, 5f * Time.deltaTime);
			float sz = GFunc.Vector2ToAngle(resultAngle);
			
			thisTransform.eulerAngles = new Vector3(thisTransform.eulerAngles.x, thisTransform.eulerAngles.y, sz);
		}
	}
	
	/// <summary>
	/// Update only glides the body between the points; nothing leaves MoveToPoint when the glide
	/// ends.
	/// </summary>
	virtual public void MoveToPoint(Vector2 worldPosition, float moveTime)
	{
		updateTime = moveTime;
		
		currentUpdateTime =0;
		
		toPoint = worldPosition;

		fromPoint = thisTransform.position;
		
		ChangeState(SpiderState.MoveToPoint);
	}
	
	/// <summary>
	/// Bursts any bubble and drops the rope at once (destroy time 0); DetachFromChain runs even
	/// when there was no rope.
	/// </summary>
	virtual public void RemoveAdvanceObjects()
	{
		if (bubble)
		{
			bubble.Burst(false);
			bubble = null;
		}
		
		DestroyRope(0);
		DetachFromChain();
	}

	/// <summary>
	/// Unlike RemoveAdvanceObjects, the bubble burst gets true and the rope is released over 1 s;
	/// the body is then frozen as kinematic with zero velocity.
	/// </summary>
	override public void OnCatchFly()
	{
		catchFly = true;
		
		if (bubble)
		{
			bubble.Burst(true);
			bubble = null;
		}
		
		DestroyRope(1f);
		
		thisRigidbody.isKinematic = false;
		thisRigidbody.angularVelocity = new Vector3(0,0,0);
		thisRigidbody.velocity = new Vector3(0,0,0);
		thisRigidbody.isKinematic = true;
		
		
	}
	
	virtual public void OnLeaveLevelArea() 
	{
		
	}
	
	/// <summary>
	/// Cuts the rope and removes its extra hinge joints. Random.Range(0,99) yields 0–98, so 70 of
	/// the 99 values (about 71%) pick the first voice line.
	/// </summary>
	virtual public void OnTeleportEnter()
	{
		inTeleport = true;
		
		Ropes.GetInstance().RemoveAdvanceHingeJoints();
		
		if (rope)
		{
			rope.isCut = true;
			rope.OnChangeLength(rope.chainCount);
			rope.RemoveAdvanceHingeJoint();
		}
		
		if (Random.Range(0,99) < 70)
				soundManager.PlaySound("spider_op", AudioSourceType.Sound, 1.0f, false);
		else
		    soundManager.PlaySound("spider_oi", AudioSourceType.Sound, 1.0f, false);
					
		
		soundManager.PlaySound("teleport", AudioSourceType.Sound, 1.0f, false);
		
	}
	
	virtual public void OnTeleportLeave()
	{
		inTeleport = false;
	}
	
	/// <summary>
	/// lastPosition trails by one physics step and prevPosition by two.
	/// </summary>
	override public void FixedUpdate()
	{
		prevPosition = lastPosition;
		lastPosition = thisTransform.position;
		
		if (state == SpiderState.Sticked)
		{
			stickAnim++;
			AnimateSticked(stickAnim);
		}
	}
	
	/// <summary>
	/// Order each frame: scaling, then fly proximity, then face rotation, then head-star hiding,
	/// then the state switch. Nothing runs while paused.
	/// </summary>
	override public void Update ()
	{
		//pause
		if (isPause)
			return;
		

		if (scalePhase != 0)
		{
			currentScaleTime += Time.deltaTime;
			
			if (currentScaleTime >= scaleTime)
			{
				if (scalePhase == 1)
				{
					thisTransform.localScale = new Vector3(0, 0, thisTransform.localScale.z);
				}
				
				if (scalePhase == 2)
				{
					thisTransform.localScale = new Vector3(1f,1f,thisTransform.localScale.z);
				
					int otherLegsSide = 0;
					if (activeSide == SpiderActiveSide.Top)
						otherLegsSide = 4;
				
					for (int i = otherLegsSide; i < otherLegsSide + 4; ++i)
					{
						legs[i].MoveToOriginPosition();
						SetLegKinematic(legs[i], false);
					}
				}
				
				scalePhase = 0;
			}
			else
			{
				//плавное сведение в точку 
				float s = currentScaleTime/scaleTime;
				if (scalePhase == 1)
				{
					thisTransform.localScale = new Vector3(1f - s, 1f - s, thisTransform.localScale.z);
				}
				if (scalePhase == 2)
				{
					thisTransform.localScale = new Vector3(s,s,thisTransform.localScale.z);
				}
			}
			
		}
		
		// Outside a shock and before the fly is caught, coming within 80 origin units switches to
		// the attack face once, since ToFly blocks a repeat. Moving back out restores the face for
		// the listed states; Sleep and MoveToPoint keep ToFly.
		if (state != SpiderState.ElectricShock)
			if (!catchFly)
			{

				if ((faceOrientation != SpiderFaceOrientation.ToFly) && gameManager )
				{
					if (Vector2.Distance(thisTransform.position, gameManager.fly.thisTransform.position) < Screen2D.OriginScreenToWorld(80))
					{
						OrientateFace(SpiderFaceOrientation.ToFly, 0.5f);
						SetFaceAnimation(SpiderFaceAnimation.Attack, false);
			            if (!soundManager.Playing("spider_eee"))
							soundManager.PlaySound("spider_eee", AudioSourceType.Sound, 1f, false);
					} 
				} 
				else
					if (gameManager && Vector2.Distance(thisTransform.position, gameManager.fly.thisTransform.position) > Screen2D.OriginScreenToWorld(80))
					switch (state)
					{
					case SpiderState.Idle:
						SetFaceAnimation(SpiderFaceAnimation.Idle, true);
						OrientateFace(SpiderFaceOrientation.ToRope, 0.5f);
						break;
					case SpiderState.Fall:
						if (inBubble)
							SetFaceAnimation(SpiderFaceAnimation.Bubble, false);
						else
							SetFaceAnimation(SpiderFaceAnimation.Fall, true);
						OrientateFace(SpiderFaceOrientation.Down, 0.5f);
						break;
					case SpiderState.HeadStars:
						SetFaceAnimation(SpiderFaceAnimation.Fall, true);
						OrientateFace(SpiderFaceOrientation.Down, 0.5f);
						break;
					case SpiderState.Climb:
						if (rope)
							{
							SetFaceAnimation(SpiderFaceAnimation.Idle, true);
							OrientateFace(SpiderFaceOrientation.ToRope, 0.5f);
							}
						break;
					case SpiderState.Hang:
						if (!inBubble)
							OrientateFace(SpiderFaceOrientation.FromRope, 0.5f);
						SetFaceAnimation(SpiderFaceAnimation.Idle, true);
						break;
					case SpiderState.Sticked:
						SetFaceAnimation(SpiderFaceAnimation.Gum, false);
						OrientateFace(SpiderFaceOrientation.Down, 0.5f);
						
						break;
					}
				
			}
		
		
		
		// In ToFly the face follows the live world angle to the fly plus 90. The blend reaches 1
		// after faceDirectTime and then stays there, so the face keeps tracking the fly.
		if (faceOrientation == SpiderFaceOrientation.ToFly)
		{
			float angleToFly = GFunc.Vector2ToAngle(gameManager.fly.thisTransform.position - thisTransform.position) + 90;
		
			float s = 1.0f;
		
			if (currentFaceDirectTime < faceDirectTime)
			{
				currentFaceDirectTime += Time.deltaTime;
				if (currentFaceDirectTime < faceDirectTime)
					s = currentFaceDirectTime / faceDirectTime;
			}
			
			float st = GFunc.LerpFloat(currentFaceAngle, angleToFly, s);
			faceSprite.thisTransform.eulerAngles = new Vector3(faceSprite.thisTransform.eulerAngles.x, faceSprite.thisTransform.eulerAngles.y, st);
			
		}
		else
		{
			if (currentFaceDirectTime < faceDirectTime)
			{
				currentFaceDirectTime += Time.deltaTime;
				
				float s = 1.0f;
				if (currentFaceDirectTime < faceDirectTime)
					s = currentFaceDirectTime / faceDirectTime;
				
				float st = GFunc.LerpFloat(currentFaceAngle, targetFaceAngle, s);
				if (faceOrientation == SpiderFaceOrientation.Down)
					faceSprite.thisTransform.eulerAngles = new Vector3(faceSprite.thisTransform.eulerAngles.x, faceSprite.thisTransform.eulerAngles.y, st);
				else
					faceSprite.thisTransform.localEulerAngles = new Vector3(faceSprite.thisTransform.localEulerAngles.x, faceSprite.thisTransform.localEulerAngles.y, st);
			}
		}
		// Hidden on every frame outside HeadStars, whatever showed the stars.
		if (state != SpiderState.HeadStars)
			headStarsHide();
		
		switch (state)
		{
			case SpiderState.Idle:
				
				break;
			
			case SpiderState.Fall:
				
				break;
			
			case SpiderState.HeadStars:
				headStarsSprite.thisTransform.eulerAngles = Vector3.zero;
				
				if (headStarsCounter > 0)
					headStarsCounter--;
				else
				{	
					headStarsHide();	
					ChangeState(SpiderState.Fall);
				}
				break;

			
			
			case SpiderState.Sleep:
				DirectingAlongChain();
				
				// Once the one-shot StartSleep face stops playing, the looping Sleep face and the
				// looping snore start. Sleep plays without playOnce, which keeps this from
				// repeating while it plays.
				if (!faceSprite.playing)
				{
					SetFaceAnimation(SpiderFaceAnimation.Sleep, false);
					
					FreeAudioSource();
	
					soundSource = soundManager.PlaySound("spider_hrapit", AudioSourceType.Sound, 0.5f, true);
					soundSource.busy = true;
				}
				
				break;
			
			case SpiderState.Sticked:
				
				break;
			
			case SpiderState.Hang:
				
				// Hang logic runs only while the body is physically active. The return right after
				// entering Sleep skips the rest of this frame.
				if (physicalActive)
				{	
					if (currentTimeToSleep > 0)
					{
						currentTimeToSleep -= Time.deltaTime;
						if (currentTimeToSleep <= 0)
						{
							ChangeState(SpiderState.Sleep);
							return;
						}
					}
					
					DirectingAlongChain();
					

					
					if (currenDampDelay >= delayBeforeDamp)
					{
						// Only positive x and y components are damped, by 6.66·dt, about 11% per
						// frame at 60 fps; negative components are left unchanged.
						Vector2 thisVelocity = thisRigidbody.velocity;
					
						if (thisVelocity.x > 0)
							thisVelocity.x -= thisVelocity.x * 6.66f * Time.deltaTime;
					
						if (thisVelocity.y > 0)
							thisVelocity.y -= thisVelocity.y * 6.66f * Time.deltaTime;
					
					
						thisRigidbody.velocity = thisVelocity;
					}
					else
						currenDampDelay += Time.deltaTime;
					

					if (!faceSprite.playing)
						SetFaceAnimation(SpiderFaceAnimation.Idle, false);
					
					if (animChangeTime <= 0)
					{
						animChangeTime = 2f;

						// Random.Range(0,7) gives 0–6, where 0 falls to the default Idle. Once
						// under 50 s remains before sleep (40 s into hanging), a 1-in-5 roll
						// replaces the pick with Yawn.
						int rndAfForSpiderFaceAnimNum = Random.Range(0, 7);

						if (currentTimeToSleep < 50)
						{
							if (Random.Range(0, 5) == 0)
								rndAfForSpiderFaceAnimNum = 7;
						}

						switch (rndAfForSpiderFaceAnimNum)
						{
						case 1:
							SetFaceAnimation(SpiderFaceAnimation.Blink, true);
							break;
						case 2:
							SetFaceAnimation(SpiderFaceAnimation.CalmMove, true);
							break;
						case 3:
							SetFaceAnimation(SpiderFaceAnimation.Fool, true);
							break;
						case 4:
							SetFaceAnimation(SpiderFaceAnimation.Happy, true);
							break;
						case 5:
							SetFaceAnimation(SpiderFaceAnimation.LookAround, true);
							break;
						case 6:
							SetFaceAnimation(SpiderFaceAnimation.Slob, true);
							break;
						case 7:
							SetFaceAnimation(SpiderFaceAnimation.Yawn, true);
							break;
						default:
							SetFaceAnimation(SpiderFaceAnimation.Idle, true);
							break;
						}

						
					}
					else
						animChangeTime -= Time.deltaTime;
				}
				break;
			
			case SpiderState.Climb:
				
				// Climbing needs both a rope and a joint; without them the spider switches to
				// Hang.
				if (rope && thisConfigurableJoint)
				{
					
					DirectingAlongChain();
					
					if (!playFlyingAnimation && faceOrientation != SpiderFaceOrientation.ToFly)
					{
		
						// swingSpeed is minus the tenfold velocity component along the
						// perpendicular to the rope direction. Beyond ±17 (a real speed component
						// of 1.7), the flying face plays once, flipped when the value is positive.
						Vector2 velocity = thisRigidbody.velocity * 10f;
						Vector2 toRope = rope.thisTransform.position - thisTransform.position;
						
						Vector2 perpendicular = new Vector2(-toRope.y, toRope.x);
						
						float angle = Mathf.Atan2(perpendicular.y, perpendicular.x) - Mathf.Atan2(velocity.y, velocity.x);

						float mag =  Mathf.Sqrt(velocity.x*velocity.x + velocity.y*velocity.y);
						
						float swingSpeed = - Mathf.Cos(angle) * mag;
						
						if (swingSpeed < -17 || swingSpeed > 17)
						{
							playFlyingAnimation = true;
							SetFaceAnimation(SpiderFaceAnimation.Flying, true);
							faceSprite.SetFlipX((swingSpeed > 0));
						}

					}
					else
						if (faceAnimation == SpiderFaceAnimation.Flying && !faceSprite.playing)
							SetFaceAnimation(SpiderFaceAnimation.Idle, true);
					
					if (timeToClimbAnimation != 0)
					{
						timeToClimbAnimation -= Time.deltaTime;
						
						if (timeToClimbAnimation <= 0)
						{
							timeToClimbAnimation = 0;
							
							SetFaceAnimation(SpiderFaceAnimation.Climb, true);
							
							FreeAudioSource();
							
							soundSource = soundManager.PlaySound("char_step", AudioSourceType.Sound, true);
							soundSource.busy = true;
						}
					}
					
					if (currentClimbDelay >= delayBeforeClimb)
					{
						// Shakes the body sprite by up to 0.03 in x and 0.015 in y; ChangeState
						// recentres it.
						float shakeX = Mathf.Cos(Time.time * 15) * 0.03f;
						float shakeY = Mathf.Sin(Time.time * 30) * 0.015f;
						bodySprite.SetWorldLocalPosition2D(shakeX, shakeY);
						
						if (chain.id <= chainToStop)
							if (thisConfigurableJoint.linearLimit.limit < 0.3f)
						{
								ChangeState(SpiderState.Hang);
								currenDampDelay = 0;
								return;
						}
						
						//тут скорость ползания вверх  ( скорость убывания верёвки)
						if (thisConfigurableJoint.linearLimit.limit > 0.001f)
						{
							float step = climbSpeed * Time.deltaTime;
							
							SoftJointLimit linearLimit = thisConfigurableJoint.linearLimit;
							linearLimit.limit = thisConfigurableJoint.linearLimit.limit - step;
							thisConfigurableJoint.linearLimit = linearLimit;
							
							// dtime is the time to cover one leg step at climb speed.
							float dtime = legs[0].stepLength / climbSpeed;
						
							float length = Screen2D.OriginScreenToWorld(legWidth * 1.8f);
						
							//move legs along rope while spider climb up
							if (!legs[legsSide].haveStretchPoint && !legs[legsSide].holdRope
								&& !legs[legsSide + 1].haveStretchPoint && legs[legsSide + 1].holdRope || startClimb)
									legs[legsSide].StretchByRope(length, dtime);
							
							if (!legs[legsSide + 1].haveStretchPoint && !legs[legsSide + 1].holdRope)
								if (!legs[legsSide].haveStretchPoint && legs[legsSide].holdRope)
									legs[legsSide + 1].StretchByRope(length, dtime);
							
							if (!legs[legsSide + 2].haveStretchPoint && !legs[legsSide + 2].holdRope)
								if (!legs[legsSide].haveStretchPoint && legs[legsSide].holdRope)
									legs[legsSide + 2].StretchByRope(length * 0.8f, dtime);
							
							if (!legs[legsSide + 3].haveStretchPoint && !legs[legsSide + 3].holdRope
								&& !legs[legsSide + 1].haveStretchPoint && legs[legsSide + 1].holdRope || startClimb)
								{
									startClimb = false;
									legs[legsSide + 3].StretchByRope(length * 0.8f, dtime);
								}
							
							//bend down legs 
							legs[legsSide + 0].BendByDistance(step);
							legs[legsSide + 1].BendByDistance(step);
							legs[legsSide + 2].BendByDistance(step);
							legs[legsSide + 3].BendByDistance(step);
							
							if (passed < worldContentSize.y * 3f)
							{
								passed += step;
								if (passed >= worldContentSize.y * 3f)
								{
									FreeAudioSource2();
					
									soundSource2 = soundManager.PlaySound("spider_puff", AudioSourceType.Sound, 0.25f, true);
					
									soundSource2.busy = true;
								}
					
							}


						}
						else
						{
							rope.RemoveLastChain();
							chain = rope.GetLastChain();
						   AttachToChain(chain);
						}
						
					}
					else
						currentClimbDelay += Time.deltaTime;
				}
				else
					ChangeState(SpiderState.Hang);
				break;
			
	
			// sx is clamped to 1 at the end; with moveTime 2 and 0.5 s elapsed, the body is 25% of
			// the way.
			case SpiderState.MoveToPoint:
				
				if (currentUpdateTime < updateTime)
				{
					currentUpdateTime += Time.deltaTime;
					float sx = currentUpdateTime / updateTime;

					if (currentUpdateTime >= updateTime)
						sx = 1f;
					
					SetWorldPosition2D(Vector2.Lerp(fromPoint, toPoint, sx));
				}
				
				break;
			
			// Alternates discharge (body physics off, legs kinematic and jittering) with rest
			// (physics on, burn look, random leg force). The first discharge lasts 1 s and later
			// ones 0.4 s, with 0.6 s rests, so the rests begin near 1.0, 2.0, 3.0 and 4.0 s. After
			// the fourth rest nothing more happens and the spider stays physical with the burn
			// animation.
			case SpiderState.ElectricShock:
				
				bool toogleDischarge = false;
				
				if (shockCount < 4)
				{
					if (electricDischarge)
					{
						currentDischargeTime += Time.deltaTime;
						
						SetElectricShockLegs(legs[0],120);
						SetElectricShockLegs(legs[1],60);
						SetElectricShockLegs(legs[2],170);
						SetElectricShockLegs(legs[3],10);
						SetElectricShockLegs(legs[4],240);
						SetElectricShockLegs(legs[5],300);
						SetElectricShockLegs(legs[6],190);
						SetElectricShockLegs(legs[7],350);
						
						float dTime = dischargeTime;
						
						if (shockCount > 0)
							dTime *= 0.4f;
						
						if (currentDischargeTime >= dTime)
						{
							toogleDischarge = true;
							currentDischargeTime = 0;
						}
					}
					else
					{
						currentDischargeDelay += Time.deltaTime;
						
						if (currentDischargeDelay >= dischargeDelay)
						{
							toogleDischarge = true;
							currentDischargeDelay = 0;
						}
					}
				
					if (toogleDischarge)
					{
						electricDischarge = !electricDischarge;
						
						SetPhysicalActive(!electricDischarge);
						
						for (int i = 0; i < legCount; ++i)
							SetLegKinematic(legs[i], electricDischarge);
					
						if (electricDischarge)
						{
							SetBodyAnimation(SpiderBodyAnimation.ElectricShock);
							SetFaceAnimation(SpiderFaceAnimation.ElectricShock, true);
						}
						else
						{
							SetBodyAnimation(SpiderBodyAnimation.Burn);
							SetFaceAnimation(SpiderFaceAnimation.Burn, true);
							SetElectricShockForce();
						}
						
						if (soundSource != null)
						   if (electricDischarge)
							  soundManager.PlaySource(soundSource);
						   else
						      soundManager.StopSource(soundSource);
						   
						// Only the end of a discharge is counted, so shockCount reaches 4 at the
						// start of the fourth rest.
						if (!electricDischarge)
							shockCount++;
						
						
					}
				}
				
				break;
		}
	}
}
