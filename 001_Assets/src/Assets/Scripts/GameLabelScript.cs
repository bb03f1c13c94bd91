/*
 * Builds a text label from two renderers sharing one GUI/Text Shader material. The MeshRenderer on
 * this object holds the material whose _Color carries the tint, and a child object holds the
 * TextMesh and a renderer given that same material, so SetTextColor and SetAlpha recolour the
 * text. thisTransform is the child, not this object. Awake must run before any setter, since every
 * setter touches textMesh or that material.
 */
using System;
using UnityEngine;

// Текстовая надпись: материал цвета на самом объекте, TextMesh в дочернем объекте
[Serializable]
public class GameLabelScript : LabelScript
{
    [HideInInspector]
    public Transform thisTransform;
    [HideInInspector]
    public MeshRenderer thisMeshRenderer;
    [HideInInspector]
    public Renderer meshRendererForTextMesh;
    [HideInInspector]
    public bool useUnityFont;
    [HideInInspector]
    public Font unityFont;
    [HideInInspector]
    public Color textColor;
    [HideInInspector]
    public FontName fontName;

	// Ширина символа относительно высоты
    [HideInInspector]
    public float tabSpacing = 1;

    private TextMesh textMesh;
    private Vector2 anchor;
    private float alpha = 1;

    public virtual void Awake()
    {
        GameObject textObject = new GameObject();
        textObject.layer = gameObject.layer;
        thisTransform = textObject.transform;
        thisTransform.parent = transform;
        thisTransform.localPosition = Vector3.zero;
        textMesh = (TextMesh)textObject.AddComponent(typeof(TextMesh));
        thisMeshRenderer = (MeshRenderer)gameObject.AddComponent(typeof(MeshRenderer));
        thisMeshRenderer.material = new Material(Shader.Find("GUI/Text Shader"));
        meshRendererForTextMesh = (MeshRenderer)textObject.AddComponent(typeof(MeshRenderer));
        meshRendererForTextMesh.material = thisMeshRenderer.material;
        useUnityFont = Global.useUnityFont;
        SetTextColor(defaultTextColor);
        SetFontSizeFactor(20);
    }

    public void SetFont(FontName value)
    {
        fontName = value;
    }

	// Высота строки в пикселях исходного экрана
    public void SetFontSizeFactor(float value)
    {
        textMesh.characterSize = Screen2D.OriginScreenToWorld(value);
    }

    public void SetLineSpacing(float value)
    {
        textMesh.lineSpacing = value;
    }

    public void SetAlignment(TextAlignment value)
    {
        textMesh.alignment = value;
    }

	// Якорь 0..1 -> ближайший TextAnchor
    public void SetAnchor(Vector2 value)
    {
        anchor = value;
        // TextAnchor runs rows top to bottom and columns left to right, so y is flipped. For
        // example, (0.5, 0.9) gives row AnchorIndex(0.1) = 0 and column 1, which is value 1,
        // UpperCenter.
        textMesh.anchor = (TextAnchor)(AnchorIndex(1 - value.y) * 3 + AnchorIndex(value.x));
    }

    private int AnchorIndex(float value)
    {
        // Splits 0..1 at 0.25 and 0.75, so both boundary values count as the middle.
        return value < 0.25f ? 0 : value > 0.75f ? 2 : 1;
    }

    public void SetText(string value)
    {
        textMesh.text = value;
    }

    public void SetLocalizationText(string key)
    {
        SetText(Localization.GetInstance().GetText(key));
    }

    public void SetTextColor(Color value)
    {
        textColor = value;
        SetAlpha(alpha);
    }

    public void SetAlpha(float value)
    {
        alpha = value;
        Color color = textColor;
        // Alpha scales the colour's own alpha; for example, textColor.a 0.5 with alpha 0.4 gives
        // 0.2, and a later SetTextColor keeps the 0.4.
        color.a *= value;
        thisMeshRenderer.material.SetColor("_Color", color);
    }

	// Левый нижний угол, ширина и высота текста (оценка по числу символов)
    public Vector4 GetLeftBottomAndWidthHeight()
    {
        string[] lines = textMesh.text.Split('\n');
        int length = 0;
        foreach (string line in lines)
            length = Math.Max(length, line.Length);
        Vector3 scale = thisTransform.localScale;
        // Each character is taken as 0.6 of characterSize wide, times tabSpacing. For example, a
        // longest line of 10, characterSize 0.2, scale 1 and tabSpacing 1 give w = 1.2.
        float w = length * textMesh.characterSize * 0.6f * tabSpacing * scale.x;
        float h = lines.Length * textMesh.characterSize * textMesh.lineSpacing * scale.y;
        // The box is shifted by the anchor stored in SetAnchor, so anchor (0.5, 0.5) centres it on
        // the child's origin.
        return new Vector4(-w * anchor.x, -h * anchor.y, w, h);
    }
}
