/*
 * A level-select button that draws a row of up to five star sprites, a lock sprite and a caption.
 * Awake creates the lock and caption once. Stars are created only by SetStarCount, which destroys
 * the previous set first. UpdateObjects recomputes every child's layout from contentSize and the
 * anchor whenever the size or star count changes. UpdateStarsTex gives the first activeStarsCount
 * stars the active texture at a larger size, but only after SetStarItemTex has supplied both
 * textures.
 */
using UnityEngine;

[System.Serializable]
public class LevelItemScript : GameButtonScript
{	
	[HideInInspector]
	public int id;
	
	Sprite2DScript[] stars;
	Sprite2DScript lockSprite;
	
	Label2DScript caption;
	
	int maxStarsCount;
	int currentStarsCount;
	int activeStarsCount;
	
	Texture2D activeStarTex;
	Texture2D inactiveStarTex;

	/// <summary>
	/// Remembered so SetVisible can restore the lock's state after the base call shows every child.
	/// </summary>
	bool showLock;
	
	// Смещение замка.
	Vector2 lockShift;
	
	public override void Awake()
	{
		base.Awake();
		
		maxStarsCount = 5;
		stars = new Sprite2DScript[maxStarsCount];
		SetAnchorPoint(0.5f, 0.5f);
		
		lockSprite = AddObjectWithScript(typeof(Sprite2DScript), true) as Sprite2DScript;
		lockSprite.SetZOrder(254);
		lockSprite.SetTransparent(true);
		
		caption = AddObjectWithScript(typeof(Label2DScript), true) as Label2DScript;
		caption.SetZOrder(253);
		caption.labelScript.SetFontSizeFactor(30.0f);
		
		// The default lock sits at 90% of the width and 10% of the height, measured from the
		// corner given by selfPos.
		lockShift = new Vector2(0.9f, 0.1f);
		
	}	
	
	/// <summary>
	/// Only the entries made by the last SetStarCount exist, so the loop stops at
	/// currentStarsCount.
	/// </summary>
	void ClearStars()
	{
		for (var i = 0; i < currentStarsCount; ++i)
		{
			stars[i].Destroy();
			stars[i] = null;
		}
		
		currentStarsCount = 0;
	}
	
	public override void OnTouchBegan()
    {
		base.OnTouchBegan();
    }	
	
	void UpdateObjects()
	{
		float indent = contentSize.x * 0.1f;
		float starWidth = contentSize.x * 0.173f;
		float starHeight = contentSize.y * 0.156f;
		float starOffset = contentSize.y * 0.825f;
		// Worked example with width 200 and 4 stars: indent 20, incX 40, first centre 40, centres
		// 40, 80, 120, 160. With no stars the division yields infinity, but the loop below does
		// not run.
		float incX = (contentSize.x - indent * 2.0f) / currentStarsCount;
		float starX = indent + incX * 0.5f;
		// Converts from the anchor to the item's corner: anchor 0.5 on 200x100 gives (-100, -50).
		Vector2 selfPos = new Vector2(contentSize.x * -anchorPoint.x, contentSize.y * -anchorPoint.y);
		
		
		for (var i = 0; i < currentStarsCount; ++i)
		{
			stars[i].SetContentSize2D(starWidth, starHeight);
			stars[i].SetLocalPosition2D(selfPos.x + starX + i * incX, selfPos.y + starOffset);
		}
		// Runs after the base sizing because it enlarges the active stars.
		UpdateStarsTex();
		
		if (lockSprite)
		{
			lockSprite.SetLocalPosition2D(selfPos.x + contentSize.x * lockShift.x, selfPos.y + contentSize.y * lockShift.y);
			lockSprite.SetContentSize2D(contentSize.x * 0.408f, contentSize.y * 0.477f);
			caption.SetLocalPosition2D(selfPos.x + contentSize.x * 0.5f, selfPos.y + contentSize.y * 0.40f);
		}
	}
	
