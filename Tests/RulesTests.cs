/*
 * Checks the rules of single parts: a button's click on release, a scene object's state through
 * game events, star totals unlocking rooms, sprite frame UVs and localization fallbacks. Menu
 * builds the main menu past the splash and returns its manager, whose factory methods create the
 * parts under test. Clicks records the index of each button that reports a click.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
    /// <summary>
    /// Records the index of each clicked button, in order.
    /// </summary>
    class Clicks : InputHandlerScript
    {
        public List<int> ids = new List<int>();
        public override void OnClick(Button2DScript button) { ids.Add(button.index); }
    }

    MainMenuSceneManagerScript Menu()
    {
        Global.showedLogo = true;
        Global.mainMenuSceneLoadState = 0;
        Scenes.Build(ScenesList.MainMenuScene);
        Program.Wait(1);
        return GameObject.Find("MainMenuSceneManager").GetComponent(typeof(MainMenuSceneManagerScript)) as MainMenuSceneManagerScript;
    }

    [Fact]
    public void ButtonReachesOnClickOnlyWhenReleasedInsideItsRect()
    {
        // A label button with index 77, whose handler is swapped for Clicks after creation; one
        // frame lets it settle.
        LabelButtonScript button = Menu().CreateLabelButton(77, 0.5f, 0.2f, 0.5f, 0.1f, 0, 0, 20, 9, 0, "mmi_button", "options");
        Clicks clicks = new GameObject().AddComponent(typeof(Clicks)) as Clicks;
        button.inputHandler = clicks;
        Host.Frame();

        // A tap inside clicks once; a swipe that ends outside the rect and a tap at x 300 add
        // nothing.
        Program.Swipe(160, 96, 160, 96);
        Assert.Equal(new List<int> { 77 }, clicks.ids);
        Program.Swipe(160, 96, 160, 20);
        Program.Swipe(300, 96, 300, 96);
        Assert.Single(clicks.ids);
    }

    [Fact]
    public void SceneObjectFollowsGameEventsAndResetRestoresItsPosition()
    {
        Global.lastLevelsId = 1;
        Global.lastLevelId = 2;
        Scenes.Build(ScenesList.GameScene);
        Host.Frame();
        GameManagerScript gm = GameObject.Find("GameManager").GetComponent(typeof(GameManagerScript)) as GameManagerScript;
        FlyScript fly = null;
        // The ?? keeps the first fly found and ignores any later ones.
        for (int i = 0; i < gm.commonObjects.count; i++)
            fly = fly ?? gm.commonObjects.GetObject(i) as FlyScript;
        Assert.Equal(SceneObjectState.Init, fly.sceneObjectState);
        // The fly stays in Init until the game starts, and is in Update 4 s later.
        Program.Wait(4);
        Assert.Equal(SceneObjectState.Update, fly.sceneObjectState);

        Vector3 start = fly.initPosition;
        fly.SetWorldPosition2D(start.x + 1, start.y - 2);
        gm.ApplyEventForSceneObjects(SceneObjectEvent.GameReset);
        Assert.Equal(SceneObjectState.Init, fly.sceneObjectState);
        // Reset must put the fly back at initPosition and into Init; the Vector2 casts compare x
        // and y only.
        Assert.Equal((Vector2)start, (Vector2)fly.thisTransform.position);
        gm.ApplyEventForSceneObjects(SceneObjectEvent.GameStart);
        Assert.Equal(SceneObjectState.Update, fly.sceneObjectState);
        gm.ApplyEventForSceneObjects(SceneObjectEvent.CatchFly);
        Assert.Equal(SceneObjectState.End, fly.sceneObjectState);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void StatisticUnlocksRoomsByTotalStarsAndKeepsPassedLevels()
    {
        Menu();
        GameStatistic stat = GameStatistic.GetInstance();
        stat.ResetStatistic();
        // At 3 stars a level, the total after i + 1 levels is 3(i + 1); room 1 enables at i 16
        // (51), room 2 at i 33 (102) and room 3 at i 49 (150).
        for (int i = 0; i < 50; i++)
        {
            stat.SetLevelAsPassed(i / 25, i % 25, 3, 0, 10, 100);
            stat.UnlockRooms();
            int total = stat.GetTotalStarCount();
            Assert.Equal(3 * (i + 1), total);
            Assert.Equal(new[] { true, total >= 50, total >= 100, total >= 150 }, System.Array.ConvertAll(stat.rooms, r => r.enable));
        }

        // Reset clears the statistic in memory, and LoadStatistic brings back the saved data:
        // level 24 of room 1 passed with 3 stars, 150 in total, and room 3 enabled.
        stat.ResetStatistic();
        Assert.NotEqual(1, stat.rooms[1].levels[24].state);
        stat.LoadStatistic();
        Assert.Equal(1, stat.rooms[1].levels[24].state);
        Assert.Equal(3, stat.rooms[1].levels[24].star);
        Assert.Equal(150, stat.GetTotalStarCount());
        Assert.True(stat.rooms[3].enable);
    }

    [Fact]
    public void AnimSpriteFramesStepByTheFrameSizeOnAPaddedSheet()
    {
        AnimSpriteScript sprite = Menu().CreateGUIObject(typeof(AnimSpriteScript), 0.5f, 0.5f, 0.2f, 0.2f, 0.5f, 0.5f, 0, 9, 0) as AnimSpriteScript;
        sprite.SetTexture("mmi_button", "Texture/MainMenu/");
        Texture tex = sprite.thisMeshRenderer.material.mainTexture;
        // Each frame is 0.4 of the sheet each way, so the frames do not fill it exactly; frame 4's
        // first UV must step by that frame size to (0.4, 0.2), to 4 places.
        sprite.SetAnimInfo(tex.width * 0.4f, tex.height * 0.4f, 1, 4, 0.1f);
        sprite.SetFrame(4);
        Assert.Equal(0.4f, sprite.thisMeshFilter.mesh.uv[0].x, 4);
        Assert.Equal(0.2f, sprite.thisMeshFilter.mesh.uv[0].y, 4);
    }

    [Fact]
    public void LabelShowsTheEnglishTextOfItsKey()
    {
        MainMenuSceneManagerScript menu = Menu();
        Label2DScript label = menu.CreateGUIObject(typeof(Label2DScript), 0.5f, 0.1f, 0.5f, 0.1f, 0.5f, 0.5f, 0, 9, 0) as Label2DScript;
        // The key "childsroom" must show its English text on the label after one frame.
        label.SetLocalizationText("childsroom");
        Host.Frame();
        Assert.Contains(Host.Look(), s => s.StartsWith("text \"children's room\""));
    }

    [Fact]
    public void LocalizationFallsBackToEnglishThenToTheKey()
    {
        // A German system language selects DE; a key with no German text gives the English one,
        // and an unknown key gives the key itself.
        Application.systemLanguage = SystemLanguage.German;
        Menu();
        Assert.Equal(LocalizationLang.DE, Localization.currentLanguage);
        Assert.Equal("children's room", Localization.GetInstance().GetText("childsroom"));
        Assert.Equal("no such key", Localization.GetInstance().GetText("no such key"));
        Application.systemLanguage = SystemLanguage.English;
    }
}
