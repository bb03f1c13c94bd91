/*
 * Bounces the spider off a trampoline surface. SetReflectDirection builds the surface segment from
 * the object's rotation and position, and it must run before FixedUpdate can detect hits. Each
 * physics step, FixedUpdate tests a segment from the spider's position back along its last move
 * against that surface. On a crossing where the spider moves against the normal, its velocity is
 * reflected and boosted, and a sound and animation play. The contact counter blocks another bounce
 * until the spider has spent two steps off the surface.
 */
using UnityEngine;

public class BatutScript : SceneObjectScript 
{
    #region FIELDS	
    private AnimSpriteScript BatutSprite;

    private SpiderScript spider;

    private byte contact = 0;
    
    private Vector2[] side;

    private float scale = 0.95f;

    private Vector3 normal = new Vector3(0, 1);

    public float elasticity = 1;

    [System.NonSerialized]
    [HideInInspector]
    private static float powerIncrease = 1.20f;

    #endregion

    #region AWAKE
    public override void Awake() 
    {
        base.Awake();
        texturePath = "Texture/Game/";

        BatutSprite = this.AddSprite(typeof(AnimSpriteScript), "batut", 0.5f, 0.5f, 253) as AnimSpriteScript;
        BatutSprite.playbackMethod = PlaybackMethod.FirstToLastAndBack;
        BatutSprite.SetAnimInfo(128, 50, 1, 5, 0.01f);
        BatutSprite.currentFrame = 5;
        BatutSprite.playOnce = true;

        normal = new Vector3(0, 1);

        side = new Vector2[2] {new Vector3(1, 0), new Vector3(-1, 0)};
        
        contact = 0;
    }

    public virtual void SetReflectDirection() 
    {
        Quaternion q = Quaternion.AngleAxis(thisTransform.eulerAngles.z, Vector3.forward);
        
        // The stored normal is rotated in place, so each call turns it further from its current
        // direction.
        normal = q * normal;

        side[0] = new Vector3(1, 0);
        side[1] = new Vector3(-1, 0);

        //sides

        for (int i = 0; i < 2; i++) {
            side[i] = q * side[i];
            // Each end lies 0.95 units along the rotated x axis on either side of the object's
            // position.
            side[i] = thisTransform.position + (Vector3)(side[i] * scale);
        }    
    }

    public virtual void setElasticity(float newValue)
    {
        // This is a linear map that keeps 1 at 1: an input of 2 gives 2.55, and 0 gives -0.55.
        elasticity = (newValue - 1) * 1.55f + 1;
    }

    public override void SetContentSize(float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio) 
    {
        base.SetContentSize(contentWidth, contentHeight, screenSize, orthoSize, screenRatio);
        
        if (BatutSprite)
        {
            BatutSprite.SetContentSize2D(contentWidth * 0.8f, contentHeight * 0.8f);
            BatutSprite.SetLocalPosition2D(0, 2 * contentHeight / 40f);
        }
    }
    #endregion

    #region UPDATE
    public override void FixedUpdate() 
    {
        if (!spider)
            spider = gameManager.spider; 
        else 
        {
            Vector2 A = spider.thisTransform.position;
            // This stretches the test segment back two steps so fast moves still cross the line.
            // For example, A=(0,0) and a previous position of (0,1) give B=(0,2).
            Vector2 B = A - (A - spider.prevPosition) * 2;

            if (GFunc.IntersectLine(side[0], side[1], A, B) && spider.state != SpiderState.ElectricShock) 
            {				
                if (contact == 0) 
                {					
                    // This counts down one per step without a crossing, so a bounce needs two
                    // clear steps first.
                    contact = 2;

                    // A-B points along the motion, so a negative dot means the spider is moving
                    // against the normal, onto the top face.
                    if (Vector2.Dot(normal, A - B) < 0)
                    {
                        //impuls cause it's not kinematic
                        Vector3 v = spider.thisRigidbody.velocity;
                        v = Vector3.Reflect(v * elasticity * powerIncrease, normal);

                        //need it, cause it can have old v value as direction
                        spider.thisRigidbody.isKinematic = false;
                        spider.thisRigidbody.velocity = v;

                        soundManager.PlaySound("batut", AudioSourceType.Sound, false);
                        BatutSprite.PlayAnim();
                    }
                }
            }
            else if (contact > 0)
            {
                contact--;
            }
        }
    }
    #endregion

    #region TOUCH
    #endregion

    #region GAME ACTIONS	
    public override void OnGameReset() 
    {
        base.OnGameReset();
        
        BatutSprite.StopAnim();        

        SetEnable(true);
    }

    public override void OnGameStart() 
    {
        base.OnGameStart();
    }
    #endregion
}
