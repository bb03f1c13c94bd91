/*
 * Drives a bubble that floats upward and captures the spider when the spider comes within half the
 * bubble's height. It carries the spider until a tap, a burst or the top of the level ends the
 * ride. ResetObject leaves it locked with physics off, and MakeFree turns on physics and the
 * upward force. TakeSceneSpider links the spider; each fixed step then blends both velocities and
 * slides the bubble onto the spider. Burst clears the link and deactivates the bubble, and
 * FixedUpdate later removes it once the burst animation stops playing.
 */
using UnityEngine;

public class BubbleScript : PhysicalObject2DScript 
{	
    #region FIELDS
    private AnimSpriteScript bubbleSprite;

    private SpiderScript spider;
    
    [HideInInspector]
    public float force;

    /// <summary>
    /// While true the bubble gets no upward force and no velocity blending; MakeFree clears it.
    /// </summary>
    public bool @lock;

    private float catchTime;
    private float currentCatchTime;
    /// <summary>
    /// Offset from spider to bubble at capture; scaled by bub2chr_dt to pull the bubble onto the
    /// spider.
    /// </summary>
    private Vector2 prev_dp;
    /// <summary>
    /// Falls from 1 to 0 at 1.3 per second, so the bubble reaches the spider's position in about
    /// 0.77 s.
    /// </summary>
    private float bub2chr_dt;

    private float scaleTime;
    private float scaleSpeed;

    private bool pressed;
    /// <summary>
    /// Set once the bubble passes the top edge, so the leave-area handling runs only once.
    /// </summary>
    bool isOut;
    #endregion

    #region Awake
    public override void Awake() 
    {
        base.Awake();
        
        texturePath = "Texture/Game/Items/";

        scaleSpeed = 5f;

        @lock = true;
        
        bubbleSprite = this.AddSprite(typeof(AnimSpriteScript), "bubble", 0.5f, 0.5f, 255) as AnimSpriteScript;
        bubbleSprite.SetAnimInfo(175, 176, 1, 5, 0.1f);
        bubbleSprite.playOnce = true;
       	
        bubbleSprite.SetZOrder(255);

        // No gravity, a tiny mass and some drag let the small upward force in FixedUpdate lift the
        // bubble.
        thisRigidbody.useGravity = false;
		thisRigidbody.mass = 0.0005f;
		thisRigidbody.drag = 0.3f;
        
        ResetObject();

        force = 28;
    }
    #endregion

    #region Content
    public override void SetContentSize(float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio) 
    {
        base.SetContentSize(contentWidth, contentHeight, screenSize, orthoSize, screenRatio);

        if (bubbleSprite)
            bubbleSprite.SetContentSize2D(contentWidth * 1.8f, contentHeight * 1.8f);

        // Radius for the touch tests is 60% of the content height.
        SetObjectRadius(contentHeight * 0.6f);
    }

    public override void SetObjectPhysicalActive(bool value) 
    {
        base.SetObjectPhysicalActive(value);

        // Always a trigger, so the bubble overlaps other colliders instead of pushing them.
        thisBoxCollider.isTrigger = true;
    }

    public override void ResetObject() 
    {
        base.ResetObject();
        
        spider = null;

        @lock = true;
        isOut = false;
        
        isActive = true;

        UpdateScale(0);
        bubbleSprite.StopAnim();

        SetEnable(true);
        SetPhysicalActive(false);
    }

    public override void OnGameEnd() 
    {
        base.OnGameEnd();
        if (!thisRigidbody.isKinematic)
            thisRigidbody.velocity = Vector3.zero;
    }

    /// <summary>
    /// Each axis scales between 0.9 and 1.0, x on cosine and y on sine, which gives a wobble; at
    /// scaleSpeed 5 a full cycle takes about 1.26 s.
    /// </summary>
    public virtual void UpdateScale(float newScaleTime) 
    {
        scaleTime = newScaleTime;

        bubbleSprite.SetScaleX(0.95f + Mathf.Cos(scaleTime) * 0.05f);
        bubbleSprite.SetScaleY(0.95f + Mathf.Sin(scaleTime) * 0.05f);				
    }
    #endregion

    #region Actions
    public virtual void TakeSceneSpider() 
    {
        // A spider in the electric shock state is never captured.
        if (gameManager.spider.state != SpiderState.ElectricShock)
        {
            MakeFree();

            spider = gameManager.spider;

            // Averaging both velocities makes the pair start moving together without a jump.
            Vector2 v = (thisRigidbody.velocity + spider.thisRigidbody.velocity) / 2;
            thisRigidbody.velocity = v;
            
            if (!spider.thisRigidbody.isKinematic)
                spider.thisRigidbody.velocity = v;
            
            prev_dp = thisTransform.position - spider.thisTransform.position;
            
            bub2chr_dt = 1;

            spider.SetInsideBubble(this);

            soundManager.PlaySound("bubble", AudioSourceType.Sound, false);
        }
    }

