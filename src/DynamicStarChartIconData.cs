/*
 * Holds the immutable description of one chart icon: sprites, tint, scales, button style, position
 * and the body it stands for. One constructor takes explicit values and yields an icon that cannot
 * be selected. The other reads a body's chart descriptor, picks its position for the given view
 * axis and for local or solar-system use, and yields a selectable icon.
 */
using UnityEngine;

public class DynamicStarChartIconData
{
    public readonly Sprite Icon;
    public readonly Sprite UndiscoveredIcon;
    public readonly Color IconTint;
    public readonly Vector3 IconScale;
    public readonly Vector3 LocalIconScale;
    public readonly bool UseLargeButton;
    public readonly bool Selectable;
    public readonly CelestialBody RelativeToPlanet;
    public readonly Vector2 NormalizedPosition;
    public readonly CelestialBody CelestialBody;

    public readonly float ZRotationDeg;

    // For vector map icons in SOLAR SYSTEM MAP and LOCAL MAP, basically hard-coded
    public DynamicStarChartIconData(Sprite icon, Sprite undiscoveredIcon, Color iconTint, Vector3 iconScale, Vector3 localIconScale, bool useLargeButton,
        Vector2 normalizedPosition, float zRotationDeg, CelestialBody relativeToPlanet, CelestialBody celestialBody)
    {
        this.Icon = icon;
        this.UndiscoveredIcon = undiscoveredIcon;
        this.IconTint = iconTint;
        this.IconScale = iconScale;
        this.LocalIconScale = localIconScale;
        this.UseLargeButton = useLargeButton;
        this.NormalizedPosition = normalizedPosition;
        // Icons built from explicit values can't be selected, so the chart leaves their buttons
        // disabled.
        this.Selectable = false;
        this.RelativeToPlanet = relativeToPlanet;
        this.CelestialBody = celestialBody;
        this.ZRotationDeg = zRotationDeg;
    }

    // For real world interactables in one of our planet local chart views or SOLAR SYSTEM MAP
    public DynamicStarChartIconData(CelestialBodyChartDescriptor iconDescriptor, Utilities.Axis axis2, bool local)
    {
        // Only Y and Z are supported; any other axis logs a warning and leaves every field at its
        // default value.
        if(axis2 != Utilities.Axis.Y && axis2 != Utilities.Axis.Z)
        {
            Utilities.LogWarning("DynamicStarChartIconData does not support construction with axis2 = " + axis2.ToString());
            return;
        }

        // Local charts use positions relative to the planet, while the solar-system chart uses the
        // absolute ones.
        Vector2 normalizedSideViewPosition = (local ? iconDescriptor.NormalizedRelativeSideViewPosition : iconDescriptor.NormalizedSideViewPosition);
        Vector2 normalizedTopDownPosition = (local ? iconDescriptor.NormalizedRelativeTopDownPosition : iconDescriptor.NormalizedTopDownPosition);

        this.Icon = iconDescriptor.Icon;
        this.UndiscoveredIcon = iconDescriptor.UndiscoveredIcon;
        this.IconTint = iconDescriptor.IconTint;
        // Descriptor scales are single numbers turned into uniform vectors: 1.5 becomes (1.5, 1.5,
        // 1.5).
        this.IconScale = Vector3.one * iconDescriptor.IconScale;
        this.LocalIconScale = Vector3.one * iconDescriptor.LocalIconScale;
        this.UseLargeButton = iconDescriptor.UseLargeButton;
        // Y selects the side view and Z selects the top-down view.
        this.NormalizedPosition = (axis2 == Utilities.Axis.Y ? normalizedSideViewPosition : normalizedTopDownPosition);
        this.Selectable = true;
        this.RelativeToPlanet = (iconDescriptor.RelativeToPlanet == null ? null : iconDescriptor.RelativeToPlanet.GetComponent<CelestialBody>());
        this.CelestialBody = iconDescriptor.CelestialBody;
        this.ZRotationDeg = 0f;
    }
}
