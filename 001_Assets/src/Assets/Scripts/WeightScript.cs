/*
 * Drives a counterweight: a weight hangs on one chain from a rotor and a puller hangs on the
 * other, and dragging the puller down raises the weight. chainWeightLength, kept within [0,
 * chainLength], is the state behind the whole layout. Each FixedUpdate lowers it by downSpeed,
 * DrawWeight pulls it toward the finger, and SetCurrentLength places every sprite, stretches both
 * chain meshes and turns the rotor. The weight group also swings on a decaying cosine, and when
 * the spider's path crosses the weight's enlarged outline from outside, TuckWeight bounces the
 * spider and starts a swing.
 */
using UnityEngine;

[System.Serializable]
public class WeightScript : SceneObjectScript
{
	/// <summary>
	/// Untextured pivot for the weight group; the body, top, bottom and weight chain are parented
	/// to it, so one rotation swings them together.
	/// </summary>
	private Sprite2DScript 					ChainTransform;
	private Sprite2DScript 					weightHolderSprite;
	private Sprite2DScript 					weightRotorSprite;
	private Sprite2DScript 					weightPullerSprite;
	private Sprite2DScript 					weightBodySprite;
	private Sprite2DScript 					weightTopSprite;
	private Sprite2DScript 					weightBottomSprite;
	
	private Sprite2DScript 					weightChainSprite;
	private Sprite2DScript					pullerChainSprite;
	
	private SpiderScript 					spider;
	private MeshFilter 						defaultMesh;
	
	private bool 							leftSide;
	private float 							chainLength;
	private float 							chainWeightLength;
	private Vector3 						weightDefaultPosition;
	private Vector3 						pullerDefaultPosition;
	/// <summary>
	/// World units per unit of chain length, taken from contentHeight in SetContentSize.
	/// </summary>
	private float 							lengthKoef;
	private float 							downSpeed;
	
	private Vector3[]						defaultVertices;
	
	private Vector2 						currTouchPosition;
	private Vector2 						prevTouchPosition;
	/// <summary>
	/// Finger position read by DrawWeight; setTouchCoords lets other code update it while the
	/// puller is held.
	/// </summary>
	[System.NonSerialized]
	private static Vector2					touch;
	
	private bool							pressed				= false;
	/// <summary>
	/// Offset between the chain length and the finger's y at grab time, so the length follows the
	/// finger without jumping.
	/// </summary>
	private float 							weightY;
	private float 							weightRadius;
	[System.NonSerialized]
	public static bool 						pull 				= false;
	[System.NonSerialized]
	public static int						headStarsTime 		= 30;
	
	/*SPIDER CONNECTION*/
	private bool							weightDrawning		= false;
	private Vector2							spiderCurr;
	private Vector2							spiderPrev;
	
	private bool							connection			= false;
	private bool							contact				= false;
	
	private Vector3[]						weightPts;
	private Vector3							normal				= new Vector3(1,0,0);
	/// <summary>
	/// Per-corner offsets that widen the weight body's outline by 0.7 of the spider's radius, built
	/// in GetSpiderParams.
	/// </summary>
	private Vector3[]						spiderRadiusCorrection;
	
	/*WEIGHT*/
	private float							swingCount 			= 0;
	private float							swingSpeed			= 0.030f;
	private float							swingAmplitude 		= 0;
	/// <summary>
	/// Counts down physics steps during which collisions are ignored; OnGameStart and OnGameReset
	/// set it back to 15.
	/// </summary>
	private int 							gameStarted;
	
	//SOUND
	SMAudioSource							upSound;
	SMAudioSource							downSound;
	bool									upPlay				= false;
	bool									downPlay			= false;
	bool									pause				= false;

