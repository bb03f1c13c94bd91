/*
 * Draws a fly stuck in a web as layered sprites and animates its head, eyes and wings every frame
 * while it waits for the spider. The fly is caught when the spider comes within their combined
 * radii; Update then sets catched and calls the game manager, which stops all later per-frame
 * work. Near the spider the fly cries: a looping sound and head animation 2 play, and the wings
 * are forced into random poses. Otherwise its eyes follow the spider, and two 1-second timers
 * reroll the eye mode and the wing mode. The wing flutter is a frame-counted sequence driven by
 * dtm, wingc, a_l0 and a_len.
 */
using UnityEngine;

[System.Serializable]public class FlyScript : SceneObjectScript
{
	//Initialize
	private Sprite2DScript webSprite;
	private AnimSpriteScript bodySprite;
	private AnimSpriteScript headSprite;
	private Sprite2DScript rightEye;
	private Sprite2DScript leftEye;
	private Sprite2DScript rightBigWing;
	private Sprite2DScript leftBigWing;
	private Sprite2DScript rightSmallWing;
	private Sprite2DScript leftSmallWing;
	
	private float distanceToSpider = 0.0f;
	
	private Vector2 rightEyeOriginPosition;
	private Vector2 leftEyeOriginPosition;
	
	//times

	
	public float eyesUpdateTime = 0.0f ;
	private float headUpdateTime = 0.0f; //timer
	

	private float wingUpdateTime = 0.0f;
	
	private float wingCrazyUpdateTime = 0.0f;
	
	//animation states
	private bool lookCrazyEyes;
	/// <summary>
	/// Selects the wing animation run each frame: 1 is the scripted flutter and 2 is random poses.
	/// Update rerolls it every second and forces 2 while crying.
	/// </summary>
	public int state = 0;
	private int wingc = 0;
	private int eyec = 0;
	/// <summary>
	/// Frame counter for the flutter, incremented once per frame in Update before the wing
	/// animation runs. A value of -1 makes the next frame reach 0, which rerolls the sequence.
	/// </summary>
	public int dtm;
	/// <summary>
	/// a_l0 is the dtm value at which the flutter sequence starts. Setting it to 100 ends the
	/// sequence. a_len is the dtm value after which an idle period ends.
	/// </summary>
	private int a_len = 0;
	private int a_l0 = 0;
	
	/// <summary>
	/// Once set, all per-frame logic in Update is skipped until OnGameReset clears it.
	/// </summary>
	private bool catched;
	private bool crying;
	
	private SMAudioSource soundSource;
	
	public override void Awake()
	{
		base.Awake();
		dtm = 6;
		texturePath = "Texture/Game/Fly/";
		webSprite = AddSprite(typeof(Sprite2DScript), "fly_web", 0.5f, 0.5f, 255);
		bodySprite = AddSprite(typeof(AnimSpriteScript),"fly_body", 0.5f, 0.5f, 254) as AnimSpriteScript;
		bodySprite.SetAnimInfo(58.0f, 46.0f, 1, 3, 0.2f, 0);
		bodySprite.PlayAnim();
		
		headSprite = AddSprite(typeof(AnimSpriteScript),"fly_head", 0.5f, 0.5f, 252) as AnimSpriteScript;
		// Right and left wings differ only in the first float argument (0.0 versus 1.0) and in the
		// X flip below, so each pair mirrors the other.
		rightBigWing = AddSprite(typeof(Sprite2DScript),"fly_wing_bg", 0.0f, 0.5f, 253);
		rightSmallWing = AddSprite(typeof(Sprite2DScript),"fly_wing_sm", 0.0f, 0.5f, 253);
		leftBigWing = AddSprite(typeof(Sprite2DScript),"fly_wing_bg", 1.0f, 0.5f, 253);
		leftSmallWing = AddSprite(typeof(Sprite2DScript),"fly_wing_sm", 1.0f, 0.5f, 253);
		rightEye = AddSprite(typeof(Sprite2DScript),"fly_eyedot", 0.5f, 0.5f, 251);
		leftEye = AddSprite(typeof(Sprite2DScript),"fly_eyedot", 0.5f, 0.5f, 251);
		leftBigWing.SetFlipX(true);
		leftSmallWing.SetFlipX(true);
		PutWings(2);
		SetHeadAnimation(0, true);
	}
	
	public override void OnDestruction()
	{
		base.OnDestruction();
		
		if (soundSource != null)
		{
			soundManager.FreeSource(soundSource);
			soundSource = null;
		}
	}
	
	public override void SetContentSize(float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio)
	{
		base.SetContentSize (contentWidth, contentHeight, screenSize, orthoSize, screenRatio);
		// Layout runs only once the sprites exist. Offsets are authored for a 130x130 fly and
		// scaled; for example, content 260x260 gives ratios of 2 and a right-eye rest point of
		// (-2, 54). The radius is set in every case.
		if(headSprite)
		{
			float xRatio = contentWidth / 130.0f;
			float yRatio = contentHeight / 130.0f;
			webSprite.SetContentSize2D(contentWidth, contentHeight);
			bodySprite.SetContentSize2D(contentWidth * 0.4f, contentHeight * 0.4f);
			rightBigWing.SetContentSize2D(contentWidth * 0.3f, contentHeight * 0.1f);
			rightBigWing.SetLocalPosition2D(0.0f, 15.0f * yRatio);
			rightSmallWing.SetContentSize2D(contentWidth * 0.2f, contentHeight * 0.1f);
			rightSmallWing.SetLocalPosition2D(0.0f, 10.0f * yRatio);
			leftBigWing.SetContentSize2D(contentWidth * 0.3f, contentHeight * 0.1f);
			leftBigWing.SetLocalPosition2D(0.0f, 15.0f * yRatio);
			leftSmallWing.SetContentSize2D(contentWidth * 0.2f, contentHeight * 0.1f);
			leftSmallWing.SetLocalPosition2D(0.0f, 10.0f * yRatio);
			// The rest positions are stored because LookAtSpider offsets the eyes from them.
			rightEyeOriginPosition = new Vector2(-1.0f * xRatio, 27.0f * yRatio);
			rightEye.SetContentSize2D(contentWidth * 0.03f, contentHeight * 0.03f);
			rightEye.SetLocalPosition2D(rightEyeOriginPosition.x, rightEyeOriginPosition.y);
			leftEyeOriginPosition = new Vector2(-14.0f * xRatio, 21.0f * yRatio);
			leftEye.SetContentSize2D(contentWidth * 0.03f, contentHeight * 0.03f);
			leftEye.SetLocalPosition2D(leftEyeOriginPosition.x, leftEyeOriginPosition.y);
			headSprite.SetContentSize2D(contentWidth * 0.35f, contentHeight * 0.35f);
			headSprite.SetLocalPosition2D(-7.0f * xRatio, 22.0f * yRatio);
		}
		SetObjectRadius(contentHeight * 0.3f);
	}
	
	//functions
	public virtual void HideFly()
	{
		// Hides the whole object and then re-shows only the web.
		SetVisible(false);
		webSprite.SetVisible(true);
	}
	public override void OnGameReset()
	{
		base.OnGameReset();
		
		catched = false;
		SetVisible(true);
		SetHeadAnimation(0, true);
		
		if (soundSource != null) soundManager.StopSource(soundSource);
		
	}
	public override void OnCatchFly() 
	{
		
		if (soundSource != null) soundManager.StopSource(soundSource);
	}
	public virtual void SetHeadAnimation(int animId, bool playOnce)
	{
		// The playback method is reset on each call, so only animation 1 plays forward and back.
		// Animation 0 has a zero frame time, and animation 2 is the one Update uses while crying.
		headSprite.playbackMethod = PlaybackMethod.FirstToLast;
		switch (animId)
		{
		case 0:
			headSprite.SetAnimInfo(47.0f, 45.0f, 3, 1, 0.0f, 0.0f);
			break;
		case 1:
			headSprite.playbackMethod = PlaybackMethod.FirstToLastAndBack;
			headSprite.SetAnimInfo(47.0f, 45.0f, 3, 4, 0.1f, 0.0f);
			break;
		case 2:
			headSprite.SetAnimInfo(47.0f, 45.0f, 1, 2, 0.1f, 0.0f);
			break;
		}
		headSprite.playOnce = playOnce;
		headSprite.PlayAnim ();
	}
	
	/// <summary>
	/// Poses 1 to 5 each turn the left big wing down 10 degrees and the right big wing up 10
	/// degrees. Id 0 and any other id use the default pose (left big wing 30, right big wing 0).
	/// </summary>
	public virtual void PutWings(int animId)
	{
		switch (animId)
		{
		case 1:
			
			leftBigWing.SetRotation2D(20.0f);
			rightBigWing.SetRotation2D(10.0f);
			leftSmallWing.SetRotation2D(40.0f);
			rightSmallWing.SetRotation2D(0.0f);
			break;
		case 2:
			
			leftBigWing.SetRotation2D(10.0f);
			rightBigWing.SetRotation2D(20.0f);
			leftSmallWing.SetRotation2D(30.0f);
			rightSmallWing.SetRotation2D(10.0f);
			break;
		case 3:
			
			leftBigWing.SetRotation2D(0.0f);
			rightBigWing.SetRotation2D(30.0f);
			leftSmallWing.SetRotation2D(20.0f);
			rightSmallWing.SetRotation2D(20.0f);	
			break;
		case 4:
			
			leftBigWing.SetRotation2D(-10.0f);
			rightBigWing.SetRotation2D(40.0f);
			leftSmallWing.SetRotation2D(10.0f);
			rightSmallWing.SetRotation2D(30.0f);	
			break;
		case 5:
			
			leftBigWing.SetRotation2D(-20.0f);
			rightBigWing.SetRotation2D(50.0f);
			leftSmallWing.SetRotation2D(0.0f);
			rightSmallWing.SetRotation2D(40.0f);	
			break;
		default:
			
			leftBigWing.SetRotation2D(30.0f);
			rightBigWing.SetRotation2D(0.0f);
			leftSmallWing.SetRotation2D(50.0f);	
			rightSmallWing.SetRotation2D(-10.0f);	
			break;
		}
	}
	
	public virtual void UpdateWingsNormalAnimation()
	{
		// Update resets dtm to 0 and then increments it, so this reroll happens only after the
		// branch below has set dtm to -1. wingc becomes 0, 1 or 2, a_l0 becomes 2 to 11, and a_len
		// becomes 3 to 20.
		if(dtm == 0)
		{
			wingc = (int)(Random.Range(0.0f, 1.0f)*500.0f % 3);
			a_l0 = (int)(Random.Range(0.0f, 1.0f)*9.0f + 2.0f);
			a_len = (int)(Random.Range( 0.0f, 1.0f)*17.0f + 3.0f);
		}
		
		if(dtm >= a_l0)
		{
			// The step advances every 8 frames after a_l0. Example with wingc 2 and a_l0 4: dtm
			// 4-11 gives pose 0, 12-19 pose 1, 20-27 pose 2, 28-35 pose 1, 36-43 pose 0, and at 44
			// the sequence ends.
			int step = (dtm - a_l0) / 8;
			switch (wingc)
			{
			case 0:
				switch (step)
				{
				case 1:
					PutWings(1);
					break;
				case 2:
					PutWings(0);
					break;
				case 3:
					// Moving the start to 100 takes the sequence out of reach, so later frames
					// fall through to the idle branch.
					a_l0 = 100;
					break;
				default: 
					PutWings(0);
					break;
				}
				break;
			case 1:
				switch (step)
				{
				case 0:
					PutWings(3);
					break;
				case 1:
					a_l0 = 100;
					break;
				default:
					
					break;
				}
				break;
			default:
				switch (step)
				{
				case 1:
					PutWings(1);
					break;
				case 2:
					PutWings(2);
					break;
				case 3:
					PutWings(1);
					break;
				case 4:
					PutWings(0);
					break;
				case 5:	
					a_l0 = 100;
					break;
				default: 
					PutWings(0);
					break;
				} 
				break;
			}
		}
		else if(dtm > a_len) 
		{
			// This runs whenever dtm is below a_l0 but past a_len. It waits again with dtm set to
			// 2 to 9 with a chance of 0.33/(k+0.45), capped at 1. Otherwise it sets dtm to -1 so a
			// new sequence is rolled next frame.
			float k = GFunc.FloatK(1.0f, 160.0f, 300.0f, 0.55f); 
			if(Random.Range(0.0f, 1.0f)*(k + 0.45f) < 0.33f) dtm = (int)(Random.Range( 0.0f, 1.0f)*8 + 2);
			else dtm = -1;
		}
	}
	
	public virtual void UpdateWingsCrazyAnimation()
	{
		if(wingCrazyUpdateTime > 0) wingCrazyUpdateTime -= Time.deltaTime;
		if(wingCrazyUpdateTime <= 0)
		{
			// Sets a new pose every 0.2 s. Integer Random.Range(1, 7) gives 1 to 6, and 6 falls to
			// PutWings' default pose.
			wingCrazyUpdateTime = 0.2f;
			PutWings(Random.Range(1, 7));
		}
	}
	
	public override void Update()
	{
		
		if (isPause) return;
		
		// The rest of this block still runs on the frame the fly is caught.
		if (enable && !catched && gameManager && sceneObjectState == SceneObjectState.Update)
		{
			if( Vector2.Distance(gameManager.spider.thisTransform.position, thisTransform.position) < (gameManager.spider.worldObjectRadius + worldObjectRadius))	
			{
				catched = true;
				gameManager.CatchFly(this);
			} 
			
			Vector2 positionOfSpider = gameManager.spider.thisTransform.position;
			distanceToSpider = Vector2.Distance(positionOfSpider, thisTransform.position);
			
			
			
			// Crying starts within 100 original-screen units unless the spider is shocked. The
			// looping source is kept so that catch, reset and destruction can stop or free it.
			if (distanceToSpider < Screen2D.OriginScreenToWorld(100)) 
			{
				if (!crying && gameManager.spider.state != SpiderState.ElectricShock)
				{
					
					crying = true;
					SetHeadAnimation(2, false);
					soundSource = soundManager.PlaySound("fly_say_1", AudioSourceType.Sound, true);
				}
			}
			else if (crying && soundSource != null)
			{
				crying = false;
				soundManager.StopSource(soundSource);
				SetHeadAnimation(0, true);
			}
			
			if (!lookCrazyEyes && !crying)
			{
				// While the head is idle, each frame has a 1-in-10 chance of starting animation 1.
				if( !headSprite.playing && Random.Range(0, 10) == 9) SetHeadAnimation(1, true);
				LookAtSpider(false);
			}
			
			// Both timers start at 0, so they fire on the first frame and then every second. Eyes
			// go crazy when the roll is 61 to 99, which is 39 of the 100 values.
			if(eyesUpdateTime >= 0)
			{
				eyesUpdateTime -= Time.deltaTime;
				if(eyesUpdateTime < 0)
				{
					eyesUpdateTime = 1.0f;
					
					lookCrazyEyes = false;
					if (Random.Range(0, 100) > 60) lookCrazyEyes = true;
					LookAtSpider(lookCrazyEyes);
				}
			}
			if(wingUpdateTime >= 0)
			{
				wingUpdateTime -= Time.deltaTime;
				if(wingUpdateTime < 0)
				{
					
					wingUpdateTime = 1.0f;
					// State 2 results only if the first roll fails and the second passes, about
					// 0.61 × 0.39 ≈ 24%. dtm is incremented to 1 before the animation runs.
					state = 1;
					dtm = 0;
					if (Random.Range(0, 100) > 60) state = 1;
					else if (Random.Range(0, 100) > 60) state = 2;
				}
				
				if (crying) state = 2;
			}
			dtm++;
			switch(state)
			{
				case 1: UpdateWingsNormalAnimation(); break;
				case 2: UpdateWingsCrazyAnimation(); break;
			}
		}
	}
	
	public virtual void LookAtSpider(bool crazyEyes)
	{
		// Each eye moves 2 units from its rest point. In crazy mode each eye gets its own random
		// direction; otherwise both shift the same way, toward the spider.
		float eyesMove = 2.0f;
		if (crazyEyes)
		{
			Vector2 rEyeMove = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)).normalized * eyesMove;
			Vector2 lEyeMove = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)).normalized * eyesMove;
			rightEye.SetLocalPosition2D(rightEyeOriginPosition + rEyeMove);
			leftEye.SetLocalPosition2D(leftEyeOriginPosition + lEyeMove); 
		}
		else
		{	
			Vector2 eyeMove = (gameManager.spider.thisTransform.position - thisTransform.position).normalized * eyesMove;
			rightEye.SetLocalPosition2D(rightEyeOriginPosition + eyeMove);
			leftEye.SetLocalPosition2D(leftEyeOriginPosition + eyeMove);
		}
	}
}
