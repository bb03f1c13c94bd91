/*
 * Checks the game's calls to the Android Java plug-in, which appear in the log under the Java
 * prefix, and the answers it sends back through the message receiver's ProcessMessageFromJava.
 * Menu builds the main menu past the splash, can first write a given saved progress, and keeps the
 * manager in mm. Play builds a game level, and CatchFly cuts the rope so the level is won. The
 * tests cover the statistic reset, exit on Escape, the more-games link, banners and throttled
 * interstitials, rate prompts, and saving and resuming progress. Dispose turns the saving switch
 * back off before the base cleanup.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Listing IDisposable again makes the new Dispose below the one the interface calls; without it,
/// disposal would reach only GameTest.Dispose and the switch would stay on.
/// </summary>
public class PluginTests : GameTest, System.IDisposable
{
    // the switch is off by default; other test classes start with it off
    public new void Dispose() { SaveProgress.isProjectWithoutMultythreads = false; base.Dispose(); }

    /// <summary>
    /// Every logged plug-in call starts with this prefix, so appending a method name counts the
    /// calls to that method.
    /// </summary>
    const string Java = "Java: com.dortador.webplugin.MainActivity.";
    MainMenuSceneManagerScript mm;

    // the menu after the splash, as on a return from the game, with the plug-in's statics as at a start (and a progress saved before it)
    MainMenuSceneManagerScript Menu(bool saving = false, SaveProgress.Progress saved = null)
    {
        SaveProgress.isProjectWithoutMultythreads = saving;
        // A given progress is written with the switch's value, and then memory gets an empty
        // Progress, so the menu has to read it back from the file.
        if (saved != null)
        {
            SaveProgress.curentProgress = saved;
            SaveProgress.saveCurentProgress(false);
            SaveProgress.curentProgress = new SaveProgress.Progress();
        }
        SaveProgress.isNeedApplySettings = true;
        // With saving on, showedLogo is false and the splash plays again, which is why the wait is
        // 5 s instead of 1.5 s.
        Global.showedLogo = !saving;
        Global.mainMenuSceneLoadState = 0;
        // A zero ad delay lets the first banner be shown at once.
        BurstlySDK.timeBeforeDisplayAD = 0;
        Scenes.Build(ScenesList.MainMenuScene);
        Program.Wait(saving ? 5 : 1.5f);
        // The null-conditional gives null when the build has already moved to the game, as on a
        // resume into a saved level.
        return mm = GameObject.Find("MainMenuSceneManager")?.GetComponent(typeof(MainMenuSceneManagerScript)) as MainMenuSceneManagerScript;
    }

    void Play(int room, int level)
    {
        Global.lastLevelsId = room;
        Global.lastLevelId = level;
        Scenes.Build(ScenesList.GameScene);
        Program.Wait(3);
    }

    static void Tap(float x, float y) => Program.Swipe(x, y, x, y);
    static void Key(KeyCode k) { Host.PressKey(k); Host.Frame(); }
    /// <summary>
    /// Sends the answer string to the receiver's handler by name, as a reply from the plug-in would
    /// arrive, and then runs one frame so it takes effect.
    /// </summary>
    static void Answer(string message) { GameObject.Find("PluginMessageReciever").SendMessage("ProcessMessageFromJava", message); Host.Frame(); }
    // a swipe across the middle of the spider's rope (from its start to its last link), then the fall onto the fly
    static void CatchFly()
    {
        RopeScript rope = (GameObject.Find("GameManager").GetComponent(typeof(GameManagerScript)) as GameManagerScript).spider.rope;
        // Aims at the midpoint between the rope's start and its last link in screen pixels, swipes
        // 100 px across it, and waits 4.5 s for the fall and the result.
        Vector3 m = Camera.main.WorldToScreenPoint((rope.transform.position + rope.GetLastChain().transform.position) / 2);
        Program.Swipe(m.x - 50, m.y, m.x + 50, m.y);
        Program.Wait(4.5f);
    }
    static GameStatistic St => GameStatistic.GetInstance();
    static int Seen(string text) => Host.Look().FindAll(s => s.StartsWith(text)).Count;
    /// <summary>
    /// Reads a private instance field of o by name, through o's runtime type.
    /// </summary>
    static T F<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    /// <summary>
    /// The progress file that the saving switch writes.
    /// </summary>
    static string Saved() => File.ReadAllText(Application.persistentDataPath + "/progress.xml");

    // takes what is on screen at the end of every frame (before a level load replaces the scene)
    class Screenshots : MonoBehaviour
    {
        public string seen = "";
        void Awake() { DontDestroyOnLoad(gameObject); }
        void LateUpdate() { seen += string.Join("\n", Host.Look()) + "\n--\n"; }
    }

    [Fact]
    public void ResetGameAsksJavaAndNeedResetStatisticClosesTheDoorsAndSavesZero()
    {
        // A statistic object is created before the menu so the stars can be set and saved ahead of
        // the menu's first frame.
        new GameObject().AddComponent(typeof(GameStatistic));
        // 17 levels at 3 stars give 51 stars, enough to open the bathroom door.
        for (int i = 0; i < 17; i++) St.SetLevelAsPassed(0, i, 3, 0, 1, 100);
        St.rooms[0].opened = St.rooms[1].opened = true;
        St.SaveStatistic();
        Menu();
        Assert.True(F<DoorwayScript>(mm, "door2").open);

        // Options first; then the tap at (160, 264) sends the reset prompt, and the
        // NeedResetStatistic answer zeroes the stars and shuts the bathroom door at once.
        Tap(160, 216);
        Program.Wait(1);
        Tap(160, 264);
        Assert.Equal(1, Count(Java + "promptForStatisticReset(English)"));
        Answer("NeedResetStatistic");
        Assert.Equal(0, St.GetTotalStarCount());
        Assert.False(F<DoorwayScript>(mm, "door2").open);
        // Back, then into the barn: the star total shows 0, once.
        Tap(64, 29);
        Program.Wait(1);
        Tap(160, 264);
        Program.Wait(1.5f);
        Assert.Equal(1, Seen("text \"0\""));

        // A fresh menu build reloads the saved statistic, which must already hold the zero stars
        // and the closed room.
        Host.Reset();
        Scenes.Build(ScenesList.MainMenuScene);
        Assert.Equal(0, St.GetTotalStarCount());
        Assert.False(St.rooms[1].enable || St.rooms[1].opened);
    }

    [Fact]
    public void EscapeAsksJavaToExitOnTheStartSectionAndGoesBackElsewhere()
    {
        Menu();
        Tap(160, 264);
        Program.Wait(1.5f);
        // On section 1, Escape slides back to section 0 instead of asking to exit; in options it
        // returns to phase 2.
        Key(KeyCode.Escape);
        Program.Wait(1.5f);
        Assert.Equal(0, mm.GetNearSectionId());
        Tap(160, 216);
        Key(KeyCode.Escape);
        Assert.Equal(2, mm.phase);
        // Off Android, Escape on the start section asks nothing; on Android it asks the plug-in,
        // and the NeedExitProgram answer requests quit.
        Application.platform = RuntimePlatform.WindowsPlayer;
        Key(KeyCode.Escape);
        Assert.Equal(0, Count("Try show exit dialog"));

        Application.platform = RuntimePlatform.Android;
        Key(KeyCode.Escape);
        Assert.Equal(1, Count(Java + "showExitQuery(English)"));
        Answer("NeedExitProgram");
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void MoreGamesOpensTheStoreAndItsLogoAnimatesInOnTheStartSectionOnly()
    {
        Menu();
        GameObject logo = GameObject.Find("MaxLogo(Clone)"), particle = GameObject.Find("Particle(Clone)");
        // The logo and the particle start fully opaque, and the particle's scale changes from
        // frame to frame.
        Assert.Equal(1f, logo.renderer.material.color.a);
        Assert.Equal(1f, particle.renderer.material.color.a);
        Vector3 scale = particle.transform.localScale;
        Host.Frame();
        Assert.NotEqual(scale, particle.transform.localScale);
        Tap(160, 168);
        Assert.Equal(1, Count(Java + "openMoreGamesWindow(http://store.dortador.com/baners/moregames/amazonportrait.html)"));

        Tap(160, 264);
        Program.Wait(1.5f);
        // Leaving the start section hides the logo, the particle and the more games label; coming
        // back, they start at alpha 0 and are opaque again 1 s later.
        Assert.False(logo.activeInHierarchy || particle.activeInHierarchy);
        Assert.Equal(0, Seen("text \"more games\""));
        Key(KeyCode.Escape);
        Program.Wait(0.5f);
        Assert.Equal(0f, logo.renderer.material.color.a + particle.renderer.material.color.a);
        Program.Wait(1);
        Assert.Equal(1f, particle.renderer.material.color.a);
        Assert.Equal(1, Seen("text \"more games\""));
    }

    [Fact]
    public void MenuAndGameAdsReachJavaAsBannersAndThrottledInterstitials()
    {
        Menu();
        // The menu shows a bottom banner.
        Assert.Equal(1, Count(Java + "showBanner(bottom,0)"));
        St.rooms[0].levels[5].state = -1;
        Tap(160, 264);
        Program.Wait(1.5f);
        Tap(160, 200);
        Program.Wait(1);
        Assert.Equal(2, Count(Java + "showBanner(top,0)"));
        Tap(32, 350);
        Assert.Equal(1, Count(Java + "showInterstitial(3)"));

        // Three taps right after an interstitial bring no new one; with the delay set to 1 s and
        // 1.1 s waited, three taps bring exactly one.
        Program.Wait(3);
        for (int i = 0; i < 3; i++) Tap(103, 458);
        Assert.Equal(0, Count(Java + "showInterstitial(2)"));
        BurstlySDK.timeBeforeDisplayAD = 1;
        Program.Wait(1.1f);
        for (int i = 0; i < 3; i++) Tap(103, 458);
        Assert.Equal(1, Count(Java + "showInterstitial(2)"));
        // Escape and the pause menu's select level tap return to level select, which shows the top
        // banner a third time.
        Key(KeyCode.Escape);
        Tap(160, 240);
        Assert.Equal(3, Count(Java + "showBanner(top,0)"));
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void RatePromptAfterLevel10AndRateOkStopsIt()
    {
        Play(1, 10);
        CatchFly();
        // Winning room 1 level 10 shows one rate prompt and sets Room1Rate; RateOk sends one
        // rating call and logs success, and after that the prompt does not return.
        Assert.Equal(1, Count(Java + "showRateQuery(English)"));
        Assert.Equal(1, PlayerPrefs.GetInt("Room1Rate"));
        Answer("RateOk");
        Assert.Equal(1, Count(Java + "increaseRateStatistic("));
        Assert.Contains("Rate success", log.ToString());
        PluginMessageReciever.askUserAboutRateGame();
        Assert.Equal(1, Count("showRateQuery"));
    }

    [Fact]
    public void ProgressIsSavedAsThePlayerMoves()
    {
        Menu(true);
        Assert.Contains("<state>MainMenu</state>", Saved());
        Tap(160, 264);
        Program.Wait(1.5f);
        Tap(160, 200);
        Program.Wait(1);
        // The saved state follows the player: MainMenu at the menu, then LevelSelect with room 1
        // once the barn is entered.
        Assert.Contains("<state>LevelSelect</state>\n  <loadedRoom>1</loadedRoom>", Saved());
        Tap(96, 427);
        Tap(32, 427);
        Host.Frame();
        // The level that loads is saved as LoadedLevel with its room and level.
        Assert.Contains("<state>LoadedLevel</state>\n  <loadedRoom>1</loadedRoom>\n  <loadedLevel>1</loadedLevel>", Saved());
        Program.Wait(1);
        Tap(160, 240);
        Program.Wait(3);
        CatchFly();
        // After the win, the state goes back to LevelSelect and still names the level.
        Assert.Contains("<state>LevelSelect</state>\n  <loadedRoom>1</loadedRoom>\n  <loadedLevel>1</loadedLevel>", Saved());
    }

    [Fact]
    public void TheNextStartResumesAtTheSavedLevelThroughTheLoadingScreen()
    {
        new GameObject().AddComponent(typeof(GameStatistic));
        // Enables index 2, the level the saved progress names as level 3.
        St.SetLevelEnable(0, 2);
        Screenshots shots = new GameObject().AddComponent(typeof(Screenshots)) as Screenshots;
        Menu(true, new SaveProgress.Progress { state = SaveProgress.SaveStates.LoadedLevel, loadedRoom = 1, loadedLevel = 3 });
        // The first frame seen is the loading screen, and a later frame shows the level number 3.
        Assert.StartsWith("tex loading_screen_android", shots.seen);
        Assert.Equal(3, Global.lastLevelId);
        Assert.NotNull(GameObject.Find("GameManager"));
        Assert.Contains("text \"3\"", shots.seen.Substring(shots.seen.IndexOf("--")));
    }

    [Fact]
    public void RatePromptComesOnceARoomAtMostThreeTimesAndOnlyOnAndroid()
    {
        Play(1, 10);
        CatchFly();
        // RateCancel logs the cancel and sends no rating call.
        Answer("RateCancel");
        Assert.Contains("Rate canceled", log.ToString());
        Assert.Equal(0, Count("increaseRateStatistic"));
        Application.LoadLevel(ScenesList.GameScene);
        Program.Wait(3);
        CatchFly();
        Assert.Equal(GameState.Result, (GameObject.Find("GameManager").GetComponent(typeof(GameManagerScript)) as GameManagerScript).gameState);
        // Winning again in the same room shows no second prompt.
        Assert.Equal(1, Count("showRateQuery"));
        PluginMessageReciever.askUserAboutRateGame();
        PluginMessageReciever.askUserAboutRateGame();
        PluginMessageReciever.askUserAboutRateGame();
        // Direct calls prompt each time, and RateShowCount reaches 3.
        Assert.Equal(3, Count("showRateQuery"));
        Assert.Equal(3, PlayerPrefs.GetInt("RateShowCount"));

        // With the count reset but the platform set to iPhone, the rate prompt, a banner and the
        // exit dialog make no plug-in call, so all 3 Java lines come from before.
        PlayerPrefs.SetInt("RateShowCount", 0);
        Application.platform = RuntimePlatform.IPhonePlayer;
        PluginMessageReciever.askUserAboutRateGame();
        BurstlySDK.ShowView(BurstlyZoneId.BannerID1);
        InternalPlugin.ShowExtitDialog();
        Assert.Equal(3, Count(Java));
    }

    [Fact]
    public void ZonesGoToJavaAsTopBannerHiddenBannerAndInterstitialIndex()
    {
        // Zones map to calls: BannerID2 to a top banner, BannerHide to hideBanner, and
        // InterstitialID5 to interstitial index 4.
        BurstlySDK.timeBeforeDisplayAD = 0;
        BurstlySDK.ShowView(BurstlyZoneId.BannerID2);
        BurstlySDK.ShowView(BurstlyZoneId.BannerHide);
        BurstlySDK.ShowView(BurstlyZoneId.InterstitialID5);
        Assert.Equal(1, Count(Java + "showBanner(top,0)"));
        Assert.Equal(1, Count(Java + "hideBanner()"));
        Assert.Equal(1, Count(Java + "showInterstitial(4)"));
    }

    [Fact]
    public void ASavedLevelSelectResumesThereAndWithoutTheSwitchNothingIsSaved()
    {
        // A saved LevelSelect for room 2 resumes in phase 4 and shows the 25 bathroom level tiles.
        Menu(true, new SaveProgress.Progress { state = SaveProgress.SaveStates.LevelSelect, loadedRoom = 2 });
        Assert.Equal(4, mm.phase);
        Assert.Equal(25, Seen("tex bath_lev_sel "));

        // Without the switch, entering level select writes no progress file.
        File.Delete(Application.persistentDataPath + "/progress.xml");
        Host.Reset();
        Menu();
        Tap(160, 264);
        Program.Wait(1.5f);
        Tap(160, 200);
        Assert.Equal(4, mm.phase);
        Assert.False(File.Exists(Application.persistentDataPath + "/progress.xml"));

        // a damaged progress file starts at the main menu
        File.WriteAllText(Application.persistentDataPath + "/progress.xml", "<?xml version=\"1.0\"?>\n<Progress>\n  <state>Level");
        Host.Reset();
        // A cut-off file must not throw; the menu falls back to phase 2.
        Menu(true);
        Assert.Equal(2, mm.phase);
        Assert.DoesNotContain("Exception", log.ToString());
    }
}
