/*
 * Base behaviour for game objects. Awake caches the transform and sets enable to true, so
 * overrides must call base.Awake before using thisTransform.
 */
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
        // With an argument this resolves to UnityEngine.Object.Destroy, not this parameterless
        // virtual method, so there is no recursion.
        Destroy(gameObject);
    }
}
