using UnityEngine;

/// <summary>
/// Booleans kept in PlayerPrefs as 1 (true) and 0 (false).
/// </summary>
public class PrefsUtil
{
	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
	
	public static bool GetBool(string key, bool defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}
}
