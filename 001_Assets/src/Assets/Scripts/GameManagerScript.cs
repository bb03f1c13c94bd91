/*
 * Runs one level of the scene in which a spider hangs on ropes and must reach a fly. Start builds
 * the HUD, the pause and result controls, and the background and glass sprites, then turns the
 * room's level XML into scene objects and either plays the intro clip or starts the level. Play
 * then moves through gameState. Zoom tweens the camera from the file's start framing to play
 * framing. Play follows the spider, cuts ropes on swipes and watches the dead area, Anim flies the
 * camera to the caught fly, Result shows scores, and WaitForRestart restarts after a fall. Objects
 * sit in commonObjects (parsed) and additionalObjects (created later), events and touches walk
 * both lists, and isPause stops Update.
 */
using UnityScript.Lang;

[System.Serializable]
public class GameManagerScript: GameInterfaceScript
{
	/// <summary>
	/// Camera supplied from outside; Start parents the GUI root under it, and every zoom, move and
	/// edge test reads or writes this camera's size and transform.
	/// </summary>
	public UnityEngine.Camera orthographicCamera;
	
	/// <summary>
	/// Empty object under the camera at world origin; SetControlsTransform makes it the parent of
	/// each GUI control, so the HUD moves with the camera.
	/// </summary>
	private UnityEngine.Transform guiTransform;
	private UnityEngine.Transform sceneTransform;
	private UnityEngine.Transform cameraTransform;
	
	/// <summary>
	/// HUD buttons in group mgId; the restart button shares index 2 with restartButton, so both
	/// reach the same OnClick branch.
	/// </summary>
	private TileLabelButtonScript sceneMenuButton;
	private TileLabelButtonScript sceneRestartButton;
	
	private Sprite2DScript backgroundSprite;
	private Sprite2DScript glassSprite;
	
	/// <summary>
	/// Pause-group (pgId) buttons stacked from 0.7 down to 0.4 of screen height, routed by indices
	/// 3 to 6 in OnClick.
	/// </summary>
	private TileLabelButtonScript continueButton;
	private TileLabelButtonScript skipButton;
	private TileLabelButtonScript levelSelectButton;
	private TileLabelButtonScript menuButton;
	
	/// <summary>
	/// Result-group (rgId) buttons; goonButton uses index 7, restartButton index 2 and menu2Button
	/// index 5, so they share branches with the HUD restart and the pause level-select button.
	/// </summary>
	private TileLabelButtonScript goonButton;
	private TileLabelButtonScript restartButton;
	private TileLabelButtonScript menu2Button;
	
	private GameStarPanelScript starsPanel;

	private ResultPanelScript resultPanel;

	/// <summary>
	/// Full-screen black sprite at z 254: opaque behind the pause menu, and faded from alpha 0 to 1
	/// during the catch-fly camera tween.
	/// </summary>
	private Sprite2DScript shadowSprite;
	
	private Label2DScript bestScoreText;
	private Label2DScript bestScoreLabel;
	private Label2DScript levelIdLabel;
	
	/// <summary>
	/// Current phase; ChangeGameState sets it, PlaySound and Update branch on it, and Update also
	/// compares it with &lt; against Result and Anim, so the enum's numeric order matters.
	/// </summary>
	public GameState gameState;
	public SpiderScript spider;
	public FlyScript fly;
	/// <summary>
	/// Last orthographic size seen by Update; when the camera size differs, Screen2D and every
	/// control are refreshed. Starts at 5, so the first frame at any other size triggers a refresh.
	/// </summary>
	private float lastOrthoSize;

	
	/// <summary>
	/// Start of the current swipe segment in world space; Update tests the segment from here to the
	/// finger for a rope cut and drags this point toward the finger every intersectTime seconds.
	/// </summary>
	private UnityEngine.Vector2 intersectStart;
	private float intersectTime;
	private float currentIntersectTime;

	
	//----------------------------
	private UnityScript.Lang.Array clickArgs;
	/// <summary>
	/// Group id for the in-play HUD; controls created with it are shown again by SetVisibleGroup
	/// after resume, reset or the intro.
	/// </summary>
	private int mgId = 1;
	
	// pause grupp
	private int pgId = 2;
	
	// result grupp
	private int rgId = 3;
	
	//--------------------
	
	public BuiltinAarray commonObjects;
	/// <summary>
	/// Objects created after parsing, such as the spider nest and anything added through
	/// AddSceneObject; commonObjects above holds what ParseObjectNode built. ResetCurrentLevel
	/// destroys only the entries here flagged destroyOnReloadLevel.
	/// </summary>
	public MutableArray additionalObjects;
	
	//----------------
	
	private int starCount;
	/// <summary>
	/// Stars caught this attempt, split by kind; CatchStar caps their sum at starCount, and the sum
	/// drives the panel, the star sound name and starScore.
	/// </summary>
	private int currentStarCount;
	private int currentTimeStarCount;

	
	private int level_n;
	
	private int stars_n;
	private int vstars_n;

	private float timeon;
	private float score;
	
	private bool bestScore;

	//-------
	
	private UnityEngine.Vector2 spiderStartPosition;
	
	/// <summary>
	/// Area the spider must stay inside during Play, in world units once LoadLevelByName converts
	/// it; leaving it starts WaitForRestart.
	/// </summary>
	private UnityEngine.Rect deadRect;
	
	/// <summary>
	/// Level rectangle in origin screen units, with y already flipped against 960 by
	/// LoadLevelByName.
	/// </summary>
	private UnityEngine.Vector2 levelOffset;
	private UnityEngine.Vector2 backgroundOffset;
	
	private UnityEngine.Vector2 backgroundWorldSize;
	private UnityEngine.Vector2 backgroundWorldOffset;
	private UnityEngine.Vector2 backgroundWorldOffset2;
	
	private UnityEngine.Vector2 levelSize;
	
	/// <summary>
	/// Level bounds in world units, laid out like GetCameraEdge (x left, y right, z top, w bottom),
	/// so Play can clamp the camera edge for edge.
	/// </summary>
	public UnityEngine.Vector4 worldLevelEdge;
	
	private UnityEngine.Rect worldCameraMoveRect;
	
	/// <summary>
	/// False while a level loads or when its file was not found; ChangeGameState then only records
	/// the state, and Update stops before any per-level work.
	/// </summary>
	private bool levelIsLoad;
	//----
	private bool showFirstLevelClip;
	/// <summary>
	/// Restarts made through ResetCurrentLevel since the last wrap; OnClick reads it to act on
	/// every third restart press, and StartNextLevel zeroes it.
	/// </summary>
	private int restartCount;
	//------------
	
	private float zoomDelay;
	/// <summary>
	/// Zoom-in tween: zoomDelay is a hold before the tween, zoomTime its length and currentZoomTime
	/// the elapsed part; ChangeGameState(Zoom) sets them to 0.7, 1 and 0.
	/// </summary>
	private float zoomTime;
	private float currentZoomTime;

	private UnityEngine.Vector2 initialCameraPosition;
	
	/// <summary>
	/// Camera centre at the start of Zoom: the file's corner position converted to world, plus half
	/// the view at the initial zoom.
	/// </summary>
	private UnityEngine.Vector2 initialCameraWorldPosition;
	
	private float initialCameraZoom;
	
	/// <summary>
	/// Inputs to the background parallax in Update, in world units; cam_spos comes from l_sx and
	/// l_sy, cam_fpos from l_fx, l_fy and the initial zoom, and lev_shift, lev_width and lev_height
	/// from the level rectangle.
	/// </summary>
	private UnityEngine.Vector2 cam_spos;	
	private UnityEngine.Vector2 cam_pos;	
	private UnityEngine.Vector2 cam_fpos;	
	private UnityEngine.Vector2 lev_shift;
	private float lev_width;
	private float lev_height;
	
	/// <summary>
	/// Seconds spent in Play; drives the level label fade and the time part of CalculateScore.
	/// </summary>
	private float levelPassedTime;
	private float currentLevelLabelHideTime;
	
	private UnityEngine.Vector2 finalCameraPosition;
	/// <summary>
	/// Camera centre at the end of Zoom, and the rest point that snap mode 1 pulls the camera back
	/// to during Play.
	/// </summary>
	public UnityEngine.Vector2 finalCameraWorldPosition;
	
	/// <summary>
	/// Endpoints of the 0.7 second Anim tween, from where the camera was to the caught fly.
	/// </summary>
	private UnityEngine.Vector2 startCameraPosition;
	private UnityEngine.Vector2 finishCameraPosition;
			
	private float moveCameraTime;
	private float currentMoveCameraTime;
	
	private float restartLevelTime;
	private float currentRestartLevelTime;
	//--------
	private int cameraSnapX;
	private int cameraSnapY;
	
	/// <summary>
	/// Set once the camera has crossed the spider on that axis, judged against the side recorded in
	/// currentSnapX or currentSnapY when Play began; only then does snap mode 2 start tracking.
	/// </summary>
	public bool getSnapX;
	public bool getSnapY;
	
	private float currentSnapX;
	private float currentSnapY;

	
	/// <summary>
	/// While true, Update returns right after the Android key check, so scene updates, tweens and
	/// timers all freeze.
	/// </summary>
	public bool isPause;
	
	//---------

	private float shadowAlpha;
	
	/// <summary>
	/// Resources folder for the current room's level files, chosen from Global.lastLevelsId in
	/// Start; stays empty for an id outside the switch.
	/// </summary>
	private string mapDir = string.Empty;
	
	/// <summary>
	/// Parts of the last result, computed by CalculateScore and shown by the result panel.
	/// </summary>
	private float levelScore;
	private float starScore;
	private float timeScore;
	
	/// <summary>
	/// Set when the latest total beat the saved score; passed to ShowResults.
	/// </summary>
	private bool highScore;

    /// <summary>
    /// The level number label stays fully visible for levelLabelShowTime seconds of Play, then
    /// fades out over levelLabelHideTime.
    /// </summary>
    private float levelLabelShowTime = 3;
    private float levelLabelHideTime = 1;

    /// <summary>
    /// Orthographic size that Zoom ends on and Play keeps; Update divides it by the live size to
    /// get the parallax scale.
    /// </summary>
    private float originOrthoSize = 6;

    /// <summary>
    /// Texture sizes in origin units; the glass size sets the tile count in LoadLevelByName, and
    /// the back size sets the background sprite size in Start.
    /// </summary>
    private UnityEngine.Vector2 glassContentSize = new UnityEngine.Vector2(512,512);
    private UnityEngine.Vector2 backContentSize = new UnityEngine.Vector2(1024,1024);

    public UnityEngine.GameObject sphere;
    //-----real effects-------

    private FirstLevelClipScript firstLevelClip;
    private CatchFlyClipScript catchFlyClip;
    private Object2DScript body;
    
    //------------
    private ClipSpiderLegScript sl;


    private HelpLabelScript helpLabel;
    private Ropes ropes;
    //---------
    private SoundManagerScript soundManager;
    private GameStatistic statistic;
    
    //-------
    
    private TapLineScript tapLine;