    public override void Awake()
    {
        base.Awake();
		texturePath = "Texture/Game/Weight/";
		
		ChainTransform = AddSprite(typeof(Sprite2DScript), null, 0.5f, 0.5f, 255);
		
		weightHolderSprite					= AddSprite(typeof(Sprite2DScript), "weight_holder", 0.5f, 0.5f, 250);
		weightRotorSprite 					= AddSprite(typeof(Sprite2DScript), "weight_rotor", 0.5f, 0.5f, 250);
		pullerChainSprite					= AddSprite(typeof(Sprite2DScript), "weight_chains", 0.5f, 0.0f, 250);
		weightPullerSprite					= AddSprite(typeof(Sprite2DScript), "weight_puller", 0.5f, 1.0f, 250);
		weightBodySprite					= AddSprite(typeof(Sprite2DScript), "weight_body"  , 0.5f, 1.3f, 250);
		weightTopSprite						= AddSprite(typeof(Sprite2DScript), "weight_top"   , 0.5f, 1.0f, 250);	
		weightBottomSprite					= AddSprite(typeof(Sprite2DScript), "weight_bottom", 0.5f, 7.5f, 250);
		weightChainSprite					= AddSprite(typeof(Sprite2DScript), "weight_chains", 0.5f, 0.0f, 250);

		weightBodySprite.thisTransform.parent		= ChainTransform.thisTransform;
		weightTopSprite.thisTransform.parent		= ChainTransform.thisTransform;
		weightBottomSprite.thisTransform.parent		= ChainTransform.thisTransform;
		weightChainSprite.thisTransform.parent		= ChainTransform.thisTransform;
		
		leftSide				= true;
		chainLength				= 4;
		chainWeightLength		= 4;
		weightRadius			= 0.4f;
		downSpeed				= 0.0075f;
		gameStarted				= 15;
		
		upPlay					= false;
		downPlay				= false;
    }
	
	/// <summary>
	/// upPlay ensures the sound starts only once, although DrawWeight calls this every step; an
	/// existing source is replayed, otherwise PlaySound creates one. Starting the lift sound
	/// silences the lowering sound.
	/// </summary>
	public virtual void playUpSound()
	{
		if(!upPlay){
			upPlay				= true;
			if(upSound != null){
				soundManager.PlaySource(upSound);
			}
			else{
				upSound			= soundManager.PlaySound("weights_up", AudioSourceType.Sound, false);
			}
			
			stopDownSound();
		}
	}
	
	public virtual void stopUpSound()
	{
		// The source is stopped only if the named sound is still playing, but the reference is
		// always dropped, so the next play creates a fresh source.
		if(upSound != null){
			if(soundManager.Playing("weights_up"))
				soundManager.StopSource(upSound);
			upSound				= null;
		}
		
		upPlay					= false;
	}
	
	public virtual void playDownSound()
	{
		if(!downPlay){
			downPlay			= true;
			if(downSound != null){
				soundManager.PlaySource(downSound);
			}
			else{
				downSound		= soundManager.PlaySound("weights_down", AudioSourceType.Sound, true);
			}
		}
	}
	
	public virtual void stopDownSound()
	{
		if(downSound != null){
			if(soundManager.Playing("weights_down"))
				soundManager.StopSource(downSound);
			downSound			= null;
		}
		
		downPlay				= false;
	}
	
	public virtual void SetSide(bool left)
	{
		leftSide	= left;
		
		if(left){
			// Puller and weight sit mirrored, 12/40 of lengthKoef to each side and 25/40 down;
			// with lengthKoef 4, the left setup puts the puller at (1.2, -2.5) and the weight at
			// (-1.2, -2.5). lengthKoef comes from SetContentSize, so a call before the first
			// resize gives zero positions.
			pullerDefaultPosition		= new Vector2(+12.0f * lengthKoef / 40.0f, -25.0f * lengthKoef / 40.0f);
			weightDefaultPosition		= new Vector2(-12.0f * lengthKoef / 40.0f, -25.0f * lengthKoef / 40.0f);
		}
		else
		{
			pullerDefaultPosition		= new Vector2(-12.0f * lengthKoef / 40.0f, -25.0f * lengthKoef / 40.0f);
			weightDefaultPosition		= new Vector2(+12.0f * lengthKoef / 40.0f, -25.0f * lengthKoef / 40.0f);
		}
	}

