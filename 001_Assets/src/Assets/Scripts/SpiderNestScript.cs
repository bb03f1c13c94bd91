/*
 * Fades the nest sprite out over a given time after Hide is called, then disables the object.
 * OnGameReset makes it visible and fully opaque again.
 */
using System;
using UnityEngine;

[Serializable]
public class SpiderNestScript : SceneObjectScript
{
	Sprite2DScript	nestSprite;

	float	lifeTime;

	float	currentLifeTime;

	bool	timerEnable;


	
		public override void Awake()
		{
			base.Awake();

			
			texturePath = "Texture/Game/Spider/";

			nestSprite = AddSprite(typeof(Sprite2DScript), "spider_nest", 0.5f, 0.5f, 255);
		}

		public override void SetContentSize(float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio)
		{
			base.SetContentSize(contentWidth, contentHeight, screenSize, orthoSize, screenRatio);

			if (nestSprite)
			{
				nestSprite.SetContentSize2D(contentWidth, contentHeight);
			}
		}

		/// <summary>
		/// Only arms the fade; Update does the work. With a hideTime of 0 or less, the first timed
		/// Update goes straight to the else branch and disables the nest.
		/// </summary>
		public virtual void Hide(float hideTime)
		{
			timerEnable = true;
			lifeTime = hideTime;
			currentLifeTime = 0;
		}
		
		public override void OnGameReset()
		{
			base.OnGameReset();
			
			SetEnable(true);
			timerEnable = false;
			
			nestSprite.SetColor(new Color(1, 1, 1, 1));
		}

		public override void Update()
		{
			if (enable  &&  timerEnable  &&  sceneObjectState == SceneObjectState.Update)
			{
				if (currentLifeTime < lifeTime)
				{
					currentLifeTime += Time.deltaTime;
					// Clamping makes the last fading frame reach alpha 0 exactly. For example,
					// with lifeTime 2, after 0.5 s the alpha is 1 - 0.25 = 0.75.
					if (currentLifeTime > lifeTime)
					{
						currentLifeTime = lifeTime;
					}

					nestSprite.SetColor(new Color(1, 1, 1, 1 - (currentLifeTime / lifeTime)));
				}
				else
				{
					timerEnable = false;
					SetEnable(false);
				}
			}
		}
	
}
