/*
 * A single instance loads the text table for the platform language and keeps it across scenes.
 * Awake destroys any later copy and parses InternalPlugin.GetLanguage, uppercased, into
 * LocalizationLang. It then loads Resources/Localization/<lang>, or EN when that asset is missing,
 * and splits each line at its first '='. GetText returns the key itself when no text is stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Тексты на языке системы из таблицы Resources/Localization/<LANG> (строки key=text)
public class Localization : MonoBehaviour
{
	public static LocalizationLang currentLanguage = LocalizationLang.EN;

	private static Localization instance;

	private Dictionary<string, string> texts = new Dictionary<string, string>();

	public static Localization GetInstance()
	{
		return instance;
	}

	public virtual void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		// A language string that names no LocalizationLang member makes Enum.Parse throw here.
		currentLanguage = (LocalizationLang)Enum.Parse(typeof(LocalizationLang), InternalPlugin.GetLanguage().ToUpper());
		TextAsset table = (Resources.Load("Localization/" + currentLanguage) ?? Resources.Load("Localization/EN")) as TextAsset;
		foreach (string line in table.text.Split('\n'))
		{
			int i = line.IndexOf('=');
			// Lines without '=' or with an empty key are skipped. A repeated key keeps its last
			// text, and a literal \n in a text becomes a line break.
			if (i > 0)
				texts[line.Substring(0, i)] = line.Substring(i + 1).TrimEnd('\r').Replace("\\n", "\n");
		}
	}

	public virtual string GetDir()
	{
		return currentLanguage + "/";
	}

	public string GetText(string key)
	{
		string text;
		return texts.TryGetValue(key, out text) ? text : key;
	}
}
