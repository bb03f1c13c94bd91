using System;
using UnityEngine;

[Serializable]
public class GameEntityScript : MonoBehaviour
{
    [HideInInspector]
    public Transform thisTransform;

	// Управление активностью
    [HideInInspector]
    public bool enable;

    public virtual void Awake()
    {
        thisTransform = transform;
        enable = true;
    }

    public virtual void Update()
    { }

    public virtual void FixedUpdate()
    { }

	// Уничтожение объекта
    public virtual void Destroy()
    {
        Destroy(gameObject);
    }

	// Интерфейс 2D-объекта, реализован в Object2DScript
    public virtual void SetEnable(bool value) { }
    public virtual void SetVisible(bool value) { }
    public virtual void SetObjectVisible(bool value) { }
    public virtual void SetRotation2D(float newRotation2D) { }
    public virtual void OnChangeScreenSize() { }
    public virtual void SetWorldPosition2D(float positionX, float positionY) { }
    public virtual void SetWorldPosition2D(Vector2 objectPosition) { }
    public virtual void SetWorldLocalPosition2D(float positionX, float positionY) { }
    public virtual void SetWorldLocalPosition2D(Vector2 objectPosition) { }
    public virtual void SetPosition2D(float positionX, float positionY) { }
    public virtual void SetPosition2D(Vector2 objectPosition) { }
    public virtual void SetLocalPosition2D(float positionX, float positionY) { }
    public virtual void SetLocalPosition2D(Vector2 objectPosition) { }
    public virtual void SetNormalizePosition2D(float positionX, float positionY) { }
    public virtual void SetNormalizeLocalPosition2D(float positionX, float positionY) { }
    public virtual void SetContentSize(float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio) { }
    public virtual void SetContentSize2D(float contentWidth, float contentHeight) { }
    public virtual void SetContentSize2D(Vector2 objectContentSize) { }
    public virtual void SetNormalizeContentSize2D(float contentWidth, float contentHeight) { }
    public virtual void SetNormalizeRelativeContentSize2D(float contentWidth, float contentHeight) { }
    public virtual void SetRelativeWidthFromTexture() { }
    public virtual void SetScale(float value) { }
    public virtual void SetScaleX(float value) { }
    public virtual void SetScaleY(float value) { }
    public virtual float GetZFromByte(byte b) { return 0; }
    public virtual float GetZFromByteForChild(byte b) { return 0; }
    public virtual void SetZOrder(byte value) { }
    public virtual byte GetZOrder() { return 0; }
    public virtual void SetGroup(int value) { }
    public virtual void SetLayer(int value) { }
    public virtual void SetAnchorPoint(float pointX, float pointY) { }
    public virtual Vector2 GetGlobalScale() { return Vector2.one; }
    public virtual Rect GetWorldRect() { return new Rect(); }
    public virtual Component AddObjectWithComponent(Type componentType) { return null; }
    public virtual Object2DScript AddObjectWithScript(Type scriptType, bool isGUI) { return null; }
}
