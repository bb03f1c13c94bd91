/*
 * Plays the intro cutscene as a timed state machine. Awake builds the background, black overlay,
 * spider model, bell on a physics rope, thought clouds with a fly and an animated face, then calls
 * Play. Each Update adds frame time, runs the current state's effect using its progress from 0 to
 * 1, and calls SwitchState once the state's duration has passed. SwitchState sets each duration
 * and starts the spider and face animations for states 5 to 10. State 12 clears isPlaying, and
 * SetSceneCamera must be called before state 2 moves the camera.
 */
using UnityEngine;
using System;

// INTRO
[Serializable]
public class FirstLevelClipScript : SceneSprite2DScript  {

	private Camera sceneCamera;
	private Transform cameraTransform;
	private GameObject spider;
	private Transform faceTransform;

	[HideInInspector]
	public float startOrthoSize;
	public float endOrthoSize;
	
	public Vector2 startPosition;
	public Vector2 endPosition;
	
	public bool isPlaying = false;
	
	/// <summary>
	/// t is the total playing time and drives the bell swing. currentStateTime counts up within the
	/// current state until it reaches stateTime.
	/// </summary>
	private float t = 0, stateTime = 0, currentStateTime = 0;
	/// <summary>
	/// Records which half of the bell cycle was last seen, so a ding plays only when the half
	/// changes.
	/// </summary>
	private bool br_side = false;
	
	/// <summary>
	/// state runs from 1 to 12. subState steps through the timed events inside a state, and
	/// SwitchState resets it.
	/// </summary>
	private int state = 0, subState = 0, subOldState = 0;
	
	public Vector2 screenSize;
	private Vector2 clipSize;
	
	private Sprite2DScript eyes;
	
	private AnimSpriteScript faceSprite;
	
	private PhysicalObject2DScript bell;
	
	private Sprite2DScript blackSprite;
	private Sprite2DScript  bell1; 
	private Sprite2DScript bell2;
	
	private Sprite2DScript cloud1, cloud2, cloud3;
	
	private Sprite2DScript cloudWeb, cloudFly, 
		cloudFlyWing1, cloudFlyWing2, cloudFlyWing3, cloudFlyWing4,
		cloudFriedFly, cloudFlySmoke;
	
	private Sprite2DScript ropeSprite;
	
