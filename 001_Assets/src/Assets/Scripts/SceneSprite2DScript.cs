/*
 * Wraps a single Sprite2DScript, created in Awake after the base setup, and passes content-size
 * and color changes on to it, so the scene object draws as that one sprite.
 */
using UnityEngine;

[System.Serializable]
public class SceneSprite2DScript : SceneObjectScript
{
	public Sprite2DScript	sprite;
	
    public override void Awake()
    {
        base.Awake();
		sprite	= AddSprite(typeof(Sprite2DScript), null, 0.0f, 0.0f, 255);
    }

    public override void SetContentSize(float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio)
    {
        base.SetContentSize(contentWidth, contentHeight, screenSize, orthoSize, screenRatio);
		if(sprite)
			sprite.SetContentSize(contentWidth, contentHeight, screenSize, orthoSize, screenRatio);
    }
	
	public virtual void SetColor(Color spriteColor)
	{
		sprite.SetColor(spriteColor);
	}
}
