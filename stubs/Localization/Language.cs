// Stand-in for the localization package: texts from Resources/language_database.txt (a key and
// its English, Traditional Chinese and Simplified Chinese texts a line, tab-separated), the
// language kept in the prefs, and blank placeholder art for each language.
using System.Collections.Generic;
using UnityEngine;

public enum LanguageCode { ENGLISH, TRADITIONAL_CHINESE, SIMPLIFIED_CHINESE }

public static class Language
{
	private const string PrefKey = "Language";
	private static Dictionary<string, string[]> texts;

	/// <summary>
	/// The key's text in the current language; the key itself when the database lacks it.
	/// </summary>
	public static string Get(string key)
	{
		if (texts == null)
		{
			texts = new Dictionary<string, string[]>();
			TextAsset database = Resources.Load("language_database") as TextAsset;
			foreach (string line in database.text.Split('\n'))
			{
				string[] parts = line.TrimEnd('\r').Split('\t');
				if (parts.Length == 4)
				{
					texts[parts[0]] = parts;
				}
			}
		}
		string[] entry;
		return texts.TryGetValue(key, out entry) ? entry[1 + (int)CurrentLanguage()] : key;
	}

	/// <summary>
	/// A blank placeholder texture named after the current language and the asset.
	/// </summary>
	public static Object GetAsset(string name)
	{
		return Resources.Load(CurrentLanguage() + "/" + name);
	}

	public static LanguageCode CurrentLanguage()
	{
		return (LanguageCode)PlayerPrefs.GetInt(PrefKey, (int)LanguageCode.ENGLISH);
	}

	public static void SwitchLanguage(LanguageCode code)
	{
		PlayerPrefs.SetInt(PrefKey, (int)code);
	}
}
