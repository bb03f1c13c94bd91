/*
 * A game button that owns a child Label2DScript caption and keeps it placed and tinted with the
 * button. Screen-size changes re-layout the caption and, while centering is on, move it to the
 * middle of the button's content whatever the anchor. Touch start and end recolor the caption
 * alongside the sprite tinting done by the base class.
 */
using System;
using UnityEngine;

[Serializable]
public class LabelButtonScript : GameButtonScript
{
	[HideInInspector]
	public Label2DScript caption;
	private bool locateCaptionInCenter = false;

    public override void Awake()
    {
        base.Awake();
        caption = AddObjectWithScript(typeof(Label2DScript), true) as Label2DScript;
    }

    override public void SetAnchorPoint(float pointX, float pointY)
    {
        base.SetAnchorPoint(pointX, pointY);
        // The caption is null until Awake creates it, so anchor changes made earlier skip it.
        if (caption)
            caption.SetAnchorPoint(pointX, pointY);
    }

    virtual public void SetCaption(float lpx, float lpy, float fontSize, String text)
    {
        locateCaptionInCenter = false;
        caption.SetNormalizeLocalPosition2D(lpx, lpy);
        caption.SetLocalizationText(text);
        caption.SetFontSizeFactor(fontSize);
        // This turns centering back on, so the next layout replaces the lpx, lpy position with the
        // button's center.
        ReplaceCaptionInCenter();
    }

    override public void SetTexture(Texture2D tex)
    {
        base.SetTexture(tex);
        if (tex)
            SetRelativeWidthFromTexture();
    }

    virtual public void ReplaceCaptionInCenter()
    {
        locateCaptionInCenter = true;
        OnChangeScreenSize();
    }

    override public void OnChangeScreenSize()
    {
        base.OnChangeScreenSize();
        caption.OnChangeScreenSize();
        if (locateCaptionInCenter)
        {
            caption.SetAnchorPoint(0.5f, 0.5f);
            // The local center is size times (0.5 - anchor): width 200 gives 100 with anchor 0, 0
            // with anchor 0.5 and -100 with anchor 1.
            caption.SetWorldLocalPosition2D(worldContentSize.x * -anchorPoint.x + worldContentSize.x * 0.5f, worldContentSize.y * -anchorPoint.y + worldContentSize.y * 0.5f);
        }
    }

    override public void OnTouchBegan()
    {
        base.OnTouchBegan();
        if (caption.labelScript.useUnityFont)
            caption.labelScript.thisMeshRenderer.material.SetColor("_Color", caption.labelScript.textColor);
        else
            caption.labelScript.thisMeshRenderer.material.SetColor("_Color", new Color(0.5f, 0.5f, 0.5f, 1.0f));
    }

    override public void OnTouchEnded()
    {
        base.OnTouchEnded();
        if (caption.labelScript.useUnityFont && caption.labelScript.unityFont)
            caption.labelScript.thisMeshRenderer.material.SetColor("_Color", caption.labelScript.textColor);
        else
            caption.labelScript.thisMeshRenderer.material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 1.0f));
    }
}
