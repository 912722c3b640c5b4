/*
 * Keeps every in-game view and modal in one ordered list of open subviews, with the last entry on
 * top. Each public Show/Close pair funnels into ShowSubView or CloseSubView, which ignore repeated
 * calls and then recompute sort orders and content hiding across the whole list. Opening a view
 * pauses or cancels the player ship's movement. Closing one schedules a player-data save two
 * frames later and, once the list is empty, re-enables movement. Initialize must run before any of
 * this, since both paths read the list.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;

public class SubviewController : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> GameHUDHideableContent; // Things that we hide when the subviews are open
    // Subviews
    [SerializeField]
    private TradeView tradeView;
    [SerializeField]
    private FTUEView ftueView;
    [SerializeField]
    private HelpView helpView;
    [SerializeField]
    private StarChartView starChartView;
    [SerializeField]
    private InventoryView inventoryView;
    [SerializeField]
    private EquipmentView equipmentView;
    [SerializeField]
    private AchievementView achievementView;
    [SerializeField]
    private MenuView menuView;
    // Modals
    [SerializeField]
    private GameObject instantiatedSettingsViewContainer;
    [SerializeField]
    private SettingsView settingsViewPrefab;
    [SerializeField]
    private LevelUpModal levelUpModal;
    [SerializeField]
    private GenericModal genericModal;
    [SerializeField]
    private BackButtonModal backButtonModal;
    [SerializeField]
    private GameObject instantiatedConfirmationModalContainer;
    [SerializeField]
    private ConfirmationModal confirmationModalPrefab;
    [SerializeField]
    private DebugModal debugModal;

    private Vector3 playerExitDisplacement; // Where to move the player after the trade modal closes

    private SettingsView settingsView; // Lives only as long as the settings view is open
    private ConfirmationModal confirmationModal; // Lives only as long as the confirmation modal is open
    private const int NUMBER_OF_FRAMES_TO_SAVE_AFTER_CLOSE_MODAL = 2; // Provides time for UI to initialize
    private const int BASE_SUB_VIEW_SORT_ORDER = 10;

    /// <summary>
    /// Holds views in the order they were opened, oldest first; each one's index decides its sort
    /// order and whether it hides its content.
    /// </summary>
    private List<SubView> openSubviews;

    public void Initialize() {
        openSubviews = new List<SubView>();
    }

    // Debug //
    public void ShowDebugModal() {
        // Outside debug builds the call is ignored entirely.
        if (!BuildSettings.DEBUG_BUILD) {
            return;
        }
        ShowSubView(debugModal);
    }

    public void CloseDebugModal() {
        CloseSubView(debugModal);
    }

    // Level Up //
    public void ShowLevelUpModal() {
        AudioManager.Instance.PlaySFX(SFX.LevelUp);
        ShowSubView(levelUpModal, new LevelUpModalData(InventoryDataManager.Level, DesignConstants.HARD_CURRENCY_REWARD_FOR_LEVEL_UP));
    }

    public void CloseLevelUpModal() {
        CloseSubView(levelUpModal);
    }

    // Generic Modal //
    public void ShowGenericModal(string title, string message) {
        ShowSubView(genericModal, new GenericModalData(title, message));
    }

    public void CloseGenericModal() {
        CloseSubView(genericModal);
    }

    // Back Button //
    public void ShowBackButtonModal() {
        ShowSubView(backButtonModal, new ConfirmationModalData(
            "QUIT?",
            "Save and exit to the title screen?",
            () => {
                // As the menu's save and exit: the close schedules the save, the exit follows it.
                CloseSubView(backButtonModal, false, true);
                // The three-frame wait outlasts the two-frame delay on the save that the close
                // just before it scheduled.
                this.OnEndOfFrame(() => SaveAndExitToTitle(), 3);
            },
            () => CloseBackButtonModal()
        ));
    }

    public void CloseBackButtonModal() {
        CloseSubView(backButtonModal);
    }

    // Confirmation Modal //
    public void ShowConfirmationModal(string title, string message, UnityAction onConfirm) {
        instantiatedConfirmationModalContainer.gameObject.SetActive(true);
        if (confirmationModal == null) {
            // Created once and reused; the field is not cleared on close.
            confirmationModal = Instantiate(confirmationModalPrefab, instantiatedConfirmationModalContainer.transform, false);
        }
        // Cannot open twice
        var modalData = new ConfirmationModalData(
            title,
            message,
            () => {
                CloseConfirmationModal();
                onConfirm();
            },
            () => {
                CloseConfirmationModal();
            }
       );
        // ShowSubView skips a view that is already open, so a call made while this modal is
        // showing leaves its earlier title, message and callbacks in place.
        ShowSubView(confirmationModal, modalData);
    }

    public void CloseConfirmationModal() {
        CloseSubView(confirmationModal);
        // The container is switched off after the close, so the instance stays but is not shown.
        instantiatedConfirmationModalContainer.gameObject.SetActive(false);
    }

    // Settings View //
    public void ShowSettingsView() {
        instantiatedSettingsViewContainer.gameObject.SetActive(true);
        // Cannot open twice
        if (settingsView == null) {
            settingsView = Instantiate(settingsViewPrefab, instantiatedSettingsViewContainer.transform, false);
        }
        // The view gets CloseSettingsView as its close callback, so closing from inside it also
        // deactivates the container.
        var modalData = new SettingsViewData(CloseSettingsView);
        ShowSubView(settingsView, modalData);
    }

    public void CloseSettingsView() {
        CloseSubView(settingsView);
        instantiatedSettingsViewContainer.gameObject.SetActive(false);
    }

    // Star Chart View //
    public void ShowStarChartView() {
        ShowSubView(starChartView);
    }

    public void CloseStarChartView() {
        CloseSubView(starChartView);
    }

    // Inventory View //
    public void ShowInventoryView() {
        ShowSubView(inventoryView);
    }

    public void CloseInventoryView() {
        CloseSubView(inventoryView);
    }

    // Equipment View //
    public void ShowEquipmentView() {
        ShowSubView(equipmentView);
    }

    public void CloseEquipmentView() {
        CloseSubView(equipmentView);
    }

    // Achievement View //
    public void ShowAchievementView(string achievementReferenceToFocus = null) {
        // An empty reference is treated the same as null.
        var refToFocus = string.IsNullOrEmpty(achievementReferenceToFocus) ? null : achievementReferenceToFocus;
        ShowSubView(achievementView);
        // Runs after ShowSubView, so it still reapplies the focus when the view was already open
        // and ShowSubView returned early.
        achievementView.Initialize(new AchievementViewData(refToFocus));
    }

    public void CloseAchievementView() {
        CloseSubView(achievementView);
    }

    // Menu View //
    public void ShowMenuView() {
        ShowSubView(menuView);
    }

    public void CloseMenuView() {
        // Closing the menu passes silentSave, so the save it schedules receives true as its last
        // argument.
        CloseSubView(menuView, true);
    }

    public void CloseDebugViewAndSave() {
        // manualSave makes the scheduled SavePlayerData call receive false as its first argument.
        // If the debug modal is open, its close then schedules a second save with the default
        // flags.
        CloseSubView(menuView, false, true);
        CloseSubView(debugModal);
    }

    public void CloseMenuViewAndSaveAndExitToTitle() {
        CloseSubView(menuView, false, true);
        // Three frames outlasts the two-frame delay on the save scheduled by the menu close.
        this.OnEndOfFrame(() => SaveAndExitToTitle(), 3);
    }

    public void SaveAndExitToTitle() {
        LevelManager.Instance.TransitionToOrFromTitle(TitleController.TITLE_SCENE_NAME);
    }

    public void UpdateMenuViewAchievementsButtonProgression() {
        menuView.UpdateAchievementsButtonProgression();
    }

    // Trade View //
    public void ShowTradeView(CelestialBody body, TradingEntity trader, Vector3 playerExitDisplacement, bool ftueForbiddenArea = false) {
        TradeViewData tradeViewData = new TradeViewData(body, trader, playerExitDisplacement, ftueForbiddenArea);
        // Trade is the only view opened with cancelMovement, so the ship's movement is cancelled
        // rather than paused.
        ShowSubView(tradeView, tradeViewData, true);
    }

    public void CloseTradeView() {
        // Need to resume movement by moving the player ship
        if (tradeView.PlayerExitDisplacement != Vector3.zero) {
            GameController.Instance.MovePlayer(tradeView.PlayerExitDisplacement);
        }
        CloseSubView(tradeView);
    }

    public void UpdateTradeViewFtueState(FTUEState ftueState) {
        tradeView.SetFTUEState(ftueState);
    }

    // FTUE View //
    public void ShowFTUEViewWithCurrentState() {
        ShowFTUEView(GameController.Instance.FTUEController.GameState);
    }

    public void ShowFTUEView(FTUEState ftueState) {
        FTUEViewData ftueViewData = new FTUEViewData(ftueState);
        ShowSubView(ftueView, ftueViewData);
    }

    public void CloseFTUEView() {
        CloseSubView(ftueView);
    }

    // Help View //
    public void ShowHelpView() {
        ShowSubView(helpView);
    }

    public void CloseHelpView() {
        CloseSubView(helpView);
    }
    
    private void ShowSubView(SubView subView, object data = null, bool cancelMovement = false) {
        // A view already in the list is not opened again, so repeated Show calls do not stack
        // duplicates.
        if (openSubviews.Contains(subView)) {
            return;
        }
        // Appending puts the new view on top of all the others.
        openSubviews.Add(subView);
        subView.Open(data);
        UpdateSubViewSortingAndContentStates();
        OnShowSubView(cancelMovement);
    }

    private void CloseSubView(SubView subView, bool silentSave = false, bool manualSave = false) {
        // Closing a view that is not open does nothing, and no save is scheduled.
        if (!openSubviews.Contains(subView)) {
            return;
        }
        openSubviews.Remove(subView);
        subView.Close();
        UpdateSubViewSortingAndContentStates();
        OnCloseSubView(silentSave, manualSave);
    }

    private void OnShowSubView(bool cancelMovement) {
        if (cancelMovement) {
            // Whether movement is cancelled or paused is decided on each open; the thrust sound is
            // interrupted in both cases.
            PlayerShip.Instance.CancelMovement();
        } else {
            PlayerShip.Instance.PauseMovement();
        }
        AudioManager.Instance.InterruptSFX(SFX.ThrustLoop);
    }

    /// <summary>
    /// Movement comes back only when the last subview closes, so closing one of two leaves the ship
    /// held. The save, though, is scheduled on every close.
    /// </summary>
    private void OnCloseSubView(bool silentSave, bool manualSave) {
        if (openSubviews.IsEmpty()) {
            PlayerShip.Instance.EnableMovement();
            GameController.Instance.ResetDiscoverMessageVisibility();
        }
        // We need to save after the modal saves its own stuff
        this.OnEndOfFrame(() => SaveDataStore.SavePlayerData(!manualSave, GameController.Instance.MakeSaveUIMessage, silentSave)
            , NUMBER_OF_FRAMES_TO_SAVE_AFTER_CLOSE_MODAL);
    }

    private void UpdateSubViewSortingAndContentStates() {
        var hideHUD = false;
        for (var i = 0; i < openSubviews.Count; i++) { // This relies on the ordering of openSubviews
            var subView = openSubviews[i];
            // Sort orders start at 10 and rise by index, so three open views get 10, 11 and 12.
            subView.SetSortOrder(BASE_SUB_VIEW_SORT_ORDER + i);
            // Hide all but the last view which needs to be shown (unless the back subview doesn't cause others to hide content
            if (i < openSubviews.Count - 1) {
                // A view hides its content when any view above it lacks
                // DontCauseOtherSubviewsToHideContent. With [A, B, C] where only C sets that flag,
                // A hides because B is above it, B stays visible because only C is above it, and C
                // is visible as the top view.
                var hide = false;
                for (var j = i + 1; j < openSubviews.Count; j++) {
                    if (openSubviews[j].DontCauseOtherSubviewsToHideContent == false) {
                        hide = true;
                        break;
                    }
                }
                if (hide) {
                    subView.HideContent();
                } else {
                    subView.UnhideContent();
                }
            } else {
                subView.UnhideContent();
            }
            // Now handle hud hiding
            if (subView.HideHUDWhileOpen) {
                hideHUD = true;
            }
        }
        // The HUD stays hidden while any open view has HideHUDWhileOpen set; with the list empty
        // it is shown again.
        GameHUDHideableContent.ForEach(obj => obj.SetActive(!hideHUD));
    }
}
