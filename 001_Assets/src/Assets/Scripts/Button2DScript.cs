/*
 * Turns a held touch or mouse press into click events for a visible, enabled 2D sprite button.
 * Each Update polls CrossPlatform input. The first held frame hit-tests the touch against the
 * world rect and fires OnTouchBegan. The first frame without input fires OnTouchEnded, and if the
 * press began and ended inside the rect without drifting too far, it passes the button to
 * inputHandler.OnClick. A press that starts while the button is hidden or disabled is ignored
 * until it is released.
 */
using System;
using UnityEngine;

[Serializable]
public class Button2DScript : Sprite2DScript
{
    [HideInInspector]
    public int index = 0;
    [HideInInspector]
    public bool pressedInRect = false;
    /// <summary>
    /// Click-drift tolerance in screen units; values of 10 or below fall back to 30, so 5 gives 30
    /// and 40 gives 40.
    /// </summary>
    public   float shiftKoef;
    [HideInInspector]
    public InputHandlerScript inputHandler;
    private Vector3 lastScreenTouchPosition;
    private Vector2 pressedPoint;
    private bool pressed = false;
    private bool pressedOnInactive = false;

    public virtual void OnTouchBegan()
    { }

    public virtual void OnTouchEnded()
    { }

    public override void Update()
    {
        if (enable && visible)
        {
            base.Update();
            Vector2 worldPosition = new Vector2();
            if (CrossPlatform.GetInput())
            {
                if (!pressedOnInactive)
                {
                    // Refreshed on every held frame because the release frame reads no position;
                    // the release test uses the last held point.
                    lastScreenTouchPosition = CrossPlatform.GetFirstTouchPosition();
                    if (!pressed)
                    {
                        pressed = true;
                        worldPosition = Screen2D.ScreenToWorldFromCam(new Vector2(lastScreenTouchPosition.x, lastScreenTouchPosition.y));
                        if (GetWorldRect().Contains(worldPosition))
                        {
                            pressedInRect = true;
                            pressedPoint = lastScreenTouchPosition;
                            OnTouchBegan();
                        }
                    }
                }
            }
            else
            {
                float shiftDist = 30.0f;
                if (shiftKoef > 10)
                    shiftDist = shiftKoef;
                if (pressed)
                {
                    if (inputHandler && pressedInRect)
                    {
                        worldPosition = Screen2D.ScreenToWorldFromCam(new Vector2(lastScreenTouchPosition.x, lastScreenTouchPosition.y));
                        if (GetWorldRect().Contains(worldPosition))
                        {
                            if (Vector2.Distance(pressedPoint, lastScreenTouchPosition) < shiftDist)
                                inputHandler.OnClick(this);
                        }
                    }
                    OnTouchEnded();
                    pressed = false;
                    pressedInRect = false;
                }
                pressedOnInactive = false;
            }
        }
        else
        {
            if (!pressedOnInactive && CrossPlatform.GetInput())
                pressedOnInactive = true;
        }
    }
}