    /// <summary>
    /// Parallax offsets of the background; SetCameraWorldPosition zeroes them, and Update eases
    /// them with a 0.9 decay each frame.
    /// </summary>
    private float rdx;
    private float rdy;

    
	//-----------------------------------------------------------------
	public override void Start()
	{
		// Builds everything the level depends on before InitGameWithCurrentLevel runs: screen
		// setup, the GUI root, HUD, pause and result controls, background and glass, the
		// persistent catch-fly clip and help label, room textures and ropes. Loading needs these
		// first because it places the background and glass, clears the help label and resets the
		// ropes and panels.
		base.Start();

		Global.InitCommonCode();

		Screen2D.SetOrthographicCamera(orthographicCamera);
		Screen2D.UpdateOrthographicSize();
		
		StarRainScript.CreateStars();

		soundManager = SoundManagerScript.GetInstance();
		statistic = GameStatistic.GetInstance();
		
		// With intersectTime at 0.5, the swipe start is refreshed about twice a second while a
		// finger is held.
		lastOrthoSize = 5f;
		intersectTime = 0.5f;
		
		cameraTransform = orthographicCamera.gameObject.transform;
		
		// The GUI root must exist before SetControlsTransform, so every later Create call attaches
		// to it.
		guiTransform = new UnityEngine.GameObject().transform;
		guiTransform.parent = cameraTransform;
		guiTransform.position = UnityEngine.Vector3.zero;
		
		tapLine = new UnityEngine.GameObject().AddComponent(typeof(TapLineScript)) as TapLineScript;
		
		// resourcePath is the folder the Create helpers read textures from; it switches to
		// Texture/MainMenu/ for the pause and result buttons and back to Texture/Game/ afterward.
		resourcePath = "Texture/Game/";
		
		this.SetControlsTransform(guiTransform);

        float fontSize = 1f;

        // Korean, Japanese and Chinese switch to the engine font with black default text. Japanese
        // also scales fontSize to 0.9, which only the scene menu caption uses (28 × 0.9 = 25.2).
        switch (Localization.currentLanguage)
        {
            
            case LocalizationLang.KO:
                {
                    Global.useUnityFont = true;
                    LabelScript.defaultTextColor = UnityEngine.Color.black;
                }
                break;
            case LocalizationLang.JA:
                {
                    Global.useUnityFont = true;
                    LabelScript.defaultTextColor = UnityEngine.Color.black;
                    fontSize = 0.9f;
                }
                break;
            case LocalizationLang.ZH:
                {
                    Global.useUnityFont = true;
                    LabelScript.defaultTextColor = UnityEngine.Color.black;
                }
                break;
        }
		
        commonObjects = new BuiltinAarray();
        additionalObjects = new MutableArray();
        
        // Anchored at its top-left corner and placed 10 pixels in from the top-left of the screen.
        sceneMenuButton = CreateTileLabelButton(1, 0.02f, 0.93f, 0.21f, 0.05f, 28 * fontSize, 0.2f, 200, mgId, "menu_im", "menu");
		sceneMenuButton.SetTileForButton(Global.lastLevelsId);
		sceneMenuButton.SetAnchorPoint(0, 1);
		sceneMenuButton.SetPosition2D(10, UnityEngine.Screen.height - 10);
		
		sceneRestartButton = CreateTileLabelButton(2, 0.27f, 0.93f, 0.105f, 0.05f, 36, 0.2f, 200, mgId, "restart_im" , string.Empty);
		sceneRestartButton.SetTileForButton(Global.lastLevelsId);
		sceneRestartButton.SetAnchorPoint(0, 1);
		// Placed to the right of the menu button with a 10 pixel gap: x = 10 + menu width + 10.
		sceneRestartButton.SetPosition2D(10 + sceneMenuButton.contentSize.x + 10, UnityEngine.Screen.height - 10);
		
		levelIdLabel = this.CreateGUIObject(typeof(Label2DScript), 0.1f, 0.07f, 0, 0, 0.5f, 0.5f, 0, 8, mgId) as Label2DScript;
		levelIdLabel.labelScript.SetFont(FontName.FigureNormal);
		levelIdLabel.SetFontSizeFactor(30);
		
		// Anchored top-right and placed 10 pixels in from the top-right corner, so it extends
		// leftward from the screen edge.
		starsPanel = this.CreateGUIObject(typeof(GameStarPanelScript), 0.63f, 0.93f, 0.346f, 0.05f, 0, 0, 0, 200, mgId) as GameStarPanelScript;
		starsPanel.SetAnchorPoint(1, 1);
		starsPanel.SetTexture("bonus_im", "Texture/Game/");
		starsPanel.SetStarItemTex("bonus_star_im", "bonus_star_im_fd", "Texture/Game/");
		starsPanel.SetTexTileY(5f/25f*0.999999f);
		starsPanel.SetTexTile(Global.lastLevelsId);
		starsPanel.SetPosition2D(UnityEngine.Screen.width - 10, UnityEngine.Screen.height - 10);
		
		// Starts hidden; PauseGame shows it opaque, and the Anim state fades it in.
		shadowSprite = this.CreateSprite(0, 0, 1f, 1f, 1f, 1f, 0, 0, 0, 254, 0, false, "black");
		shadowSprite.SetTransparent(true);
		shadowSprite.SetVisible(false);
		
		Sprite2DScript bestSprite = this.CreateSprite(0.5f, 1f, 0.785f, 0.114f, 1, 1, 0.5f, 1, 0, 221, pgId, false, "best_back");
		bestSprite.SetTransparent(true);
		bestSprite.SetRelativeWidthFromTexture();

		bestScoreText = this.CreateGUIObject(typeof(Label2DScript), 0.5f, 0.96f, 0, 0, 1, 0.5f, 0, 220, pgId) as Label2DScript;
		bestScoreText.SetFontSizeFactor(25);
		bestScoreText.labelScript.SetAlignment(UnityEngine.TextAlignment.Center);
		bestScoreText.SetLocalizationText("best score:");
		bestScoreText.labelScript.SetTextColor(UnityEngine.Color.white);
		
		bestScoreLabel = this.CreateGUIObject(typeof(Label2DScript), 0.51f, 0.96f, 0, 0, 0, 0.5f, 0, 220, pgId) as Label2DScript;
		bestScoreLabel.labelScript.SetFont(FontName.FigureNormal);
		bestScoreLabel.SetFontSizeFactor(20);
		
		resourcePath = "Texture/MainMenu/";
		
		// These buttons take their textures from the main-menu folder set just above; indices 3 to
		// 6 pick their branches in OnClick.
		continueButton = CreateTileLabelButton(3, 0.5f, 0.7f, 0.673f, 0.087f, 36, 0.2f, 220, pgId, "mi_button", "continue");
		skipButton = CreateTileLabelButton(4, 0.5f, 0.6f, 0.673f, 0.087f, 36, 0.2f, 220, pgId, "mi_button", "skip level");
		levelSelectButton = CreateTileLabelButton(5, 0.5f, 0.5f, 0.673f, 0.087f, 36, 0.2f, 220, pgId, "mi_button", "select level");
		menuButton = CreateTileLabelButton(6, 0.5f, 0.4f, 0.673f, 0.087f, 36, 0.2f, 220, pgId, "mi_button", "main menu");
		continueButton.SetTileForButton(Global.lastLevelsId);
		skipButton.SetTileForButton(Global.lastLevelsId);
		levelSelectButton.SetTileForButton(Global.lastLevelsId);
		menuButton.SetTileForButton(Global.lastLevelsId);
		
		resultPanel = this.CreateGUIObject(typeof(ResultPanelScript), 0.5f, 0.7f, 0.703f, 0.429f, 0.5f, 0.5f, 0, 230, rgId) as ResultPanelScript;
		resultPanel.SetStarItemTex("star_stay", "star_stay_fd", "Texture/Game/");
		resultPanel.SetPanelTex("mb_line", "star_glow", "mt_hiscore", "Texture/Game/");
		
		goonButton = CreateTileLabelButton(7, 0.5f, 0.4f, 0.673f, 0.087f, 36, 0.2f, 230, rgId, "mi_button", "next");
		// Reuses index 2, and menu2Button reuses index 5, so the result screen's restart and level
		// select behave like the HUD restart and the pause level select.
		restartButton = CreateTileLabelButton(2, 0.5f, 0.3f, 0.673f, 0.087f, 36, 0.2f, 230, rgId, "mi_button", "restart");
		menu2Button = CreateTileLabelButton(5, 0.5f, 0.2f, 0.673f, 0.087f, 36, 0.2f, 230, rgId, "mi_button", "select level");
		resourcePath = "Texture/Game/";
		goonButton.SetTileForButton(Global.lastLevelsId);
		restartButton.SetTileForButton(Global.lastLevelsId);
		menu2Button.SetTileForButton(Global.lastLevelsId);
		//----
		backgroundWorldSize = Screen2D.OriginScreenToWorld(backContentSize);
		
		// Background sits at z 1 and is not a GUI object, so it stays in the world rather than
		// under guiTransform; its size is 1.2 times backContentSize.
		backgroundSprite = new UnityEngine.GameObject().AddComponent(typeof(Sprite2DScript)) as Sprite2DScript;
		backgroundSprite.isGUIObject = false;
		backgroundSprite.SetAnchorPoint(0, 0);
		backgroundSprite.SetContentSize2D(backContentSize*1.2f);
		var bpos = backgroundSprite.thisTransform.position;
		bpos.z = 1;
		backgroundSprite.thisTransform.position = bpos;
		
		// Glass overlay drawn at z order 254; LoadLevelByName later sizes and tiles it around the
		// level.
		glassSprite = new UnityEngine.GameObject().AddComponent(typeof(Sprite2DScript)) as Sprite2DScript;
		glassSprite.isGUIObject = false;
		glassSprite.SetAnchorPoint(0, 0);
		glassSprite.SetZOrder(254);
		glassSprite.SetTransparent(true);
		
		// Kept across level reloads; ApplyEventForSceneObjects sends it events separately because
		// it is in neither object list.
		catchFlyClip = this.CreateSceneObject(typeof(CatchFlyClipScript), 600, 600, 100, 100, 0.5f, 0.5f, 0, 240) as CatchFlyClipScript;
		catchFlyClip.destroyOnReloadLevel = false;
		
		helpLabel = this.CreateSceneObject(typeof(HelpLabelScript), 0, 0, 0, 0, 0, 0, 0, 240) as HelpLabelScript;
		helpLabel.destroyOnReloadLevel = false;
		
		// The room id picks the level folder and the background, glass and result textures. Rooms
		// 3 and 5 draw the glass at 0.78 alpha, the others fully opaque. An id outside 1–5 leaves
		// mapDir empty and all three textures unset.
		switch (Global.lastLevelsId)
		{
			case 1:
			{
				mapDir = "Map/Barn/";
				backgroundSprite.SetTexture("barn_back", "Texture/");
				glassSprite.SetTexture("barn_glass", "Texture/");
				resultPanel.SetTexture("izbuhka5", "Texture/Game/");
				glassSprite.SetAlpha(1);
			}
				break;
				
			case 2:
			{
				mapDir = "Map/Bath/";
				
				backgroundSprite.SetTexture("bathroom_back", "Texture/");
				glassSprite.SetTexture("bathroom_glass", "Texture/");
				resultPanel.SetTexture("bath_izbuhka5", "Texture/Game/");
				glassSprite.SetAlpha(1);
			}
				break;
				
			case 3:
			{
				mapDir = "Map/Lab/";
				backgroundSprite.SetTexture("lab_back", "Texture/");
				glassSprite.SetTexture("lab_glass", "Texture/");
				resultPanel.SetTexture("lab_izbuhka5", "Texture/Game/");
				glassSprite.SetAlpha(0.78f);
			}
				break;
				
			case 4:
			{
				mapDir = "Map/Children/";
				backgroundSprite.SetTexture("kidsroom_back", "Texture/");
				glassSprite.SetTexture("kidsroom_glass", "Texture/");
				resultPanel.SetTexture("kids_izbuhka5", "Texture/Game/");
				glassSprite.SetAlpha(1);
			}
				break;
				
			case 5:
			{
				mapDir = "Map/Cabinet/";
				backgroundSprite.SetTexture("cabinet_back", "Texture/");
				glassSprite.SetTexture("cabinet_glass", "Texture/");
				resultPanel.SetTexture("cab_izbuhka5", "Texture/Game/");
				glassSprite.SetAlpha(0.78f);
			}
				break;
		}
		// Runs after the switch so the width matches whichever room texture was chosen.
		resultPanel.SetRelativeWidthFromTexture();
		
		// The ropes object is detached from any parent and placed at the world origin with z
		// 249/255, about 0.976.
		ropes = Ropes.GetInstance();
		ropes.InitRopes();
		ropes.ResetRopes();
		ropes.SetGameManager(this);
		ropes.SetVisibleRopes(false);
		ropes.transform.parent = null;
		ropes.transform.position = UnityEngine.Vector3.zero;
		var rpos = ropes.transform.position;
		rpos.z = GFunc.toFloat(249) / 255.0f;
		ropes.transform.position = rpos;
		
		//--------
		InitGameWithCurrentLevel();
		
		// Records that this room and level are loaded before play begins.
		SaveProgress.curentProgress.loadedRoom = Global.lastLevelsId;
		SaveProgress.curentProgress.loadedLevel = Global.lastLevelId;
		SaveProgress.curentProgress.state = SaveProgress.SaveStates.LoadedLevel;
		SaveProgress.saveCurentProgress(false);
		
		// Only room 1 level 1 plays the intro clip. The music stops, the background, glass and
		// every scene object are hidden, and the camera takes the clip's start position and size.
		// Otherwise Zoom starts at once, and the game music crossfades in over 2 seconds.
		showFirstLevelClip = Global.lastLevelId == 1 && Global.lastLevelsId == 1;
		if (showFirstLevelClip)
		{
			soundManager.StopMusic();
			
			this.SetVisibleGroup(-1, true, false, true);
			
			backgroundSprite.SetVisible(false);
			glassSprite.SetVisible(false);
            
            for (int i = 0; i < commonObjects.count; i++) (commonObjects.GetObject(i) as SceneObjectScript).SetVisible(false);
            for (int i = 0; i < additionalObjects.count; i++) (additionalObjects.GetObject(i) as SceneObjectScript).SetVisible(false);

			
			firstLevelClip = new UnityEngine.GameObject().AddComponent(typeof(FirstLevelClipScript)) as FirstLevelClipScript;
			firstLevelClip.SetPosition2D(0, 0);
			firstLevelClip.SetAnchorPoint(0, 0);
			firstLevelClip.thisTransform.position = UnityEngine.Vector3.zero;
			firstLevelClip.SetSceneCamera(orthographicCamera);
			
			SetCameraWorldPosition(firstLevelClip.startPosition);
			orthographicCamera.orthographicSize = firstLevelClip.startOrthoSize;
		}
		else
		{
			StartGame();
			soundManager.ChangeMusicTo("game_music", 2f);
		}
	}
	
