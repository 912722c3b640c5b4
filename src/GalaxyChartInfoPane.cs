/*
 * Shows the star-chart details for one selected solar system and drives its single action button,
 * which either unlocks the system with hard currency or warps the ship there. GalaxyStarChart
 * calls Initialize with the current system's RectTransform and the dotted line, then calls
 * ShowInfoForSystem each time a system is selected. That call stores the selection and restarts a
 * once-per-second repeating refresh. Each refresh re-reads inventory, ship class and jump
 * cooldown, then picks exactly one of four views: current system, unlocked, affordable to unlock,
 * or locked. Unlocking refreshes at once, while warping plays an animation before recording the
 * jump time and changing scene.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GalaxyChartInfoPane : MonoBehaviour {
    [SerializeField]
    private Text systemName;
    [SerializeField]
    private GameObject youAreHereContainer;
    [SerializeField]
    private GameObject unlockRequirementsContainer;
    [SerializeField]
    private GameObject unlockRequirementsWarningIcon;
    [SerializeField]
    private GameObject unlockRequirementsCheckmarkIcon;
    [SerializeField]
    private Image requiredClassIcon;
    [SerializeField]
    private GameObject cooldownInfoContainer;
    [SerializeField]
    private Text cooldownText;
    [SerializeField]
    private Button actionButton;
    [SerializeField]
    private GameObject actionButtonWarpText;
    [SerializeField]
    private GameObject actionButtonUnlockTextContainer;
    [SerializeField]
    private Text actionButtonUnlockCost;
    [SerializeField]
    private GameObject actionButtonDarkOverlay;
    [SerializeField]
    private SimpleOnCompleteAnimator jumpAnimator;

    /// <summary>
    /// Set only by Initialize. The dotted line in the unlocked view is drawn from here to the
    /// selected system, so Initialize must run before that view is shown.
    /// </summary>
    private RectTransform currentSystemRt;
    private StarChartDottedLine chartDottedLine;

    /// <summary>
    /// Selection state, replaced together by ShowInfoForSystem and read by every refresh and button
    /// action.
    /// </summary>
    private string selectedSystemRef;
    private SolarSystemData selectedSystemData;
    private RectTransform selectedSystemRt;
    private bool selectedSystemIsCurrentSystem;

    public void Initialize(RectTransform currentSystemRt, StarChartDottedLine chartDottedLine) {
        this.currentSystemRt = currentSystemRt;
        this.chartDottedLine = chartDottedLine;
    }

    public void ShowInfoForSystem(string systemRef, RectTransform selectedSystemRt) {
        selectedSystemRef = systemRef;
        selectedSystemData = SolarSystemDataTable.Get(systemRef);
        this.selectedSystemRt = selectedSystemRt;
        selectedSystemIsCurrentSystem = (GameController.Instance.CurrentScene == selectedSystemRef);

        // Cancels the previous repeating refresh so only one runs. The new one starts at once
        // (delay 0) and repeats every second, which keeps the cooldown countdown ticking.
        CancelInvoke();
        InvokeRepeating("UpdateShownInfo", 0f, 1f);
    }

    /** Private Methods **/

    private void UpdateShownInfo() {
        // Cooldown applies only when leaving for another system; selecting the current system or
        // setting the cheat flag suppresses it.
        var onCooldown = InventoryDataManager.GetTimeSinceLastJump() < DesignConstants.JUMP_COOLDOWN && !selectedSystemIsCurrentSystem && !GalaxyStarChart.CheatNoJumpCooldown;
        var ableToUnlock = InventoryDataManager.HardCurrency >= selectedSystemData.CostToUnlock;
        // Warping needs the equipped ship's class to be equal to or better than the required
        // class. This also drives the warning and checkmark icons, even for locked systems.
        var ableToWarp = ShipDataTable.Get(InventoryDataManager.EquippedShipReference).Class.EqualOrBetterThan(selectedSystemData.ShipClassRequired);
        var unlocked = InventoryDataManager.HasUnlockedSolarSystem(selectedSystemRef);

        systemName.text = selectedSystemData.Name.ToUpper();
        youAreHereContainer.gameObject.SetActive(selectedSystemIsCurrentSystem);
        unlockRequirementsContainer.gameObject.SetActive(!selectedSystemIsCurrentSystem);
        cooldownInfoContainer.gameObject.SetActive(onCooldown);
        unlockRequirementsWarningIcon.SetActive(!ableToWarp);
        unlockRequirementsCheckmarkIcon.SetActive(ableToWarp);
        requiredClassIcon.sprite = selectedSystemData.ShipClassRequired.Icon();

        if (onCooldown) {
            cooldownText.text = GetCooldownText();
        }

        // Order matters: the current system wins over everything, and an unlocked system never
        // shows the unlock cost.
        if (selectedSystemIsCurrentSystem) {
            SetCurrentSystemView();
        } else if (unlocked) {
            // The ableToWarp argument combines the class and cooldown checks. During cooldown the
            // warp button is therefore shown but greyed out and not clickable, even for a ship of
            // high enough class.
            SetUnlockedView(ableToWarp && !onCooldown);
        } else if (ableToUnlock) {
            SetAbleToUnlockView();
        } else {
            SetLockedView();
        }
    }

    private void SetCurrentSystemView() {
        actionButton.gameObject.SetActive(false);
        chartDottedLine.Hide();
    }

    private void SetUnlockedView(bool ableToWarp) {
        actionButton.gameObject.SetActive(true);
        actionButton.interactable = ableToWarp;
        actionButtonDarkOverlay.gameObject.SetActive(!ableToWarp);
        // The action is set again on each refresh, so it always targets the currently selected
        // system.
        actionButton.SetAction(() => {
            JumpToSelectedSystem();
        });
        actionButtonWarpText.gameObject.SetActive(true);
        actionButtonUnlockTextContainer.gameObject.SetActive(false);
        chartDottedLine.Show(currentSystemRt, selectedSystemRt);
    }

    private void SetAbleToUnlockView() {
        actionButton.gameObject.SetActive(true);
        actionButton.interactable = true;
        actionButton.SetAction(() => {
            UnlockSelectedSystem();
        });
        actionButtonUnlockCost.text = selectedSystemData.CostToUnlock.ToString();
        actionButtonWarpText.gameObject.SetActive(false);
        actionButtonUnlockTextContainer.gameObject.SetActive(true);
        actionButtonDarkOverlay.gameObject.SetActive(false);
        chartDottedLine.Hide();
    }

    /// <summary>
    /// An unaffordable system shows its cost on a non-interactable button under the dark overlay.
    /// </summary>
    private void SetLockedView() {
        actionButton.gameObject.SetActive(true);
        actionButton.interactable = false;
        actionButtonUnlockCost.text = selectedSystemData.CostToUnlock.ToString();
        actionButtonWarpText.gameObject.SetActive(false);
        actionButtonUnlockTextContainer.gameObject.SetActive(true);
        actionButtonDarkOverlay.gameObject.SetActive(true);
        chartDottedLine.Hide();
    }

    /// <summary>
    /// Refreshes at once rather than waiting up to a second for the repeating refresh, so the pane
    /// switches to the unlocked view immediately.
    /// </summary>
    private void UnlockSelectedSystem() {
        InventoryDataManager.UnlockSolarSystem(selectedSystemRef, selectedSystemData.CostToUnlock);
        UpdateShownInfo();
    }

    private void JumpToSelectedSystem() {
        AudioManager.Instance.PlaySFX(SFX.Enchant);
        // The jump time is recorded, and the scene transition started, only in the animation's
        // completion callback.
        jumpAnimator.Animate(delegate {
            InventoryDataManager.SetLastJumpTimeToNow();
            LevelManager.Instance.TransitionToSolarSystem(selectedSystemRef, selectedSystemData.PlayerEntryLocation);
        });
    }

    private string GetCooldownText() {
        // Remaining cooldown. Only its minutes and seconds parts are formatted. For example, with
        // a cooldown of 5:00 and 3:20 elapsed, delta is 1:40 and the text shows 01:40.
        var delta = DesignConstants.JUMP_COOLDOWN - InventoryDataManager.GetTimeSinceLastJump();
        return "To minimize radiation exposure, please wait " + string.Format("{0:D2}:{1:D2}", delta.Minutes, delta.Seconds).Color(UIMessage.ORANGE) + " before making another jump.";
    }
}
