/*
 * Builds the static language list in Awake by pairing the values of the name, image and code
 * dictionaries by position, so their value orders must line up.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListLanguage : Singleton<ListLanguage> {
	[SerializeField]
	public static List<LanguageInfo> listLanguage;

	public int count;

	void Awake(){
		listLanguage = new List<LanguageInfo> ();
		string[] languageName = new string[CommonConfig.LANGUAGES_NAME_DICTIONARY.Count];
		string[] languageImage = new string[CommonConfig.LANGUAGES_NAME_DICTIONARY.Count];
		string[] languageCode = new string[CommonConfig.LANGUAGES_NAME_DICTIONARY.Count];

		int index = 0;
		foreach (string name in CommonConfig.LANGUAGES_NAME_DICTIONARY.Values) {
			languageName [index] = name;
			// After the last slot the index goes back to 0, so the image and code passes also
			// start from slot 0.
			if (index == languageName.Length - 1) {
				index = 0;
			} else {
				index++;
			}
		}

		foreach (string image in CommonConfig.LANGUAGES_IMAGE_DICTIONARY.Values) {
			languageImage [index] = image;
			if (index == languageImage.Length - 1) {
				index = 0;
			} else {
				index++;
			}
		}

		foreach (string code in CommonConfig.LANGUAGES_CODE_DICTIONARY.Values) {
			languageCode [index] = code;
			if (index == languageCode.Length - 1) {
				index = 0;
			} else {
				index++;
			}
		}

		// Adds one entry per name, so the third name pairs with the third image and the third
		// code.
		for (int i =0; i <CommonConfig.LANGUAGES_NAME_DICTIONARY.Count;i++) {
			listLanguage.Add (new LanguageInfo (languageName [i], languageImage [i], languageCode [i]));
		}
	}

	void Update(){
	}
}
