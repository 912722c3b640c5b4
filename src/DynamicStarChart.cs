/*
 * Draws a star chart of selectable icons for either a planet's local area or a whole solar system,
 * built from descriptor data fetched for a view axis. Initialize must run first to fix the chart
 * type and hook up the axis toggle. Each Show then resets to the top-down Z axis, destroys and
 * rebuilds every icon, sets the title and preselects the player's current target. Toggling the
 * axis does not rebuild anything: it fetches data for the other axis and tweens the existing
 * icons, matched by celestial body, to their new positions. Selecting an icon deselects the rest
 * and fills the shared info pane.
 */
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine;

public class DynamicStarChart : StarChart
{
    [SerializeField] private DynamicStarChartIcon dynamicIconPrefab;
    [SerializeField] private Transform iconsContainer;
    [SerializeField] private DynamicStarChartAxisToggleButton axisToggleButton;
    [SerializeField] private Text chartTitleText;
    [SerializeField] private DynamicChartInfoPane infoPane;

    private Type chartType;
    private List<DynamicStarChartIcon> icons;
    private RectTransform _iconsContainerRT;
    /// <summary>
    /// Cached on first use so the RectTransform lookup runs once; the position mapping built in
    /// InstantiateIcon reads it every time it runs.
    /// </summary>
    private RectTransform IconsContainerRT
    {
        get
        {
            if (_iconsContainerRT == null) _iconsContainerRT = iconsContainer.GetComponent<RectTransform>();
            return _iconsContainerRT;
        }
    }
    
    /// <summary>
    /// Z gives top-down positions and Y gives side-view positions. Show resets it to Z, which
    /// matches the toggle button resetting itself to top-down when enabled.
    /// </summary>
    private Utilities.Axis mapAxis; // will only ever be Z or Y

    public enum Type
    {
        Local,
        SolarSystem
    }
    
    public void Initialize(Type chartType)
    {
        this.chartType = chartType;
        mapAxis = Utilities.Axis.Z;

        axisToggleButton.Initialize(() => ToggleMapAxis());
    }
        
    public override void Show()
    {
        gameObject.SetActive(true);
        mapAxis = Utilities.Axis.Z;
        InitializeIcons(mapAxis);
        SetChartTitle();

        // Icons were just rebuilt, so each starts unselected and tapping the match selects it,
        // which opens the info pane for the target.
        var playerTarget = PlayerShip.Instance.GetCurrentTarget();
        if (playerTarget != null)
        {
            var match = icons.Find(icon => icon.CelestialBody == playerTarget);
            if (match != null) match.OnButtonTapped();
        }
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
        infoPane.SetActive(false);
    }

    private void SetChartTitle()
    {
        if (chartType == Type.SolarSystem)
        {
            chartTitleText.text = SolarSystemDataTable.Get(GameController.Instance.CurrentScene).Name.ToUpper();
        }
        else if(chartType == Type.Local)
        {
            // The first descriptor tied to a planet names the locality: a discovered planet named
            // "Nova" gives "NOVA LOCALITY", and an undiscovered one gives "??? LOCALITY".
            var iconDataMatch = GetIconDataList(chartType, Utilities.Axis.Z).Find(descriptor => descriptor.RelativeToPlanet != null);
            if(iconDataMatch == null) {
                chartTitleText.text = "INTERPLANETARY SPACE";
            } else {
                chartTitleText.text = (iconDataMatch.RelativeToPlanet.Discovered ? iconDataMatch.RelativeToPlanet.Name : "???").ToUpper() + " LOCALITY";
            }
        }
    }

    private void InitializeIcons(Utilities.Axis axis2)
    {
        // Icons from the previous Show stay alive while the chart is hidden and are only cleared
        // here.
        DestroyAllIcons();

        var iconDataList = GetIconDataList(chartType, axis2);

        foreach (DynamicStarChartIconData iconData in iconDataList)
        {
            InstantiateIcon(chartType, iconData);
        }
    }

    private void TweenExistingIconsToNewPositions(List<DynamicStarChartIconData> sameIconsWithNewPositions)
    {
        sameIconsWithNewPositions.ForEach(iconNewPos =>
        {
            // Data entries whose body has no icon are ignored, so toggling never adds or removes
            // icons.
            icons.FindAll(icon => icon.CelestialBody == iconNewPos.CelestialBody).ForEach(match => {
                match.TweenToNewPosition(iconNewPos.NormalizedPosition);
            });
        });
    }

