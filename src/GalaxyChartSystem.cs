/*
 * One clickable system marker on the galaxy chart that tracks whether it is the player's current
 * system and whether it is selected. Initialize marks and selects the marker for the current scene
 * and shows the equipped ship on it. Clicking a marker unselects all markers through the chart and
 * then selects itself, which forwards the selection to the chart's info pane.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GalaxyChartSystem : MonoBehaviour {
    public bool CurrentSystem { get; private set; }
    public bool Selected { get; private set; }
    [SerializeField]
    private GalaxyStarChart chart;
    [SerializeField]
    private Sprite discoveredTargetSprite;
    [SerializeField]
    private Sprite undiscoveredTargetSprite;
    [SerializeField]
    private string systemRef;
    [SerializeField]
    private Image selectedIcon;
    [SerializeField]
    private Image shipIcon;
    [SerializeField]
    private Button button;

    private RectTransform rt;
    /// <summary>
    /// Looked up on first use and cached.
    /// </summary>
    public RectTransform RT {
        get {
            if (rt == null) {
                rt = gameObject.GetComponent<RectTransform>();
            }
            return rt;
        }
    }

    public void Initialize() {
        if (GameController.Instance.CurrentScene == systemRef) {
            SetSelected(true);
            CurrentSystem = true;
            ShowShipIcon();
        } else {
            CurrentSystem = false;
            SetSelected(false);
        }

        // Unselecting through the chart first keeps only the clicked marker selected, since
        // SetSelected(false) does not notify the chart.
        button.SetAction(() => {
            chart.UnselectAllSystems();
            SetSelected(true);
        });
    }

    public void SetSelected(bool selected) {
        Selected = selected;

        selectedIcon.gameObject.SetActive(selected);
        if (selected) {
            // The initial solar system always uses the discovered sprite, even without a saved
            // discovery flag.
            selectedIcon.sprite = (SaveDataStore.LoadDiscovered(systemRef) || systemRef == DesignConstants.INITIAL_SOLAR_SYSTEM) ? discoveredTargetSprite : undiscoveredTargetSprite;
            chart.ShowSelectedSystemInfo(systemRef, RT);
        }
    }

    private void ShowShipIcon() {
        shipIcon.sprite = Utilities.ItemSpriteFromIconRef(InventoryDataManager.EquippedShipReference);
        shipIcon.gameObject.SetActive(true);
    }
}
