/*
 * Builds the icon lists for the star chart in two views: a system view of bodies placed relative
 * to the system, and a local view of bodies around a planet within range of the ship. Both views
 * end with the player's ship icon as the last element, positioned through
 * StarChartIconComputationHelper and optionally rotated to the ship's heading. axis2 chooses
 * whether world Y or Z becomes the chart's vertical axis.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class StarChartDescriptorManager
{
    /// <summary>
    /// World-space distance from the ship to a body's geometry beyond which that body no longer
    /// counts for the local view.
    /// </summary>
    public const float DISTANCE_TO_STOP_SHOWING_LOCAL_VIEW = 300000;

    public static List<DynamicStarChartIconData> GetSolarSystemIcons(Utilities.Axis axis2)
    {
        // Only Y and Z are supported; other axes return null, not an empty list.
        if (axis2 != Utilities.Axis.Y && axis2 != Utilities.Axis.Z)
        {
            Utilities.LogWarning("GetSolarSystemIcons does not support axis2 = " + axis2);
            return null;
        }

        // A scale factor of 1 keeps the system view in raw normalized coordinates.
        var ownPosition = StarChartIconComputationHelper.GetNormalized2DPosition(InventoryDataManager.PlayerPosition, axis2, 1f);
        var ownIcon = GetShipIcon(ownPosition, axis2);
        // Hidden bodies are filtered out here and again in the local view, so they never get
        // icons.
        var chartDescriptors = GameController.Instance.Cache.AllChartDescriptorsInSystem.FindAll(descriptor => descriptor.LocalityType == CelestialBodyChartDescriptor.Type.RelativeToSystem && !descriptor.CelestialBody.Hidden);
        var iconList = chartDescriptors.Map(descriptor => new DynamicStarChartIconData(descriptor, axis2, false));

        iconList.Add(ownIcon);

        return iconList;
    }

    public static List<DynamicStarChartIconData> GetLocalIcons(Utilities.Axis axis2)
    {
        // Any RelativeToPlanet descriptor within range qualifies; First() below then takes
        // whichever comes first in the cache list, with no sort by distance.
        var chartDescriptorsNearNearestPlanet = GameController.Instance.Cache.AllChartDescriptorsInSystem.FindAll(descriptor => descriptor.LocalityType == CelestialBodyChartDescriptor.Type.RelativeToPlanet &&
                Vector3.Distance(PlayerShip.Instance.gameObject.transform.position, descriptor.CelestialBody.BodyGeometry.transform.position) < DISTANCE_TO_STOP_SHOWING_LOCAL_VIEW);

        if (chartDescriptorsNearNearestPlanet.IsEmpty())
        {
            // no descriptors in range (perhaps at deep space). Return only the ship icon at center
            var icons = new List<DynamicStarChartIconData>();
            icons.Add(GetShipIcon(Vector2.zero, axis2));
            return icons;
        }

        var nearestPlanetDescriptor = chartDescriptorsNearNearestPlanet.First();
        var planetGo = nearestPlanetDescriptor.RelativeToPlanet;
        var planetContainer = nearestPlanetDescriptor.RelativeToContainer;

        var relevantChartDescriptorsList = planetContainer.GetComponentsInChildren<CelestialBodyChartDescriptor>().ToList().FindAll(
            descriptor => descriptor.LocalityType == CelestialBodyChartDescriptor.Type.RelativeToPlanet &&
                          !descriptor.CelestialBody.Hidden);

        // Putting the planet's own descriptor at index 0 matters: the ship position below takes
        // its scale factor from First(), which must be the planet.
        relevantChartDescriptorsList.Insert(0, planetGo.GetComponent<CelestialBodyChartDescriptor>());

        var iconList = relevantChartDescriptorsList.Map(descriptor => new DynamicStarChartIconData(descriptor, axis2, true));

        // Passing the container and planet switches the helper to the planet-relative scope, so
        // the ship is placed relative to the planet's centre.
        var shipPosition = StarChartIconComputationHelper.GetNormalized2DPosition(PlayerShip.Instance.gameObject.transform.position, axis2,
            relevantChartDescriptorsList.First().LocalChartScaleDownFactor, planetContainer, planetGo);
        var icon = GetShipIcon(shipPosition, axis2);

        iconList.Add(icon);

        return iconList;
    }

    /// <summary>
    /// Projects the ship's forward vector onto the chart plane and takes its angle from the x axis;
    /// heading (0, 0, 1) with axis2 Z gives Atan2(1, 0) = 90 degrees, while the same heading with Y
    /// gives 0. Ships whose data has RotateIconOnMap false keep a 0-degree icon.
    /// </summary>
    private static DynamicStarChartIconData GetShipIcon(Vector2 normalizedPosition, Utilities.Axis axis2)
    {
        var heading = InventoryDataManager.PlayerRotation * Vector3.forward;
        var zRotationDeg = ShipDataTable.Get(InventoryDataManager.EquippedShipReference).RotateIconOnMap ?
            Mathf.Atan2(axis2 == Utilities.Axis.Y ? heading.y : heading.z, heading.x) * Mathf.Rad2Deg : 0f;
        return new DynamicStarChartIconData(Utilities.ItemSpriteFromIconRef(InventoryDataManager.EquippedShipReference),
            Utilities.ItemSpriteFromIconRef(InventoryDataManager.EquippedShipReference),
            new Color(1, 1, 1, 0.9f), Vector3.one * 0.7f, Vector3.one * 0.7f, false,
            normalizedPosition, zRotationDeg, null, null);
    }
}
