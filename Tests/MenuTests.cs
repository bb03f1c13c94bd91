/*
 * Opens the main menu as the Android player does and checks each of its jobs through taps at
 * screen pixels and the lines Host.Look lists: splash logos, section slides, options, doors, level
 * select, the return from the game and the credits. Build sets the globals the menu reads at its
 * first frame, so statistics set between Build and the first Wait are seen by Start. Menu, Field
 * and Stat are looked up on each use, so they follow the current scene after a level load. The
 * phases asserted are 2 for the main buttons, 3 for credits, 4 for level select and 5 for options.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// The main-menu jobs, driven as the Player drives them (screen pixels of a 320x480 screen).
public class MenuTests : GameTest
{
    /// <summary>
    /// Looked up on each use, so after a level load it returns the new scene's manager, or throws a
    /// NullReferenceException if the menu is gone.
    /// </summary>
    MainMenuSceneManagerScript Menu => GameObject.Find("MainMenuSceneManager").GetComponent<MainMenuSceneManagerScript>();
    GameStatistic Stat => GameStatistic.GetInstance();
    /// <summary>
    /// Reads a private instance field of the current menu by name; a misspelt name makes GetField
    /// return null and GetValue throw.
    /// </summary>
    T Field<T>(string name) => (T)typeof(MainMenuSceneManagerScript).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Menu);
    static string Look() => string.Join("\n", Host.Look());
    // a tap and one idle frame (buttons shown by the tap take presses only after a release seen while shown)
    static void Tap(float x, float y) { Program.Swipe(x, y, x, y); Host.Frame(); }
    /// <summary>
    /// Counts the lines that start with the prefix; a trailing space in the prefix, as in "tex
    /// open_star ", keeps "tex open_star_fd" out of the count.
    /// </summary>
    static int Lines(string start) => Host.Look().FindAll(l => l.StartsWith(start)).Count;

    // the menu scene as the Player (the Android build) opens it, by default after the splash has been seen (Start runs at the first frame: set the statistic before it)
    void Build(bool firstStart = false)
    {
        Global.showedLogo = !firstStart;
        // Only a first start applies the saved settings, which the options test relies on when it
        // rebuilds and expects music and sound to stay off.
        SaveProgress.isNeedApplySettings = firstStart;
        SaveProgress.isProjectWithoutMultythreads = true;
        // Load state 0 opens the menu on the start section; the return-from-game test uses 2 to
        // open a room instead.
        Global.mainMenuSceneLoadState = 0;
        Global.lastLevelsId = Global.lastLevelId = 1;
        Define.koreanBuild = false;
        Scenes.Build(ScenesList.MainMenuScene);
    }

    [Fact]
    public void ThePlayerAnswersACommandItCannotRunWithTheCommandList()
    {
        // Three commands are fed on stdin, and the command list must appear twice in the log, so
        // two of them are ones the Player cannot run.
        System.Console.SetIn(new System.IO.StringReader("tap 160\nkey Nothing\nwait 1\n"));
        Program.Main();
        Assert.Equal(2, Count("commands: "));
        Assert.NotNull(Menu);
    }

    [Fact]
    public void FirstStartShowsBothSplashLogosThenTheMenuWithMusicAndTheSpider()
    {
        Build(true);
        Program.Wait(0.1f);
        int logStart = log.ToString().Length;  // the first start logs the missing progress file, then writes it
        Assert.Contains("tex Zalrizo-splash", Look());
        Assert.DoesNotContain("dortador-splash", Look());
        // Each splash lasts about 2 s: first one logo, then the other, then at about 4 s the menu
        // spider and its opening sound, before the menu settles in phase 2.
        Program.Wait(2);
        Assert.Contains("tex dortador-splash", Look());
        Assert.DoesNotContain("Zalrizo-splash", Look());
        Program.Wait(2);
        string first = Look();
        Assert.Contains("sound spider_op", first);
        Assert.Contains("tex spider_b", first);
        Program.Wait(1);
        string menu = Look();
        Assert.DoesNotContain("splash", menu);
        foreach (string s in new[] { "text \"play game\"", "text \"options\"", "text \"more games\"", "sound menu_music loop", "tex spider_b" })
            Assert.Contains(s, menu);
        Assert.DoesNotContain("gum_face", menu);
        Assert.DoesNotContain("spider_headstars", menu);
        Assert.Equal(2, Menu.phase);
        Assert.DoesNotContain("Exception", log.ToString().Substring(logStart));
    }

    [Fact]
    public void PlayGameSlidesToTheBarnDragSnapsAndBackReturnsToTheStart()
    {
        Build();
        // The total text "4" asserted after the slide comes from this one passed level.
        Stat.SetLevelAsPassed(0, 0, 3, 1, 10, 100);
        Program.Wait(1);
        Assert.DoesNotContain("text \"total:\"", Look());
        // The first button slides the menu to section 1, the barn, which shows the star total, a
        // back button and the barn label.
        Tap(160, 264);
        Program.Wait(1);
        Assert.Equal(1, Menu.GetNearSectionId());
        foreach (string s in new[] { "text \"total:\"", "text \"4\"", "text \"back\"", "tex mm_star", "text \"barn\"" })
            Assert.Contains(s, Look());
        // A 150 px swipe to the left moves one section on, to 2, and slideShift reaching toX shows
        // the slide has ended.
        Program.Swipe(250, 200, 100, 200);
        Program.Wait(1.5f);
        Assert.Equal(2, Menu.GetNearSectionId());
        Assert.Equal(Menu.toX, Menu.slideShift);
        // a drag released without moving snaps back to the nearest section
        Host.mouseButton = true;
        foreach (float x in new float[] { 160, 140, 120, 120, 120 })
        {
            Host.mousePosition = new Vector3(x, 200, 0);
            Host.Frame();
        }
        // While held after a 40 px move, the shift is off its target; after release it eases back
        // within 1 s and stays on section 2.
        Assert.NotEqual(Menu.toX, Menu.slideShift);
        Host.mouseButton = false;
        Program.Wait(1);
        Assert.Equal(Menu.toX, Menu.slideShift);
        Assert.Equal(2, Menu.GetNearSectionId());
        // The back tap returns to section 0, where the star total is no longer shown.
        Tap(60, 29);
        Program.Wait(1);
        Assert.Equal(0, Menu.slideShift);
        Assert.DoesNotContain("text \"total:\"", Look());
    }

    [Fact]
    public void OptionsFlipMusicAndSoundAndKeepThemAfterARestart()
    {
        Build();
        Program.Wait(1);
        // The second button opens options (phase 5); inside options the same two spots switch
        // music and then sound.
        Tap(160, 216);
        Assert.Equal(5, Menu.phase);
        Assert.Contains("text \"music on\"", Look());
        Tap(160, 216);
        Tap(160, 168);
        string off = Look();
        Assert.Contains("text \"music off\"", off);
        Assert.Contains("text \"sound off\"", off);
        // Muted music keeps its loop listed with a mute flag, while muted sound shows in the sound
        // manager.
        Assert.Contains("sound menu_music loop mute", off);
        Assert.True(SoundManagerScript.GetInstance().GetMuteValue(AudioSourceType.Sound));
        Tap(60, 29);
        Assert.Equal(2, Menu.phase);
        Assert.Contains("text \"play game\"", Look());

        // Host.Reset with both gain globals set to true acts as a new process, so the saved off
        // settings must win over them on this first start.
        Host.Reset();
        Global.musicGain = Global.sfxGain = true;
        Build(true);
        // 5 s covers both splashes and the menu's entry.
        Program.Wait(5);
        Tap(160, 216);
        string again = Look();
        Assert.Contains("text \"music off\"", again);
        Assert.Contains("text \"sound off\"", again);
        // With music saved off, the loop is not started at all; switching it on starts it and
        // writes 1 to MusicGain.
        Assert.DoesNotContain("menu_music", again);
        Tap(160, 216);
        Assert.Contains("text \"music on\"", Look());
        Assert.Contains("sound menu_music loop", Look());
        Assert.Equal(1, PlayerPrefs.GetInt("MusicGain"));
    }

    [Fact]
    public void BarnOpensOnFirstVisitAShutDoorJigglesAndOpensOnceItsStarsAreReached()
    {
        Build();
        Program.Wait(1);
        DoorwayScript barn = Field<DoorwayScript>("door1"), bath = Field<DoorwayScript>("door2");
        // The barn door is shut before the first visit and opens on arriving at section 1, marking
        // room 0 as opened.
        Assert.False(barn.open);
        Tap(160, 264);
        Program.Wait(1.5f);
        Assert.True(barn.open);
        Assert.True(Stat.rooms[0].opened);
        Program.Swipe(250, 200, 100, 200);
        Program.Wait(1.5f);
        // The bathroom door on section 2 is still shut, so the tap plays the closed sound and
        // pulls the handle, and the phase stays 2.
        Tap(130, 200);
        Assert.Contains("sound door_closed", Look());
        Assert.True(bath.pullHandle);
        Assert.False(bath.open);
        Assert.Equal(2, Menu.phase);

        // 17 levels at 3 stars give 51, over the 50 that enables room 1 in RulesTests.
        for (int i = 0; i < 17; i++)
            Stat.SetLevelAsPassed(0, i, 3, 0, 10, 100);
        Stat.UnlockRooms();
        // The door is only checked on arriving at its section, so it stays shut until the swipe
        // back to section 2, then opens within 2 s.
        Program.Swipe(100, 200, 250, 200);
        Program.Wait(1.5f);
        Assert.False(bath.open);
        Program.Swipe(250, 200, 100, 200);
        Program.Wait(2);
        Assert.True(bath.open);
        Assert.True(Stat.rooms[1].opened);
    }

    [Fact]
    public void AnOpenDoorShowsItsLevelsAndAnOpenLevelLoadsTheGame()
    {
        Build();
        // With one level passed at 2 stars and one more enabled, 2 of 25 levels are open, so 23
        // show locks.
        Stat.SetLevelAsPassed(0, 0, 2, 0, 10, 100);
        Stat.SetLevelEnable(0, 1);
        Program.Wait(1);
        Tap(160, 264);
        Program.Wait(1.5f);
        Tap(130, 200);
        Assert.Equal(4, Menu.phase);
        Assert.Contains("tex barn_back", Look());
        Assert.Contains("text \"25\"", Look());
        Assert.Equal(23, Lines("tex lev_sel_lock"));
        Assert.Equal(2, Lines("tex open_star "));
        // 85 faded stars by the sum, less the 2 lit ones counted above, gives 83.
        Assert.Equal(20 * 3 + 5 * 5 - 2, Lines("tex open_star_fd"));
        Tap(60, 29);
        Assert.Equal(2, Menu.phase);
        Assert.Equal(0, Lines("tex lev_sel_lock"));
        Tap(130, 200);
        // The third level slot is not enabled, so its tap keeps phase 4 and lastLevelId at 1; the
        // second slot at x 96 is enabled and loads the game as level 2 of room 1.
        Tap(160, 427);
        Assert.Equal(4, Menu.phase);
        Assert.Equal(1, Global.lastLevelId);
        Tap(96, 427);
        Assert.Equal(2, Global.lastLevelId);
        Assert.Equal(1, Global.lastLevelsId);
        // The game scene has replaced the menu: GameManager exists and the menu manager does not.
        Assert.NotNull(GameObject.Find("GameManager"));
        Assert.Null(GameObject.Find("MainMenuSceneManager"));
    }

    [Fact]
    public void ComingBackFromTheGameOpensWhereTheLoadStateSays()
    {
        Build();
        Global.lastLevelsId = 1;
        Global.lastLevelId = 2;
        Application.LoadLevel(ScenesList.GameScene);
        Program.Wait(2);
        // Escape opens the game's pause menu, and its select level tap returns to the menu in
        // phase 4 on the barn.
        Host.PressKey(KeyCode.Escape);
        Program.Wait(0.5f);
        Tap(160, 240);  // pause menu: "select level"
        Program.Wait(0.5f);
        Assert.Equal(4, Menu.phase);
        Assert.Equal(1, Global.lastLevelsId);
        Assert.Contains("tex barn_back", Look());

        // With load state 0, a return from the game opens the start section in phase 2.
        Global.mainMenuSceneLoadState = 0;
        Application.LoadLevel(ScenesList.MainMenuScene);
        Program.Wait(1);
        Assert.Equal(2, Menu.phase);
        Assert.Equal(0, Menu.GetNearSectionId());

        // after level 25 of the barn: the bathroom's door, opened (its stars reached) and entered
        Stat.rooms[1].enable = true;
        // With load state 2 and room 1 enabled, the menu starts on section 1, then within 2.5 s
        // opens the bathroom door and enters its level select, setting lastLevelsId to 2.
        Global.mainMenuSceneLoadState = 2;
        Application.LoadLevel(ScenesList.MainMenuScene);
        Program.Wait(0.1f);
        Assert.Equal(1, Menu.GetNearSectionId());
        Program.Wait(2.5f);
        Assert.True(Field<DoorwayScript>("door2").open);
        Assert.Equal(4, Menu.phase);
        Assert.Equal(2, Global.lastLevelsId);
        Assert.Contains("tex bathroom_back", Look());
    }

    [Fact]
    public void KoreanBuildCreditsOpenFromTheirButtonAndCloseWithBack()
    {
        Build();
        // Set after Build but before the first frame, so the menu's Start sees it; the finally
        // clears the static for the tests that follow.
        Define.koreanBuild = true;
        try
        {
            Program.Wait(1);
            Assert.Contains("text \"credits\"", Look());
            // In this build, the button that opens the store elsewhere opens the credits (phase 3)
            // instead.
            Tap(160, 168);
            Assert.Equal(3, Menu.phase);
            string credits = Look();
            foreach (string s in new[] { "text \"©\"", "text \"2011\"", "text \"dortador.com\"", "tex kor_rat_table" })
                Assert.Contains(s, credits);
            Assert.DoesNotContain("play game", credits);
            Tap(60, 29);
            Assert.Equal(2, Menu.phase);
            Assert.Contains("text \"play game\"", Look());
            Assert.DoesNotContain("2011", Look());
        }
        finally { Define.koreanBuild = false; }
    }
}