	// Use this for initialization
	public override void Awake() 
	{
		base.Awake ();
		
		texturePath = "Texture/Game/Intro/";
		
		sprite.SetTexture("intro_unsleep_ambient", texturePath);
		sprite.SetTransparent(true);
		sprite.SetAnchorPoint(0,0);
		
		sprite.SetZOrder(255);
		
		// размер спрайта
		Vector2 screenSize = new Vector2(Screen.width, Screen.height);
		Vector2 spriteSize = new Vector2(768, 1280);
		float spriteRatio = spriteSize.x / spriteSize.y;
		// The background art is 768x1280, a ratio of 0.6. Above that ratio the clip fits the
		// screen width, so a width of 1200 gives a height of 1280*1200/768 = 2000. Otherwise it
		// fits the screen height.
		if (Screen2D.GetScreenRatio() > spriteRatio)
		{
			clipSize.x = Screen.width;
			clipSize.y = spriteSize.y * (Screen.width/spriteSize.x);
		}
		else
		{
			clipSize.y = Screen.height;
			clipSize.x = spriteSize.x * (Screen.height/spriteSize.y);
		}
		
		startOrthoSize = 1;
		endOrthoSize = 5;
		
		endPosition = Screen2D.ScreenToWorld( new Vector2(0.5f * clipSize.x, 0.5f * Screen.height) );
		// The camera starts 1.5 times as far from the world origin along the same direction and
		// moves to endPosition during state 2.
		startPosition = endPosition * 1.5f;
		
		SetContentSize(clipSize.x, clipSize.y, screenSize, 5, Screen2D.GetScreenRatio());
		
		blackSprite = AddSprite("intro_bell_ambient", thisTransform, 0,0,1,1,0,0,201, false);
		blackSprite.SetContentSize(clipSize.x, clipSize.y, screenSize, 5, Screen2D.GetScreenRatio());
		
		spider = (GameObject) Instantiate(Resources.Load("Model/spider", typeof(GameObject)),
		                       Vector3.zero, Quaternion.identity);
		
		spider.transform.localScale = new Vector3(0.8f, 0.8f, 1);
		spider.transform.parent = thisTransform;

		spider.transform.eulerAngles = new Vector3(spider.transform.eulerAngles.x, 180, spider.transform.eulerAngles.z);
		spider.transform.position = new Vector3(spider.transform.position.x, spider.transform.position.y, -0.05882353f);
		spider.transform.position = new Vector3(Screen2D.ScreenToWorld(clipSize.x * 0.5f), spider.transform.position.y, spider.transform.position.z);
		spider.transform.position = new Vector3(spider.transform.position.x, Screen2D.ScreenToWorld(clipSize.y*0.18f), spider.transform.position.z);

		// The model stays still until state 5 plays its first clip.
		spider.animation.Stop();
		
		AddSprite("intro_bell_pimpochka", thisTransform, startPosition.x, startPosition.y, 0.1f, 0.01f, 0.5f, 0.5f, 198, true);
		AddSprite("intro_bell_back", thisTransform, startPosition.x, startPosition.y, 0.1f, 0.1f, 0.5f, 0.9f, 200, true);
		// The bell is built with physics off, and the rope attached later hangs from a point on
		// it.
		bell = (PhysicalObject2DScript) AddObjectWithScript(typeof(PhysicalObject2DScript), false);
		
		
		bell.SetWorldPosition2D(startPosition);
		bell.SetPhysicalActive(false);
		bell.SetAnchorPoint(0.5f, 0.72f);
		bell.SetNormalizeContentSize2D(0.1f, 0.1f);
		bell.SetZOrder(198);
		
		bell1 = AddSprite("intro_bell_bell", bell.thisTransform, 0, 0, 0.1f, 0.1f, 0.5f, 0.72f, 255, true);
		// The clapper sprite hangs below the bell, offset by 0.9 of the bell's width.
		bell2 = AddSprite("intro_bell_ding", thisTransform, startPosition.x, startPosition.y - bell.worldContentSize.x * 0.9f, 0.1f, 0.04f, 0.5f, 1, 199, true);
		
		bell.SetContentSize2D(bell1.contentSize);
		
		Vector2 currentEyePos = GFunc.GetChildByName(spider, "Root").transform.position;
		eyes = AddSprite("intro_face_sleepy", thisTransform, currentEyePos.x,currentEyePos.y, 0.1f, 0.07f, 0.5f, 0.5f, 200, true);
		eyes.SetVisible(false);
		
		//cloud
		Vector2 worldScreenSize = Screen2D.ScreenToWorld(new Vector2(Screen.width, Screen.height));
		cloud1 = AddSprite("intro_cloud1", thisTransform, worldScreenSize.x*0.43f, worldScreenSize.y*0.43f, 0.1f, 0.04f, 0.5f, 0.5f, 190, true);
		cloud2 = AddSprite("intro_cloud2", thisTransform, worldScreenSize.x*0.5f, worldScreenSize.y*0.5f, 0.1f, 0.08f, 0.5f, 0.5f, 190, true);
		cloud3 = AddSprite("intro_cloud3", thisTransform, worldScreenSize.x*0.5f, worldScreenSize.y*0.75f, 0.1f, 0.4f, 0.5f, 0.5f, 190, true);
		cloud1.SetVisible(false);
		cloud2.SetVisible(false);
		cloud3.SetVisible(false);
		
		//end cloud
		
		//cloudFly
		Vector2 cloudSize = cloud3.worldContentSize;
		Transform cloudTransform = cloud3.thisTransform;
		cloudWeb = AddSprite("intro_fly_web", cloudTransform, cloudSize.x*0, -cloudSize.y*0.15f, 0.1f, 0.25f, 0.5f, 0.5f, 254, true);
		cloudFly = AddSprite("intro_fly_body", cloudTransform, cloudSize.x*0, -cloudSize.y*0.15f, 0.1f, 0.2f, 0.5f, 0.5f, 252, true);
		
		cloudFlyWing1 = AddSprite("intro_fly_wing_lf", cloudTransform, -cloudSize.x*0.02f, -cloudSize.y*0.12f, 0.1f, 0.09f, 0.05f, 0.05f, 251, true);
		cloudFlyWing2 = AddSprite("intro_fly_wing_lb", cloudTransform, cloudSize.x*0, -cloudSize.y*0.12f, 0.1f, 0.05f, 0.05f, 0.05f, 251, true);
		cloudFlyWing3 = AddSprite("intro_fly_wing_rf", cloudTransform, -cloudSize.x*0.15f, -cloudSize.y*0.12f, 0.1f, 0.15f, 0.7f, 0, 253, true);
		cloudFlyWing4 = AddSprite("intro_fly_wing_rb", cloudTransform, -cloudSize.x*0.05f, -cloudSize.y*0.12f, 0.1f, 0.1f, 0.7f, 0, 253, true);
		cloudFriedFly = AddSprite("intro_fly_cook", cloudTransform, cloudSize.x*0, -cloudSize.y*0.1f, 0.1f, 0.2f, 0.5f, 0.5f, 254, true);
		
		cloudFlySmoke = AddSprite("intro_fly_smoke", cloudTransform, cloudSize.x*0, cloudSize.y*0.45f, 0.1f, 0.15f, 0.5f, 0.5f, 254, true);
		
		cloudWeb.SetVisible(false);
		cloudFly.SetVisible(false);
		cloudFlyWing1.SetVisible(false);
		cloudFlyWing2.SetVisible(false);
		cloudFlyWing3.SetVisible(false);
		cloudFlyWing4.SetVisible(false);
		
		cloudFriedFly.SetVisible(false);
		cloudFlySmoke.SetVisible(false);
		
		//end cloudFly
		
		Vector2 ropeLocalStartBase = new Vector2(0, bell.worldContentSize.x * 0.35f);
		// The rope start is a point on the bell converted to world space. The rope runs level from
		// there to 20 pixels past the clip's right edge.
		ropeLocalStartBase = bell.thisTransform.TransformPoint(ropeLocalStartBase);
		
		SimpleRopeScript simpleRope = (SimpleRopeScript)AddObjectWithScript(typeof(SimpleRopeScript), false);
		simpleRope.LocateRope( ropeLocalStartBase,
		                      new Vector2(Screen2D.ScreenToWorld(clipSize.x+20), ropeLocalStartBase.y));
		simpleRope.SetPhysicalActive(true);
		simpleRope.SetZOrder(199);
		simpleRope.thisHingeJoint.connectedBody = bell.thisRigidbody;

		ChainScript lastChain = simpleRope.GetLastChain();
		// A HingeJoint with no connected body is fixed to the world, so this pins the far end of
		// the rope while the first hinge holds the bell.
		HingeJoint lastAddedHinge = (HingeJoint)lastChain.gameObject.AddComponent(typeof(HingeJoint));
		lastAddedHinge.anchor = Vector3.zero;
		lastAddedHinge.axis = Vector3.forward;

		// The thread sprite rides on a joint of the spider model and stays hidden until state 10.
		ropeSprite = AddSprite("tissue", GFunc.GetChildByName(spider, "joint25").transform, 0,0,1,0.01f,0,0.5f, 190, false);
		ropeSprite.SetVisible(false);
		
		GFunc.GetChildByName(spider, "pPlane9").renderer.enabled = false;
		
		faceTransform = GFunc.GetChildByName(spider, "body").transform;
		
		faceSprite = (AnimSpriteScript)AddObjectWithScript(typeof(AnimSpriteScript), false);
		faceSprite.SetTexture("intro_faces", "Texture/Game/Intro/");
		faceSprite.SetTransparent(true);
		faceSprite.SetAnchorPoint(0.5f, 0.5f);
		faceSprite.SetScale(0.8f);
		
		faceSprite.SetNormalizeContentSize2D(0.1f, 0.15f);
		faceSprite.SetRelativeWidthFromTexture();
		
		// Parenting the face to the model's body makes it follow the body as the model animates.
		faceSprite.thisTransform.parent = faceTransform;
		faceSprite.thisTransform.localPosition = new Vector3(faceSprite.thisTransform.localPosition.x, faceSprite.thisTransform.localPosition.y, 0.1f);
		faceSprite.SetLocalPosition2D(5, 40);
		
		faceSprite.SetAnimInfo(163,138,1,1,0.1f,0);
		
		Play();
	}
	