	/// <summary>
	/// Game sounds (asGameSound true) play only during Zoom and Play, so callers that must be
	/// heard, such as CatchFly and OnLeaveSpiderLevelArea, play them before changing the state.
	/// Other sounds always play. Returns null when nothing was played or no source came back, and
	/// sets the volume only on a real source.
	/// </summary>
	public override SMAudioSource PlaySound(string soundName, bool asGameSound, float soundVolume, bool soundLoop)
	{
		SMAudioSource source = null;
		
		if (!asGameSound || (asGameSound && (gameState == GameState.Zoom || gameState == GameState.Play)))
		{
			source = soundManager.PlaySound(soundName, AudioSourceType.Sound, soundLoop);
			if (source != null) source.audioSource.volume = soundVolume;
		}
		
		return source;
	}
	
	/// <summary>
	/// Moves only x and y and keeps the camera's z. Zeroing rdx and rdy restarts the parallax
	/// easing; this happens on every Zoom and Anim frame, because both tween through this method.
	/// </summary>
	public virtual void SetCameraWorldPosition(UnityEngine.Vector2 worldPosition)
	{
		if (cameraTransform) cameraTransform.position = new UnityEngine.Vector3(worldPosition.x, worldPosition.y, cameraTransform.position.z);
		rdx = 0;
		rdy = 0;
	}
	
	/// <summary>
	/// Half the view size in world units for a given orthographic size, with the width taken from
	/// the live screen ratio; size 6 with ratio 1.5 gives (9, 6). GetOriginCameraOffset does the
	/// same with the origin ratio.
	/// </summary>
	public virtual UnityEngine.Vector2 GetCameraOffset(float orthoSize)
	{
		return new UnityEngine.Vector2(orthoSize * Screen2D.GetScreenRatio(), orthoSize);
	}
	
	public virtual UnityEngine.Vector2 GetOriginCameraOffset(float orthoSize)
	{
		return new UnityEngine.Vector2(orthoSize * Screen2D.GetOriginScreenRatio(), orthoSize);
	}
	
	/// <summary>
	/// World edges of the current view, packed as x left, y right, z top, w bottom. With the camera
	/// at (10, 4), size 6 and ratio 1.5 this gives (1, 19, 10, -2).
	/// </summary>
	public virtual UnityEngine.Vector4 GetCameraEdge()
	{
		return new UnityEngine.Vector4()
		{
			x = cameraTransform.position.x - orthographicCamera.orthographicSize * Screen2D.GetScreenRatio(),
			y = cameraTransform.position.x + orthographicCamera.orthographicSize * Screen2D.GetScreenRatio(),
			z = cameraTransform.position.y + orthographicCamera.orthographicSize,
			w = cameraTransform.position.y - orthographicCamera.orthographicSize
		};
	}
	
	/// <summary>
	/// Same layout for a camera centred at pos with the live size, so Play can test a target
	/// position before moving there.
	/// </summary>
	public virtual UnityEngine.Vector4 GetCameraEdge(UnityEngine.Vector3 pos)
	{
		return new UnityEngine.Vector4()
		{
			x = pos.x - orthographicCamera.orthographicSize * Screen2D.GetScreenRatio(),
			y = pos.x + orthographicCamera.orthographicSize * Screen2D.GetScreenRatio(),
			z = pos.y + orthographicCamera.orthographicSize,
			w = pos.y - orthographicCamera.orthographicSize
		};
	}
	
	/// <summary>
	/// Both lists are walked by index, then the catch-fly clip and help label, which live outside
	/// the lists, receive the same event.
	/// </summary>
	public virtual void ApplyEventForSceneObjects(SceneObjectEvent sceneObjectEvent)
	{
		for (int i = 0; i < commonObjects.count; i++) (commonObjects.GetObject(i) as SceneObjectScript).ApplyObjectEvent(sceneObjectEvent);
		for (int i = 0; i < additionalObjects.count; i++) (additionalObjects.GetObject(i) as SceneObjectScript).ApplyObjectEvent(sceneObjectEvent);

		catchFlyClip.ApplyObjectEvent(sceneObjectEvent);
		helpLabel.ApplyObjectEvent(sceneObjectEvent);
	}
	
	/// <summary>
	/// The state is stored first, and the entry work below runs only when a level is loaded. Zoom
	/// resets the tween and the start framing. Play hangs the spider from its nest on a new rope.
	/// Anim and WaitForRestart capture the camera-to-background offset that Update then holds.
	/// Result ends the level and shows the score panel.
	/// </summary>
	public virtual void ChangeGameState(GameState newGameState)
	{
		gameState = newGameState;
		if (levelIsLoad)
		{
			switch (gameState)
			{
				case GameState.Zoom:
				{
					zoomDelay = 0.7f;
					zoomTime = 1;
					currentZoomTime = 0;
					
					// The start size is originOrthographicSize times the file's l_fk; with an
					// origin size of 6 and l_fk 1.5, the camera starts at 9 and shows more of the
					// level.
					orthographicCamera.orthographicSize = Screen2D.originOrthographicSize * initialCameraZoom;
					SetCameraWorldPosition(initialCameraWorldPosition);
					
					UnityEngine.Vector2 levelWorldOffset = GetCameraOffset(originOrthoSize);
					
					worldCameraMoveRect.x = Screen2D.OriginScreenToWorld(levelOffset.x) + levelWorldOffset.x;
					worldCameraMoveRect.y = Screen2D.OriginScreenToWorld(levelOffset.y) + levelWorldOffset.y;
					worldCameraMoveRect.width = Screen2D.OriginScreenToWorld(levelSize.x) - levelWorldOffset.x * 2;
					worldCameraMoveRect.height = Screen2D.OriginScreenToWorld(levelSize.y) - levelWorldOffset.y * 2;
				}
					break;
					
				case GameState.Play:
				{
					tapLine.SetDraw(true);
					
					// The rope's top sits 8 origin units above the nest.
					UnityEngine.Vector2 tmpSpiderPointA = (UnityEngine.Vector2)spider.nest.thisTransform.position + Screen2D.OriginScreenToWorld(new UnityEngine.Vector2(0, 8));
					
					RopeScript fRope = ropes.GetNextRope();
					fRope.LocateTwistedRope(tmpSpiderPointA, 50, new UnityEngine.Vector2(0.5f, 1f));
					fRope.SetPhysicalActive(true);
					
					spider.MoveLegsToBasePosition(true);
					// The spider starts 3 units above spiderStartPosition, the point where the
					// nest was placed.
					spider.SetPosition2D(spiderStartPosition + new UnityEngine.Vector2(0, 3));
					spider.SetRope(fRope, null);
					spider.HangRope(0.8f);
					
					spider.SetPhysicalActive(true);
					spider.SetLegsKinematic(true);
					spider.SetVisible(true);
					
					spider.ScaleUp(0.35f);
					
					// The sign of the camera-to-spider offset at Play start tells Update which way
					// the camera must cross the spider before getSnapX or getSnapY is set. When
					// the Zoom tween ends, this runs before that frame's final camera move.
					currentSnapX = cameraTransform.position.x - spider.thisTransform.position.x;
					currentSnapY = cameraTransform.position.y - spider.thisTransform.position.y;
					
					ApplyEventForSceneObjects(SceneObjectEvent.GameStart);
					PlaySound("spider_op", true, 1f, false);
				}
					break;
					
				case GameState.Anim:
				{
					tapLine.SetDraw(false);
					// The shadow is shown fully transparent; Update raises its alpha with the
					// camera tween.
					shadowSprite.SetColor(new UnityEngine.Color(1f, 1f, 1f, 0f));
					shadowSprite.SetVisible(true);
					// Offset from the background to the camera; Update subtracts it from the
					// camera position each frame, so from here on the background moves rigidly
					// with the camera.
					backgroundWorldOffset2 = cameraTransform.position - backgroundSprite.thisTransform.position;
				}
					break;
					
				case GameState.Result:
				{
					ApplyEventForSceneObjects(SceneObjectEvent.GameEnd);
					
					catchFlyClip.OnGameReset();
					
					this.SetVisibleGroup(rgId, true, false, true);
					spider.SetVisible(false);
					// The star total adds both kinds, and the scores are truncated to int.
					resultPanel.ShowResults(currentStarCount + currentTimeStarCount, (int)levelScore, (int)starScore, (int)timeScore, highScore);
				}
					break;
					
				case GameState.WaitForRestart:
				{
					backgroundWorldOffset2 = cameraTransform.position - backgroundSprite.thisTransform.position;}
					break;
			}
		}
	}
	