    public override void SetContentSize(float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio)
    {
        base.SetContentSize(contentWidth, contentHeight, screenSize, orthoSize, screenRatio);

		if(weightHolderSprite)
		{
			weightHolderSprite.SetContentSize2D(contentWidth * 0.85f, contentHeight * 0.87f);
			weightHolderSprite.SetLocalPosition2D(0.0f, 2.0f * contentHeight / 40.0f);
		}
		
		if(weightRotorSprite)
		{
			weightRotorSprite.SetContentSize2D(contentWidth * 0.53f, contentHeight * 0.53f);
			weightRotorSprite.SetLocalPosition2D(0.0f, 2.0f * contentHeight / 40.0f);
		}

		lengthKoef					= contentHeight;

		if(ChainTransform)
		{
			ChainTransform.SetContentSize2D(0.0f, 0.0f);
			ChainTransform.SetLocalPosition2D(0.0f, 0.0f);
		}
		
		if(weightPullerSprite)
		{
			weightPullerSprite.SetContentSize2D(contentWidth*0.24f, contentHeight*1.0f);
			weightPullerSprite.SetLocalPosition2D(pullerDefaultPosition.x, pullerDefaultPosition.y);
		}
		
		if(pullerChainSprite)
		{
			pullerChainSprite.SetContentSize2D(contentWidth*0.125f, contentHeight*0.25f);
			pullerChainSprite.SetLocalPosition2D(pullerDefaultPosition.x, pullerDefaultPosition.y);
			
			defaultMesh							= pullerChainSprite.thisMeshFilter;
		}
		
		if(weightBodySprite)
		{
			weightBodySprite.SetContentSize2D(contentWidth*0.45f, contentHeight*1.0f);
			weightBodySprite.SetLocalPosition2D(weightDefaultPosition.x, weightDefaultPosition.y);
		}
		
		if(weightTopSprite)
		{
			weightTopSprite.SetContentSize2D(contentWidth*0.45f, contentHeight*0.3f);
			weightTopSprite.SetLocalPosition2D(weightDefaultPosition.x, weightDefaultPosition.y);
		}
		
		if(weightBottomSprite)
		{
			weightBottomSprite.SetContentSize2D(contentWidth*0.45f, contentHeight*0.2f);
			weightBottomSprite.SetLocalPosition2D(weightDefaultPosition.x, weightDefaultPosition.y);
		}
		
		if(weightChainSprite)
		{
			weightChainSprite.SetContentSize2D(contentWidth*0.125f, contentHeight*0.25f);
			weightChainSprite.SetLocalPosition2D(weightDefaultPosition.x, weightDefaultPosition.y);
			
			// The chain's base vertices are captured at the short 0.25 height before the sprite is
			// resized; SetCurrentLength rebuilds both chain meshes from this copy, stretched by
			// the current lengths.
			defaultVertices						= (Vector3[])weightChainSprite.thisMeshFilter.mesh.vertices.Clone();
			weightChainSprite.SetContentSize2D(contentWidth*0.125f, contentHeight*3.25f);
		}
				
		// Starts with a chain length of zero, so the weight stays fully raised until OnGameStart
		// sets the length to chainLength.
		SetCurrentLength(0);
    }

	public virtual void SetChainLength(float length)
	{
		// Scales the configured length into chain units: 100 gives 1.8.
		chainLength			= length * 0.018f;
		chainWeightLength	= chainLength;
	}

    public override void OnTouchBegan(Vector2 worldPosition)
    {
		prevTouchPosition	= currTouchPosition;
		currTouchPosition	= worldPosition;
        touch				= worldPosition;
		pressed				= true;

        touch				= worldPosition;

        // A grab counts only within weightRadius of a point 0.5 below the puller chain's world
        // position.
        if (Vector2.Distance(touch, ((Vector2)pullerChainSprite.thisTransform.position + new Vector2(0, -0.5f))) < weightRadius)
        {
				weightDrawning = true;
            pull = true;
            // Example: length 1.5 with the finger at y = -2 gives weightY 3.5, so moving the
            // finger to y = -2.5 targets a length of 1.0, which raises the weight.
            weightY = chainWeightLength - touch.y;
        }
        stopDownSound();
    }

    public override void OnTouchEnd(Vector2 worldPosition)
    {
		prevTouchPosition	= worldPosition;
		currTouchPosition	= worldPosition;
        pressed				= false;
			weightDrawning	= false;
        pull				= false;
		
		stopUpSound();
		playDownSound();
    }
	
	public static void setTouchCoords(Vector2 worldPosition)
	{
		touch				= worldPosition;
	}

