/*
 * Each physics step, this component measures how far the player ship is from the body's surface
 * and acts on distance bands. Inside gravityDistance it handles discovery, gravity and the
 * approach message. Near InteractDistance plus a margin it blocks warp. Inside interactDistance ×
 * INTERACT_SCALE_FACTOR it applies speed limits and atmosphere effects. At InteractDistance it
 * opens the trade view. FixedUpdate writes DistanceToPlayer, and Update reads it to place the
 * on-screen target diamond, so the diamond uses the last physics step's value. Discovery is saved
 * per reference string and grants XP and achievement progress when it first succeeds.
 */
using UnityEngine;

public class CelestialBody : MonoBehaviour {

	public enum InteractingMessage {
		Landing,
		Docking,
		Scanning,
		Communicating
	}

	public enum TargetedMessage {
		Friendly,
		Uninhabited,
		Artifact,
		Primitive,
	}

	/// <summary>
	/// Static, so setting it removes the pull of every body at once; FixedUpdate checks it before
	/// applying any gravity force.
	/// </summary>
	public static bool CheatNoGravity = false;

	[SerializeField] TradingEntity tradingEntity;
	[SerializeField] GameObject bodyGeometry;

	[Header("Name & Descriptions")]
	[SerializeField] string bodyName;
	[SerializeField] string reference;
	[SerializeField] string bodyDescription;
	[SerializeField] InteractingMessage interactingText;
	[SerializeField] TargetedMessage targetedMessage;

	[Header("Physical Properties")]
	[SerializeField] float mass;
	[SerializeField] bool isStar;
	[SerializeField] bool isMoon;
	[SerializeField] bool isPlanet;
	[SerializeField] bool verySmallBody;
	[SerializeField] float gravityDistance;
	[SerializeField] float interactDistance;
	[SerializeField] float showTargetDistance; // np longer includes planet radius
	[SerializeField] float topSpeedInAirspace;
	/// <summary>
	/// Picks the XP tier in Discover and the container the diamond is parented under. It also
	/// decides whether the diamond is skipped beyond 300000 units, which happens only for Weak and
	/// Regular.
	/// </summary>
	[SerializeField] CelestialBodyTargetDiamond.Emphasis targetDiamondEmphasis;

	[Header("Atmosphere")]
	[SerializeField] bool hasAtmosphereColor;
	[SerializeField] bool hasParticleAtmosphere;
	[SerializeField] bool showShipWingTrailsInAtmosphere;
	[SerializeField] Color atmosphereColor;
	[SerializeField] bool hasAlternateParticleColor;
	[SerializeField] Color atmosphereParticleColor;
	[SerializeField] float atmosphereDrag;
	[SerializeField] bool disableIonDriveInAtmosphere;

	[Header("Music")]
	[SerializeField] bool hasMusic;
	[SerializeField] Music music;

	[Header("Star Chart Descriptor")]
	[SerializeField] CelestialBodyChartDescriptor chartDescriptor;

	/// <summary>
	/// Beyond these surface distances, Weak and Regular diamonds are not updated; Strong diamonds
	/// have no such cutoff.
	/// </summary>
	const float DISTANCE_TO_STOP_SHOWING_LOW_EMPH_TARGETS = 300000f;
	const float DISTANCE_TO_STOP_SHOWING_REG_EMPH_TARGETS = 300000f;
	const float AUTOPILOT_DISABLE_DIST = 100f;
	const float SCREEN_W_TO_HIDE_TARGET_RECT = 50f;
	/// <summary>
	/// This margin is added to InteractDistance to give the warp lockout radius; heading toward the
	/// body widens it from 8000 to 40000.
	/// </summary>
	const float NOT_FACING_WARP_DISABLE_DIST = 8000f;
	const float FACING_WARP_DISABLE_DIST = 40000f;
	/// <summary>
	/// When the ship is not heading toward the body, the outer speed-limit radius shrinks to 27% of
	/// gravityDistance.
	/// </summary>
	const float SPEED_LIMIT_DISTANCE_DISCOUNT_WHEN_NOT_FACING = 0.27f;
	const float MIN_INTERACT_DISTANCE = 0.1f;
	/// <summary>
	/// interactDistance times this gives the airspace radius used for speed limits, atmosphere and
	/// the clip plane; e.g. interactDistance 100 gives 1200.
	/// </summary>
	const float INTERACT_SCALE_FACTOR = 12f;

