using UnityEngine;

/**
 * Provides methods for keeping settings data (including player choice) persisted to disk.
 **/
public static class SettingsDataStore
{

	#region Constants

	/// <summary>
	/// Defaults apply on first run and whenever a key is missing from the backend, since Load
	/// passes them as fallbacks.
	/// </summary>
	public const bool DEFAULT_INVERT_Y = true;
	public const bool DEFAULT_ENABLE_MUSIC = true;
	public const bool DEFAULT_ENABLE_SFX = true;
    public const bool DEFAULT_METRIC_UNITS = true;
    public const bool DEFAULT_HIGH_GRAPHICS = true;
	/// <summary>
	/// Must equal one of the three scale constants below, or GetUnitsScaleString returns null for
	/// the default.
	/// </summary>
	public const int DEFAULT_UNITS_SCALE = MEDIUM_UNITS_SCALE;
	public const float DEFAULT_LOOK_SENSITIVITY = 75.0f;

	const int SMALL_UNITS_SCALE = 15;
	const int MEDIUM_UNITS_SCALE = 500;
	const int LARGE_UNITS_SCALE = 30000;

	#endregion


	#region Private Properties

	static IDataBackend Database
	{
		get
		{
			// Resolved on every access, so each Save and Load call goes through the configured
			// backend.
			return BuildSettings.PERSISTENT_DATA_BACKEND;
		}
	}

	#endregion
	
	
	#region Public Properties

	public static bool InvertY { get; set; }
	public static bool EnableMusic { get; set; }
	public static bool EnableSFX { get; set; }
	public static float LookSensitivity { get; set; }
	public static bool MetricUnits { get; set; }
	public static int UnitsScale { get; set; }
    public static bool HighGraphicsMode { get; set; }
	
	#endregion
	
	
	#region Public Methods

	/// <summary>
	/// Resets every setting and persists immediately, overwriting anything stored.
	/// </summary>
	public static void SetToDefaults()
	{
		InvertY = DEFAULT_INVERT_Y;
		EnableMusic = DEFAULT_ENABLE_MUSIC;
		EnableSFX = DEFAULT_ENABLE_SFX;
		LookSensitivity = DEFAULT_LOOK_SENSITIVITY;
		MetricUnits = DEFAULT_METRIC_UNITS;
		UnitsScale = DEFAULT_UNITS_SCALE;
        HighGraphicsMode = DEFAULT_HIGH_GRAPHICS;
		
		Save();
	}
	
	/**
	 * Save all Setting data.
	 **/ 
	public static void Save()
	{
		Database.SetBool("settings_invert_y", InvertY);
		Database.SetBool("settings_enable_music", EnableMusic);
		Database.SetBool("settings_enable_sfx", EnableSFX);
		Database.SetFloat("settings_look_sensitivity", LookSensitivity);
		Database.SetInt("settings_units_scale", UnitsScale);
		Database.SetBool("settings_metric_units", MetricUnits);
		Database.SetBool("settings_high_graphics", HighGraphicsMode);
	}
	
	/**
	 * Load all Setting Data.
	 **/
	public static void Load()
	{
		InvertY = Database.GetBool("settings_invert_y", DEFAULT_INVERT_Y);
		EnableMusic = Database.GetBool("settings_enable_music", DEFAULT_ENABLE_MUSIC);
		EnableSFX = Database.GetBool("settings_enable_sfx", DEFAULT_ENABLE_SFX);
		LookSensitivity = Database.GetFloat("settings_look_sensitivity", DEFAULT_LOOK_SENSITIVITY);
		UnitsScale = Database.GetInt("settings_units_scale", DEFAULT_UNITS_SCALE);
		MetricUnits = Database.GetBool("settings_metric_units", DEFAULT_METRIC_UNITS);
		HighGraphicsMode = Database.GetBool("settings_high_graphics", DEFAULT_HIGH_GRAPHICS);
	}
	

	
	/**
	 * Used only by the the setting screen to convert the units scale number 
	 * into something useable by the player.
	 *
	 *@return - the units scale, a string... or null if something's wrong.
	 **/
	public static string GetUnitsScaleString()
	{
		string ret = "";
		
		switch( UnitsScale )
		{
		case SMALL_UNITS_SCALE:
			ret = "ACCURATE SHORT DISTANCES";
			break;
		case MEDIUM_UNITS_SCALE:
			ret = "COMPROMISE";
			break;
		case LARGE_UNITS_SCALE:
			ret = "ACCURATE LONG DISTANCES";
			break;
		default:
			ret = null;
			break;
		}

		return ret;
	}
	
	
	/**
	 * Used when the player selects a new option in the settings screen, 
	 * this will convert the text of the whatever string they choose into 
	 * the corresponding global unit scale.
	 *
	 *@param scale [string]: the text the user selected. 
	 **/
	public static void SetUnitsScaleByString( string scale )
	{
		switch( scale )
		{
			case "ACCURATE SHORT DISTANCES":
				UnitsScale = SMALL_UNITS_SCALE;
				break;
			case "COMPROMISE":
				UnitsScale = MEDIUM_UNITS_SCALE;
				break;
			case "ACCURATE LONG DISTANCES":
				UnitsScale = LARGE_UNITS_SCALE;
				break;
		}
	}

    /**
     * Used only by the the setting screen to convert the graphics mode boolean
     * into a string.
     */
    public static string GetGraphicsModeString()
    {
        return (HighGraphicsMode) ? "HIGH" : "LOW";
    }

    /**
     * Used when the player selects an option in the settings screen to set the current
     * graphics mode.
     */
    public static void SetGraphicsModeByString( string graphicsMode )
    {
        HighGraphicsMode = (graphicsMode == "HIGH");
    }
	
	#endregion
}
