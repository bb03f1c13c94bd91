/*
 * A timed star: on top of the base star it draws a clock from two mirrored red halves, two white
 * halves, a dial and an arrow, plus a splash shown when time runs out. After OnGameStart the timer
 * advances each unpaused frame until OnCatchFly stops it. Progress turns the right red half and
 * the arrow from 0 to -360 degrees, and the halves' z-orders are swapped once past the midpoint.
 * When time is up it plays a sound, hides itself and plays the splash, then disables itself once
 * the splash stops. Catching calls CatchStar with false.
 */
using System;
using UnityEngine;

[Serializable]
public class TimeStarScript : StarScript
{
	Sprite2DScript		clockBack1;
	Sprite2DScript		clockBack2;
	Sprite2DScript		clockTop1;
	Sprite2DScript		clockTop2;
	Sprite2DScript		dial;
	
	Sprite2DScript		clockArrow;
	
	AnimSpriteScript	splash;

	float	lifeTime;

	float	currentLifeTime;

	bool	timerEnable;
	
	/// <summary>
	/// Progress at which z-orders were last set; it starts at 1 so the small progress of the first
	/// frame differs by over 0.5 and applies the first-half order.
	/// </summary>
	float	lastLifeTime;


	
		public override void Awake()
		{
			base.Awake();

			splash = AddSprite(typeof(AnimSpriteScript), "star_out", 0.5f, 0.5f, 254) as AnimSpriteScript;
			splash.SetAnimInfo(84, 76, 1, 4, 0.1f);

			splash.playOnce = true;

			clockBack1 = AddSprite(typeof(Sprite2DScript), "star_t_red", 0.0f, 0.5f, 252);
			clockBack2 = AddSprite(typeof(Sprite2DScript), "star_t_red", 1.0f, 0.5f, 252);
			clockTop1 = AddSprite(typeof(Sprite2DScript), "star_t_white", 0.0f, 0.5f, 251);
			clockTop2 = AddSprite(typeof(Sprite2DScript), "star_t_white", 1.0f, 0.5f, 251);
			dial = AddSprite(typeof(Sprite2DScript), "star_t_tiks", 0.5f, 0.5f, 250);
			
			clockArrow = AddSprite(typeof(Sprite2DScript), "star_t_arr", 0.5f, 0.0f, 249);
			
			clockBack2.SetFlipX(true);
			clockTop2.SetFlipX(true);

			ResetObject();
		}
		
		public override void SetContentSize(float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio)
		{
			base.SetContentSize(contentWidth, contentHeight, screenSize, orthoSize, screenRatio);

			if (clockBack1)
			{
				clockBack1.SetContentSize2D(contentWidth * 0.158f, contentHeight * 0.315f);
				clockBack2.SetContentSize2D(contentWidth * 0.158f, contentHeight * 0.315f);
				dial.SetContentSize2D(contentWidth * 0.28f, contentHeight * 0.28f);
				clockTop1.SetContentSize2D(contentWidth * 0.158f, contentHeight * 0.315f);
				clockTop2.SetContentSize2D(contentWidth * 0.158f, contentHeight * 0.315f);

				clockArrow.SetContentSize2D(contentWidth * 0.05f, contentHeight * 0.25f);

				splash.SetContentSize2D(contentWidth * 1.4f, contentHeight * 1.4f);
			}
		}

		public virtual void SetLifeTime(float value)
		{
			lifeTime = value;
			currentLifeTime = 0;
			lastLifeTime = 1.0f;
		}

		public override void ResetObject()
		{
			base.ResetObject();

			isActive = true;
			SetVisible(true);
			splash.SetVisible(false);
		}
		
		public override void OnGameStart()
		{
			base.OnGameStart();

			timerEnable = true;
		}

		public override void OnGameReset()
		{
			base.OnGameReset();
			
			ResetObject();

			// Re-applying the stored lifetime zeroes progress and resets the z-order trigger.
			SetLifeTime(lifeTime);
			clockBack1.SetZOrder(252);
			clockBack2.SetZOrder(251);
			clockTop1.SetZOrder(250);
			clockTop2.SetZOrder(248);

			clockBack2.SetRotation2D(0);
			clockArrow.SetRotation2D(0);
		}

		public override void OnCatchFly()
		{
			timerEnable = false;
		}

		public override void Update()
		{
			// isActive stops an expired star from being caught while its splash plays.
			if (isActive  &&  
				enable  &&  gameManager  &&
				sceneObjectState == SceneObjectState.Update  &&
				Vector2.Distance(gameManager.spider.thisTransform.position, thisTransform.position) < gameManager.spider.worldObjectRadius + worldObjectRadius)
			{
				gameManager.CatchStar(this, false);
			}

			// Pausing freezes the timer, but the catch check above still runs.
			if (isPause)
			{
				return;
			}
			
			if (enable  &&  timerEnable  &&  sceneObjectState == SceneObjectState.Update)
			{
				if (isActive)
				{
					// A lifetime of zero or less skips straight to expiry on the first timed
					// frame.
					if (currentLifeTime < lifeTime)
					{
						currentLifeTime += Time.deltaTime;
						if (currentLifeTime > lifeTime)
						{
							currentLifeTime = lifeTime;
						}

						float k = currentLifeTime / lifeTime;

						float angle = -360 * k;

						clockBack2.SetRotation2D(angle);
						clockArrow.SetRotation2D(angle);
						
						// Fires twice per run: first near k = 0 (against the initial 1), then once
						// k exceeds the stored value by 0.5, e.g. a stored 0.02 swaps when k
						// passes 0.52.
						if (Mathf.Abs(lastLifeTime - k) > 0.5f)
						{
							lastLifeTime = k;

							if (k < 0.5f)
							{
								clockBack1.SetZOrder(252);
								clockBack2.SetZOrder(250);
								clockTop1.SetZOrder(251);
								clockTop2.SetZOrder(249);
							}
							else
							{
								clockBack1.SetZOrder(249);
								clockBack2.SetZOrder(250);
								clockTop1.SetZOrder(251);
								clockTop2.SetZOrder(252);
							}
						}
					}
					else
					{
						gameManager.PlaySound("star_fall");
						
						isActive = false;
						SetVisible(false);
						
						splash.PlayAnim();
						splash.SetVisible(true);
					}
				}
				else if (!splash.playing)
				{
					SetEnable(false);
				}
			}
		}
	
}
