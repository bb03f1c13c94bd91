/*
 * Plays a timed end clip with several layered parts: a big star burst, small stars that fly out
 * and turn into splashes, a fly that fades in, and a spider body with an animated face whose four
 * legs step through poses while holding fork and knife sprites. Awake builds every sprite and
 * parents the face and legs to the spider body, and each fork or knife sprite to the tip part of
 * its leg, so they all move with the body. SetContentSize sizes and places them from the content
 * size. PlayClip starts the timer. Update then runs each phase as a fraction of playTime and calls
 * SetCadr to pose the legs. ResetObject hides everything and restores the stars.
 */
using System;
using UnityEngine;

[Serializable]
public class CatchFlyClipScript : SceneObjectScript
{
	public bool playing;

	private Texture2D starTex;

	private Texture2D splashTex;

	private AnimSpriteScript bigStar;

	private int smallStarCount = 8;

	private float smallStarSpeed = 100f;

	/// <summary>
	/// Time the small stars keep flying before they switch to the splash texture; PlayClip sets it
	/// to 20% of the clip time.
	/// </summary>
	private float smallStarSplashTime;

	private float currentSmallStarSplashTime;

	private AnimSpriteScript[] stars;

	private Sprite2DScript flySprite;

	private Sprite2DScript spiderSprite;

	private AnimSpriteScript spiderFaceSprite;

	private ClipSpiderLegScript[] spiderLegs;

	private bool playKnorks;

	private bool pushSmallStar;

	private bool showingSpider;

	private float playTime;

	private float currentPlayTime;

	/// <summary>
	/// Phase bounds as fractions of playTime: the fly fades in from 20% to 40%, and the legs step
	/// from 40% to 80%.
	/// </summary>
	private float flyStartTime = 0.2f;

	private float flyLengthTime = 0.2f;

	private float legStartTime = 0.4f;

	private float legLengthTime = 0.4f;

	private AnimSpriteScript leg1Flatware;

	private AnimSpriteScript leg2Flatware;

	private AnimSpriteScript leg3Flatware;

	private AnimSpriteScript leg4Flatware;

	public CatchFlyClipScript()
	{
		smallStarCount = 8;
		smallStarSpeed = 100f;
		flyStartTime = 0.2f;
		flyLengthTime = 0.2f;
		legStartTime = 0.4f;
		legLengthTime = 0.4f;
	}

	public override void Awake()
	{
		base.Awake();
		texturePath = "Texture/Game/Intro/";
		starTex = textureFactory.FindOrCreateTexture("bonus_star", "Texture/Game/Star/");
		splashTex = textureFactory.FindOrCreateTexture("star_out", "Texture/Game/Star/");
		flySprite = AddSprite(typeof(Sprite2DScript), "intro_fly_cook", 0.5f, 0.5f, 12);
		spiderSprite = AddSprite(typeof(Sprite2DScript), "intro_spider_body", 0.5f, 0.5f, 13);
		spiderFaceSprite = AddSprite(typeof(AnimSpriteScript), "ending_face", 0.5f, 0.5f, 13) as AnimSpriteScript;
		// Parented so the face follows the spider body and is shown or hidden with it.
		spiderFaceSprite.thisTransform.parent = spiderSprite.thisTransform;
		spiderFaceSprite.SetAnimInfo(95f, 110f, 1, 16, 0.063f, 0f);
		spiderFaceSprite.SetWorldPosition2D(Vector2.zero);
		spiderFaceSprite.SetZOrder(254);
		spiderFaceSprite.playOnce = true;
		spiderLegs = new ClipSpiderLegScript[4];
		for (int i = 0; i < 4; i++)
		{
			spiderLegs[i] = AddObjectWithScript(typeof(ClipSpiderLegScript), false) as ClipSpiderLegScript;
			spiderLegs[i].thisTransform.parent = spiderSprite.thisTransform;
			spiderLegs[i].SetZOrder(255);
			spiderLegs[i].part3Sprite.SetColor(new Color(1f, 1f, 1f, 0.5f));
			// Legs 0 and 1 get the Right side and legs 2 and 3 get the Left side; AddFlatware
			// reads this side, so it must be set first.
			if (i > 1)
			{
				spiderLegs[i].SetSide(SpiderLegSideType.Left);
			}
			else
			{
				spiderLegs[i].SetSide(SpiderLegSideType.Right);
			}
		}
		// Legs 0 and 3 hold knife sprites and legs 1 and 2 hold fork sprites.
		leg1Flatware = AddFlatware(spiderLegs[0], true);
		leg2Flatware = AddFlatware(spiderLegs[1], false);
		leg3Flatware = AddFlatware(spiderLegs[2], false);
		leg4Flatware = AddFlatware(spiderLegs[3], true);
		// These rotations replace the ±30 degrees that AddFlatware set for legs 1 and 3.
		leg2Flatware.SetRotation2D(210f);
		leg4Flatware.SetRotation2D(-210f);
		bigStar = AddSprite(typeof(AnimSpriteScript), "ending_bigstar", 0.5f, 0.5f, 15) as AnimSpriteScript;
		bigStar.SetAnimInfo(156f, 157f, 1, 5, 0.1f, 0f);
		bigStar.playOnce = true;
		stars = new AnimSpriteScript[smallStarCount];
		for (int j = 0; j < smallStarCount; j++)
		{
			// Stars are created without a texture; ResetObject gives them the star texture, so it
			// must run after this loop.
			stars[j] = AddSprite(typeof(AnimSpriteScript), null, 0.5f, 0.5f, 14) as AnimSpriteScript;
			stars[j].playOnce = true;
		}
		ResetObject();
	}

