// Stand-in for the SmartLocalization library: LanguageManager reads the plain language files the game ships
// as Resources/Localization/<code>.txt (one "key=value" a line) and answers texts in the chosen language.
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager
	{
		static LanguageManager instance;
		readonly Dictionary<string, Dictionary<string, string>> loaded = new Dictionary<string, Dictionary<string, string>>();
		Dictionary<string, string> texts;

		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LanguageManager();
					instance.ChangeLanguage("en");
				}
				return instance;
			}
		}

		/// <summary>Switches to the language with this code; a code without a file keeps the current language.</summary>
		public void ChangeLanguage(string languageCode)
		{
			Dictionary<string, string> t;
			if (!loaded.TryGetValue(languageCode ?? "", out t))
			{
				TextAsset file = Resources.Load<TextAsset>("Localization/" + languageCode);
				if (file != null)
				{
					t = new Dictionary<string, string>();
					foreach (string line in file.text.Split('\n'))
					{
						int eq = line.IndexOf('=');
						if (eq > 0) t[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r');
					}
				}
				loaded[languageCode ?? ""] = t;
			}
			if (t != null) texts = t;
			else Debug.LogError("SmartLocalization: no language file for " + languageCode);
		}

		/// <summary>The text for the key in the current language; a missing key gives the key back.</summary>
		public string GetTextValue(string key)
		{
			string v;
			return texts != null && key != null && texts.TryGetValue(key, out v) ? v : key;
		}
	}
}
