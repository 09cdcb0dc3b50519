using UnityEngine;

/// <summary>
/// Every saved game value as a string in PlayerPrefs.
/// </summary>
public class AppPlayerPrefs
{
	public enum PARAM_TYPE {INT}

	/// <summary>
	/// "0" for a key never saved, but "1" for a level: levels count from 1.
	/// </summary>
	public static string getValue(string key, PARAM_TYPE type)
	{
		if (PlayerPrefs.HasKey(key))
			return PlayerPrefs.GetString(key);
		if (key.EndsWith("_level"))
			return "1";
		return "0";
	}

	public static void recordValue(string key, string value, PARAM_TYPE type)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static string language
	{
		get { return Language.CurrentLanguage(); }
		set { Language.SwitchLanguage(value); }
	}
}