	bool hideTargetDiamond = false;
	CelestialBodyTargetDiamond targetDiamond;
	UIMessage tradingMessage;
	/// <summary>
	/// Holds every layer except SmallObject and Player, set in Awake and used by the occlusion
	/// raycast.
	/// </summary>
	int raycastLayerMask;

	/////////////
	// Getters //
	/////////////
	public InteractingMessage InteractingMessageType {
		get {
			return interactingText;
		}
	}
	public string InteractingText {
		get {
			switch (interactingText) {
			case InteractingMessage.Landing:
				return "Landing...";
			case InteractingMessage.Docking:
				return "Docking...";
			case InteractingMessage.Scanning:
				return "Scanning...";
			case InteractingMessage.Communicating:
				return "Communicating...";
			default:
				return "Landing...";
			}
		}
	}
	/// <summary>
	/// FixedUpdate joins the two pieces around the body name and distance, e.g. "Landing on" + " "
	/// + name + " in" + " ~distance~".
	/// </summary>
	public string[] ApproachTextFormatting {
		get {
			switch (interactingText) {
			case InteractingMessage.Landing:
				return new string[] {"Landing on", " in"};
			case InteractingMessage.Docking:
				return new string[] {"Docking with", " in"};
			case InteractingMessage.Scanning:
				return new string[] {"Scanning", " in"};
			case InteractingMessage.Communicating:
				return new string[] {"Communicating with", " in"};
			default:
				return new string[] {"Landing on", " in"};
			}
		}
	}
	/// <summary>
	/// This wording replaces the approach text when the ship is heading away or is still outside
	/// the message threshold; only Landing mentions the surface.
	/// </summary>
	public string[] DepartureTextFormatting {
		get {
			switch (interactingText) {
			case InteractingMessage.Landing:
				return new string[] { "Distance to surface of", ": "};
			case InteractingMessage.Docking:
				return new string[] { "Distance to", ": "};
			case InteractingMessage.Scanning:
				return new string[] { "Distance to", ": "};
			case InteractingMessage.Communicating:
				return new string[] { "Distance to", ": "};
			default:
				return new string[] { "Distance to", ": "};
			}
		}
	}
	public string TargetedText {
		get {
			switch (targetedMessage) {
			case TargetedMessage.Friendly:
				return "Friendly".Color(UIMessage.GREEN);
			case TargetedMessage.Uninhabited:
				return "Uninhabited".Color(UIMessage.ORANGE);
			case TargetedMessage.Artifact:
				return "Artifact".Color(UIMessage.ORANGE);
			case TargetedMessage.Primitive:
				return "Primitive".Color(UIMessage.RED);
			default:
				return string.Empty;
			}
		}
	}
	public bool Discovered { get; private set; }
	/// <summary>
	/// Center distance minus half the geometry's x scale, so it goes negative once the ship is
	/// inside that sphere.
	/// </summary>
	public float DistanceToPlayer { get; private set; }
	public bool Hidden { get; private set; }
	public CelestialBodyTargetDiamond TargetDiamond {
		get {
			return targetDiamond;
		}
	}
	public GameObject BodyGeometry {
		get {
			return bodyGeometry;
		}
	}

