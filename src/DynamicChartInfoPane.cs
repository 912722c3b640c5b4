/*
 * Fills the star chart info panel for a selected body and decides which of the target and
 * autopilot buttons work. Initialize writes the name and description, then checks in order: too
 * close to autopilot, autopilot not yet allowed by the FTUE, a very small body in sight, any body
 * in sight, and finally out of sight. Only the last case blocks targeting; the first three leave
 * targeting on and turn autopilot off with a reason. Target and Autopilot close the star chart and
 * menu views before acting.
 */
using UnityEngine;
using UnityEngine.UI;

public class DynamicChartInfoPane : MonoBehaviour {

    [SerializeField, Header("Target Button")] private Button targetButton;
    [SerializeField] private GameObject targetButtonContent;
    [SerializeField] private GameObject targetButtonContentDisabled;

    [SerializeField, Header("Autopilot Button")] private Button autopilotButton;
    [SerializeField] private GameObject autopilotButtonContent;
    [SerializeField] private GameObject autopilotButtonContentDisabled;

    [SerializeField, Header("Target Info")] private Text targetName;
    [SerializeField] private Text targetDescription;
    [SerializeField] private GameObject unableToTargetMessageContainer;
    [SerializeField] private Text unableToTargetMessageText;

    public void Initialize(CelestialBody body) {
        IntitializeTargetInfo(body);

        // The first two checks skip line of sight, so such bodies stay targetable even when
        // hidden.
        if (!body.AbleToSetAsAutopilotTargetConsideringOnlyDistance(body)) {
            SetUpButtonsForAutopilotDisabled();
            targetButton.SetAction(() => Target(body));
            unableToTargetMessageText.text = "Unable to autopilot\n(target too close)";
        } else if (!GameController.Instance.FTUEController.AutopilotAllowed) {
            // player has not yet unlocked autopilot; still allow the player to target things
            SetUpButtonsForAutopilotDisabled();
            targetButton.SetAction(() => Target(body));
            unableToTargetMessageText.text = "Unable to autopilot\n(power thrusters not enabled)";
        } else if (body.VerySmallBody && BodyInLineOfSight(body)) {
            SetUpButtonsForAutopilotDisabled();
            targetButton.SetAction(() => Target(body));
            unableToTargetMessageText.text = "Unable to autopilot\n(object too small)";
        } else if (BodyInLineOfSight(body)) {
            SetButtonsEnabled(true);
            targetButton.SetAction(() => Target(body));
            autopilotButton.SetAction(() => Autopilot(body));
        } else {
            // No action is wired here; both buttons are made non-interactable.
            SetButtonsEnabled(false);
            unableToTargetMessageText.text = "Unable to target\n(not in line of sight)";
        }
    }

    public void SetActive(bool active) {
        gameObject.SetActive(active);
    }

    private void IntitializeTargetInfo(CelestialBody body) {
        targetName.text = body.Discovered ? body.Name.ToUpper() : "???";

        string bodyDescription = Utilities.GetFormattedCelestialBodyDescription(body.ChartDescriptor.Description, false);
        // The description appears only for discovered non-artifact bodies with non-empty text,
        // shown in gray with a trailing newline.
        string bodyDescriptionString = (body.Discovered && !string.IsNullOrEmpty(bodyDescription) && !body.IsArtifact) ? bodyDescription.Color(UIMessage.GRAY) + "\n" : string.Empty;
        string targetedTextString = body.Discovered ? body.TargetedText + "\n" : string.Empty;
        // The distance is always shown, even for undiscovered bodies.
        string distanceString = Utilities.FormatMessageForUI(Utilities.FormatDistance(body.DistanceToPlayer).LowercaseWrap());

        targetDescription.text = bodyDescriptionString + targetedTextString + distanceString;
    }

    private void Target(CelestialBody body) {
        GameController.Instance.SubviewController.CloseStarChartView();
        GameController.Instance.SubviewController.CloseMenuView();

        PlayerShip.Instance.SetTarget(body);
    }

    private void Autopilot(CelestialBody body) {
        GameController.Instance.SubviewController.CloseStarChartView();
        GameController.Instance.SubviewController.CloseMenuView();

        GameController.Instance.EnableAutopilot(body);
    }

    bool BodyInLineOfSight(CelestialBody body) {
        // Casts from the body toward the ship with no length limit, hitting only layers in the
        // body's mask.
        Vector3 origin = body.BodyGeometry.transform.position;
        Vector3 destination = PlayerShip.Instance.transform.position;
        Vector3 dir = Vector3.Normalize(destination - origin);
        RaycastHit hit;
        const float MAX_DISTANCE = Mathf.Infinity;

        bool hittingWall = Physics.Raycast(origin, dir, out hit, MAX_DISTANCE, body.RaycastLayerMask);

        // A hit blocks sight only when IsCBetweenAB accepts the hit collider's transform position
        // against body and ship; no hit counts as in sight.
        if (hittingWall && Utilities.IsCBetweenAB(origin, destination, hit.collider.transform.position)) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Each button's enabled and disabled content swap together, and the reason message is shown
    /// only while disabled.
    /// </summary>
    private void SetButtonsEnabled(bool enabled) {
        targetButton.interactable = enabled;
        autopilotButton.interactable = enabled;

        targetButtonContent.SetActive(enabled);
        autopilotButtonContent.SetActive(enabled);

        targetButtonContentDisabled.SetActive(!enabled);
        autopilotButtonContentDisabled.SetActive(!enabled);

        unableToTargetMessageContainer.SetActive(!enabled);
    }

    private void SetUpButtonsForAutopilotDisabled() {
        // Must come first: it turns everything on and hides the message, and the lines below then
        // switch off the autopilot parts and show the message again.
        SetButtonsEnabled(true);

        autopilotButton.interactable = false;
        autopilotButtonContent.SetActive(false);
        autopilotButtonContentDisabled.SetActive(true);
        unableToTargetMessageContainer.SetActive(true);
    }

}