	public virtual void SetSceneCamera(Camera newCamera)
	{
		sceneCamera = newCamera;
		cameraTransform = newCamera.gameObject.transform;
	}

	public virtual Sprite2DScript AddSprite(string texName, Transform transformParent, float px, float py, float cx, float cy, float apx, float apy, float z, bool relativeWidth)
	{
		Sprite2DScript tempSprite = (Sprite2DScript) AddObjectWithScript(typeof(Sprite2DScript), false);
		tempSprite.thisTransform.parent = transformParent;
		tempSprite.thisTransform.localPosition = Vector3.zero;
		tempSprite.SetTransparent(true);
		tempSprite.SetTexture(texName, texturePath);
		
		// The parent is set first, so the position and size that follow apply relative to
		// transformParent.
		tempSprite.SetWorldLocalPosition2D(px,py);
		tempSprite.SetNormalizeContentSize2D(cx,cy);
		tempSprite.SetAnchorPoint(apx,apy);
		
		// z is cast to byte, so callers keep it between 0 and 255.
		tempSprite.SetZOrder((byte)z);
		
		if (relativeWidth) tempSprite.SetRelativeWidthFromTexture();
		
		return tempSprite;
	}
	
	public virtual void DingDong()
	{
		float angle = 0.0f;
		
		int tempMilliSec = (int) (t*1100);
		
		// This is a triangle wave of ±25 degrees over 400 steps, which is 400/1100 ≈ 0.36 s. A
		// step count of 0 gives 25, 200 gives -25 and 399 gives about 25.
		float bellRot = (Mathf.Abs((tempMilliSec % 400)*0.01f - 2)-1)*25;
		bell.SetRotation2D(bellRot);
		
		float ringBellRot = bellRot * 1.5f;
		
		if (angle - ringBellRot < -27) angle = ringBellRot - 27;
		if (angle - ringBellRot > 27) angle = ringBellRot + 27;
		
		// Because angle starts at 0, the clapper ends up at -1.5 × bellRot, limited to ±27. A
		// bellRot of 25 gives ringBellRot 37.5, angle 10.5 and a rotation of -27.
		bell2.SetRotation2D(angle - ringBellRot);
		
		// sounds
		if (tempMilliSec % 400 > 200)
		{
			if (!br_side)
			{
				br_side = true;
				soundManager.PlaySound("intro_ding", AudioSourceType.Sound, 0.6f, false);
			}
		}
		else
		{
			if (br_side)
			{
				br_side = false;
				soundManager.PlaySound("intro_ding", AudioSourceType.Sound, 0.6f, false);
			}
		}
		
	}
	