	void UpdateStarsTex()
	{	
		// Until both textures exist, stars keep the plain sizes from UpdateObjects.
		if (activeStarTex && inactiveStarTex)
		{
			for (var i = 0; i < currentStarsCount; ++i)
			{
				float starWidth = contentSize.x * 0.173f;
				float starHeight = contentSize.y * 0.156f;
				
				if (activeStarsCount > i)
				{
					// Active stars are 20% larger: a base width of 34.6 becomes 41.52.
					starWidth *= 1.20f;
					starHeight *= 1.20f;
					stars[i].SetTexture(activeStarTex);
				}
				else
				{
					stars[i].SetTexture(inactiveStarTex);
				}
				
				stars[i].SetContentSize2D(starWidth, starHeight);
			}
		}
	}
	
	public virtual void ShowLock(bool value)
	{
		showLock = value;
		lockSprite.SetVisible(value);
	}
	
	// Установка количества активных звезд на пункте меню.
	public virtual void SetActiveStarsCount(int value)
	{
		if (value < 0) value = 0;
		// The value is clamped to 0..5. A value above currentStarsCount just makes every shown
		// star active.
		if (value > maxStarsCount) value = maxStarsCount;
		
		activeStarsCount = value;
		UpdateStarsTex();
	}
	
	public virtual void SetStarItemTex(string activeName, string inactiveName, string resourcePath)
	{
		// Both names are required; otherwise the call is ignored and the old textures stay.
		if (!string.IsNullOrEmpty(activeName) && !string.IsNullOrEmpty(inactiveName))
		{
			activeStarTex = textureFactory.FindOrCreateTexture(activeName, resourcePath);
			inactiveStarTex = textureFactory.FindOrCreateTexture(inactiveName, resourcePath);
			UpdateStarsTex();
		}
	}
	
	// Установка текста на обложку пункта меню.
	public virtual void  SetCaptionText(string value)
	{
		caption.SetText(value);
	}
	
	// Установка шрифта.
	public virtual void SetFont(FontName fontName)
	{
		caption.labelScript.SetFont(fontName);
	}
	
	// Установка текстуры замка.
	public virtual void SetLockTex(string lockName, string resourcePath)
	{
		if (!string.IsNullOrEmpty(lockName)) lockSprite.SetTexture(textureFactory.FindOrCreateTexture(lockName, resourcePath));
	}
	
	// Установка положения замка.
	public virtual void SetLockPosition(Vector2 position)
	{
		Vector2 selfPos = new Vector2(contentSize.x * -anchorPoint.x, contentSize.y * -anchorPoint.y);
		// Stored so later UpdateObjects calls keep the new position.
		lockShift = position;
		lockSprite.SetLocalPosition2D(selfPos.x + contentSize.x * lockShift.x, selfPos.y + contentSize.y * lockShift.y);
	}
	
	// Установка количества звезд. 
	public virtual void SetStarCount(int value)
	{
		// Values outside 1..5 are ignored and the current stars remain, so this cannot clear the
		// row.
		if (value > 0 && value <= maxStarsCount)
		{
			ClearStars();
			
			currentStarsCount = value;
			
			for (var i = 0; i < value; ++i)
			{
				stars[i] = AddObjectWithScript(typeof(Sprite2DScript), true) as Sprite2DScript;
				stars[i].SetZOrder(254);
				stars[i].SetTransparent(true);
			}
			
			UpdateStarsTex();
			UpdateObjects();
		}
	}
	
	public override void SetVisible(bool value)
	{
		base.SetVisible(value);
		if (value)	
			lockSprite.SetVisible(showLock);
	}
	
	// Установка размера.
	public override void SetContentSize2D(float contentWidth, float contentHeight)
	{
		base.SetContentSize2D(contentWidth, contentHeight);
		// Resizing relays out the stars, lock and caption.
		UpdateObjects();
	}
}
