/*
 * Builds the hint overlays for the current level from hard-coded tables keyed by room and level,
 * then fades each hint in and out as play goes on. CreateLabelForLevel fills an array of
 * HelpNodeScript nodes through CreateNodes, CreateTextsAndSprites, SetText and SetSprite.
 * OnGameStart resets every node's timers and records which side of its trigger lines the spider
 * starts on. Update then moves each active node through three phases: phase 0 waits until the
 * spider crosses the required X and Y lines, phase 1 fades in after timeShow, and phase 2 fades
 * out after timeHide, then deactivates the node. Sprites flagged shouldMove swing between two
 * points while their node is updated.
 */
using UnityEngine;
using System;

[Serializable]
public class HelpLabelScript : SceneObjectScript
{
private HelpNodeScript[] nodes; //массив объектов, содержащих подсказки

public override void Awake()
{
    base.Awake();

    // An empty array lets Update and OnGameStart loop safely on levels that have no hints.
    nodes = new HelpNodeScript[0];
}

public virtual void ClearHelp()
{
    // Each node is destroyed before the array is replaced with an empty one.
    for (int i = 0; i < nodes.Length; ++i)
        nodes[i].Destroy();
    nodes = new HelpNodeScript[0];
}

public virtual void CreateNodes(int nodesCount)
{
    // Replaces the array; each new node gets a default hide time of 6 seconds, which level setup
    // may override.
    nodes = new HelpNodeScript[nodesCount];

    for (int i = 0; i < nodesCount; ++i)
    {
        nodes[i] = AddObjectWithScript(typeof(HelpNodeScript), false) as HelpNodeScript;
        nodes[i].timeHide = 6;
    }
}

public virtual void CreateTextsAndSprites(int nodeId, int textCount, int spriteCount)
{
    // An out-of-range nodeId is ignored.
    if (nodeId >= 0 && nodeId < nodes.Length)
        nodes[nodeId].CreateTextsAndSprites(textCount, spriteCount);
}

public virtual void CreateLabelForLevel(int roomId, int levelId)
{
    switch(roomId)
    {
    case 1: //!пещера!
        switch(levelId)
        {
        case 1: //tutorial 1
            // Node 0 has no crossing flags, so it leaves phase 0 on the first update after the
            // game starts.
            CreateNodes(2);
            CreateTextsAndSprites(0, 1, 5);
            nodes[0].SetText(0, "tt_helper_1_1b", 25, 490, 750);
            nodes[0].SetSprite(0, "hl_arrow_2", 520, 790, 40, 40, 540, 790, 0, true, false, true); //красная
            nodes[0].SetSprite(1, "hl_arrow_1", 540, 825, 30, 23, 550, 815, 0, true, false, true); //синие
            nodes[0].SetSprite(2, "hl_arrow_1", 610, 825, 30, 23, 600, 815, 0, false, false, true);
            nodes[0].SetSprite(3, "hl_arrow_1", 540, 770, 30, 23, 550, 780, 0, true, true, true);
            nodes[0].SetSprite(4, "hl_arrow_1", 610, 770, 30, 23, 600, 780, 0, false, true, true);
            //
            CreateTextsAndSprites(1, 1, 1);
            // Node 1 waits until the spider passes this horizontal line, converted from
            // origin-screen units to world units, and fades in at once since timeShow is 0.
            nodes[1].crossY = Screen2D.OriginScreenToWorld(500);
            nodes[1].showOnCrossY = true;
            nodes[1].timeShow = 0;
            nodes[1].timeHide = 6;
            nodes[1].SetText(0, "tt_helper_1_1a", 25, 660, 720);
            nodes[1].SetSprite(0, "hl_arrow_2", 620, 750, 40, 40, 640, 750, 0, false, false, true);
            break;
        case 3: //!свечка!
            CreateNodes(1);
            CreateTextsAndSprites(0, 1, 2);
            // This node waits until the spider passes a vertical line, then fades in after 2
            // seconds and starts to fade out after 8.
            nodes[0].crossX = Screen2D.OriginScreenToWorld(580);
            nodes[0].showOnCrossX = true;
            nodes[0].timeShow = 2;
            nodes[0].timeHide = 8;
            nodes[0].SetText(0, "tt_helper_3_1", 25, 660, 750);
            nodes[0].SetSprite(0, "hl_finger", 500, 700, 40, 95, 0, 0, 0, false, false, false);
            nodes[0].SetSprite(1, "hl_line", 580, 755, 175, 5, 0, 0, 0, false, false, false); 
            break;
        case 5: //!подсказка - взаимодействие с феном!
            CreateNodes(1);
            CreateTextsAndSprites(0, 1, 1);
            nodes[0].SetText(0, "tt_helper_5_1", 25, 580, 600);
            nodes[0].SetSprite(0, "hl_attention", 580, 620, 40, 36, 0, 0, 0, false, false, false); //!восклицательный знак!
            break;
        case 6: //!подсказка - взаимодействие с фащином!
            CreateNodes(1);
            CreateTextsAndSprites(0, 1, 1);
            nodes[0].SetText(0, "tt_helper_6_1", 25, 350, 550);
            nodes[0].SetSprite(0, "hl_attention", 350, 580, 40, 36, 0, 0, 0, false, false, false); //!восклицательный знак!
            break;
        case 11: //!подсказка - телефон!
            CreateNodes(1);
            CreateTextsAndSprites(0, 1, 1);
            nodes[0].SetText(0, "tt_helper_11_1", 25, 375, 470);
            nodes[0].SetSprite(0, "hl_attention", 375, 500, 40, 36, 0, 0, 0, false, false, false); //!восклицательный знак!
            break;
        case 13: //!подсказка - шкаф с дисками!
            CreateNodes(1);
            CreateTextsAndSprites(0, 1, 1);
            nodes[0].SetText(0, "tt_helper_13_1", 25, 530, 750);
            nodes[0].SetSprite(0, "hl_attention", 530, 780, 40, 36, 0, 0, 0, false, false, false); //!восклицательный знак!
            break;
        case 21: //!подсказка - доска и пластинка!
            CreateNodes(1);
            CreateTextsAndSprites(0, 1, 1);
            nodes[0].SetText(0, "tt_helper_21_1", 25, 170, 400);
            nodes[0].SetSprite(0, "hl_attention", 170, 430, 40, 36, 0, 0, 0, false, false, false); //!восклицательный знак!
            break;
        default:
            break;
        }
        break;
    case 2: //!беседка!
        switch(levelId)
        {
        case 1: //!подсказка - клубок!
            CreateNodes(1);
            CreateTextsAndSprites(0, 1, 4);
            nodes[0].SetText(0, "tt_helper_1_2", 25, 570, 440);
            nodes[0].SetSprite(0, "hl_arrow_1", 425, 470, 30, 23, 435, 460, 0, true, false, true);
            nodes[0].SetSprite(1, "hl_arrow_1", 530, 470, 30, 23, 520, 460, 0, false, false, true);
            nodes[0].SetSprite(2, "hl_arrow_1", 425, 380, 30, 23, 435, 390, 0, true, true, true);
            nodes[0].SetSprite(3, "hl_arrow_1", 530, 380, 30, 23, 520, 390, 0, false, true, true);
            break;
        case 3: //!появляется в правом нижнем углу!
            CreateNodes(1);
            CreateTextsAndSprites(0, 1, 1);
            nodes[0].crossY = Screen2D.OriginScreenToWorld(500);
            nodes[0].showOnCrossY = true;
            nodes[0].timeShow = 0;
            nodes[0].timeHide = 6;
            nodes[0].SetText(0, "tt_helper_3_2", 25, 410, 440);
            nodes[0].SetSprite(0, "hl_attention", 410, 460, 40, 36, 0, 0, 0, false, false, false); //!восклицательный знак!
            break;
        case 6: //!подсказка - шиворот-навыворот!
            CreateNodes(1);
            CreateTextsAndSprites(0, 1, 1);
            nodes[0].SetText(0, "tt_helper_6_2", 25, 575, 610);
            // Right alignment with anchor (1, 0) is used for this text only; every other hint
            // keeps the default alignment.
            nodes[0].texts[0].labelScript.SetAlignment(TextAlignment.Right);
            nodes[0].texts[0].labelScript.SetAnchor(new Vector2(1, 0));
            nodes[0].SetSprite(0, "hl_arrow_2", 600, 640, 40, 40, 600, 630, -90, true, false, true);
            break;
        default:
            break;
        }
        break;
    case 3: //!гараж!
        switch(levelId)
        {
        case 1: //!подсказка - двигать рамку!
            CreateNodes(1);
            CreateTextsAndSprites(0, 1, 2);
            nodes[0].SetText(0, "tt_helper_1_3", 25, 400, 450);
            nodes[0].texts[0].SetAnchorPoint(0.5f, 0.5f);
            nodes[0].SetSprite(0, "hl_arrow_2", 370, 500, 40, 40, 380, 500, 0, true, false, true);
            nodes[0].SetSprite(1, "hl_arrow_2", 390, 400, 40, 40, 370, 400, 0, false, true, true);
            break;
        case 6: //!подсказка - иголка!
            CreateNodes(1);
            CreateTextsAndSprites(0, 1, 1);
            nodes[0].SetText(0, "tt_helper_6_3", 25, 550, 400);
            nodes[0].SetSprite(0, "hl_attention", 550, 430, 40, 36, 0, 0, 0, false, false, false); //!восклицательный знак!
            break;
        default:
            break;
        }
        break;
    case 4: //!кухня!
        switch(levelId)
        {
        case 1: //!подсказка - видеовызов!
            CreateNodes(2);           
            CreateTextsAndSprites(0, 1, 1);
            nodes[0].SetText(0, "tt_helper_1_4a", 25, 540, 535);
            nodes[0].texts[0].SetAnchorPoint(0.5f, 0.5f);
            nodes[0].SetSprite(0, "hl_attention", 540, 580, 40, 40, 540, 580, 0, true, false, false); //!восклицательный знак!
            // Overrides the 6-second default from CreateNodes, so this node starts fading out
            // after 4 seconds.
            nodes[0].timeHide = 4;
            //
            CreateTextsAndSprites(1, 1, 2);          
            nodes[1].crossY = Screen2D.OriginScreenToWorld(550);
            nodes[1].showOnCrossY = true;
            nodes[1].timeShow = 0;
            nodes[1].timeHide = 4;
            nodes[1].SetText(0, "tt_helper_1_4b", 25, 400, 460);
            nodes[1].SetSprite(0, "hl_finger", 370, 500, 36, 75, 0, 0, 0, false, false, false);
            nodes[1].SetSprite(1, "hl_line", 450, 555, 175, 5, 0, 0, 0, false, false, false); 
            break;
        case 3: //!подсказка - виндовзять!
            CreateNodes(1);
            CreateTextsAndSprites(0, 1, 1);
            nodes[0].SetText(0, "tt_helper_3_4", 25, 450, 287);
            nodes[0].SetSprite(0, "hl_arrow_2", 490, 310, 40, 40, 510, 310, 0, true, false, true);
            nodes[0].timeHide = 5;
            break;
        default:
            break;
        }
        break;
    case 5: //!спальня!
        switch(levelId)
        {
        case 1: //!подсказка - телевизор!
            CreateNodes(2);
            CreateTextsAndSprites(0, 1, 2);
            nodes[0].SetText(0, "tt_helper_6_5a", 25, 425, 427);
            nodes[0].SetSprite(0, "hl_attention", 425, 450, 40, 36, 425, 450, 0, true, false, true); //!восклицательный знак!
            nodes[0].SetSprite(1, "hl_arrow_1", 475, 440, 26, 20, 485, 440, 0, true, true, true); //кнопка переключения
            nodes[0].timeHide = 6;
            //
            CreateTextsAndSprites(1, 1, 1);
            // With no crossing flags, this node shows 2.7 seconds after the game starts, while
            // node 0 is still on screen.
            nodes[1].timeShow = 2.7f;
            nodes[1].timeHide = 6;
            nodes[1].SetText(0, "tt_helper_6_5b", 25, 585, 490);
            nodes[1].SetSprite(0, "hl_finger", 540, 550, 36, 75, 540, 530, 0, false, false, true);
            break;
        case 2: //!подсказка - матрас и подушки!
            CreateNodes(1);
            CreateTextsAndSprites(0, 1, 1);
            nodes[0].SetText(0, "tt_helper_1_5", 25, 610, 487);
            nodes[0].SetSprite(0, "hl_attention", 610, 510, 40, 40, 610, 510, 0, true, false, true); //!восклицательный знак!
            nodes[0].timeHide = 5;
            break;
        case 11: //!подсказка - кукла!
            CreateNodes(1);
            CreateTextsAndSprites(0, 1, 1);
            nodes[0].SetText(0, "tt_helper_11_5", 25, 500, 407);
            nodes[0].SetSprite(0, "hl_attention", 500, 430, 40, 40, 0, 0, 0, true, false, false); //!восклицательный знак!
            nodes[0].timeHide = 6;
            break;
        default:
            break;
    }
        break;
    }
}

public override void Update()
{
    if (isPause) return;
    // Inactive nodes are skipped entirely, including their sprite animation.
    for (int i = 0; i < nodes.Length; ++i)
    {
        var node = nodes[i];
        if (node.isActive)
        {
            if (node.showingPhase == 0)
            {
                // The side recorded in OnGameStart decides the test: for crossX 5 and a starting
                // spider x of 2, currentCrossX is 3, so the flag is set once the spider's x
                // reaches 5 or more.
                if (!node.getCrossX && node.showOnCrossX)
                {
                    if (node.currentCrossX >= 0)  //выбор отрицательно-положительной (или положительно-отрицательной) позиция объекта 
                    { if (node.crossX - gameManager.spider.thisTransform.position.x <= 0) node.getCrossX = true; }
                    else
                    { if (node.crossX - gameManager.spider.thisTransform.position.x >= 0) node.getCrossX = true; }
                }
                if (!node.getCrossY && node.showOnCrossY)
                {
                    if (node.currentCrossY >= 0)  //выбор отрицательно-положительной (или положительно-отрицательной) позиция объекта 
                    { if (node.crossY - gameManager.spider.thisTransform.position.y <= 0) node.getCrossY = true; }
                    else
                    { if (node.crossY - gameManager.spider.thisTransform.position.y >= 0) node.getCrossY = true; }
                }

                // An axis counts when no crossing is required on it or its crossing has happened;
                // both axes must count to enter phase 1.
                int count = 0;
                if (!node.showOnCrossX || (node.showOnCrossX && node.getCrossX)) count++;
                if (!node.showOnCrossY || (node.showOnCrossY && node.getCrossY)) count++;
                if (count == 2) node.showingPhase = 1;
                
                break;
            }

            // currentTime advances only after the node has left phase 0, so timeShow and timeHide
            // are measured from that point.
            node.currentTime += Time.deltaTime;

            // Fade-in runs for showingTime, 0.1 seconds from OnGameStart; then the counter resets
            // and phase 2 begins.
            if (node.showingPhase == 1 && node.currentTime > node.timeShow)
            {
                if (node.currentShowingTime < node.showingTime)
                {
                    node.currentShowingTime += Time.deltaTime;
                    float t = node.currentShowingTime / node.showingTime;
                    // Clamping t to 1 keeps a frame that overshoots showingTime from pushing alpha
                    // past full.
                    if (node.currentShowingTime > node.showingTime) 
                    {
                        t = 1.0f;
                        node.currentShowingTime = 0;
                        node.showingPhase = 2;                
                    }
                    node.SetAlpha(t);
                }
            }

            // Fade-out reuses the same counter; at its end the node returns to phase 0 and is
            // deactivated, so it never shows again until OnGameStart.
            if (node.showingPhase == 2 && node.currentTime > node.timeHide)
            {
                if (node.currentShowingTime < node.showingTime)
                {
                    node.currentShowingTime += Time.deltaTime;
                    float t = node.currentShowingTime / node.showingTime;
                    if (node.currentShowingTime > node.showingTime)
                    {
                        t = 1.0f;
                        node.showingPhase = 0;
                        node.isActive = false;
                    }
                    node.SetAlpha(1.0f - t);
                }
            }

            //анимация положения стрелок
            for (int j = 0; j < node.sprites.Length; ++j)
                if (node.sprites[j].shouldMove)
                {
                    // t follows (cos(5 * time) + 1) / 2, swinging from 1 to 0 and back about every
                    // 1.26 seconds, and every moving sprite shares this timing.
                    float t = (Mathf.Cos(Time.time * 5) + 1.0f) * 0.5f;
                    node.sprites[j].SetWorldPosition2D(Vector2.Lerp(node.sprites[j].startPoint, node.sprites[j].endPoint, t));                  
                }
        }
    }
}

public override void OnLevelLoaded()
{
    // Global.lastLevelsId is read as the room and Global.lastLevelId as the level within it.
    CreateLabelForLevel(Global.lastLevelsId, Global.lastLevelId);
    SetVisible(false);
}

public override void OnGameReset()
{
    base.OnGameReset();
    SetVisible(false);
}

public override void OnGameStart()
{
    base.OnGameStart();
    // Every node is reset to phase 0 with zeroed timers, made transparent and then visible, so it
    // appears only through the fade-in.
    for (int i = 0; i < nodes.Length; ++i)
    {
        nodes[i].isActive = true; 
        nodes[i].currentTime = 0;
        nodes[i].showingPhase = 0;
        nodes[i].showingTime = 0.1f;
        nodes[i].currentShowingTime = 0;

        nodes[i].getCrossX = false;
        nodes[i].getCrossY = false;
        // These differences fix which side of each trigger line the spider starts on; Update
        // compares the live difference against their sign.
        nodes[i].currentCrossX = nodes[i].crossX - gameManager.spider.thisTransform.position.x;
        nodes[i].currentCrossY = nodes[i].crossY - gameManager.spider.thisTransform.position.y;

        nodes[i].SetAlpha(0);
        nodes[i].SetVisible(true);
    }
}
}

//спрайт подсказки с возможностью перемещения между двумя точками
[Serializable]
public class HelpLabelSpriteScript : Sprite2DScript
{
[HideInInspector]
public Vector2 startPoint = new Vector2();
[HideInInspector]
public Vector2 endPoint = new Vector2();
[HideInInspector]
public bool shouldMove = false;
}