	public virtual void SwitchState(int newState)
	{
		state = newState;
		// Every state starts its timer and sub-events from zero.
		currentStateTime = 0;
		
		subState = 0;
		subOldState = 0;
		
		bool loop = false;
		string animName = null;
		
		int startFrame = 0;
		
		int frameCount = 0;
		
		switch (newState)
		{
		case 1:
			stateTime = 2;
			break;
		case 2:
			stateTime = 2;
			break;
			
		case 3:
			stateTime = 1;
			break;

		case 4:
			stateTime = 0.5f;
			break;
			
		case 5:
			// The model is moved to a new depth before its first animation plays.
			spider.transform.position = new Vector3(spider.transform.position.x, spider.transform.position.y, -0.9607843f);
			
			stateTime = 2;
			loop = true;
			animName = "a1";
			startFrame = 1;
			frameCount = 14;
			break;
			
		case 6:
			stateTime = 1;
			loop = true;
			animName = "a2";
			startFrame = 15;
			frameCount = 1;
			break;
			
		case 7:
			stateTime = 2;
			loop = true;
			animName = "a3";
			startFrame = 16;
			frameCount = 7;
			break;
			
		case 8:
			stateTime = 2;
			loop = true;
			animName = "a4";
			startFrame = 24;
			frameCount = 4;
			
			cloudWeb.SetObjectVisible(false);
			cloudFly.SetObjectVisible(false);
			cloudFlyWing1.SetObjectVisible(false);
			cloudFlyWing2.SetObjectVisible(false);
			cloudFlyWing3.SetObjectVisible(false);
			cloudFlyWing4.SetObjectVisible(false);
			
			cloudFriedFly.SetObjectVisible(true);
			cloudFlySmoke.SetObjectVisible(true);
			
			soundManager.PlaySound("intro_tip", AudioSourceType.Sound, 1, false);
			break;
			
		case 9:
			stateTime = 1.5f;
			loop = true;
			animName = "a5";
			startFrame = 28;
			frameCount = 7;
			
			soundManager.PlaySound("intro_jump", AudioSourceType.Sound, 1, false);
			break;
			
		case 10:
			stateTime = 1.0f;
			loop = true;
			animName = "a6";
			startFrame = 36;
			frameCount = 7;
			
			ropeSprite.SetVisible(true);
			ropeSprite.thisTransform.eulerAngles = new Vector3(ropeSprite.thisTransform.eulerAngles.x, ropeSprite.thisTransform.eulerAngles.y, 45);
			
			soundManager.PlaySound("intro_jump", AudioSourceType.Sound, 1, false);
			break;
			
		case 11:
			stateTime = 1;
			blackSprite.SetZOrder(0);
			break;
			
		case 12:
			isPlaying = false;
			break;
		}
		
		if (loop)
		{
			// Scales the clip so it lasts exactly stateTime: a 3 s clip in a 2 s state plays at
			// speed 1.5.
			spider.animation[animName].speed = spider.animation[animName].length / stateTime;
			spider.animation.Play(animName);
			// Each face frame lasts stateTime/frameCount, so in state 5 the 14 frames take about
			// 0.143 s each over 2 s.
			faceSprite.SetAnimInfo(163,138,startFrame,frameCount,stateTime/frameCount,0);
			faceSprite.playOnce = true;
			faceSprite.PlayAnim();
		}
		
	}
	