	/// <summary>
	/// Picks the fork or knife texture and frame size, then attaches the sprite to the leg's tip
	/// part so it moves with the leg. It tilts the sprite by 30 degrees, signed by the leg's side.
	/// The first size comes from the current contentSize (fork at 100x100 gives 24x79), and
	/// SetContentSize replaces it later.
	/// </summary>
	public virtual AnimSpriteScript AddFlatware(ClipSpiderLegScript leg, bool isKnife)
	{
		string tName = "ending_fork";
		Vector2 flatwareSize = new Vector2(contentSize.x * 0.24f, contentSize.y * 0.79f);
		Vector2 frameSize = new Vector2(24f, 79f);
		if (isKnife)
		{
			tName = "ending_knife1";
			frameSize = new Vector2(27f, 87f);
			flatwareSize = new Vector2(contentSize.x * 0.27f, contentSize.y * 0.87f);
		}
		AnimSpriteScript flatware = AddSprite(typeof(AnimSpriteScript), tName, 0.5f, 0.3f, byte.MaxValue) as AnimSpriteScript;
		flatware.thisTransform.parent = leg.part3Sprite.thisTransform;
		flatware.SetLocalPosition2D(Vector2.zero);
		flatware.SetZOrder(255);
		if (leg.sideType == SpiderLegSideType.Left)
		{
			flatware.SetRotation2D(-30f);
		}
		else
		{
			flatware.SetRotation2D(30f);
		}
		flatware.playOnce = true;
		flatware.SetAnimInfo(frameSize.x, frameSize.y, 1, 5, 0.1f, 0f);
		flatware.SetContentSize2D(flatwareSize);
		return flatware;
	}

	public override void SetContentSize(float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio)
	{
		base.SetContentSize(contentWidth, contentHeight, screenSize, orthoSize, screenRatio);
		// Skips sizing until Awake has created the child sprites, since this can be called before
		// they exist.
		if (bigStar)
		{
			bigStar.SetContentSize2D(contentWidth, contentHeight);
			flySprite.SetContentSize2D(contentWidth * 1.3f, contentHeight * 0.706f);
			spiderSprite.SetContentSize2D(contentWidth * 0.65f, contentHeight * 0.65f);
			// Raises the spider body above the centre by 60% of the content height.
			spiderSprite.SetLocalPosition2D(0f, contentHeight * 0.6f);
			spiderFaceSprite.SetContentSize2D(contentWidth * 0.55f, contentHeight * 0.55f);
			for (int i = 0; i < smallStarCount; i++)
			{
				stars[i].SetContentSize2D(contentWidth * 0.3f, contentHeight * 0.3f);
			}
			for (int j = 0; j < 4; j++)
			{
				spiderLegs[j].SetContentSize2D(contentWidth * 0.07f, contentHeight * 0.4f);
			}
			// Legs 0 and 1 sit left of the body centre and legs 2 and 3 sit right of it; legs 1
			// and 3 sit a tenth of the height lower.
			spiderLegs[0].SetLocalPosition2D(-contentWidth * 0.2f, 0f);
			spiderLegs[1].SetLocalPosition2D(-contentWidth * 0.2f, -contentHeight * 0.1f);
			spiderLegs[2].SetLocalPosition2D(contentWidth * 0.2f, 0f);
			spiderLegs[3].SetLocalPosition2D(contentWidth * 0.2f, -contentHeight * 0.1f);
			leg1Flatware.SetContentSize2D(contentWidth * 0.16f, contentHeight * 0.45f);
			leg2Flatware.SetContentSize2D(contentWidth * 0.16f, contentHeight * 0.45f);
			leg3Flatware.SetContentSize2D(contentWidth * 0.15f, contentHeight * 0.45f);
			leg4Flatware.SetContentSize2D(contentWidth * 0.16f, contentHeight * 0.45f);
		}
	}

