/*
 * Places a 2D object in the scene from screen-space values by turning pixel positions and sizes
 * into world units through Screen2D. A GUI object uses the current screen and camera, and any
 * other object uses the stored origin screen size. The requested screen values are kept in
 * position2D and contentSize, so OnChangeScreenSize can apply them again after a resize.
 * Visibility, group and layer are pushed down to child objects. A byte z-order becomes a small z
 * offset, and children are created through AddObjectWithComponent or AddObjectWithScript.
 */
using System;
using UnityEngine;

[Serializable]
public class Object2DScript : GameEntityScript
{

	// Положение объекта
    [HideInInspector]
    public Vector2 position2D;
    [HideInInspector]
    public Vector2 localPosition2D;
	
	// Угол объекта
    [HideInInspector]
    public float rotation2D;
	
	// Видимость объекта
    [HideInInspector]
    public bool visible;
	
	// Якорная точка объекта
    [HideInInspector]
    public Vector2 anchorPoint;
	
	// Размер объекта
    [HideInInspector]
    public Vector2 contentSize;
	
	// Размер объекта в мировых координатах
    [HideInInspector]
    public Vector2 worldContentSize;
	
	// Масштабирование объекта
    [HideInInspector]
    public Vector2 contentScale;
	
	// Значение Z
    [HideInInspector]
    public byte zOrder;
	
	// Номер группы
    [HideInInspector]
    public int group;
	
	// Отображается объект в пространстве GUI или на сцене
    public bool isGUIObject;

    /// <summary>
    /// Visibility saved by SetEnable(false), so enabling again restores it instead of always
    /// showing the object.
    /// </summary>
    public bool wasVisible = false;
    [HideInInspector]
    public TextureFactory textureFactory;

    // инициализация 
    public override void Awake()
    {
        // Objects start visible, in GUI space and at unit scale; creators such as
        // AddObjectWithScript overwrite isGUIObject afterwards.
        base.Awake();
        visible = true;
        isGUIObject = true;
        contentScale = Vector2.one;
        textureFactory = TextureFactory.GetInstance();
    }

	// Управление активностью
    virtual public void SetEnable(bool value)
    {
        if (value)
        {
            // enable is set before SetVisible, which does nothing while the object is disabled.
            enable = value;
            if (wasVisible)
                SetVisible(true);
        }
        else
        {
            // On disabling, the visibility is saved and the object hidden while enable is still
            // true; reversing these steps would leave it visible.
            wasVisible = visible;
            SetVisible(false);
            enable = value;
        }
    }

	// Управление видимостью
    virtual public void SetVisible(bool value)
    {
        if (enable)
        {
            // The search includes this object itself and inactive children, so the whole subtree
            // gets the same visible flag.
            Component[] itemArray = gameObject.GetComponentsInChildren(typeof(Object2DScript), true);
            foreach (Component item in itemArray)
            {
                ((Object2DScript)item).SetObjectVisible(value);
            }
        }
    }
	
	// Управление видимостью текущего объекта
    virtual public void SetObjectVisible(bool value)
    {
        visible = value;
    }

	// Установка поворота объекта по оси Z
    virtual public void SetRotation2D(float newRotation2D)
    {
        rotation2D = newRotation2D;
        Vector3 angles = thisTransform.localEulerAngles;
        angles.z = newRotation2D;
        thisTransform.localEulerAngles = angles;
    }

	// Событие смены размеров экрана
    virtual public void OnChangeScreenSize()
    {
        // Reapplying the stored screen-space values recomputes the world position and the world
        // size for the new screen.
        SetPosition2D(position2D.x, position2D.y);
        SetContentSize2D(contentSize.x, contentSize.y);
    }

	// Установка положения объекта
    virtual public void SetWorldPosition2D(float positionX, float positionY)
    {
        Vector3 worldPosition = thisTransform.position;
        worldPosition.x = positionX;
        worldPosition.y = positionY;
        thisTransform.position = worldPosition;
    }

	// Установка положения объекта
    virtual public void SetWorldPosition2D(Vector2 objectPosition)
    {
        SetWorldPosition2D(objectPosition.x, objectPosition.y);
    }

	// Установка положения объекта
    virtual public void SetWorldLocalPosition2D(float positionX, float positionY)
    {
        Vector3 worldLocalPosition = thisTransform.localPosition;
        worldLocalPosition.x = positionX;
        worldLocalPosition.y = positionY;
        thisTransform.localPosition = worldLocalPosition;
    }
	
	// Установка положения объекта
    virtual public void SetWorldLocalPosition2D(Vector2 objectPosition)
    {
        SetWorldLocalPosition2D(objectPosition.x, objectPosition.y);
    }
	
