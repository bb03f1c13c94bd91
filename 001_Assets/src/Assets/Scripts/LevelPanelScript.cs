/*
 * Level-selection panel: Awake creates 25 level items and a back button, and each setter forwards
 * a texture, font or lock setting to every item. SetItemTex also places the items on a 5×5 grid
 * and numbers them. ApplyRoomInfo reads each level's state and stars from a RoomInfo, which needs
 * at least itemCount levels. SetSizeForBackButtonTex must run before SetBackButtonTile, which
 * reads the stored tile height.
 */
using UnityEngine;

[System.Serializable]
public class LevelPanelScript : Sprite2DScript
{	
	[HideInInspector]
	public LevelItemScript[] items;
	[HideInInspector]
	public int itemCount;
	
	[HideInInspector]
	public LabelButtonScript backButton;
	
	/// <summary>
	/// Only y is used; it is the normalized height of one back-button tile in its texture.
	/// </summary>
	Vector2 buttonTexSize;
	
	public LevelPanelScript()
	{}

	// Инициализация.
	public override void Awake()
    {
		base.Awake();
		
        itemCount = 25;
		items = new LevelItemScript[itemCount];
		
		for (var i = 0; i < itemCount; ++i)
		{
			items[i] = AddObjectWithScript(typeof(LevelItemScript), true) as LevelItemScript;
			items[i].SetNormalizeContentSize2D(0.163f, 0.109f);
			// The first 20 levels show 3 stars and the last 5 show 5.
			if (i < 20) 
				items[i].SetStarCount(3);
			else
				items[i].SetStarCount(5);
		}
		
		backButton = AddObjectWithScript(typeof(LabelButtonScript), true) as LabelButtonScript;
		backButton.SetAnchorPoint(0.6f, 0.5f);
		backButton.SetNormalizePosition2D(0.2f, 0.06f);
		backButton.SetNormalizeContentSize2D(0.328f, 0.094f);
		backButton.caption.SetAnchorPoint(0.5f, 0.5f);
    }
	
	public virtual void ApplyRoomInfo(RoomInfo roomInfo)
	{
		for (var i = 0; i < itemCount; ++i)
		{
			// State 0 means locked; time stars are added to the regular star count.
			items[i].ShowLock(roomInfo.levels[i].state == 0);
			items[i].SetActiveStarsCount(roomInfo.levels[i].star + roomInfo.levels[i].timeStar);
		}
	}
	
	public virtual void SetItemTex(string texName, string resourcePath)
	{
		for (var i = 0; i < itemCount; ++i)
		{
			items[i].SetTexture(texName, resourcePath);
			items[i].SetRelativeWidthFromTexture();
		}
		
		int id = 0;
		// The grid loops are fixed at 5×5, which covers exactly the 25 items made in Awake.
		for (int j = 0; j < 5; ++j)
		{
			for (int i = 0; i < 5; ++i)
			{
				// Columns run along x from 0.1 to 0.9 and rows along y from 0.9 down to 0.26; for
				// example, id 7 (j=1, i=2) sits at (0.5, 0.74).
				items[id].SetNormalizePosition2D(0.1f + i * 0.2f, 1.0f - (0.1f + j * 0.16f));				
				// Captions are 1-based, so items read 1 to 25.
				items[id].SetCaptionText((id + 1).ToString());
				id++;
			}
		}
	}
	
	// Установка текстуры замка.
	public virtual void SetLockTex(string texName, string resourcePath)
	{
		for (var i = 0; i < itemCount; ++i)
            items[i].SetLockTex(texName, resourcePath);
	}
	
	public virtual void SetLockPosition(Vector2 pos)
	{
		for (var i = 0; i < itemCount; ++i)
            items[i].SetLockPosition(pos);
	}
	
	public virtual void SetCaptionFont(FontName fontName)
	{
		for (var i = 0; i < itemCount; ++i)
            items[i].SetFont(fontName);
	}
	
	public virtual void SetStarItemTex(string activeName, string inactiveName, string resourcePath)
	{
		for (var i = 0; i < itemCount; ++i)
			items[i].SetStarItemTex(activeName, inactiveName, resourcePath);
	}
	
	public virtual void SetBackButtonTex(string texName, string resourcePath)
	{
		backButton.SetTexture(texName, resourcePath);
	}
	
	public virtual void SetSizeForBackButtonTex(float x, float y)
	{
		buttonTexSize = new Vector2(x, y);
	}
	
	public virtual void SetBackButtonTile(int tileId)
	{
		// Tile n covers v from 1−n·h to 1−(n−1)·h, counted down from the top; with h=0.25, tile 2
		// spans 0.5 to 0.75.
		backButton.SetTexCoord(0.0f, 1.0f - tileId * buttonTexSize.y, 1.0f, 1.0f - (tileId - 1) * buttonTexSize.y);
		backButton.SetRelativeWidthFromTexture();
	}
	
	public virtual void SetBackgroundTex(string texName, string resourcePath)
	{
		SetTexture(texName, resourcePath);
	}
}