	/// <summary>
	/// Also restores the stars, which Update moves, retextures to the splash and hides, so the clip
	/// can play again. Clearing playKnorks lets the sound play again.
	/// </summary>
	public override void ResetObject()
	{
		base.ResetObject();
		playKnorks = false;
		playing = false;
		bigStar.ResetAnim();
		SetVisible(false);
		for (int i = 0; i < smallStarCount; i++)
		{
			stars[i].SetLocalPosition2D(Vector2.zero);
			stars[i].SetTexture(starTex);
			stars[i].SetAnimInfo(51f, 52f, 1, 5, 0f, 0f);
			stars[i].SetFrame(3);
		}
	}

	public override void OnGameReset()
	{
		base.OnGameReset();
		ResetObject();
	}

	public override void OnGameStart()
	{
		base.OnGameStart();
		// Puts the legs in their first pose when the game starts.
		SetCadr(0);
	}

	/// <summary>
	/// Resets the phase flags and timers, then starts the big star and the sounds. The fly starts
	/// fully transparent so Update can fade it in.
	/// </summary>
	public virtual void PlayClip(float clipPlayTime)
	{
		playTime = clipPlayTime;
		currentPlayTime = 0f;
		playing = true;
		pushSmallStar = false;
		showingSpider = false;
		// Scales the big star's frame timing to the clip length, e.g. clipPlayTime 2 with 5 frames
		// gives 2 / 5 * 0.1 = 0.04.
		bigStar.animSpeed = clipPlayTime / bigStar.frameCount * 0.1f;
		smallStarSplashTime = clipPlayTime * 0.2f;
		currentSmallStarSplashTime = 0f;
		bigStar.PlayAnim();
		bigStar.SetVisible(true);
		flySprite.SetVisible(true);
		flySprite.SetColor(new Color(1f, 1f, 1f, 0f));
		soundManager.PlaySound("fin_chawk", AudioSourceType.Sound, false);
		soundManager.PlaySound("fin_flamen", AudioSourceType.Sound, false);
	}