    public virtual void SetCurrentLength(float length)
    {
        chainWeightLength = length;

        // Reaching the bottom ends the lowering sound, and reaching the top ends the lifting
        // sound.
        if (chainWeightLength > chainLength)
        {
            chainWeightLength = chainLength;
            stopDownSound();
        }
        if (chainWeightLength < 0)
        {
            chainWeightLength = 0;
            stopUpSound();
        }
				// The puller drops by the length the weight chain gives up: with chainLength 1.8,
				// length 0.6 and lengthKoef 4, the puller moves 4.8 below its default and the
				// weight hangs 2.4 below the pivot, which sits at the weight's default position.
				weightPullerSprite.SetLocalPosition2D(pullerDefaultPosition.x, pullerDefaultPosition.y - lengthKoef*(chainLength - chainWeightLength));
				pullerChainSprite.SetLocalPosition2D(pullerDefaultPosition.x, pullerDefaultPosition.y - lengthKoef*(chainLength - chainWeightLength));
				weightBodySprite.SetLocalPosition2D(0.0f, 0.0f - lengthKoef*(chainWeightLength));
				weightTopSprite.SetLocalPosition2D(0.0f, 0.0f - lengthKoef*(chainWeightLength));
				weightBottomSprite.SetLocalPosition2D(0.0f, 0.0f - lengthKoef*(chainWeightLength));
				weightChainSprite.SetLocalPosition2D(0.0f, 0.0f - lengthKoef*(chainWeightLength));
		
				ChainTransform.SetLocalPosition2D(weightDefaultPosition.x, weightDefaultPosition.y);
		
				// The angle is set absolutely each step: cos(swingCount) × swingAmplitude degrees
				// around the pivot.
				float swingAngle	= (Mathf.Cos(swingCount) * swingAmplitude);

				Vector3 eAngles		= ChainTransform.thisTransform.eulerAngles;
				eAngles.z			= swingAngle;
				ChainTransform.thisTransform.eulerAngles = eAngles;
				
				Vector3[] vertices					= (Vector3[])defaultVertices.Clone();
				
				// Only vertices 1 and 2 of the captured quad move up, stretching it by the current
				// length plus a 0.01 margin, times 1.05.
				for(int i = 1; i < 3; i++){
					vertices[i] += Vector3.up * (chainWeightLength + 0.01f) * 1.05f;
				}
				
				weightChainSprite.thisMeshFilter.mesh.vertices = vertices;
				
				vertices					= (Vector3[])defaultVertices.Clone();
				
				for(int i = 1; i < 3; i++){
					vertices[i] += Vector3.up * (chainLength - chainWeightLength + 0.01f) * 1.05f;
				}
				
				pullerChainSprite.thisMeshFilter.mesh.vertices = vertices;
				
				// The texture repeats in proportion to length so the links keep their size; a
				// length of 1.0 gives a v-scale of (1.0 + 0.24) × 4.2 = 5.208.
				weightChainSprite.thisMeshRenderer.material.mainTextureScale = new Vector2(1, (chainWeightLength+0.2f+0.04f)*4.2f);
				pullerChainSprite.thisMeshRenderer.material.mainTextureScale = new Vector2(1, (chainLength-chainWeightLength+0.2f+0.04f)*4.2f);

        // The rotor turns 120 degrees per unit of weight-chain length.
        float wRot = chainWeightLength * 120;
        Vector3 weightRot = weightRotorSprite.thisTransform.eulerAngles;
        weightRot.z = wRot;
        weightRotorSprite.thisTransform.eulerAngles = weightRot;
    }

    public virtual SpiderScript GetSpiderParams()
    {
        SpiderScript spider = gameManager.spider;
        // The body mesh's vertices are cloned only to get an array of matching size; the first
        // four entries become offsets of ±0.7 × spider radius in the order (-,-), (-,+), (+,+),
        // (+,-).
        spiderRadiusCorrection = (Vector3[])weightBodySprite.thisMeshFilter.mesh.vertices.Clone();
        float sR = spider.worldObjectRadius * 0.7f;
        spiderRadiusCorrection[0] = new Vector3(-sR, -sR, 0);
        spiderRadiusCorrection[1] = new Vector3(-sR, sR, 0);
        spiderRadiusCorrection[2] = new Vector3(sR, sR, 0);
        spiderRadiusCorrection[3] = new Vector3(sR, -sR, 0);
		return spider;
    }
	
	public virtual void DrawWeight()
	{
		// Follows the finger only when the target is below the length plus two drop steps, so the
		// finger can lift the weight but not push it down. Example: at length 1.0, a target of 0.9
		// is taken, but 1.2 is not, and the weight keeps falling.
		if (chainWeightLength + downSpeed * 2 > touch.y + weightY)
		{
			chainWeightLength	= touch.y + weightY;
			playUpSound();
		}
		else
			stopUpSound();
		
		// Moving beyond three grab radii clears the shared pull flag, but weightDrawning stays
		// set, so tracking continues until the touch ends.
		if(Vector2.Distance(touch, ((Vector2)pullerChainSprite.thisTransform.position + new Vector2(0, -0.5f))) > weightRadius*3)
			pull = false;
	}
	
	public virtual void SwingWeight()
	{
		// One cycle takes about 2π / 0.03 ≈ 209 steps, and the amplitude loses 0.2% per step: 2.6
		// degrees falls to about 0.96 after 500 steps.
		swingCount			+= swingSpeed;
		if(swingCount > Mathf.PI*2)
			swingCount		= 0;

		swingAmplitude		*= 0.998f;
	}
	
