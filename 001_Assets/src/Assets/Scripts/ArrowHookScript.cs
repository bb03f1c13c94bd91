/*
 * Rotates an arrow in fixed clockwise steps around its transform and cuts the spider's rope when
 * the arrow sweeps across it. SetContentSize must store the base size first; SetDeg, SetSpeed,
 * SetLength and SetRatio then configure the arrow. The game start, pause and resume handlers
 * toggle the moving flag that FixedUpdate reads. Each fixed step advances a timer and turns the
 * transform by stepAngle when the timer passes moveTime, then plays a short wobble. It then tests
 * the segment the arrow tip swept since the previous step against the rope. A hit hinges the
 * rope's last chain to the spider, switches the spider to falling and destroys the rope.
 */
using UnityEngine;

public class ArrowScript : SceneObjectScript 
{
    #region FIELDS

    [HideInInspector]
    private SpiderScript spider;

    private Sprite2DScript arrowSprite;
    
    private Sprite2DScript lineSprite;

    private Sprite2DScript hairSprite;

    private AnimSpriteScript pinSprite;

    /// <summary>
    /// Z rotation captured by SetDeg; OnGameReset puts the transform back to it.
    /// </summary>
    private float angle = 0;
    /// <summary>
    /// Degrees turned per step: 360 divided by the phase count.
    /// </summary>
    private float stepAngle = 0;

	/// <summary>
	/// Counts in units of Time.deltaTime * 200 and is compared with moveTime.
	/// </summary>
	private float timer;
	private float moveTime = 15;
	private bool moving = false;

	/// <summary>
	/// Fixed steps left in the wobble after a turn; the values 4 to 1 each nudge the rotation by
	/// 1.5 degrees.
	/// </summary>
	private int arrowVibration = 0;

    private float length = 65;
    private float partRatio = 0.25f;

    private float spriteWidth, spriteHeight;

    private float phases = 30;

    private Vector3 normal;
    /// <summary>
    /// Tip direction on the previous fixed step, so the cut test covers the arc swept between two
    /// steps.
    /// </summary>
    private Vector3 prevEnd;

	/// <summary>
	/// When false, the shaft from the center out to the tip also cuts, not only the tip.
	/// </summary>
	private bool pin = true;

    private int animCounter = 0;
    #endregion

    #region AWAKE
    public override void Awake() 
    {
        base.Awake();
        texturePath = "Texture/Game/Arrow/";

        partRatio = 0.25f;
        length = 65;
        
        arrowSprite = this.AddSprite(typeof(Sprite2DScript), "arrow_base", 0.5f, 0.5f, 253);

        lineSprite = this.AddSprite(typeof(Sprite2DScript), "arrow_line", partRatio, 0.5f, 253);

        hairSprite = this.AddSprite(typeof(Sprite2DScript), "arrow_hair", 13.2f * partRatio, 0.5f, 253);

        pinSprite = this.AddSprite(typeof(AnimSpriteScript), "arrow_pin", 2.333f * (partRatio - 1), 0.4f, 253) as AnimSpriteScript;
		pinSprite.playOnce = true;
        pinSprite.SetAnimInfo(40f, 16f, 1, 8, 0.05f);
        pinSprite.PlayAnim();

        animCounter = 0;

        moving = false;
		pin = true;
    }
    #endregion

    #region CONTENT
    public override void SetContentSize(float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio) 
    {
        base.SetContentSize(contentWidth, contentHeight, screenSize, orthoSize, screenRatio);
        
        if (arrowSprite)
        {
            arrowSprite.SetContentSize2D(contentWidth * 0.15f, contentHeight * 0.15f);
            arrowSprite.SetLocalPosition2D(0, 0);
        }

        if (lineSprite)
        {
            lineSprite.SetContentSize2D(contentWidth * 1f, contentHeight * 0.03f);
            lineSprite.SetLocalPosition2D(0, 0);
        }

        if (hairSprite)
        {
            hairSprite.SetContentSize2D(contentWidth * 0.11f, contentHeight * 0.11f);
            hairSprite.SetLocalPosition2D(0, 0);
        }

        if (pinSprite)
        {
            pinSprite.SetContentSize2D(contentWidth * 0.3f, contentHeight * 0.15f);
            pinSprite.SetLocalPosition2D(0, 0);
        }

        spriteWidth = contentWidth;
        spriteHeight = contentHeight;
    }

    /// <summary>
    /// deg is the number of phases in a full turn, so deg 8 gives a stepAngle of 45. Call it before
    /// SetSpeed, which divides by phases.
    /// </summary>
    public virtual void SetDeg(float deg)
    {
        stepAngle = 360 / deg;
        phases = deg;

        angle = thisTransform.eulerAngles.z;
    }

    public virtual void SetSpeed(float speed)
    {
        // With 30 phases and speed 45: 30 / 30 * 45 * (33 / 33) = 45 timer units, about 0.225 s at
        // 200 units per second. A higher speed shortens the interval, and speed must be above 12
        // for a positive result.
        moveTime = 30 / phases * 45 * (33 / (speed - 12));
    }

    /// <summary>
    /// Anchors scale by length / 80, so at 80 the line keeps its base width. With ratio 0.25 the
    /// hair anchor is 14 * 1 * 0.25 = 3.5 and the pin anchor is 3.3 * 1 * -0.75 = -2.475. Reads
    /// spriteWidth and spriteHeight, so SetContentSize must have run first.
    /// </summary>
    public virtual void SetLength(float ln)
    {
        length = ln;

        lineSprite.SetAnchorPoint(partRatio, 0.5f);
        lineSprite.SetContentSize2D(spriteWidth * 1f * (length / 80), spriteHeight * 0.03f); 

        hairSprite.SetAnchorPoint(14f * (length / 80) * partRatio, 0.5f);

        pinSprite.SetAnchorPoint(3.3f * (length / 80) * (partRatio - 1), 0.4f);
    }

