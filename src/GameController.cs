/*
 * Central scene component exposed through a static Instance: it holds serialized references to
 * controllers and HUD pieces and forwards calls to them, so other classes reach the UI, tutorial
 * state and body cache through one object. Start runs the load sequence in a fixed order, grants a
 * first ship once, then handles discovery of the current solar system and hands the camera to the
 * waypoint controller. Update shows a debug frame rate, turns Escape into the back modal, and
 * draws the taranis waypoint arrow only in the GearsAndWarp and Landing tutorial states. Pausing
 * the app triggers an autosave.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Holds references to major game components that persist between scenes. It doesn't do the actual logic, it just holds the references
// to the major things, such as the SubviewController, ShipController, etc.
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other components reach this controller through it from their Start and
    /// Update methods.
    /// </summary>
    public static GameController Instance { get; private set; }
    public float ScreenUIWidth { get; private set; }
    public float ScreenUIHeight { get; private set; }
    /// <summary>
    /// Recomputed every frame in Update; false outside the GearsAndWarp and Landing tutorial
    /// states.
    /// </summary>
    public bool FTUEWaypointArrowIsShowing { get; private set; }

    [Header("Controllers")]
    [SerializeField] private SubviewController subviewController = null;
    [SerializeField] private CanvasScalerManager canvasScalerManager = null;
    [SerializeField] private FTUEController ftueController = null;
    [SerializeField] private FTUEWaypointUIController ftueWaypointUIController = null;
    [SerializeField] private DiscoverMessageController discoverMessageController = null;
    [SerializeField] private AchievementUnlockMessageController achievementUnlockMessageController = null;

    [Header("UI Components")]
    [SerializeField] private List<GameObject> targetDiamondContainersByEmph = null;
    [SerializeField] private CelestialBodyTargetDiamond targetDiamondPrefab = null;
    [SerializeField] private GameObject messageContainer = null;
    [SerializeField] private UIMessage uiMessagePrefab = null;
    [SerializeField] private ColorEffect colorEffect = null;
    [SerializeField] private Button lockCameraButton = null;
    [SerializeField] private Button disableAutopilotButton = null;
    [SerializeField] private GameObject mapButton = null;
    [SerializeField] private PanArea panArea = null;
    [SerializeField] private TouchControls touchControls = null;
    [SerializeField] private GearDiagram gearDiagram = null;
    [SerializeField] private GameObject gearDiagramContainer = null;
    [SerializeField] private Speedometer speedometer = null;
    [SerializeField] private SpeedLimitIcon speedLimitIcon = null;
    [SerializeField] private GameObject currencyAndXpContainer = null;
    [SerializeField] private FTUEInfoHUD ftueInfoHUD = null;

    /// <summary>
    /// Frame-rate debug message, created on the first finished averaging window and updated in
    /// place after that.
    /// </summary>
    private UIMessage frameRateMessage;
    /// <summary>
    /// Frames counted, sum of per-frame fps values, and elapsed seconds in the current averaging
    /// window.
    /// </summary>
    private int fpsSamples;
    private float fpsAcc;
    private float fpsTime;

    /// <summary>
    /// Save message now on screen, or null; Unity's null comparison also reports it as null once
    /// its object has been destroyed.
    /// </summary>
    private UIMessage saveMessage;
    /// <summary>
    /// Mirrors the lock button's active state so that repeated show or hide calls do nothing.
    /// </summary>
    private bool showingLockCameraButton;
    private string currentScene;

    /// <summary>
    /// Built in Start; reading Cache before Start has run returns null.
    /// </summary>
    private GameControllerCache cache;

    #region Public Properties

    public SubviewController SubviewController { get { return subviewController; } }
    public FTUEController FTUEController { get { return ftueController; } }
    public GameControllerCache Cache { get { return cache; } }

    public string CurrentScene
    {
        get
        {
            // Fetched from LevelManager on first read and kept; a null or empty result is asked
            // for again on the next read.
            if (string.IsNullOrEmpty(this.currentScene)) {
                this.currentScene = LevelManager.Instance.CurrentSceneName;
            }

            return this.currentScene;
        }
    }

    public Speedometer Speedometer { get { return speedometer; } }
    public GearDiagram GearDiagram { get { return gearDiagram; } }
    public TouchControls TouchControls { get { return touchControls; } }
    public ColorEffect ColorEffect { get { return colorEffect; } }
    public PanArea PanArea { get { return panArea; } }
    public CelestialBodyTargetDiamond TargetDiamondPrefab { get { return targetDiamondPrefab; } }
    public List<GameObject> TargetDiamondContainersByEmph { get { return targetDiamondContainersByEmph; } }

    #endregion

    #region Public Methods

    public UIMessage MakeUIMessage(string message, bool longerTime, bool veryShortTimeOverride = false)
    {
        UIMessage uiMessage = Instantiate(uiMessagePrefab);
        // Passing false keeps the prefab's local layout values under the container instead of
        // preserving its world position.
        uiMessage.gameObject.transform.SetParent(messageContainer.transform, false);

        // veryShortTimeOverride wins over longerTime: (true, any) gives 0.8, (false, true) gives
        // 6, (false, false) gives 4.
        float time = veryShortTimeOverride ? 0.8f : longerTime ? 6f : 4f;
        uiMessage.Initialize(message, time);

        return uiMessage;
    }

    public void MakeSaveUIMessage(string message, bool replacePreviousMessage = false)
    {
        // Replacing hides the current save message early and clears the field, so a new one is
        // created below.
        if (replacePreviousMessage)
        {
            if (this.saveMessage != null)
            {
                this.saveMessage.HideEarly();
                this.saveMessage = null;
            }
        }
        else
        {
            //If replacePrevious not specified, simply skip showing a new message until ShowPrevious is done with animations
            if (this.saveMessage != null) return;
        }

        // Save messages always get the 4 duration and are remembered, so later non-replacing calls
        // are dropped while it lasts.
        this.saveMessage = MakeUIMessage(message, longerTime: false);
    }

    public void ShowDiscoverMessage(string bodyName, int xpReward, bool useHigherYPos, UnityAction onComplete)
    {
        AudioManager.Instance.PlaySFX(SFX.Discovery);
        discoverMessageController.ShowMessage(bodyName, xpReward, useHigherYPos, onComplete);
    }

    public void QueueAchievementMessage(string achievementRef)
    {
        achievementUnlockMessageController.QueueAchievementMessage(achievementRef);
    }

    public void AnimateTargetCancelledText()
    {
        touchControls.AnimateTargetCancelledText();
    }

    public void EnableAutopilot(CelestialBody target)
    {
        // The target is set before autofly is enabled; then the disable button is shown and touch
        // controls are told autopilot is on.
        PlayerShip.Instance.SetTarget(target);
        PlayerShip.Instance.EnableAutofly();
        disableAutopilotButton.gameObject.SetActive(true);
        this.touchControls.EnableAutopilot();
        MakeUIMessage("Autopilot Enabled".Color(UIMessage.BLUE), false);
    }

    public void DisableAutopilot()
    {
        // No-op unless autopilot is engaged, so the button, touch controls and red message are
        // left untouched.
        if (!PlayerShip.Instance.AutoPilotEngaged) return;

        PlayerShip.Instance.DisableAutofly();
        disableAutopilotButton.gameObject.SetActive(false);
        this.touchControls.DisableAutopilot();
        MakeUIMessage("Autopilot Disabled".Color(UIMessage.RED), false);
    }

    public void ResetCamera()
    {
        PlayerShip.Instance.CameraGimbal.SnapBackToDefaultRotation(true);
    }

    public void ResetDiscoverMessageVisibility()
    {
        this.discoverMessageController.ResetVisibility();
    }

    public void RedrawAllTargetDiamonds()
    {
        Cache.AllBodiesInSystem.ForEach(body => body.DrawTargetDiamond());
    }

    /// <summary>
    /// Called by FTUEController.SetGameState after it stores the new state, so the map button reads
    /// the current state.
    /// </summary>
    public void UpdateFtueUIStates(FTUEState ftueState)
    {
        ftueInfoHUD.SetState(ftueState);
        SubviewController.UpdateTradeViewFtueState(ftueState);
        // Hidden in the Welcome and Movement states, shown in every later state.
        mapButton.SetActive(FTUEController.ShowMapButton);
        this.cache.AllFTUEWaypointArrows.ForEach((FTUEWaypointArrow arrow) => { arrow.OnFTUEStateChange(); });
    }

    public void SetGearButtonActive(bool active)
    {
        this.touchControls.GearShift.gameObject.SetActive(active);
    }

    public void SetGearDiagramActive(bool active)
    {
        gearDiagramContainer.SetActive(active);
    }

    public void ShowLockCameraButton()
    {
        if (showingLockCameraButton) {
            return;
        }
        showingLockCameraButton = true;
        this.lockCameraButton.gameObject.SetActive(true);
    }

    public void HideLockCameraButton()
    {
        if (!showingLockCameraButton) {
            return;
        }
        showingLockCameraButton = false;
        this.lockCameraButton.gameObject.SetActive(false);
    }

    public void SetCurrencyAndXpContainerActive(bool active)
    {
        currencyAndXpContainer.SetActive(active);
    }

    public void SetSpeedLimitIcon(PlayerShip.SpeedLimitType limitType)
    {
        this.speedLimitIcon.Set(limitType);
    }

    public void MovePlayer(Vector3 displacement)
    {
        Vector3 position = PlayerShip.Instance.gameObject.transform.position;
        position += displacement;
        PlayerShip.Instance.gameObject.transform.position = position;
    }

    #endregion

    #region Unity

    #region Initialization Methods

    private void Awake()
    {
        // GetComponent returns this same component; a later Awake on another GameController would
        // overwrite Instance.
        Instance = GetComponent<GameController>();
    }

    private void Start()
    {
        // Read once at Start; later changes to the canvas scaler are not picked up here.
        ScreenUIWidth = canvasScalerManager.ActualWidth;
        ScreenUIHeight = canvasScalerManager.ActualHeight;

        // Order matters: the cache is built before anything reads bodies, inventory loads before
        // the starting-ship check, the FTUE state loads after them because setting it uses the
        // cache and the UI, and achievements load after the FTUE state because replaying the saved
        // supporting lists drops every entry while the tutorial reads as not done.
        SettingsDataStore.Load();
        subviewController.Initialize();

        // Populated before the FTUE state is loaded, since setting a tutorial state walks the
        // cached body lists.
        cache = new GameControllerCache();
        cache.PopulateCache();

        SaveDataStore.LoadUnlockedSolarSystems();

        SaveDataStore.LoadInventory();

        // The flag is set before granting, so the initial ship is granted at most once while the
        // flag stays true.
        if (!InventoryDataManager.InitialShipGranted) {
            InventoryDataManager.InitialShipGranted = true;
            InventoryDataManager.GrantItem(DesignConstants.INITIAL_SHIP, 1);
        }

        SaveDataStore.LoadCurrentShip();
        SaveDataStore.LoadFTUEState();
        SaveDataStore.LoadAchievements();

        AudioManager.Instance.SetBaseSoundtrackLayers(new Music[] { Music.Space1, Music.Space2 });

        // Initialized before DiscoverSolarSystem may show a discovery message through it.
        discoverMessageController.Initialize();
        colorEffect.Initialize();

        DiscoverSolarSystem();
        // The waypoint controller needs the ship's main camera before Update calls
        // DrawUIArrowOffscreen.
        ftueWaypointUIController.Initialize(PlayerShip.Instance.MainCamera.Camera);
    }

    #endregion

    #region Update Loop

    void Update()
    {
        // Frame-rate sampling only runs while the debug flag is on; otherwise the counters keep
        // their last values.
        if (DebugModal.ShowFPS) {
            CalculateAndDisplayFramerate();
        }

        // GetKeyDown is true only on the frame the key goes down, so the back modal is requested
        // once a press.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnAndroidBack();
        }

        if (this.ftueController.GameState == FTUEState.GearsAndWarp || this.ftueController.GameState == FTUEState.Landing)
        {
            // Taranis is looked up by its exact reference in the planet list on every frame of
            // these two states.
            CelestialBody taranis = GameController.Instance.Cache.AllPlanetsInSystem.Find((CelestialBody body) =>
            {
                return body.Reference == "taranis";
            });

            // True while the arrow is drawn at the screen edge; false when taranis is on screen or
            // the ship is inside its gravity distance.
            this.FTUEWaypointArrowIsShowing = ftueWaypointUIController.DrawUIArrowOffscreen(taranis);
        }
        else
        {
            this.FTUEWaypointArrowIsShowing = false;
        }
    }

    void OnAndroidBack()
    {
        subviewController.ShowBackButtonModal();
    }

    #endregion

    void OnApplicationPause(bool isPaused)
    {
        // Only the pause transition saves; resuming does nothing. MakeSaveUIMessage is passed so
        // the save's text follows the save-message rules.
        if (isPaused)
        {
            // Save the data
            SaveDataStore.SavePlayerData(isAutosave: true, makeSaveUIMessageAction: this.MakeSaveUIMessage, silent: false);
        }
    }

    #endregion

    private void DiscoverSolarSystem()
    {
        // Check if we've already discovered this system and are revisiting it
        bool previouslyDiscovered = SaveDataStore.LoadDiscovered(this.CurrentScene);
        // No XP, achievement progress or message is given for the starting system or for a system
        // already marked discovered.
        if (previouslyDiscovered || this.CurrentScene == DesignConstants.INITIAL_SOLAR_SYSTEM)
        {
            return;
        }

        // Track 'interstellar_jump' achievement
        AchievementsHelper.AddProgress("interstellar_jump", 1);

        // Arbitrary Decision on discovery amount:
        int xpReward = DesignConstants.XP_FOR_DISCOVERY_SOLAR_SYSTEM;

        // Marked discovered before XP is granted and the message shown; the full player save runs
        // only in the message's completion callback.
        SaveDataStore.SaveDiscovered(this.CurrentScene, true);
        // GrantXP reports whether the player levelled up; the level-up modal waits until the
        // discovery message completes.
        bool leveledUp = InventoryDataManager.GrantXP(xpReward);

        ShowDiscoverMessage(SolarSystemDataTable.Get(this.CurrentScene).Name, xpReward, true, () =>
        {
            if (leveledUp)
            {
                subviewController.ShowLevelUpModal();
            }

            // Save the data
            SaveDataStore.SavePlayerData(isAutosave: true, makeSaveUIMessageAction: Instance.MakeSaveUIMessage, silent: false);
        });
    }

    private void CalculateAndDisplayFramerate()
    {
        // Instant rate from this frame's duration: a 0.02 second frame gives 50.
        float curFrame = 1.0f / Time.deltaTime;
        fpsTime += Time.deltaTime;
        fpsSamples++;
        fpsAcc += curFrame;

        float fps = 0;
        // Once more than a second has accumulated the samples are averaged; subtracting 1 carries
        // the overflow into the next window. About 60 frames of 0.0167 s cross 1 and average to
        // about 60.
        if (fpsTime > 1)
        {
            fpsTime -= 1;
            fps = fpsAcc/fpsSamples;
            fpsSamples = 0;
            fpsAcc = 0;
        }

        // fps stays 0 on frames inside a window, so the message is created or updated only once
        // per window.
        if (fps != 0) {
            if (frameRateMessage == null)
            {
                frameRateMessage = MakeUIMessage("<color=" + UIMessage.RED + ">(Debug) </color> fps: " + fps, longerTime: false);
            }
            else
            {
                frameRateMessage.UpdateText("<color=" + UIMessage.RED + ">(Debug) </color> fps: " + fps, stopFade: true);
            }
        }
    }
}
