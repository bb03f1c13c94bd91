/*
 * Pairs teleports that share an index and moves the spider from one to its mirror. Each
 * FixedUpdate checks whether the spider's last movement segment crossed this portal's line while
 * moving against its normal. If so, the spider is hidden and shrunk, and after teleportDelay it
 * reappears at the mirror. There it is relaunched along the mirror's rotation, offset by its entry
 * angle. All teleports share one looping sound, started at game start and stopped on reset, end,
 * fly catch or destruction.
 */
using System;
using UnityEngine;

[Serializable]
public class TeleportScript : SceneObjectScript
{
	[HideInInspector]
	public int	index;
	
	[HideInInspector]
	public float	rotor;

	Vector2	frz_v;
	bool	vfreezed;
	
	float	frz_w;

	float	delay;
	float	comeAngle;
	float	teleportDelay = 0.1f;
	float	currentTeleportDelay;
	float	comeVelocity;
	Vector3	angularVel;

	float	initRotation;

	public TeleportScript mirror;

	SpiderScript			spider;
	
	AnimSpriteScript		teleportSprite;
	AnimSpriteScript		teleportGlowSprite;
	AnimSpriteScript		teleportBackSprite;

	/// <summary>
	/// Static, so any number of teleports share a single loop. PlayCommonSound starts it only when
	/// none is playing.
	/// </summary>
	[NonSerialized]
	static SMAudioSource	commonSource;
	
	public static void PlayCommonSound()
	{
		if (commonSource == null)
		{
			commonSource = SoundManagerScript.GetInstance().PlaySound("teleport_low", AudioSourceType.Sound, true);
		}
	}
	
	public static void StopCommonSound()
	{
		if (commonSource != null)
		{
			SoundManagerScript.GetInstance().FreeSource(commonSource);
			commonSource = null;
		}
	}

	public override void OnCatchFly()
	{
		StopCommonSound();
	}

	public override void OnGameEnd()
	{
		base.OnGameEnd();

		StopCommonSound();
	}

	public override void OnDestruction()
	{
		base.OnDestruction();

		StopCommonSound();
	}

	public override void Awake()
	{
		base.Awake();

		texturePath = "Texture/Game/Items/";
		
		teleportSprite = AddSprite(typeof(AnimSpriteScript), "teleport_port", 0.5f, 0.5f, 255) as AnimSpriteScript;

		teleportSprite.SetAnimInfo(140, 26, 1, 7, 0.05f);
		teleportSprite.frameStep = 6;
		
		teleportGlowSprite = AddSprite(typeof(AnimSpriteScript), "teleport_tp", 0.5f, 0.5f, 255) as AnimSpriteScript;

		teleportGlowSprite.SetAnimInfo(149, 63, 1, 3, 0.05f);
		
		teleportBackSprite = AddSprite(typeof(AnimSpriteScript), "teleport_bt", 0.5f, 0.5f, 255) as AnimSpriteScript;

		teleportBackSprite.SetAnimInfo(136, 46, 1, 3, 0.05f);

		// Stops the animations and the shared sound at creation. initRotation is still its default
		// here because OnLevelLoaded sets it later.
		OnGameReset();
	}

	public virtual void SetIndex(int value)
	{
		index = value;
		
		// Passes index + 1 where Awake passes 1, so each pair index selects its own port animation
		// setting.
		teleportSprite.SetAnimInfo(140, 26, index + 1, 7, 0.05f);
	}

	public override void OnLevelLoaded()
	{
		initRotation = rotation2D;
		
		// Links this teleport to the first other object of exactly TeleportScript type that has
		// the same index and no mirror yet, in both directions. If none is found, mirror stays
		// null.
		if (gameManager  &&  mirror == null)
		{
			for (int i = 0; i < gameManager.commonObjects.count; i++)
			{
				var sceneObject = gameManager.commonObjects.GetObject(i) as SceneObjectScript;
				
				if (sceneObject != this  &&  sceneObject.GetType() == typeof(TeleportScript))
				{
					var teleport = sceneObject as TeleportScript;

					if (teleport.mirror == null  &&  teleport.index == index)
					{
						mirror = teleport;
						teleport.mirror = this;
						break;
					}
				}
			}
		}
	}

	public override void OnGameStart()
	{
		base.OnGameStart();
		
		teleportSprite.PlayAnim();
		teleportGlowSprite.PlayAnim();
		teleportBackSprite.PlayAnim();
		
		PlayCommonSound();

	}

	public override void OnGameReset()
	{
		base.OnGameReset();
		
		isActive = true;
		SetRotation2D(initRotation);
		
		teleportSprite.StopAnim();
		teleportGlowSprite.StopAnim();
		teleportBackSprite.StopAnim();
		
		StopCommonSound();

	}
	
