/*
 * A collectible star made of a glow sprite and an animated star sprite. Each frame, while enabled
 * and in the Update state, it reports itself caught to the game manager, passing true, once the
 * spider's distance falls below the sum of both radii. A game reset stops the animation and
 * re-enables the star, and a game start plays the animation in a loop.
 */
using System;
using UnityEngine;

[Serializable]
public class StarScript : SceneObjectScript
{
	[HideInInspector]
	public AnimSpriteScript starSprite;

	Sprite2DScript			glowSprite;

	
		public override void Awake()
		{
			base.Awake();

			
			texturePath = "Texture/Game/Star/";

			glowSprite = AddSprite(typeof(Sprite2DScript), "bonus_star_glow", 0.5f, 0.5f, 254);
			starSprite = AddSprite(typeof(AnimSpriteScript), "bonus_star", 0.5f, 0.5f, 253) as AnimSpriteScript;

			starSprite.playbackMethod = PlaybackMethod.FirstToLastAndBack;
			
			starSprite.SetAnimInfo(51, 52, 1 , 5, 0.1f);
		}

		public override void SetContentSize(float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio)
		{
			base.SetContentSize(contentWidth, contentHeight, screenSize, orthoSize, screenRatio);

			if (starSprite)
			{
				starSprite.SetContentSize2D(contentWidth * 0.8f, contentHeight * 0.8f);
				
				// Raises the star by one twentieth of the content height, e.g. 2 units for a
				// height of 40.
				starSprite.SetLocalPosition2D(0, 2 * contentHeight / 40.0f);
				
				glowSprite.SetContentSize2D(contentWidth * 1.3f, contentHeight * 1.3f);
			}
		}

		public override void Update()
		{
			if (enable  &&  gameManager  &&
				sceneObjectState == SceneObjectState.Update  &&
				Vector2.Distance(gameManager.spider.thisTransform.position, thisTransform.position) < gameManager.spider.worldObjectRadius + worldObjectRadius)
			{
				gameManager.CatchStar(this, true);
			}
		}
		
		public override void OnGameReset()
		{
			base.OnGameReset();

			starSprite.StopAnim();
			SetEnable(true);
		}
		
		public override void OnGameStart()
		{
			base.OnGameStart();

			starSprite.playOnce = false;
			starSprite.PlayAnim();
		}
	
}
