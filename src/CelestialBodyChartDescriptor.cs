/*
 * In the editor, this keeps the star-chart data for its CelestialBody. Outside play mode,
 * OnValidate and OnEnable recompute the cached world position and its normalized top-down and side
 * positions. They also register this component with the body and fill in the chart text from the
 * body's first description line when none is set. The relative-position getters instead compute on
 * each read from the live geometry position, scaled by localChartScaleDownFactor against the
 * relativeTo objects.
 */
using System;
using UnityEngine;

/// <summary>
/// RequireComponent means GetComponent&lt;CelestialBody&gt; in the configure method finds a body;
/// ExecuteInEditMode lets OnEnable run in the editor.
/// </summary>
[RequireComponent(typeof(CelestialBody))]
[ExecuteInEditMode]
public class CelestialBodyChartDescriptor : MonoBehaviour {

	public enum Type {
		RelativeToSystem,
		RelativeToPlanet,
	}

	[SerializeField] Type type;
	[SerializeField] GameObject relativeToContainer;
	[SerializeField] GameObject relativeToPlanet;

	[Header("Star Chart Display")]
	[SerializeField] Sprite icon;
	[SerializeField] Sprite undiscoveredIcon;
	[SerializeField] string descriptionForChart;

	[Header("Calculated Position Values")]
	[SerializeField] CelestialBody celestialBody;
	[SerializeField] Vector3 celestialBodyPosition;
	[SerializeField] Vector2 normalizedTopDownPosition;
	[SerializeField] Vector2 normalizedSideViewPosition;

	[SerializeField] float localityRadius = 10000;
	[SerializeField] float localChartScaleDownFactor = 1;
	[SerializeField] Color iconTint = new Color(1, 1, 1);
	[SerializeField] float iconScale = 0.5f;
	[SerializeField] float localIconScale = 0.5f;
	[SerializeField] bool useOversizedButton = true;

	public Type LocalityType {
		get { return type; }
	}

	public GameObject RelativeToContainer {
		get { return relativeToContainer; }
	}

	public GameObject RelativeToPlanet {
		get { return relativeToPlanet; }
	}

	public float LocalChartScaleDownFactor {
		get { return localChartScaleDownFactor; }
	}

	public float LocalityRadius {
		get { return localityRadius; }
	}

	public CelestialBody CelestialBody {
		get { return celestialBody; }
	}

	public string Description {
		// Null or empty chart text falls back to the body's formatted Description.
		get { return string.IsNullOrEmpty(descriptionForChart) ? celestialBody.Description : descriptionForChart; }
	}

	// used to position the icon in the top-down view
	public Vector2 NormalizedTopDownPosition {
		get { return normalizedTopDownPosition; }
	}

	// used to position the icon in the sideways view
	public Vector2 NormalizedSideViewPosition {
		get { return normalizedSideViewPosition; }
	}

	// used to position the icon in the top-down view, within a container
	public Vector2 NormalizedRelativeTopDownPosition {
		// Computed from the current geometry position on every read, unlike the cached normalized
		// positions; Z gives the top-down view and Y the side view.
		get { return StarChartIconComputationHelper.GetNormalized2DPosition(CelestialBody.BodyGeometry.transform.position, Utilities.Axis.Z, localChartScaleDownFactor, relativeToContainer, relativeToPlanet); }
	}

	// used to position the icon in the sideways view, within a container
	public Vector2 NormalizedRelativeSideViewPosition {
		get { return StarChartIconComputationHelper.GetNormalized2DPosition(CelestialBody.BodyGeometry.transform.position, Utilities.Axis.Y, localChartScaleDownFactor, relativeToContainer, relativeToPlanet); }
	}

	public Vector3 CelestialBodyPosition {
		get { return celestialBodyPosition; }
	}
	public Sprite Icon {
		get { return icon; }
	}
	public Sprite UndiscoveredIcon {
		get { return undiscoveredIcon; }
	}
	public Color IconTint {
		get { return iconTint; }
	}
	public float IconScale {
		get { return iconScale; }
	}
	public float LocalIconScale {
		get { return localIconScale; }
	}
	public bool UseLargeButton {
		get { return useOversizedButton; }
	}

	void OnValidate() {
		// Skipped in play mode, where UpdateChartDescriptorFromEditor would ignore the call
		// anyway.
		if (!Application.isPlaying) {
			ConfigureSelfAndAssociatedCelestialBody();
		}
	}

	// NOTE - not sure why this is needed? Unity fails to fire OnValidate on the first update...
	void OnEnable() {
		if (!Application.isPlaying) {
			ConfigureSelfAndAssociatedCelestialBody();
		}
	}

	void ConfigureSelfAndAssociatedCelestialBody() {
		// Uses this GameObject's position rather than the body's geometry, with a scale factor of
		// 1.
		this.celestialBodyPosition = this.gameObject.transform.position;
		this.normalizedTopDownPosition = StarChartIconComputationHelper.GetNormalized2DPosition(celestialBodyPosition, Utilities.Axis.Z, 1);
		this.normalizedSideViewPosition = StarChartIconComputationHelper.GetNormalized2DPosition(celestialBodyPosition, Utilities.Axis.Y, 1);
		this.celestialBody = GetComponent<CelestialBody>();
		this.celestialBody.UpdateChartDescriptorFromEditor(this);
		if (string.IsNullOrEmpty(this.descriptionForChart) && !string.IsNullOrEmpty(this.celestialBody.DescriptionUnformatted)) {
			// Only the text before the first newline is copied, and only when descriptionForChart
			// is empty, so text typed into that field is kept.
			this.descriptionForChart = this.celestialBody.DescriptionUnformatted.Split('\n')[0];
		}
	}
}
