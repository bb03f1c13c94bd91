/*
 * Drives each level object through the game level that holds it. Play builds the game scene for a
 * room and level, then waits for the play state. The test taps or swipes at screen pixels, and
 * WaitFor polls frame by frame until the object's effect shows on the spider, the manager, the
 * screen's sound lines or the log. Find searches the manager's common objects by type, and
 * Restarts reads the manager's private restart counter. Play clears the static gum joints and the
 * weight pull flag before each build, because they outlive a scene.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Level objects played from the game scene, through taps and swipes at screen pixels (play view: the level's
// bottom left at the screen's, 5/6 px a design px; the spider hangs at (133, 308), a nail beside it at (163, 308)).
public class LevelObjectTests : GameTest
{
    /// <summary>
    /// The manager of the scene last built by Play; Find, Restarts and every assert on the spider
    /// read it, so Play must run first.
    /// </summary>
    GameManagerScript gm;

    void Play(int room, int level)
    {
        // These two statics survive a scene build, so a gum joint or a held pull from the test
        // before would otherwise carry into this level.
        GumScript.ClearJoints();
        WeightScript.pull = false;
        Global.lastLevelsId = room;
        Global.lastLevelId = level;
        Scenes.Build(ScenesList.GameScene);
        gm = GameObject.Find("GameManager").GetComponent(typeof(GameManagerScript)) as GameManagerScript;
        // The frame limit of 300 stops the loop even if the play state never comes, so a broken
        // level fails at a later assert instead of hanging the run.
        for (int i = 0; i < 300 && gm.gameState != GameState.Play; i++) Host.Frame();
        Program.Wait(1.5f);
    }

    /// <summary>
    /// Walks the common objects in index order and returns the first of type T, or null if there is
    /// none; in a level with two nails, the lower index wins.
    /// </summary>
    T Find<T>() where T : class
    {
        for (int i = 0; i < gm.commonObjects.count; i++)
            if (gm.commonObjects.GetObject(i) is T t) return t;
        return null;
    }

    void Tap(Component c)
    {
        // Maps the object's world position to screen pixels through the main camera, so a tap
        // follows the level layout; a swipe of zero length is a tap.
        Vector3 p = Camera.main.WorldToScreenPoint(c.transform.position);
        Program.Swipe(p.x, p.y, p.x, p.y);
    }

    /// <summary>
    /// Crosses x 133 at y 340, 32 px above where the spider hangs, so the swipe passes across its
    /// rope.
    /// </summary>
    void Cut() { Program.Swipe(80, 340, 200, 340); }

    /// <summary>
    /// A space is appended to each line and to the name, so a whole name must match: "bubble_break"
    /// matches "sound bubble_break ..." but not a longer name that starts the same way.
    /// </summary>
    bool Sound(string name) { return Host.Look().Any(s => (s + " ").StartsWith("sound " + name + " ")); }

    /// <summary>
    /// Checks done before each frame and once more after the last, so it returns true as soon as
    /// the condition holds; with a frame time of 1/50 s, a 1 s wait runs about 50 frames.
    /// </summary>
    bool WaitFor(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds; t += Host.frameTime)
        {
            if (done()) return true;
            Host.Frame();
        }
        return done();
    }

    /// <summary>
    /// restartCount is private and read by reflection, so renaming it breaks these tests at run
    /// time, not at compile time.
    /// </summary>
    int Restarts() { return (int)typeof(GameManagerScript).GetField("restartCount", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gm); }

    [Fact]
    public void ElectricPanelShocksSpiderSwingingIntoItsArc()
    {
        Play(4, 6);
        Tap(Find<NailScript>());
        // The nail tap hangs the spider, its swing reaches the panel's arc within 1 s, and the
        // shock must lead to exactly one level restart within 5 s.
        Assert.True(WaitFor(() => gm.spider.state == SpiderState.ElectricShock, 1));
        Assert.True(WaitFor(() => Restarts() == 1, 5));
        // "xception" matches both "Exception" and "exception" anywhere in the log.
        Assert.DoesNotContain("xception", log.ToString());
    }

    [Fact]
    public void ElectricPanelShocksOnlyWhileOn()
    {
        Play(4, 6);
        // Waiting 0.7 s first puts the swing into a spell when the panel is off: there is no shock
        // for 1.2 s, and then one comes once the panel is on again.
        Program.Wait(0.7f);
        Tap(Find<NailScript>());
        Assert.False(WaitFor(() => gm.spider.state == SpiderState.ElectricShock, 1.2f));
        Assert.True(WaitFor(() => gm.spider.state == SpiderState.ElectricShock, 1));
    }

    [Fact]
    public void BubbleLiftsSpiderAndTapBurstsIt()
    {
        Play(1, 7);
        NailScript nail = Find<NailScript>();
        BubbleScript bubble = Find<BubbleScript>();
        Tap(nail);
        Assert.True(WaitFor(() => gm.spider.inBubble, 1));
        // After 1.5 s in the bubble, the spider must be above the nail; the burst must clear both
        // flags in the same tap, and within 1 s the spider drops below the nail.
        Program.Wait(1.5f);
        Assert.True(gm.spider.transform.position.y > nail.transform.position.y);
        Tap(bubble);
        Assert.False(gm.spider.inBubble);
        Assert.False(bubble.isActive);
        Assert.True(Sound("bubble_break"));
        Program.Wait(1);
        Assert.True(gm.spider.transform.position.y < nail.transform.position.y);
    }

    [Fact]
    public void BubbleGeneratorReleasesRisingBubbles()
    {
        Play(1, 8);
        // Generated bubbles are in additionalObjects, where Find does not look; the lambda
        // rebuilds the array on each call because the list grows as bubbles spawn.
        Func<BubbleScript[]> bubbles = () => Enumerable.Range(0, gm.additionalObjects.count).Select(i => gm.additionalObjects.GetObject(i)).OfType<BubbleScript>().ToArray();
        Assert.True(WaitFor(() => bubbles().Length == 1, 3));
        float y = bubbles()[0].transform.position.y;
        Program.Wait(0.5f);
        // Rising more than 0.5 units in 0.5 s proves the bubble moves up; a second bubble within 3
        // s more proves the generator repeats.
        Assert.True(bubbles()[0].transform.position.y > y + 0.5f);
        Assert.True(WaitFor(() => bubbles().Length == 2, 3));
    }

    [Fact]
    public void HairdryerTapSwitchesItAndAirflowPushesSpider()
    {
        Play(2, 5);
        HairdryerScript dryer = Find<HairdryerScript>();
        float x = gm.spider.transform.position.x;
        Tap(dryer);
        Assert.True(dryer.isActive);
        Assert.True(Sound("winder"));
        Program.Wait(1);
        // The airflow pushes toward negative x: 1 s after the dryer is switched on, the spider
        // must be more than 0.2 units left of its start.
        Assert.True(gm.spider.transform.position.x < x - 0.2f);
        Tap(dryer);
        Assert.False(dryer.isActive);
    }

    [Fact]
    public void TeleportSendsFallingSpiderOnFromItsMirror()
    {
        Play(1, 9);
        Cut();
        // Cutting the rope lets the spider fall into the teleport, and it must come out of the
        // mirror and still reach the fly.
        Assert.True(WaitFor(() => gm.spider.inTeleport, 2));
        Assert.True(Sound("teleport"));
        Assert.True(WaitFor(() => gm.spider.catchFly, 2));
    }

    [Fact]
    public void GumHoldsSpiderThenLevelRestarts()
    {
        Play(1, 4);
        Tap(Find<NailScript>());
        Assert.True(WaitFor(() => gm.spider.jointGum, 1));
        Assert.True(WaitFor(() => gm.spider.state == SpiderState.Sticked, 6));
        // A NaN position also ends the wait, so a spider thrown out by the physics does not run
        // the full 8 s; the next line still demands exactly one restart.
        Assert.True(WaitFor(() => Restarts() == 1 || float.IsNaN(gm.spider.transform.position.x), 8));
        Assert.Equal(1, Restarts());
    }

    [Fact]
    public void TrampolineThrowsSpiderBack()
    {
        Play(1, 10);
        Tap(Find<NailScript>());
        Assert.True(WaitFor(() => Sound("batut"), 1));
        // At the first frame with the trampoline sound, the x velocity must already be negative,
        // meaning the spider was thrown back to the left.
        Assert.True(gm.spider.thisRigidbody.velocity.x < 0);
    }

    [Fact]
    public void WeightHitGivesHeadStars()
    {
        Play(2, 11);
        Tap(Find<NailScript>());
        Assert.True(WaitFor(() => gm.spider.state == SpiderState.HeadStars, 1.5f));
        Assert.True(Sound("weights_tuck"));
    }

    [Fact]
    public void WeightPullerDragRaisesWeightAndBlocksCut()
    {
        Play(2, 11);
        // The weight body sprite is a private field, fetched by reflection so its height can be
        // compared.
        var body = typeof(WeightScript).GetField("weightBodySprite", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find<WeightScript>()) as Component;
        float y = body.transform.position.y;
        Host.mouseButton = true;
        // With the button held, the drag moves from (206, 325) down 4 px a frame over 11 frames to
        // (206, 285); the static pull flag must stay set while held and clear on the first frame
        // after release.
        for (int i = 0; i <= 10; i++)
        {
            Host.mousePosition = new Vector3(206, 325 - i * 4, 0);
            Host.Frame();
        }
        Assert.True(WeightScript.pull);
        Assert.True(body.transform.position.y > y + 0.3f);
        Host.mouseButton = false;
        Host.Frame();
        Assert.False(WeightScript.pull);
    }

    [Fact]
    public void ArrowCutsRopeAndSpiderFallsOntoFly()
    {
        Play(1, 12);
        Transform arrow = Find<ArrowScript>().transform;
        float z = arrow.eulerAngles.z;
        // Once the arrow starts turning, 0.2 s later its angle must sit on a multiple of 45
        // degrees to two places; for example, 90 / 45 gives 2.00.
        Assert.True(WaitFor(() => arrow.eulerAngles.z != z, 2));
        Program.Wait(0.2f);
        Assert.Equal(Mathf.Round(arrow.eulerAngles.z / 45), arrow.eulerAngles.z / 45, 2);
        Assert.True(WaitFor(() => gm.spider.state == SpiderState.Fall, 6));
        Assert.True(WaitFor(() => gm.spider.catchFly, 2));
    }

    [Fact]
    public void HintShowsOnLevelsThatHaveOne()
    {
        Play(1, 5);
        Assert.Contains("tap the hairdryer", string.Join("\n", Host.Look()));
        // Host.Reset and Scenes.Init clear the first scene before the second build, as the
        // GameTest constructor does at the start.
        Host.Reset();
        Scenes.Init();
        Play(1, 2);
        // Only the start of a hint text is checked, so any label that begins with "tap" counts as
        // a hint here.
        Assert.DoesNotContain("text \"tap", string.Join("\n", Host.Look()));
    }
}
