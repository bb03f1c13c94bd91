/*
 * A menu doorway button made of six child sprites (door, upper and lower hooks, plate, star,
 * handle) plus two labels on the plate. Awake builds the children and their layers. The caller
 * then places each sprite with setTexture, gives the door its two geometries with setDoorInfo, and
 * fills the plate through SetPlateInfo, SetStarTexture and SetStarCountLabel. The open flag picks
 * which stored geometry the door uses and hides the handle while open. Update wiggles the handle
 * for half a second after PullHandle and keeps the plate rocking.
 */
using UnityEngine;

[System.Serializable]
public class DoorwayScript : Button2DScript
{	
	private Sprite2DScript[] sprites;

	private int spriteCount;
	
	private Label2DScript plateLabel;
	private Label2DScript starLabel;
	
	[HideInInspector]
	public bool open;
	
	[HideInInspector]
	public int roomId;
	
	Vector4 openDoorCoord;
	Vector4 closeDoorCoord;
	
	Vector4 openDoorRect;
	Vector4 closeDoorRect;
	
	float pullHandleTime;
	
	public bool pullHandle;

	public DoorwayScript () {}
	
	public override void Awake()
	{
		base.Awake();
		shiftKoef = 40;

		// The array is indexed by DoorwaySprite cast to int, so every enum value used here must be
		// below this count.
		spriteCount = 6;
		
		sprites = new Sprite2DScript[spriteCount];
		
		for (var i = 0; i < spriteCount; i++)
		{
			sprites[i] = AddObjectWithScript(typeof(Sprite2DScript), true) as Sprite2DScript;
			sprites[i].SetTransparent(true);
		}
			
		// Door and upper hook share one layer, plate and handle the next, star and lower hook the
		// last.
		sprites[(int)DoorwaySprite.Door].SetZOrder(254);
		sprites[(int)DoorwaySprite.HookUp].SetZOrder(254);
		
		sprites[(int)DoorwaySprite.Plate].SetZOrder(253);
		
		sprites[(int)DoorwaySprite.Star].SetZOrder(252);
		
		sprites[(int)DoorwaySprite.Handle].SetZOrder(253);
		sprites[(int)DoorwaySprite.HookDown].SetZOrder(252);
		
		// Parenting the star to the plate makes it follow the plate's rocking rotation in Update.
		sprites[(int)DoorwaySprite.Star].thisTransform.parent = sprites[(int)DoorwaySprite.Plate].thisTransform;
	
		// Both labels are children of the plate, so they rock with it and are positioned in plate
		// space.
		plateLabel = sprites[(int)DoorwaySprite.Plate].AddObjectWithScript(typeof(Label2DScript), true) as Label2DScript;
		plateLabel.SetZOrder(252);

		starLabel = sprites[(int)DoorwaySprite.Plate].AddObjectWithScript(typeof(Label2DScript), true) as Label2DScript;
		starLabel.SetZOrder(252);
		// With an x anchor of 1, the label's position marks its right edge.
		starLabel.SetAnchorPoint(1.0f, 0.0f);

		starLabel.labelScript.SetFont(FontName.FigureNormal);
		SetTransparent(true);
	}
	
	public override void SetVisible(bool value)
	{
		// The base call shows all children, so the handle is hidden again when the door is open.
		base.SetVisible(value);
		if (value)	
			sprites[(int)DoorwaySprite.Handle].SetVisible(!open);
	}
	
	
	/// <summary>
	/// All numbers are fractions of the doorway's contentSize: lpx 0.5 on a width of 200 gives x
	/// 100. For the door, UpdateDoor then overrides the position and size with the stored open or
	/// closed rect.
	/// </summary>
	public virtual void setTexture(DoorwaySprite sprite, float lpx, float lpy, float csx, float csy, float apx, float apy, string texName)
	{
		sprites[(int)sprite].SetTexture(textureFactory.FindOrCreateTexture(texName, "Texture/MainMenu/"));
		sprites[(int)sprite].SetLocalPosition2D(lpx * contentSize.x, lpy * contentSize.y);
		sprites[(int)sprite].SetContentSize2D(csx * contentSize.x, csy * contentSize.y);
		sprites[(int)sprite].SetAnchorPoint(apx, apy);
		if (sprite == DoorwaySprite.Door) UpdateDoor();
	}
	
	public virtual void SetPlateInfo(string text, float fontSize, float rotation)
	{
		// Puts the caption 72% of the plate's height below the plate origin, so the plate's size
		// must already be set.
		plateLabel.SetLocalPosition2D(0, -sprites[(int)DoorwaySprite.Plate].contentSize.y * 0.72f);
		plateLabel.labelScript.SetFontSizeFactor(fontSize);
		plateLabel.SetRotation2D(rotation);
		plateLabel.SetLocalizationText(text);
		
	}
	
