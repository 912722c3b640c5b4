/*
 * Implements IDataBackend by passing each call to Unity's PlayerPrefs, so values persist under
 * string keys between sessions. Each getter returns the supplied default when its key is absent.
 */
using UnityEngine;
public class PlayerPrefsDataBackend : IDataBackend {
    public PlayerPrefsDataBackend() {
    }
    public void SetString(string key, string val) {
        PlayerPrefs.SetString(key, val);
    }
    public void SetInt(string key, int val) {
        PlayerPrefs.SetInt(key, val);
    }
    public void SetFloat(string key, float val) {
        PlayerPrefs.SetFloat(key, val);
    }
    /// <summary>
    /// PlayerPrefs has no bool storage, so bools go through the Utilities helpers.
    /// </summary>
    public void SetBool(string key, bool val) {
        Utilities.PlayerPrefsSetBool(key, val);
    }
    public string GetString(string key, string defaultVal = null) {
        return PlayerPrefs.GetString(key, defaultVal);
    }
    public int GetInt(string key, int defaultVal = 0) {
        return PlayerPrefs.GetInt(key, defaultVal);
    }
    public float GetFloat(string key, float defaultVal = 0) {
        return PlayerPrefs.GetFloat(key, defaultVal);
    }
    public bool GetBool(string key, bool defaultVal = false) {
        return Utilities.PlayerPrefsGetBool(key, defaultVal);
    }
    /// <summary>
    /// Clears every PlayerPrefs key of the application, not only keys written through this class.
    /// </summary>
    public void DeleteAll() {
        PlayerPrefs.DeleteAll();
    }
}
