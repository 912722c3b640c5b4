/// <summary>
/// This is a key-value store. Each getter returns its default value when the key is missing.
/// </summary>
public interface IDataBackend
{
	void SetString(string key, string val);
	void SetInt(string key, int val);
	void SetFloat(string key, float val);
	void SetBool(string key, bool val);

	string GetString(string key, string defaultVal = null);
	int GetInt(string key, int defaultVal = 0);
	float GetFloat(string key, float defaultVal = 0f);
	bool GetBool(string key, bool defaultVal = false);

	void DeleteAll();
}
