/*
 * Draws a textured quad as a mesh on its own GameObject. Awake adds a MeshFilter and a
 * MeshRenderer with a new unlit material, centres the anchor and builds the mesh. Each setter here
 * that changes size, anchor, texture rectangle or flip rebuilds the vertices and UVs. Texture rows
 * are chosen with SetTexTileY, then SetTexTile, and sizes can be taken from the visible part of
 * the texture.
 */
using System;
using UnityEngine;

[Serializable]
public class Sprite2DScript : Object2DScript
{
    [HideInInspector]
    public MeshFilter thisMeshFilter;
    [HideInInspector]
    public MeshRenderer thisMeshRenderer;

	// Текстурные координаты: левый, нижний, правый, верхний край
    private Vector4 texCoord = new Vector4(0, 0, 1, 1);
	// Высота строки текстуры (строки сверху вниз, по одной на комнату)
    private float texTileY = 1;
    private bool flipX;
    private bool flipY;
    private Color color = new Color(1, 1, 1, 1);

    public override void Awake()
    {
        base.Awake();
        thisMeshFilter = (MeshFilter)gameObject.AddComponent(typeof(MeshFilter));
        thisMeshRenderer = (MeshRenderer)gameObject.AddComponent(typeof(MeshRenderer));
        // Each sprite gets its own material, so texture, shader and colour changes touch only this
        // sprite.
        thisMeshRenderer.material = new Material(Shader.Find("Unlit/Texture"));
        anchorPoint = new Vector2(0.5f, 0.5f);
        UpdateMesh();
    }

	// Вершины (слева снизу, слева сверху, справа сверху, справа снизу) по размеру и якорю, текстурные координаты с отражением
    private void UpdateMesh()
    {
        // The anchor sits at the local origin: width 2 with anchor 0.5 gives l=-1 and r=1, while
        // anchor 0 gives l=0 and r=2.
        float l = -worldContentSize.x * anchorPoint.x, b = -worldContentSize.y * anchorPoint.y;
        float r = l + worldContentSize.x, t = b + worldContentSize.y;
        // Flipping swaps the u or v edges rather than moving vertices, so the quad keeps its place
        // and its winding.
        float u1 = flipX ? texCoord.z : texCoord.x, u2 = flipX ? texCoord.x : texCoord.z;
        float v1 = flipY ? texCoord.w : texCoord.y, v2 = flipY ? texCoord.y : texCoord.w;
        Mesh mesh = thisMeshFilter.mesh;
        mesh.vertices = new Vector3[] { new Vector3(l, b, 0), new Vector3(l, t, 0), new Vector3(r, t, 0), new Vector3(r, b, 0) };
        mesh.uv = new Vector2[] { new Vector2(u1, v1), new Vector2(u1, v2), new Vector2(u2, v2), new Vector2(u2, v1) };
        // The winding is clockwise looking along +z, which Unity draws as the front face.
        mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
    }

    public override void SetContentSize(float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio)
    {
        base.SetContentSize(contentWidth, contentHeight, screenSize, orthoSize, screenRatio);
        UpdateMesh();
    }

    public override void SetAnchorPoint(float pointX, float pointY)
    {
        base.SetAnchorPoint(pointX, pointY);
        UpdateMesh();
    }

    public override void SetObjectVisible(bool value)
    {
        base.SetObjectVisible(value);
        thisMeshRenderer.enabled = value;
    }

	// Установка текстуры
    public virtual void SetTexture(Texture2D tex)
    {
        thisMeshRenderer.material.mainTexture = tex;
    }

	// Установка текстуры из ресурсов (без имени - без текстуры)
    public void SetTexture(string texName, string resourcePath)
    {
        SetTexture(texName == null ? null : textureFactory.FindOrCreateTexture(texName, resourcePath));
    }

    public void SetTexCoord(float u1, float v1, float u2, float v2)
    {
        texCoord = new Vector4(u1, v1, u2, v2);
        UpdateMesh();
    }

    public virtual void SetTexTileY(float value)
    {
        texTileY = value;
    }

	// Строка текстуры с номером row (от 1)
    public virtual void SetTexTile(int row)
    {
        // Row 1 is the top strip. With texTileY 0.25, row 1 covers v 0.75..1 and row 2 covers
        // 0.5..0.75. texTileY must be set first; at the default of 1, row 1 is the whole texture.
        SetTexCoord(0.0f, 1.0f - row * texTileY, 1.0f, 1.0f - (row - 1) * texTileY);
    }

	// Повторение текстуры
    public void SetTile(float tileX, float tileY)
    {
        thisMeshRenderer.material.mainTextureScale = new Vector2(tileX, tileY);
    }

	// Прозрачность текстуры
    public void SetTransparent(bool value)
    {
        thisMeshRenderer.material.shader = Shader.Find(value ? "Transparent/Diffuse" : "Unlit/Texture");
    }

    public void SetFlipX(bool value)
    {
        flipX = value;
        UpdateMesh();
    }

    public void SetFlipY(bool value)
    {
        flipY = value;
        UpdateMesh();
    }

    public void SetColor(Color value)
    {
        color = value;
        // The colour shows only with shaders that have a _Color property, such as
        // Transparent/Diffuse from SetTransparent(true); Unlit/Texture has none.
        thisMeshRenderer.material.SetColor("_Color", value);
    }

    public void SetAlpha(float value)
    {
        // Keeps the rgb of the last SetColor; the stored colour starts as white.
        color.a = value;
        SetColor(color);
    }

	// Отношение ширины к высоте видимой части текстуры
    private float GetTexAspect()
    {
        Texture tex = thisMeshRenderer.material.mainTexture;
        // Gives the width over the height of the visible texture part. A 256x512 texture showing v
        // 0.5..1 gives 256*1/(512*0.5) = 1.
        return tex.width * (texCoord.z - texCoord.x) / (tex.height * (texCoord.w - texCoord.y));
    }

	// Высота - доля высоты экрана, ширина по текстуре
    public virtual void SetNormalizeContentSizeFromTexture(float screenNormalizeValue)
    {
        if (thisMeshRenderer.material.mainTexture)
            SetNormalizeContentSize2D(GetTexAspect() / (isGUIObject ? Screen2D.GetScreenRatio() : Screen2D.GetOriginScreenRatio()) * screenNormalizeValue, screenNormalizeValue);
    }

	// Ширина по текстуре при той же высоте
    public override void SetRelativeWidthFromTexture()
    {
        if (thisMeshRenderer.material.mainTexture)
            SetContentSize2D(contentSize.y * GetTexAspect(), contentSize.y);
    }
}
