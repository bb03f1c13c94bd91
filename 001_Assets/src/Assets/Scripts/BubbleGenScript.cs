/*
 * Spawns a free-floating bubble at this object's position every genDelay seconds once the game has
 * started; ResetObject halts spawning until OnGameStart sets isActive again.
 */
using UnityEngine;

public class BubbleGenScript : SceneObjectScript 
{
    #region FIELDS
    [HideInInspector]
    public float genDelay = 0;
    
    private float currentGenTime = 0;
    #endregion

    #region Awake
    public override void Awake() 
    {
        base.Awake();
        ResetObject();
    }

    public override void ResetObject() 
    {
        base.ResetObject();

        isActive = false;
        currentGenTime = 0;
    }

    public override void OnGameStart() 
    {
        base.OnGameStart();
        isActive = true;
    }
    #endregion

    #region Update
    public override void Update() 
    {
        if (isPause) return;

        if (enable && isActive && sceneObjectState == SceneObjectState.Update)
        {
            currentGenTime += Time.deltaTime;
            
            if (currentGenTime > genDelay)
            {
                // Subtracting instead of zeroing keeps the overshoot: with genDelay 2 and 2.05
                // accumulated, the next interval starts at 0.05.
                currentGenTime -= genDelay;

                BubbleScript bubble = gameManager.AddSceneObject(typeof(BubbleScript), position2D.x, position2D.y, 
                    60, 60, 0.5f, 0.5f,	0, 255 - 7) as BubbleScript;
                
                // Starting and freeing the bubble at once unlocks it, so it rises on its own.
                bubble.OnGameStart();
                bubble.MakeFree();
            }
        }
    }
    #endregion
}
