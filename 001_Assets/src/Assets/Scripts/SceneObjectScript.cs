/*
 * Base for level objects. It adds sprite children, keeps a collision radius and a rotated world
 * rectangle, and turns game events into state changes and virtual hooks. ApplyObjectEvent is the
 * entry point: for reset, catch and end it sets sceneObjectState before the hook, while GameStart
 * leaves that to the base OnGameStart. RectContainWorldPoint sees the rectangle only as of the
 * last SetLocalRect or UpdateRect.
 */
using System;
using UnityEngine;

[Serializable]
public class SceneObjectScript : Object2DScript
{
    [HideInInspector]
    public GameManagerScript gameManager;
    [HideInInspector]
    public SoundManagerScript soundManager;

	// Папка текстур для AddSprite
    [HideInInspector]
    public string texturePath;

    [HideInInspector]
    public bool isActive;
    [HideInInspector]
    public bool isPause;
    [HideInInspector]
    public SceneObjectState sceneObjectState;

	// Уничтожать при перезапуске уровня
    [HideInInspector]
    public bool destroyOnReloadLevel = true;

	// Положение при загрузке уровня
    [HideInInspector]
    public Vector3 initPosition;

	// Радиус объекта в мировых координатах
    [HideInInspector]
    public float worldObjectRadius;

	// Вершины прямоугольника: локальные и в мировых координатах
    [HideInInspector]
    public Vector2[] localRectVertex = new Vector2[4];
    [HideInInspector]
    public Vector2[] localScaleRectVertex = new Vector2[4];

    public override void Awake()
    {
        base.Awake();
        soundManager = SoundManagerScript.GetInstance();
    }

	// Создание дочернего спрайта
    public Sprite2DScript AddSprite(Type spriteType, string texName, float anchorX, float anchorY, byte z)
    {
        Sprite2DScript sprite = AddObjectWithScript(spriteType, false) as Sprite2DScript;
        sprite.SetTransparent(true);
        // A null texName leaves the sprite untextured; otherwise the texture is looked up in
        // texturePath, which must be set before this call.
        if (texName != null)
            sprite.SetTexture(texName, texturePath);
        sprite.SetAnchorPoint(anchorX, anchorY);
        sprite.SetZOrder(z);
        return sprite;
    }

	// Радиус по умолчанию - половина ширины
    public override void SetContentSize(float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio)
    {
        base.SetContentSize(contentWidth, contentHeight, screenSize, orthoSize, screenRatio);
        // The radius follows the new width, so a world width of 2 gives 1. This replaces any
        // radius set by SetObjectRadius.
        worldObjectRadius = worldContentSize.x * 0.5f;
    }

	// Радиус в пикселях исходного экрана
    public void SetObjectRadius(float radius)
    {
        // The radius is in design-screen pixels: with a height of 480 and an orthographic size of
        // 5, 48 pixels become 1 world unit.
        worldObjectRadius = Screen2D.OriginScreenToWorld(radius);
    }

    public void SetLocalRect(Vector2 v0, Vector2 v1, Vector2 v2, Vector2 v3)
    {
        localRectVertex = new Vector2[] { v0, v1, v2, v3 };
        UpdateRect();
    }

    public void UpdateRect()
    {
        // Each world vertex is the current position plus the local vertex turned by rotation2D
        // degrees. For example, local (1,0) at 90 degrees with position (2,3) gives (2,4).
        for (int i = 0; i < 4; i++)
            localScaleRectVertex[i] = (Vector2)thisTransform.position + GFunc.RotateByAngle(localRectVertex[i], rotation2D);
    }

	// Точка внутри прямоугольника: по одну сторону от всех сторон
    public bool RectContainWorldPoint(Vector2 point)
    {
        // Inside a convex quad every edge's cross product has the same sign, whatever the winding,
        // and a zero (on an edge) counts as inside. For square (0,0),(1,0),(1,1),(0,1) and point
        // (2,0.5), edges give 0.5 then -1, so the point is outside. Before SetLocalRect all
        // vertices are zero, so every point counts as inside.
        bool left = false, right = false;
        for (int i = 0; i < 4; i++)
        {
            Vector2 a = localScaleRectVertex[i], b = localScaleRectVertex[(i + 1) % 4];
            float cross = (b.x - a.x) * (point.y - a.y) - (b.y - a.y) * (point.x - a.x);
            left |= cross > 0;
            right |= cross < 0;
        }
        return !(left && right);
    }

	// События игры
    public void ApplyObjectEvent(SceneObjectEvent sceneObjectEvent)
    {
        // LevelLoaded resets without changing the state, while GameReset also returns it to Init.
        // Any value not listed does nothing.
        switch (sceneObjectEvent)
        {
            case SceneObjectEvent.LevelLoaded:
                ResetObject();
                OnLevelLoaded();
                break;
            case SceneObjectEvent.GameStart:
                OnGameStart();
                break;
            case SceneObjectEvent.GameReset:
                sceneObjectState = SceneObjectState.Init;
                ResetObject();
                OnGameReset();
                break;
            case SceneObjectEvent.GamePause:
                OnGamePause();
                break;
            case SceneObjectEvent.GameResume:
                OnGameResume();
                break;
            case SceneObjectEvent.CatchFly:
                sceneObjectState = SceneObjectState.End;
                OnCatchFly();
                break;
            case SceneObjectEvent.GameEnd:
                sceneObjectState = SceneObjectState.End;
                OnGameEnd();
                break;
        }
    }

    public virtual void OnLevelLoaded() { }
    public virtual void OnGameStart()
    {
        sceneObjectState = SceneObjectState.Update;
    }

    public virtual void OnGameReset()
    {
        // initPosition is the origin if it was never assigned.
        SetWorldPosition2D(initPosition);
    }

    public virtual void OnGamePause()
    {
        // Only sets the flag; nothing in this class stops updates while paused.
        isPause = true;
    }

    public virtual void OnGameResume()
    {
        isPause = false;
    }

    public virtual void OnGameEnd() { }
    public virtual void OnCatchFly() { }
    public virtual void OnDestruction() { }
    /// <summary>
    /// Runs before OnLevelLoaded and OnGameReset.
    /// </summary>
    public virtual void ResetObject() { }
    public virtual void OnTouchBegan(Vector2 worldPosition) { }
    public virtual void OnTouchEnd(Vector2 worldPosition) { }

    public void DestroyAsSceneObject()
    {
        OnDestruction();
        Destroy(gameObject);
    }

	// Уничтожение с удалением из списка менеджера
    public override void Destroy()
    {
        // Unity's bool test on an Object is false both for null and for a destroyed object, so no
        // unlink is tried in either case.
        if (gameManager)
            gameManager.RemoveLink(this);
        DestroyAsSceneObject();
    }
}