	/// <summary>
	/// Poses all four legs for step cadrId from 0 to 13. Each target starts from the leg's own
	/// local position, and y is set as a multiple of leg 0's worldLegLength. Steps 6 to 13 also
	/// shift x. The third MoveToPoint argument is true when the target y is above zero. Example
	/// with worldLegLength 1 at step 3: legs 0 and 2 go to y 0.2, and legs 1 and 3 go to y -0.2.
	/// </summary>
	public virtual void SetCadr(int cadrId)
	{
		Vector2 leg1Point = spiderLegs[0].thisTransform.localPosition;
		Vector2 leg2Point = spiderLegs[1].thisTransform.localPosition;
		Vector2 leg3Point = spiderLegs[2].thisTransform.localPosition;
		Vector2 leg4Point = spiderLegs[3].thisTransform.localPosition;
		float worldLegLength = spiderLegs[0].worldLegLength;
		switch (cadrId)
		{
		case 0:
			leg1Point.y = -worldLegLength * 0.4f;
			leg2Point.y = -worldLegLength * 0.8f;
			leg3Point.y = -worldLegLength * 0.4f;
			leg4Point.y = -worldLegLength * 0.8f;
			break;
		case 1:
			leg1Point.y = -worldLegLength * 0.2f;
			leg2Point.y = -worldLegLength * 0.6f;
			leg3Point.y = -worldLegLength * 0.2f;
			leg4Point.y = -worldLegLength * 0.6f;
			break;
		case 2:
			leg1Point.y = 0.1f;
			leg2Point.y = -worldLegLength * 0.4f;
			leg3Point.y = 0.1f;
			leg4Point.y = -worldLegLength * 0.4f;
			break;
		case 3:
			leg1Point.y = worldLegLength * 0.2f;
			leg2Point.y = -worldLegLength * 0.2f;
			leg3Point.y = worldLegLength * 0.2f;
			leg4Point.y = -worldLegLength * 0.2f;
			break;
		case 4:
			leg1Point.y = worldLegLength * 0.4f;
			leg2Point.y = 0.1f;
			leg3Point.y = worldLegLength * 0.4f;
			leg4Point.y = 0.1f;
			break;
		case 5:
			leg1Point.y = worldLegLength * 0.6f;
			leg2Point.y = worldLegLength * 0.2f;
			leg3Point.y = worldLegLength * 0.6f;
			leg4Point.y = worldLegLength * 0.2f;
			break;
		case 6:
			leg1Flatware.PlayAnim();
			leg2Flatware.PlayAnim();
			leg3Flatware.PlayAnim();
			leg4Flatware.PlayAnim();
			leg1Point.y = worldLegLength * 0.7f;
			leg2Point.y = worldLegLength * 0.4f;
			leg3Point.y = worldLegLength * 0.7f;
			leg4Point.y = worldLegLength * 0.4f;
			leg1Point.x -= worldLegLength * 0.1f;
			leg2Point.x -= worldLegLength * 0.05f;
			leg3Point.x += worldLegLength * 0.1f;
			leg4Point.x += worldLegLength * 0.05f;
			// Step 6 is set on many frames in a row, so this flag plays the sound only once per
			// reset.
			if (!playKnorks)
			{
				playKnorks = true;
				soundManager.PlaySound("fin_knorks", AudioSourceType.Sound, false);
			}
			break;
		case 7:
			leg1Point.y = worldLegLength * 0.7f;
			leg2Point.y = worldLegLength * 0.45f;
			leg3Point.y = worldLegLength * 0.7f;
			leg4Point.y = worldLegLength * 0.45f;
			leg1Point.x += worldLegLength * 0.05f;
			leg2Point.x -= worldLegLength * 0.1f;
			leg3Point.x -= worldLegLength * 0.05f;
			leg4Point.x += worldLegLength * 0.1f;
			break;
		case 8:
			leg1Point.y = worldLegLength * 0.7f;
			leg2Point.y = worldLegLength * 0.5f;
			leg3Point.y = worldLegLength * 0.7f;
			leg4Point.y = worldLegLength * 0.5f;
			leg1Point.x += worldLegLength * 0.15f;
			leg2Point.x -= worldLegLength * 0.15f;
			leg3Point.x -= worldLegLength * 0.15f;
			leg4Point.x += worldLegLength * 0.15f;
			break;
		case 9:
			leg1Point.y = worldLegLength * 0.7f;
			leg2Point.y = worldLegLength * 0.55f;
			leg3Point.y = worldLegLength * 0.7f;
			leg4Point.y = worldLegLength * 0.55f;
			leg1Point.x += worldLegLength * 0.05f;
			leg2Point.x -= worldLegLength * 0.15f;
			leg3Point.x -= worldLegLength * 0.05f;
			leg4Point.x += worldLegLength * 0.15f;
			break;
		case 10:
			leg1Point.y = worldLegLength * 0.7f;
			leg2Point.y = worldLegLength * 0.55f;
			leg3Point.y = worldLegLength * 0.7f;
			leg4Point.y = worldLegLength * 0.55f;
			leg1Point.x -= worldLegLength * 0.1f;
			leg2Point.x -= worldLegLength * 0.15f;
			leg3Point.x += worldLegLength * 0.1f;
			leg4Point.x += worldLegLength * 0.15f;
			break;
		case 11:
			leg1Point.y = worldLegLength * 0.7f;
			leg2Point.y = worldLegLength * 0.55f;
			leg3Point.y = worldLegLength * 0.7f;
			leg4Point.y = worldLegLength * 0.55f;
			leg1Point.x += worldLegLength * 0.05f;
			leg2Point.x -= worldLegLength * 0.15f;
			leg3Point.x -= worldLegLength * 0.05f;
			leg4Point.x += worldLegLength * 0.15f;
			break;
		case 12:
			leg1Point.y = worldLegLength * 0.7f;
			leg2Point.y = worldLegLength * 0.55f;
			leg3Point.y = worldLegLength * 0.7f;
			leg4Point.y = worldLegLength * 0.55f;
			leg1Point.x += worldLegLength * 0.15f;
			leg2Point.x -= worldLegLength * 0.15f;
			leg3Point.x -= worldLegLength * 0.15f;
			leg4Point.x += worldLegLength * 0.15f;
			break;
		case 13:
			leg1Point.y = worldLegLength * 0.7f;
			leg2Point.y = worldLegLength * 0.55f;
			leg3Point.y = worldLegLength * 0.7f;
			leg4Point.y = worldLegLength * 0.55f;
			leg1Point.x += worldLegLength * 0.2f;
			leg2Point.x -= worldLegLength * 0.15f;
			leg3Point.x -= worldLegLength * 0.2f;
			leg4Point.x += worldLegLength * 0.15f;
			break;
		}
		// Any step outside 0 to 13 leaves the legs where they are.
		if (cadrId >= 0 && cadrId < 14)
		{
			spiderLegs[0].MoveToPoint(leg1Point.x, leg1Point.y, leg1Point.y > 0f);
			spiderLegs[1].MoveToPoint(leg2Point.x, leg2Point.y, leg2Point.y > 0f);
			spiderLegs[2].MoveToPoint(leg3Point.x, leg3Point.y, leg3Point.y > 0f);
			spiderLegs[3].MoveToPoint(leg4Point.x, leg4Point.y, leg4Point.y > 0f);
		}
	}