	public virtual void Play()
	{
		isPlaying = true;
		SwitchState(1);
	}
	
	// Update is called once per frame
	public override void Update() 
	{
		
		if (isPlaying)
		{
			t += Time.deltaTime;
			
			currentStateTime += Time.deltaTime;
			
			// isNextState is taken before the clamp, and the progress is limited to 1 so the final
			// frame of a state applies its full effect.
			bool isNextState = currentStateTime >= stateTime;
			float normalStateTime = currentStateTime / stateTime;
			
			if (normalStateTime > 1) normalStateTime = 1; 
			
			// The bell swings through every state from 1 to 11.
			if (state > 0 && state < 12) DingDong();
			
			switch (state)
			{
			case 2:
				// The camera slides and zooms together, keeping its own z.
				Vector3 cameraVector = Vector2.Lerp(startPosition, endPosition, normalStateTime);
				cameraVector.z = cameraTransform.position.z;
				cameraTransform.position = cameraVector;
				sceneCamera.orthographicSize = GFunc.LerpFloat(startOrthoSize, endOrthoSize, normalStateTime);
				break;
			case 3:
				switch (subState)
				{
				case 0:
					// Two blinks happen at 25% and 75% of the state, and the eyes close again at
					// 50% and when the state ends.
					if (normalStateTime >= 0.25f)
					{
						eyes.SetVisible(true);
						soundManager.PlaySound("intro_blink", AudioSourceType.Sound, 1, false);
						subState = 1;
					}
					break;
				case 1:
					if (normalStateTime > 0.5f)
					{
						eyes.SetVisible(false);
						subState = 2;
					}
					break;
				case 2:
					if (normalStateTime >= 0.75f)
					{
						eyes.SetVisible(true);
						soundManager.PlaySound("intro_blink", AudioSourceType.Sound, 1, false);
						subState = 3;
					}
					break;
				}
				if (isNextState) eyes.SetVisible(false);
				break;
			case 4:
				// The black overlay fades out over state 4's half second.
				blackSprite.SetAlpha(1-normalStateTime);
				break;
			case 5:
				// The sound waits for the face animation to reach frame 8 and plays only once,
				// guarded by subState.
				if (subState == 0 && faceSprite.currentFrame >= 8)
				{
					subState = 1;
					soundManager.PlaySound("intro_oh", AudioSourceType.Sound, 1, false);
				}
				break;
			case 6:
				switch (subState)
				{
				case 0:
					// The three clouds appear at 30%, 60% and 90% of state 6. The last one also
					// shows the fly and its wings.
					if (normalStateTime >= 0.3f)
					{
						subState = 1;
						cloud1.SetVisible(true);
						soundManager.PlaySound("intro_hmm", AudioSourceType.Sound, 1, false);
					}
					break;
				case 1:
					if (normalStateTime >= 0.6f)
					{
						subState = 2;
						cloud2.SetVisible(true);
					}
					break;
				case 2:
					if (normalStateTime >= 0.9f)
					{
						subState = 3;
						
						cloud3.SetObjectVisible(true);
						
						cloudWeb.SetObjectVisible(true);
						cloudFly.SetObjectVisible(true);
						cloudFlyWing1.SetObjectVisible(true);
						cloudFlyWing2.SetObjectVisible(true);
						cloudFlyWing3.SetObjectVisible(true);
						cloudFlyWing4.SetObjectVisible(true);
						
						soundManager.PlaySound("intro_scratch", AudioSourceType.Sound, 1, false);
					}
					break;
				}
				break;
			case 7:
				// The flap runs 1.5 times faster and stops at two thirds of the state, when
				// sin(2π) is 0. At one sixth the sine is 1, giving about 34.4 degrees.
				float normalFStateTime = normalStateTime * 1.5f;
				if (normalFStateTime > 1) normalFStateTime = 1; 

				float rotWing = Mathf.Abs(Mathf.Sin(normalFStateTime*2*Mathf.PI) * Mathf.Rad2Deg)*0.6f;
				
				cloudFlyWing1.SetRotation2D(-rotWing);
				cloudFlyWing2.SetRotation2D(-rotWing);
				cloudFlyWing3.SetRotation2D(rotWing);
				cloudFlyWing4.SetRotation2D(rotWing);
				break;
			case 9:
				switch (subState)
				{
				case 0:
					// The clouds shrink to nothing over the first 30%, for example scale 0.5 at
					// 15%. They are then hidden on the next frame.
					if (normalStateTime <= 0.3f)
					{
						cloud1.SetScale(1-normalStateTime/0.3f);
						cloud2.SetScale(1-normalStateTime/0.3f);
						cloud3.SetScale(1-normalStateTime/0.3f);
					}
					else
					{
						subState = 1;
					}
					break;
				case 1:
					cloud1.SetVisible(false);
					cloud2.SetVisible(false);
					cloud3.SetVisible(false);
					
					subState = 2;
					break;
				case 2:
					// The laugh plays once the spider clip is halfway through.
					if (spider.animation["a5"].normalizedTime >= 0.5f)
					{
						subState = 3;
						soundManager.PlaySound("intro_haha", AudioSourceType.Sound, 1, false);
					}
					break;
				}
				break;
			case 10:
				// The thread's world angle is set again every frame, so it stays at 45 degrees
				// while its parent joint moves.
				ropeSprite.thisTransform.eulerAngles = new Vector3(ropeSprite.thisTransform.eulerAngles.x, ropeSprite.thisTransform.eulerAngles.y, 45);
				if (subState == 0 && normalStateTime >= 0.1f)
				{
					subState = 1;
					soundManager.PlaySound("intro_away", AudioSourceType.Sound, 1, false);
				}
				break;
			case 11:
				// The overlay fades back in during state 11. Its z order was changed on entry.
				blackSprite.SetAlpha(normalStateTime);
				break;
			}
			
			if (isNextState)
				if (state + 1 <= 12) SwitchState(state+1);
		}
	}
}
