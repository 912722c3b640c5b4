using UnityEngine;

/// <summary>
/// Immutable after construction: every property has a private setter.
/// </summary>
public class SolarSystemData
{

	public SolarSystemData(string reference, string name, int costToUnlock,
		ShipData.ClassType shipClassRequired, PositionAndRotation playerEntryLocation)
	{
		Reference = reference;
		Name = name;
		CostToUnlock = costToUnlock;
		ShipClassRequired = shipClassRequired;
		PlayerEntryLocation = playerEntryLocation;
	}

	public string Reference {
		get;
		private set;
	}

	/**
     * Localized.
     */
	public string Name {
		get;
		private set;
	}

	/**
     * XP
     */
	public int CostToUnlock {
		get;
		private set;
	}

	/**
     * Minimum.
     */
	public ShipData.ClassType ShipClassRequired {
		get;
		private set;
	}

	/**
     * Entry position and rotation for player when entering this system for the first time
     */
	public PositionAndRotation PlayerEntryLocation {
		get;
		private set;
	}
}