	/// <summary>
	/// Loads the current level file, then resets interface, counters and ropes. Objects are built
	/// before LevelLoaded is sent, and ResetInterface reads the best score for Global.lastLevelsId
	/// and lastLevelId, so both ids must already be set.
	/// </summary>
	public virtual void InitGameWithCurrentLevel()
	{
		if (Global.bonusLevel)
			starCount = 5;
		else
			starCount = 3;
        // Levels above 20 get five star slots and the others three; this count caps CatchStar and
        // sizes both star panels.
        if (Global.lastLevelId > 20)
            starCount = 5;
        else
            starCount = 3;
				
		helpLabel.ClearHelp();
		
		ChangeGameState(GameState.Init);
		// The file path is mapDir plus Level_ and the number, for example Map/Lab/Level_7 for room
		// 3, level 7.
		LoadLevelByName(mapDir + "Level_" + Global.lastLevelId);
		ApplyEventForSceneObjects(SceneObjectEvent.LevelLoaded);
		ResetInterface();
		ResetGameInfo();
		ropes.ResetRopes();
		// Climb speed is 38 origin units converted to world; levels 1, 7, 8 and 9 raise it by
		// half, the same as 57 origin units.
		spider.climbSpeed = Screen2D.OriginScreenToWorld(38);
		if (Global.lastLevelId == 1 ||
			Global.lastLevelId == 7 ||
			Global.lastLevelId == 8 ||
			Global.lastLevelId == 9)
			spider.climbSpeed *= 1.5f;
	}
	
	/// <summary>
	/// Levels 1 to 24 advance in place: current objects are destroyed, any pause is lifted, the
	/// persistent clip and help label reset, the next level loads and Zoom starts. From level 25
	/// on, the main menu scene loads with mainMenuSceneLoadState 2.
	/// </summary>
	public virtual void StartNextLevel()
	{
		if (Global.lastLevelId < 25)
		{
			ClearLevelObject();
			if (isPause) ResumeGame();
			
			catchFlyClip.OnGameReset();
			helpLabel.OnGameResume();
			helpLabel.OnGameReset();
			
			// The increment comes before InitGameWithCurrentLevel, so the next file and its best
			// score are read.
			Global.lastLevelId++;
			InitGameWithCurrentLevel();
			StartGame();
			
			SaveProgress.curentProgress.loadedRoom = Global.lastLevelsId;
			SaveProgress.curentProgress.loadedLevel = Global.lastLevelId;
			SaveProgress.curentProgress.state = SaveProgress.SaveStates.LoadedLevel;
			SaveProgress.saveCurentProgress(false);
			
			// Indices are zero-based, so after the increment this enables the level just started;
			// moving to level 6 of room 2 passes (1, 5).
			if (statistic) statistic.SetLevelEnable(Global.lastLevelsId - 1, Global.lastLevelId - 1);
		}
		else
		{
			// Перходим к следующей комнате
			Global.mainMenuSceneLoadState = 2;
			
			// The result panel's audio source is freed before the scene changes.
			resultPanel.FreeAudioSource();
			
			UnityEngine.Application.LoadLevel(ScenesList.MainMenuScene);
		}
		
		restartCount = 0;
	}
	
	public virtual void StartGame()
	{
		ChangeGameState(GameState.Zoom);
	}
	
	/// <summary>
	/// Pausing freezes Update through isPause, covers the scene with the opaque shadow, and hides
	/// the star rain and the catch-fly clip; callers show the pause group themselves.
	/// </summary>
	public virtual void PauseGame()
	{
		isPause = true;
		ApplyEventForSceneObjects(SceneObjectEvent.GamePause);

		shadowSprite.SetVisible(true);
		shadowSprite.SetColor(new UnityEngine.Color(1, 1, 1, 1));
		StarRainScript.SetRainVisible(false);
		catchFlyClip.SetVisible(false);
		ropes.OnGamePause();
	}
	
	/// <summary>
	/// During Anim, the shadow returns to the alpha the catch-fly tween had reached and the clip
	/// reappears. In other states the shadow is hidden and set back to opaque for the next pause.
	/// </summary>
	public virtual void ResumeGame()
	{
		isPause = false;
		ApplyEventForSceneObjects(SceneObjectEvent.GameResume);
		
		if (gameState == GameState.Anim)
		{
			shadowSprite.SetVisible(true);
			shadowSprite.SetColor(new UnityEngine.Color(1, 1, 1, shadowAlpha));
			catchFlyClip.SetVisible(true);
		}
		else
		{
			shadowSprite.SetVisible(false);
			shadowSprite.SetColor(new UnityEngine.Color(1, 1, 1, 1));
		}
		
		StarRainScript.SetRainVisible(true);
		ropes.OnGameResume();
	}
	
	/// <summary>
	/// Zeroes the per-attempt counters, timers, scores and snap flags and recreates the star rain
	/// stars; runs on load and on every restart.
	/// </summary>
	public virtual void ResetGameInfo()
	{
		stars_n = 0;
		vstars_n = 0;
		timeon = 0;
		score = 0;
		
		currentStarCount = 0;
		currentTimeStarCount = 0;
		
		levelPassedTime = 0;
		
		timeScore = 0;
		levelScore = 0;
		starScore = 0;
		
		highScore = false;
		
		currentLevelLabelHideTime = 0;
		
		highScore = false;
		
		getSnapX = false;
		getSnapY = false;
		
		StarRainScript.CreateStars();
	}
	
	/// <summary>
	/// Refreshes the panels for the current level: star slots, the level number at full alpha, the
	/// saved best score and the HUD group. It also hides the shadow, star rain and tap line.
	/// </summary>
	public virtual void ResetInterface()
	{
		resultPanel.SetStarCount(starCount);
		resultPanel.ResetPanel();
		
		starsPanel.SetStarCount(starCount);
		levelIdLabel.SetText(Global.lastLevelId.ToString());
		levelIdLabel.labelScript.SetAlpha(1f);
		
		// Saved best score for this room and level, looked up with zero-based indices.
		bestScoreLabel.SetText(statistic.rooms[Global.lastLevelsId-1].levels[Global.lastLevelId-1].score.ToString());
		
		this.SetVisibleGroup(mgId, true, false, true);
		starsPanel.SetActiveStarsCount(0);
		
		shadowSprite.SetColor(new UnityEngine.Color(1, 1, 1, 1));
		shadowSprite.SetVisible(false);
		StarRainScript.DestroyStarRain();
		
		tapLine.SetDraw(false);
	}
	
	/// <summary>
	/// Restarts in place without rereading the level file. Objects flagged destroyOnReloadLevel are
	/// destroyed and dropped; parsed objects and the nest keep the flag false and are reset through
	/// the GameReset event instead.
	/// </summary>
	public virtual void ResetCurrentLevel()
	{
		restartCount++;
		
		// The index advances only when nothing was removed, because RemoveObject shifts the next
		// item into slot i. With flags [true, false], slot 0 is removed, the kept item moves to
		// slot 0, and it is checked next.
		for (int i = 0; i < additionalObjects.count; )
		{
			var sceneObject = additionalObjects.GetObject(i) as SceneObjectScript;
			if (sceneObject.destroyOnReloadLevel)
			{
				sceneObject.DestroyAsSceneObject();
				additionalObjects.RemoveObject(i);
			}
			else i++;
		}
		
		ResetGameInfo();
		ResetInterface();
		ropes.ResetRopes();
		ApplyEventForSceneObjects(SceneObjectEvent.GameReset);
		ChangeGameState(GameState.Zoom);
	}
	
	/// <summary>
	/// Drops from additionalObjects the first entry that is this same object, without destroying
	/// it; commonObjects is not searched.
	/// </summary>
	public virtual void RemoveLink(SceneObjectScript sceneObject)
	{
		for (int i = 0; i < additionalObjects.count; i++)
		{
			if (additionalObjects.GetObject(i) == sceneObject)
			{
				additionalObjects.RemoveObject(i);
				break;
			}
		}
	}
	
	/// <summary>
	/// Destroys every object in both lists, empties them and forgets the spider; StartNextLevel
	/// calls this before loading the next file.
	/// </summary>
	public virtual void ClearLevelObject()
	{
		// Очистка объектов текущего уровня
		for (int i = 0; i < commonObjects.count; i++) (commonObjects.GetObject(i) as SceneObjectScript).DestroyAsSceneObject();
		for (int i = 0; i < additionalObjects.count; i++) (additionalObjects.GetObject(i) as SceneObjectScript).DestroyAsSceneObject();
		
		commonObjects.Clear();
		additionalObjects.Clear();
		spider = null;
	}
	
	public virtual void SetSpider(SpiderScript spiderScript)
	{
		spider = spiderScript;
	}
	
	/// <summary>
	/// Builds one scene object from a level/entity node. The name attribute picks the component
	/// type, and names not listed return null and create nothing. Every attribute read assumes the
	/// attribute is present, since GetNamedItem returns null for a missing one.
	/// </summary>
	private SceneObjectScript ParseObjectNode(System.Xml.XmlNode node)
	{
		SceneObjectScript so = null;
		
		string objName = node.Attributes.GetNamedItem("name").Value;
		System.Type objectType = null;
		float starLifeTime = 0;
		
		switch (objName)
		{
			case "fly_web":
				objectType = typeof(FlyScript);
				break;
				
			case "char":
				objectType = typeof(SpiderScript);
				break;
				
			case "nail":
				objectType = typeof(NailScript);
				break;
				
			case "elcity":
				objectType = typeof(ElectricalPanelScript);
				break;
				
			case "bubble":
				objectType = typeof(BubbleScript);
				break;
				
			case "winder":
				objectType = typeof(HairdryerScript);
				break;
				
			case "bub_gen":
				objectType = typeof(BubbleGenScript);
				break;
				
			case "teleport":
				objectType = typeof(TeleportScript);
				break;
				
			case "gum":
				objectType = typeof(GumScript);
				break;
				
			case "batut":
				objectType = typeof(BatutScript);
				break;
				
			case "weights":
				objectType = typeof(WeightScript);
				break;
				
			case "arrow":
				objectType = typeof(ArrowScript);
				break;
				
			case "star":
				{
					// A star with a positive s_t life time becomes a timed star; zero or less
					// gives a plain star.
					starLifeTime = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("s_t").Value);
					if (starLifeTime > 0)
						objectType = typeof(TimeStarScript);
					else
						objectType = typeof(StarScript);
				}
                break; 
		}
		