	public virtual void TuckWeight()
	{
		// A hit on edge 0–1 or 2–3 reflects the horizontal velocity and starts a 2.6-degree swing
		// at phase 3π/2 or π/2, where the cosine is zero, so the swing begins level and heads in
		// opposite directions for the two sides; any other edge reflects the vertical velocity.
		if (GFunc.IntersectLine(spiderPrev, spiderCurr, weightPts[0], weightPts[1]))
		{
			normal				= new Vector3(1,0,0);
			swingAmplitude		= 2.6f;
			swingCount			= Mathf.PI * 3f/2f;
		}
		else if (GFunc.IntersectLine(spiderPrev, spiderCurr, weightPts[2], weightPts[3]))
		{
			normal				= new Vector3(1,0,0);
			swingAmplitude		= 2.6f;
			swingCount			= Mathf.PI / 2f;
		}
		else
			normal				= new Vector3(0,1,0);

		
		Vector3 vF				= spider.thisRigidbody.velocity;
		// Example: velocity (3, -1) reflected about (1, 0, 0) becomes (-3, -1); its |x| of 3
		// exceeds 1.2, so the spider also switches to HeadStars.
		vF						= Vector3.Reflect(vF, normal);
		
		spider.thisRigidbody.isKinematic	= false;
		spider.thisRigidbody.velocity		= vF;
		spider.DestroyRope(0.3f);
		if (Mathf.Abs(spider.thisRigidbody.velocity.x) > 1.2f)
				spider.ChangeState(SpiderState.HeadStars);
		soundManager.PlaySound("weights_tuck", AudioSourceType.Sound, false);
	}
	
	public override void FixedUpdate()
	{
		if(!spider)
			spider				= GetSpiderParams();
		else if(!pause){
			if(weightDrawning)
				DrawWeight();
			SwingWeight();
			
			SetCurrentLength(chainWeightLength + downSpeed);

			// The spider's movement over the last step is the segment tested against the outline;
			// it updates during the countdown too, so the first test does not start from an old
			// position.
			spiderPrev				= spiderCurr;
			spiderCurr				= spider.thisTransform.position;
			
			// Corners are the body mesh's local vertices plus the radius offsets plus the body's
			// world position.
			weightPts				= (Vector3[])weightBodySprite.thisMeshFilter.mesh.vertices.Clone();
			
			for (int i=0; i<4; i++)
				weightPts[i]			= weightPts[i] + spiderRadiusCorrection[i] + weightBodySprite.thisTransform.position;
			

			if(gameStarted > 0){
				gameStarted--;
			}
			
			if(gameStarted == 0)
			if(	GFunc.IntersectLine(spiderPrev, spiderCurr, weightPts[0], weightPts[1]) && spiderPrev.x < weightPts[1].x ||
				GFunc.IntersectLine(spiderPrev, spiderCurr, weightPts[2], weightPts[3]) && spiderPrev.x > weightPts[3].x ||
				GFunc.IntersectLine(spiderPrev, spiderCurr, weightPts[1], weightPts[2]) && spiderPrev.y > weightPts[2].y ||
				GFunc.IntersectLine(spiderPrev, spiderCurr, weightPts[3], weightPts[0]) && spiderPrev.y < weightPts[0].y)
			{
				// Trace: a hit step tucks, sets connection and returns before the reset; the next
				// clear step still sees contact from that hit and only clears it; a second clear
				// step clears connection, so a new tuck needs two clear steps first.
				contact			= true;
				if(!connection){
					TuckWeight();
					connection	= true;
				}
					
				return;
				
			}
			
			if(!contact) connection	= false;
			contact				= false;
		}
	}
	
	public override void OnGamePause()
	{
		base.OnGamePause();
		stopUpSound();
		stopDownSound();
		// While paused, FixedUpdate skips all movement, so both sounds are stopped here.
		pause				= true;
	}
	
	public override void OnGameResume()
	{
		base.OnGameResume();
		pause				= false;
	}
	
	public override void OnGameReset()
	{
		base.OnGameReset();
		pressed 			= false;
		weightDrawning		= false;
		pull 				= false;
		gameStarted 		= 15;
		
		// A reset lowers the weight to within 0.7 of full length: with chainLength 1.8, any
		// shorter length becomes 1.1, while longer ones are kept.
		if(chainWeightLength < chainLength - 0.7f)
			chainWeightLength = chainLength - 0.7f;
		pause				= false;
		
		stopUpSound();
		stopDownSound();
	}
	
	public override void OnGameStart()
	{
		base.OnGameStart();
		gameStarted = 15;
		stopUpSound();
		stopDownSound();
		// A new game starts with the weight fully lowered and not swinging.
		chainWeightLength = chainLength;
		swingAmplitude 		= 0;
		pause				= false;
	}
}