	public override void Update()
	{
		// While paused, all timers and movement stop.
		if (isPause)
		{
			return;
		}
		if (playing)
		{
			// The timer stops at playTime and clears playing. The rest of this frame still runs,
			// and later frames do nothing.
			if (currentPlayTime < playTime)
			{
				currentPlayTime += Time.deltaTime;
				if (currentPlayTime >= playTime)
				{
					playing = false;
				}
			}
			if (currentPlayTime > playTime * flyStartTime && currentPlayTime < playTime * (flyStartTime + flyLengthTime))
			{
				// Alpha rises from 0 to 1 across the fly window, e.g. with playTime 2 the window
				// is 0.4 to 0.8 s, and at 0.6 s alpha is 0.2 / 0.4 = 0.5.
				flySprite.SetColor(new Color(1f, 1f, 1f, (currentPlayTime - playTime * flyStartTime) / (playTime * flyLengthTime)));
			}
			if (currentPlayTime > playTime * legStartTime && currentPlayTime < playTime * (legStartTime + legLengthTime))
			{
				// Progress runs from 0 to 1 across the leg window, and times 14 truncated it gives
				// steps 0 to 13. The upper bound is strict, so step 14 is never reached. Example:
				// playTime 2 at 1.2 s gives 0.5, which is step 7.
				float legProgress = (currentPlayTime - playTime * legStartTime) / (playTime * legLengthTime);
				SetCadr((int)(14f * legProgress));
			}
			if (!bigStar.playing)
			{
				bigStar.SetVisible(false);
			}
			// Launches the small stars once, when the big star reaches frame 3, each aimed in a
			// random direction.
			if (!pushSmallStar && bigStar.currentFrame >= 3)
			{
				pushSmallStar = true;
				for (int i = 0; i < smallStarCount; i++)
				{
					stars[i].SetRotation2D(UnityEngine.Random.Range(0, 360));
					stars[i].SetVisible(true);
				}
			}
			// The spider body appears, and its face animation starts, once the fly has fully faded
			// in.
			if (!showingSpider && currentPlayTime > playTime * (flyStartTime + flyLengthTime))
			{
				showingSpider = true;
				spiderSprite.SetVisible(true);
				spiderFaceSprite.PlayAnim();
			}
			if (pushSmallStar && currentSmallStarSplashTime < smallStarSplashTime)
			{
				currentSmallStarSplashTime += Time.deltaTime;
				for (int j = 0; j < smallStarCount; j++)
				{
					// smallStarSpeed is in origin screen units and is turned into world units each
					// frame, then applied along the star's rotation.
					float worldStarSpeed = Screen2D.OriginScreenToWorld(smallStarSpeed);
					Vector2 starVelocity = GFunc.AngleToVector2(stars[j].rotation2D) * worldStarSpeed;
					stars[j].SetWorldPosition2D(stars[j].thisTransform.position + (Vector3)(starVelocity * Time.deltaTime));
					// On the frame the flight time runs out, each star switches to the splash
					// texture and plays it once.
					if (currentSmallStarSplashTime >= smallStarSplashTime)
					{
						stars[j].SetTexture(splashTex);
						stars[j].SetAnimInfo(84f, 76f, 1, 4, 0.1f, 0f);
						stars[j].PlayAnim();
					}
				}
			}
			// stars[0] stands for all stars: they are hidden only after the flight time is over
			// and the first star's splash has finished while it is still visible.
			if (!(currentSmallStarSplashTime >= smallStarSplashTime) || stars[0].playing || !stars[0].visible)
			{
				return;
			}
			for (int k = 0; k < smallStarCount; k++)
			{
				stars[k].SetVisible(false);
			}
		}
	}
}
