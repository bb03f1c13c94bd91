/*
 * Sprite that, while enabled and visible, counts a timer down each frame and flips its mesh
 * renderer between showing for showTime and hiding for hideTime.
 */
using UnityEngine;

[System.Serializable]
public class BlinkingSpriteScript : Sprite2DScript
{
	[HideInInspector]
	public float showTime;
	[HideInInspector]
	public float hideTime;
	
	float currentTime;
	bool showing;
	
	public override void Awake()
	{
		base.Awake();
		
		showTime = 3.0f;
		hideTime = 0.2f;
		SetTransparent(true);
	}
	
	public override void Update()
	{
		if (!enable || !visible) return;

        base.Update();

		currentTime -= Time.deltaTime;
		if (currentTime <= 0)
		{
			// The timer starts at 0, so the first active frame flips showing to true and shows the
			// sprite for 3 seconds.
			showing = !showing;
			if (showing)
					currentTime = showTime;
			else
					currentTime = hideTime;
			if (currentTime > 0)
					thisMeshRenderer.enabled = showing;
		}
	}
}
