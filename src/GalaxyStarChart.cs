/*
 * Galaxy-level star chart that owns the system markers, the dotted line and the info pane, and
 * shows the equipped ship with its class icon. Show activates the chart and pane, then initializes
 * every marker, which selects the current system and so fills the pane. It then passes the current
 * system's position to the pane. Hide deactivates both.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GalaxyStarChart : StarChart {
    [SerializeField]
    private List<GalaxyChartSystem> systems;
    [SerializeField]
    private StarChartDottedLine dottedLine;
    [SerializeField]
    private Image currentShipIcon;
    [SerializeField]
    private Image currentShipClassIcon;
    [SerializeField]
    private GalaxyChartInfoPane infoPane;
    /// <summary>
    /// Static flag read by the info pane; when true, the jump cooldown is ignored.
    /// </summary>
    public static bool CheatNoJumpCooldown;

    /** Public Methods **/

    public override void Show() {
        gameObject.SetActive(true);

        infoPane.gameObject.SetActive(true);

        // Markers are initialized before the pane gets the current system's RectTransform, because
        // GetCurrentSystemRT reads the CurrentSystem flag set in each marker's Initialize.
        InitializeAllSystems();
        InitializeCurrentShipData();
        infoPane.Initialize(GetCurrentSystemRT(), dottedLine);
    }

    public override void Hide() {
        gameObject.SetActive(false);
        
        infoPane.gameObject.SetActive(false);
    }

    public void UnselectAllSystems() {
        foreach (var system in systems) {
            if (system.Selected) {
                system.SetSelected(false);
            }
        }
    }

    public void ShowSelectedSystemInfo(string systemRef, RectTransform rt) {
        infoPane.ShowInfoForSystem(systemRef, rt);
    }

    /** Private Methods **/

    private RectTransform GetCurrentSystemRT() {
        foreach (var system in systems) {
            if (system.CurrentSystem) {
                return system.RT;
            }
        }
        return null;
    }

    private void InitializeAllSystems() {
        foreach (GalaxyChartSystem system in systems) {
            system.Initialize();
        }
    }

    private void InitializeCurrentShipData() {
        currentShipIcon.sprite = Utilities.ItemSpriteFromIconRef(InventoryDataManager.EquippedShipReference);
        currentShipClassIcon.sprite = ShipDataTable.Get(InventoryDataManager.EquippedShipReference).Class.Icon();
    }
}
