/*
 * Gives sprite buttons a pressed-state look: on touch start every Sprite2DScript on this object
 * and its children is tinted half gray through its material's _Color, and touch end restores
 * white.
 */
using System;
using UnityEngine;

[Serializable]
public class GameButtonScript : Button2DScript
{
    public override void Awake()
    {
        base.Awake();
        SetTransparent(true);
    }

    override public void OnTouchBegan()
    {
        base.OnTouchBegan();
        // GetComponentsInChildren includes this object's own sprite, so the button itself is
        // tinted too.
        Component[] itemArray = gameObject.GetComponentsInChildren(typeof(Sprite2DScript));
        foreach (Component item in itemArray)
        {
            ((Sprite2DScript)item).thisMeshRenderer.material.SetColor("_Color", new Color(0.5f, 0.5f, 0.5f, 1.0f));
        }
    }

    override public void OnTouchEnded()
    {
        base.OnTouchEnded();
        Component[] itemArray = gameObject.GetComponentsInChildren(typeof(Sprite2DScript));
        foreach (Component item in itemArray)
        {
            ((Sprite2DScript)item).thisMeshRenderer.material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 1.0f));
        }
    }
}
