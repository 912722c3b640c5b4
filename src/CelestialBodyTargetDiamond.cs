/*
 * Draws an on-screen diamond marker for one celestial body and lets the player target it by
 * clicking. Initialize shows only the image variant matching the given emphasis and wires the
 * autopilot button. The marker stays alive only while ShowAtCoords keeps being called; after a few
 * frames without a call, Update destroys it. Each frame Update reads clicks, recomputes whether
 * this body is the current target, and redraws only when that state or the discovered state
 * changes, or every frame while targeted.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CelestialBodyTargetDiamond : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    public enum Emphasis { Weak, Regular, Strong };

    [SerializeField] private CelestialBodyTargetDiamondImage strongImage;
    [SerializeField] private CelestialBodyTargetDiamondImage regImage;
    [SerializeField] private CelestialBodyTargetDiamondImage weakImage;
    [SerializeField] private Text nameText;
    [SerializeField] private Text distanceText;
    [SerializeField] private Canvas textCanvas;
    [SerializeField] private Button autopilotButton;
    [SerializeField] private FTUEWaypointArrow ftueArrow;

    private CelestialBody body;
    private float distance;
    private CelestialBodyTargetDiamondImage img;
    private int hideInFrames;
    private bool visible;
    private bool mouseOver;
    private bool isTargeted;
    private bool displayingAsTargeted;
    private bool displayingAsDiscovered;

    /// <summary>
    /// The targeted highlight only applies once the player is at or beyond the body's show-target
    /// distance.
    /// </summary>
    public bool PlayerIsFartherThanShowTargetDistance {
        get {
            return body.DistanceToPlayer >= body.ShowTargetDistance;
        }
    }

    public void Initialize(Emphasis emphasis, CelestialBody body) {
        this.body = body;
        img = GetTargetImage(emphasis);

        strongImage.gameObject.SetActive(false);
        regImage.gameObject.SetActive(false);
        weakImage.gameObject.SetActive(false);
        img.gameObject.SetActive(true);

        UpdateAppearance();
        // The lambda captures the body passed in, so the button always autopilots to this marker's
        // body.
        autopilotButton.SetAction(() => {
            GameController.Instance.EnableAutopilot(body);
        });
    }

    public void ShowAtCoords(Vector2 screenCoords, float distance) {
        // Read and cleared by Update, which restarts the hide countdown.
        visible = true;
        this.distance = distance;
        gameObject.transform.position = screenCoords;
    }

    public void OnPointerEnter(PointerEventData evt) {
        this.mouseOver = true;
    }

    public void OnPointerExit(PointerEventData evt) {
        this.mouseOver = false;
    }

    private void Update() {
        // Hover comes from the pointer events, but the click itself is read from the left mouse
        // button in Update.
        if (mouseOver && Input.GetMouseButtonDown(0)) {
            AudioManager.Instance.PlaySFX(SFX.ButtonClick);
            PlayerShip.Instance.SetTarget(body);
        }

        isTargeted = PlayerShip.Instance.GetCurrentTarget() == body && PlayerIsFartherThanShowTargetDistance;

        // While targeted, the marker redraws every frame so the distance text follows the latest
        // ShowAtCoords value; losing the target clears the highlight once, and a newly discovered
        // body swaps its icon once.
        if (isTargeted) {
            UpdateAppearance();
        } else if (!isTargeted && displayingAsTargeted) {
            UpdateAppearance();
        } else if (body.Discovered && !displayingAsDiscovered) {
            UpdateAppearance();
        }

        if (GameController.Instance.FTUEWaypointArrowIsShowing) {
            ftueArrow.SetHidden(true);
        } else {
            ftueArrow.SetHidden(isTargeted);
        }

        // Since hideInFrames starts at 0, a marker with no ShowAtCoords call before its first
        // Update is destroyed at once; otherwise a call sets it to 5 and it counts down 4, 3, 2,
        // 1, 0 over the next frames and is destroyed on the sixth frame without a call.
        if (visible) {
            hideInFrames = 5;
            visible = false;
        } else if (hideInFrames > 0) {
            hideInFrames--;
        } else if (hideInFrames == 0) {
            Destroy(gameObject);
        }
    }

    private void UpdateAppearance() {
        // Unity overloads == so a destroyed component compares equal to null; this stops redraws
        // on a destroyed marker.
        if (this == null || img == null) return;
        img.SetUseDiscoveredIcon(body.Discovered);
        displayingAsDiscovered = body.Discovered;

        if (isTargeted) {
            img.SetUseTargetedColor();
            UpdateTextDisplay(true, getTargetNameText(), getTargetDistanceText());
            displayingAsTargeted = true;
        } else {
            img.SetUseDefaultColor();
            UpdateTextDisplay(false);
            displayingAsTargeted = false;
        }
    }

    /// <summary>
    /// The default empty strings clear the hidden texts.
    /// </summary>
    private void UpdateTextDisplay(bool active, string nameStr = "", string distStr = "") {
        nameText.gameObject.SetActive(active);
        distanceText.gameObject.SetActive(active);

        nameText.text = Utilities.FormatMessageForUI(nameStr);
        distanceText.text = Utilities.FormatMessageForUI(distStr);
    }

    private CelestialBodyTargetDiamondImage GetTargetImage(Emphasis emph) {
        switch (emph) {
            case Emphasis.Weak: return weakImage;
            case Emphasis.Regular: return regImage;
            case Emphasis.Strong: return strongImage;
            // Any value outside the enum falls back to the weak image.
            default: return weakImage;
        }
    }

    private string getTargetNameText() {
        // Undiscovered bodies show an orange "???" with no targeted text after it.
        string name = body.Discovered ? body.Name.Color(UIMessage.BLUE) : "???".Color(UIMessage.ORANGE);
        if (body.Discovered) {
            return name + " (" + body.TargetedText + ")";
        } else {
            return name;
        }
    }

    private string getTargetDistanceText() {
        return Utilities.FormatDistance(this.distance).LowercaseWrap();
    }

    private void Start() {
        textCanvas.sortingOrder += 1;
        textCanvas.sortingOrder -= 1;
    }

}
