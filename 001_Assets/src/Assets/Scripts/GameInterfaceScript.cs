/*
 * Base for scene managers: it builds 2D interface objects sized and placed in screen fractions,
 * keeps them in one list for group visibility, and turns the polled input state into touch-begin
 * and touch-end calls. Start records the current input so a press already held when the scene
 * starts is not a new touch. CreateSprite, CreateButton and CreateLabelButton all go through
 * CreateGUIObject, so every object lands in controls under the transform given to
 * SetControlsTransform; without that call they sit at the scene root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Основа менеджеров сцен: создание элементов интерфейса, группы видимости, касания
public class GameInterfaceScript : InputHandlerScript
{
	[HideInInspector]
	public string resourcePath;
	[HideInInspector]
	public int phase;
	[HideInInspector]
	public List<Object2DScript> controls = new List<Object2DScript>();
	private Transform controlsTransform;
	private bool touched;

	public virtual void Start()
	{
		touched = CrossPlatform.GetInput();
	}

	// Начало и конец касания
	public virtual void Update()
	{
		// Only changes fire callbacks: holding for many frames gives one OnTouchBegan, and
		// releasing gives one OnTouchEnded.
		bool input = CrossPlatform.GetInput();
		if (input && !touched)
			OnTouchBegan();
		else if (!input && touched)
			OnTouchEnded();
		touched = input;
	}

	public virtual void LateUpdate()
	{}

	public virtual void OnTouchBegan()
	{}

	public virtual void OnTouchEnded()
	{}

	/// <summary>
	/// The base version plays nothing and returns null; the short overload forwards as a
	/// non-looping game sound at full volume.
	/// </summary>
	public virtual SMAudioSource PlaySound(string soundName, bool asGameSound, float soundVolume, bool soundLoop)
	{
		return null;
	}

	public SMAudioSource PlaySound(string soundName)
	{
		return PlaySound(soundName, true, 1f, false);
	}

	public void SetControlsTransform(Transform parent)
	{
		controlsTransform = parent;
	}

	// Объект интерфейса: размер и положение в долях экрана
	public Object2DScript CreateGUIObject(Type t, float px, float py, float csx, float csy, float apx, float apy, float rotation, float z, int group)
	{
		Object2DScript guiObject = new GameObject().AddComponent(t) as Object2DScript;
		guiObject.thisTransform.parent = controlsTransform;
		guiObject.SetNormalizeContentSize2D(csx, csy);
		guiObject.SetNormalizePosition2D(px, py);
		guiObject.SetAnchorPoint(apx, apy);
		guiObject.SetRotation2D(rotation);
		// The cast drops any fraction, so z is expected as a whole value in 0..255.
		guiObject.SetZOrder((byte)z);
		guiObject.SetGroup(group);
		controls.Add(guiObject);
		return guiObject;
	}

	// keepAspect: ширина в долях экрана 320x480, при другом соотношении сторон пропорции сохраняются
	public Sprite2DScript CreateSprite(float px, float py, float csx, float csy, float tileX, float tileY, float apx, float apy, float rotation, float z, int group, bool keepAspect, string texName = null)
	{
		Sprite2DScript sprite = CreateGUIObject(typeof(Sprite2DScript), px, py, csx, csy, apx, apy, rotation, z, group) as Sprite2DScript;
		if (keepAspect)
			sprite.SetNormalizeRelativeContentSize2D(csx * Screen2D.GetOriginScreenRatio(), csy);
		if (texName != null)
			sprite.SetTexture(texName, resourcePath);
		sprite.SetTile(tileX, tileY);
		return sprite;
	}

	public Button2DScript CreateButton(Type t, int id, float px, float py, float csx, float csy, float apx, float apy, float rotation, float z, int group, string tex)
	{
		Button2DScript button = CreateGUIObject(t, px, py, csx, csy, apx, apy, rotation, z, group) as Button2DScript;
		button.index = id;
		button.inputHandler = this;
		button.SetTexture(tex, resourcePath);
		return button;
	}

	public LabelButtonScript CreateLabelButton(int id, float px, float py, float csx, float csy, float capX, float capY, float fontSize, float z, int group, string tex, string text)
	{
		LabelButtonScript button = CreateButton(typeof(LabelButtonScript), id, px, py, csx, csy, 0.5f, 0.5f, 0, z, group, tex) as LabelButtonScript;
		button.SetCaption(capX, capY, fontSize, text);
		return button;
	}

	// Показать группу; hideOthers скрывает остальные группы (-1 - все); группа 0 управляется вручную
	public void SetVisibleGroup(int group, bool visible, bool unused, bool hideOthers)
	{
		foreach (Object2DScript control in controls)
		{
			// Matching controls get the requested state; others are hidden only with hideOthers
			// and never in group 0. For example, (2, true, _, true) shows group 2, hides groups 1
			// and 3, and leaves group 0.
			if (control.group == group)
				control.SetVisible(visible);
			else if (hideOthers && control.group != 0)
				control.SetVisible(false);
		}
	}
}
