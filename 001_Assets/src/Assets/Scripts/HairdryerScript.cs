/*
 * Runs a toggleable blower that pushes nearby physics bodies and draws its airflow as short-lived
 * fading streak particles. Awake builds the body sprite and a fixed pool of particle sprites under
 * one parent, sizes the airflow rectangle, and starts switched off. A touch that both begins and
 * ends within the object's radius calls Switch, which changes animation frames and visibility and
 * releases any looping sound. While active, Update jitters the body sprite, advances each
 * particle's timer, and adds force to bodies whose position lies inside the airflow rectangle.
 * flipX mirrors the rectangle, the particle direction and the push direction.
 */
using UnityEngine;
using System;

[Serializable]
public class HairdryerScript : SceneObjectScript
{
[HideInInspector]
public float airflowWidth;
[HideInInspector]
public float airflowLength;
/// <summary>
/// Multiplied by Time.deltaTime and 0.005 in Update, so the default 150 gives a force of 0.75 per
/// second of play.
/// </summary>
public float airflowPower;
[HideInInspector]
public bool isOn = false;
[HideInInspector]
public bool flipX = false;
private AnimSpriteScript hairdryerSprite; //спрайт фена
private Sprite2DScript[] airflowParticles; //спрайты анимации потока воздуха из фена
private int particlesCount = 8; //кол-во частиц потока
private GameObject particlesParent; //родительский объект для спрайтов частиц
private SMAudioSource soundSource; //звуковой источник

//поля для анимации потока воздуха из фена
private float[] st_time; //таймер для каждого спрайта частицы
private int st_num; //кол-во спрайтов частиц
private int c_st; //счетчик циклов прокрутки таймеров
private float st_dt = 0; //временной сдвиг для 1-й итерации цикла

private bool pressed = false; //верно, когда "нажали" на фен

public override void Awake()
{
    base.Awake();
    texturePath = "Texture/Game/Items/";
    
    hairdryerSprite = AddSprite(typeof(AnimSpriteScript), "winder_anim", 0.5f, 0.5f, 254) as AnimSpriteScript;
    hairdryerSprite.SetAnimInfo(120, 99, 1, 4, 0.1f, 0);

    airflowWidth = 20;
    airflowLength = 320;
    airflowPower = 150;

    //создаем невидимые частицы
    st_num = (int)(airflowWidth * airflowLength / 400.0f); //кол-во частиц
    // With the sizes set above, st_num is 20 * 320 / 400 = 16, so the timer and sprite arrays each
    // hold 16 entries.
    st_time = new float[st_num];
    airflowParticles = new Sprite2DScript[st_num];
    particlesParent = new GameObject();
    // Keeping every particle under one child lets UpdateAirflow move the whole stream with a
    // single offset.
    particlesParent.transform.parent = thisTransform;
    particlesParent.transform.localPosition = Vector3.zero;
    for (int i = 0; i < st_num; ++i)
    {
        airflowParticles[i] = AddSprite(typeof(AnimSpriteScript), "winder_strip", 0.5f, 0.5f, 255);
        airflowParticles[i].thisTransform.parent = particlesParent.transform;
    }

    // The rectangle and the particle parent offset are set before the particles are scattered;
    // Switch(false) then stops the animation and hides the airflow.
    UpdateAirflow();
    UpdateParticlesInitPosition();

    Switch(false);
}

public override void ResetObject()
{
    base.ResetObject();
    // Reapplies the stored isOn flag, not the current isActive, so a reset brings back the
    // configured state, not the player's last toggle.
    Switch(isOn);
}

public override void OnCatchFly()
{
    StopSound();
}

public override void OnGameEnd()
{
    base.OnGameEnd();
    StopSound();
}

public override void OnDestruction()
{
    base.OnDestruction();
    StopSound();
}

/// <summary>
/// Clears the reference after freeing it, so repeated calls from Switch, OnCatchFly, OnGameEnd and
/// OnDestruction free the source at most once.
/// </summary>
public virtual void StopSound()
{
    if (soundSource != null)
    {
        soundManager.FreeSource(soundSource);
        soundSource = null;
    }
}

public virtual void Switch(bool on)
{
    isActive = on;
    if (isActive)
    {
        // On shows animation frames 2 to 3 in a loop; off holds frame 1 and puts the body back at
        // its unjittered position.
        hairdryerSprite.SetAnimInfo(120, 99, 2, 3, 0.1f, 0);
        hairdryerSprite.PlayAnim();
    }
    else
    {
        hairdryerSprite.SetAnimInfo(120, 99, 1, 1, 0.1f, 0);
        hairdryerSprite.StopAnim();
        hairdryerSprite.SetWorldLocalPosition2D(0, 0);
    }

    // Any looping sound is released on every toggle; OnTouchEnd starts a new one only after this
    // call, so the new source is not freed here.
    StopSound();
    UpdateWithCurrentState();
}

public virtual void UpdateWithCurrentState()
{
    SetVisible(isActive);
    // The body sprite is set visible after SetVisible(isActive), so it stays shown even when the
    // object is switched off.
    hairdryerSprite.SetVisible(true);

    UpdateAirflow();
}

//обновление начального позиционирования частиц
public virtual void UpdateParticlesInitPosition()
{
    // Scatters particles only while switched off; while on, Update respawns them itself.
    if (!isActive)
    {
        float flip = 0.0f;
        if (flipX) flip = -1; else flip = 1;
        for (int i = 0; i < st_num; ++i)
        {
            // A timer of 1 makes the particle respawn on its first active frame, with alpha 0 and
            // a random delay.
            st_time[i] = 1.0f;
            // x falls within half the airflow width either side of the centre; y falls within 90%
            // of the length, negative when flipped.
            airflowParticles[i].SetLocalPosition2D(new Vector2((0.5f - UnityEngine.Random.Range(0, 1.0f)) * airflowWidth, UnityEngine.Random.Range(0, 1.0f) * airflowLength * 0.9f * flip));
            // scaleY ends in 0.2 to 0.5 and scaleX in 0.1 to 0.5.
            float scaleY = (0.4f + 0.6f * UnityEngine.Random.Range(0, 1.0f)) * 0.5f;
            airflowParticles[i].thisTransform.localScale = new Vector3(airflowParticles[i].thisTransform.localScale.x, scaleY, airflowParticles[i].thisTransform.localScale.z);
            float scaleX = (0.2f + 0.8f * UnityEngine.Random.Range(0, 1.0f)) * 0.5f;
            airflowParticles[i].thisTransform.localScale = new Vector3(scaleX, airflowParticles[i].thisTransform.localScale.y, airflowParticles[i].thisTransform.localScale.z);
        }
    }
}

public virtual void UpdateAirflow()
{
    // Half the width and the full length are converted from origin-screen units to world units
    // before building the rectangle.
    var airflowSize = Screen2D.OriginScreenToWorld(new Vector2(airflowWidth * 0.5f, airflowLength));
    // The flipped rectangle is the unflipped one turned 180 degrees, reaching from the nozzle line
    // toward negative y.
    if (flipX)
    {
        localRectVertex[0] = new Vector2(airflowSize.x, 0);
        localRectVertex[1] = new Vector2(-airflowSize.x, 0);
        localRectVertex[2] = new Vector2(-airflowSize.x, -airflowSize.y);
        localRectVertex[3] = new Vector2(airflowSize.x, -airflowSize.y);
    }
    else
    {
        localRectVertex[0] = new Vector2(-airflowSize.x, 0);
        localRectVertex[1] = new Vector2(airflowSize.x, 0);
        localRectVertex[2] = new Vector2(airflowSize.x, airflowSize.y);
        localRectVertex[3] = new Vector2(-airflowSize.x, airflowSize.y);
    }

    UpdateRect();
    // The particle parent sits 20% of the content size off the centre, with its y offset negated
    // when flipped.
    if (flipX)
        particlesParent.transform.localPosition = new Vector2(worldContentSize.x * 0.2f, worldContentSize.y * -0.2f);
    else
        particlesParent.transform.localPosition = new Vector2(worldContentSize.x * 0.2f, worldContentSize.y * 0.2f);
}

public virtual void SetFlipX(bool value)
{
    flipX = value;
    UpdateAirflow();
    UpdateParticlesInitPosition();
    // The body sprite is mirrored with SetFlipY, matching the y-axis mirroring of the airflow.
    hairdryerSprite.SetFlipY(flipX);
}

public override void OnTouchBegan(Vector2 worldPosition)
{
    // Only a press that starts inside the radius arms the toggle in OnTouchEnd.
    if (Vector2.Distance(worldPosition, thisTransform.position) < worldObjectRadius)
        pressed = true;
    else
        pressed = false;
}

public override void OnTouchEnd(Vector2 worldPosition)
{
    if (pressed && Vector2.Distance(worldPosition, thisTransform.position) < worldObjectRadius)
    {
        Switch(!isActive);
        soundManager.PlaySound("winder_chk", AudioSourceType.Sound, false);
        if (isActive)
            soundSource = soundManager.PlaySound("winder", AudioSourceType.Sound, true);
    }

    pressed = false;
}

public override void SetContentSize(float contentWidth, float contentHeight, Vector2 screenSize, float orthoSize, float screenRatio)
{
    base.SetContentSize(contentWidth, contentHeight, screenSize, orthoSize, screenRatio);

    // Skipped until Awake has created the body sprite; particles get 30% of the content width.
    if (hairdryerSprite)
    {
        hairdryerSprite.SetContentSize2D(contentWidth, contentHeight);
        for(int i = 0; i < st_num; ++i)
            airflowParticles[i].SetContentSize2D(contentWidth * 0.3f, contentHeight);

        UpdateAirflow();
    }
}

public override void OnGamePause()
{
    base.OnGamePause();
    // Only an active blower pauses or resumes its looping source.
    if (isActive) soundManager.StopSource(soundSource);
}

public override void OnGameResume()
{
    base.OnGameResume();
    if (isActive) soundManager.PlaySource(soundSource);
}

public override void Update()
{
    if (isPause) return;
    // Each active frame also shifts the body sprite by up to 2% of its content size to make it
    // shake.
    if (enable && gameManager && sceneObjectState == SceneObjectState.Update && isActive)
    {
        //генерация выходящего из фена воздуха
        hairdryerSprite.SetWorldLocalPosition2D(UnityEngine.Random.Range(0, 1.0f) * worldContentSize.x * 0.02f, UnityEngine.Random.Range(0, 1.0f) * worldContentSize.y * 0.02f);
        int i = 0;
        for (; i < st_num; ++i)
        {
            // A negative timer is a wait before the next streak and advances at plain deltaTime;
            // once positive it gains between 2 and 4 times deltaTime per frame, so a visible
            // streak lasts roughly 0.25 to 0.5 seconds.
            st_time[i] += Time.deltaTime;
            if (st_time[i] > 0.0f)
            {
                st_time[i] += Time.deltaTime * (1.0f + UnityEngine.Random.Range(0, 1.0f) * 2.0f);
                float flip = 0.0f;
                if (flipX) flip = -1; else flip = 1;
                if (st_time[i] > 1.0f)
                {
                    // Respawning sets a wait of up to 2 seconds and hides and rescatters the
                    // particle, as in UpdateParticlesInitPosition.
                    st_time[i] = - UnityEngine.Random.Range(0, 1.0f) * 2.0f;
                    airflowParticles[i].SetAlpha(0.0f);
                    airflowParticles[i].SetLocalPosition2D((0.5f - UnityEngine.Random.Range(0, 1.0f)) * airflowWidth, UnityEngine.Random.Range(0, 1.0f) * airflowLength * 0.9f * flip);
                    float scaleY = (0.4f + 0.6f * UnityEngine.Random.Range(0, 1.0f)) * 0.5f;
                    airflowParticles[i].thisTransform.localScale = new Vector3(airflowParticles[i].thisTransform.localScale.x, scaleY, airflowParticles[i].thisTransform.localScale.z);
                    float scaleX = (0.2f + 0.8f * UnityEngine.Random.Range(0, 1.0f)) * 0.5f;
                    airflowParticles[i].thisTransform.localScale = new Vector3(scaleX, airflowParticles[i].thisTransform.localScale.y, airflowParticles[i].thisTransform.localScale.z);
                }
                else
                {
                    // Alpha rises and falls linearly with the timer: 0 at 0, 1 at 0.5, 0 again at
                    // 1.
                    airflowParticles[i].SetAlpha(2.0f * (0.5f - Mathf.Abs(0.5f - st_time[i])));
                    var particlePosition = (Vector2)airflowParticles[i].thisTransform.localPosition;
                    // Streaks drift 10 units per second away from the nozzle, toward negative y
                    // when flipped.
                    airflowParticles[i].SetWorldLocalPosition2D(particlePosition.x, particlePosition.y + 10 * Time.deltaTime * flip);
                }
            }                
        }
        
        //обдув объектов воздухом
        var velocity = (GFunc.AngleToVector2(rotation2D - 90)).normalized;
        // The push direction is the unit vector for rotation2D minus 90 degrees, reversed when not
        // flipped.
        if (!flipX) velocity *= -1;
        velocity *= airflowPower * Time.deltaTime * 0.005f;

        SceneObjectScript sceneObject = null;
        Component[] rigidbodies = null;
        Rigidbody rigidbody = null;
        i = 0;
        // The containment test uses only each object's transform position, so an object counts as
        // inside only when its origin lies in the rectangle.
        for (; i < gameManager.commonObjects.count; ++i)
        {
            sceneObject = gameManager.commonObjects.GetObject(i) as SceneObjectScript;
            if (RectContainWorldPoint(sceneObject.thisTransform.position))
            {
                // Every non-kinematic Rigidbody in the object's children receives the same force.
                rigidbodies = sceneObject.GetComponentsInChildren(typeof(Rigidbody));
                foreach (Component r in rigidbodies)
                {
                    rigidbody = r as Rigidbody;
                    if (rigidbody.isKinematic) continue; //пропускаем те части объекта, которыми управляет игрок
                    rigidbody.AddForce(velocity); //остальные части не пропускаем от потока и сносим в сторону       
                }
            }
        }

        //объектам с одиночным rigidbody
        i = 0;
        // Objects in this list are pushed only through a Rigidbody on their own GameObject.
        for (; i < gameManager.additionalObjects.count; ++i)
        {
            sceneObject = gameManager.additionalObjects.GetObject(i) as SceneObjectScript;
            if (RectContainWorldPoint(sceneObject.thisTransform.position))
            {
                rigidbody = (Rigidbody)sceneObject.GetComponent(typeof(Rigidbody));
                if (rigidbody) rigidbody.AddForce(velocity);
            }
        }
    }
}
}
