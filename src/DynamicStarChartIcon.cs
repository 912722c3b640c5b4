/*
 * Shows one chart marker. The chart supplies a mapping from normalized to local position, and the
 * icon places itself, tweens to new positions when the axis is toggled, and toggles its own
 * selection, reporting each change through the chart's callbacks. Only icons that have a body and
 * are marked selectable get an enabled button. A tutorial arrow appears on one hard-coded body
 * while the tutorial is unfinished.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class DynamicStarChartIcon : MonoBehaviour
{
    [SerializeField] private Sprite discoveredTargetSprite;
    [SerializeField] private Sprite undiscoveredTargetSprite;
    
    [SerializeField] private Image icon;
    [SerializeField] private Image selectedIcon;
    [SerializeField] private GameObject selectedIconContainer;
    [SerializeField] private Button largeButton;
    [SerializeField] private Button iconButton;
    [SerializeField] private FTUEWaypointArrow ftueArrow;

    private CelestialBody celestialBody;

    private UnityAction<CelestialBody> onBecomeSelected;
    private UnityAction onSelectionCancelled;

    private Func<Vector2, Vector3> getLocalPositionFromNormalizedPosition;

    public CelestialBody CelestialBody => celestialBody;

    private Button button;
    private bool selected;

    private int? tweenToNewPositionId;
    /// <summary>
    /// Holds the target of the latest placement or tween. OnEnable snaps the icon here because
    /// OnDisable can cancel a tween partway.
    /// </summary>
    private Vector3 intendedLocalPosition;
    
    public void Initialize(
        Func<Vector2, Vector3> getLocalPositionFromNormalizedPosition,
        Vector2 initialNormalizedPosition,
        Sprite icon,
        Color iconTint,
        Vector3 iconScale,
        bool useLargeButton,
        float zRotationDeg,
        CelestialBody celestialBody,
        bool selectable,
        UnityAction<CelestialBody> onBecomeSelected,
        UnityAction onSelectionCancelled)
    {
        // Position
        this.getLocalPositionFromNormalizedPosition = getLocalPositionFromNormalizedPosition;
        var initialLocalPosition = getLocalPositionFromNormalizedPosition(initialNormalizedPosition);
        transform.localPosition = initialLocalPosition;
        intendedLocalPosition = initialLocalPosition;

        // Icon
        this.icon.sprite = icon;
        this.icon.color = iconTint;
        this.icon.gameObject.transform.localScale = iconScale;
        // The selection frame is never scaled below 1 on x or y: an icon scale of (0.6, 0.6, 0.6)
        // gives (1, 1, 1), and (2, 2, 2) gives (2, 2, 1).
        this.selectedIconContainer.transform.localScale = new Vector3(Mathf.Max(1, iconScale.x), Mathf.Max(1, iconScale.y), 1);
        this.icon.transform.rotation = Quaternion.Euler(0f, 0f, zRotationDeg);

        // CelestialBody-specific behavior
        this.celestialBody = celestialBody;
        this.onBecomeSelected = onBecomeSelected;
        this.onSelectionCancelled = onSelectionCancelled;

        selected = false;
        selectedIcon.gameObject.SetActive(false);
        selectedIcon.sprite = (celestialBody == null || celestialBody.Discovered) ? discoveredTargetSprite : undiscoveredTargetSprite;

        // Both buttons are switched off first so that only the one picked below can respond.
        this.largeButton.enabled = false;
        this.iconButton.enabled = false;

        button = useLargeButton ? largeButton : iconButton;
        // Only the picked button's graphic receives raycasts, and only for a selectable icon that
        // has a body.
        this.icon.raycastTarget = !useLargeButton && celestialBody != null && selectable;
        this.largeButton.GetComponent<Image>().raycastTarget = useLargeButton && celestialBody != null && selectable;
        this.largeButton.gameObject.SetActive(useLargeButton);

        // Decorative or unselectable icons keep their chosen button disabled and get no tap
        // action.
        if(celestialBody == null || !selectable)
        {
            button.enabled = false;
            return;
        }

        button.enabled = true;
        button.SetAction(() => OnButtonTapped());

        UpdateFTUEArrow();

    }

    public void TweenToNewPosition(Vector2 newNormalizedPosition)
    {
        // Cancel existing tween
        if(tweenToNewPositionId.HasValue) LeanTween.cancel(tweenToNewPositionId.Value);

        // The previous tween is cancelled above so only one tween writes the position. The new one
        // starts from the current position rather than the old target, so a toggle mid-tween
        // carries on smoothly over 0.4 seconds.
        var finalLocalPosition = getLocalPositionFromNormalizedPosition(newNormalizedPosition);
        intendedLocalPosition = finalLocalPosition;

        // Tween to new position
        tweenToNewPositionId = LeanTween.value(gameObject, val => transform.localPosition = val, transform.localPosition, intendedLocalPosition, 0.4f)
            .setEaseInOutQuad().id;
    }

    public void Deselect()
    {
        // Only clears the highlight; unlike a tap, it fires no callback.
        if (!selected) return;

        selected = false;
        selectedIcon.gameObject.SetActive(false);
    }

    public void OnButtonTapped()
    {
        // Public so the chart can preselect an icon. Taps toggle, so a second tap deselects the
        // icon and reports the cancellation.
        if (celestialBody == null) return;

        selected = !selected;
        selectedIcon.gameObject.SetActive(selected);

        if (selected) onBecomeSelected.Invoke(celestialBody);
        else onSelectionCancelled.Invoke();
    }

    protected void OnDisable()
    {
        if (tweenToNewPositionId.HasValue) LeanTween.cancel(tweenToNewPositionId.Value);
    }

    protected void OnEnable()
    {
        transform.localPosition = intendedLocalPosition;

        UpdateFTUEArrow();
    }

    private void UpdateFTUEArrow()
    {
        // The arrow shows only while the tutorial is not completed and this icon's body has the
        // one hard-coded reference.
        bool showArrow = !GameController.Instance.FTUEController.FTUECompleted
                            && celestialBody != null && celestialBody.Reference == "taranis";
        ftueArrow.SetHidden(!showArrow);
    }
}
