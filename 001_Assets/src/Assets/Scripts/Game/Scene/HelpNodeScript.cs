/*
 * Builds a help overlay from child text labels and sprites. CreateTextsAndSprites must run first,
 * because it allocates both arrays and creates one child per slot. After that, SetText and
 * SetSprite fill a slot chosen by index, and SetAlpha fades every child together. Each sprite also
 * receives a start and an end point, converted from origin-screen to world coordinates, and a flag
 * saying whether it should move between them.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class HelpNodeScript : SceneObjectScript {
	[HideInInspector]
	public Label2DScript[] texts;
	
	[HideInInspector]
	public HelpLabelSpriteScript[] sprites;
	
	[HideInInspector]
	public float currentTime;
	
	[HideInInspector]
	public float timeShow;
	
	[HideInInspector]
	public float timeHide;
	
	[HideInInspector]
	public bool showOnCrossX;
	
	[HideInInspector]
	public bool showOnCrossY;
	
	[HideInInspector]
	public bool getCrossX;
	
	[HideInInspector]
	public bool getCrossY;
	
	[HideInInspector]
	public float crossX;
	
	[HideInInspector]
	public float crossY;
	
	[HideInInspector]
	public float currentCrossX;
	
	[HideInInspector]
	public float currentCrossY;
	
	[HideInInspector]
	public int showingPhase;
	
	[HideInInspector]
	public float showingTime;
	
	[HideInInspector]
	public float currentShowingTime;
	
	public HelpNodeScript() {
	}
	
	public override void Awake() {
		base.Awake();
		// SetSprite loads each sprite texture from this folder.
		texturePath = "Texture/Game/Help/";
	}
	
	public virtual void CreateTextsAndSprites(int textCount, int spriteCount) {
		texts = new Label2DScript[textCount];
		sprites = new HelpLabelSpriteScript[spriteCount];
		// Line spacing defaults to 0.9 and is raised to 1.2 when the current language is KO or JA.
		float lineSpacing = 0.9f;
		LocalizationLang currentLanguage = Localization.currentLanguage;
		if (currentLanguage == LocalizationLang.KO)
			lineSpacing = 1.2f;
		else if (currentLanguage == LocalizationLang.JA)
			lineSpacing = 1.2f;
		for (int i = 0; i < texts.Length; i++) {
			texts[i] = AddObjectWithScript(typeof(Label2DScript), false) as Label2DScript;
			texts[i].labelScript.SetFont(FontName.SymbolSmall);
			texts[i].labelScript.SetLineSpacing(lineSpacing);
			texts[i].labelScript.SetAlignment(TextAlignment.Center);
			// The anchor is top-centre, so the point passed to SetText places the middle of the
			// label's top edge.
			texts[i].SetAnchorPoint(0.5f, 1.0f);
		}
		for (int i = 0; i < sprites.Length; i++)
			sprites[i] = AddObjectWithScript(typeof(HelpLabelSpriteScript), false) as HelpLabelSpriteScript;
	}
	
	public virtual void SetText(int textId, string text, float fontSize, float px, float py) {
		// The index must be below the textCount given to CreateTextsAndSprites, or the array
		// access throws. The check only skips a slot whose object is null or destroyed.
		if (texts[textId]) {
			texts[textId].SetLocalizationText(text);
			texts[textId].SetFontSizeFactor(fontSize);
			texts[textId].SetPosition2D(px, py);
		}
	}
	
	/// <summary>
	/// px/py place the sprite and become its start point, csx/csy set its content size, mpx/mpy
	/// give the end point, and r is its rotation.
	/// </summary>
	public virtual void SetSprite(int spriteId, string texName, float px, float py, float csx, float csy, float mpx, float mpy, float r, bool flipX, bool flipY, bool moveToPoint) {
		if (sprites[spriteId]) {
			sprites[spriteId].SetTexture(texName, texturePath);
			sprites[spriteId].SetTransparent(true);
			sprites[spriteId].SetContentSize2D(csx, csy);
			sprites[spriteId].SetPosition2D(px, py);
			sprites[spriteId].SetFlipX(flipX);
			sprites[spriteId].SetFlipY(flipY);
			sprites[spriteId].SetRotation2D(r);
			sprites[spriteId].startPoint = Screen2D.OriginScreenToWorld(new Vector2(px, py));
			sprites[spriteId].endPoint = Screen2D.OriginScreenToWorld(new Vector2(mpx, mpy));
			sprites[spriteId].shouldMove = moveToPoint;
		}
	}
	
	public virtual void SetAlpha(float value) {
		// Touches every slot, so this relies on CreateTextsAndSprites having filled both arrays.
		for (int i = 0; i < texts.Length; i++)
			texts[i].labelScript.SetAlpha(value);
		for (int i = 0; i < sprites.Length; i++)
			sprites[i].SetAlpha(value);
	}
}
