/*
 * Draws a row of up to five star icons inside a 2D sprite panel, each shown as a front sprite over
 * a back sprite. SetStarCount creates the child sprite pairs, and SetStarItemTex loads the two
 * textures. SetActiveStarsCount then chooses how many front stars are visible, and UpdateStarsTex
 * applies all of this. UpdateObjects sizes and spaces the pairs from contentSize, starSize and
 * starOffset, and it runs again whenever the panel is resized. Star textures only appear once both
 * textures are set and the stars exist, in either order.
 */
using System;
using UnityEngine;

[Serializable]
public class StarPanelScript : Sprite2DScript {

	[HideInInspector]
	public Sprite2DScript[] stars;

	[HideInInspector]
	public Sprite2DScript[] starsBack;

	/// <summary>
	/// Fixed to 5 in Awake; it is the length of both arrays and the upper limit for both counts.
	/// </summary>
	int maxStarsCount;
	int currentStarsCount;
	int activeStarsCount;
	Texture2D activeStarTex;
	Texture2D inactiveStarTex;

	[HideInInspector]
	public Vector2 starSize;

	[HideInInspector]
	public Vector2 starOffset;

	[HideInInspector]
	public Vector2 starsBackScale;

	public override void Awake () {
		base.Awake();

		starsBackScale = Vector2.one;
		maxStarsCount = 5;
		stars = new Sprite2DScript[maxStarsCount];
		starsBack = new Sprite2DScript[maxStarsCount];

		SetAnchorPoint(0, 0);
		SetTransparent(true);
	}

	void ClearStars () {
		// Only the first currentStarsCount slots are filled, so the loop destroys exactly the
		// sprites that exist.
		for (int i=0; i < currentStarsCount; i++) {
			stars[i].Destroy();
			stars[i] = null;

			starsBack[i].Destroy();
			starsBack[i] = null;
		}

		currentStarsCount = 0;
	}

	/// <summary>
	/// All four values are fractions of contentSize, and they are not scaled until UpdateObjects
	/// runs.
	/// </summary>
	public virtual void SetStarsInfo (float sw, float sh, float ox, float oy) {
		starSize = new Vector2(sw, sh);
		starOffset = new Vector2(ox, oy);
	}
	
	public virtual void UpdateObjects () {
		float ox = contentSize.x * starOffset.x;
		float sw = contentSize.x * starSize.x;
		float sh = contentSize.y * starSize.y;
		float oy = contentSize.y * starOffset.y;
		// Splits the width left after the side margins into equal cells. For example, width 100,
		// starOffset.x 0.1 and 5 stars give ox 10, awidth 16 and bx 18, so the centres fall at 18,
		// 34, 50, 66 and 82. With zero stars this gives infinity, but the loop below then does not
		// run.
		float awidth = (contentSize.x - ox*2) / currentStarsCount;
		float bx = ox + awidth*0.5f;

		// Moves the origin from the anchor to the panel's lower-left corner, so the positions are
		// measured from that edge.
		Vector2 apos = new Vector2(contentSize.x * -anchorPoint.x, contentSize.y * -anchorPoint.y);

		for (int i=0; i < currentStarsCount; i++) {

			stars[i].SetContentSize2D(sw, sh);
			stars[i].SetLocalPosition2D(apos.x+bx + i*awidth, apos.y+oy);

			starsBack[i].SetContentSize2D(sw*starsBackScale.x, sh*starsBackScale.y);
			starsBack[i].SetLocalPosition2D(apos.x+bx + i*awidth, apos.y+oy);

		}
	}
	
	public override void OnChangeScreenSize () {
		base.OnChangeScreenSize();
		UpdateObjects();
	}
	
	public virtual void UpdateStarsTex () {

		if (activeStarTex && inactiveStarTex) {

			for (int i=0; i < currentStarsCount; i++) {

				// Stars at index activeStarsCount and beyond are hidden, which leaves only their
				// back sprites visible.
				stars[i].SetVisible((i < activeStarsCount));
				stars[i].SetTexture(activeStarTex);
				starsBack[i].SetTexture(inactiveStarTex);

			}
		}

	}

	public override void SetVisible (bool value) {
		base.SetVisible(value);
		
		if (value) UpdateStarsTex();
	}
	
	public virtual void SetActiveStarsCount (int value) {
		if (value < 0) value = 0;
		// Clamps the value to 0..5, and it may exceed currentStarsCount; the extra stars do not
		// exist, so they have no effect.
		if (value > maxStarsCount) value = maxStarsCount;

		activeStarsCount = value;
		UpdateStarsTex();
	}
	
	public virtual void SetStarItemTex (String activeName, String inactiveName, String resourcePath) {

		// Nothing changes unless both names are given, so the textures are always replaced as a
		// pair.
		if (!String.IsNullOrEmpty(activeName) && !String.IsNullOrEmpty(inactiveName)) {
			activeStarTex = textureFactory.FindOrCreateTexture(activeName, resourcePath);
			inactiveStarTex = textureFactory.FindOrCreateTexture(inactiveName, resourcePath);
			UpdateStarsTex();
		}
	}
	
	public virtual void SetStarCount (int value) {

		// Values outside 1..5 are ignored, and any existing stars are kept.
		if (value > 0 && value <= maxStarsCount) {

			ClearStars();
			currentStarsCount = value;

			for (int i=0; i < value; i++) {
				starsBack[i] = AddObjectWithScript(typeof(Sprite2DScript), true) as Sprite2DScript;
				// Each back sprite gets a z order one above its front star, 254 against 253.
				starsBack[i].SetZOrder(Byte.MaxValue-1);
				starsBack[i].SetTransparent(true);

				stars[i] = AddObjectWithScript (typeof(Sprite2DScript), true) as Sprite2DScript;		
				stars[i].SetZOrder(Byte.MaxValue-2);
				stars[i].SetTransparent(true);
			}

			UpdateStarsTex();
			UpdateObjects();
		}
	}

	public override void SetContentSize2D (float contentWidth, float contentHeight) {
		base.SetContentSize2D(contentWidth, contentHeight);

		UpdateObjects();
	}

}