	public float ShowTargetDistance {
		get {
			return showTargetDistance;
		}
	}
	public bool VerySmallBody {
		get { return verySmallBody; }
	}
	public float TopSpeedInAirspace {
		get {
			return topSpeedInAirspace;
		}
	}
	public bool ShowShipWingTrailsInAtmosphere {
		get {
			return showShipWingTrailsInAtmosphere;
		}
	}
	public int RaycastLayerMask {
		get {
			return raycastLayerMask;
		}
	}
	/// <summary>
	/// Clamped to at least 0.1, with a warning logged on every read below that. Some checks in
	/// FixedUpdate read the raw interactDistance field instead, so those are not clamped.
	/// </summary>
	public float InteractDistance {
		get {
			if (interactDistance < MIN_INTERACT_DISTANCE ) {
				Debug.LogWarning("Warning: " + Name + " has an interact distance of " + interactDistance + " but the min is " + MIN_INTERACT_DISTANCE);
			}
			return Mathf.Max(interactDistance, MIN_INTERACT_DISTANCE);
		}
	}
	public string Reference {
		get { return this.reference; }
	}
	public string Name {
		get { return bodyName; }
	}
	public string DescriptionUnformatted {
		get { return bodyDescription; }
	}
	public string Description {
		get { 
			// Turns <br> tags into newlines before formatting; DescriptionUnformatted returns the
			// raw text.
			string s = bodyDescription.Replace("<br>", "\n");
			return Utilities.GetFormattedCelestialBodyDescription(s, true);
		}
	}
	public bool IsArtifact {
		get { return targetedMessage == TargetedMessage.Artifact; }
	}
	public bool IsPlanet {
		get { return isPlanet; }
	}
	public bool IsStar {
		get { return isStar; }
	}
	public float GravityDistance {
		get { return gravityDistance; }
	}
	public CelestialBodyChartDescriptor ChartDescriptor {
		get { return chartDescriptor; }
	}

	///////////////////
	// API and Logic //
	///////////////////
	public void SetActive(bool active) {
		// Hiding destroys the diamond, while showing only clears the flag, so the next
		// ShowTargetDiamond call builds a new one; Hidden is always the inverse of active.
		if (active) {
			this.UnhideTargetDiamond();
		}
		else {
			this.HideTargetDiamond();
		}
		this.Hidden = !active;
		gameObject.SetActive(active);
	}

	public void HideTargetDiamond() {
		// The reference turns null once Unity finishes destroying it, so a new diamond is made
		// only after the old one is gone.
		if (this.targetDiamond != null) {
			Destroy(this.targetDiamond.gameObject);
		}
		this.hideTargetDiamond = true;
	}

	public void UnhideTargetDiamond() {
		this.hideTargetDiamond = false;
	}

	/// <summary>
	/// The diamond is only updated while the ship is farther than showTargetDistance from the
	/// surface.
	/// </summary>
	public void DrawTargetDiamond() {
		if (hideTargetDiamond) {
			return;
		}
		if (DistanceToPlayer > this.showTargetDistance ) {
			ShowTargetDiamond(DistanceToPlayer);
		}
	}

	/// <summary>
	/// Returns true when the ship is at least 100 units from the surface, or when a different body
	/// is the current target. A null target or this body within 100 units gives false, and
	/// FixedUpdate then turns autopilot off.
	/// </summary>
	public bool AbleToSetAsAutopilotTargetConsideringOnlyDistance(CelestialBody playerTarget) {
		return DistanceToPlayer >= AUTOPILOT_DISABLE_DIST || 
			(playerTarget != null && playerTarget != this);
	}

	/// <summary>
	/// This editor hook is called by the chart descriptor; it is ignored in play mode, so the link
	/// does not change at runtime.
	/// </summary>
	public void UpdateChartDescriptorFromEditor(CelestialBodyChartDescriptor chartDescriptor) {
		if (Application.isPlaying) { 
			return;
		}
		this.chartDescriptor = chartDescriptor;
	}

	public void DebugDiscover() {
		// Only runs in debug builds, and still goes through Discover's checks, so an already
		// discovered body or the FTUECompleted gate can block it.
		if (!BuildSettings.DEBUG_BUILD) {
			return;
		}
		Utilities.LogWarning("Discovering " + this.name + " via a debug method.");
		Discover();
	}