		// Each type has its own base size in origin units and its own z order; bub_gen has no size
		// branch, so it keeps size zero and z 255.
		if (objectType != null)
		{
			UnityEngine.Vector2 size = UnityEngine.Vector2.zero;
			float z = 255;
			
			UnityEngine.Vector2 anchor = new UnityEngine.Vector2(0.5f, 0.5f);
			
			float xPos = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("px").Value);
			float yPos = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("py").Value);
			float angle = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("ang").Value);
			
				 
		
			if (objectType == typeof(FlyScript))
			{
				size = new UnityEngine.Vector2(70, 70);
                z = 248;
			}
			else if (objectType == typeof(SpiderScript))
			{
				size = new UnityEngine.Vector2(30, 30);
				z = 248;
			}
			else if (objectType == typeof(NailScript))
			{
				size = new UnityEngine.Vector2(35, 35);
				z = 250;
			}
			else if (objectType == typeof(StarScript))
			{
				size = new UnityEngine.Vector2(30, 30);
				z = 250;
			}
			else if (objectType == typeof(TimeStarScript))
			{
				size = new UnityEngine.Vector2(30, 30);
				z = 250;
			}
			else if (objectType == typeof(ElectricalPanelScript))
			{
				size = new UnityEngine.Vector2(25, 25);
				z = 250;
			}
			else if (objectType == typeof(BubbleScript))
			{
				size = new UnityEngine.Vector2(50, 50);
				z = 247;
			}
			else if (objectType == typeof(HairdryerScript))
			{
				size = new UnityEngine.Vector2(60, 50);
				z = 250;
			}
			else if (objectType == typeof(TeleportScript))
			{
				size = new UnityEngine.Vector2(80, 14);
				z = 250;
			}
			else if (objectType == typeof(GumScript))
			{
				size = new UnityEngine.Vector2(40, 40);
				z = 248;
			}
			else if (objectType == typeof(BatutScript))
			{
				size = new UnityEngine.Vector2(80, 26);
				z = 250;
			}
			else if (objectType == typeof(WeightScript))
			{
				size = new UnityEngine.Vector2(45, 45);
				z = 249;
			}
			else if (objectType == typeof(ArrowScript))
			{
				size = new UnityEngine.Vector2(50, 50);
				z = 249;
			}
			// Sizes grow by 10 percent; the fly's 70 × 70 becomes 77 × 77.
			size *= 1.1f;
			// The rotation passed is 360 minus the file's angle, so 30 becomes 330.
			so = CreateSceneObject(objectType, xPos, yPos, size.x, size.y, anchor.x, anchor.y, 360-angle, z);
			so.isGUIObject = false;
			// Parsed objects survive ResetCurrentLevel, and initPosition keeps their spawn point.
			so.destroyOnReloadLevel = false;
			so.initPosition = so.thisTransform.position;
			
			if (objectType == typeof(FlyScript)) fly = so as FlyScript;
			else if (objectType == typeof(SpiderScript)) SetSpider(so as SpiderScript);
			else if (objectType == typeof(NailScript))
			{
				(so as NailScript).SetHookImage(UnityBuiltins.parseInt(node.Attributes.GetNamedItem("n_im").Value));
				(so as NailScript).SetNailSize(UnityBuiltins.parseInt(node.Attributes.GetNamedItem("n_me").Value));
			}
			else if (objectType == typeof(TimeStarScript))
			{
				(so as TimeStarScript).SetLifeTime(starLifeTime);
			}
			else if (objectType == typeof(ElectricalPanelScript))
			{
				(so as ElectricalPanelScript).SetPanelWidth(UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("el_wd").Value));
				(so as ElectricalPanelScript).onTime = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("el_on").Value);
				(so as ElectricalPanelScript).offTime = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("el_off").Value);
				(so as ElectricalPanelScript).deactivateAfterCollision = GFunc.parseBool(node.Attributes.GetNamedItem("el_owt").Value);
			}
			else if (objectType == typeof(BubbleScript))
			{
				(so as BubbleScript).force = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("b_ff").Value);
			}
			else if (objectType == typeof(BubbleGenScript))
			{
				(so as BubbleGenScript).genDelay = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("bg_dl").Value);
			}
			else if (objectType == typeof(HairdryerScript))
			{
				(so as HairdryerScript).airflowWidth = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("w_w").Value);
				(so as HairdryerScript).airflowLength = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("w_l").Value);
				(so as HairdryerScript).airflowPower = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("w_p").Value);
				(so as HairdryerScript).isOn = GFunc.parseBool(node.Attributes.GetNamedItem("w_on").Value);
				(so as HairdryerScript).SetFlipX(GFunc.parseBool(node.Attributes.GetNamedItem("w_fl").Value));
			}
			else if (objectType == typeof(TeleportScript))
			{
				(so as TeleportScript).SetIndex(UnityBuiltins.parseInt(node.Attributes.GetNamedItem("t_m").Value));
				(so as TeleportScript).rotor = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("t_v").Value);
			}
			else if (objectType == typeof(GumScript))
			{
				(so as GumScript).SetGumSpecies(UnityBuiltins.parseInt(node.Attributes.GetNamedItem("n_im").Value));
				(so as GumScript).SetGumElast(UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("sk").Value));
			}
			else if (objectType == typeof(BatutScript))
			{
				(so as BatutScript).setElasticity(UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("vk").Value));
				(so as BatutScript).SetReflectDirection();
			}
			else if (objectType == typeof(WeightScript))
			{
				(so as WeightScript).SetChainLength(UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("en").Value));
				(so as WeightScript).SetSide(UnityBuiltins.parseInt(node.Attributes.GetNamedItem("mir").Value) > 0);
			}
			else if (objectType == typeof(ArrowScript))
			{
				(so as ArrowScript).SetDeg(UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("deg").Value));
				(so as ArrowScript).SetRatio(UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("anc").Value));
				(so as ArrowScript).SetLength(UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("ln").Value));
				(so as ArrowScript).SetSpeed(UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("vl").Value));
				(so as ArrowScript).SetPin(UnityBuiltins.parseInt(node.Attributes.GetNamedItem("pin").Value) == 1);
			}
			
            // Every created object joins commonObjects, so it receives events and touches and is
            // destroyed by ClearLevelObject.
            commonObjects.AddObject(so);

			
		}
	    return so;
	}
		
	/// <summary>
	/// Reads the level file from Resources. It fills the level geometry, camera framings, dead area
	/// and background placement, then creates the scene objects and the spider nest. If the asset
	/// is missing nothing changes and levelIsLoad stays false, which stops Update's per-level work.
	/// The file's y values are flipped as 960 minus the value.
	/// </summary>
	public virtual void LoadLevelByName(string mapFileName)
	{
		levelIsLoad = false;
	
		UnityEngine.TextAsset txt = UnityEngine.Resources.Load(mapFileName) as UnityEngine.TextAsset;
		if (txt)
		{
			System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
			xml.LoadXml(txt.text);
			System.Xml.XmlNode node;
			
			node = xml.SelectSingleNode("level/info");
			levelSize.x = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("l_wid").Value);
			levelSize.y = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("l_hei").Value);
			
			levelOffset.x = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("l_shx").Value);
			// l_hei 500 and l_shy 100 give levelOffset.y = 960 − 500 − 100 = 360.
			levelOffset.y = 960f - levelSize.y - UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("l_shy").Value);
			
			lev_width = Screen2D.OriginScreenToWorld(UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("l_wid").Value));
			lev_height = Screen2D.OriginScreenToWorld(UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("l_hei").Value));
			lev_shift.x = Screen2D.OriginScreenToWorld(UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("l_shx").Value));
			lev_shift.y = Screen2D.OriginScreenToWorld(UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("l_shy").Value));
			
			deadRect = new UnityEngine.Rect(levelOffset.x - 320, levelOffset.y - 360, levelOffset.x + levelSize.x + 320, levelOffset.y + levelSize.y + 128);
			
			worldLevelEdge = new UnityEngine.Vector4(Screen2D.OriginScreenToWorld(levelOffset.x),
				Screen2D.OriginScreenToWorld(levelOffset.x + levelSize.x),
				Screen2D.OriginScreenToWorld(levelOffset.y + levelSize.y),
				Screen2D.OriginScreenToWorld(levelOffset.y));
			
			initialCameraZoom = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("l_fk").Value);
			initialCameraPosition.x = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("l_fx").Value);
			// initialCameraPosition is the lower-left corner of the start view in origin units:
			// after l_fy is flipped, the view height (originScreenSize.y times the zoom) is
			// subtracted.
			initialCameraPosition.y = 960f - UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("l_fy").Value) - Screen2D.originScreenSize.y * initialCameraZoom;
			
			finalCameraPosition.x = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("l_sx").Value);
			finalCameraPosition.y = 960f - UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("l_sy").Value) - Screen2D.originScreenSize.y;
			//-----------------
			cam_spos.x = Screen2D.OriginScreenToWorld(-finalCameraPosition.x);
			// The parallax anchors come from the raw l_sx, l_sy, l_fx and l_fy: x is negated and y
			// has 480 subtracted. For cam_fpos, y also gains 480 × (zoom − 1), and both parts are
			// divided by the zoom; l_fy 600 with zoom 2 gives (120 + 480) / 2 = 300 before the
			// world conversion.
			cam_spos.y = Screen2D.OriginScreenToWorld(UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("l_sy").Value) - 480);
			
			UnityEngine.Vector2 L_fpos;
			L_fpos.x = -UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("l_fx").Value);
			L_fpos.y = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("l_fy").Value) - 480;
			float Lx = 0;
			float Ly = 480 * (initialCameraZoom - 1);
			
			cam_fpos.x = Screen2D.OriginScreenToWorld((L_fpos.x - Lx) / initialCameraZoom);
			cam_fpos.y = Screen2D.OriginScreenToWorld((L_fpos.y + Ly) / initialCameraZoom);
			//--------------
			
			
			cameraSnapX = UnityBuiltins.parseInt(node.Attributes.GetNamedItem("l_cnx").Value);
			cameraSnapY = UnityBuiltins.parseInt(node.Attributes.GetNamedItem("l_cny").Value);
			
			backgroundOffset.x = UnityBuiltins.parseInt(node.Attributes.GetNamedItem("l_bgsx").Value);
			backgroundOffset.y = UnityBuiltins.parseInt(node.Attributes.GetNamedItem("l_bgsy").Value);
			
			// The dead area comes from dl_l, dl_r, dl_b and dl_t. Width is right minus left, and
			// flipping both y values makes the height dl_b − dl_t. dl_l −100, dl_r 900, dl_b 1200
			// and dl_t −200 give x −100, y −240, width 1000 and height 1400 before the world
			// conversion.
			deadRect.x = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("dl_l").Value);
			deadRect.y = 960f - UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("dl_b").Value);
			deadRect.width = UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("dl_r").Value) - deadRect.x;
			deadRect.height = 960f - UnityBuiltins.parseFloat(node.Attributes.GetNamedItem("dl_t").Value) - deadRect.y;
			
			// Corner positions become view centres by adding half the view at each framing's zoom.
			initialCameraWorldPosition = Screen2D.OriginScreenToWorld(initialCameraPosition) + GetOriginCameraOffset(Screen2D.originOrthographicSize * initialCameraZoom);
			finalCameraWorldPosition = Screen2D.OriginScreenToWorld(finalCameraPosition) + GetOriginCameraOffset(Screen2D.originOrthographicSize);
			
			deadRect = new UnityEngine.Rect(
				Screen2D.OriginScreenToWorld(deadRect.x),
				Screen2D.OriginScreenToWorld(deadRect.y),
				Screen2D.OriginScreenToWorld(deadRect.width),
				Screen2D.OriginScreenToWorld(deadRect.height));
			
			backgroundWorldOffset = Screen2D.OriginScreenToWorld(backgroundOffset);
			backgroundSprite.SetPosition2D(backgroundOffset);
			
			// The glass starts half an origin screen left of and below the level and is one origin
			// screen larger, so it overhangs each side by half a screen. It tiles (level size +
			// 960) / 512 times, so a level 1040 wide repeats 2000 / 512 ≈ 3.9 times.
			glassSprite.SetPosition2D(levelOffset - Screen2D.originScreenSize * 0.5f);
			glassSprite.SetContentSize2D(levelSize + Screen2D.originScreenSize);
			glassSprite.SetTile((levelSize.x + 960f) / glassContentSize.x, (levelSize.y + 960f) / glassContentSize.y);
			
			var nodeXML = xml.SelectNodes("level/entity");
			
			// Reserves one slot per entity node; nodes with unknown names add nothing.
			commonObjects.SetCapacity(nodeXML.Count);
			foreach (var n in nodeXML)
				ParseObjectNode(n as System.Xml.XmlNode);
			//--------------
			if (spider)
			{
				//----------
				spiderStartPosition = spider.position2D;
				// The nest is placed 36 units above the spider's file position and becomes the
				// start point. The spider is moved onto it, hidden, and kept without physics until
				// Play.
				UnityEngine.Vector2 tmpSpiderPointA = spiderStartPosition + new UnityEngine.Vector2(0, 36);
				spiderStartPosition = tmpSpiderPointA;
				
				SpiderNestScript gnest = (this.CreateSceneObject(typeof(SpiderNestScript), tmpSpiderPointA.x, tmpSpiderPointA.y, 70, 70, 0.5f, 0.5f, 0, spider.zOrder+1) as SpiderNestScript);
				gnest.destroyOnReloadLevel = false;
				gnest.initPosition = gnest.thisTransform.position;
				additionalObjects.AddObject(gnest);
				
				spider.initPosition = gnest.thisTransform.position;
				spider.SetWorldPosition2D(spider.initPosition);
				spider.nest = gnest;
				spider.SetPhysicalActive(false);
				spider.SetVisible(false);
				//----------
				
			}
			
			// Set only after all entities and the nest exist.
			levelIsLoad = true;
		}
	}
	
	//------------------------------------------------------------------
	public override void OnClick(Button2DScript button)
	{
		// Every button plays the click sound first, then its index picks the action.
		soundManager.PlaySound("menu_item", AudioSourceType.Sound, false);
		
		switch (button.index)
		{
			case 1: // menu button pressed
			{
				PauseGame();
				this.SetVisibleGroup(pgId, true, false, true);
			}
				break;
			case 2:
			{
				// Only the restart press made while restartCount is 2 calls ShowView. With no
				// falls in between, presses at counts 0 and 1 just restart; at count 2 ShowView is
				// called, the restart makes the count 3, and it wraps to 0.
				if (restartCount == 2)
					BurstlySDK.ShowView(BurstlyZoneId.InterstitialID3);
				ResetCurrentLevel();
				if (restartCount >= 3)
					restartCount = 0;
			}
				break;
			case 3:
			{
				ResumeGame();
				this.SetVisibleGroup(mgId, true, false, true);
			}
				break;
			case 4:
			{
				// Skip level and next both call ShowView only past level 4, then advance.
				if (Global.lastLevelId > 4)
					BurstlySDK.ShowView(BurstlyZoneId.BannerID1);				
				StartNextLevel();
			}
				break;
			case 5:
			{
				// isPause tells the pause menu's level select apart from the result screen's,
				// since both use index 5.
				if (isPause)
					BurstlySDK.ShowView(BurstlyZoneId.BannerID2);
				else
					BurstlySDK.ShowView(BurstlyZoneId.InterstitialID5);
				// Each exit to the menu sets its own mainMenuSceneLoadState: 1 here, 0 for index
				// 6, and 2 in StartNextLevel.
				Global.mainMenuSceneLoadState = 1;
				resultPanel.FreeAudioSource();
				UnityEngine.Application.LoadLevel(ScenesList.MainMenuScene);
			}
				break;
			case 6:
			{
				BurstlySDK.ShowView(BurstlyZoneId.BannerID2);
				Global.mainMenuSceneLoadState = 0;
				resultPanel.FreeAudioSource();
				UnityEngine.Application.LoadLevel(ScenesList.MainMenuScene);
			}
				break;
			case 7:
			{
				if (Global.lastLevelId > 4)
					BurstlySDK.ShowView(BurstlyZoneId.BannerID1);				
				StartNextLevel();
			}
				break;
			
			default: break;
		}
		
	}
	
	/// <summary>
	/// Creates a button centred on its anchor, textured from resourcePath, with the given caption
	/// key and font size; ty is scaled by 0.999999 and set as the vertical tile.
	/// </summary>
	public virtual TileLabelButtonScript CreateTileLabelButton(int buttonId, float px, float py, float csx, float csy, float fontSize, float ty, float z, int g, string buttonTex, string text)
	{
		TileLabelButtonScript button = null;
		button = this.CreateButton(typeof(TileLabelButtonScript), buttonId, px, py, csx, csy, 0.5f, 0.5f, 0, z, g, buttonTex) as TileLabelButtonScript;
		button.SetTexTileY(ty * 0.999999f);
		button.SetCaption(0, 0, fontSize, text);
		return button;
	}
	
	/// <summary>
	/// Makes a world-space scene object owned by this manager. It is not added to either list;
	/// ParseObjectNode and AddSceneObject do that. z is cast to byte, so callers keep it within
	/// 0–255.
	/// </summary>
	public virtual SceneObjectScript CreateSceneObject(System.Type objectType, float px, float py, float csx, float csy, float apx, float apy, float r, float z)
	{
		var sceneObject = new UnityEngine.GameObject().AddComponent(objectType) as SceneObjectScript;
		sceneObject.gameManager = this;
		sceneObject.isGUIObject = false;
		sceneObject.SetContentSize2D(csx, csy);
		sceneObject.SetPosition2D(px, py);
		sceneObject.SetAnchorPoint(apx, apy);
		sceneObject.SetRotation2D(r);
		sceneObject.SetZOrder((byte)z);
		return sceneObject;
	}
	
	/// <summary>
	/// Runtime objects go into additionalObjects, so they receive events and touches and
	/// ResetCurrentLevel can remove them.
	/// </summary>
	public virtual SceneObjectScript AddSceneObject(System.Type objectType, float px, float py, float csx, float csy, float apx, float apy, float r, float z)
	{
		SceneObjectScript so = CreateSceneObject(objectType, px, py, csx, csy, apx, apy, r, z);
		additionalObjects.AddObject(so);
		return so;
	}
	
	/// <summary>
	/// Does nothing when there is no spider.
	/// </summary>
	public virtual void ElectricShockSpider()
	{
		if (spider) spider.ChangeState(SpiderState.ElectricShock);
	}
	
	public virtual void CreateRopeForSpider(NailScript fromNail)
	{
		// A rope is attached only when the spider is not in ElectricShock, Sticked or HeadStars,
		// the nail differs from the one already holding it, and the nail lies within 42 origin
		// units; otherwise the call returns with nothing done.
		if (spider && spider.state != SpiderState.ElectricShock && spider.state != SpiderState.Sticked && spider.state != SpiderState.HeadStars)
		{
			// Проверка на то, не хук ли, иного типа, ранее был прикреплён к пауку
			if (spider.nail)
			{
				if (fromNail == spider.nail) return;
			}
			
			if (UnityEngine.Vector2.Distance(spider.thisTransform.position, fromNail.thisTransform.position) > Screen2D.OriginScreenToWorld(42)) return;
			PlaySound("rope_get", true, 1f, false);
			
			RopeScript rope = ropes.GetNextRope();
			// The new rope runs from the nail to the spider, and the spider switches to climbing
			// it.
			rope.LocateRope(fromNail.thisTransform.position, spider.thisTransform.position);
			rope.SetPhysicalActive(true);
			spider.SetRope(rope, fromNail);
			spider.ChangeState(SpiderState.Climb);
		}
	}
	
	/// <summary>
	/// Counts a caught star unless the spider is shocked. The total of both kinds never passes
	/// starCount; once the total is full, the star is still disabled and a sound still plays. The
	/// sound name carries the total, so the second star plays star_2.
	/// </summary>
	public virtual void CatchStar(StarScript starScript, bool isSimpleStar)
	{
		if (spider.state != SpiderState.ElectricShock)
		{
			if (currentStarCount + currentTimeStarCount < starCount)
			{
				if (isSimpleStar) currentStarCount++;
				else currentTimeStarCount++;
			}
			
			PlaySound("star_" + (currentStarCount + currentTimeStarCount), true, 1f, false);
			starScript.SetEnable(false);
			starsPanel.SetActiveStarsCount(currentStarCount + currentTimeStarCount);
		}
	}
	
	/// <summary>
	/// Scores the finished level: 1000 for finishing, 1000 per star and a time bonus. The result is
	/// saved when it beats the stored score or when more stars were caught. Runs only with a
	/// statistic instance.
	/// </summary>
	public virtual void CalculateScore()
	{
		if (statistic)
		{
			LevelInfo levInfo = statistic.rooms[Global.lastLevelsId-1].levels[Global.lastLevelId-1];
			
			levelScore = 1000;
			starScore = 1000 * (currentStarCount + currentTimeStarCount);
			
			float time = levelPassedTime; 
			if (time > 60) time = 60;
			if (time < 1) time = 1;
			// Time is clamped to 1–60 seconds and mapped from 1 down to 0; 30.5 s gives 1 − 29.5 /
			// 59 = 0.5.
			time = 1 - (time - 1) / 59;
			
			// The bonus is rounded down to a multiple of 25: 0.5 gives 3000 × 0.5 / 25 = 60, so
			// 1500, and the full range is 0 to 3000. With two stars the total is 1000 + 2000 +
			// 1500 = 4500.
			timeScore = UnityEngine.Mathf.Floor(3000 * time / 25) * 25;
			int totalScore = (int)(levelScore + starScore + timeScore);
			// A new best saves the new total with the mapped 0–1 time value, not the seconds.
			if (totalScore > levInfo.score)
			{
				highScore = true;
				statistic.SetLevelAsPassed(Global.lastLevelsId-1, Global.lastLevelId-1, currentStarCount, currentTimeStarCount, time, totalScore);
			}
			else
			{
				// Without a new best, a higher star count is still saved, keeping the stored time
				// and score.
				if (currentStarCount + currentTimeStarCount > levInfo.star)
				statistic.SetLevelAsPassed(Global.lastLevelsId-1, Global.lastLevelId-1, currentStarCount, currentTimeStarCount, levInfo.time, levInfo.score);
			}
			
			statistic.UnlockRooms();
			// Indices are zero-based, so this unlocks the following level; nothing is unlocked
			// after level 25.
			if (Global.lastLevelId < 25) statistic.SetLevelEnable(Global.lastLevelsId-1, Global.lastLevelId);
		}
	}
	
	/// <summary>
	/// Runs the catch. The fly is hidden, the rope released, and the spider moved to the fly over
	/// 0.7 s. The score is computed while levelPassedTime is final, then Anim takes over with the
	/// camera tween. Ignored while the spider is shocked or stuck.
	/// </summary>
	public virtual void CatchFly(FlyScript flyScript)
	{
		if (spider.state != SpiderState.ElectricShock && spider.state != SpiderState.Sticked)
		{
			flyScript.HideFly();
			
			StarRainScript.CreateStars();
			
			// Played before the state turns to Anim, since PlaySound drops game sounds outside
			// Zoom and Play.
			if (!soundManager.Playing("spider_eee")) PlaySound("spider_eee", true, 1f, false);
			
			if (spider.rope)
			{
				// The rope is marked cut and given its full chain count before the spider lets go.
				spider.rope.isCut = true;
				spider.rope.OnChangeLength(spider.rope.chainCount);
			}
			
			spider.OnCatchFly();
			spider.DestroyRope(1);
			spider.DetachFromChain();
			spider.SetPhysicalActive(false);
			spider.MoveToPoint(flyScript.thisTransform.position, 0.7f);
			spider.OrientateFace(SpiderFaceOrientation.Down, 0.5f);
			spider.SetFaceAnimation(SpiderFaceAnimation.Fall, true);
			
			// The camera tween goes from where the camera is now to the fly over 0.7 s.
			startCameraPosition = cameraTransform.position;
			finishCameraPosition = flyScript.thisTransform.position;
			
			moveCameraTime = 0.7f;
			currentMoveCameraTime = 0;
			
			CalculateScore();
			
			ChangeGameState(GameState.Anim);
			
			StarRainScript.CreateStarRain(guiTransform);
			ApplyEventForSceneObjects(SceneObjectEvent.CatchFly);
		}
	}
	
	/// <summary>
	/// The spider left deadRect. The fall sounds play while the state is still Play, so they are
	/// not dropped; WaitForRestart then waits restartLevelTime (1 s) before ResetCurrentLevel.
	/// </summary>
	public virtual void OnLeaveSpiderLevelArea()
	{
		restartLevelTime = 1f;
		currentRestartLevelTime = 0;
		
		PlaySound("fly_hehehe", true, 1f, false);
		PlaySound("spider_fall", true, 1f, false);
		
		spider.OnLeaveLevelArea();
		ChangeGameState(GameState.WaitForRestart);
	}
	
	/// <summary>
	/// Only in Play: forwards the touch, in world space, to each enabled object in both lists, then
	/// starts a new swipe segment at that point with its timer at zero.
	/// </summary>
	public override void OnTouchBegan()
	{
		if (gameState == GameState.Play)
		{
			UnityEngine.Vector2 touchPoint = Screen2D.ScreenToWorldFromCam(CrossPlatform.GetFirstTouchPosition());
			
			SceneObjectScript sceneObject = null;
			
			// GetFirst and GetNext walk each list with its own cursor until a null ends the loop.
			sceneObject = commonObjects.GetFirst() as SceneObjectScript;
			while (sceneObject)
			{
				if (sceneObject.enable) sceneObject.OnTouchBegan(touchPoint);
				sceneObject = commonObjects.GetNext() as SceneObjectScript;
			}
			
			sceneObject = additionalObjects.GetFirst() as SceneObjectScript;
			while (sceneObject)
			{
				if (sceneObject.enable) sceneObject.OnTouchBegan(touchPoint);
				sceneObject = additionalObjects.GetNext() as SceneObjectScript;
			}
			
			intersectStart = touchPoint;
			currentIntersectTime = 0;
		}
	}
	
	/// <summary>
	/// While the intro clip shows, any touch end skips it; otherwise, in Play, the release point
	/// goes to each enabled object.
	/// </summary>
	public override void OnTouchEnded()
	{
		if (showFirstLevelClip)
			StopFirstLevel();
		else
		{
			if (gameState == GameState.Play)
			{
				UnityEngine.Vector2 touchPoint = Screen2D.ScreenToWorldFromCam(CrossPlatform.GetFirstTouchPosition());
				
				SceneObjectScript sceneObject = null;
				
				sceneObject = commonObjects.GetFirst() as SceneObjectScript;
				while (sceneObject)
				{
					if (sceneObject.enable) sceneObject.OnTouchEnd(touchPoint);
					sceneObject = commonObjects.GetNext() as SceneObjectScript;
				}
				
				sceneObject = additionalObjects.GetFirst() as SceneObjectScript;
				while (sceneObject)
				{
					if (sceneObject.enable) sceneObject.OnTouchEnd(touchPoint);
					sceneObject = additionalObjects.GetNext() as SceneObjectScript;
				}
			}
		}
	}
	
	/// <summary>
	/// Ends the intro. It restores the background, glass, HUD and objects, keeps the spider hidden
	/// for Play to show, removes the clip, and starts Zoom with the game music, leaving the camera
	/// at the Zoom start framing.
	/// </summary>
	public virtual void StopFirstLevel()
	{
		showFirstLevelClip = false;
		
		backgroundSprite.SetVisible(true);
		glassSprite.SetVisible(true);
		this.SetVisibleGroup(mgId, true, false, true);
		
		for (int i = 0; i < commonObjects.count; i++) (commonObjects.GetObject(i) as SceneObjectScript).SetVisible(true);
        for (int i = 0; i < additionalObjects.count; i++) (additionalObjects.GetObject(i) as SceneObjectScript).SetVisible(true);
		
		spider.SetVisible(false);
		firstLevelClip.Destroy();
		
		SetCameraWorldPosition(firstLevelClip.startPosition);
		orthographicCamera.orthographicSize = firstLevelClip.startOrthoSize;
		
		soundManager.ChangeMusicTo("game_music", 2f);
		StartGame();
		SetCameraWorldPosition(initialCameraWorldPosition);
	}
	
	/// <summary>
	/// Losing focus pauses the game and shows the pause menu, unless the spider has caught the fly.
	/// </summary>
	public virtual void OnApplicationFocus(bool hasFocus)
	{
		if (hasFocus == false)
		{
			if (spider.catchFly == false)
			{
				PauseGame();
				this.SetVisibleGroup(pgId, true, false, true);
			}
		}
	}
	
	/// <summary>
	/// Frame loop. The timeBeforeDisplayAD countdown and the Android key check run even while
	/// paused; everything after the pause check also needs a loaded level. Before Anim the
	/// background gets parallax from the spider and camera, and from Anim on it follows the camera.
	/// Then the state branch runs, and a change of orthographic size refreshes the screen setup and
	/// all controls.
	/// </summary>
	public override void Update()
	{
		// Counts down only while not negative, so it stops just below zero.
		if (BurstlySDK.timeBeforeDisplayAD >= 0)
		{
			BurstlySDK.timeBeforeDisplayAD -= UnityEngine.Time.deltaTime;
		}
		//------------
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
		{
			// On Android, in states before Result by enum order, the back or menu key skips the
			// intro or toggles pause.
			if (gameState < GameState.Result)
			{
				if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Menu) || UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
				{
					if (showFirstLevelClip)
					{
						StopFirstLevel();
						return;
					}
					else
					{
						soundManager.PlaySound("menu_item", AudioSourceType.Sound, false);
						
						if (isPause) 
						{
							ResumeGame();
							this.SetVisibleGroup(mgId, true, false, true);
						}
						else
						{
							PauseGame();
							this.SetVisibleGroup(pgId, true, false, true);
						}
					}
				}
			}
		}
		
		// Paused frames skip base.Update and all game logic.
		if (isPause) return;
		
		base.Update();
		
		if (!levelIsLoad) return;
		
		// An intro clip that finishes on its own ends the same way as a skip.
		if (showFirstLevelClip && ! firstLevelClip.isPlaying)
		{
			StopFirstLevel();
			return;
		}
		
		if (spider)
		{
			if (gameState < GameState.Anim)
			{
				//------------
				UnityEngine.Vector2 tileA = Screen2D.OriginScreenToWorld(new UnityEngine.Vector2(2048,2048));
				// currSF is the zoom ratio, 1 at play size; at size 9 it is 6 / 9 ≈ 0.67, which
				// scales cam_pos in the drift term.
				float currSF = originOrthoSize/orthographicCamera.orthographicSize;
				float zom = 0;
				UnityEngine.Vector2 curLfp = spider.thisTransform.position;
				
				
				// During Zoom, zom is 1, so cam_pos takes cam_spos and every (1 − zom) term below
				// is zero; the cam_pos offsets are added to rdx and rdy only outside Zoom.
				if (gameState == GameState.Zoom)
				{
					zom = 1.0f;
					cam_pos.x = cam_spos.x + (cam_fpos.x-cam_spos.x) * (1-zom);
					cam_pos.y = cam_spos.y + (cam_fpos.y-cam_spos.y) * (1-zom);
				}
				
				
				
				int snx = cameraSnapX;
				int sny = cameraSnapY;
				
				float camx = Screen2D.OriginScreenToWorld(Screen2D.originScreenSize.x);
				float camy = Screen2D.OriginScreenToWorld(Screen2D.originScreenSize.y);
				
				
				
				
				// Snap mode 1 or 2 keeps cam_pos at cam_spos; mode 3 follows the spider, negated
				// and offset by half the origin screen.
				if (snx == 1 || snx == 2) cam_pos.x = cam_spos.x;
				else if (snx == 3)
				{
					cam_pos.x = -(curLfp.x - camx * 0.5f);
				}
				
				if (sny == 1 || sny == 2) cam_pos.y = cam_spos.y;
				else if (sny == 3)
				{
					cam_pos.y = -(curLfp.y - camy * 0.5f);
				}
				
				// cam_pos.x is clamped between camx − lev_shift.x − lev_width and −lev_shift.x;
				// the upper bound is checked last and wins if the range is empty.
				if (cam_pos.x < (camx - lev_shift.x - lev_width))
				{
					cam_pos.x = (camx - lev_shift.x - lev_width);
				}
				
				if (cam_pos.x > -lev_shift.x)
				{
					cam_pos.x = -lev_shift.x;
				}
				
				
				
				
				
				// y is clamped to at most lev_height + lev_shift.y minus the world size of 960,
				// and to at least lev_shift.y − 4 × camy; the lower bound is checked last and wins
				// if they cross.
				float lev_min_y = lev_height + lev_shift.y - Screen2D.OriginScreenToWorld(960f);
				if (cam_pos.y > lev_min_y) cam_pos.y = lev_min_y;
				if (cam_pos.y < lev_shift.y - camy * 4) cam_pos.y = lev_shift.y - camy * 4;
				
				// Each frame keeps 90 percent of rdx and adds a small term from the spider's
				// screen position; outside Zoom it also adds 0.78 × (cam_pos.x − cam_spos.x). With
				// a steady added amount c, and nothing in the Play branch resetting it, rdx
				// settles at c / 0.1 = 10c.
				rdx = rdx * 0.9f + ((curLfp.x + cam_pos.x / currSF) / Screen2D.ScreenToWorld(UnityEngine.Screen.width) - 0.5f) * 0.033f * tileA.x * (1-zom) * 0.1f;
				if(gameState != GameState.Zoom)rdx +=(cam_pos.x-cam_spos.x) * 0.78f;
				rdy = rdy * 0.9f + ((curLfp.y + cam_pos.y / currSF) / Screen2D.ScreenToWorld(UnityEngine.Screen.height) - 0.5f) * 0.033f * tileA.y  * (1-zom) * 0.1f;
				if(gameState != GameState.Zoom)rdy +=(cam_pos.y-cam_spos.y) * 0.78f;
				
				//--------------
				
				float otx = Screen2D.OriginScreenToWorld(backgroundOffset.x) - rdx - Screen2D.OriginScreenToWorld(130);
				// Background x is its offset minus rdx and 130 units; y below does the same with
				// 960, half the 2048 tile and 150.
				var tmpPosx = backgroundSprite.thisTransform.position;
				tmpPosx.x = otx;
				backgroundSprite.thisTransform.position = tmpPosx;
				
				float oty = Screen2D.OriginScreenToWorld(960f) - tileA.y*0.5f - Screen2D.OriginScreenToWorld(backgroundOffset.y) - rdy - Screen2D.OriginScreenToWorld(150);
				var tmpPosy = backgroundSprite.thisTransform.position;
				tmpPosy.y = oty;
				backgroundSprite.thisTransform.position = tmpPosy;
				
				//--------------
			}
			else
			{
				// From Anim on, the background keeps the offset captured when Anim or
				// WaitForRestart began, so it moves with the camera.
				float otx = cameraTransform.position.x - backgroundWorldOffset2.x;
				var tmpPosx = backgroundSprite.thisTransform.position;
				tmpPosx.x = otx;
				backgroundSprite.thisTransform.position = tmpPosx;
				
				float oty = cameraTransform.position.y - backgroundWorldOffset2.y;
				var tmpPosy = backgroundSprite.thisTransform.position;
				tmpPosy.y = oty;
				backgroundSprite.thisTransform.position = tmpPosy;
			}
		}
		
		//------------
		switch (gameState)
		{
			// Zoom waits zoomDelay, then over zoomTime lerps the size from the start zoom to
			// originOrthoSize and the centre from start to final; 0.5 s into the 1 s tween, with
			// sizes 9 and 6, the size is 7.5. On the last step t is forced to 1, and Play begins
			// before that step's framing is applied.
			case GameState.Zoom:
				{
					if (zoomDelay > 0) zoomDelay -= UnityEngine.Time.deltaTime;
					else if (currentZoomTime < zoomTime)
					{
						currentZoomTime += UnityEngine.Time.deltaTime;
						float t = currentZoomTime / zoomTime;
						if (currentZoomTime >= zoomTime)
						{
							t = 1f;
							ChangeGameState(GameState.Play);
						}
						orthographicCamera.orthographicSize = GFunc.LerpFloat(Screen2D.originOrthographicSize * initialCameraZoom, originOrthoSize, t);
						SetCameraWorldPosition(UnityEngine.Vector2.Lerp(initialCameraWorldPosition, finalCameraWorldPosition, t));
					}
				}
					break;
				
			case GameState.Play:
				{
					levelPassedTime += UnityEngine.Time.deltaTime;
					// The label fade starts after 3 s of Play and lasts 1 s: at 3.5 s about half
					// has passed and the alpha is about 0.5. At t ≥ 1 the alpha is set to 0, and
					// the condition stops further work.
					if ((levelPassedTime > levelLabelShowTime) && (currentLevelLabelHideTime < levelLabelHideTime))
					{
						currentLevelLabelHideTime += UnityEngine.Time.deltaTime;
						float t = currentLevelLabelHideTime / levelLabelHideTime;
						if (t >= 1) levelIdLabel.labelScript.SetAlpha(0);
						else levelIdLabel.labelScript.SetAlpha(1f - t);
					}
					
					// Leaving the dead area ends this frame's Play work at once.
					if (deadRect.Contains(spider.thisTransform.position) == false)
					{
						OnLeaveSpiderLevelArea();
						return;
					}
					
					UnityEngine.Vector4 camEdge = GetCameraEdge();
					
					// The spider's height is used as its radius for keeping it in view.
					float spRadius = spider.worldContentSize.y;
					UnityEngine.Vector2 spPos = spider.thisTransform.position;
					
					float csx = orthographicCamera.orthographicSize * Screen2D.GetScreenRatio();
					
					float dt = 0;
					float mv = 0;
					
					var camPos = cameraTransform.position;
					// Установка камеры на позиции в соответствии с положениями краёв экрана и точки, в которой находится паук
					if (spPos.x - spRadius < camEdge.x) camPos.x = spPos.x - spRadius + csx;
					// When the spider comes within its radius of an edge, the target centre moves
					// so that the spider's edge sits on the view edge. With the left edge at 1,
					// the spider at 1.5, radius 1 and half-width 9, the target x is 1.5 − 1 + 9 =
					// 9.5.
					if (spPos.x + spRadius > camEdge.y) camPos.x = spPos.x + spRadius - csx;
					if (spPos.y + spRadius > camEdge.z) camPos.y = spPos.y + spRadius - orthographicCamera.orthographicSize;
					if (spPos.y - spRadius < camEdge.w) camPos.y = spPos.y - spRadius + orthographicCamera.orthographicSize;

                    // Snap mode 1 pulls the target back toward finalCameraWorldPosition, but only
                    // by the gap between the spider and the edge that moves toward it, so the
                    // spider stays in view. A target 3 units from rest with a 1 unit gap moves 1.
                    if (cameraSnapX == 1)
                    {
                        if (camPos.x < finalCameraWorldPosition.x)
                        {
                            dt = finalCameraWorldPosition.x - camPos.x;
                            mv = UnityEngine.Mathf.Max(0, spPos.x - spRadius - camEdge.x);
                            camPos.x += (UnityEngine.Mathf.Min(dt, mv));
               

                        }
                        if (camPos.x > finalCameraWorldPosition.x)
                        {
                            dt = camPos.x - finalCameraWorldPosition.x;
                            mv = UnityEngine.Mathf.Max(0, camEdge.y - (spPos.x + spRadius));
                            camPos.x -= (UnityEngine.Mathf.Min(dt, mv));
             

                        }
                    }
                    if (cameraSnapY == 1)
                    {
                        if (camPos.y < finalCameraWorldPosition.y)
                        {
                            dt = finalCameraWorldPosition.y - camPos.y;
                            mv = UnityEngine.Mathf.Max(0, spPos.y - spRadius - camEdge.w);
                            camPos.y += (UnityEngine.Mathf.Min(dt, mv));
             

                        }
                        if (camPos.y > finalCameraWorldPosition.y)
                        {
                            dt = camPos.y - finalCameraWorldPosition.y;
                            mv = UnityEngine.Mathf.Max(0, camEdge.z - (spPos.y + spRadius));
                            camPos.y -= (UnityEngine.Mathf.Min(dt, mv));


                        }
                    }
	
					// getSnapX latches when the target reaches the spider from the side it started
					// on. A camera that began left of the spider (currentSnapX < 0) latches once
					// camPos.x minus the spider's x is ≥ 0.
					if (!getSnapX)
					{
						if (currentSnapX < 0)
						{
							if (camPos.x - spider.thisTransform.position.x >= 0) getSnapX = true;
						}
						else
						{
							if (camPos.x - spider.thisTransform.position.x <= 0) getSnapX = true;
						}
					}
					
					if (!getSnapY)
					{
						if (currentSnapY < 0)
						{
							if (camPos.y - spider.thisTransform.position.y >= 0) getSnapY = true;
						}
						else
						{
							if (camPos.y - spider.thisTransform.position.y <= 0) getSnapY = true;
						}
					}

					// In mode 2, after latching, the target moves 20 percent of the way to the
					// spider.
					if (cameraSnapX == 2 && getSnapX) camPos.x = camPos.x * 0.8f + spider.thisTransform.position.x * 0.2f;
					if (cameraSnapY == 2 && getSnapY) camPos.y = camPos.y * 0.8f + spider.thisTransform.position.y * 0.2f;
					
					// Edges are recomputed for the target so the level bounds can clamp it; if the
					// level is narrower than the view, the left and bottom checks run last and
					// win.
					camEdge = GetCameraEdge(camPos);
					
					if (camEdge.y > worldLevelEdge.y) camPos.x = worldLevelEdge.y - orthographicCamera.orthographicSize * Screen2D.GetScreenRatio();
					if (camEdge.x < worldLevelEdge.x) camPos.x = worldLevelEdge.x + orthographicCamera.orthographicSize * Screen2D.GetScreenRatio();
					if (camEdge.z > worldLevelEdge.z) camPos.y = worldLevelEdge.z - orthographicCamera.orthographicSize;
					if (camEdge.w < worldLevelEdge.w) camPos.y = worldLevelEdge.w + orthographicCamera.orthographicSize;
					
					// The camera eases 10 percent of the way toward the target each frame; z is
					// unchanged, since camPos started as the camera position.
					cameraTransform.position = camPos * 0.1f + cameraTransform.position * 0.9f;
	
					if (spider.state != SpiderState.ElectricShock)
					{
						 // Если тапнули
						if (CrossPlatform.GetInput())
						{
						
						
							// While the finger is down, the swipe start stays put for
							// intersectTime, then jumps 90 percent of the way to the finger, so a
							// cut needs the finger to cross the rope within about half a second.
							UnityEngine.Vector2 secondPoint = CrossPlatform.GetFirstTouchPosition();
							UnityEngine.Vector2 secondPointW = Screen2D.ScreenToWorldFromCam(secondPoint);
							
							if(currentIntersectTime < intersectTime)
								currentIntersectTime += UnityEngine.Time.deltaTime;
							else
							{
								currentIntersectTime = 0;
								
								intersectStart += (secondPointW - intersectStart)*0.9f;
							}
							
							// Gum and weight objects receive this touch point through static
							// setters.
							GumScript.setTouchCoords(secondPointW);
							WeightScript.setTouchCoords(secondPointW);
							
							// A cut needs a rope, a segment longer than 0.01 world units, and a
							// hit from the rope's own intersection test.
							if (spider.rope && UnityEngine.Vector2.Distance(intersectStart, secondPointW) > 0.01f && spider.rope.TestForCut(intersectStart, secondPointW))
							{
								PlaySound("rope_bleak_2", true, 1f, false);

                                // Integer Random.Range excludes 99, so 70 of its 99 values, about
                                // 71 percent, pick spider_op.
                                if (UnityEngine.Random.Range(0, 99) < 70)
                                    soundManager.PlaySound("spider_op", AudioSourceType.Sound, 1.0f, false);
                                else soundManager.PlaySound("spider_oi", AudioSourceType.Sound, 1.0f, false);


								ChainScript chain = spider.rope.GetLastChain();
								
								UnityEngine.HingeJoint spiderJoint;
								// A hinge about the forward axis, from the rope's last chain to
								// the spider's rigidbody, is added before the spider falls and its
								// rope is destroyed.
								spiderJoint = chain.gameObject.AddComponent(typeof(UnityEngine.HingeJoint)) as UnityEngine.HingeJoint;
								
								spiderJoint.connectedBody = spider.thisRigidbody;
								
								spiderJoint.anchor = UnityEngine.Vector3.zero;
								
								spiderJoint.axis = UnityEngine.Vector3.forward;
								
								spider.ChangeState(SpiderState.Fall);

								
								spider.DestroyRope(1);
							}
						}
					}
				}
					break;
				
			case GameState.Anim:
				{
					// The camera lerps to the fly over moveCameraTime while the shadow alpha
					// follows t; shadowAlpha keeps that value so ResumeGame can restore it. On the
					// last step the catch clip plays for 2 s at the fly.
					if (currentMoveCameraTime < moveCameraTime)
					{
						currentMoveCameraTime += UnityEngine.Time.deltaTime;
						float t = currentMoveCameraTime / moveCameraTime;
						if (currentMoveCameraTime >= moveCameraTime)
						{
							t = 1;
							catchFlyClip.PlayClip(2f);
							catchFlyClip.SetWorldPosition2D(finishCameraPosition);
						}
						SetCameraWorldPosition(UnityEngine.Vector2.Lerp(startCameraPosition, finishCameraPosition, t));
						shadowAlpha = t;
						shadowSprite.SetColor(new UnityEngine.Color(1, 1, 1, t));
					}
					else
					{
						if (!catchFlyClip.playing)
						{
							// Once the clip has ended, progress is saved in the LevelSelect state
							// and the result screen opens.
							SaveProgress.curentProgress.loadedRoom = Global.lastLevelsId;
							SaveProgress.curentProgress.loadedLevel = Global.lastLevelId;
							SaveProgress.curentProgress.state = SaveProgress.SaveStates.LevelSelect;
							SaveProgress.saveCurentProgress(false);
							
							ChangeGameState(GameState.Result);
							
							// Запрос на оценку игры
							if (Global.lastLevelId == 10 && UnityEngine.PlayerPrefs.GetInt("Room" + Global.lastLevelsId.ToString() + "Rate") == 0)
							{
								// Level 10 of each room asks for a rating only once; the
								// Room<n>Rate key records it, so later visits skip it.
								UnityEngine.PlayerPrefs.SetInt("Room" + Global.lastLevelsId.ToString() + "Rate", 1);
								PluginMessageReciever.askUserAboutRateGame();
							}
						}
					}
				}
					break;
				
			case GameState.Result:
				break;
				
			case GameState.WaitForRestart:
				{
					// After restartLevelTime seconds the level restarts in place; the state
					// changes to Zoom, so this fires once.
					currentRestartLevelTime += UnityEngine.Time.deltaTime;
					if (currentRestartLevelTime >= restartLevelTime) ResetCurrentLevel();
				}
					break;
		}
		
		// Обновление при изменении размера экрана
		if (orthographicCamera.orthographicSize != lastOrthoSize)
		{
			// Any change of orthographic size, including every Zoom frame, refreshes Screen2D and
			// notifies every control.
			lastOrthoSize = orthographicCamera.orthographicSize;
			Screen2D.UpdateOrthographicSize();
			
			
			foreach (Object2DScript control in controls)
				control.OnChangeScreenSize();
		}
		
	}
}
