/*
 * A touchable anchor point for the spider's rope. It draws an animated back sprite with a smaller
 * hook sprite on top. When a touch lands closer than worldRadius to its centre, it asks the game
 * manager to create a rope for the spider from it. The radius comes from the content height set in
 * SetContentSize, or from SetNailSize.
 */
using UnityEngine;

[System.Serializable]
public class NailScript : SceneObjectScript {
	[HideInInspector]
	public float worldRadius;
	private RopeScript rope;
	private AnimSpriteScript backSprite;
	private Sprite2DScript hookSprite;
	private float size;
	
	public NailScript() {
	}
	
	public override void Awake() {
		base.Awake();
		texturePath = "Texture/Game/Nails/";
		backSprite = AddSprite(typeof(AnimSpriteScript), "suck_leg", 0.5f, 0.5f, 255) as AnimSpriteScript;
		// The hook sprite starts without a texture until SetHookImage picks one.
		hookSprite = AddSprite(typeof(Sprite2DScript), null, 0.5f, 0.55f, 253);
		backSprite.SetAnimInfo(75, 74, 1, 5, 0.1f, 2f);
	}
	
	public virtual void SetHookImage(int imageId) {
		string texName = null;
		// Ids 3 to 7 select a coloured texture; any other id passes a null name to SetTexture.
		switch (imageId) {
			case 3:
				texName = "suck_blue";
				break;
			case 4:
				texName = "suck_gold";
				break;
			case 5:
				texName = "suck_green";
				break;
			case 6:
				texName = "suck_red";
				break;
			case 7:
				texName = "suck_silver";
				break;
		}
		hookSprite.SetTexture(texName, "Texture/Game/Nails/");
	}
	
	public override void OnGameReset() {
		base.OnGameReset();
		backSprite.StopAnim();
	}
	
	public override void OnGameStart() {
		base.OnGameStart();
		backSprite.PlayAnim();
		// Starting at a random point within the animation delay keeps several nails from animating
		// in step.
		backSprite.currentDelayTime = Random.Range(0, backSprite.animDelay);
	}
	
	public override void OnTouchBegan(Vector2 worldPosition) {
		if (gameManager) {
			// The comparison is strict, so a touch exactly on the radius is ignored.
			if (Vector2.Distance(thisTransform.position, worldPosition) >= worldRadius)
				return;
			gameManager.CreateRopeForSpider(this);
		}
	}
	
	public virtual void SetNailSize(int size) {
		// The converted size is scaled by size/65, so a size of 65 gives exactly
		// OriginScreenToWorld(65).
		worldRadius = Screen2D.OriginScreenToWorld(size) / 65 * size;
	}
	
	public override void SetContentSize(float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio) {
		base.SetContentSize(contentWidth, contentHeight, screenSize, orthoSize, screenRatio);
		size = contentHeight;
		worldRadius = Screen2D.OriginScreenToWorld(contentHeight);
		if (backSprite) {
			backSprite.SetContentSize2D(contentWidth, contentHeight);
			// The hook is drawn at 40% of the nail's content size.
			hookSprite.SetContentSize2D(contentWidth * 0.4f, contentHeight * 0.4f);
		}
	}
}