    public virtual void MakeFree()
    {
        @lock = false;

        SetPhysicalActive(true);
    }

    public virtual void Burst(bool withSound)
    {
        // The isActive guard turns repeat bursts into no-ops.
        if (isActive)
        {
            isActive = false;

            if (!thisRigidbody.isKinematic)
                thisRigidbody.velocity = Vector3.zero;

            // Only a burst with sound plays the pop animation.
            if (withSound)
            {
                bubbleSprite.PlayAnim();
                soundManager.PlaySound("bubble_break", AudioSourceType.Sound, false);
            }
            
            if (spider)
            {
                spider.SetInsideBubble(null);
                spider = null;
            }
        }
    }

    public override void OnTouchBegan(Vector2 worldPosition)
    {
        // Records whether the touch began inside the bubble; OnTouchEnd also requires it to end
        // inside.
        pressed = Vector2.Distance(worldPosition, thisTransform.position) < worldObjectRadius;
    }

    public override void OnTouchEnd(Vector2 worldPosition)
    {
        // Only a bubble holding the spider can be popped by touch.
        if (pressed && spider && Vector2.Distance(worldPosition, thisTransform.position) < worldObjectRadius)
            Burst(true);

        pressed = false;
    }
    #endregion

    #region Update
    public override void FixedUpdate() 
    {
        if (isPause) return;

        if (enable && isActive)
        {
            if (sceneObjectState == SceneObjectState.Update)
            {                
                UpdateScale(scaleTime + Time.deltaTime * scaleSpeed);
                // Rotation swings up to 10 degrees either way at half the wobble rate.
                bubbleSprite.SetRotation2D(Mathf.Cos(scaleTime * 0.5f) * 10);
                
                if (!@lock)
                {
                    // The lift is skipped once upward speed reaches 2.1, which caps how fast the
                    // bubble climbs.
                    Vector2 v = thisRigidbody.velocity;

                    //can't go to upper air
                    if (v.y < 2.1f)
                        thisRigidbody.AddForce(new Vector2(0, force * Time.deltaTime * 0.04f));

                    v = thisRigidbody.velocity;

                    if (spider)
                    {
                        if (spider.inTeleport)
                        {
                            // During teleport the bubble snaps to the spider instead of blending.
                            SetWorldPosition2D(spider.thisTransform.position);
                        }
                    
                        else 
                        {
                            Vector2 cv = spider.thisRigidbody.velocity;
                            // Weights the spider's velocity at 60% and the bubble's at 40%, then
                            // gives the result to both, so they move as one.
                            v = new Vector2(v.x * 0.4f + cv.x * 0.6f, v.y * 0.4f + cv.y * 0.6f);

                            if (!spider.thisRigidbody.isKinematic)
                                spider.thisRigidbody.velocity = v;

                            // Example: a capture offset of (0, 1) starts the bubble 1 unit above
                            // the spider, and the offset shrinks to 0 as bub2chr_dt decays.
                            Vector2 pos = prev_dp * bub2chr_dt + (Vector2)spider.thisTransform.position;
                            thisTransform.position = new Vector3(pos.x, thisTransform.position.y, thisTransform.position.z);
                            thisTransform.position = new Vector3(thisTransform.position.x, pos.y, thisTransform.position.z);
                        
                            if (bub2chr_dt != 0) 
                            {
                                bub2chr_dt -= Time.deltaTime * 1.3f;
                            
                                if (bub2chr_dt < 0) bub2chr_dt = 0;
                            }						
                        }
                    }

                    thisRigidbody.velocity = v;

                    //leave level area
                    if (thisTransform.position.y > gameManager.worldLevelEdge.z && !isOut)
                    {
                        isOut = true;

                        if (spider)
                        {
                            // Only a bubble carrying the spider reports that the spider left the
                            // level.
                            gameManager.OnLeaveSpiderLevelArea();
                            spider.SetInsideBubble(null);
                            spider = null;
                        }

                        if (destroyOnReloadLevel)
                        {
                            Destroy();
                            // Returns so nothing more runs on the destroyed object.
                            return;
                        }
                        else
                        {
                            SetEnable(false);
                        }
                    }
                }

                if (!spider)
                {
                    // Capture test: the spider's center lies within half the bubble's world
                    // height. If the spider already rides a bubble, this one bursts instead.
                    if (Vector2.Distance(
                        gameManager.spider.thisTransform.position,
                        thisTransform.position) < worldContentSize.y * 0.5f)
                    {
                        if (gameManager.spider.inBubble)
                            Burst(true);
                        else
                            TakeSceneSpider();
                    }
                }
            }
        }
        else if (enable)
        {
            // After Burst has cleared isActive, the bubble stays until the pop animation stops,
            // then is destroyed or disabled.
            if (!bubbleSprite.playing)
            {
                if (destroyOnReloadLevel)
                {
                    Destroy();
                }
                else
                {
                    SetEnable(false);
                }
            }
        }
    }
    #endregion	
}
