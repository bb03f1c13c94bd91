/*
 * Adds glow, line and record-mark sprites and three score labels to the star panel in Awake.
 * ShowResults lays them out in panel fractions, writes the three numbers and sets how many stars
 * to reveal. Update then shows one star every 0.4 seconds with a matching sound. The sound source
 * is taken from the manager only while none is held, and it is kept until FreeAudioSource returns
 * it.
 */
using System;
using UnityEngine;

// Панель результата: звёзды появляются по одной, очки уровня, звёзд и времени, отметка рекорда
[Serializable]
public class ResultPanelScript : StarPanelScript
{
	private Sprite2DScript line;
	private Sprite2DScript glow;
	private Sprite2DScript hiscore;
	private Label2DScript[] scores = new Label2DScript[3];
	private SMAudioSource audioSource;
	private int resultStars;
	private int shownStars;
	private float starTime;

	public override void Awake()
	{
		base.Awake();
		SetStarsInfo(0.14f, 0.2f, 0.15f, 0.8f);
		glow = AddPart(254);
		line = AddPart(253);
		hiscore = AddPart(252);
		for (int i = 0; i < 3; i++)
		{
			scores[i] = AddObjectWithScript(typeof(Label2DScript), true) as Label2DScript;
			scores[i].SetZOrder(252);
			scores[i].labelScript.SetFont(FontName.FigureNormal);
			scores[i].SetFontSizeFactor(25);
		}
	}

	Sprite2DScript AddPart(byte z)
	{
		Sprite2DScript part = AddObjectWithScript(typeof(Sprite2DScript), true) as Sprite2DScript;
		part.SetZOrder(z);
		part.SetAnchorPoint(0.5f, 0.5f);
		part.SetTransparent(true);
		return part;
	}

	// Размер и положение части в долях панели
	void Place(Object2DScript part, float x, float y, float w, float h)
	{
		part.SetContentSize2D(contentSize.x * w, contentSize.y * h);
		// Position is measured from the panel's anchor; with anchor (0.5, 0.5), x 0.85 puts the
		// part 0.35 of the panel width to its right.
		part.SetLocalPosition2D(contentSize.x * (x - anchorPoint.x), contentSize.y * (y - anchorPoint.y));
	}

	public virtual void SetPanelTex(string lineTex, string glowTex, string hiscoreTex, string path)
	{
		line.SetTexture(lineTex, path);
		glow.SetTexture(glowTex, path);
		hiscore.SetTexture(hiscoreTex, path);
	}

	public virtual void ShowResults(int stars, int levelScore, int starScore, int timeScore, bool highScore)
	{
		Place(glow, 0.5f, 0.8f, 0.9f, 0.35f);
		Place(line, 0.5f, 0.64f, 0.8f, 0.03f);
		Place(hiscore, 0.85f, 0.12f, 0.25f, 0.15f);
		int[] values = { levelScore, starScore, timeScore };
		for (int i = 0; i < 3; i++)
		{
			// Labels get zero size and sit at heights 0.52, 0.37 and 0.22 of the panel: level,
			// star, then time score.
			Place(scores[i], 0.5f, 0.52f - i * 0.15f, 0, 0);
			scores[i].SetText(values[i].ToString());
		}
		glow.SetVisible(stars > 0);
		hiscore.SetVisible(highScore);
		ResetStars(stars);
		if (audioSource == null)
			audioSource = SoundManagerScript.GetInstance().GetFreeSource(true);
	}

	void ResetStars(int stars)
	{
		resultStars = stars;
		shownStars = 0;
		starTime = 0;
		SetActiveStarsCount(0);
	}

	public virtual void ResetPanel()
	{
		ResetStars(0);
		hiscore.SetVisible(false);
	}

	public virtual void FreeAudioSource()
	{
		SoundManagerScript.GetInstance().FreeSource(audioSource);
		audioSource = null;
	}

	// Звёзды появляются по одной со звуком
	public override void Update()
	{
		base.Update();
		// starTime only grows while stars remain, so the first star appears just over 0.4 s after
		// ShowResults, and shownStars picks sounds star_1, star_2 and so on.
		if (shownStars < resultStars && (starTime += Time.deltaTime) > 0.4f)
		{
			starTime = 0;
			SetActiveStarsCount(++shownStars);
			SoundManagerScript.GetInstance().PlaySound("Sound/star_" + shownStars, audioSource, AudioSourceType.Sound, false);
		}
	}
}
