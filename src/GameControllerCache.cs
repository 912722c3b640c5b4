using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Snapshots scene objects into lists: every celestial body, the subset whose IsPlanet is true,
/// every chart descriptor and every FTUE waypoint arrow. The properties are null until
/// PopulateCache runs. Objects spawned or destroyed later show up only after another call.
/// </summary>
public class GameControllerCache 
{
	private List<CelestialBody> allBodiesInSystem;
	public List<CelestialBody> AllBodiesInSystem 
	{ 
		get
		{
			return allBodiesInSystem;
		}
	}

	private List<CelestialBody> allPlanetsInSystem;
	public List<CelestialBody> AllPlanetsInSystem 
	{ 
		get
		{
			return allPlanetsInSystem;
		}
	}

	private List<CelestialBodyChartDescriptor> allChartDescriptorsInSystem;
	public List<CelestialBodyChartDescriptor> AllChartDescriptorsInSystem 
	{ 
		get
		{
			return allChartDescriptorsInSystem;
		}
	}
	
	private List<FTUEWaypointArrow> allFTUEWaypointArrows;
	public List<FTUEWaypointArrow> AllFTUEWaypointArrows
	{
		get
		{
			return allFTUEWaypointArrows;
		}
	}
	
	public void PopulateCache()
	{
		allBodiesInSystem = new List<CelestialBody>( Object.FindObjectsOfType<CelestialBody>() );

		// The list Where in Extensions builds a new list, so the planet list is separate from
		// allBodiesInSystem.
		allPlanetsInSystem = allBodiesInSystem.Where(
			(CelestialBody body) => {
				return body.IsPlanet;
			}
		);

		allChartDescriptorsInSystem = new List<CelestialBodyChartDescriptor>( Object.FindObjectsOfType<CelestialBodyChartDescriptor>() );
		allFTUEWaypointArrows = new List<FTUEWaypointArrow>( Object.FindObjectsOfType<FTUEWaypointArrow>() );
	}
}
