/*
 * Plays real levels through the Player's frame loop and emulated mouse, then checks state, sounds
 * and what is on screen. Play sets Global as the menu would before building the game scene. Wait,
 * Tap and Cut call Listen after input, so each sound reported by Host.Look lands in heard. Seen
 * counts Look lines starting with a prefix; a trailing space, as in "tex bonus_star_im ", keeps
 * longer names such as bonus_star_im_fd out of the count.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game scene as the menu starts it: GameManagerScript with the level in Global, input as the Player gives it.
public class GameSceneTests : GameTest
{
    GameManagerScript gm;
    readonly HashSet<string> heard = new HashSet<string>();
    GameStatistic St => GameStatistic.GetInstance();

    /// <summary>
    /// wait defaults to 2.5 s, after which these levels are in Play; passing 0 leaves the camera
    /// still zooming.
    /// </summary>
    void Play(int room, int level, float wait = 2.5f)
    {
        Global.lastLevelsId = room;
        Global.lastLevelId = level;
        Global.mainMenuSceneLoadState = -1;
        Global.showedLogo = true;
        SaveProgress.isProjectWithoutMultythreads = true;
        SaveProgress.isNeedApplySettings = false;
        BurstlySDK.timeBeforeDisplayAD = 0;
        Scenes.Build(ScenesList.GameScene);
        gm = GameObject.Find("GameManager").GetComponent(typeof(GameManagerScript)) as GameManagerScript;
        Wait(wait);
    }

    void Wait(float seconds)
    {
        for (float t = 0; t < seconds; t += Host.frameTime)
        {
            Host.Frame();
            Listen();
        }
    }

    void Listen()
    {
        foreach (string s in Host.Look())
            if (s.StartsWith("sound ")) heard.Add(s.Substring(6));
    }

    void Until(System.Func<bool> done)
    {
        // Gives up silently after 150 frames, so the assertion that follows is what reports a
        // state that never came.
        for (int i = 0; i < 150 && !done(); i++) Wait(Host.frameTime);
    }

    void Tap(float x, float y) { Program.Swipe(x, y, x, y); Listen(); }
    static Vector3 Px(Component c) => Camera.main.WorldToScreenPoint(c.transform.position);
    void Tap(Component c) { Vector3 p = Px(c); Tap(p.x, p.y); }
    /// <summary>
    /// Has no bound: it returns the first common object of type T, and if none matches it throws
    /// once the index runs past the list.
    /// </summary>
    T Obj<T>() where T : class { for (int i = 0; ; i++) if (gm.commonObjects.GetObject(i) is T o) return o; }

    // a swipe of 100 px square across the middle of the spider's rope (from its start to its last link)
    void Cut()
    {
        // (a.y-b.y, b.x-a.x) is a-b turned 90 degrees. A rope from (100,300) to (100,200) gives n
        // = (50,0) and a swipe from (50,250) to (150,250).
        Vector3 a = Px(gm.spider.rope), b = Px(gm.spider.rope.GetLastChain()), m = (a + b) / 2, n = new Vector3(a.y - b.y, b.x - a.x, 0).normalized * 50;
        Program.Swipe(m.x - n.x, m.y - n.y, m.x + n.x, m.y + n.y);
        Listen();
    }
    void Key(KeyCode k) { Host.PressKey(k); Host.Frame(); }
    int Seen(string text) => Host.Look().FindAll(s => s.StartsWith(text)).Count;

    /// <summary>
    /// Looks fields up by exact name on the runtime type; a misspelt name makes GetField return
    /// null, and the call throws.
    /// </summary>
    static T F<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
    static void Set(object o, string name, object v) => o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(o, v);

    [Fact]
    public void ALevelStartsWithItsRoomHudZoomAndTheSpiderDrop()
    {
        Play(1, 2, 0);
        Host.Frame();
        Assert.Equal(GameState.Zoom, gm.gameState);
        Assert.Equal(5f, Camera.main.orthographicSize);
        foreach (string tex in new[] { "tex barn_back", "tex barn_glass", "tex menu_im", "tex restart_im", "text \"2\"" })
            Assert.Equal(1, Seen(tex));
        // Level 2 shows three slot sprites, and level 21 after reloading shows five, so the count
        // follows the level.
        Assert.Equal(3, Seen("tex bonus_star_im_fd"));
        Assert.False(gm.spider.visible);

        Wait(2.5f);
        Assert.Equal(GameState.Play, gm.gameState);
        Assert.Equal(6f, Camera.main.orthographicSize);
        Assert.True(gm.spider.visible);
        Assert.NotNull(gm.spider.rope);
        Assert.Equal(SpiderState.Hang, gm.spider.state);
        Assert.All(gm.spider.legs, leg => Assert.True(leg.thisHingeJoint.limits.min < leg.thisHingeJoint.limits.max));
        Assert.Contains("spider_op", heard);
        Wait(4.5f);
        Assert.Equal(0, Seen("text \"2\""));

        Global.lastLevelId = 21;
        Application.LoadLevel(ScenesList.GameScene);
        Host.Frame();
        Host.Frame();
        Assert.Equal(5, Seen("tex bonus_star_im_fd"));
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void ASwipeAcrossTheRopeCutsItAndTheSpiderFalls()
    {
        Play(1, 2);
        Assert.Equal(SpiderState.Hang, gm.spider.state);
        RopeScript rope = gm.spider.rope;
        Cut();
        Assert.Equal(SpiderState.Fall, gm.spider.state);
        Assert.Null(gm.spider.rope);
        // The reference kept before the cut shows the rope's last link left almost weightless.
        Assert.Equal(0.00001f, rope.GetLastChain().thisRigidbody.mass);
        Assert.Contains("rope_bleak_2", heard);
    }

    [Fact]
    public void ATapOnANailNearTheSpiderGivesANewRopeAndItClimbs()
    {
        Play(1, 3);
        Tap(Obj<NailScript>());
        Assert.Contains("rope_get", heard);
        Assert.Equal(SpiderState.Climb, gm.spider.state);
        Vector3 nail = gm.spider.nail.transform.position;
        float d = Vector3.Distance(nail, gm.spider.transform.position);
        Wait(3);
        // Climbing must close at least 30 percent of the starting distance to the nail within
        // three seconds.
        Assert.True(Vector3.Distance(nail, gm.spider.transform.position) < d * 0.7f);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void StarsFillTheHudSlotsAndATimeStarRunsOut()
    {
        Play(1, 2);
        // Cutting only after 10.5 s lets the time star fall away, so the fall collects two stars
        // and currentTimeStarCount stays 0.
        Wait(10.5f);
        Assert.Contains("star_fall", heard);
        Cut();
        Wait(1.5f);
        Assert.Contains("star_1", heard);
        Assert.Contains("star_2", heard);
        Assert.DoesNotContain("star_3", heard);
        Assert.Equal(2, F<int>(gm, "currentStarCount"));
        Assert.Equal(2, Seen("tex bonus_star_im "));
        Assert.Equal(0, F<int>(gm, "currentTimeStarCount"));

        // the next level, on the rope used again after the won one: no star before the cut, then star_1 again
        Until(() => gm.gameState == GameState.Result);
        heard.Clear();
        // (160, 192) is the result panel's next button here; on the pause panel the same point is
        // main menu.
        Tap(160, 192);
        Wait(2.5f);
        Assert.Equal(0, F<int>(gm, "currentStarCount"));
        Cut();
        Wait(1.5f);
        Assert.Contains("star_1", heard);
    }

    [Fact]
    public void CatchingTheFlyScoresSavesUnlocksAndShowsTheResultThenNext()
    {
        Play(1, 2, 0);
        // Passing sixteen levels of rooms[0] still leaves rooms[1] locked, so the unlock checked
        // below comes from this win.
        for (int i = 3; i < 19; i++) St.SetLevelAsPassed(0, i, 3, 0, 1, 100);
        Assert.False(St.rooms[1].enable);
        Wait(2.5f);
        Cut();
        Until(() => gm.gameState == GameState.Anim);
        Assert.True(gm.spider.catchFly);
        Assert.Equal(1, F<int>(gm, "currentTimeStarCount"));
        LevelInfo saved = St.rooms[0].levels[1];
        Assert.Equal(2, saved.star);
        Assert.Equal(1, saved.timeStar);
        // 4000 is the fixed level-and-star part, so the saved score equals it plus the truncated
        // time score.
        Assert.Equal(4000 + (int)F<float>(gm, "timeScore"), saved.score);
        Assert.True(F<float>(gm, "timeScore") > 2800);
        Assert.True(St.rooms[0].levels[2].isSet);
        Assert.True(St.rooms[1].enable);
        int rain = 0;
        // Sixteen samples 0.1 s apart; more than three bonus-star sightings show the star rain is
        // running.
        for (int i = 0; i < 16; i++, Wait(0.1f)) rain += Seen("tex bonus_star ");
        Assert.True(rain > 3);
        Assert.Equal(1, Seen("tex ending_face"));
        Assert.Contains("fin_chawk", heard);
        Assert.Equal(GameState.Anim, gm.gameState);

        Until(() => gm.gameState == GameState.Result);
        foreach (string s in new[] { "tex izbuhka5", "tex mt_hiscore", "text \"1000\"", "text \"3000\"", "text \"next\"" })
            Assert.Equal(1, Seen(s));
        Wait(1.5f);
        // Three stars at 0.4 s each need 1.2 s, so all are revealed after 1.5 s.
        Assert.Equal(3, Seen("tex star_stay "));
        Tap(160, 192);
        Assert.Equal(3, Global.lastLevelId);
        Assert.Equal(GameState.Zoom, gm.gameState);
        Wait(0.1f);
        Assert.Equal(1, Seen("text \"3\""));
    }

    [Fact]
    public void NextAfterLevel25OpensTheMenuAtTheNextRoomsDoor()
    {
        Play(1, 25);
        Cut();
        Until(() => gm.gameState == GameState.Result);
        Tap(160, 192);
        // After the room's last level, next opens the main menu with load state 2, showing the
        // next room's door.
        Assert.Equal(2, Global.mainMenuSceneLoadState);
        Assert.NotNull(GameObject.Find("MainMenuSceneManager"));
        Wait(1);
        Assert.Equal(1, Seen("text \"bathroom\""));
    }

    [Fact]
    public void FallingOutRestartsAfterOneSecondAndTheRestartButtonRestarts()
    {
        Play(1, 3);
        Tap(Obj<NailScript>());
        Wait(0.3f);
        Cut();
        Wait(1.5f);
        Assert.Equal(GameState.WaitForRestart, gm.gameState);
        Assert.Contains("fly_hehehe", heard);
        Wait(1);
        Assert.Equal(GameState.Zoom, gm.gameState);
        Wait(2);
        Assert.Equal(GameState.Play, gm.gameState);
        Assert.Equal(SpiderState.Hang, gm.spider.state);

        // (103, 458) is the HUD restart button; (43, 458) below is the pause button.
        Tap(103, 458);
        Assert.Equal(GameState.Zoom, gm.gameState);
        Assert.False(gm.spider.visible);
        Assert.DoesNotContain("Exception", log.ToString());

        // level objects come back as the map has them: a burst bubble, a hairdryer (w_on="1") switched off
        Host.Reset();
        Play(1, 7);
        BubbleScript bubble = Obj<BubbleScript>();
        Tap(Obj<NailScript>());
        Wait(1.5f);
        Tap(bubble);
        Wait(1);
        Assert.Equal(0, Seen("tex bubble "));
        Tap(103, 458);
        Assert.Equal(1, Seen("tex bubble "));
        Assert.True(bubble.isActive);
        // Restart must bring the bubble burst during play back to its map position and active
        // state.
        Assert.Equal(bubble.initPosition, bubble.transform.position);

        Host.Reset();
        Play(3, 5);
        HairdryerScript dryer = Obj<HairdryerScript>();
        Assert.True(dryer.isActive);
        Tap(dryer);
        Assert.False(dryer.isActive);
        Tap(103, 458);
        Assert.True(dryer.isActive);
    }

    [Fact]
    public void PauseFreezesTheSceneAndItsFourButtonsWork()
    {
        Play(1, 2);
        Cut();
        // Pausing just after the cut means an unfrozen spider would be falling, so an unchanged
        // position proves the freeze.
        Tap(43, 458);
        Assert.True(gm.isPause);
        foreach (string s in new[] { "continue", "skip level", "select level", "main menu" })
            Assert.Equal(1, Seen("text \"" + s + "\""));
        Vector3 p = gm.spider.transform.position;
        Wait(1);
        Assert.Equal(p, gm.spider.transform.position);
        Assert.True(Ropes.GetInstance().GetComponentsInChildren<RopeScript>()[0].isPause);
        // As these steps show, pause buttons at x 160 are continue 336, skip level 288, select
        // level 240 and main menu 192.
        Tap(160, 336);
        Assert.False(gm.isPause);
        Wait(0.2f);
        Assert.NotEqual(p, gm.spider.transform.position);

        Key(KeyCode.Escape);
        Assert.True(gm.isPause);
        Tap(160, 288);
        Assert.False(gm.isPause);
        Assert.Equal(3, Global.lastLevelId);
        Assert.Equal(GameState.Zoom, gm.gameState);

        Key(KeyCode.Escape);
        Tap(160, 240);
        Assert.Equal(1, Global.mainMenuSceneLoadState);
        Assert.NotNull(GameObject.Find("MainMenuSceneManager"));

        Play(1, 2);
        Key(KeyCode.Escape);
        Tap(160, 192);
        Assert.Equal(0, Global.mainMenuSceneLoadState);
        Assert.NotNull(GameObject.Find("MainMenuSceneManager"));
    }

    [Fact]
    public void TheIntroClipPlaysOnRoom1Level1AndATapSkipsIt()
    {
        Play(1, 1, 1);
        Assert.Equal(1, Seen("tex intro_bell_bell"));
        Assert.DoesNotContain("game_music loop", heard);
        Assert.Equal(GameState.Init, gm.gameState);
        Tap(160, 240);
        Assert.Equal(0, Seen("tex intro_bell_bell"));
        Assert.Equal(GameState.Zoom, gm.gameState);
        Wait(2);
        Assert.Equal(GameState.Play, gm.gameState);
        Assert.Contains("game_music loop", heard);
    }

    [Fact]
    public void ScoreIsSavedOnlyWhenItBeatsTheRecordOrHasMoreStars()
    {
        Play(1, 5, 0.1f);
        LevelInfo rec = St.rooms[0].levels[4];
        // Forces the star count and elapsed time, then recalculates, so the save rules run without
        // playing.
        void Score(int stars, float time)
        {
            Set(gm, "currentStarCount", stars);
            Set(gm, "levelPassedTime", time);
            gm.CalculateScore();
        }
        Score(1, 0.5f);
        Assert.Equal(5000, rec.score);
        Assert.True(F<bool>(gm, "highScore"));
        Assert.True(St.rooms[0].levels[5].isSet);
        Set(gm, "highScore", false);
        Score(0, 90);
        // A slow run without stars totals exactly 1000, below the stored 5000, so the record is
        // kept.
        Assert.Equal(1000f, F<float>(gm, "levelScore") + F<float>(gm, "starScore") + F<float>(gm, "timeScore"));
        Assert.Equal(5000, rec.score);
        Assert.False(F<bool>(gm, "highScore"));
        // More stars than the record updates the star count alone; the score stays 5000 and
        // highScore stays false.
        Score(2, 30.5f);
        Assert.Equal(1500f, F<float>(gm, "timeScore"));
        Assert.Equal(2, rec.star);
        Assert.Equal(5000, rec.score);
        Assert.False(F<bool>(gm, "highScore"));
    }

    [Fact]
    public void StarsAreCappedAtTheLevelsSlots()
    {
        Play(1, 2);
        StarScript star = gm.commonObjects.GetObject(2) as StarScript;
        // Four catches still stop at level 2's three slots and leave the star disabled.
        for (int i = 0; i < 4; i++) gm.CatchStar(star, true);
        Assert.Equal(3, F<int>(gm, "currentStarCount"));
        Assert.Equal(3, Seen("tex bonus_star_im "));
        Assert.False(star.enable);
    }

    [Fact]
    public void LeavingTheLevelsDeadAreaStartsTheRestart()
    {
        Play(1, 2);
        gm.spider.SetPhysicalActive(false);
        // With physics off, the spider is placed by hand: x 400 is still inside the dead area, and
        // 440 is outside it and starts the restart wait.
        gm.spider.SetPosition2D(400, 300);
        Wait(0.1f);
        Assert.Equal(GameState.Play, gm.gameState);
        gm.spider.SetPosition2D(440, 300);
        Wait(0.1f);
        Assert.Equal(GameState.WaitForRestart, gm.gameState);
        Assert.Contains("spider_fall", heard);
    }
}