	////////
	// FX //
	////////
	// Use this for initialization
	protected void Start () {
		// The saved flag is keyed by reference, so each body's reference must be unique and stay
		// the same across saves.
		this.Discovered = SaveDataStore.LoadDiscovered(this.reference);
		// Logs when interactDistance × 12 is at or above gravityDistance, e.g. 100 × 12 = 1200
		// against a gravityDistance of 1000.
		if (this.interactDistance * CelestialBody.INTERACT_SCALE_FACTOR >= this.gravityDistance) {
			Debug.LogWarning("Warning: " + this.Name + " has an interactDistance * INTERACT_SCALE_FACTOR less than its gravityDistance");
		}
	}

	void Awake() {
		// Inverting the mask of these two layers makes raycasts skip them, so the ship and small
		// objects never count as blocking the view.
		raycastLayerMask = ~(LayerMask.GetMask(new string[] { "SmallObject", "Player" }));
	}

	void Discover() {
		// FixedUpdate calls this on every step inside gravityDistance, so this check is what makes
		// discovery happen once per body.
		if (Discovered) {
			return;
		}
		// Before FTUECompleted, only the body with reference taranis can be discovered; other
		// bodies keep retrying each step and stay undiscovered.
		if (!GameController.Instance.FTUEController.FTUECompleted && this.Reference != "taranis") {
			return;
		}
		// Any emphasis outside these three cases leaves xp at 0.
		int xp = 0;
		switch (targetDiamondEmphasis) {
		case CelestialBodyTargetDiamond.Emphasis.Weak:
			xp = DesignConstants.XP_FOR_DISCOVERY_S;
			break;
		case CelestialBodyTargetDiamond.Emphasis.Regular:
			xp = DesignConstants.XP_FOR_DISCOVERY_M;
			break;
		case CelestialBodyTargetDiamond.Emphasis.Strong:
			xp = DesignConstants.XP_FOR_DISCOVERY_L; // planets r biggger
			break;
		}
		// The flag is set and saved before the XP and message work, so calls on later steps return
		// at the first check.
		Discovered = true;
		SaveDataStore.SaveDiscovered(this.reference, true);
		bool leveledUp = InventoryDataManager.GrantXP(xp);
		// The callback runs after the discover message: it shows the level-up modal if GrantXP
		// reported a level-up, then saves player data.
		GameController.Instance.ShowDiscoverMessage(this.bodyName, xp, false, () => {
			if (leveledUp) {
				GameController.Instance.SubviewController.ShowLevelUpModal();
			}
			SaveDataStore.SavePlayerData(true, GameController.Instance.MakeSaveUIMessage);
		});
		if (this.isMoon) {
			AchievementsHelper.AddProgress("discovered_a_moon", 1);
		}
		if (this.IsArtifact) {
			AchievementsHelper.AddProgress("discovered_an_artifact", 1);
		}
		if (GameController.Instance.Cache != null) {
			// An AND fold starting from true over the cached system; this body already counts as
			// discovered because the flag was set above.
			bool allBodiesInSystemAreDiscovered = GameController.Instance.Cache.AllBodiesInSystem.Fold<CelestialBody, bool>((body, acc) => {
				return acc && body.Discovered;
			}, true);
			if (allBodiesInSystemAreDiscovered) {
				AchievementsHelper.AddProgress(AchievementsHelper.GetDiscoveredEverythingRefForCurrentSystem(), 1);
			}
		}
		if (GameController.Instance.Cache != null) {
			bool allPlanetsInSystemAreDiscovered = GameController.Instance.Cache.AllPlanetsInSystem.Fold<CelestialBody, bool>((body, acc) => {
				return acc && body.Discovered;
			}, true);
			if (allPlanetsInSystemAreDiscovered) {
				AchievementsHelper.AddProgress(AchievementsHelper.GetDiscoveredAllPlanetsRefForCurrentSystem(), 1);
			}
		}
		// For taranis during the GearsAndWarp state, the game state moves to Landing 9.5 seconds
		// later.
		if (this.Reference == "taranis" && GameController.Instance.FTUEController.GameState == FTUEState.GearsAndWarp) {
			this.Schedule(9.5f, () => {
				GameController.Instance.FTUEController.SetGameState(FTUEState.Landing);
			});
		}
		ZalviDex.Log("Discovered", PairFactory.Make<string, object> ("reference", this.Reference));
	}