	public override void SetContentSize(float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio)
	{
		base.SetContentSize(contentWidth, contentHeight, screenSize, orthoSize, screenRatio);
		
		if (teleportSprite)
		{
			teleportSprite.SetContentSize2D(contentWidth, contentHeight);

			teleportGlowSprite.SetContentSize2D(contentWidth * 1.1f, contentHeight * 2.42f);
			teleportBackSprite.SetContentSize2D(contentWidth * 0.97f, contentHeight * 1.77f);

			teleportGlowSprite.SetLocalPosition2D(0.0f, 1 * contentHeight);
			teleportBackSprite.SetLocalPosition2D(0.0f, -1 * contentHeight);
		}

		// The collision line is a horizontal segment across the full width at local y 0.
		// FixedUpdate rotates it to test crossings.
		SetLocalRect(new Vector2(-worldContentSize.x * 0.5f, 0.0f), new Vector2(worldContentSize.x * 0.5f, 0.0f), Vector2.zero, Vector2.zero);
	}
	
	//////////////////////////////////////////////////////////////////
	//
	// UPDATE
	//
	//////////////////////////////////////////////////////////////////
		
	public override void FixedUpdate()
	{
		if (enable  &&  gameManager  &&  sceneObjectState == SceneObjectState.Update)
		{
			if (rotor != 0)
			{
				SetRotation2D(rotation2D + rotor * Time.deltaTime);

				// Keeps rotation2D in [-180, 180]. For example, 179 plus a step of 3 becomes 182,
				// which wraps to -178.
				if (rotation2D < -180)
				{
					rotation2D += 360;
				}
				if (rotation2D > 180)
				{
					rotation2D -= 360;
				}
			}
			
			// While a spider is in transit, no new crossing is tested. isActive is false until the
			// spider is released.
			if (currentTeleportDelay > 0)
			{
				currentTeleportDelay -= Time.deltaTime;
				
				if (currentTeleportDelay <= 0)
				{
					currentTeleportDelay = 0;

					spider.SetWorldPosition2D(mirror.thisTransform.position);
					spider.SetObjectPhysicalActive(true);

					spider.ScaleUp(teleportDelay);
					spider.OnTeleportLeave();

					// The exit direction is the mirror's rotation plus the entry angle measured
					// relative to this portal, so a rotated pair preserves the relative angle. The
					// exit speed is 1.2 times the entry speed.
					spider.thisRigidbody.velocity =  GFunc.AngleToVector2(mirror.rotation2D + comeAngle) * comeVelocity * 1.2f;
					spider.thisRigidbody.angularVelocity = angularVel;
					
					spider = null;
					
					isActive = true;
				}
			}
			else if (isActive  &&  gameManager.spider.state != SpiderState.ElectricShock)
			{
				var p = gameManager.spider.prevPosition;
				Vector2 c = gameManager.spider.thisTransform.position;

				// Converts the local segment endpoints to world space, using the current rotation
				// and position.
				localScaleRectVertex[0] = (Vector2)thisTransform.position + GFunc.RotateByAngle(localRectVertex[0], rotation2D);
				localScaleRectVertex[1] = (Vector2)thisTransform.position + GFunc.RotateByAngle(localRectVertex[1], rotation2D);

				if (GFunc.IntersectLine(localScaleRectVertex[0], localScaleRectVertex[1], p, c))
				{
					var n = GFunc.AngleToVector2(rotation2D + 90);
					var v = (c - p).normalized;

					// Only a crossing whose direction points against the normal n (dot below -0.5)
					// triggers. Grazing passes and crossings from the other side are ignored.
					if (Vector2.Dot(n, v) < -0.5f)
					{
						isActive = false;

						spider = gameManager.spider;

						comeAngle = (360 - rotation2D) % 360 + GFunc.Vector2ToAngle(-new Vector2(spider.thisRigidbody.velocity.x, spider.thisRigidbody.velocity.y));
						comeVelocity = spider.thisRigidbody.velocity.magnitude;

						currentTeleportDelay = teleportDelay;
						
						angularVel = spider.thisRigidbody.angularVelocity;
						
						spider.OnTeleportEnter();
						spider.ChangeState(SpiderState.Fall);
						spider.DestroyRope(1);
						spider.DetachFromChain();
						spider.SetPhysicalActive(false);

						// Shrinks over the same teleportDelay that the exit ScaleUp uses.
						spider.ScaleDown(teleportDelay);
						
						soundManager.PlaySound("teleport");
					}
				}
			}
		}
	}
}
