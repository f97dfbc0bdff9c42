/*
 * Serializable record of one language's display name, sprite name and code, filled by position in
 * ListLanguage.
 */
using UnityEngine;

[System.Serializable]
public class LanguageInfo{
	public string language_name;
	public string image_name;
	public string language_code;

	public LanguageInfo (string language_name, string image_name,string language_code)
	{
		this.language_name = language_name;
		this.image_name = image_name;
		this.language_code = language_code;
	}
}