	/// <summary>
	/// These fractions are of the plate's size, not the doorway's: on a 100x50 plate, csx 0.3 gives
	/// a width of 30.
	/// </summary>
	public virtual void SetStarTexture(float lpx, float lpy, float csx, float csy, string texName)
	{
		Vector2 plateSize = sprites[(int)DoorwaySprite.Plate].contentSize;
		sprites[(int)DoorwaySprite.Star].SetTexture(textureFactory.FindOrCreateTexture(texName, "Texture/MainMenu/"));
		sprites[(int)DoorwaySprite.Star].SetContentSize2D(plateSize.x * csx, plateSize.y * csy);
		sprites[(int)DoorwaySprite.Star].SetLocalPosition2D(plateSize.x * lpx, plateSize.y * lpy);
	}
		
	public virtual void SetStarCountLabel(string text, float fontSize)
	{
		starLabel.SetLocalPosition2D(sprites[(int)DoorwaySprite.Plate].contentSize.x * 0.35f, -sprites[(int)DoorwaySprite.Plate].contentSize.y * 0.95f);
		starLabel.labelScript.SetFontSizeFactor(fontSize);
		starLabel.SetText(text);
	}
	
	public virtual void SetOpenDoor(bool value)
	{
		open = value;
		UpdateDoor();
	}
	
	/// <summary>
	/// This is ignored while the door is open. Calling it again mid-wiggle restarts the timer.
	/// </summary>
	public virtual void PullHandle()
	{
		if (!open)
		{
			pullHandle = true;
			pullHandleTime = 0;
		}
	}
	
	/// <summary>
	/// The rect vectors hold position in x,y and size in z,w as fractions of contentSize. Before
	/// setDoorInfo runs, they are zero, so the door has no size.
	/// </summary>
	public virtual void UpdateDoor()
	{
		if (open)
		{
			sprites[(int)DoorwaySprite.Door].SetLocalPosition2D(openDoorRect.x * contentSize.x, openDoorRect.y * contentSize.y);
			sprites[(int)DoorwaySprite.Door].SetContentSize2D(openDoorRect.z * contentSize.x, openDoorRect.w * contentSize.y);
			sprites[(int)DoorwaySprite.Door].SetTexCoord(openDoorCoord.x, openDoorCoord.y, openDoorCoord.z, openDoorCoord.w);
		} else
		{
			sprites[(int)DoorwaySprite.Door].SetLocalPosition2D(closeDoorRect.x * contentSize.x, closeDoorRect.y * contentSize.y);
			sprites[(int)DoorwaySprite.Door].SetContentSize2D(closeDoorRect.z * contentSize.x, closeDoorRect.w * contentSize.y);
			sprites[(int)DoorwaySprite.Door].SetTexCoord(closeDoorCoord.x, closeDoorCoord.y, closeDoorCoord.z, closeDoorCoord.w);
		}
		
		sprites[(int)DoorwaySprite.Handle].SetVisible(!open);
	}
	
	/// <summary>
	/// Each group of eight gives one state: position, size, then four texture coordinates stored in
	/// the order received.
	/// </summary>
	public virtual void setDoorInfo(float opx, float opy, float ocsx, float ocsy, float otl, float otb, float otr, float ott, float cpx, float cpy, float ccsx, float ccsy, float ctl, float ctb, float ctr, float ctt)
	{
		openDoorCoord = new Vector4(otl, otb, otr, ott);
		openDoorRect = new Vector4(opx, opy, ocsx, ocsy);
		
		closeDoorCoord = new Vector4(ctl, ctb, ctr, ctt);
		closeDoorRect = new Vector4(cpx, cpy, ccsx, ccsy);
		
		// Applying at once means later open changes only pick between stored values.
		UpdateDoor();
	}
	
	
	public override void Update()
	{
		base.Update();
		
		// While disabled or hidden, the handle timer stops advancing, so the wiggle resumes where
		// it left off.
		if (!enable || !visible) return;
		
		if (pullHandle)
		{
			pullHandleTime += Time.deltaTime;
			
			// Swings within ±45 degrees. At 0.5 s the phase is 6.5 radians, just over one full
			// cycle, before the handle snaps back to 0.
			sprites[(int)DoorwaySprite.Handle].SetRotation2D(Mathf.Sin(pullHandleTime * 13.0f) * 45.0f);
			if (pullHandleTime >= 0.5f)
			{
				pullHandle = false;
				sprites[(int)DoorwaySprite.Handle].SetRotation2D(0.0f);
			}
		}
		// Rocks within ±2 degrees with a period of about 1.26 s. It is driven by Time.time, so it
		// never resets.
		sprites[(int)DoorwaySprite.Plate].SetRotation2D(Mathf.Cos(Time.time * 5.0f) * 2.0f);
	}
}
