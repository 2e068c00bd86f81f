using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texts by key from a language file under Resources, one "key=value" a line. The localized texts
/// of the current scene register here; a key the file lacks is shown as it is.
/// </summary>
public class CLanguageManager
{
	public const string DEFAULT_LANGUAGE = "Languages/Default";

	private static Dictionary<string, string> dictionary = null;
	private static List<CUGUITextUtility> listLocalize = new List<CUGUITextUtility>();

	public static void AddLocalize(CUGUITextUtility textUtility)
	{
		listLocalize.Add(textUtility);
	}

	public static void RemoveAllLocalize()
	{
		listLocalize.Clear();
	}

	public static bool IsLanguageLoaded()
	{
		return dictionary != null;
	}

	public static void LoadDefaultLanguage()
	{
		dictionary = new Dictionary<string, string>();
		TextAsset file = Resources.Load<TextAsset>(DEFAULT_LANGUAGE);
		foreach (string line in file.text.Split('\n'))
		{
			int split = line.IndexOf('=');
			if (split > 0)
				dictionary[line.Substring(0, split)] = line.Substring(split + 1).TrimEnd('\r');
		}
	}

	public static string LoadKey(string key)
	{
		string text;
		if (dictionary != null && dictionary.TryGetValue(key, out text))
			return text;
		return key;
	}
}
