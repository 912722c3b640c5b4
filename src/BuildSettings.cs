/// <summary>
/// Build-wide constants, plus the single backend instance that persistent data goes through.
/// </summary>
public static class BuildSettings {
    public static readonly bool DEBUG_BUILD = false;
    public static readonly string CURRENT_YEAR = "2019";
    public static readonly string VERSION_STRING = "v1.0.0-4";

    public static readonly IDataBackend PERSISTENT_DATA_BACKEND = new PlayerPrefsDataBackend();

}
