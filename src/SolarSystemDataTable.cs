using System.Collections.Generic;
using UnityEngine;

public static class SolarSystemDataTable
{

	/// <summary>
	/// These strings are both the dictionary keys and each system's Reference, so changing one
	/// changes the lookup key too.
	/// </summary>
	public const string SYSTEM_1_REF = "SolarSystem1";
	public const string SYSTEM_2_REF = "SolarSystem2";
	public const string SYSTEM_3_REF = "SolarSystem3";

	/**
     * Map of "reference string" => associated data entity
     * This is made readonly so that while its values can be changed, the structure can't be changed.
     */
	private readonly static Dictionary<string, SolarSystemData> Data = new Dictionary<string, SolarSystemData>
	{
		{ SYSTEM_1_REF,
			new SolarSystemData(
				SYSTEM_1_REF,
				"Gemini System",
				0,
				ShipData.ClassType.C,
				new PositionAndRotation(new Vector3(4480674.0f, 0.0f, 0.0f), new Quaternion(0, -0.705f, 0, 0.705f))
			)
		},
		{ SYSTEM_2_REF,
			new SolarSystemData(
				SYSTEM_2_REF,
				"Alaz System",
				100,
				ShipData.ClassType.B,
				new PositionAndRotation(new Vector3(4480674.0f, 0.0f, 0.0f), new Quaternion(0, -0.705f, 0, 0.705f))
			)
		},
		{ SYSTEM_3_REF,
			new SolarSystemData(
				SYSTEM_3_REF,
				"Uorosar Nebula",
				100,
				ShipData.ClassType.B,
				new PositionAndRotation(new Vector3(3441932, 264269, 0f), new Quaternion(0, -0.706f, 0, 0.706f))
			)
		},
	};

	/// <summary>
	/// Throws KeyNotFoundException for an unknown reference, including null, since the indexer is
	/// used instead of TryGetValue.
	/// </summary>
	public static SolarSystemData Get(string reference)
	{
		return Data[reference];
	}
}
