/*
 * Wraps a GameLabelScript text component in a 2D object so the text follows the object's
 * visibility, anchor and screen-size changes. Awake attaches the label with a default font, tab
 * spacing and centered anchor. Later setters forward to the label and then rescale it through
 * UpdateLabel.
 */
using System;
using UnityEngine;

[Serializable]
public class Label2DScript : Object2DScript
{
	[HideInInspector]
	public GameLabelScript labelScript;
	private float zoomFontSize = 0;

    public override void Awake()
    {
        base.Awake();
        labelScript = (GameLabelScript)gameObject.AddComponent(typeof(GameLabelScript));
        labelScript.SetFont(FontName.SymbolNormal);
        labelScript.tabSpacing = 0.9f;
        labelScript.SetAnchor(new Vector2(0.5f, 0.5f));
    }

    virtual public void UpdateLabel()
    {
        if (isGUIObject)
        {
            // Scales GUI text by the ratio of the camera's current to original orthographic size
            // so it keeps its on-screen size; original 5 and current 10 give a scale of 2 on x and
            // y, with z left alone.
            float zoomOrthoSize = Screen2D.orthographicSize / Screen2D.originOrthographicSize;
            Vector3 labelScale = labelScript.thisTransform.localScale;
            labelScale.x = zoomOrthoSize;
            labelScale.y = zoomOrthoSize;
            labelScript.thisTransform.localScale = labelScale;
        }
    }

    override public void OnChangeScreenSize()
    {
        base.OnChangeScreenSize();
        UpdateLabel();
    }

    virtual public void SetFontSizeFactor(float value)
    {
        labelScript.SetFontSizeFactor(value);
        zoomFontSize = value;
        UpdateLabel();
    }

    override public void SetObjectVisible(bool value)
    {
        base.SetObjectVisible(value);
        labelScript.thisMeshRenderer.enabled = value;
        labelScript.meshRendererForTextMesh.enabled = value;
    }

    override public void SetAnchorPoint(float pointX, float pointY)
    {
        base.SetAnchorPoint(pointX, pointY);
        // Passes anchorPoint as the base call stored it, so the text anchor matches the object's.
        labelScript.SetAnchor(anchorPoint);
    }

    virtual public void SetText(String unicodeString)
    {
        labelScript.SetText(unicodeString);
    }

    virtual public void SetLocalizationText(String value)
    {
        labelScript.SetLocalizationText(value);
    }
}
