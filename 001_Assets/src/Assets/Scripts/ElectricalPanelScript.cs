/*
 * Runs an electric barrier that is on for onTime seconds and off for offTime seconds in turn.
 * While on, it shocks the spider when the spider is inside the panel's rectangle. UpdateSize
 * places two holders around a gap of panelWidth, puts sparks on the holders and a splash across
 * the gap, and sizes the hit rectangle from the splash. A single looping sound is shared by all
 * panels through a static counter and source. Each panel that turns on adds a reference and each
 * that turns off releases one; reset, pause, resume and fly catching also adjust the count.
 */
using UnityEngine;

public class ElectricalPanelScript : SceneObjectScript
{
    #region FIELDS
    [HideInInspector]
    public float panelWidth;

    [HideInInspector]
    public float onTime;
    
    [HideInInspector]
    public float offTime;

    /// <summary>
    /// When true, a spider that passed through while the panel was off switches the panel off for
    /// good once it leaves.
    /// </summary>
    public bool deactivateAfterCollision;

    public bool spiderInside;

    /// <summary>
    /// Seconds left in the current on or off phase.
    /// </summary>
    private float currentTime;

    public bool isOn;

    private AnimSpriteScript splashSprite;
    
    private Sprite2DScript leftHolderSprite;

    private AnimSpriteScript leftSparkSprite;

    private Sprite2DScript rightHolderSprite;

    private AnimSpriteScript rightSparkSprite;

	[System.NonSerialized]
    private static int soundCount = 0;

	[System.NonSerialized]
    private static SMAudioSource audioSource = null;
    #endregion
	
    #region SOUND

	/// <summary>
	/// Only the first reference starts sound: it creates the looping source if none exists and
	/// otherwise replays the stored one.
	/// </summary>
	public static void PlayCommonSound()
	{
		if (soundCount == 0)
			 if (audioSource == null)
             	audioSource = SoundManagerScript.GetInstance().PlaySound("elcity", AudioSourceType.Sound, true);
		 	 else 
			 	SoundManagerScript.GetInstance().PlaySource(audioSource);

		soundCount++;	
    }

	/// <summary>
	/// setToZero drops every reference at once; at zero or below the count is clamped and the
	/// shared source is freed.
	/// </summary>
	public static void StopCommonSound(bool setToZero)
	{
		soundCount--;

		if (setToZero)soundCount = 0;

		if (soundCount <= 0)
		{
			soundCount = 0;

			if (audioSource != null)
			{
				SoundManagerScript.GetInstance().FreeSource(audioSource);
				audioSource = null;
			}
		}
    }
    #endregion
	
    #region AWAKE
    public override void Awake() 
    {
        base.Awake();
        
        texturePath = "Texture/Game/Items/";
        
        leftHolderSprite = this.AddSprite(typeof(Sprite2DScript), "elcity_holder", 0.3f, 0.5f, 254);
        rightHolderSprite = this.AddSprite(typeof(Sprite2DScript), "elcity_holder", 0.7f, 0.5f, 254);
        
        leftSparkSprite = this.AddSprite(typeof(AnimSpriteScript), "elcity_merc", 0.5f, 0.5f, 255) as AnimSpriteScript;
        rightSparkSprite = this.AddSprite(typeof(AnimSpriteScript), "elcity_merc", 0.4f, 0.5f, 255) as AnimSpriteScript;
        splashSprite = this.AddSprite(typeof(AnimSpriteScript), "elcity_blast", 0.5f, 0.5f, 253) as AnimSpriteScript;
        
        leftHolderSprite.SetFlipX(true);
        rightSparkSprite.SetFlipX(true);

        leftSparkSprite.SetAnimInfo(32, 43, 1, 3, 0.05f);
        rightSparkSprite.SetAnimInfo(32, 43, 1, 3, 0.05f);
        splashSprite.SetAnimInfo(329, 51, 1, 4, 0.05f);

        ResetObject();
    }
    #endregion

    #region CONTENT
    public override void SetContentSize(float contentWidth, float contentHeight, 
        Vector2 screenSize, float orthoSize, float screenRatio)
    {
        base.SetContentSize(contentWidth, contentHeight, screenSize, orthoSize, screenRatio);
        
        // Skips layout while the sprites do not exist yet.
        if (leftHolderSprite) 
            UpdateSize();
    }

    public override void SetRotation2D(float newRotation2D) 
    {
        base.SetRotation2D(newRotation2D);

        // The hit rectangle is kept in local space, so it is rebuilt after a rotation.
        UpdateRect();
    }