    private void OnIconSelected(CelestialBody celestialBody)
    {
        // Deselect only changes the other icons' visuals and fires no callback, so the pane is not
        // closed before it is reinitialized below.
        foreach (var icon in icons)
        {
            if (icon.CelestialBody == celestialBody) continue;
            icon.Deselect();
        }

        infoPane.SetActive(true);
        infoPane.Initialize(celestialBody);
    }

    private void OnIconUnselected()
    {
        infoPane.SetActive(false);
    }

    private void ToggleMapAxis()
    {
        // Alternates between the two supported axes: Z to Y and back.
        mapAxis = (mapAxis == Utilities.Axis.Z ? Utilities.Axis.Y : Utilities.Axis.Z);

        var iconDataList = GetIconDataList(chartType, mapAxis);
        TweenExistingIconsToNewPositions(iconDataList);
    }

    private void InstantiateIcon(Type chartType, DynamicStarChartIconData iconData)
    {
        DynamicStarChartIcon icon = Instantiate(dynamicIconPrefab);
        icon.gameObject.transform.SetParent(iconsContainer.transform, false);

        // Reads the container size each time it is called, so later tweens use the container's
        // current size. Each normalized coordinate is scaled by half the container size: in an 800
        // by 600 container, (0.5, -1) becomes (200, -300, 0).
        Func<Vector2, Vector3> getLocalPositionFromNormalizedPosition = (normalizedPosition) =>
            new Vector3(
                IconsContainerRT.sizeDelta.x / 2f * normalizedPosition.x,
                IconsContainerRT.sizeDelta.y / 2f * normalizedPosition.y,
                0f
            );
        
        // Icons without a body always count as discovered. On a local chart, the icon for the
        // planet the chart is relative to also counts as discovered when the references match,
        // even if the body itself is not marked discovered.
        bool discovered = iconData.CelestialBody == null
            || iconData.CelestialBody.Discovered
            || (iconData.RelativeToPlanet != null // could be discovered in the context of the local planet chart
                && iconData.RelativeToPlanet.GetComponent<CelestialBody>().Reference == iconData.CelestialBody.Reference
                && chartType == Type.Local);
        
        // Undiscovered bodies get the undiscovered sprite, a flat grey tint and unit scale.
        // Discovered ones use the local scale or the solar-system scale depending on the chart
        // type.
        icon.Initialize(
            getLocalPositionFromNormalizedPosition,
            initialNormalizedPosition: iconData.NormalizedPosition,
            icon: discovered ? iconData.Icon : iconData.UndiscoveredIcon,
            iconTint: discovered ? iconData.IconTint : new Color(0.7f, 0.7f, 0.7f),
            iconScale: chartType == Type.Local ? (discovered ? iconData.LocalIconScale : Vector3.one) : (discovered ? iconData.IconScale : Vector3.one),
            useLargeButton: iconData.UseLargeButton,
            zRotationDeg: iconData.ZRotationDeg,
            celestialBody: iconData.CelestialBody,
            selectable: iconData.Selectable,
            onBecomeSelected: (celestialBody) => OnIconSelected(celestialBody),
            onSelectionCancelled: () => OnIconUnselected()
        );

        icons.Add(icon);
    }

    private void DestroyAllIcons()
    {
        // On the first call there is nothing to destroy, so an empty list is created for the loop
        // below to iterate.
        if (icons == null) icons = new List<DynamicStarChartIcon>();

        icons.ForEach(icon => Destroy(icon.gameObject));
        icons = new List<DynamicStarChartIcon>();
    }

    /// <summary>
    /// Both chart types read from the descriptor manager with the same axis argument.
    /// </summary>
    private List<DynamicStarChartIconData> GetIconDataList(Type chartType, Utilities.Axis axis2)
    {
        switch (chartType)
        {
            case Type.Local:
                return StarChartDescriptorManager.GetLocalIcons(axis2);
            case Type.SolarSystem:
                return StarChartDescriptorManager.GetSolarSystemIcons(axis2);
        }

        return null;
    }
}