	// Установка положения объекта
    virtual public void SetPosition2D(float positionX, float positionY)
    {
        // The screen value is kept in position2D before conversion, so later recomputations start
        // from the pixels that were asked for.
        position2D = new Vector2(positionX, positionY);
        Vector2 worldPosition = new Vector2();
        if (isGUIObject)
            worldPosition = Screen2D.ScreenToWorldFromCam(position2D);
        else
            worldPosition = Screen2D.OriginScreenToWorld(position2D);
        SetWorldPosition2D(worldPosition.x, worldPosition.y);
    }

	// Установка положения объекта в экранных координатах
    virtual public void SetPosition2D(Vector2 objectPosition)
    {
        SetPosition2D(objectPosition.x, objectPosition.y);
    }

	// Установка положения объекта в экранных координатах
    virtual public void SetLocalPosition2D(float positionX, float positionY)
    {
        localPosition2D = new Vector2(positionX, positionY);
        Vector2 worldPosition = new Vector2();
        // A GUI local position uses ScreenToWorld rather than the camera-based conversion used for
        // absolute positions.
        if (isGUIObject)
            worldPosition = Screen2D.ScreenToWorld(localPosition2D);
        else
            worldPosition = Screen2D.OriginScreenToWorld(localPosition2D);
        SetWorldLocalPosition2D(worldPosition.x, worldPosition.y);
        // position2D is then rebuilt from the resulting world position, so it stays the object's
        // absolute screen position after moving it locally.
        if (isGUIObject)
            position2D = Screen2D.WorldToScreenFromCam(new Vector2(thisTransform.position.x, thisTransform.position.y));
        else
            position2D = Screen2D.OriginWorldToScreen(new Vector2(thisTransform.position.x, thisTransform.position.y));
    }
	
	// Установка положения объекта в экранных координатах
    virtual public void SetLocalPosition2D(Vector2 objectPosition)
    {
        SetLocalPosition2D(objectPosition.x, objectPosition.y);
    }
	
	// Установка нормализованного положения
    virtual public void SetNormalizePosition2D(float positionX, float positionY)
    {
        // Fractions are scaled by the matching screen size: 0.5, 0.5 on a 1024x768 screen becomes
        // 512, 384.
        if (isGUIObject)
            SetPosition2D(Screen.width * positionX, Screen.height * positionY);
        else
            SetPosition2D(Screen2D.originScreenSize.x * positionX, Screen2D.originScreenSize.y * positionY);
    }

	// Установка нормализованного положения
    virtual public void SetNormalizeLocalPosition2D(float positionX, float positionY)
    {
        if (isGUIObject)
            SetLocalPosition2D(Screen.width * positionX, Screen.height * positionY);
        else
            SetLocalPosition2D(Screen2D.originScreenSize.x * positionX, Screen2D.originScreenSize.y * positionY);
    }

	// Установка размера с более полными параметрами
    virtual public void SetContentSize(float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio)
    {
        contentSize = new Vector2(contentWidth, contentHeight);
        // The pixel fraction is scaled to the view height of twice the orthographic size, then by
        // the ratio for width: 200 of 800 pixels, size 5 and ratio 1.5 give 3.75 units.
        worldContentSize.x = contentWidth / screenSize.x * (orthoSize * 2.0f) * screenRatio;
        worldContentSize.y = contentHeight / screenSize.y * (orthoSize * 2.0f);
    }

	// Установка размера
    virtual public void SetContentSize2D(float contentWidth, float contentHeight)
    {
        if (isGUIObject)
            SetContentSize(contentWidth, contentHeight, new Vector2(Screen.width, Screen.height), Screen2D.orthographicSize, Screen2D.GetScreenRatio());
        else
            SetContentSize(contentWidth, contentHeight, Screen2D.originScreenSize, Screen2D.originOrthographicSize, Screen2D.GetOriginScreenRatio());
    }

	// Установка размера
    virtual public void SetContentSize2D(Vector2 objectContentSize)
    {
        SetContentSize2D(objectContentSize.x, objectContentSize.y);
    }
	
	// Установка нормализованного размера
    virtual public void SetNormalizeContentSize2D(float contentWidth, float contentHeight)
    {
        if (isGUIObject)
            SetContentSize2D(Screen.width * contentWidth, Screen.height * contentHeight);
        else
            SetContentSize2D(Screen2D.originScreenSize.x * contentWidth, Screen2D.originScreenSize.y * contentHeight);
    }

	// Установка нормализованно-относительного размера
    virtual public void SetNormalizeRelativeContentSize2D(float contentWidth, float contentHeight)
    {
        // Dividing the width by the ratio makes equal arguments cover equal world lengths on both
        // axes; the height is passed through unchanged.
        if (isGUIObject)
            SetNormalizeContentSize2D(contentWidth / Screen2D.GetScreenRatio(), contentHeight);
        else
            SetNormalizeContentSize2D(contentWidth / Screen2D.GetOriginScreenRatio(), contentHeight);
    }

