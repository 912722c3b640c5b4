/*
 * Converts a 3D world position into a 2D chart position. Every coordinate is mapped to 0..1 across
 * the bounding box of the positions in scope; the normalized position of a reference point is then
 * subtracted, and the result is multiplied by a scale factor. The reference point is the planet
 * centre in planet-relative mode and otherwise the average star position. While playing, positions
 * come from the game cache; outside play mode they come from a scene search for CelestialBody
 * objects.
 */
using System.Collections.Generic;
using UnityEngine;

public static class StarChartIconComputationHelper
{
    public static Vector2 GetNormalized2DPosition(Vector3 ownPosition, Utilities.Axis axis2, float scaleDownFactor, GameObject relativeToContainer = null, GameObject relativeToCenter = null)
    {
        if (axis2 != Utilities.Axis.Y && axis2 != Utilities.Axis.Z)
        {
            Utilities.LogWarning("GetNormalized2DPosition does not support axis2 = " + axis2);
            return default(Vector2);
        }

        // Planet-relative mode needs both objects; passing only one falls back to the whole-system
        // scope.
        var isRelativeToPlanet = relativeToContainer != null && relativeToCenter != null;
        var allStarsInSystem = Application.isPlaying ? GameController.Instance.Cache.AllChartDescriptorsInSystem.FindAll(descriptor => descriptor.CelestialBody.IsStar).Map(star => star.CelestialBodyPosition) :
                                                        Object.FindObjectsOfType<CelestialBody>().ToList().FindAll(body => body.IsStar).Map(star => star.gameObject.transform.position);
        // In planet mode the planet's own position is appended so the bounding box always includes
        // the centre.
        var allPosition = isRelativeToPlanet ? relativeToContainer.GetComponentsInChildren<CelestialBody>().ToList().Map(body => body.gameObject.transform.position).Append(relativeToCenter.gameObject.transform.position) :
                  Application.isPlaying ? GameController.Instance.Cache.AllChartDescriptorsInSystem.Map(descriptor => descriptor.CelestialBodyPosition) :
                                     Object.FindObjectsOfType<CelestialBody>().ToList().Map(body => body.gameObject.transform.position);
        return GetNormalized2DPosition(ownPosition, allPosition, allStarsInSystem, axis2, isRelativeToPlanet ? relativeToCenter.transform.position : (Vector3?)null) * scaleDownFactor;
    }

    private static Vector2 GetNormalized2DPosition(Vector3 thisPosition, List<Vector3> allPositionsInScope, List<Vector3> allStarsInSystem, Utilities.Axis axis2, Vector3? relativeTo = null)
    {
        if (axis2 != Utilities.Axis.Y && axis2 != Utilities.Axis.Z)
        {
            Utilities.LogWarning("GetNormalized2DPosition does not support axis2 = " + axis2);
            return default(Vector2);
        }

        // The box is shared by the point and its reference, so both are normalized on the same
        // scale.
        var scopeMinMax = GetMinMaxV4(allPositionsInScope.ToArray());
        var broadGalaxyAverageCenter = Utilities.AverageVector3(allStarsInSystem.ToArray());

        var ownPositionNormalized = GetNormalizedPositionV2(scopeMinMax, thisPosition, axis2);
        var relativeToPositionNormalized = relativeTo.HasValue ? GetNormalizedPositionV2(scopeMinMax, relativeTo.Value, axis2) :
                                                                 GetNormalizedPositionV2(scopeMinMax, broadGalaxyAverageCenter, axis2);

        // Both branches read y, because GetNormalizedPositionV2 has already stored the chosen Y or
        // Z coordinate in the vector's y.
        var outputPlane = axis2 == Utilities.Axis.Y ? ownPositionNormalized.y : ownPositionNormalized.y;
        // Example: own normalized (0.75, 0.5) minus reference (0.5, 0.5) gives (0.25, 0); results
        // lie in -1..1 before scaling.
        return new Vector2(ownPositionNormalized.x - relativeToPositionNormalized.x, outputPlane - relativeToPositionNormalized.y);
    }

    /// <summary>
    /// Returns (minX, lowest of Y and Z, maxX, highest of Y and Z), so the vertical range is the
    /// same whichever axis is chosen.
    /// </summary>
    private static Vector4 GetMinMaxV4(Vector3[] positions)
    {
        var maxX = float.MinValue;
        var maxY = float.MinValue;
        var maxZ = float.MinValue;
        var minX = float.MaxValue;
        var minY = float.MaxValue;
        var minZ = float.MaxValue;

        foreach (var position3 in positions)
        {
            maxX = Mathf.Max(maxX, position3.x);
            maxY = Mathf.Max(maxY, position3.y);
            maxZ = Mathf.Max(maxZ, position3.z);
            minX = Mathf.Min(minX, position3.x);
            minY = Mathf.Min(minY, position3.y);
            minZ = Mathf.Min(minZ, position3.z);
        }

        // Example: positions (0, 0, 10) and (100, 5, -20) give minimum vertical -20 from Z and
        // maximum 10 from Z, so the result is (0, -20, 100, 10).
        return new Vector4(minX, Mathf.Min(minY, minZ), maxX, Mathf.Max(maxY, maxZ));
    }

    private static Vector2 GetNormalizedPositionV2(Vector4 minMaxV4, Vector3 ownPosition, Utilities.Axis axis2)
    {

        if (axis2 != Utilities.Axis.Y && axis2 != Utilities.Axis.Z)
        {
            Utilities.LogWarning("GetNormalizedPositionV2 does not support axis2 = " + axis2);
            return default(Vector2);
        }

        // InverseLerp clamps to 0..1, so x = 50 over 0..100 gives 0.5 and values outside the box
        // pin to an edge; an empty range, where min equals max, yields 0.
        return new Vector2(Mathf.InverseLerp(minMaxV4.x, minMaxV4.z, ownPosition.x),
            Mathf.InverseLerp(minMaxV4.y, minMaxV4.w, axis2 == Utilities.Axis.Y ? ownPosition.y : ownPosition.z));
    }
}