    public virtual void UpdateSize() 
    {
        // Sizes follow the panel height relative to the original screen height.
        float scale = contentSize.y / Screen2D.originScreenSize.y;

        leftHolderSprite.SetNormalizeContentSizeFromTexture(scale);
        rightHolderSprite.SetNormalizeContentSizeFromTexture(scale);

        leftSparkSprite.SetNormalizeContentSizeFromTexture(scale);
        rightSparkSprite.SetNormalizeContentSizeFromTexture(scale);

        // The splash spans the gap plus 30% of a holder's width, at holder height.
        splashSprite.SetContentSize2D(panelWidth + leftHolderSprite.contentSize.x * 0.30f, leftHolderSprite.contentSize.y);

        // Holders sit just outside each edge of the gap.
        leftHolderSprite.SetLocalPosition2D(-leftHolderSprite.contentSize.x * 0.5f - panelWidth * 0.5f, 0);
        rightHolderSprite.SetLocalPosition2D(rightHolderSprite.contentSize.x * 0.5f + panelWidth * 0.5f, 0);

        leftSparkSprite.SetWorldPosition2D(leftHolderSprite.thisTransform.position);
        rightSparkSprite.SetWorldPosition2D(rightHolderSprite.thisTransform.position);
        
        Vector2 size = splashSprite.worldContentSize * 0.5f;

        // Corners run counter-clockwise from the bottom left, half the splash size out on each
        // side.
        SetLocalRect(new Vector2(- size.x, -size.y), new Vector2(size.x, -size.y),
            new Vector2(size.x, size.y), new Vector2(-size.x, size.y));
    }

    public virtual void SetPanelWidth(float value) 
    {
        panelWidth = value;
        UpdateSize();
    }
    #endregion

    #region Update
    public override void Update() 
    {
        if (isPause) return;

        if (enable && isActive && gameManager != null && sceneObjectState == SceneObjectState.Update)
        {		
            // currentTime is 0 after a reset, so the first update switches the panel on for onTime
            // seconds.
            if (currentTime <= 0)
            {
                if (isOn)
                {					
                    currentTime = offTime;

                    splashSprite.StopAnim();
                    leftSparkSprite.StopAnim();
                    rightSparkSprite.StopAnim();

					StopCommonSound(false);
                }
                else
                {
                    currentTime = onTime;

                    splashSprite.PlayAnim();
                    leftSparkSprite.PlayAnim();
                    rightSparkSprite.PlayAnim();

					PlayCommonSound();
                }

                isOn = !isOn;

                splashSprite.SetVisible(isOn);
                leftSparkSprite.SetVisible(isOn);
                rightSparkSprite.SetVisible(isOn);
            }

            currentTime -= Time.deltaTime;

            // A shock clears isActive, which stops all updates, so a panel shocks at most once
            // until ResetObject.
            if (isActive && gameManager.spider && gameManager.spider.state != SpiderState.ElectricShock)
            {
                if (RectContainWorldPoint(gameManager.spider.thisTransform.position))
                {
                    if (isOn) 
                    {							
                        isActive = false;
                        
                        gameManager.ElectricShockSpider();
                    }
                    else 
                    {
                        // Marks that the spider crossed while the panel was off; the branch below
                        // reads it once the spider leaves.
                        spiderInside = true;
                    }
                }
                else 
                {
                    if (spiderInside && deactivateAfterCollision)
                    {
                        isActive = false;

                        // Releases the shared sound only if this panel held a reference.
                        if (isOn)
                            StopCommonSound(false);
                        isOn = false;

                        splashSprite.StopAnim();
                        leftSparkSprite.StopAnim();
                        rightSparkSprite.StopAnim();

                        splashSprite.SetVisible(false);
                        leftSparkSprite.SetVisible(false);
                        rightSparkSprite.SetVisible(false);
                    }
                }
            }
        }
    }
    #endregion

    #region Reset

    public override void ResetObject() 
    {
        base.ResetObject();

        isOn = false;
        isActive = true;
        
        spiderInside = false;
        currentTime = 0;
    }
    #endregion

    #region Actions
    public override void OnGameReset()
    {
        base.OnGameReset();

        ResetObject();

        splashSprite.StopAnim();
        leftSparkSprite.StopAnim();
        rightSparkSprite.StopAnim();

        // Shows the splash on its first frame while stopped.
        splashSprite.SetVisible(true);
        splashSprite.SetFrame(1);

		// Clears every reference to the shared sound, not only this panel's.
		StopCommonSound(true);
    }

	public override void OnGamePause()
    {
        base.OnGamePause();

		// Releases one reference to the shared sound.
		StopCommonSound(false);   
    }

    public override void OnCatchFly()
    {
        // Stops this panel and silences the shared sound for all panels.
        isActive = false;

		StopCommonSound(true);
    }

	public override void OnGameResume()
    {
        base.OnGameResume();

		//play raw elcity sound if is on
		if (isOn) PlayCommonSound();   
    }
    #endregion
}