	void Update () {
		DrawTargetDiamond();
	}

	void FixedUpdate () {
		// While the player is being placed in a new system, the whole step is skipped and
		// DistanceToPlayer keeps its last value.
		if (LevelManager.Instance.PositioningPlayerInNewSolarSystem) {
			return;
		}

		bool toFaceThisCelestialBody = PlayerShip.Instance.VelocityFacing(this.transform);
		DistanceToPlayer = Vector3.Distance(PlayerShip.Instance.gameObject.transform.position, bodyGeometry.transform.position);
		// lossyScale.x is treated as a diameter; e.g. a center 5000 away with scale 2000 gives
		// DistanceToPlayer 4000.
		DistanceToPlayer -= bodyGeometry.transform.lossyScale.x * 0.5f;

		if (!AbleToSetAsAutopilotTargetConsideringOnlyDistance(PlayerShip.Instance.GetCurrentTarget())) {
			GameController.Instance.DisableAutopilot();
		}
		if (DistanceToPlayer < gravityDistance) {
			Discover();
		}

		float warpDisableDistance = toFaceThisCelestialBody ? FACING_WARP_DISABLE_DIST : NOT_FACING_WARP_DISABLE_DIST;
		// E.g. with InteractDistance 100 and the ship facing the body, warp is blocked below
		// 40100. distanceUntilWarp is how far the ship must still move out, and
		// maxDistanceFromBody uses the narrower 8000 margin.
		if (DistanceToPlayer < InteractDistance + warpDisableDistance) {
			PlayerShip.Instance.ArtificiallyDisableWarp();
			// ugly hax
			float distanceUntilWarp = InteractDistance + warpDisableDistance - DistanceToPlayer;
			float maxDistanceFromBody = InteractDistance + NOT_FACING_WARP_DISABLE_DIST - DistanceToPlayer;
			PlayerShip.Instance.ReportDistanceUntilWarpEnable(distanceUntilWarp, maxDistanceFromBody);

			// This is requested on every step while the ship is inside the band.
			if (this.hasMusic) {
				AudioManager.Instance.IncludeSoundtrackLayer(this.music, 1, delay: 3.5f, crossfadeDuration: 7);
			}
		}

		if (DistanceToPlayer < gravityDistance && !PlayerShip.Instance.CancelledOrPausedMovement && !CelestialBody.CheatNoGravity) {
			// Pull strength is mass divided by surface distance, e.g. mass 5000 at 250 units gives
			// 20, applied each physics step.
			float gravForce = (1/DistanceToPlayer) * mass;
			// This unit vector points from the ship toward the body center, so the force pulls the
			// ship in.
			Vector3 dirtyNormal = GetDirectionToPlayer();
			PlayerShip.Instance.GetComponent<Rigidbody>().AddForce(dirtyNormal * gravForce);
		}

		if (DistanceToPlayer <= InteractDistance && !PlayerShip.Instance.CancelledOrPausedMovement) {
			GameController.Instance.DisableAutopilot();

			// If the ship is inside the geometry sphere, the negative distance becomes extra
			// push-out distance.
			float shipOffset = DistanceToPlayer > 0 ? 0 : -DistanceToPlayer;
			float sizeShipOffsetMultiplier = verySmallBody ? 0.3f : 1;
			// Landing bodies add topSpeedInAirspace to the exit push, because 0.8 × 1.25 = 1;
			// other types add nothing.
			float timeSlush = interactingText == InteractingMessage.Landing ? topSpeedInAirspace * 0.8f * 1.25f /* 1.25 = 1/.8 which is the abort constant */: 0;
			// Negating the ship-to-body direction points away from the body. E.g. raw
			// interactDistance 10 on a normal-size Landing body with topSpeedInAirspace 50 gives
			// 10×13 + 0 + 50 = 180 units out.
			Vector3 playerExitDisplacement = GetDirectionToPlayer() * -(interactDistance * 13f * sizeShipOffsetMultiplier + shipOffset + timeSlush);
			bool isForbiddenArea = !GameController.Instance.FTUEController.FTUECompleted && this.Reference != "taranis";
			var showTradeAction = new UnityEngine.Events.UnityAction(() => {
				GameController.Instance.SubviewController.ShowTradeView(this, tradingEntity, playerExitDisplacement, isForbiddenArea);
			});
            // Landing bodies play the landing animation first, which calls showTradeAction; other
            // types open the trade view at once.
            if (interactingText == InteractingMessage.Landing)
            {
                PlayerShip.Instance.PlayShipLandingAnimation(showTradeAction);
            }
            else
            {
                showTradeAction();
            }
			// The approach message is dropped here; a new one is made if the ship later re-enters
			// the message band.
			if (tradingMessage != null) {
				tradingMessage.HideEarly();
				tradingMessage = null;
			}
		}

		// The message
		if (DistanceToPlayer > InteractDistance &&  DistanceToPlayer < gravityDistance) {
			// The threshold is the larger of twice InteractDistance and half of gravityDistance,
			// capped at gravityDistance; e.g. gravity 1000 and interact 100 give 500.
			float messageDisplayDistThreshold = Mathf.Min(gravityDistance, Mathf.Max(InteractDistance * 2f, gravityDistance / 2));
			// The ship counts as approaching only when it is heading toward the body and inside
			// that threshold; otherwise the departure wording is shown.
			bool isApproaching = PlayerShip.Instance.VelocityFacing(bodyGeometry.transform) && DistanceToPlayer < messageDisplayDistThreshold;
			string longStart = isApproaching ? ApproachTextFormatting[0] : DepartureTextFormatting[0];
			string longMiddle = isApproaching ? ApproachTextFormatting[1] : DepartureTextFormatting[1];
			// Undiscovered bodies show ??? in orange instead of their name.
			var bodyNameText = Discovered ? this.Name.Color (UIMessage.BLUE) : "???".Color (UIMessage.ORANGE);
			if (tradingMessage == null) {
				// The first message and its updates both subtract InteractDistance.
				tradingMessage = GameController.Instance.MakeUIMessage(longStart + " " + bodyNameText + longMiddle + " ~" + Utilities.FormatDistance(DistanceToPlayer - InteractDistance) + "~", false);
			}
			else {
				tradingMessage.UpdateText(longStart + " " + bodyNameText + longMiddle + " ~" + Utilities.FormatDistance(DistanceToPlayer - InteractDistance) + "~");
			}
		}
		else if (tradingMessage != null && DistanceToPlayer >= gravityDistance) {
			tradingMessage.HideEarly();
			tradingMessage = null;
		}


		// Hax hax real hax hacked hack slow down
		float distanceExtender = toFaceThisCelestialBody ? 1 : SPEED_LIMIT_DISTANCE_DISCOUNT_WHEN_NOT_FACING;
		// Inside the airspace radius (raw interactDistance × 12), the tight limit applies,
		// autopilot targeting this body stops, and the atmosphere effects run.
		if (DistanceToPlayer < interactDistance * CelestialBody.INTERACT_SCALE_FACTOR) {
			PlayerShip.Instance.ReportSpeedLimitNearBody(this, TopSpeedInAirspace, true);
			if (this == PlayerShip.Instance.GetCurrentTarget()) {
				GameController.Instance.DisableAutopilot();
			}
			if (disableIonDriveInAtmosphere) {
				PlayerShip.Instance.ArtificallyDisableIon();
			}
		if (hasAtmosphereColor) {
				// The tint rises from 0 at the airspace edge to full at half that radius; e.g.
				// radius 1200 and distance 900 give 1 − 0.5 = 0.5.
				float lerpFactor = 1f - Mathf.InverseLerp(interactDistance * CelestialBody.INTERACT_SCALE_FACTOR * 0.5f, interactDistance * CelestialBody.INTERACT_SCALE_FACTOR, DistanceToPlayer);
				GameController.Instance.ColorEffect.SetColorEffect(atmosphereColor, lerpFactor, false);
			}
			if (hasParticleAtmosphere) {
				Color particleColor = hasAlternateParticleColor ? atmosphereParticleColor : atmosphereColor;
				PlayerShip.Instance.SwitchToPlanetParticleSystem(particleColor);
			}
			if (atmosphereDrag > 0) {
				PlayerShip.Instance.SetAtmosphereDrag(atmosphereDrag);
			}
		}
		else if (DistanceToPlayer < gravityDistance * distanceExtender) {
			// Outside airspace the limit is eight times the airspace top speed, reported with
			// false.
			PlayerShip.Instance.ReportSpeedLimitNearBody(this, TopSpeedInAirspace * 8, false);
		}

		// Crunch the clipping plane
		if (DistanceToPlayer < Mathf.Max(gravityDistance / 2, interactDistance * INTERACT_SCALE_FACTOR)) {
			PlayerShip.Instance.MainCamera.SetMinClipPlane(verySmallBody);
		}
	}

