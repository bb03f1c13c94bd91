/*
 * Plays a sprite-sheet animation by moving the sprite's texture coordinates from one sheet cell to
 * the next. Frame geometry comes from SetAnimInfo and the texture size from SetTexture. Each of
 * them calls UpdateTextureInfo, which does nothing until both are known, so they can be called in
 * either order. Update advances a zero-based frame index every animSpeed seconds and stops,
 * reverses or waits animDelay at the last frame, depending on playbackMethod. PlayAnim, PauseAnim,
 * ResumeAnim and StopAnim only change the shared flags that Update reads.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class AnimSpriteScript : Sprite2DScript
{
    [HideInInspector]
    public float frameWidth = 0;		// Ширина одного кадра
    [HideInInspector]
    public float frameHeight = 0;	    // Высота одного кадра
    [HideInInspector]
    public int startFrame = 0;		    // Номер начального кадра
    public   int frameCount = 0;		// Количество кадров в анимации
    public   float animSpeed = 0.1f;    // Cкорость анимация
    public   float animDelay = 0;		// Задержка перед анимацией
    public   bool playOnce = false;		// Проиграть только один раз
    [HideInInspector]
    public int frameStep;			    // Шаг перелистывания кадров
    [HideInInspector]
    public PlaybackMethod playbackMethod; // Метод проигрывания
    private float texWidth = 0;					    // Ширина текстуры
    private float texHeight = 0;    				// Высота текстуры
    /// <summary>
    /// Zero-based index, one less than the frame numbers used by startFrame and SetFrame: with
    /// startFrame 3, the first frame is index 2.
    /// </summary>
    public   int currentFrame = 0;				    // Текущий кадр
    /// <summary>
    /// Sheet cell actually shown. While playing, it is the offset from the first frame multiplied
    /// by frameStep, but SetFrame and the resets copy currentFrame into it unchanged.
    /// </summary>
    private int currentFrameWithStep = 0;		    // Текущий кадр с учетом frameStep
    private int framesInRow = 0;					// Количество кадров в строку
    private int framesInCol = 0;			    	// Количество кадров в столбец
    private float texCoordWidth = 0;				// Текстурные координаты: длина
    private float texCoordHeight = 0;				// Текстурные координаты: высота
    public   float currentTime = 0;				    // Текущее время анимации
    public   float currentDelayTime = 0;		    // Текущее время задержки анимации
    public   bool playing = false;				    // Играется ли анимация сейчас
    public   bool isPause = false;					// Остановлена ли анимация
    public   bool playingForward;			        // Играется ли анимация вперед (true) или назад (false)

    public override void Awake()
    {
        base.Awake();
        // A step of 0 would map every frame onto the first cell, so the default is set to 1 here.
        frameStep = 1;
    }

	// Установка данных анимации
	virtual public void SetAnimInfo(float fw, float fh, int fs, int fc, float speed, float delay = 0)
    {
        frameWidth = fw;
        frameHeight = fh;
        startFrame = fs;
        frameCount = fc;
        animSpeed = speed;
        animDelay = delay;
        // Frame numbers start at 1, so the index of startFrame is one lower.
        currentFrame = startFrame - 1;
        currentFrameWithStep = currentFrame;
        UpdateTextureInfo();
    }

	// Сделать определенный кадр текущим
    virtual public void SetFrame(int frameId)
    {
        // frameId is a frame number, not an index: with startFrame 3 and frameCount 4, only 3 to 6
        // are accepted, and anything else is silently ignored.
        if (frameId >= startFrame && frameId < startFrame + frameCount)
        {
            currentFrame = frameId - 1;
            currentFrameWithStep = currentFrame;
            UpdateTexCoord();
        }
    }

	// Установка нормализованных размеров по размерам текстуры
    override public void SetNormalizeContentSizeFromTexture(float screenNormalizeValue)
    {
        if(thisMeshRenderer.material && thisMeshRenderer.material.mainTexture)
        {
            // Width is the frame aspect divided by the screen ratio, and height is the given
            // value: 64x32 frames, a ratio of 1.6 and a value of 0.2 give 0.25 by 0.2.
            float relativeSize = frameWidth / frameHeight;
            if(isGUIObject)
                SetNormalizeContentSize2D(relativeSize / Screen2D.GetScreenRatio() * screenNormalizeValue, screenNormalizeValue);
            else
                SetNormalizeContentSize2D(relativeSize / Screen2D.GetOriginScreenRatio() * screenNormalizeValue, screenNormalizeValue);
        }
    }

	// Установка текстуры
    override public void SetTexture(Texture2D tex)
    {
        base.SetTexture(tex);
        // A null texture still reaches the base class, but the cached size and the frame grid are
        // left as they were.
        if (tex)
        {
            texWidth = tex.width;
            texHeight = tex.height;
            UpdateTextureInfo();
        }
    }

    // Обновить текстурную информацию: текущий кадр, количество кадров в строку, количество кадров в столбец, текстурные координаты
    virtual public void UpdateTextureInfo()
    {
        if (frameWidth > 0 && frameHeight > 0 && texWidth > 0 && texHeight > 0)
        {
            texCoordWidth = frameWidth / texWidth;
            texCoordHeight = frameHeight / texHeight;
            // Partial cells left over at the right or bottom edge are dropped by the floor; the
            // column count only serves as the guard in UpdateTexCoord.
            framesInRow = Mathf.FloorToInt(texWidth / frameWidth);
            framesInCol = Mathf.FloorToInt(texHeight / frameHeight);
            UpdateTexCoord();
        }
    }

	// Обновить текстурные координаты
    virtual public void UpdateTexCoord()
    {
        if (framesInRow > 0 && framesInCol > 0)
        {
            // The division is done on integers before the float is stored: with 4 frames per row,
            // cell 5 is column 1, row 1.
            float u = currentFrameWithStep % framesInRow;
            float v = currentFrameWithStep / framesInRow;
            u *= texCoordWidth;
            // Rows are counted from the top of the texture: with a cell height of 0.5, row 0
            // starts at v 0.5 and row 1 at v 0.
            v = 1 - v * texCoordHeight - texCoordHeight;
            base.SetTexCoord(u, v, u + texCoordWidth, v + texCoordHeight);
        }
    }

	// Сбросить анимацию в самый первый кадр со всеми параметрами по умолчанию
    virtual public void ResetAnim()
    {
        // With startFrame still at its default of 0, SetAnimInfo has not given a valid start, so
        // the reset and PlayAnim do nothing.
        if (startFrame > 0)
        {
            playing = false;
            currentFrame = startFrame - 1;
            currentFrameWithStep = currentFrame;
            currentTime = 0;
            currentDelayTime = 0;
            UpdateTexCoord();
        }
    }

    // Запустить анимацию с параметрами по умолчанию
    virtual public void PlayAnim()
    {
        if (startFrame > 0)
        {
            ResetAnim();
            playing = true;
            isPause = false;
            playingForward = true;
        }
    }

	// Поставить анимацию на паузу
    virtual public void PauseAnim()	
	{ isPause = true; }

	// Воспроизвести анимацию
    virtual public void ResumeAnim()
	{ isPause = false; }

	// Остановить анимацию
    virtual public void StopAnim()
    {
        // Stopping reuses PlayAnim to rewind to the first frame, clear the pause and face forward,
        // then clears playing; if startFrame is 0, only playing is cleared.
        PlayAnim();
        playing = false;
    }

	// Получить следующий кадр
    virtual public int GetNextFrameId(int currentId, bool isForward)
    {
        int frameId = currentId;
        if (isForward)
        {
            // The index is clamped at both ends: with startFrame 1 and frameCount 4, forward from
            // 3 stays 3, and backward from 0 stays 0.
            if (frameId < startFrame + frameCount - 2)
                frameId++;
        }
        else
        {
            if (frameId > startFrame - 1)
                frameId--;
        }
        return frameId;
    }

    // Обновление анимации
    override public void Update()
    {
        base.Update();
        // The base update still runs while paused; only the animation clock stops.
        if (isPause) return;
        if (enable && visible)
        {
            if (playing)
            {
                // The frame changes on the first tick after the elapsed time reaches animSpeed,
                // and any excess time is dropped when currentTime is reset to 0.
                if (currentTime < animSpeed)
                    currentTime += Time.deltaTime;
                else
                {
                    // Переключение с одного кадра на другой
                    int finishFrameId;
                    if (playingForward)
                        finishFrameId = startFrame + frameCount - 2;
                    else
                        finishFrameId = startFrame - 1;
                    bool animDone = false;
                    if (currentFrame == finishFrameId)
                    {
                        switch (playbackMethod)
                        {
                            case PlaybackMethod.FirstToLast:
                                animDone = true;
                                break;

                            case PlaybackMethod.FirstToLastAndBack:
                                // In ping-pong mode, the end of the forward pass only flips the
                                // direction, so the next step moves back one frame instead of
                                // ending.
                                if (playingForward)
                                    playingForward = false;
                                else
                                    animDone = true;
                                break;
						}
                    }

                    // Once the delay has started, currentDelayTime is non-zero and currentTime is
                    // not reset, so every later tick comes back here until the delay runs out.
                    if (!animDone && currentDelayTime == 0)
                    {
                        currentFrame = GetNextFrameId(currentFrame, playingForward);
                        // With startFrame 1 and frameStep 2, index 3 shows cell 6, so the sheet
                        // must hold (frameCount - 1) * frameStep cells after the first one.
                        currentFrameWithStep = startFrame - 1 + (currentFrame - (startFrame - 1)) * frameStep;
                        currentTime = 0;
                        UpdateTexCoord();
                    }
                    else
                    {
                        // Анимация закончилась
                        if (currentDelayTime < animDelay)
                            currentDelayTime += Time.deltaTime;
                        else
                        {
                            // Also reached with an animDelay of 0, which rewinds on the same tick
                            // the end is detected.
                            currentTime = 0;
                            currentDelayTime = 0;
                            currentFrame = startFrame - 1;
                            currentFrameWithStep = currentFrame;
                            if (playbackMethod == PlaybackMethod.FirstToLastAndBack && !playOnce)
                            {
                                // Looping ping-pong resumes at the second frame, because the first
                                // one has just been shown at the end of the backward pass.
                                currentFrame = GetNextFrameId(startFrame - 1, true);
                                currentFrameWithStep = startFrame - 1 + (currentFrame - (startFrame - 1)) * frameStep;
                            }
                            playingForward = true;
                            // When playing once, the texture is not refreshed, so the last shown
                            // frame stays on screen even though the index has been rewound.
                            if (playOnce)
                                playing = false;
                            else
                                UpdateTexCoord();
                        }
                    }
                }
            }
        }
    }
}
