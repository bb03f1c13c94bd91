/*
 * Gives a 2D scene object a Rigidbody and BoxCollider that can be switched between simulated and
 * frozen. Switching cascades through SetPhysicalActive to every PhysicalObject2DScript in the
 * hierarchy below. Disabling or pausing records the prior state so that enabling or resuming can
 * restore it, and the body's velocities are carried across a pause. The collider is resized
 * whenever the content size or anchor changes.
 */
using System;
using UnityEngine;

[Serializable]
public class PhysicalObject2DScript : SceneObjectScript
{
	// Тверое тело
    [HideInInspector]
    public Rigidbody thisRigidbody;
    [HideInInspector]
    public BoxCollider thisBoxCollider;

    // Кинематика активна
    [HideInInspector]
    public bool physicalActive = false;

    private bool wasPhysicalActive = false;
    private bool wasPhysicalActiveBeforePause = false;
    private Vector3 oldVelocity;
    private Vector3 oldAngularVelocity;

	// инициализация физ. объекта
    public override void Awake()
    {
        base.Awake();

        isGUIObject = false;
        thisRigidbody = (Rigidbody)gameObject.AddComponent(typeof(Rigidbody));
        thisBoxCollider = (BoxCollider)gameObject.AddComponent(typeof(BoxCollider));
        // Motion stays in the XY plane and rotation only about Z, as a 2D object needs.
        thisRigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
    }

    override public void SetEnable(bool value)
    {
        base.SetEnable(value);
        if (enable)
        {
            if (wasPhysicalActive)
                SetPhysicalActive(true);
        }
        else
        {
            // Remembered before deactivating, since SetPhysicalActive(false) overwrites
            // physicalActive.
            wasPhysicalActive = physicalActive;
            SetPhysicalActive(false);
        }
    }

    virtual public void SetPhysicalActive(bool value)
    {
        Component[] itemArray = gameObject.GetComponentsInChildren(typeof(PhysicalObject2DScript));
        foreach (Component item in itemArray)
        {
            ((PhysicalObject2DScript)item).SetObjectPhysicalActive(value);
        }
    }

    virtual public void SetObjectPhysicalActive(bool value)
    {
        physicalActive = value;
        // Inactive bodies become kinematic triggers: they stop being simulated and no longer block
        // other colliders.
        thisRigidbody.isKinematic = !value;
        thisBoxCollider.isTrigger = !value;
        if (value)
            thisRigidbody.WakeUp();
    }

	// Обновление коллайдера
    virtual public void UpdateCollider()
    {
        float posX = -worldContentSize.x * anchorPoint.x;
        float posY = -worldContentSize.y * anchorPoint.y;
        // Centers the box on the content relative to the anchor: size 2×1 with anchor (0,0) gives
        // center (1, 0.5), and anchor (0.5,0.5) gives (0,0).
        thisBoxCollider.center = new Vector3(posX + worldContentSize.x * 0.5f, posY + worldContentSize.y * 0.5f, 0);
        thisBoxCollider.size = new Vector3(worldContentSize.x, worldContentSize.y, 0.1f);
    }

    override public void SetContentSize2D(float contentWidth, float contentHeight)
    {
        base.SetContentSize2D(contentWidth, contentHeight);
        UpdateCollider();
    }

    override public void SetAnchorPoint(float pointX, float pointY)
    {
        base.SetAnchorPoint(pointX, pointY);
        UpdateCollider();
    }

    override public void OnGamePause()
    {
        base.OnGamePause();
        wasPhysicalActiveBeforePause = physicalActive;
        oldVelocity = thisRigidbody.velocity;
        oldAngularVelocity = thisRigidbody.angularVelocity;
        SetPhysicalActive(false);
    }

    override public void OnGameResume()
    {
        base.OnGameResume();
        if (wasPhysicalActiveBeforePause)
        {
            SetPhysicalActive(true);
            // Velocities are restored after the body is made non-kinematic again, so they apply to
            // a simulated body.
            thisRigidbody.velocity = oldVelocity;
            thisRigidbody.angularVelocity = oldAngularVelocity;
        }
    }
}