	void ShowTargetDiamond(float distToPlayer) {
		// Each failed check returns without moving the diamond. When all checks pass, the diamond
		// is created on first use and placed at the body's screen point.
		if (this.targetDiamondEmphasis == CelestialBodyTargetDiamond.Emphasis.Weak && distToPlayer > DISTANCE_TO_STOP_SHOWING_LOW_EMPH_TARGETS) {
			return;
		}
		if (this.targetDiamondEmphasis == CelestialBodyTargetDiamond.Emphasis.Regular && distToPlayer > DISTANCE_TO_STOP_SHOWING_REG_EMPH_TARGETS) {
			return;
		}
		// Both the main and near-field cameras need a clear line of sight; a disabled camera
		// counts as clear.
		if (!ClearRaycastFromSelfToCamera(PlayerShip.Instance.MainCamera.Camera) || !ClearRaycastFromSelfToCamera(PlayerShip.Instance.NearFieldCamera.Camera)) {
			return;
		}
		if (targetDiamond == null) {
			this.targetDiamond = GameObject.Instantiate<CelestialBodyTargetDiamond>(GameController.Instance.TargetDiamondPrefab);
			this.targetDiamond.gameObject.transform.SetParent(
				GameController.Instance.TargetDiamondContainersByEmph[(int)this.targetDiamondEmphasis].transform, false);
			this.targetDiamond.Initialize(this.targetDiamondEmphasis, this);
		}
		// This projects the component's own transform, while the occlusion test uses
		// bodyGeometry's position.
		Vector3 where3d = PlayerShip.Instance.MainCamera.Camera.WorldToScreenPoint(this.transform.position);
		this.targetDiamond.ShowAtCoords(where3d, DistanceToPlayer);
	}

	// this is expensive
	bool ClearRaycastFromSelfToCamera(Camera cam) {
		if (!cam.enabled) {
			return true;
		}
		Vector3 screenPt = cam.WorldToScreenPoint(bodyGeometry.transform.position);
		// A z of zero or less means the body is behind the camera, and that counts as blocked.
		if (screenPt.z <= 0.0f) {
			return false;
		}
		Vector3 me = bodyGeometry.transform.position;
		Vector3 normalToCam = Vector3.Normalize(cam.transform.position - me);

		RaycastHit hit;
		// The ray is cast from the body center toward the camera. A hit blocks only when the hit
		// collider's transform is in front of the camera.
		if (Physics.Raycast(me, normalToCam, out hit, Mathf.Infinity, raycastLayerMask)) {
			if (cam.WorldToScreenPoint(hit.collider.transform.position).z > 0.0f) {
				return false;
			}
		}
		return true;
	}

	private Vector3 GetDirectionToPlayer() {
		// Unit vector from the player ship to the body center.
		return (bodyGeometry.transform.position - PlayerShip.Instance.gameObject.transform.position).normalized;
	}
}
