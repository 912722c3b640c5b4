/*
 * Moves the player's ship each physics step by turning keyboard and touch input into thrust,
 * rotation and braking drag on its Rigidbody, and keeps the gear diagram, engine trails, dust
 * particles, speedometer and UI messages in step with that motion. Other objects call
 * ReportSpeedLimitNearBody and ReportDistanceUntilWarpEnable during a step, and FixedUpdate drains
 * both queues, keeping only the lowest limit and the largest distance. ArtificiallyDisableWarp and
 * ArtificallyDisableIon arm five-step countdowns that FixedUpdate decrements, so a gear stays
 * locked only while callers keep reporting every step. Thrust strength depends on the chosen gear,
 * the Rigidbody mass and the static ShipData, so UpdateShipData has to run before SetThrusterType
 * is used. Pausing, cancelling and landing animations stop motion or detach the camera gimbal
 * until EnableMovement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Awake publishes the component through the static Instance, and other objects reach the ship
/// through it.
/// </summary>
public class PlayerShip : MonoBehaviour {
  public static PlayerShip Instance { get; private set; }
  /// <summary>
  /// Scales both forward and reverse thrust in GetThrust; the default of 1 leaves thrust unchanged.
  /// </summary>
  public static float CheatSpeedMultiplier = 1f;
  /// <summary>
  /// When true, GetArtificialDrag skips the slowdown clamp and the high drag while a slowdown
  /// window is open, but braking and atmosphere drag still apply.
  /// </summary>
  public static bool CheatNoSpeedLimits;

  /// <summary>
  /// The dust system is placed this far ahead along the velocity direction and turned to face the
  /// ship.
  /// </summary>
  private const float PARTICLE_SYSTEM_DISTANCE_FROM_SHIP = 20f;
  /// <summary>
  /// Each SwitchToPlanetParticleSystem call restarts this countdown, so atmosphere particles last
  /// only while the caller keeps calling, and revert to space dust 0.15 s after the last call.
  /// </summary>
  private const float PARTICLE_SYSTEM_SWITCH_TIME = 0.15f;
  /// <summary>
  /// Forward force per step is BASE_THRUST_REG * thrustMultiplier * CheatSpeedMultiplier *
  /// fixedDeltaTime.
  /// </summary>
  private const float BASE_THRUST_REG = 20f;
  /// <summary>
  /// Reverse uses 25 against forward's 20, so reverse pushes 1.25 times as hard in the same gear.
  /// </summary>
  private const float BASE_THRUST_REG_REVERSE = 25f;
  /// <summary>
  /// Braking drag before brakeDragMultiplier; any current atmosphere drag is added on top.
  /// </summary>
  private const float ARTIFICIAL_DRAG_COEFF = 6f;
  /// <summary>
  /// Slerp factor per step is fixedDeltaTime * 6, so with a 0.02 s step each step covers 12% of the
  /// remaining angle.
  /// </summary>
  private const float LOOK_SPEED = 6f;

  /// <summary>
  /// Atmosphere drag is cleared this long after the last SetAtmosphereDrag call.
  /// </summary>
  private const float TIME_TO_DISABLE_ATMOSPHERE_DRAG = 0.5f;
  private const float TIME_TO_DISABLE_WING_TRAILS = 0.2f;
  /// <summary>
  /// Length of each slowdown window, of the braking after EnableAutofly and of the delay before
  /// autofly starts.
  /// </summary>
  private const float ARTIFICIAL_DRAG_NEAR_PLANET_TIME = 1.5f;

  /// <summary>
  /// During a warp-disable slowdown window, only speeds above this get the high drag and the "Auto
  /// slowdown" message.
  /// </summary>
  private const float MAX_INITIAL_SPEED_NEAR_PLANET_FAR = 1600f;
  /// <summary>
  /// During a warp-disable window, a speed above this is scaled straight down to it before drag
  /// applies.
  /// </summary>
  private const float TOP_SPEED_FOR_SLOWDOWN_FAR = 100000f;
  /// <summary>
  /// Change in reported distance per second that counts as moving; multiplied by fixedDeltaTime, a
  /// 0.02 s step gives a threshold of 8 units per step.
  /// </summary>
  private const float SPEED_THRESHOLD_FOR_APPROACHING_WARP = 400f;
  /// <summary>
  /// When forward warp thrust starts below this speed, the existing velocity is dropped first.
  /// </summary>
  private const float THRESHOLD_VEL_TO_CANCEL_MOMENTUM_WHEN_STARTING_WARP = 25000;
  /// <summary>
  /// Largest z scale of the ship geometry, reached at speed 500000 in StretchGeometryBySpeed.
  /// </summary>
  private const float MAX_LENGTH_DURING_WARP = 1.3f;

  public const float LANDING_ANIMATION_DURATION = 0.8f;
  /// <summary>
  /// ApplyMovement rescales any faster velocity down to this each step, keeping its direction.
  /// </summary>
  public const float GLOBAL_MAX_SPEED = 600000f;

  /// <summary>
  /// Static, so every instance shares the data loaded by the last UpdateShipData call.
  /// </summary>
  private static ShipData ShipData;

  /// <summary>
  /// One limit reported for one step; only the lowest of a step is enforced.
  /// </summary>
  private struct BodySpeedLimitData {
    public readonly CelestialBody Body;
    public readonly float SpeedLimit;
    public readonly bool UseAltMessage;

    public BodySpeedLimitData(CelestialBody body, float speedLimit, bool useAltMessage) {
      Body = body;
      SpeedLimit = speedLimit;
      UseAltMessage = useAltMessage;
    }
  }

  /// <summary>
  /// One report for one step: ActualDistance picks the report and drives the trend, ShortDistance
  /// is the number shown.
  /// </summary>
  private struct WarpEnableDistData {
    public readonly float ActualDistance;
    public readonly float ShortDistance;

    public WarpEnableDistData(float actualDistance, float shortDistance) {
      ActualDistance = actualDistance;
      ShortDistance = shortDistance;
    }
  }

  public enum ParticleSystemType {
    Atmosphere,
    SpaceDust
  }

  /// <summary>
  /// FixedUpdate picks one of these for the speed-limit icon every step.
  /// </summary>
  public enum SpeedLimitType {
    AtmosphereLimited,
    Limited,
    WarpDisabled,
    None
  }

  public enum ThrusterType {
    RegularThrusters,
    PowerThrusters,
    SubWarpDrive,
    WarpDrive
  }

  /// <summary>
  /// Trend of the reported warp distance across steps, used to colour and show the message.
  /// </summary>
  private enum WarpEnableState {
    MovingCloserToEnable,
    MovingFartherFromEnable,
    NotReallyMoving
  }

  [SerializeField] private MainCameraManager mainCamera;
  [SerializeField] private CameraManager nearFieldCamera;
  [SerializeField] private CameraGimbal cameraGimbal;
  [SerializeField] private GameObject cameraGimbalContainer;

  [SerializeField] private EngineTrail regTrail;
  [SerializeField] private EngineTrail powerTrail;
  [SerializeField] private EngineTrail subWarpTrail;
  [SerializeField] private EngineTrail warpTrail;
  [SerializeField] private ParticleSystem dustParticleSystem;
  [SerializeField] private GameObject engineTrailSpawnPoint;
  [SerializeField] private GameObject shipRotationPivot;
  [SerializeField] private GameObject shipGeometryContainer;

  [SerializeField] private GameObject ShipGeometryUfo;
  [SerializeField] private GameObject ShipGeometryUfoEngine;
  [SerializeField] private List<WingTrail> ShipGeometryUfoWingTrails;
  [SerializeField] private GameObject ShipGeometrySparrow;
  [SerializeField] private GameObject ShipGeometrySparrowEngine;
  [SerializeField] private List<WingTrail> ShipGeometrySparrowWingTrails;
  [SerializeField] private GameObject ShipGeometryParrot;
  [SerializeField] private GameObject ShipGeometryParrotEngine;
  [SerializeField] private List<WingTrail> ShipGeometryParrotWingTrails;
  [SerializeField] private GameObject ShipGeometryCrow;
  [SerializeField] private GameObject ShipGeometryCrowEngine;
  [SerializeField] private List<WingTrail> ShipGeometryCrowWingTrails;
  [SerializeField] private GameObject ShipGeometryFalcon;
  [SerializeField] private GameObject ShipGeometryFalconEngine;
  [SerializeField] private List<WingTrail> ShipGeometryFalconWingTrails;
  [SerializeField] private GameObject ShipGeometryCondor;
  [SerializeField] private GameObject ShipGeometryCondorEngine;
  [SerializeField] private List<WingTrail> ShipGeometryCondorWingTrails;

  private Rigidbody rb;
  /// <summary>
  /// Cached emission module; SetParticleSystemType sets the emission rate through it.
  /// </summary>
  private ParticleSystem.EmissionModule dustParticleSystemEM;
  /// <summary>
  /// Wing trails of the model shown by UpdateShipGeometry; EnforceSpeedLimitNearBody notifies them
  /// in atmosphere.
  /// </summary>
  private List<WingTrail> activeShipWingTrails;
  /// <summary>
  /// Particle speed range that the player's speed is mapped onto.
  /// </summary>
  private float particlesMinSpeed;
  private float particlesMaxSpeed;

  /// <summary>
  /// Player speed range mapped onto 0..1 for particle speed and alpha; below the minimum the
  /// particles hide.
  /// </summary>
  private float playerMaxSpeedForParticleFx;
  private float playerMinSpeedForParticleFx;
  private Color particleColor;
  private float thrustMultiplier = 1f;
  private float brakeDragMultiplier = 1f;
  private float timeToSwitchToSpaceParticles;
  /// <summary>
  /// Speed cached late in FixedUpdate and read by the particle and speedometer updates; it is still
  /// 0 when SetUpParticleSystem runs.
  /// </summary>
  private float velocity;

  /// <summary>
  /// Cleared at the start of each step's input handling and set by the Add methods, so decay only
  /// runs on axes that got no input this step.
  /// </summary>
  private bool addingCosmeticPitchRotation;
  private bool addingCosmeticYawRotation;
  private bool addingCosmeticRollRotation;
  private float cosmeticPitchRotation;
  private float cosmeticYawRotation;
  private float cosmeticRollRotation;

  /// <summary>
  /// Non-null only while paused; holds the velocity that EnableMovement restores, and FixedUpdate
  /// zeroes the live velocity meanwhile.
  /// </summary>
  private Vector3? storedVelocity;
  private bool cameraDeparented;
  private bool startCalled;
  /// <summary>
  /// Filled by callers between steps and emptied each FixedUpdate.
  /// </summary>
  private Queue<BodySpeedLimitData> pendingSpeedLimitsToEnforce;
  private Queue<WarpEnableDistData> reportedWarpEnableDistances;
  private WarpEnableState warpEnableState = WarpEnableState.NotReallyMoving;

  private ThrusterType thrusterType;
  private bool applyingForwardThrust;
  private Quaternion targetRotation;
  private bool lerpToRotation;
  /// <summary>
  /// Fixed steps left until warp is usable again; 0 means available, and each
  /// ArtificiallyDisableWarp call resets it to 5.
  /// </summary>
  private int enableWarpInFrames;
  /// <summary>
  /// Same countdown for the SubWarpDrive gear, reset to 5 by each ArtificallyDisableIon call.
  /// </summary>
  private int enableIonInFrames;
  /// <summary>
  /// Null until the first report after the message is hidden; that first report only seeds it.
  /// </summary>
  private FloatingAvg previousWarpEnableDistAvg;
  private float timeInCurrentWarpEnableState;
  private UIMessage enableWarpDistMessage;
  /// <summary>
  /// Seconds left in the slowdown window in which GetArtificialDrag clamps speed.
  /// </summary>
  private float timeToApplyAdditionalDrag;
  /// <summary>
  /// Speed above which the window acts, and the ceiling velocity is clamped to; both equal the
  /// limit for body limits.
  /// </summary>
  private float maxInitialSpeed;
  private float topSpeedForSlowdown;
  /// <summary>
  /// True only for warp-disable windows, where speeds over maxInitialSpeed get drag 9.
  /// </summary>
  private bool useHighDragForSlowdown;
  private UIMessage slowDownMessageNear;
  private UIMessage slowDownMessageNear2;
  private bool useAltSlowDownMessageNear;
  private CelestialBody slowDownNearBody;
  private bool useSlowDownMessageNear;
  private float timeToDisableAtmosphereDrag;
  private float currentAtmosphereDrag;
  private CelestialBody targetBody;
  private bool autofly;
  private bool autopilotEngaged;
  /// <summary>
  /// Braking drag applies while this is positive, whatever the input.
  /// </summary>
  private float autoBrakeTime;
  /// <summary>
  /// Lets SetThrusterType reapply the same gear once after UpdateShipData clears it.
  /// </summary>
  private bool thrustersInitialized;

  public bool CancelledOrPausedMovement { get; private set; }
  /// <summary>
  /// Anything above 2 units per second counts as moving.
  /// </summary>
  public bool IsMoving { get { return rb.velocity.magnitude > 2f; } }
  public bool AutoPilotEngaged { get { return autopilotEngaged; } }
  public bool PausedMovement { get { return storedVelocity.HasValue; } }
  public MainCameraManager MainCamera { get { return mainCamera; } }
  public CameraManager NearFieldCamera { get { return nearFieldCamera; } }
  public CameraGimbal CameraGimbal { get { return cameraGimbal; } }

  public CelestialBody GetCurrentTarget() {
    return targetBody;
  }

  /// <summary>
  /// The colour becomes the start colour, with alpha set from speed each step; the timer makes the
  /// switch lapse unless repeated.
  /// </summary>
  public void SwitchToPlanetParticleSystem(Color color) {
    particleColor = color;
    SetParticleSystemType(ParticleSystemType.Atmosphere);
    timeToSwitchToSpaceParticles = PARTICLE_SYSTEM_SWITCH_TIME;
  }

  /// <summary>
  /// Hides every model, then shows the one matching ShipData.Reference, moves the engine trail
  /// spawn point to that model's engine and binds its wing trails to the Rigidbody.
  /// </summary>
  public void UpdateShipGeometry() {
    HideAllShipGeometry();

    switch (ShipData.Reference) {
      case "ship.ufo":
        ShipGeometryUfo.SetActive(true);
        engineTrailSpawnPoint.transform.localPosition = ShipGeometryUfoEngine.transform.localPosition;
        activeShipWingTrails = ShipGeometryUfoWingTrails;
        break;
      case "ship.sparrow":
        ShipGeometrySparrow.SetActive(true);
        engineTrailSpawnPoint.transform.localPosition = ShipGeometrySparrowEngine.transform.localPosition;
        activeShipWingTrails = ShipGeometrySparrowWingTrails;
        break;
      case "ship.parrot":
        ShipGeometryParrot.SetActive(true);
        engineTrailSpawnPoint.transform.localPosition = ShipGeometryParrotEngine.transform.localPosition;
        activeShipWingTrails = ShipGeometryParrotWingTrails;
        break;
      case "ship.crow":
        ShipGeometryCrow.SetActive(true);
        engineTrailSpawnPoint.transform.localPosition = ShipGeometryCrowEngine.transform.localPosition;
        activeShipWingTrails = ShipGeometryCrowWingTrails;
        break;
      case "ship.falcon":
        ShipGeometryFalcon.SetActive(true);
        engineTrailSpawnPoint.transform.localPosition = ShipGeometryFalconEngine.transform.localPosition;
        activeShipWingTrails = ShipGeometryFalconWingTrails;
        break;
      case "ship.condor":
        ShipGeometryCondor.SetActive(true);
        engineTrailSpawnPoint.transform.localPosition = ShipGeometryCondorEngine.transform.localPosition;
        activeShipWingTrails = ShipGeometryCondorWingTrails;
        break;
    }

    // Each trail of the chosen model is initialized with the ship's Rigidbody.
    activeShipWingTrails.ForEach(trail => {
      trail.Initialize(rb);
    });
  }

  /// <summary>
  /// A second call is ignored, otherwise it would store the zero velocity FixedUpdate imposes while
  /// paused and lose the real one.
  /// </summary>
  public void PauseMovement() {
    if (storedVelocity.HasValue) {
      return;
    }

    CancelledOrPausedMovement = true;
    storedVelocity = rb.velocity;
  }

  /// <summary>
  /// Stops the ship without storing velocity, so EnableMovement resumes from rest.
  /// </summary>
  public void CancelMovement() {
    CancelledOrPausedMovement = true;
  }

  /// <summary>
  /// Movement resumes at once, while the stored velocity is written back at the end of the frame
  /// and then cleared.
  /// </summary>
  public void EnableMovement() {
    if (storedVelocity.HasValue) {
      this.OnEndOfFrame(() => {
        rb.velocity = storedVelocity.Value;
        storedVelocity = null;
      });
    }

    CancelledOrPausedMovement = false;
    // Also reattaches the camera gimbal if a landing animation detached it.
    ResetAnyLandingAnimations();
  }

  public void RedrawEngineTrails() {
    subWarpTrail.Redraw();
    warpTrail.Redraw();
  }

  /// <summary>
  /// The drag lapses 0.5 s after the last call, so callers have to keep reporting it.
  /// </summary>
  public void SetAtmosphereDrag(float drag) {
    currentAtmosphereDrag = drag;
    timeToDisableAtmosphereDrag = TIME_TO_DISABLE_ATMOSPHERE_DRAG;
  }

  /// <summary>
  /// True when the target lies within 90° of the velocity, or of the facing when still; moving
  /// straight away gives 180° and false.
  /// </summary>
  public bool VelocityFacing(Transform target) {
    Vector3 dirToTarget = Vector3.Normalize(target.position - transform.position);
    if (rb.velocity.magnitude > 0) {
      return Vector3.Angle(dirToTarget, rb.velocity) < 90;
    } else {
      return Vector3.Angle(dirToTarget, transform.forward) < 90;
    }
  }

  /// <summary>
  /// Clearing the old target first also disables the autopilot; FixedUpdate then slerps toward the
  /// new target each step.
  /// </summary>
  public void SetTarget(CelestialBody target) {
    CancelTarget();

    if (CameraGimbal.CameraIsFree) {
      CameraGimbal.DecoupleRotationFromPlayer();
    }

    targetBody = target;
  }

  /// <summary>
  /// Brakes for 1.5 s, then turns on autofly unless DisableAutofly ran in between, which the
  /// callback checks.
  /// </summary>
  public void EnableAutofly() {
    autopilotEngaged = true;
    autofly = false;
    autoBrakeTime = ARTIFICIAL_DRAG_NEAR_PLANET_TIME;

    this.Schedule(ARTIFICIAL_DRAG_NEAR_PLANET_TIME, () => {
      if (!autopilotEngaged) {
        return;
      }

      autofly = true;
    });
  }

  /// <summary>
  /// Gives 2.5 s of braking after autopilot stops.
  /// </summary>
  public void DisableAutofly() {
    autopilotEngaged = false;
    autofly = false;
    autoBrakeTime = 2.5f;
  }

  /// <summary>
  /// Queued until FixedUpdate, where only the lowest limit of the step is enforced.
  /// </summary>
  public void ReportSpeedLimitNearBody(CelestialBody body, float topSpeed, bool useAltMessage) {
    pendingSpeedLimitsToEnforce.Enqueue(new BodySpeedLimitData(body, topSpeed, useAltMessage));
  }

  /// <summary>
  /// Queued until FixedUpdate, where only the report with the largest ActualDistance is used.
  /// </summary>
  public void ReportDistanceUntilWarpEnable(float actualDist, float shortDist) {
    reportedWarpEnableDistances.Enqueue(new WarpEnableDistData(actualDist, shortDist));
  }

  /// <summary>
  /// Only the first call while warp is available shows messages, opens a high-drag slowdown window
  /// and drops out of warp; later calls just rearm the countdown, so warp returns 5 steps after the
  /// last call.
  /// </summary>
  public void ArtificiallyDisableWarp() {
    if (enableWarpInFrames == 0) {
      // Warp was previously enabled
      if (enableIonInFrames == 0) {
        // Ion was not previously temporarily disabled
        GameController.Instance.GearDiagram.SetDiagramType(GearDiagram.DiagramType.WarpNotAvailable);
      }
      GameController.Instance.MakeUIMessage(
        "Objects nearby: " + "Warp drive disabled".Color(UIMessage.RED),
        true
      );

      // The slowdown message only appears when the ship is fast enough for the window to act.
      if (rb.velocity.magnitude > MAX_INITIAL_SPEED_NEAR_PLANET_FAR) {
        GameController.Instance.MakeUIMessage(
          "Auto slowdown".Color(UIMessage.ORANGE),
          false
        );
      }

      // Keeps the per-body slowdown message off for this window; the one-off message above covers
      // it.
      useSlowDownMessageNear = false;
      timeToApplyAdditionalDrag = ARTIFICIAL_DRAG_NEAR_PLANET_TIME;
      maxInitialSpeed = MAX_INITIAL_SPEED_NEAR_PLANET_FAR;
      topSpeedForSlowdown = TOP_SPEED_FOR_SLOWDOWN_FAR;
      useHighDragForSlowdown = true;

      // Drops out of warp while it is locked.
      if (thrusterType == ThrusterType.WarpDrive) {
        SetThrusterType(ThrusterType.SubWarpDrive);
      }
    }

    enableWarpInFrames = 5;
  }

  /// <summary>
  /// Locks both SubWarpDrive and WarpDrive, dropping either to PowerThrusters; warp availability
  /// itself stays with enableWarpInFrames.
  /// </summary>
  public void ArtificallyDisableIon() {
    if (enableIonInFrames == 0) {
      GameController.Instance.GearDiagram.SetDiagramType(GearDiagram.DiagramType.WarpAndIonNotAvailable);
      GameController.Instance.MakeUIMessage(
        "Atmosphere entry: " + "Ion drive disabled".Color(UIMessage.RED),
        true
      );

      if (thrusterType == ThrusterType.WarpDrive ||
          thrusterType == ThrusterType.SubWarpDrive) {
        SetThrusterType(ThrusterType.PowerThrusters);
      }
    }

    enableIonInFrames = 5;
  }

  /// <summary>
  /// Order matters: load the data, take its brake multiplier, clear the flag so SetThrusterType
  /// reapplies the current gear with the new thrust multiplier, then swap the model.
  /// </summary>
  public void UpdateShipData() {
    ShipData = ShipDataTable.Get(InventoryDataManager.EquippedShipReference);

    brakeDragMultiplier = ShipData.GetPlayerBrakeDragMultiplier();
    thrustersInitialized = false;
    SetThrusterType(thrusterType);
    UpdateShipGeometry();
  }

  /// <summary>
  /// Returns early when the gear has not changed, but only once the thrusters have been set up.
  /// UpdateShipData clears that flag, so the current gear is reapplied after the ship changes.
  /// </summary>
  public void SetThrusterType(ThrusterType thrusterType) {
    if (this.thrusterType == thrusterType && thrustersInitialized) {
      return;
    }
    thrustersInitialized = true;

    this.thrusterType = thrusterType;
    // Stops the loop and clears applyingForwardThrust, so the next forward thrust counts as a
    // fresh start for the warp momentum check.
    AudioManager.Instance.InterruptSFX(SFX.ThrustLoop);
    applyingForwardThrust = false;

    // Fetches the Rigidbody here when it is not yet set, since its mass is needed below.
    if (rb == null) {
      rb = GetComponent<Rigidbody>();
    }

    // Each gear disables the other trails but not its own, which SetCurrentEngineEffectEnabled
    // toggles per step. With mass 1, ship multiplier 1 and a 0.02 s step, regular thrust gives
    // 20*0.7*0.02 = 0.28 force per step, and warp, which ignores the ship multiplier, gives
    // 20*150000*0.02 = 60000.
    switch (this.thrusterType) {
      case ThrusterType.RegularThrusters:
        GameController.Instance.GearDiagram.SetGear(ThrusterType.RegularThrusters);
        thrustMultiplier = 0.7f * rb.mass * ShipData.GetPlayerThrustMultiplier();
        powerTrail.Disable();
        subWarpTrail.Disable();
        warpTrail.Disable();
        break;
      case ThrusterType.PowerThrusters:
        GameController.Instance.GearDiagram.SetGear(ThrusterType.PowerThrusters);
        thrustMultiplier = 12.6f * rb.mass * ShipData.GetPlayerThrustMultiplier();
        regTrail.Disable();
        subWarpTrail.Disable();
        warpTrail.Disable();
        break;
      case ThrusterType.SubWarpDrive:
        GameController.Instance.GearDiagram.SetGear(ThrusterType.SubWarpDrive);
        thrustMultiplier = 210f * rb.mass * ShipData.GetPlayerThrustMultiplier();
        regTrail.Disable();
        powerTrail.Disable();
        warpTrail.Disable();
        break;
      case ThrusterType.WarpDrive:
        GameController.Instance.GearDiagram.SetGear(ThrusterType.WarpDrive);
        thrustMultiplier = 150000f * rb.mass;
        regTrail.Disable();
        powerTrail.Disable();
        subWarpTrail.Disable();
        break;
    }
  }

  /// <summary>
  /// Detaches the gimbal and calls onComplete after 0.8 s; the gimbal stays detached until
  /// ResetAnyLandingAnimations or EnableMovement.
  /// </summary>
  public void PlayShipLandingAnimation(UnityAction onComplete) {
    DeparentCameraGimbal();
    this.Schedule(LANDING_ANIMATION_DURATION, onComplete);
  }

  public void ResetAnyLandingAnimations() {
    ReparentCameraGimbal();
  }

  /// <summary>
  /// The flag makes repeated calls do nothing; passing true to SetParent keeps the gimbal's world
  /// position while detached.
  /// </summary>
  public void DeparentCameraGimbal() {
    if (cameraDeparented) {
      return;
    }

    cameraDeparented = true;
    cameraGimbal.gameObject.transform.SetParent(null, true);
  }

  /// <summary>
  /// Reattaches, then resets local position and rotation so the view snaps back behind the ship.
  /// </summary>
  public void ReparentCameraGimbal() {
    if (!cameraDeparented) {
      return;
    }

    cameraDeparented = false;
    cameraGimbal.gameObject.transform.SetParent(cameraGimbalContainer.transform, true);
    cameraGimbal.ResetLocalPosition();
    cameraGimbal.SnapBackToDefaultRotation(false);
  }

  private void HideAllShipGeometry() {
    ShipGeometryUfo.SetActive(false);
    ShipGeometrySparrow.SetActive(false);
    ShipGeometryParrot.SetActive(false);
    ShipGeometryCrow.SetActive(false);
    ShipGeometryFalcon.SetActive(false);
    ShipGeometryCondor.SetActive(false);
  }

  /// <summary>
  /// The queues are created here, so the Report methods and FixedUpdate need Start to have run
  /// first.
  /// </summary>
  private void Start() {
    GameController.Instance.TouchControls.GearShift.onClick.AddListener(SwitchThrusterType);
    pendingSpeedLimitsToEnforce = new Queue<BodySpeedLimitData>();
    reportedWarpEnableDistances = new Queue<WarpEnableDistData>();

    SetUpParticleSystem();

    // Only the first load sets the flag, zeroes the stored positions and restores the saved
    // transform; later loads keep the current one.
    if (LevelManager.Instance.LoadedIntoFirstSolarSystem) {
      return;
    }

    LevelManager.Instance.LoadedIntoFirstSolarSystem = true;

    InventoryDataManager.BankedPlayerPosition = Vector3.zero;
    InventoryDataManager.FloatingOriginPlayerPosition = Vector3.zero;

    PositionAndRotation pos = SaveDataStore.LoadPlayerPosition();
    transform.position = pos.Position;
    transform.rotation = pos.Rotation;
  }

  /// <summary>
  /// Steering, countdowns and timers run before movement; particles, speedometer and limits read
  /// the velocity after movement.
  /// </summary>
  private void FixedUpdate() {
    if (targetBody != null) {
      ContinuousTarget();
    }

    // Slerps toward targetRotation and recouples the camera once within 1°; the flag clears only
    // when the rotation matches exactly or the lerp is off.
    if (lerpToRotation && gameObject.transform.rotation != targetRotation) {
      gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, targetRotation, Time.fixedDeltaTime * LOOK_SPEED);
      if (cameraGimbal.CameraIsRotationDecoupled && Mathf.Abs(Quaternion.Angle(gameObject.transform.rotation, targetRotation)) < 1f) {
        cameraGimbal.RecoupleRotationToPlayer();
      }
    } else {
      lerpToRotation = false;
    }

    // Reaches 0 five steps after the last disable call, and only then announces warp.
    if (enableWarpInFrames > 0) {
      enableWarpInFrames--;
      if (enableWarpInFrames == 0) {
        GameController.Instance.GearDiagram.SetDiagramType(GearDiagram.DiagramType.AllGearsAvailable);
        GameController.Instance.MakeUIMessage(
          "Warp drive enabled".Color(UIMessage.PURPLE),
          false
        );
      }
    }

    if (enableIonInFrames > 0) {
      enableIonInFrames--;
      if (enableIonInFrames == 0) {
        GameController.Instance.GearDiagram.SetDiagramType(GearDiagram.DiagramType.WarpNotAvailable);
        GameController.Instance.MakeUIMessage(
          "Ion drive enabled".Color(UIMessage.BLUE),
          false
        );
      }
    }

    // Counts the slowdown window down by one step.
    if (timeToApplyAdditionalDrag > 0) {
      timeToApplyAdditionalDrag -= Time.fixedDeltaTime;
    }

    // Atmosphere drag drops to 0 when its countdown runs out.
    if (timeToDisableAtmosphereDrag > 0) {
      timeToDisableAtmosphereDrag -= Time.fixedDeltaTime;
      if (timeToDisableAtmosphereDrag <= 0) {
        currentAtmosphereDrag = 0;
      }
    }

    if (autoBrakeTime > 0) {
      autoBrakeTime -= Time.fixedDeltaTime;
    }

    mainCamera.SetFOVBySpeed(rb.velocity.magnitude);
    StretchGeometryBySpeed(rb.velocity.magnitude);

    // Cleared before ApplyMovement so DecayCosmeticRotation knows which axes got input this step.
    addingCosmeticPitchRotation = false;
    addingCosmeticRollRotation = false;
    addingCosmeticYawRotation = false;

    // While paused or cancelled no input is read and velocity is forced to 0 every step.
    if (CancelledOrPausedMovement) {
      rb.velocity = Vector3.zero;
    } else {
      ApplyMovement();
    }

    DecayCosmeticRotation();
    ApplyCosmeticRotation();

    if (timeToSwitchToSpaceParticles > 0) {
      timeToSwitchToSpaceParticles -= Time.fixedDeltaTime;
      if (timeToSwitchToSpaceParticles <= 0) {
        SetParticleSystemType(ParticleSystemType.SpaceDust);
      }
    }

    // With space dust, particles appear above speed 100; with atmosphere, above 0.2.
    velocity = rb.velocity.magnitude;
    if (velocity > playerMinSpeedForParticleFx) {
      ShowParticles();
    } else {
      HideParticles();
    }

    UpdateParticleSystemDirection();
    UpdateParticleSystemSpeedAndAlpha();
    UpdateSpeedDisplay();
    IncludeWarpAudioIfAboveSpeedThreshold();

    // A speed limit reported this step takes the icon; the warp message updates only on steps
    // without one.
    if (!ApplyLowestPendingSpeedLimit()) {
      if (enableWarpInFrames != 0) {
        GameController.Instance.SetSpeedLimitIcon(SpeedLimitType.WarpDisabled);
      } else {
        GameController.Instance.SetSpeedLimitIcon(SpeedLimitType.None);
      }
      DisplayWarpEnableDist();
    }
  }

  private void Awake() {
    // Runs before Start, so rb and Instance are ready when other objects start.
    Instance = GetComponent<PlayerShip>();
    rb = GetComponent<Rigidbody>();
  }

  /// <summary>
  /// Applies thrust along the facing, then pitch, yaw and roll in that order about the ship's local
  /// axes, then adds tilt, the speed cap and drag.
  /// </summary>
  private void ApplyMovement() {
    float thrust = GetThrust();
    rb.AddForce(transform.forward * thrust);

    float pitchChange = GetPitchChange();
    transform.Rotate(new Vector3(1, 0, 0), pitchChange);
    float yawChange = GetYawChange();
    transform.Rotate(new Vector3(0, 1, 0), yawChange);
    float rollChange = GetRollChange();
    transform.Rotate(new Vector3(0, 0, 1), rollChange);

    // Input is clamped to ±1 before driving the tilt, so a large step change gives no more than
    // full tilt.
    if (pitchChange != 0) {
      AddCosmeticPitchRotation(Mathf.Clamp(pitchChange, -1f, 1f));
    }

    // Yaw also banks the model: roll at 0.85 time scale and 0.6 of its 36° range, so up to 21.6°.
    if (yawChange != 0) {
      AddCosmeticRollRotation(Mathf.Clamp(yawChange, -1f, 1f), 0.85f, 0.6f);
      AddCosmeticYawRotation(Mathf.Clamp(yawChange, -1f, 1f));
    }

    if (rollChange != 0) {
      AddCosmeticRollRotation(-Mathf.Clamp(rollChange, -1f, 1f));
    }

    // For example 700000 is scaled by 600000/700000, leaving 600000 in the same direction.
    if (rb.velocity.magnitude > GLOBAL_MAX_SPEED) {
      rb.velocity *= (GLOBAL_MAX_SPEED / rb.velocity.magnitude);
    }

    // GetArtificialDrag may also clamp velocity and reads brake input, so it runs after thrust.
    rb.drag = GetArtificialDrag();
  }

  /// <summary>
  /// Emission stays on while the object is inactive until ShowParticles activates it.
  /// </summary>
  private void SetUpParticleSystem() {
    dustParticleSystemEM = dustParticleSystem.emission;
    dustParticleSystemEM.enabled = true;
    UpdateParticleSystemSpeedAndAlpha();
    SetParticleSystemType(ParticleSystemType.SpaceDust);
    dustParticleSystem.gameObject.SetActive(false);
  }

  /// <summary>
  /// Space dust maps player speed 100..25001 onto particle speed 3..40 and resets the colour to
  /// white; atmosphere maps 0.2..50 onto 6..12.
  /// </summary>
  private void SetParticleSystemType(ParticleSystemType type) {
    switch (type) {
      case ParticleSystemType.Atmosphere:
        particlesMinSpeed = 6f;
        particlesMaxSpeed = 12f;
        playerMaxSpeedForParticleFx = 50f;
        playerMinSpeedForParticleFx = 0.2f;
        dustParticleSystemEM.rate = 200f;
        break;
      case ParticleSystemType.SpaceDust:
        particlesMinSpeed = 3f;
        particlesMaxSpeed = 40f;
        playerMaxSpeedForParticleFx = 25000f + 1;
        playerMinSpeedForParticleFx = 100f;
        particleColor = Color.white;
        dustParticleSystemEM.rate = 50f;
        break;
    }
  }

  private void HideParticles() {
    if (!dustParticleSystem.gameObject.activeSelf) {
      return;
    }

    dustParticleSystem.gameObject.SetActive(false);
  }

  /// <summary>
  /// In low graphics mode the particles never show.
  /// </summary>
  private void ShowParticles() {
    if (!SettingsDataStore.HighGraphicsMode) {
      return;
    }

    dustParticleSystem.gameObject.SetActive(true);
  }

  /// <summary>
  /// With space dust at speed 12550.5, fraction is 0.5, so particles move at 21.5 with alpha 0.5;
  /// existing particles are rescaled as well so the change shows at once.
  /// </summary>
  private void UpdateParticleSystemSpeedAndAlpha() {
    if (!SettingsDataStore.HighGraphicsMode) {
      HideParticles();
      return;
    }

    float fraction = Mathf.InverseLerp(playerMinSpeedForParticleFx, playerMaxSpeedForParticleFx, velocity);
    float newSpeed = Mathf.Lerp(particlesMinSpeed, particlesMaxSpeed, fraction);
    dustParticleSystem.startSpeed = newSpeed;

    // Array sized to the live count so every existing particle is copied and written back.
    ParticleSystem.Particle[] particles = new ParticleSystem.Particle[dustParticleSystem.particleCount];
    dustParticleSystem.GetParticles(particles);
    for (int i = 0; i < particles.Length; ++i) {
      particles[i].velocity = particles[i].velocity.normalized * newSpeed;
    }
    dustParticleSystem.SetParticles(particles, particles.Length);

    Color color = particleColor;
    color.a = fraction;
    dustParticleSystem.startColor = color;
  }

  /// <summary>
  /// Places the system ahead along the velocity and faces it to the ship; at zero velocity
  /// normalized gives a zero vector and the system sits on the ship.
  /// </summary>
  private void UpdateParticleSystemDirection() {
    if (!SettingsDataStore.HighGraphicsMode) {
      HideParticles();
      return;
    }

    Vector3 offset = rb.velocity.normalized * PARTICLE_SYSTEM_DISTANCE_FROM_SHIP;
    dustParticleSystem.transform.position = gameObject.transform.position + offset;
    dustParticleSystem.transform.LookAt(gameObject.transform);
  }

  /// <summary>
  /// Eases yaw tilt 4% of the way toward magnitude*14°*scale per call; from 0 with magnitude 1 the
  /// first step adds 0.56°.
  /// </summary>
  private void AddCosmeticYawRotation(float magnitude, float timeScale = 1f, float maxRotationScale = 1f) {
    addingCosmeticYawRotation = true;
    float maxRotation = 14f * maxRotationScale;
    float adjustTo = magnitude * maxRotation;
    cosmeticYawRotation += (adjustTo - cosmeticYawRotation) * 0.04f * timeScale;
  }

  /// <summary>
  /// Same easing for roll: 5.5% per call toward up to 36°.
  /// </summary>
  private void AddCosmeticRollRotation(float magnitude, float timeScale = 1f, float maxRotationScale = 1f) {
    addingCosmeticRollRotation = true;
    float maxRotation = 36f * maxRotationScale;
    float adjustTo = magnitude * maxRotation;
    cosmeticRollRotation += (adjustTo - cosmeticRollRotation) * 0.055f * timeScale;
  }

  /// <summary>
  /// Pitch tilt is inverted and eases 1.9% per call toward up to 22°.
  /// </summary>
  private void AddCosmeticPitchRotation(float magnitude, float timeScale = 1f, float maxRotationScale = 1f) {
    addingCosmeticPitchRotation = true;
    float maxRotation = 22f * maxRotationScale;
    float adjustTo = -magnitude * maxRotation;
    cosmeticPitchRotation += (adjustTo - cosmeticPitchRotation) * 0.019f * timeScale;
  }

  /// <summary>
  /// Only axes without input this step decay.
  /// </summary>
  private void DecayCosmeticRotation() {
    if (!addingCosmeticPitchRotation && cosmeticPitchRotation != 0) {
      DecayCosmeticPitchRotation();
    }
    if (!addingCosmeticYawRotation && cosmeticYawRotation != 0) {
      DecayCosmeticYawRotation();
    }
    if (!addingCosmeticRollRotation && cosmeticRollRotation != 0) {
      DecayCosmeticRollRotation();
    }
  }

  /// <summary>
  /// Shrinks by 5% per step and snaps to 0 below 0.1; from 10° that takes about 90 steps.
  /// </summary>
  private void DecayCosmeticPitchRotation() {
    if (Mathf.Abs(cosmeticPitchRotation) < 0.1) {
      cosmeticPitchRotation = 0;
    }
    cosmeticPitchRotation *= 0.95f;
  }

  private void DecayCosmeticYawRotation() {
    if (Mathf.Abs(cosmeticYawRotation) < 0.1) {
      cosmeticYawRotation = 0;
    }
    cosmeticYawRotation *= 0.95f;
  }

  private void DecayCosmeticRollRotation() {
    if (Mathf.Abs(cosmeticRollRotation) < 0.1) {
      cosmeticRollRotation = 0;
    }
    cosmeticRollRotation *= 0.95f;
  }

  /// <summary>
  /// The pivot's yaw rests at -180°, with the tilts added on each axis.
  /// </summary>
  private void ApplyCosmeticRotation() {
    shipRotationPivot.transform.localEulerAngles = new Vector3(
      cosmeticPitchRotation,
      -180f + cosmeticYawRotation,
      cosmeticRollRotation
    );
  }

  /// <summary>
  /// The speedometer keeps its last reading while paused.
  /// </summary>
  private void UpdateSpeedDisplay() {
    if (PausedMovement) {
      return;
    }

    GameController.Instance.Speedometer.UpdateDisplay(velocity);
  }

  /// <summary>
  /// Returns the drag for this step: 9 in a warp-disable window above 1600, otherwise braking drag
  /// plus atmosphere drag, or atmosphere drag alone.
  /// </summary>
  private float GetArtificialDrag() {
    if (Utilities.DebugGetKey("left shift") || GameController.Instance.TouchControls.Brake.IsHeld) {
      GameController.Instance.DisableAutopilot();
    }

    // For body limits both speeds equal the limit, so velocity above it is clamped straight to it;
    // for warp-disable, above 1600 it is clamped to 100000 and gets drag 9.
    if (timeToApplyAdditionalDrag > 0) {
      if (rb.velocity.magnitude > maxInitialSpeed && !CheatNoSpeedLimits) {
        if (rb.velocity.magnitude > topSpeedForSlowdown) {
          rb.velocity *= (topSpeedForSlowdown / rb.velocity.magnitude);
        }

        if (useSlowDownMessageNear) {
          ManageAtmosphereSlowdownMessage();
        }

        if (useHighDragForSlowdown) {
          return 9f;
        }
      }
    }

    // Braking shows on the speedometer and adds 6 times brakeDragMultiplier to any atmosphere
    // drag.
    if (Utilities.DebugGetKey("left shift") || GameController.Instance.TouchControls.Brake.IsHeld || autoBrakeTime > 0) {
      GameController.Instance.Speedometer.UpdateBrakingDisplay(true);
      return ARTIFICIAL_DRAG_COEFF * brakeDragMultiplier + currentAtmosphereDrag;
    } else {
      GameController.Instance.Speedometer.UpdateBrakingDisplay(false);
      return currentAtmosphereDrag;
    }
  }

  /// <summary>
  /// Handles gear changes first, so the thrust below uses this step's gear.
  /// </summary>
  private float GetThrust() {
    GetThrusterType();

    bool thrustForwardPressed = Utilities.DebugGetKey("w") || GameController.Instance.TouchControls.ThrustPos.IsHeld;
    bool thrustReversePressed = Utilities.DebugGetKey("s") || GameController.Instance.TouchControls.ThrustNeg.IsHeld;

    if (thrustForwardPressed || thrustReversePressed) {
      GameController.Instance.DisableAutopilot();
    }

    // Autofly thrusts forward even without input.
    if (thrustForwardPressed || autofly) {
      ComputeAndPlayThrustAudio();

      // On the first step of warp thrust below 25000, the old velocity is dropped so the ship
      // starts from rest along its facing.
      if (!applyingForwardThrust && thrusterType == ThrusterType.WarpDrive) {
        if (rb.velocity.magnitude < THRESHOLD_VEL_TO_CANCEL_MOMENTUM_WHEN_STARTING_WARP) {
          rb.velocity = Vector3.zero;
        }
      }

      applyingForwardThrust = true;
      // Autofly keeps the slerp toward the target; manual thrust cancels it.
      if (!autofly) {
        CancelLerpToRotation();
      }

      SetCurrentEngineEffectEnabled(true);

      // Regular gear, mass 1, ship multiplier 1, 0.02 s step: 20*0.7*1*0.02 = 0.28.
      return BASE_THRUST_REG * thrustMultiplier * CheatSpeedMultiplier * Time.fixedDeltaTime;
    }

    applyingForwardThrust = false;

    if (thrustReversePressed) {
      ComputeAndPlayThrustAudio();
      CancelLerpToRotation();

      SetCurrentEngineEffectEnabled(true, false);

      return -BASE_THRUST_REG_REVERSE * thrustMultiplier * CheatSpeedMultiplier * Time.fixedDeltaTime;
    }

    AudioManager.Instance.InterruptSFX(SFX.ThrustLoop);
    SetCurrentEngineEffectEnabled(false);
    return 0f;
  }

  /// <summary>
  /// Keyboard yaw takes precedence over the joystick; any yaw input drops the target and the slerp.
  /// </summary>
  private float GetYawChange() {
    if (Utilities.DebugGetKey("d")) {
      CancelLerpToRotation();
      CancelTarget(true);

      return SettingsDataStore.LookSensitivity * Time.fixedDeltaTime;
    } else if (Utilities.DebugGetKey("a")) {
      CancelLerpToRotation();
      CancelTarget(true);

      return -SettingsDataStore.LookSensitivity * Time.fixedDeltaTime;
    } else if (GameController.Instance.TouchControls.TouchJoystick.HasValue) {
      CancelLerpToRotation();
      CancelTarget(true);

      return SettingsDataStore.LookSensitivity * Time.fixedDeltaTime * GameController.Instance.TouchControls.TouchJoystick.GetXAxis();
    }

    return 0f;
  }

  /// <summary>
  /// Roll cancels the slerp but keeps the target.
  /// </summary>
  private float GetRollChange() {
    if (Utilities.DebugGetKey("e") || GameController.Instance.TouchControls.RollPos.IsHeld) {
      CancelLerpToRotation();

      return -SettingsDataStore.LookSensitivity * Time.fixedDeltaTime;
    } else if (Utilities.DebugGetKey("q") || GameController.Instance.TouchControls.RollNeg.IsHeld) {
      CancelLerpToRotation();

      return SettingsDataStore.LookSensitivity * Time.fixedDeltaTime;
    }

    return 0f;
  }

  /// <summary>
  /// Pitch follows the same precedence and cancellation as yaw.
  /// </summary>
  private float GetPitchChange() {
    if (Utilities.DebugGetKey("r")) {
      CancelLerpToRotation();
      CancelTarget(true);

      return -SettingsDataStore.LookSensitivity * Time.fixedDeltaTime;
    } else if (Utilities.DebugGetKey("f")) {
      CancelLerpToRotation();
      CancelTarget(true);

      return SettingsDataStore.LookSensitivity * Time.fixedDeltaTime;
    } else if (GameController.Instance.TouchControls.TouchJoystick.HasValue) {
      CancelLerpToRotation();
      CancelTarget(true);

      return SettingsDataStore.LookSensitivity * Time.fixedDeltaTime * GameController.Instance.TouchControls.TouchJoystick.GetYAxis();
    }

    return 0f;
  }

  /// <summary>
  /// While the camera is rotation-decoupled, input leaves the slerp running.
  /// </summary>
  private void CancelLerpToRotation() {
    if (cameraGimbal.CameraIsRotationDecoupled) {
      return;
    }

    lerpToRotation = false;
  }

  /// <summary>
  /// Uses the report with the largest distance, compares it with the previous average to classify
  /// the trend, times how long the trend has held and shows, colours or hides the warp message.
  /// </summary>
  private void DisplayWarpEnableDist() {
    if (reportedWarpEnableDistances.Count > 0) {
      WarpEnableDistData data = reportedWarpEnableDistances.Dequeue();
      while (reportedWarpEnableDistances.Count > 0) {
        WarpEnableDistData newData = reportedWarpEnableDistances.Dequeue();
        if (newData.ActualDistance > data.ActualDistance) {
          data = newData;
        }
      }

      // The first report after a reset only seeds the average; trend and timer keep their values.
      if (previousWarpEnableDistAvg == null) {
        previousWarpEnableDistAvg = new FloatingAvg(5);
      } else {
        float distDelta = data.ActualDistance - previousWarpEnableDistAvg.GetAvg();
        bool changedState = false;
        if (distDelta < -SPEED_THRESHOLD_FOR_APPROACHING_WARP * Time.fixedDeltaTime) {
          changedState = warpEnableState != WarpEnableState.MovingCloserToEnable;
          warpEnableState = WarpEnableState.MovingCloserToEnable;
        } else if (distDelta > SPEED_THRESHOLD_FOR_APPROACHING_WARP * Time.fixedDeltaTime) {
          changedState = warpEnableState != WarpEnableState.MovingFartherFromEnable;
          warpEnableState = WarpEnableState.MovingFartherFromEnable;
        } else {
          changedState = warpEnableState != WarpEnableState.NotReallyMoving;
          warpEnableState = WarpEnableState.NotReallyMoving;
        }

        if (changedState) {
          timeInCurrentWarpEnableState = 0;
        } else {
          timeInCurrentWarpEnableState += Time.fixedDeltaTime;
        }
      }
      previousWarpEnableDistAvg.AddVal(data.ActualDistance);

      string color = UIMessage.DEFAULT;
      // After 0.7 s in one trend, approaching turns green, moving away turns red and, past 3.5 s
      // outside approaching, the message hides.
      if (timeInCurrentWarpEnableState > 0.7f) {
        if (warpEnableState == WarpEnableState.MovingCloserToEnable) {
          color = UIMessage.GREEN;
        } else {
          if (timeInCurrentWarpEnableState > 3.5f) {
            HideEnableWarpDistMessage();
            return;
          }
          if (warpEnableState == WarpEnableState.MovingFartherFromEnable) {
            color = UIMessage.RED;
          }
        }
      }

      // A new message is only created after 0.7 s of approaching; an existing one is updated in
      // any trend.
      if (data.ShortDistance > 0) {
        string msg = "Enabling " + "warp drive".Color(UIMessage.PURPLE) + " in " +
          Utilities.FormatDistance(data.ShortDistance).Color(color);

        if (enableWarpDistMessage == null &&
            timeInCurrentWarpEnableState > 0.7f &&
            warpEnableState == WarpEnableState.MovingCloserToEnable) {
          enableWarpDistMessage = GameController.Instance.MakeUIMessage(msg, true);
        } else if (enableWarpDistMessage != null) {
          enableWarpDistMessage.UpdateText(msg, true);
        }
      }
    } else {
      HideEnableWarpDistMessage();
    }
  }

  /// <summary>
  /// Warp also adds the warp soundtrack layer each thrust step.
  /// </summary>
  private void ComputeAndPlayThrustAudio() {
    switch (thrusterType) {
      case ThrusterType.RegularThrusters:
        AudioManager.Instance.PlaySFX(SFX.ThrustLoop, false, volume: 0.7f, pitch: 0.6f);
        break;
      case ThrusterType.PowerThrusters:
        AudioManager.Instance.PlaySFX(SFX.ThrustLoop, false, volume: 0.85f, pitch: 0.75f);
        break;
      case ThrusterType.SubWarpDrive:
        AudioManager.Instance.PlaySFX(SFX.ThrustLoop, false, volume: 1f, pitch: 0.9f);
        break;
      case ThrusterType.WarpDrive:
        IncludeWarpAudio();
        AudioManager.Instance.PlaySFX(SFX.ThrustLoop, false, volume: 1.25f, pitch: 1f);
        break;
    }
  }

  /// <summary>
  /// Above 480000 the warp layer plays whatever the gear.
  /// </summary>
  private void IncludeWarpAudioIfAboveSpeedThreshold() {
    if (rb.velocity.magnitude > 480000f) {
      IncludeWarpAudio();
    }
  }

  private void IncludeWarpAudio() {
    AudioManager.Instance.IncludeSoundtrackLayer(Music.Warp, 2, 1.5f, 7f);
  }

  /// <summary>
  /// Resets trend tracking only when a message existed, so the next one starts from a fresh
  /// average.
  /// </summary>
  private void HideEnableWarpDistMessage() {
    if (enableWarpDistMessage != null) {
      enableWarpDistMessage.HideEarly();
      enableWarpDistMessage = null;
      previousWarpEnableDistAvg = null;
      timeInCurrentWarpEnableState = 0f;
      warpEnableState = WarpEnableState.NotReallyMoving;
    }
  }

  /// <summary>
  /// With reports of 300 and 150 in one step, only 150 is enforced; returns false when nothing was
  /// reported.
  /// </summary>
  private bool ApplyLowestPendingSpeedLimit() {
    if (pendingSpeedLimitsToEnforce.Count > 0) {
      BodySpeedLimitData data = pendingSpeedLimitsToEnforce.Dequeue();

      while (pendingSpeedLimitsToEnforce.Count > 0) {
        BodySpeedLimitData newData = pendingSpeedLimitsToEnforce.Dequeue();
        if (newData.SpeedLimit < data.SpeedLimit) {
          data = newData;
        }
      }

      EnforceSpeedLimitNearBody(data.Body, data.SpeedLimit, data.UseAltMessage);
      GameController.Instance.SetSpeedLimitIcon(data.UseAltMessage ? SpeedLimitType.AtmosphereLimited : SpeedLimitType.Limited);
      return true;
    }

    return false;
  }

  /// <summary>
  /// Opens a 1.5 s window with both speeds at the limit and no high drag, so velocity is clamped to
  /// the limit.
  /// </summary>
  private void EnforceSpeedLimitNearBody(CelestialBody body, float topSpeed, bool useAltMessage) {
    slowDownNearBody = body;
    useAltSlowDownMessageNear = useAltMessage;
    useSlowDownMessageNear = true;
    timeToApplyAdditionalDrag = ARTIFICIAL_DRAG_NEAR_PLANET_TIME;
    maxInitialSpeed = topSpeed;
    topSpeedForSlowdown = topSpeed;
    useHighDragForSlowdown = false;

    ManageAtmosphereSlowdownMessage();

    // Wing trails only react in an atmosphere whose body allows them.
    if (useAltMessage && body.ShowShipWingTrailsInAtmosphere) {
      activeShipWingTrails.ForEach(trail => {
        trail.NotifyThatShipIsInAtmosphere(topSpeed);
      });
    }
  }

  /// <summary>
  /// Shows the slowdown messages once speed reaches the limit by integer compare, or formats to the
  /// same text as it.
  /// </summary>
  private void ManageAtmosphereSlowdownMessage() {
    if ((int)rb.velocity.magnitude >= (int)topSpeedForSlowdown ||
      (Utilities.FormatDistance(rb.velocity.magnitude) == Utilities.FormatDistance(topSpeedForSlowdown))) {
      string bodyNameText = slowDownNearBody.Discovered ? slowDownNearBody.Name.Color(UIMessage.BLUE) : "???".Color(UIMessage.ORANGE);
      // Atmosphere limits end with " in atmosphere)" or just ")" for very small bodies; other
      // limits name the body, or "???" when undiscovered.
      string endOfLine = useAltSlowDownMessageNear ? (slowDownNearBody.VerySmallBody ? ")" : " in atmosphere)") : (" near " + (bodyNameText) + ")");

      // Both messages are created together once, then only updated.
      if (slowDownMessageNear == null) {
        slowDownMessageNear = GameController.Instance.MakeUIMessage(
          "<color=" + UIMessage.ORANGE + ">Auto slowdown</color>", false, true
        );
        slowDownMessageNear2 = GameController.Instance.MakeUIMessage(
          "(Max: ~" + Utilities.FormatDistance(topSpeedForSlowdown) + "/s~" + endOfLine, false, true
        );
      } else {
        slowDownMessageNear.UpdateText("<color=" + UIMessage.ORANGE + ">Auto slowdown</color>");
        slowDownMessageNear2.UpdateText("(Max: ~" + Utilities.FormatDistance(topSpeedForSlowdown) + "/s~" + endOfLine);
      }
    }
  }

  /// <summary>
  /// Turns the ship to face the target to read the rotation, then restores it, so only the slerp
  /// moves the ship.
  /// </summary>
  private void ContinuousTarget() {
    Quaternion currentRotation = transform.rotation;
    transform.LookAt(targetBody.BodyGeometry.transform.position, transform.up);
    targetRotation = transform.rotation;
    transform.rotation = currentRotation;
    lerpToRotation = true;
  }

  /// <summary>
  /// Disables the autopilot even with no target; the cancel animation only plays when asked and the
  /// player is beyond the diamond's show distance.
  /// </summary>
  private void CancelTarget(bool animate = false) {
    GameController.Instance.DisableAutopilot();
    if (targetBody != null) {
      CelestialBodyTargetDiamond diamond = targetBody.TargetDiamond;
      targetBody = null;
      if (animate && diamond.PlayerIsFartherThanShowTargetDistance) {
        GameController.Instance.AnimateTargetCancelledText();
      }
    }
  }

  /// <summary>
  /// Autofly takes the fastest unlocked gear each step and blocks manual switching.
  /// </summary>
  private void GetThrusterType() {
    if (autofly) {
      SetToFastestAvailableThrusterType();
      return;
    }

    if (Utilities.DebugGetKeyDown("tab")) {
      SwitchThrusterType();
    }
  }

  /// <summary>
  /// Only the current gear's trail is toggled; forwardThrust false is used for reverse thrust.
  /// </summary>
  private void SetCurrentEngineEffectEnabled(bool enabled, bool forwardThrust = true) {
    switch (thrusterType) {
      case ThrusterType.RegularThrusters:
        if (enabled) {
          regTrail.Enable(forwardThrust);
        } else {
          regTrail.Disable();
        }
        break;
      case ThrusterType.PowerThrusters:
        if (enabled) {
          powerTrail.Enable(forwardThrust);
        } else {
          powerTrail.Disable();
        }
        break;
      case ThrusterType.SubWarpDrive:
        if (enabled) {
          subWarpTrail.Enable(forwardThrust);
        } else {
          subWarpTrail.Disable();
        }
        break;
      case ThrusterType.WarpDrive:
        if (enabled) {
          warpTrail.Enable(forwardThrust);
        } else {
          warpTrail.Disable();
        }
        break;
    }
  }

  /// <summary>
  /// Warp if unlocked, else SubWarpDrive if unlocked, else PowerThrusters.
  /// </summary>
  private void SetToFastestAvailableThrusterType() {
    if (enableWarpInFrames == 0) {
      SetThrusterType(ThrusterType.WarpDrive);
    } else if (enableIonInFrames == 0) {
      SetThrusterType(ThrusterType.SubWarpDrive);
    } else {
      SetThrusterType(ThrusterType.PowerThrusters);
    }
  }

  /// <summary>
  /// Cycles Regular, Power, SubWarp, Warp and back; a locked gear sends the cycle back to Regular.
  /// </summary>
  private void SwitchThrusterType() {
    if (autofly) {
      return;
    }

    switch (thrusterType) {
      case ThrusterType.RegularThrusters:
        SetThrusterType(ThrusterType.PowerThrusters);
        break;
      case ThrusterType.PowerThrusters:
        if (enableIonInFrames == 0) {
          SetThrusterType(ThrusterType.SubWarpDrive);
        } else {
          SetThrusterType(ThrusterType.RegularThrusters);
        }
        break;
      case ThrusterType.SubWarpDrive:
        if (enableWarpInFrames == 0) {
          SetThrusterType(ThrusterType.WarpDrive);
        } else {
          SetThrusterType(ThrusterType.RegularThrusters);
        }
        break;
      case ThrusterType.WarpDrive:
        SetThrusterType(ThrusterType.RegularThrusters);
        break;
    }
  }

  /// <summary>
  /// Stretches only above 20000; at 260000 the fraction is 0.5, giving a z scale of 1.15.
  /// </summary>
  private void StretchGeometryBySpeed(float speed) {
    float zScale = 1;

    if (speed > 20000f) {
      float fraction = Mathf.InverseLerp(20000f, 500000f, speed);
      zScale = Mathf.Lerp(1, MAX_LENGTH_DURING_WARP, fraction);
    }

    Vector3 currentScale = shipGeometryContainer.transform.localScale;
    currentScale.z = zScale;
    shipGeometryContainer.transform.localScale = currentScale;
  }
}