	// Установка ширины - только для спрайтов
    virtual public void SetRelativeWidthFromTexture()
    { }

	// Установка масштаба
    virtual public void SetScale(float value)
    {
        contentScale = new Vector2(value, value);
        Vector3 scale = thisTransform.localScale;
        scale.x = value;
        scale.y = value;
        thisTransform.localScale = scale;
    }

	// Установка масштаба по оси X
    virtual public void SetScaleX(float value)
    {
        contentScale.x = value;
        Vector3 scale = thisTransform.localScale;
        scale.x = value;
        thisTransform.localScale = scale;
    }

	// Установка масштаба по оси Y
    virtual public void SetScaleY(float value)
    {
        contentScale.y = value;
        Vector3 scale = thisTransform.localScale;
        scale.y = value;
        thisTransform.localScale = scale;
    }

	// Получение z-координаты для объекта по координате 
    virtual public float GetZFromByte(byte b)
    {
        // The byte becomes the converted value divided by 255, so the z offsets of all 256 orders
        // lie within one unit.
        return GFunc.toFloat(b) / 255 ;
    }
	
	// Получение z-координаты для объекта по координате 
	virtual public float GetZFromByteForChild(byte b)
    {
        // A child is moved one unit below its byte value: with 254, as AddObjectWithScript uses,
        // its local z is 254/255 - 1, just under zero.
        return GetZFromByte(b) - 1.0f;
    }

	// Установка Z-координаты
    virtual public void SetZOrder(byte value)
    {
        zOrder = value;
        Vector3 localPosition = thisTransform.localPosition;
        // The rule depends on the parent at the time of the call, so re-parenting afterwards
        // leaves the old z in place.
        if (thisTransform.parent)
            localPosition.z = GetZFromByteForChild(value);
        else
            localPosition.z = GetZFromByte(value);
        thisTransform.localPosition = localPosition;
    }

	// Получение Z-координаты
    virtual public byte GetZOrder()
    {
        return zOrder;
    }

	// Установка номера группы
    virtual public void SetGroup(int value)
    {
        // Without the include-inactive flag, Unity returns only active children here, unlike in
        // SetVisible, and this object is included.
        Component[] itemArray = gameObject.GetComponentsInChildren(typeof(Object2DScript));
        foreach (Component item in itemArray)
        {
            ((Object2DScript)item).group = value;
        }
    }

	// Установка номера слоя
    virtual public void SetLayer(int value)
    {
        Component[] itemArray = gameObject.GetComponentsInChildren(typeof(Object2DScript));
        foreach (Component item in itemArray)
        {
            item.gameObject.layer = value;
        }
    }

	// Установка точки привязки контента к объекту
    virtual public void SetAnchorPoint(float pointX, float pointY)
    {
        anchorPoint = new Vector2(pointX, pointY);
    }
	
	// Получить глобальный размер объекта учитывая scale каждого объект
    virtual public Vector2 GetGlobalScale()
    {
        Vector2 global = thisTransform.localScale;
        // Only x and y scales are multiplied up the parent chain; any rotations are ignored.
        for (Transform current = thisTransform.parent; current != null; current = current.parent)
        {
            global.x = global.x * current.localScale.x;
            global.y = global.y * current.localScale.y;
        }
        return global;
    }

	// Получить положение объекта с его размером в мировых координатах
    virtual public Rect GetWorldRect()
    {
        Rect objectRect = new Rect();
        Vector2 globalScale = GetGlobalScale();
        objectRect.width = worldContentSize.x * globalScale.x;
        objectRect.height = worldContentSize.y * globalScale.y;
        // The anchor is a fraction of the size: with a width of 4, an anchor of 0.5 and x at 10,
        // the rectangle starts at 8.
        objectRect.x = thisTransform.position.x - objectRect.width * anchorPoint.x;
        objectRect.y = thisTransform.position.y - objectRect.height * anchorPoint.y;
        return objectRect;
    }

	// Создание потомка с заданным компонентом Unity
    virtual public Component AddObjectWithComponent(Type componentType)
    {
        GameObject objWithComponent = new GameObject();
        objWithComponent.layer = gameObject.layer;
        // The new object takes the parent's layer and is parented before the component is added.
        objWithComponent.transform.parent = thisTransform;
        return objWithComponent.AddComponent(componentType);
    }

	// Создание потомка с заданным скриптом
    virtual public Object2DScript AddObjectWithScript(Type scriptType, bool isGUI)
    {
        // scriptType must derive from Object2DScript, or the cast gives null and the next line
        // throws. The child's Awake has already run inside AddComponent, so the values below
        // replace its defaults.
        Object2DScript childScript = AddObjectWithComponent(scriptType) as Object2DScript;
        childScript.group = group;
        childScript.isGUIObject = isGUI;
        // The child has just been parented, so it takes the child z rule.
        childScript.SetZOrder(254);
        return childScript;
    }
}