    /// <summary>
    /// Same layout as SetLength, recomputed with the new ratio and the current length.
    /// </summary>
    public virtual void SetRatio(float ratio)
    {
        partRatio = ratio;

        lineSprite.SetAnchorPoint(partRatio, 0.5f);
        lineSprite.SetContentSize2D(spriteWidth * 1f * (length / 80), spriteHeight * 0.03f);

        hairSprite.SetAnchorPoint(14f * (length / 80) * partRatio, 0.5f);

        pinSprite.SetAnchorPoint(3.3f * (length / 80) * (partRatio - 1), 0.4f);
    }

	public virtual void SetPin(bool pinValue) 
	{
		pin = pinValue;	
	}
    
    /// <summary>
    /// Replays the one-shot pin animation once the counter passes 300, that is, every 301 fixed
    /// steps.
    /// </summary>
    public virtual void UpdateAnim()
    {
        animCounter++;

        if (animCounter > 300)
        {
            animCounter = 0;
            pinSprite.PlayAnim();
        }
    }
    #endregion

    #region UPDATE
    public override void FixedUpdate()
    {
        UpdateAnim();

        // Advances only while moving, so a paused or reset arrow holds its angle.
        if (moving)
            timer += Time.deltaTime * 200;

        if (timer > moveTime)
        {
            timer = 0;
            arrowVibration = 5;

            // Subtracting turns the arrow clockwise by one step.
            thisTransform.eulerAngles = new Vector3(thisTransform.eulerAngles.x, thisTransform.eulerAngles.y, thisTransform.eulerAngles.z - stepAngle);
        }

        // The decrement runs before the checks, so the 5 set above is already 4 in this step. Two
        // steps of -1.5 then two of +1.5 leave the net angle unchanged.
        if (arrowVibration > 0)
            arrowVibration--;

        if (arrowVibration == 4)
            thisTransform.eulerAngles = new Vector3(thisTransform.eulerAngles.x, thisTransform.eulerAngles.y, thisTransform.eulerAngles.z - 1.5f);

        if (arrowVibration == 3)
            thisTransform.eulerAngles = new Vector3(thisTransform.eulerAngles.x, thisTransform.eulerAngles.y, thisTransform.eulerAngles.z - 1.5f);

        if (arrowVibration == 2)
            thisTransform.eulerAngles = new Vector3(thisTransform.eulerAngles.x, thisTransform.eulerAngles.y, thisTransform.eulerAngles.z + 1.5f);

        if (arrowVibration == 1)
            thisTransform.eulerAngles = new Vector3(thisTransform.eulerAngles.x, thisTransform.eulerAngles.y, thisTransform.eulerAngles.z + 1.5f);

        // The spider is fetched from the game manager on first use, so the cut test starts on the
        // next fixed step.
        if (!spider)
        {
            spider = gameManager.spider; 
        }
        else
        {
            prevEnd = normal;
            // Unit vector along the arrow's current z angle.
            Quaternion q = Quaternion.AngleAxis(thisTransform.eulerAngles.z, Vector3.forward);
            normal = q * new Vector3(1, 0, 0);

            if (spider.rope)
            {
                // Three tests: the arc from the previous tip to the current tip at 1.25 * length /
                // 79, the short tip segment from 1.2 to 1.25, and, when pin is off, the shaft from
                // 1.2 back to the center.
                if (spider.rope.TestForCut(thisTransform.position + prevEnd * 1.25f * (length / 79), thisTransform.position + normal * 1.25f * (length / 79)) ||
                    spider.rope.TestForCut(thisTransform.position + normal * 1.2f * (length / 79), thisTransform.position + normal * 1.25f * (length / 79)) ||	
                    (!pin && spider.rope.TestForCut(thisTransform.position + normal * 1.2f * (length / 79), thisTransform.position)))
                {
                    soundManager.PlaySound("rope_bleak_2", AudioSourceType.Sound);

                    ChainScript chain = spider.rope.GetLastChain();
                    // The hinge joins the rope's last chain to the spider's rigidbody before the
                    // spider is set to fall and the rope is destroyed.
                    HingeJoint joint = chain.gameObject.AddComponent(typeof(HingeJoint)) as HingeJoint;
                    joint.connectedBody = spider.thisRigidbody;

                    joint.anchor = Vector3.zero;
                    joint.axis = Vector3.forward;

                    spider.ChangeState(SpiderState.Fall);
                    spider.DestroyRope(1);
                }
            }
        }

        // Zeroes the base sprite's world z rotation each step so it stays upright while the parent
        // turns.
        arrowSprite.thisTransform.eulerAngles = new Vector3(arrowSprite.thisTransform.eulerAngles.x, arrowSprite.thisTransform.eulerAngles.y, 0);
    }
    #endregion

    #region TOUCH
    #endregion

    #region GAME ACTIONS
    public override void OnGameReset()
    {
        base.OnGameReset();
        
        moving = false;
        // Restores the angle captured by SetDeg and clears the timer so the next start begins a
        // fresh interval.
        thisTransform.eulerAngles = new Vector3(thisTransform.eulerAngles.x, thisTransform.eulerAngles.y, angle);
        timer = 0;
    }

    public override void OnGameStart() 
    {
        base.OnGameStart();
        moving = true;
        prevEnd = normal;
    }

    public override void OnGamePause()
    {
        base.OnGamePause();
        moving = false;
    }

    public override void OnGameResume()
    {
        base.OnGameResume();
        moving = true;
    }
    #endregion
}
