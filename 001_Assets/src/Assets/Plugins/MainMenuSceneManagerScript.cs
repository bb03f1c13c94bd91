/*
 * Runs the main menu scene as a horizontally scrolling wall of sections: section 0 holds the title
 * buttons, each following section holds one room door, and the last holds a placeholder door, with
 * options, credits, a level grid and an optional splash sequence on top. Start builds every
 * sprite, button and door, puts the scrolling ones under one wall transform, and then picks the
 * first screen from the saved load state. Update moves that wall by drag, by inertia after a
 * flick, or by a timed slide; when the wall settles, UpdateCurrentSection re-hangs the spider,
 * swaps banner views and opens newly earned doors. Clicks are queued by OnClick and resolved once
 * per frame in LateUpdate, which hands one id to ProcessButton, where the current phase decides
 * what the id means. The fields slideShift, toX, moved and phase are shared state that ties these
 * paths together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MainMenuSceneManagerScript : GameInterfaceScript
{
    public Texture2D tex;
    public GameObject obj;
    /// <summary>
    /// Camera that renders the menu. Screen2D takes its orthographic settings in Start, the GUI
    /// root is parented to it, and its background colour is switched during the splash.
    /// </summary>
    public GameObject cam;

    /// <summary>
    /// Empty root under the camera; the wall and everything on it hang below it.
    /// </summary>
    private Transform guiTransform;
    /// <summary>
    /// Parent of all scrolling content. UpdateSlide copies slideShift into its local x, so moving
    /// this one transform slides every door, sprite, rope and the spider together.
    /// </summary>
    private Transform wallTransform;
    private LabelButtonScript playButton;
    private LabelButtonScript optionButton;
    private LabelButtonScript moreGamesButton;

    private LabelButtonScript backButton;
    private LabelButtonScript musicButton;
    private LabelButtonScript soundButton;
    private Label2DScript totalText;
    private Label2DScript totalLabel;
    private Sprite2DScript totalStar;
    /// <summary>
    /// Local x of the back button as created. UpdateSlide uses it as the base for the button's
    /// pinned position once the wall scrolls past section 1.
    /// </summary>
    private float backButtonOriginX;

    private Sprite2DScript koreanLabel;
    private LabelButtonScript creditsButton;

    private DoorwayScript door1;
    private DoorwayScript door2;
    private DoorwayScript door3;
    private DoorwayScript door4;
    private DoorwayScript door5;
    /// <summary>
    /// Door picked by AnimateOpenRoom; Update polls its pullHandle and open flags while
    /// showAnimateOpen is set.
    /// </summary>
    private DoorwayScript currentDoor;

    private LevelPanelScript levelPanel;
    private StarPanelScript starsPanel;

    private SpiderScript spider;
    /// <summary>
    /// Spider anchor slot last used, 0 or an odd room number. Rooms pair up, so room 2 shares slot
    /// 1 and room 4 shares slot 3, and OnStayAtRoom re-hangs the spider only when the slot changes.
    /// </summary>
    private int lastSpiderDoor;
    /// <summary>
    /// Section the spider was last placed for. It is compared with the new section to choose
    /// whether the spider climbs in from the left or from the right.
    /// </summary>
    private int lastDoorId;
    private Sprite2DScript zalrizoLogo;
    private Sprite2DScript dortaDorLogo;
    /// <summary>
    /// Splash step advanced every 2 seconds in Update: 0 shows the first logo, 1 the second, and
    /// reaching 2 ends the splash and opens the menu.
    /// </summary>
    private int splashId;
    private float splashTime;
    private bool touchOnSplash;

    /// <summary>
    /// Number of scroll sections: one per available room plus the title section and the trailing
    /// placeholder section. Valid section ids therefore run from 0 to roomCount - 1.
    /// </summary>
    private int roomCount;

    /// <summary>
    /// Screen x of the touch in the previous frame, so each frame's drag is the difference to the
    /// current touch.
    /// </summary>
    private float lastTouchX;
    /// <summary>
    /// World width of every section after the first. It is 0.8 of the screen, so part of the
    /// neighbouring doors stays in view.
    /// </summary>
    public float worldSectionWidth;
    /// <summary>
    /// World width of the whole visible screen, which is also the width of section 0.
    /// </summary>
    public float worldScreenWidth;
    /// <summary>
    /// Wall x at which the current timed slide started.
    /// </summary>
    private float fromX;
    /// <summary>
    /// Wall x that the current slide or flick is heading to. IsSelectedDoorNearCurrent compares
    /// against this target rather than the wall's present position.
    /// </summary>
    public float toX;
    /// <summary>
    /// Current wall x. 0 shows section 0, and more negative values show later sections.
    /// </summary>
    public float slideShift;
    /// <summary>
    /// Wall movement of the last drag frame, in world units. After release it is reapplied every
    /// frame as inertia until the wall would pass toX.
    /// </summary>
    public float moved;
    /// <summary>
    /// Total wall movement of the current drag, reset when a touch begins. slideShift minus this
    /// value gives the wall x where the drag started.
    /// </summary>
    public float touchMoved;
    /// <summary>
    /// Duration of the timed slide in seconds. A value above 0 means a slide is running; Update
    /// sets it back to 0 when the slide ends.
    /// </summary>
    public float moveToTime;
    private int lastSectionId;
    /// <summary>
    /// Seconds elapsed in the current timed slide.
    /// </summary>
    private float currentMoveToTime;
    /// <summary>
    /// True while a newly unlocked door is being opened. Update then skips drag and Escape
    /// handling.
    /// </summary>
    private bool showAnimateOpen;
    /// <summary>
    /// Seconds left, after a door has swung open, before showAnimateOpen ends.
    /// </summary>
    private float openDoorDelay;
    /// <summary>
    /// Set by ShowMainMenu on return from a room, so that the next room's door is pulled or entered
    /// once the wall arrives there. It is cleared as soon as it is used.
    /// </summary>
    private bool tryToOpenNextDoor;
    /// <summary>
    /// Tells ShowMainMenu to keep the current wall position and spider. Every ShowMainMenu resets
    /// it to false at its end.
    /// </summary>
    private bool backFromOption;
    /// <summary>
    /// Whether the section-0 banner is the one currently shown, so banner views are switched only
    /// when the visible side changes.
    /// </summary>
    private bool showFirstSection;
    /// <summary>
    /// Visibility group ids passed to CreateSprite, CreateLabelButton and SetVisibleGroup: main
    /// menu, level select, game, options, splash and credits.
    /// </summary>
    private int mgId = 1;
    private int lgId = 2;
    private int ggId1 = 3;
    private int ogId = 4;
    private int sgId = 5;
    private int kgId = 6;
    /// <summary>
    /// Buttons clicked during the current frame. OnClick fills the list, and LateUpdate consumes
    /// and empties it.
    /// </summary>
    private List<Button2DScript> clickArgs;
    private SoundManagerScript soundManager;
    private GameStatistic statistic;
    private Ropes ropes;
    //------------------------------------------------------------------------------
    public override void Start ()
    {
        base.Start ();
        roomCount = Define.availableLevels + 2; //for intro and last comesoon levels
        // Settings are loaded before the sound buttons further down read Global.musicGain and
        // Global.sfxGain for their captions.
        Global.LoadGameSetting ();
        // The layout numbers below are authored against a 320 x 480 reference screen, which
        // Screen2D maps onto the real screen and camera.
        Screen2D.SetOriginScreenSize (320, 480);
        Screen2D.SetOrthographicCamera (cam.GetComponent<Camera> ());
        Screen2D.UpdateOrthographicSize ();
        soundManager = SoundManagerScript.GetInstance ();
        statistic = GameStatistic.GetInstance ();
        clickArgs = new List<Button2DScript> ();

        // Looks up or loads the intro and room textures up front through the texture factory. The
        // returned textures are not kept here.
        TextureFactory texFactory = TextureFactory.GetInstance();
        string introTexturePath = "Texture/Game/Intro/";
        texFactory.FindOrCreateTexture ("intro_faces", introTexturePath);
        texFactory.FindOrCreateTexture ("intro_bell_back", introTexturePath);
        texFactory.FindOrCreateTexture ("intro_bell_pimpochka", introTexturePath);
        texFactory.FindOrCreateTexture ("intro_bell_bell", introTexturePath);
        texFactory.FindOrCreateTexture ("intro_bell_ding", introTexturePath);
        texFactory.FindOrCreateTexture ("intro_cloud1", introTexturePath);
        texFactory.FindOrCreateTexture ("intro_cloud2", introTexturePath);
        texFactory.FindOrCreateTexture ("intro_cloud3", introTexturePath);
        texFactory.FindOrCreateTexture ("intro_fly_web", introTexturePath);
        texFactory.FindOrCreateTexture ("intro_fly_body", introTexturePath);
        texFactory.FindOrCreateTexture ("intro_fly_cook", introTexturePath);
        texFactory.FindOrCreateTexture ("intro_fly_smoke", introTexturePath);

        // Loads the spider model resource; the result is not stored.
        Resources.Load ("Model/spider", typeof(GameObject));
        
        texFactory.FindOrCreateTexture ("barn_back", "Texture/");
        texFactory.FindOrCreateTexture ("barn_glass", "Texture/");
        texFactory.FindOrCreateTexture ("bathroom_back", "Texture/");
        texFactory.FindOrCreateTexture ("bathroom_glass", "Texture/");
        texFactory.FindOrCreateTexture ("lab_back", "Texture/");
        texFactory.FindOrCreateTexture ("lab_glass", "Texture/");
        texFactory.FindOrCreateTexture ("kidsroom_back", "Texture/");
        texFactory.FindOrCreateTexture ("kidsroom_glass", "Texture/");
        texFactory.FindOrCreateTexture ("cabinet_back", "Texture/");
        texFactory.FindOrCreateTexture ("cabinet_glass", "Texture/");

        // The GUI root follows the camera, while the wall under it is the only layer that scrolls.
        // The wall is handed to SetControlsTransform before any control is created.
        guiTransform = new GameObject ().transform;
        guiTransform.parent = cam.transform;
        guiTransform.position = Vector3.zero;
        
        wallTransform = new GameObject ().transform;
        wallTransform.parent = guiTransform;
        // resourcePath is the texture folder used by the CreateSprite and CreateLabelButton calls
        // that follow. The credits block switches it to another folder and then back.
        resourcePath = "Texture/MainMenu/";
        SetControlsTransform (wallTransform);
        
        float mainMenuButtonTextSize = 35;
        
        // World width is twice Screen2D's orthographic size times the screen ratio. For example, a
        // size of 2.4 and a ratio of 0.667 give 3.2 world units, and sections of 0.8 * 3.2 = 2.56.
        worldScreenWidth = Screen2D.orthographicSize * 2 * Screen2D.GetScreenRatio ();
        worldSectionWidth = worldScreenWidth * 0.8f;

        // Size factors for door plate text, button text and captions. They all start at 1, and the
        // language branch below shrinks or grows them so that longer translations fit.
        float doorwayNameFactor1 = 1; //less 320x480 a lot
        float doorwayNameFactor2 = 1; //less 320x480 a lot
        float doorwayNameFactor3 = 1; //less 320x480 a lot
        float starCountFactor1 = 1;
        float starCountFactor2 = 1;
        float starCountTitleFactor = 1;
        float bottomMargin = 10;
        // Korean, Japanese and Chinese switch to the Unity font with black default text and a zero
        // plate bottom margin; the other languages only adjust the factors.
        LocalizationLang lang = Localization.currentLanguage;
        if (lang == LocalizationLang.RU) {
            doorwayNameFactor1 = 0.8f; //less 320x480 a lot
        } else if (lang == LocalizationLang.ES) {
            doorwayNameFactor1 = 0.95f;
        } else if (lang == LocalizationLang.DE) {
            doorwayNameFactor1 = 0.6f; //less 320x480 a lot
            doorwayNameFactor2 = 0.9f; //less 320x480 a lot
            doorwayNameFactor3 = 0.9f;
            starCountFactor1 = 0.9f; //less 320x480 a lot
            starCountFactor2 = 0.9f; //less 320x480 a lot
        } else if (lang == LocalizationLang.FR) {
            doorwayNameFactor1 = 0.8f; //less 320x480 a lot
            doorwayNameFactor2 = 0.75f; //less 320x480 a lot
            starCountFactor2 = 0.9f;
            starCountTitleFactor = 0.8f;
        } else if (lang == LocalizationLang.IT) {
            doorwayNameFactor1 = 0.8f; //less 320x480 a lot
            starCountTitleFactor = 0.9f;  //less 320x480 a lot
        } else if (lang == LocalizationLang.KO) {
            Global.useUnityFont = true;
            LabelScript.defaultTextColor = Color.black;
            doorwayNameFactor1 = 0.7f;
            doorwayNameFactor2 = 1.2f;
            doorwayNameFactor3 = 1.2f;
            bottomMargin = 0;
        } else if (lang == LocalizationLang.JA) {
            Global.useUnityFont = true;
            LabelScript.defaultTextColor = Color.black;
            doorwayNameFactor1 = 0.7f;
            doorwayNameFactor3 = 1.2f;
            bottomMargin = 0;
        } else if (lang == LocalizationLang.ZH) {
            Global.useUnityFont = true;
            LabelScript.defaultTextColor = Color.black;
            doorwayNameFactor1 = 0.7f;
            bottomMargin = 0;
        }
        
        // The brick background, floor and dark strip are stretched over roomCount widths so they
        // span every section. The brick tiling count grows with both the screen ratio and the room
        // count.
        CreateSprite (0, 0.15f, roomCount, 0.85f, 3.2f * Screen2D.GetScreenRatio () * roomCount, 3.2f, 0, 0, 0, 10, mgId, false, "brick_back");
        CreateSprite (0, 0, roomCount, 0.15f, 18, 1, 0, 0, 0, 10, mgId, false, "floor_tile");
        CreateSprite (0.5f, 0.75f, 0.556f, 0.187f, 1, 1, 0.5f, 0, 0, 1, mgId, true, "logo_name").SetTransparent (true);
        CreateSprite (0, 0.68f, roomCount, 0.32f, 18, 1, 0, 0, 0, 9, mgId, false, "doors_select_darker").SetTransparent (true);
        
        CreateSprite (0.8f, 0.2f, 0.242f, 0.07f, 1, 1, 0, 0, 0, 9, mgId, true, "wall_graph_iLOVEj").SetTransparent (true);
        CreateSprite (1.72f, 0.65f, 0.19f, 0.1f, 1, 1, 0, 0, 0, 9, mgId, true, "wall_graph_star1").SetTransparent (true);
        CreateSprite (3.32f, 0.45f, 0.19f, 0.1f, 1, 1, 0, 0, 0, 9, mgId, true, "wall_graph_star1").SetTransparent (true);
        CreateSprite (4.12f, 0.65f, 0.19f, 0.1f, 1, 1, 0, 0, 270, 9, mgId, true, "wall_graph_star1").SetTransparent (true);
        CreateSprite (2.4f, 0.86f, 0.102f, 0.077f, 1, 1, 0, 0, 0, 9, mgId, true, "wall_graph_sjking").SetTransparent (true);
        CreateSprite (2.48f, 0.7f, 0.198f, 0.063f, 1, 1, 0, 0, 0, 9, mgId, true, "wall_graph_wow").SetTransparent (true);
        // Decoration x values are in screen widths, so 0.8 * (roomCount - 5) moves the
        // last-section graffiti one section further for each room beyond three.
        CreateSprite (3.5f + 0.8f * (roomCount - 5), 0.15f, 0.31f, 0.19f, 1, 1, 0, 0, 0, 9, mgId, true, "wall_graph_spider").SetTransparent (true);
        CreateSprite (4.15f + 0.8f * (roomCount - 5), 0.65f, 0.238f, 0.13f, 1, 1, 0, 0, 0, 9, mgId, true, "wall_graph_fly").SetTransparent (true);

        // These sprites stay near the left edge of section 0 whatever the room count.
        CreateSprite (0, 0, 1, 0.1f, 1, 1, 0, 0, 0, 9, mgId, true, "chark").SetTransparent (true);
        CreateSprite (-0.08f, 0.15f, 0.31f, 0.19f, 1, 1, 0, 0, 0, 9, mgId, true, "wall_graph_spider").SetTransparent (true);

        // Only this build has a credits page: a rating label, a rating table, a credits back
        // button and a row of three labels, all in the credits group except the rating label.
        if (Define.koreanBuild) {
            resourcePath = "Texture/ForKoreanBuild/";
            // The rating sprites load from the build-specific texture folder. The path is restored
            // right after, so later sprites load from the main menu folder.
            koreanLabel = CreateSprite (1, 1, 0.1f, 0.1f, 1, 1, 1, 1, 0, 8, mgId, true, "kor_rat_fiall");
            koreanLabel.transform.position += new Vector3 (0, 0, -1);
            Sprite2DScript ratingTable = CreateSprite (0.5f, 0.3f, 0.242f, 0.25f, 1, 1, 0.5f, 0, 0, 8, kgId, true, "kor_rat_table");
            ratingTable.transform.position += new Vector3 (0, 0, -1);
            resourcePath = "Texture/MainMenu/";
            // The credits back button has id 4, which ProcessButton handles only in the
            // ShowCredits phase.
            LabelButtonScript creditsBackButton = CreateLabelButton (4, 0.2f, 0.06f, 0.306f, 0.089f, 0.04f, 0, 30 * starCountFactor2, 6, kgId, "mmi_bback", "back");
            creditsBackButton.SetTransparent (true);
            creditsBackButton.SetAnchorPoint (0.6f, 0.5f);
            creditsBackButton.caption.SetAnchorPoint (0.5f, 0.5f);
            // The credits button has id 255, which ProcessButton routes to ShowCredits. It exists
            // only in this build, so ShowOption checks Define.koreanBuild before hiding it.
            creditsButton = CreateLabelButton (255, 0.5f, 0.35f, 0.538f, 0.07f, 0, 0, mainMenuButtonTextSize * starCountFactor1, 8, mgId, "mmi_button", "credits");
            Label2DScript copyrightLabel = (Label2DScript)CreateGUIObject (typeof(Label2DScript), 0.5f, 0.2f, 1, 1, 0, 0.5f, 0, 8, kgId);
            copyrightLabel.labelScript.SetFont (FontName.SymbolNormal);
            copyrightLabel.labelScript.SetAlignment (TextAlignment.Center);
            copyrightLabel.labelScript.SetFontSizeFactor (35);
            copyrightLabel.SetText ("©");
            
            Label2DScript yearLabel = (Label2DScript)CreateGUIObject (typeof(Label2DScript), 0.5f, 0.2f, 1, 1, 0, 0.5f, 0, 8, kgId);
            yearLabel.labelScript.SetFont (FontName.FigureNormal);
            yearLabel.labelScript.SetAlignment (TextAlignment.Center);
            yearLabel.labelScript.SetFontSizeFactor (25);
            yearLabel.SetText ("2011");
            
            Label2DScript siteLabel = (Label2DScript)CreateGUIObject (typeof(Label2DScript), 0.5f, 0.2f, 1, 1, 0, 0.5f, 0, 8, kgId);
            siteLabel.labelScript.SetFont (FontName.SymbolNormal);
            siteLabel.labelScript.SetAlignment (TextAlignment.Center);
            siteLabel.labelScript.SetFontSizeFactor (35);
            siteLabel.SetText ("dortador.com");

            // Lays the three labels out in a row. allWidth is half their summed widths, taking the
            // z value of GetLeftBottomAndWidthHeight as the width; the first label moves left by
            // allWidth, and each following label starts at the right edge of the one before. The
            // last label also gets a gap of 10% of the middle label's width. Widths of 20, 30 and
            // 80 give allWidth 65, so the labels start 65, 45 and 12 to the left of their shared
            // starting x.
            float allWidth = (copyrightLabel.labelScript.GetLeftBottomAndWidthHeight ().z + yearLabel.labelScript.GetLeftBottomAndWidthHeight ().z + siteLabel.labelScript.GetLeftBottomAndWidthHeight ().z) * 0.5f;

            Vector3 copyrightPosition = copyrightLabel.thisTransform.localPosition;
            copyrightPosition.x = copyrightLabel.thisTransform.localPosition.x - allWidth;
            copyrightLabel.thisTransform.localPosition = copyrightPosition;
            
            Vector3 yearPosition = yearLabel.thisTransform.localPosition;
            yearPosition.x = copyrightLabel.thisTransform.localPosition.x + copyrightLabel.labelScript.GetLeftBottomAndWidthHeight ().z;
            yearLabel.thisTransform.localPosition = yearPosition;

            Vector3 sitePosition = siteLabel.thisTransform.localPosition;
            sitePosition.x = yearLabel.thisTransform.localPosition.x + yearLabel.labelScript.GetLeftBottomAndWidthHeight ().z + yearLabel.labelScript.GetLeftBottomAndWidthHeight ().z * 0.1f;
            siteLabel.thisTransform.localPosition = sitePosition;
        }
        // The placeholder door sits in the last section at the same x formula as the last-section
        // graffiti. Its blinking eyes are parented to it and placed 71% across and 30% up its
        // content size.
        Sprite2DScript comesoonDoorFront = CreateSprite (3.5f + 0.8f * (roomCount - 5), 0.05f, 0.652f, 0.808f, 1, 1, 0, 0, 0, 7, mgId, true, "door_comesoon");
        comesoonDoorFront.SetTransparent (true);
        Sprite2DScript eye = (Sprite2DScript)CreateGUIObject (typeof(BlinkingSpriteScript), 3.85f, 0.29f, 0.052f, 0.013f, 0.5f, 0.5f, 0, 6, mgId);
        eye.SetTexture ("door_comesoon_eyes", "Texture/MainMenu/");
        eye.SetRelativeWidthFromTexture ();
        eye.thisTransform.parent = comesoonDoorFront.thisTransform;
        eye.SetLocalPosition2D (0.71f * comesoonDoorFront.contentSize.x, 0.3f * comesoonDoorFront.contentSize.y);
        // Web tiles hang from the top edge in mirrored pairs: one is anchored at its right edge,
        // the other is flipped and anchored at its left edge, so the two meet at one x. After the
        // pair at 0.1, the loop adds three more pairs at 1.9, 3.5 and 5.1.
        Sprite2DScript webTile = null;
        CreateSprite (0.1f, 1, 0.53f, 0.297f, 1, 1, 1, 1, 0, 8, mgId, true, "web_tile").SetTransparent (true);
        webTile = CreateSprite (0.1f, 1, 0.53f, 0.297f, 1, 1, 0, 1, 0, 8, mgId, true, "web_tile");
        webTile.SetFlipX (true);
        webTile.SetTransparent (true);
        for (int i = 1; i < 4; i++) {
            CreateSprite (i * 1.6f + 0.3f, 1, 0.53f, 0.297f, 1, 1, 1, 1, 0, 8, mgId, true, "web_tile").SetTransparent(true);
            webTile = CreateSprite(i*1.6f + 0.3f, 1, 0.53f, 0.297f, 1, 1, 0, 1, 0, 8, mgId, true, "web_tile");
            webTile.SetFlipX(true);
            webTile.SetTransparent(true);
        }
        // Main menu ids are 1 for play, 2 for options, 9 for more games and, in one build, 255 for
        // credits. ProcessButton decodes them while phase is MainMenu.
        playButton = CreateLabelButton (1, 0.5f, 0.55f, 0.538f, 0.07f, 0, 0, mainMenuButtonTextSize * starCountFactor1, 8, mgId, "mmi_button", "play game");

        object[] buttonTransforms = null;
        GameObject logo = null;
        GameObject effect = null;
        // Both branches build the same more-games button. In the credits build it sits lower, at
        // 0.25, because the credits button takes 0.35, and its text scale is 0.9 instead of 0.75.
        if (Define.koreanBuild) {
            moreGamesButton = CreateLabelButton (9, 0.5f, 0.25f, 0.538f, 0.07f, 0, 0, mainMenuButtonTextSize * starCountFactor1 * 0.9f, 8, mgId, "mmi_button", "more games");
            ((moreGamesButton.gameObject.GetComponentInChildren (typeof(Label2DScript)) as Label2DScript)).gameObject.transform.localPosition = ((moreGamesButton.gameObject.GetComponentInChildren (typeof(Label2DScript)) as Label2DScript)).gameObject.transform.localPosition + new Vector3 (0.4f, 0, 0);
            // GetComponentsInChildren returns the button's own transform first, so indices 1 and 2
            // are two of its child transforms, and those receive ShowScript.
            buttonTransforms = moreGamesButton.gameObject.GetComponentsInChildren (typeof(Transform));
            ((buttonTransforms [1] as Transform)).gameObject.AddComponent (typeof(ShowScript));
            ((buttonTransforms [2] as Transform)).gameObject.AddComponent (typeof(ShowScript));
            moreGamesButton.gameObject.AddComponent (typeof(MoreGamesButton));
            // A logo prefab, with a particle effect prefab as its child, is attached to the left
            // of the caption, which was shifted 0.4 to the right to make room.
            logo = (GameObject)UnityEngine.Object.Instantiate ((GameObject)Resources.Load ("Prefabs/MaxLogo"));
            
            logo.transform.parent = moreGamesButton.transform;
            logo.transform.localPosition = new Vector3 (-1.2f, 0f, -0.1f);
            effect = (GameObject)UnityEngine.Object.Instantiate ((GameObject)Resources.Load ("Prefabs/Particle"));
            
            effect.transform.parent = logo.transform;
            effect.transform.localPosition = new Vector3 (-0.1f, -0.1f, -0.05f);
        } else {
            moreGamesButton = CreateLabelButton (9, 0.5f, 0.35f, 0.538f, 0.07f, 0, 0, mainMenuButtonTextSize * starCountFactor1 * 0.75f, 8, mgId, "mmi_button", "more games");
            ((moreGamesButton.gameObject.GetComponentInChildren (typeof(Label2DScript)) as Label2DScript)).gameObject.transform.localPosition = ((moreGamesButton.gameObject.GetComponentInChildren (typeof(Label2DScript)) as Label2DScript)).gameObject.transform.localPosition + new Vector3 (0.4f, 0, 0);
            buttonTransforms = moreGamesButton.gameObject.GetComponentsInChildren (typeof(Transform));
            ((buttonTransforms [1] as Transform)).gameObject.AddComponent (typeof(ShowScript));
            ((buttonTransforms [2] as Transform)).gameObject.AddComponent (typeof(ShowScript));
            moreGamesButton.gameObject.AddComponent (typeof(MoreGamesButton));
            logo = (GameObject)UnityEngine.Object.Instantiate ((GameObject)Resources.Load ("Prefabs/MaxLogo"));
            
            logo.transform.parent = moreGamesButton.transform;
            logo.transform.localPosition = new Vector3 (-1.2f, 0f, -0.1f);
            effect = (GameObject)UnityEngine.Object.Instantiate ((GameObject)Resources.Load ("Prefabs/Particle"));
            
            effect.transform.parent = logo.transform;
            effect.transform.localPosition = new Vector3 (-0.1f, -0.1f, -0.05f);
        }
        // The more-games animation stays stopped until ShowMainMenu, or arrival at section 0,
        // starts it.
        MoreGamesButton.hideButton ();
        optionButton = CreateLabelButton (2, 0.5f, 0.45f, 0.538f, 0.07f, 0, 0, mainMenuButtonTextSize * starCountFactor1, 8, mgId, "mmi_button", "options");
        
        // The back button has id 3, which returns the wall to section 0. It is created one
        // reference width plus part of its size to the right, so it stays off screen while section
        // 0 is shown.
        backButton = CreateLabelButton (3, 1.0f, 0.06f, 0.306f, 0.089f, 0.04f, 0, 30 * starCountFactor2, 6, mgId, "mmi_bback", "back");
        backButton.SetPosition2D (Screen.width + backButton.contentSize.x * 0.6f, 0.06f * Screen.height);
        backButton.SetAnchorPoint (0.6f, 0.5f);
        backButton.caption.SetAnchorPoint (0.5f, 0.5f);
        backButton.SetTransparent (true);
        // The button's starting local x is recorded only after its position and anchor are final,
        // because UpdateSlide offsets from this value.
        backButtonOriginX = backButton.thisTransform.localPosition.x;
        // The total-stars caption, number and star icon are children of the back button, so they
        // scroll and stay pinned together with it.
        totalText = (Label2DScript)CreateGUIObject (typeof(Label2DScript), 0.5f, 0.96f, 0, 0, 1, 0.5f, 0, 6, mgId);
        totalText.thisTransform.parent = backButton.thisTransform;
        totalText.SetNormalizeLocalPosition2D (0.6f, 0);
        totalText.SetFontSizeFactor (25);
        totalText.SetLocalizationText ("total:");
        totalText.labelScript.SetTextColor (Color.white);
        totalLabel = (Label2DScript)CreateGUIObject (typeof(Label2DScript), 0.5f, 0.96f, 0, 0, 0, 0.5f, 0, 6, mgId);
        totalLabel.thisTransform.parent = backButton.thisTransform;
        totalLabel.SetNormalizeLocalPosition2D (0.61f, 0);
        totalLabel.labelScript.SetFont (FontName.FigureNormal);
        totalLabel.SetFontSizeFactor (18);
        totalLabel.SetText ("0");
        totalStar = CreateSprite (0, 0, 0.065f, 0.039f, 1, 1, 0, 0.5f, 0, 6, mgId, true, "mm_star");
        totalStar.thisTransform.parent = backButton.thisTransform;
        totalStar.SetNormalizeLocalPosition2D (0.6f, 0);
        totalStar.SetNormalizeContentSizeFromTexture (0.03f);
        totalStar.SetTransparent (true);
        // The star icon is placed at the right edge of the number, using its rendered width;
        // UpdateInterface repeats this whenever the total changes width.
        Vector3 totalStarPosition = totalStar.thisTransform.localPosition;
        totalStarPosition.x = totalLabel.thisTransform.localPosition.x + totalLabel.labelScript.GetLeftBottomAndWidthHeight ().z;
        totalStar.thisTransform.localPosition = totalStarPosition;
        // Doors take button ids 10 to 14 and room ids 1 to 5. After the first gap, their x values
        // step by 0.8 screen widths, matching the section width.
        door1 = CreateDoorway (10, 1, 1, 0, 0.817f, 0.881f, "door_barn");
        door1.SetRelativeWidthFromTexture ();
        door1.setTexture (DoorwaySprite.Door, 0.1f, 0.1f, 0.8f, 0.7f, 0, 0, "barn_openclose");
        door1.setDoorInfo (0.15f, 0.15f, 0.186f, 0.78f, 0.78f, 0, 1.0f, 1.0f, 0.14f, 0.15f, 0.67f, 0.77f, 0, 0, 0.78f, 1);
        door1.setTexture (DoorwaySprite.HookUp, 0.48f, 0.95f, 0.04f, 0.029f, 0.5f, 0.5f, "barn_door_nail");
        door1.setTexture (DoorwaySprite.Plate, 0.48f, 0.95f, 0.4f, 0.2f, 0.5f, 1, "door_name");
        door1.setTexture (DoorwaySprite.Handle, 0.74f, 0.52f, 0.1f, 0.068f, 0.5f, 1, "barn_holder");
        door1.SetPlateInfo ("barn", 50 * doorwayNameFactor1, 0);
        // Doors 2 to 5 also show the star counts 50, 100, 150 and 200 on their labels, next to a
        // star sprite.
        door2 = CreateDoorway (11, 2, 1.85f, 0, 0.727f, 0.867f, "bath_doorhole");
        door2.SetRelativeWidthFromTexture ();
        door2.setTexture (DoorwaySprite.Door, 2.1f, 2.1f, 0.8f, 0.7f, 0, 0, "bath_doorc");
        door2.setDoorInfo (0.15f, 0.158f, 0.186f, 0.78f, 0.78f, 0, 1.0f, 1.0f, 0.14f, 0.15f, 0.75f, 0.78f, 0, 0, 0.78f, 1);
        door2.setTexture (DoorwaySprite.HookDown, 0.36f, 0.83f, 0.04f, 0.029f, 0.5f, 0.5f, "nail_bath_dw");
        door2.setTexture (DoorwaySprite.HookUp, 0.5f, 0.96f, 0.04f, 0.029f, 0.5f, 0.5f, "nail_bath_up");
        door2.setTexture (DoorwaySprite.Plate, 0.5f, 0.96f, 0.4f, 0.2f, 0.5f, 1, "door_name");
        door2.setTexture (DoorwaySprite.Handle, 0.82f, 0.48f, 0.16f, 0.028f, 0.9f, 0.5f, "bath_holder");
        door2.SetPlateInfo ("bathroom", 25 * doorwayNameFactor2, bottomMargin);
        door2.SetStarCountLabel ("50", 20);
        door2.SetStarTexture (0.4f, -0.85f, 0.13f, 0.15f, "mm_star");
        
        // Doors 3, 4 and 5 are built only when roomCount is above 4, 5 and 6 respectively;
        // UpdateInterface uses the same guards.
        if (roomCount > 4) {
            door3 = CreateDoorway (12, 3, 2.65f, 0, 0.727f, 0.867f, "lab_door");
            door3.SetRelativeWidthFromTexture ();
            door3.setTexture (DoorwaySprite.Door, 2.1f, 2.1f, 0.8f, 0.7f, 0, 0, "lab_dopenclose");
            door3.setDoorInfo (0.13f, 0.155f, 0.186f, 0.78f, 0.78f, 0, 1.0f, 1.0f, 0.14f, 0.15f, 0.73f, 0.78f, 0, 0, 0.78f, 1);
            door3.setTexture (DoorwaySprite.HookUp, 0.5f, 0.96f, 0.04f, 0.022f, 0.5f, 0.5f, "lab_dnbolt");
            door3.setTexture (DoorwaySprite.Plate, 0.5f, 0.96f, 0.4f, 0.2f, 0.5f, 1, "door_name");
            door3.setTexture (DoorwaySprite.Handle, 0.82f, 0.48f, 0.047f, 0.026f, 0.5f, 0.5f, "lab_doorholder");
            door3.SetPlateInfo ("laboratory", 20 * doorwayNameFactor3, bottomMargin);
            door3.SetStarCountLabel ("100", 20);
            door3.SetStarTexture (0.4f, -0.85f, 0.13f, 0.15f, "mm_star");
        }

        if (roomCount > 5) {
            door4 = CreateDoorway (13, 4, 3.45f, 0, 0.727f, 0.867f, "childroom_door_open");
            door4.SetRelativeWidthFromTexture ();
            door4.setTexture (DoorwaySprite.Door, 2.1f, 2.1f, 0.8f, 0.7f, 0, 0, "childroom_door_close");
            door4.setDoorInfo (0.13f, 0.155f, 0.186f, 0.78f, 1.0f, 1.0f, 1.0f, 1.0f, 0.14f, 0.15f, 0.73f, 0.78f, 0, 0, 1, 1);
            door4.setTexture (DoorwaySprite.HookUp, 0.5f, 0.93f, 0.04f, 0.022f, 0.5f, 0.5f, "childroom_dnbolt");
            door4.setTexture (DoorwaySprite.Plate, 0.5f, 0.93f, 0.4f, 0.2f, 0.5f, 1, "door_name");
            door4.setTexture (DoorwaySprite.Handle, 0.815f, 0.47f, 0.074f, 0.028f, 0.7f, 0.5f, "childroom_doorholder");
            door4.SetPlateInfo ("childsroom", 20 * doorwayNameFactor3, bottomMargin);
            door4.SetStarCountLabel ("150", 20);
            door4.SetStarTexture (0.4f, -0.85f, 0.13f, 0.15f, "mm_star");
        }

        if (roomCount > 6) {
            door5 = CreateDoorway (14, 5, 4.25f, 0, 0.727f, 0.867f, "cabinet_door_open");
            door5.SetRelativeWidthFromTexture ();
            door5.setTexture (DoorwaySprite.Door, 2.1f, 2.1f, 0.8f, 0.7f, 0, 0, "cabinet_door_close");
            door5.setDoorInfo (0.13f, 0.155f, 0.186f, 0.78f, 1.0f, 1.0f, 1.0f, 1.0f, 0.14f, 0.15f, 0.73f, 0.78f, 0, 0, 1, 1);
            door5.setTexture (DoorwaySprite.HookUp, 0.501f, 0.955f, 0.04f, 0.029f, 0.5f, 0.5f, "cabinet_nail");
            door5.setTexture (DoorwaySprite.Plate, 0.5f, 0.96f, 0.4f, 0.2f, 0.5f, 1, "door_name");
            door5.setTexture (DoorwaySprite.Handle, 0.81f, 0.48f, 0.058f, 0.032f, 0.5f, 0.5f, "cabinet_holder");
            door5.SetPlateInfo ("presidentroom", 23 * doorwayNameFactor2, bottomMargin);
            door5.SetStarCountLabel ("200", 20);
            door5.SetStarTexture (0.4f, -0.85f, 0.13f, 0.15f, "mm_star");
        }

        // Option ids 1 to 4 reuse the main menu numbers, and ProcessButton tells them apart by
        // phase. The reset button is not stored because its caption never changes.
        CreateLabelButton (1, 0.5f, 0.55f, 0.538f, 0.07f, 0, 0, mainMenuButtonTextSize, 8, ogId, "mmi_button", "reset game");
        musicButton = CreateLabelButton (2, 0.5f, 0.45f, 0.538f, 0.07f, 0, 0, mainMenuButtonTextSize, 8, ogId, "mmi_button", "");
        soundButton = CreateLabelButton (3, 0.5f, 0.35f, 0.538f, 0.07f, 0, 0, mainMenuButtonTextSize, 8, ogId, "mmi_button", "");
        // The music and sound captions start out matching the saved settings, and ProcessButton
        // rewrites them on each toggle.
        if (Global.musicGain)
            musicButton.caption.SetLocalizationText ("music on");
        else
            musicButton.caption.SetLocalizationText ("music off");
        if (Global.sfxGain)
            soundButton.caption.SetLocalizationText ("sound on");
        else
            soundButton.caption.SetLocalizationText ("sound off");
        // The options back button has id 4, which returns to the main menu with backFromOption
        // set.
        LabelButtonScript optionBackButton = CreateLabelButton (4, 0.2f, 0.06f, 0.306f, 0.089f, 0.04f, 0, 30 * starCountFactor2, 6, ogId, "mmi_bback", "back");
        optionBackButton.SetTransparent (true);
        optionBackButton.SetAnchorPoint (0.6f, 0.5f);
        optionBackButton.caption.SetAnchorPoint (0.5f, 0.5f);
        
        // The level panel belongs to the level-select group. Its back button gets id 0 and its
        // items get ids 1 upward, all reporting clicks to this scene.
        levelPanel = (LevelPanelScript)CreateGUIObject (typeof(LevelPanelScript), 0.5f, 0.5f, 4.267f, 2.56f, 0.5f, 0.5f, 0, 0, lgId);
        levelPanel.SetBackButtonTex ("mi_bback", "Texture/MainMenu/");
        levelPanel.SetStarItemTex ("open_star", "open_star_fd", "Texture/MainMenu/");
        levelPanel.SetSizeForBackButtonTex (1, 0.2f);
        levelPanel.backButton.index = 0;
        levelPanel.backButton.inputHandler = this;
        for (int i = 0; i < levelPanel.itemCount; i++) {
            levelPanel.items [i].index = i + 1;
            levelPanel.items [i].inputHandler = this;
        }

        // The spider is created hidden, with physics off, under the wall so that it scrolls with
        // the doors. SetSpider later turns it on.
        GameObject spiderObject = new GameObject ();
        spider = spiderObject.AddComponent (typeof(SpiderScript)) as SpiderScript;
        spider.isGUIObject = false;
        spider.SetContentSize2D (30, 30);
        spider.SetAnchorPoint (0.5f, 0.5f);
        spider.thisTransform.parent = wallTransform;
        spider.SetZOrder (0);
        spider.chainToStop = 3;
        spider.SetPhysicalActive (false);
        spider.SetVisible (false);

        // The shared rope pool is reset, hidden and parented to the wall, then placed at z = -(255
        // / 255) = -1.
        ropes = Ropes.GetInstance ();
        ropes.InitRopes ();
        ropes.ResetRopes ();
        ropes.SetVisibleRopes (false);
        ropes.transform.parent = wallTransform;
        ropes.transform.position = Vector3.zero;
        float z = -GFunc.toFloat (255) / 255;
        Vector3 ropesPosition = ropes.transform.position;
        ropesPosition.z = z;
        ropes.transform.position = ropesPosition;
        // There are two start-up paths. The first runs the splash on first launch or restores the
        // last menu screen; the other first checks for saved progress to resume from.
        if (!SaveProgress.isProjectWithoutMultythreads) {
            if (!Global.showedLogo) {
                Texture2D logoTexture = TextureFactory.GetInstance ().FindOrCreateTexture ("Zalrizo-splash", "Texture/Splash/");
                zalrizoLogo = CreateSprite (0.5f, 0.5f, 1f, 1f, 1f, 1f, 0.5f, 0.5f, 0f, 255, sgId, false);
                zalrizoLogo.SetTexture (logoTexture);
                // Sizes the logo to 1.4 screen widths while keeping the texture's aspect. A 512 x
                // 256 texture on a 320-pixel-wide screen gives 448 x 224.
                zalrizoLogo.SetContentSize2D (Screen.width * 1.4f, Screen.width / ((logoTexture.width) * 1.0f / logoTexture.height) * 1.4f);
                logoTexture = TextureFactory.GetInstance ().FindOrCreateTexture ("dortador-splash", "Texture/Splash/");
                dortaDorLogo = CreateSprite (0f, 0.5f, 1f, 1f, 1f, 1f, 0f, 0.5f, 0f, 255, sgId, false);
                dortaDorLogo.SetTexture (logoTexture);
                dortaDorLogo.SetContentSize2D (Screen.width * 1f, Screen.width / ((logoTexture.width) * 1.0f / logoTexture.height) * 1f);
                ShowSplash ();
            } else {				
                // mainMenuSceneLoadState 0 shows section 0 with the spider hanging left of centre,
                // 1 reopens the level grid of the last room, and 2 shows the menu and slides on to
                // the next room. ShowMainMenu sets the state to 1.
                int lastLoadState = Global.mainMenuSceneLoadState;
                if (lastLoadState == 0) {
                    backFromOption = true;
                    ShowMainMenu ();
                    SetSpider (new Vector2 (-worldScreenWidth * 0.4f, Screen2D.orthographicSize), 0);
                } else if (lastLoadState == 1) {
                    ShowLevels (Global.lastLevelsId);
                } else if (lastLoadState == 2) {
                    ShowMainMenu ();
                }
                OnShowMenu ();
            }
            // Door open states and the star total are refreshed once the first screen has been
            // chosen.
            UpdateInterface ();
            lastSpiderDoor = 0;
        } else if (SaveProgress.isProjectWithoutMultythreads) {
            //if exist save progress apply. if not return to main menu
            if (!SaveProgress.isNeedApplySettings) {
                int lastLoadState = Global.mainMenuSceneLoadState;
                if (lastLoadState == 0) {
                    backFromOption = true;
                    ShowMainMenu ();
                    SetSpider (new Vector2 (-worldScreenWidth * 0.4f, Screen2D.orthographicSize), 0);
                } else if (lastLoadState == 1) {
                    ShowLevels (Global.lastLevelsId);
                } else if (lastLoadState == 2) {
                    ShowMainMenu ();
                }
                OnShowMenu ();
            }
            // Resuming restores the saved room and level ids, then the saved screen. MainMenu only
            // starts the splash if it has not been shown yet, LevelSelect reopens the grid, and
            // LoadedLevel covers the screen and starts the level directly.
            if (SaveProgress.isNeedApplySettings) {
                SaveProgress.loadProgress ();
                Global.lastLevelsId = SaveProgress.curentProgress.loadedRoom;
                Global.lastLevelId = SaveProgress.curentProgress.loadedLevel;
                // With MainMenu as the saved state, nothing else is shown here when the logo was
                // already seen; only the splash path opens the menu.
                if (SaveProgress.curentProgress.state == SaveProgress.SaveStates.MainMenu) {
                    if (!Global.showedLogo) {
                        Texture2D logoTexture = TextureFactory.GetInstance ().FindOrCreateTexture ("Zalrizo-splash", "Texture/Splash/");
                        zalrizoLogo = CreateSprite (0.5f, 0.5f, 1f, 1f, 1f, 1f, 0.5f, 0.5f, 0f, 255, sgId, false);
                        zalrizoLogo.SetTexture (logoTexture);
                        zalrizoLogo.SetContentSize2D (Screen.width * 1.4f, Screen.width / ((logoTexture.width) * 1.0f / logoTexture.height) * 1.4f);
                        logoTexture = TextureFactory.GetInstance ().FindOrCreateTexture ("dortador-splash", "Texture/Splash/");
                        dortaDorLogo = CreateSprite (0f, 0.5f, 1f, 1f, 1f, 1f, 0f, 0.5f, 0f, 255, sgId, false);
                        dortaDorLogo.SetTexture (logoTexture);
                        dortaDorLogo.SetContentSize2D (Screen.width * 1f, Screen.width / ((logoTexture.width) * 1.0f / logoTexture.height) * 1f);
                        ShowSplash ();
                    }
                    lastSpiderDoor = 0;
                } else if (SaveProgress.curentProgress.state == SaveProgress.SaveStates.LevelSelect) {
                    Global.showedLogo = true;
                    ShowLevels (SaveProgress.curentProgress.loadedRoom);
                    OnShowMenu ();
                } else if (SaveProgress.curentProgress.state == SaveProgress.SaveStates.LoadedLevel) {
                    Texture2D loadLogoTexture = TextureFactory.GetInstance ().FindOrCreateTexture ("loading_screen_android", "Texture/");
                    Sprite2DScript loadLogo = CreateSprite (0.5f, 0.5f, 1f, 1f, 1f, 1f, 0.5f, 0.5f, 0f, 255, lgId, false);
                    loadLogo.SetTexture (loadLogoTexture);
                    // The loading image is shifted -2.4 in z relative to where CreateSprite placed
                    // it, and sized from its texture.
                    loadLogo.gameObject.GetComponent<Transform> ().position = loadLogo.gameObject.GetComponent<Transform> ().position + new Vector3 (0f, 0f, -2.4f);
                    loadLogo.SetRelativeWidthFromTexture ();
                    Global.showedLogo = true;
                    ShowLevels (SaveProgress.curentProgress.loadedRoom);
                    OnShowMenu ();
                    levelPanel.SetVisible (false);
                    // Phase is now SelectLevel, so ProcessButton treats the saved level id as a
                    // grid tap and loads the game scene if that level is open.
                    ProcessButton (SaveProgress.curentProgress.loadedLevel);
                }
                // Cleared so that the resume is applied only once.
                SaveProgress.isNeedApplySettings = false;
            }
            UpdateInterface ();
        }
    }

    /// <summary>
    /// Called just before the game scene is loaded; it detaches the shared rope set from the wall
    /// so it is no longer a child of the menu hierarchy.
    /// </summary>
    public virtual void OnLoadLevel ()
    {
        ropes.transform.parent = null;
    }

    /// <summary>
    /// Cross-fades to the menu music over 2 seconds.
    /// </summary>
    public virtual void OnShowMenu ()
    {
        soundManager.ChangeMusicTo ("menu_music", 2.0f);
    }

    /// <summary>
    /// Hangs the spider on the next pooled rope, whose top is ropePosition in wall-local
    /// coordinates. State 0 drops it on a coiled rope of length 80 and plays the spider sound.
    /// State 1 starts it 160 reference pixels left of the anchor, and state 2 the same distance
    /// right, and both make it climb.
    /// </summary>
    public virtual void SetSpider (Vector2 ropePosition, int state)
    {
        RopeScript rope = ropes.GetNextRope ();
        rope.isGUIObject = false;
        rope.SetContentSize2D (10, 10);
        // Converted to world space, because the rope and spider positions below are set in world
        // coordinates.
        ropePosition = wallTransform.TransformPoint (ropePosition);
        Vector2 spiderPosition = ropePosition;
        switch (state) {
        case 0:
            rope.LocateTwistedRope (ropePosition, 80.0f, new Vector2 (0.5f, -1.0f));
            soundManager.PlaySound ("spider_op", AudioSourceType.Sound, 1f, false);
            break;
        case 1:
            spiderPosition.x = spiderPosition.x - Screen2D.OriginScreenToWorld (160);
            rope.LocateRope (ropePosition, spiderPosition);
            break;
        case 2:
            spiderPosition.x = spiderPosition.x + Screen2D.OriginScreenToWorld (160);
            rope.LocateRope (ropePosition, spiderPosition);
            break;
        }
        
        // The rope is active but kinematic, so it keeps its placed shape instead of being moved by
        // physics.
        rope.SetPhysicalActive (true);
        rope.thisRigidbody.isKinematic = true;
        // Any rope the spider already holds is released first, so only one rope carries it.
        if (spider.rope)
            spider.DestroyRope (0);
        spider.MoveLegsToBasePosition (true);
        spider.SetWorldPosition2D (spiderPosition);
        spider.SetRope (rope, null);
        spider.SetPhysicalActive (true);
        spider.SetLegsKinematic (true);
        spider.SetVisible (true);
        // Velocity and spin left from the previous placement are cleared, so the spider starts at
        // rest.
        spider.thisRigidbody.velocity = Vector3.zero;
        spider.thisRigidbody.angularVelocity = Vector3.zero;
        // Only the drop state hangs the spider at 0.8; the side states make it climb the straight
        // rope.
        if (state == 0)
            spider.HangRope (0.8f);
        else
            spider.ChangeState (SpiderState.Climb);
    }

    /// <summary>
    /// Shows only the splash group, with the second logo hidden until Update's timer swaps the two,
    /// on a white background.
    /// </summary>
    public virtual void ShowSplash ()
    {
        phase = (int)MenuPhase.ShowSplash;
        SetVisibleGroup (sgId, true, false, true);
        dortaDorLogo.SetVisible (false);
        cam.GetComponent<Camera> ().backgroundColor = Color.white;
    }

    /// <summary>
    /// Shows the credits group and hides the title buttons and the more-games animation one by one.
    /// </summary>
    public virtual void ShowCredits ()
    {
        phase = (int)MenuPhase.ShowCredits;
        SetVisibleGroup (kgId, true, false, false);
        playButton.SetVisible (false);
        optionButton.SetVisible (false);
        moreGamesButton.SetVisible (false);
        MoreGamesButton.hideButton ();
        creditsButton.SetVisible (false);
    }

    /// <summary>
    /// Saves MainMenu as the resume state and shows the main group. It then positions the wall and
    /// banner according to the load state, and, unless backFromOption is set, moves the spider to
    /// the last room's anchor.
    /// </summary>
    public virtual void ShowMainMenu ()
    {
        SaveProgress.curentProgress.loadedRoom = Global.lastLevelsId;
        SaveProgress.curentProgress.loadedLevel = Global.lastLevelId;
        SaveProgress.curentProgress.state = SaveProgress.SaveStates.MainMenu;
        SaveProgress.saveCurentProgress (false);
        phase = (int)MenuPhase.MainMenu;
        MoreGamesButton.startButtonAnimation ();
        SetVisibleGroup (mgId, true, false, true);
        int lastLoadState = Global.mainMenuSceneLoadState;
        if (lastLoadState == 0) {
            // In state 0 the wall is not moved, so the banner matches whatever section is already
            // nearest.
            showFirstSection = GetNearSectionId () == 0;
            if (showFirstSection)
                BurstlySDK.ShowView (BurstlyZoneId.BannerID1);
            else
                BurstlySDK.ShowView (BurstlyZoneId.BannerID2);
        } else if (lastLoadState == 1) {
            // Coming back from a room or the level grid jumps the wall straight to that room's
            // section, unless the caller asked to keep the wall where it is.
            if (!backFromOption) {
                QuiMoveCameraToSection (Global.lastLevelsId);
                showFirstSection = GetNearSectionId () == 0;
                if (showFirstSection)
                    BurstlySDK.ShowView (BurstlyZoneId.BannerID1);
                else
                    BurstlySDK.ShowView (BurstlyZoneId.BannerID2);
            }
        } else if (lastLoadState == 2) {
            // Snaps to the last room with showFirstSection true, so the jump swaps to the other
            // banner, then slides to the next section. When the slide ends, tryToOpenNextDoor
            // makes OnStayAtRoom pull or enter that door, unless the last room was already the
            // final one.
            showFirstSection = true;
            QuiMoveCameraToSection (Global.lastLevelsId);
            showFirstSection = false;
            // MoveCameraToSection sets a 0.5 second slide, and the next line stretches it to 1
            // second.
            MoveCameraToSection (Global.lastLevelsId + 1);
            moveToTime = 1;
            if (Global.lastLevelsId < Global.maxRoomCount)
                tryToOpenNextDoor = true;
        }
        if (!backFromOption) {
            // Rooms pair on spider anchors: room 4 uses anchor 3, room 2 uses anchor 1, and odd
            // rooms use their own. With a screen of 3.2 and sections of 2.56, anchor 3 lies at 1.6
            // + 7.68 + 0.307 = 9.59 in wall-local x.
            float doorId = Global.lastLevelsId;
            if (Global.lastLevelsId > 0) {
                if (Global.lastLevelsId % 2 == 0)
                    doorId = Global.lastLevelsId - 1;
            }
            SetSpider (new Vector2 (worldScreenWidth * 0.5f + doorId * worldSectionWidth + worldSectionWidth * 0.12f, Screen2D.orthographicSize), 0);
            lastSpiderDoor = Global.lastLevelsId;
            if (Global.lastLevelsId > 0) {
                if (Global.lastLevelsId % 2 == 0)
                    lastSpiderDoor = Global.lastLevelsId - 1;
            }
        }
        backFromOption = false;
        // A later Start that reads 1 opens the level grid of Global.lastLevelsId.
        Global.mainMenuSceneLoadState = 1;
    }

    /// <summary>
    /// Shows the options group and hides the title buttons one by one; the credits button exists
    /// only in one build and is guarded.
    /// </summary>
    public virtual void ShowOption ()
    {
        phase = (int)MenuPhase.Option;
        SetVisibleGroup (ogId, true, false, false);
        playButton.SetVisible (false);
        optionButton.SetVisible (false);
        moreGamesButton.SetVisible (false);
        MoreGamesButton.hideButton ();
        if (Define.koreanBuild)
            creditsButton.SetVisible (false);
    }

    /// <summary>
    /// levelsId is 1-based. It becomes Global.lastLevelsId, is saved as the resume room, and
    /// indexes statistic.rooms at levelsId - 1.
    /// </summary>
    public virtual void ShowLevels (int levelsId)
    {
        phase = (int)MenuPhase.SelectLevel;
        Global.lastLevelsId = levelsId;
        SaveProgress.curentProgress.loadedRoom = Global.lastLevelsId;
        SaveProgress.curentProgress.loadedLevel = Global.lastLevelId;
        SaveProgress.curentProgress.state = SaveProgress.SaveStates.LevelSelect;
        SaveProgress.saveCurentProgress (false);
        BurstlySDK.ShowView (BurstlyZoneId.BannerID2);
        RoomInfo roomInfo = null;
        if (statistic) {
            roomInfo = statistic.rooms [levelsId - 1];
        }
        // The spider and its rope are removed while the grid covers the wall.
        spider.SetPhysicalActive (false);
        spider.DestroyRope (0);
        spider.SetVisible (false);
        SetVisibleGroup (lgId, true, false, true);
        MoreGamesButton.hideButton ();

        // Chooses textures for each room. The lock badge defaults to (0.9, 0.1) and is nudged for
        // rooms 2 and 4, and only room 1 uses the brown caption font. Ids outside 1 to 5 leave the
        // texture names null.
        string backgroundTexName = null;
        string itemTexName = null;
        string lockTexName = null;
        FontName captionFont = FontName.FigureKafel;
        Vector2 lockLocalPosition = new Vector2 (0.9f, 0.1f);
        switch (levelsId) {
        case 1:
            {
                backgroundTexName = "barn_back";
                itemTexName = "lev_sel";
                lockTexName = "lev_sel_lock";
                captionFont = FontName.FigureBrown;
                break;
            }
        case 2:
            {
                backgroundTexName = "bathroom_back";
                itemTexName = "bath_lev_sel";
                lockTexName = "bath_lev_sel_lock";
                lockLocalPosition = new Vector2 (0.86f, 0.1f);
                break;
            }
        case 3:
            {
                backgroundTexName = "lab_back";
                itemTexName = "lab_lev_sel";
                lockTexName = "lab_lev_sel_lock";
                break;
            }
        case 4:
            {
                backgroundTexName = "kidsroom_back";
                itemTexName = "kids_lev_sel";
                lockTexName = "kids_lev_sel_lock";
                lockLocalPosition = new Vector2 (0.87f, 0.1f);
                break;
            }
        case 5:
            {
                backgroundTexName = "cabinet_back";
                itemTexName = "cab_lev_sel";
                lockTexName = "cab_lev_sel_lock";
                break;
            }
        default:
            {
                break;
            }
        }
        
        levelPanel.SetBackgroundTex (backgroundTexName, "Texture/");
        levelPanel.SetLockTex (lockTexName, "Texture/MainMenu/");
        levelPanel.SetLockPosition (lockLocalPosition);
        levelPanel.SetItemTex (itemTexName, "Texture/MainMenu/");
        levelPanel.SetCaptionFont (captionFont);
        levelPanel.SetBackButtonTile (levelsId);
        levelPanel.backButton.caption.SetLocalizationText ("back");
        levelPanel.backButton.caption.SetFontSizeFactor (35);
        // Room info drives the item states; it stays null when there is no statistic object.
        levelPanel.ApplyRoomInfo (roomInfo);
    }

    public virtual void ShowGame ()
    {
        SetVisibleGroup (ggId1, true, false, true);
    }
    //------------------------------------------------------------------------------
    public virtual void UpdateInterface ()
    {
        if (statistic) {
            door1.SetOpenDoor (statistic.rooms [0].opened);
            door2.SetOpenDoor (statistic.rooms [1].opened);
            if (roomCount > 4)
                door3.SetOpenDoor (statistic.rooms [2].opened);
            if (roomCount > 5)
                door4.SetOpenDoor (statistic.rooms [3].opened);
            if (roomCount > 6)
                door5.SetOpenDoor (statistic.rooms [4].opened);
            totalLabel.SetText (statistic.GetTotalStarCount ().ToString ());
            // The star icon is realigned because the new number can change width, for example from
            // "9" to "120".
            Vector3 totalStarPosition = totalStar.thisTransform.localPosition;
            totalStarPosition.x = totalLabel.thisTransform.localPosition.x + totalLabel.labelScript.GetLeftBottomAndWidthHeight ().z;
            totalStar.thisTransform.localPosition = totalStarPosition;
        }
    }

    /// <summary>
    /// Builds a door in the main group. buttonId routes clicks through ProcessButton, and roomId is
    /// what ShowLevels receives when the door is entered.
    /// </summary>
    public virtual DoorwayScript CreateDoorway (int buttonId, int roomId, float px, float py, float csx, float csy, string doorwayTex)
    {
        DoorwayScript door = (DoorwayScript)CreateGUIObject (typeof(DoorwayScript), px, py, csx, csy, 0, 0, 0, 7, mgId);
        door.SetTexture (doorwayTex, "Texture/MainMenu/");
        door.index = buttonId;
        door.roomId = roomId;
        door.inputHandler = this;
        return door;
    }

    /// <summary>
    /// Nearest section from the wall x. Dividing by the section width still lands on the right
    /// section despite the wider section 0: at -8.32, with a screen of 3.2 and sections of 2.56,
    /// -3.25 rounds to -3, giving section 3.
    /// </summary>
    public virtual int GetNearSectionId ()
    {
        return (int)Mathf.Abs (Mathf.Round ((slideShift) / worldSectionWidth));
    }

    /// <summary>
    /// Resolves the frame's clicks: the button with the lowest zOrder wins. The comparison is
    /// &gt;=, so on a tie the button clicked later wins, and only one id reaches ProcessButton per
    /// frame.
    /// </summary>
    public override void LateUpdate ()
    {
        byte minButtonPriority = byte.MaxValue;
        Button2DScript processedButton = null;
        foreach (Button2DScript clickedButton in clickArgs) {
            if (minButtonPriority >= clickedButton.zOrder) {
                minButtonPriority = clickedButton.zOrder;
                processedButton = clickedButton;
            }
        }
        if (processedButton)
            ProcessButton (processedButton.index);
        // The queue is emptied even when no button was chosen, so clicks never carry over to the
        // next frame.
        if (clickArgs.Count > 0)
            clickArgs.Clear ();
    }

    /// <summary>
    /// Clicks are only queued here, so overlapping buttons hit in the same frame can be resolved
    /// together in LateUpdate.
    /// </summary>
    public override void OnClick (Button2DScript button)
    {
        clickArgs.Add (button);
    }

    /// <summary>
    /// An open door leads into its room's level grid. A closed one plays the locked sound and
    /// rattles its handle. A null door, for a room that was never built, does nothing.
    /// </summary>
    public virtual void PullHandleOrEnterInRoom (DoorwayScript doorwayScript)
    {
        if (doorwayScript) {
            if (doorwayScript.open) {
                // The wall is reset to section 0 before the grid is shown, so a return with
                // backFromOption set lands on the title section.
                slideShift = 0;
                UpdateSlide ();
                ShowLevels (doorwayScript.roomId);
                soundManager.PlaySound ("menu_item", AudioSourceType.Sound, false);
            } else {
                soundManager.PlaySound ("door_closed", AudioSourceType.Sound, false);
                doorwayScript.PullHandle ();
            }
        }
    }

    /// <summary>
    /// Starts opening the door of roomId. Update finishes the job: it waits until the handle pull
    /// ends, opens the door with a sound, and 0.2 s later clears showAnimateOpen and, if requested,
    /// enters the room.
    /// </summary>
    public virtual void AnimateOpenRoom (int roomId)
    {
        showAnimateOpen = true;
        openDoorDelay = 0;
        switch (roomId) {
        case 1:
            {
                currentDoor = door1;
                break;
            }
        case 2:
            {
                currentDoor = door2;
                break;
            }
        case 3:
            {
                currentDoor = door3;
                break;
            }
        case 4:
            {
                currentDoor = door4;
                break;
            }
        case 5:
            {
                currentDoor = door5;
                break;
            }
        default:
            {
                break;
            }
        }
        currentDoor.PullHandle ();
    }

    /// <summary>
    /// Clears and saves all progress, then refreshes the doors and the star total.
    /// </summary>
    public virtual void ResetStatistic ()
    {
        statistic.ResetStatistic ();
        statistic.SaveStatistic ();
        UpdateInterface ();
        Debug.Log ("ResetStatistic");
    }

    public virtual void ExitProgram ()
    {
        Application.Quit ();
    }

    /// <summary>
    /// Interprets a button id according to the current phase; the same number means different
    /// things in the main menu, level grid, credits and options.
    /// </summary>
    public virtual void ProcessButton (int buttonId)
    {
        // The click sound is skipped for main menu ids above 3, that is more games, doors and
        // credits. Door taps get a sound only when PullHandleOrEnterInRoom runs, and credits plays
        // the click itself.
        if ((phase == (int)MenuPhase.MainMenu) && (buttonId > 3)) {
        } else {
            soundManager.PlaySound ("menu_item", AudioSourceType.Sound, false);
        }
        // Only these four phases react; a click in any other phase is ignored after the sound
        // check.
        switch (phase) {        
        case (int)MenuPhase.MainMenu:
            {
                switch (buttonId) {
                case 1:
                    {
                        MoveCameraToSection (1);
                        break;
                    }
                case 2:
                    {
                        ShowOption ();
                        break;
                    }
                case 3:
                    {
                        MoveCameraToSection (0);
                        break;
                    }
                case 9:
                    PluginMessageReciever.openMoreGamesWindow ("http://store.dortador.com/baners/moregames/amazonportrait.html");
                    break;
                case 10:
                    {
                        TryToSelectDoor (1, door1);
                        break;
                    }
                case 11:
                    {
                        TryToSelectDoor (2, door2);
                        break;
                    }
                case 12:
                    {
                        TryToSelectDoor (3, door3);
                        break;
                    }
                case 13:
                    {
                        TryToSelectDoor (4, door4);
                        break;
                    }
                case 14:
                    {
                        TryToSelectDoor (5, door5);
                        break;
                    }
                case 255:
                    {
                        soundManager.PlaySound ("menu_item", AudioSourceType.Sound, false);
                        ShowCredits ();
                        break;
                    }
                default:
                    {
                        break;
                    }
                }
                break;
            }
        case (int)MenuPhase.SelectLevel:
            {
                if (buttonId == 0) {
                    ShowMainMenu ();
                } else if ((buttonId > 0) && (buttonId < 26)) {
                    // A level can be entered only when its state is non-zero, or in debug mode;
                    // ids 21 to 25 are flagged as bonus levels.
                    if ((statistic.rooms [Global.lastLevelsId - 1].levels [buttonId - 1].state != 0) || (Define.debug)) {//level was opened
                        Global.bonusLevel = buttonId > 20;
                        Global.lastLevelId = buttonId;
                        OnLoadLevel ();
                        // No interstitial is shown for levels 1 to 5 of room 1.
                        if ((Global.lastLevelId < 6) && (Global.lastLevelsId == 1)) {
                        } else
                            BurstlySDK.ShowView (BurstlyZoneId.InterstitialID4);
                        Application.LoadLevel (ScenesList.GameScene);
                    }
                }
                break;
            }
        case (int)MenuPhase.ShowCredits:
            {
                // In credits, only the back button with id 4 responds; it returns without moving
                // the wall or spider.
                if (buttonId == 4) {
                    backFromOption = true;
                    ShowMainMenu ();
                }
                break;
            }
        case (int)MenuPhase.Option:
            {
                switch (buttonId) {
                case 1:
                    {
                        InternalPlugin.ShowDialogResetStatistic ();
                    
                        break;
                    }
                case 2:
                    {
                        // The toggle is saved right away. The music channel is muted or unmuted,
                        // and if music had stopped it restarts when it is turned back on.
                        Global.musicGain = !Global.musicGain;
                        Global.SaveGameSetting ();
                        soundManager.SetMute (!Global.musicGain, AudioSourceType.Music);
                        if (Global.musicGain && (!soundManager.PlayingMusic ())) {
                            soundManager.ChangeMusicTo ("menu_music", 0);
                        }
                        if (Global.musicGain)
                            musicButton.caption.SetLocalizationText ("music on");
                        else
                            musicButton.caption.SetLocalizationText ("music off");                        
                        break;
                    }
                case 3:
                    {
                        Global.sfxGain = !Global.sfxGain;
                        Global.SaveGameSetting ();
                        soundManager.SetMute (!Global.sfxGain, AudioSourceType.Sound);
                        // The confirmation sound plays only after sound has been turned back on.
                        if (Global.sfxGain)
                            soundManager.PlaySound ("menu_item", AudioSourceType.Sound, false);
                        if (Global.sfxGain)
                            soundButton.caption.SetLocalizationText ("sound on");
                        else
                            soundButton.caption.SetLocalizationText ("sound off");
                        break;
                    }
                case 4:
                    {
                        backFromOption = true;
                        ShowMainMenu ();
                        break;
                    }
                default:
                    {
                        break;
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Only the main menu tracks drags; the drag total is reset and the starting x is recorded.
    /// </summary>
    public override void OnTouchBegan ()
    {
        if (phase == (int)MenuPhase.MainMenu) {
            touchMoved = 0;
            lastTouchX = CrossPlatform.GetFirstTouchPosition ().x;
        }
    }

    /// <summary>
    /// Jumps the wall to a section at once. Section 0 sits at 0, section 1 at minus the screen
    /// width, and section n at -screen - (n - 1) * section; with 3.2 and 2.56, section 3 is at
    /// -8.32. Ids at or past roomCount are ignored, and the banner swap reads showFirstSection
    /// without updating it.
    /// </summary>
    public virtual void QuiMoveCameraToSection (int sectionId)
    {
        if (sectionId < roomCount) {
            switch (sectionId) {
            case 0:
                {
                    slideShift = 0;
                    if (!showFirstSection)
                        BurstlySDK.ShowView (BurstlyZoneId.BannerID1);
                    break;
                }
            case 1:
                {
                    slideShift = -(sectionId * worldScreenWidth);
                    if (showFirstSection)
                        BurstlySDK.ShowView (BurstlyZoneId.BannerID2);
                    break;
                }
            default:
                {
                    slideShift = -(worldScreenWidth) - (sectionId - 1) * worldSectionWidth;
                    if (showFirstSection)
                        BurstlySDK.ShowView (BurstlyZoneId.BannerID2);
                }
                break;
            }
            UpdateSlide ();
        }
    }

    /// <summary>
    /// Starts a 0.5 second linear slide from the current wall x to the section's x, using the same
    /// formula as QuiMoveCameraToSection. Update runs the slide only while no touch is held.
    /// </summary>
    public virtual void MoveCameraToSection (int sectionId)
    {
        if (sectionId < roomCount) {
            moveToTime = 0.5f;
            currentMoveToTime = 0.0f;
            fromX = slideShift;
            switch (sectionId) {
            case 0:
                {
                    toX = 0;
                    break;
                }
            case 1:
                {
                    toX = -(sectionId * worldScreenWidth);
                    break;
                }
            default:
                {
                    toX = -(worldScreenWidth) - (sectionId - 1) * worldSectionWidth;
                }                  
                break;
            }
        }
    }

    /// <summary>
    /// A door in the section the wall is heading to is pulled or entered; a door in any other
    /// section only slides the wall there.
    /// </summary>
    public virtual void TryToSelectDoor (int sectionId, DoorwayScript door)
    {
        if (IsSelectedDoorNearCurrent (sectionId))
            PullHandleOrEnterInRoom (door);
        else {
            MoveCameraToSection (sectionId);
        }
    }

    /// <summary>
    /// Compares a section's x with toX, the target of the last move, not with the wall's present x.
    /// With toX at -3.2 (section 1), the door of section 2 at -5.76 is 2.56 away, which exceeds the
    /// 1.28 limit, so it counts as not near.
    /// </summary>
    public virtual bool IsSelectedDoorNearCurrent (int sectionId)
    {
        float otherPoint;
        switch (sectionId) {
        case 0:
            {
                otherPoint = 0;
                break;
            }
        case 1:
            {
                otherPoint = -(sectionId * worldScreenWidth);
                break;
            }
        default:
            {
                otherPoint = -(worldScreenWidth) - (sectionId - 1) * worldSectionWidth;
            }                  
            break;
        }
        return Mathf.Abs (-toX + otherPoint) < 0.5f * worldSectionWidth;
    }

    /// <summary>
    /// A flick moves exactly one section from where the drag began, taken as slideShift minus
    /// touchMoved. A finger moving left gives moved &lt; 0 and the next section, and a finger
    /// moving right gives the previous one, clamped to the ends. A release without a flick slides
    /// to the nearest section.
    /// </summary>
    public override void OnTouchEnded ()
    {   
        if (phase == (int)MenuPhase.MainMenu) {
            if (moved != 0) {
                // For example, a drag that began at section 2 (-5.76), with the finger moving
                // left, sets toX to section 3 at -8.32; the inertia in Update then carries the
                // wall there.
                int sectionId = (int)Mathf.Abs (Mathf.Round ((slideShift - touchMoved) / worldSectionWidth));
                if (moved >= 0)
                    sectionId = Mathf.Max (sectionId - 1, 0);
                else
                    sectionId = Mathf.Min (sectionId + 1, roomCount - 1);
                switch (sectionId) {
                case 0:
                    {
                        toX = 0;
                        break;
                    }
                case 1:
                    {
                        toX = -(sectionId * worldScreenWidth);
                        break;
                    }
                default:
                    {
                        toX = -(worldScreenWidth) - (sectionId - 1) * worldSectionWidth;
                    }
                    break;
                }
                lastSectionId = sectionId;
            } else
                MoveCameraToSection (GetNearSectionId ());
        }
    }

    /// <summary>
    /// Called when the wall settles. The more-games animation runs only on section 0, and the
    /// spider, banner and door handling run for any in-range section.
    /// </summary>
    public virtual void UpdateCurrentSection ()
    {
        int sectionId = GetNearSectionId ();
        if (sectionId == 0)
            MoreGamesButton.startButtonAnimation ();
        else
            MoreGamesButton.hideButton ();
        if ((sectionId > -1) && (sectionId < roomCount)) {
            OnStayAtRoom (sectionId);
        }
    }

    /// <summary>
    /// roomId here is a section id. Section 0 hangs the spider left of centre, sections 1 to
    /// roomCount - 2 are rooms whose index into statistic.rooms is roomId - 1, and the last section
    /// holds only the placeholder door.
    /// </summary>
    public virtual void OnStayAtRoom (int roomId)
    {
        int roomIndex = roomId - 1;
        float doorId = roomId;
        if (roomId > 0) {
            if (roomId % 2 == 0)
                doorId = (roomId - 1);
        }
        // The spider moves only when the paired anchor changes, so sliding between rooms 1 and 2
        // leaves it in place.
        if (lastSpiderDoor != doorId) {
            lastSpiderDoor = (int)doorId;
            // The side state comes from the direction of travel. Moving to a higher section starts
            // the spider on the left (state 1), moving to a lower one starts it on the right
            // (state 2), and the same section drops it in place (state 0).
            int state = 0;
            if (lastDoorId < roomId)
                state = 1;
            if (lastDoorId > roomId)
                state = 2;
            lastDoorId = roomId;
            if (roomId == 0) {
                SetSpider (new Vector2 (-worldScreenWidth * 0.4f, Screen2D.orthographicSize), state);
                if (!showFirstSection) {
                    BurstlySDK.ShowView (BurstlyZoneId.BannerID1);
                    showFirstSection = true;
                }
            } else {
                SetSpider (new Vector2 (worldScreenWidth * 0.5f + doorId * worldSectionWidth + worldSectionWidth * 0.12f, Screen2D.orthographicSize), state);
                if (showFirstSection) {
                    BurstlySDK.ShowView (BurstlyZoneId.BannerID2);
                    showFirstSection = false;
                }
            }
        }
        if (statistic) {
            // On the first visit to an enabled room whose door is not yet open, the room is marked
            // opened, saved, and its door animation starts. The early return leaves any pending
            // room entry for Update, which handles it once the animation ends.
            if ((roomId > 0) && (roomId < (roomCount - 1))) {
                RoomInfo roomInfo = statistic.rooms [roomIndex];
                if (roomInfo.enable || Define.debug) {
                    if (!roomInfo.opened) { //needed open for stats
                        roomInfo.opened = true;
                        statistic.SaveStatistic ();
                        AnimateOpenRoom (roomId); 
                        return;
                    }
                }
                DoorwayScript roomDoor = null;
                switch (roomId) {
                case 1:
                    {
                        roomDoor = door1;
                        break;
                    }
                case 2:
                    {
                        roomDoor = door2;
                        break;
                    }
                case 3:
                    {
                        roomDoor = door3;
                        break;
                    }
                case 4:
                    {
                        roomDoor = door4;
                        break;
                    }
                case 5:
                    {
                        roomDoor = door5;
                        break;
                    }
                default:
                    {
                        break;
                    }
                }
                // A pending entry after a return from the previous room is used once on arrival,
                // pulling the handle or entering the room.
                if ((roomDoor) && (tryToOpenNextDoor)) {
                    tryToOpenNextDoor = false;
                    PullHandleOrEnterInRoom (roomDoor);
                }
            }
        }
    }

    /// <summary>
    /// Moves the wall to slideShift and keeps the back button from scrolling off.
    /// </summary>
    public virtual void UpdateSlide ()
    {
        Vector3 wallPosition = wallTransform.localPosition;
        wallPosition.x = slideShift;
        wallTransform.localPosition = wallPosition;
        // While the wall is farther left than section 1, the button's local x grows by exactly the
        // amount the wall has passed -worldScreenWidth. At slideShift -8.32, with a screen of 3.2,
        // it sits 5.12 right of its origin, which leaves its world x where it was at section 1.
        if (wallTransform.localPosition.x < -worldScreenWidth) {
            Vector3 backButtonPosition = backButton.thisTransform.localPosition;
            backButtonPosition.x = backButtonOriginX - worldScreenWidth - slideShift;
            backButton.thisTransform.localPosition = backButtonPosition;
        } else {
            Vector3 backButtonPosition = backButton.thisTransform.localPosition;
            backButtonPosition.x = backButtonOriginX;
            backButton.thisTransform.localPosition = backButtonPosition;
        }
    }

    /// <summary>
    /// Has three exclusive modes: the splash timer, the door-open animation, and normal menu input.
    /// Input is read only when neither of the first two is active.
    /// </summary>
    public override void Update ()
    {
        base.Update ();
        // While the splash runs, every 2 seconds advances one step: first to the second logo on
        // black, then to the main menu with the spider dropped at section 0, at which point
        // showedLogo ends this mode.
        if (!Global.showedLogo) {
            touchOnSplash = false;
            splashTime += Time.deltaTime;
            if (splashTime > 2.0f) {
                splashTime = 0;
                splashId++;
                switch (splashId) {
                case 1:
                    {
                        dortaDorLogo.SetVisible (true);
                        zalrizoLogo.SetVisible (false);
                        cam.GetComponent<Camera> ().backgroundColor = Color.black;
                        break;
                    }
                case 2:
                    {
                        // backFromOption keeps ShowMainMenu from moving the wall or spider,
                        // because the spider is placed right after at the section-0 anchor.
                        backFromOption = true;
                        ShowMainMenu ();
                        OnShowMenu ();
                        Global.showedLogo = true;
                        SetSpider (new Vector2 (-worldScreenWidth * 0.4f, Screen2D.orthographicSize), 0);
                        break;
                    }
                }
            }
        
        } else if (showAnimateOpen) {
            // Waits for the handle pull to finish before swinging the door open, then starts the
            // 0.2 s delay once.
            if ((!currentDoor.pullHandle) && (!currentDoor.open)) {
                soundManager.PlaySound ("door_open", AudioSourceType.Sound, false);
                currentDoor.SetOpenDoor (true);
                openDoorDelay = 0.2f;
            }
            if (openDoorDelay > 0) {
                openDoorDelay -= Time.deltaTime;
                if (openDoorDelay <= 0) {
                    showAnimateOpen = false;
                    if (tryToOpenNextDoor) {
                        tryToOpenNextDoor = false;
                        PullHandleOrEnterInRoom (currentDoor);
                    }
                }
            }
        } else {
            // On Android, the Escape key steps back. In the main menu it returns to section 0
            // first and asks before exiting only when already there; from the grid or options it
            // goes back to the main menu.
            if (Application.platform == RuntimePlatform.Android) {
                if (Input.GetKeyDown (KeyCode.Escape)) {
                    soundManager.PlaySound ("menu_item", AudioSourceType.Sound, false);
                    switch (phase) {
                    case (int)MenuPhase.MainMenu:
                        {
                            if (GetNearSectionId () != 0)
                                MoveCameraToSection (0);
                            else {
                                InternalPlugin.ShowExtitDialog ();
                            }
                            break;
                        }
                    case (int)MenuPhase.SelectLevel:
                        {
                            ShowMainMenu ();
                            break;
                        }
                    case (int)MenuPhase.Option:
                        {
                            backFromOption = true;
                            ShowMainMenu ();
                            break;
                        }                  
                    }
                }
                
            }
            // While touching, the finger drags the wall directly. After release, either flick
            // inertia or a timed slide brings it to toX.
            if (phase == (int)MenuPhase.MainMenu) {
                if (CrossPlatform.GetInput ()) {
                    if (!touchOnSplash) {
                        // A drag converts pixels to world units as a fraction of the screen width
                        // times the section width: 32 px on a 320 px screen with sections of 2.56
                        // moves 0.256. Moves under 0.06 are dropped as jitter, and a zero moved
                        // later means a plain release rather than a flick.
                        moved = (CrossPlatform.GetFirstTouchPosition ().x - lastTouchX) / Screen.width * worldSectionWidth;
                        if (Mathf.Abs (moved) < 0.06f)
                            moved = 0;            
                        lastTouchX = CrossPlatform.GetFirstTouchPosition ().x;
                        
                        Vector2 currWorldPos = wallTransform.localPosition;
                        // Wall x is held between 0 (section 0) and the last section's x. With a
                        // screen of 3.2, sections of 2.56 and roomCount 7, minWallX is -3.2 - 5 *
                        // 2.56 = -16.
                        float minWallX = -worldScreenWidth - Mathf.Max (0, roomCount - 2) * worldSectionWidth;
                        float maxWallX = 0;
                        
                        if ((currWorldPos.x + moved) < minWallX)
                            moved = minWallX - currWorldPos.x;
                        if ((currWorldPos.x + moved) > maxWallX)
                            moved = maxWallX - currWorldPos.x;

                        // Both totals receive the clamped step, so touchMoved still gives the true
                        // drag start for OnTouchEnded.
                        touchMoved += moved;
                        slideShift += moved;
                        UpdateSlide ();
                    }
                } else {
                    touchOnSplash = false;
                    if (moved != 0)
                    {
                        // After release, the last frame's moved keeps scrolling the wall. Once the
                        // next step would pass toX, the wall snaps to it, inertia stops and the
                        // arrival is handled; the following add then moves by 0.
                        if (((moved < 0) && ((slideShift + moved) < toX)) || ((moved > 0) && ((slideShift + moved) > toX))) {
                            slideShift = toX;
                            moved = 0;
                            UpdateCurrentSection ();
                        }
                        slideShift += moved;
                        UpdateSlide ();
                    }
                    // The timed slide is linear from fromX to toX. Past its duration, progress is
                    // clamped to 1 and moveToTime is reset to 0, so the arrival is handled once.
                    if (moveToTime > 0) {
                        currentMoveToTime += Time.deltaTime;
                        float moveProgress = currentMoveToTime / moveToTime;
                        if (currentMoveToTime > moveToTime) {
                            moveProgress = 1f; 
                            moveToTime = 0;                            
                        }
                        slideShift = GFunc.LerpFloat (fromX, toX, moveProgress);
                        UpdateSlide ();
                        if (moveProgress == 1) {
                            UpdateCurrentSection ();
                        }
                    }
                }
            }
        }
    }
}
