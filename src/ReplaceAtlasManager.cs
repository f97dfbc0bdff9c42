/*
 * Chooses resolution- and language-specific dfGUI atlases at runtime. Init caches the language and
 * the SD or HD suffix and folder in static fields, and both loaders call it lazily while the
 * language is still null. Each loader builds a file name and a Resources path from the last '_'
 * segment of the atlas name. It tries Resources first and then an asset bundle keyed by the
 * resolution folder and that segment. Replace installs the result as atlas.Replacement, while
 * LoadAtlasFromName returns it.
 */
using UnityEngine;

public class ReplaceAtlasManager : Singleton<ReplaceAtlasManager>
{
	static string suffixLanguage;
	static string suffixResolution;
	static string resolutionFolder;

	public void Init()
	{
		suffixLanguage = PlayerInfo.CurrentLanguage;
		if ("SD".Equals(ResolutionToReplace()))
		{
			suffixResolution = string.Empty;
			resolutionFolder = "SD";
		}
		else
		{
			suffixResolution = "-hd";
			resolutionFolder = "HD";
		}
	}

	public void Replace(dfAtlas atlas, string customSuffixResolution = null, ReplaceCustomAtlas replaceCustomAtlas = null)
	{
		if (suffixLanguage == null) Singleton<ReplaceAtlasManager>.instance.Init();
		
		if (atlas != null)
		{
			string atlasName = atlas.name;
			
			string nameReplace = atlasName;
			
			string localized = suffixLanguage;

			string bundleKey = string.Empty;
			
			string atlasTypeName = string.Empty;
			
			if (replaceCustomAtlas != null) atlasName = replaceCustomAtlas.GetCustomAtlasName(atlasName);
			
			string[] result = atlasName.Split(new char[] { '_' });
			string atlasNow = result[result.Length - 1];

			// Only names ending in "object" are localized: their folder is the language, or
			// "object" when no language is set, and the language is appended. Other names use
			// their last segment as the folder and get no language.
			if (!atlasNow.Equals("object"))
			{
				atlasTypeName = atlasNow;
				localized = null;
			}
			else
			{
				atlasTypeName = localized;
				if (string.IsNullOrEmpty(localized))
				{
					atlasTypeName = "object";
				}
			}
			
			// On HD with language "en", "ui_object" becomes "ui_object_en-hd" under Atlas/HD/en/,
			// and "ui_menu" becomes "ui_menu-hd" under Atlas/HD/menu/.
			nameReplace = atlasName + 
				(!string.IsNullOrEmpty(localized) ? "_" + localized : string.Empty) + 
				(customSuffixResolution == null ? suffixResolution : customSuffixResolution);
				
			bundleKey = "Atlas_" + resolutionFolder + "_" + atlasTypeName;
			
			bool isHaveKey = true;
			
			isHaveKey = BundleManager.bundleList.ContainsKey(bundleKey);

			// Loads only when a different name is wanted and the current replacement doesn't
			// already carry it.
			if (atlas.name != nameReplace)
			{
			if (atlas.Replacement == null || atlas.Replacement.name != nameReplace)
			{
				GameObject replaceAtlasObject = null;
				string replaceAtlasPath = string.Empty;
				
				replaceAtlasPath = "Atlas/" + resolutionFolder + "/" + atlasTypeName + "/" + nameReplace;
				
				replaceAtlasObject = Resources.Load<GameObject>(replaceAtlasPath);

				LogManager.Log("replaceAtlasObject : " + replaceAtlasObject);

				if (isHaveKey && replaceAtlasObject == null)
				{
					replaceAtlasPath = nameReplace;
					AssetBundle assetBundle = BundleManager.bundleList[bundleKey];
					if (assetBundle != null)
					{
						replaceAtlasObject = assetBundle.Load(replaceAtlasPath) as GameObject;
						
						LogManager.Log("replaceAtlasObject from bundle => " + replaceAtlasObject);
					}
				}

				if (replaceAtlasObject != null)
				{
					dfAtlas newAtlas = replaceAtlasObject.GetComponent<dfAtlas>();
					atlas.Replacement = newAtlas;
					LogManager.Log("replaceAtlasPath = " + replaceAtlasPath);
				}
				else if (customSuffixResolution == null)
					{
						this.Replace(atlas, string.Empty, replaceCustomAtlas);
					}
			}
			}

			// An atlas that already has the wanted name serves itself, so any earlier replacement
			// is dropped.
			if (atlas.name == nameReplace)
			{
				atlas.Replacement = null;
			}
		}
	}

	public static dfAtlas LoadAtlasFromName(string atlasName, string customSuffixResolution = null)
	{
		if (suffixLanguage == null) Singleton<ReplaceAtlasManager>.instance.Init();

		GameObject replaceAtlasObject = null;
		string folderName = null;
						
		string nameReplace;

		if ("SD".Equals(ResolutionToReplace()))
		{
			LogManager.Log("screen sd");
			folderName = "SD";
			nameReplace = atlasName;
		}
		else
		{
			LogManager.Log("screen hd");
			folderName = "HD";
			nameReplace = atlasName + "-hd";
		}
		
		string atlasTypeName = string.Empty;
		string bundleKey = string.Empty;
		
		// The name used comes from the cached suffixResolution or customSuffixResolution, with no
		// language part.
		nameReplace = atlasName + (customSuffixResolution == null ? suffixResolution : customSuffixResolution);
		
		string[] result = atlasName.Split(new char[]{'_'});
		string atlasNow = result[result.Length - 1];
		atlasTypeName = atlasNow;
		
		// For "atlas_mission_dynamic" on HD this gives type "dynamic", key "Atlas_HD_dynamic" and
		// path "Atlas/HD/dynamic/atlas_mission_dynamic-hd".
		bundleKey = "Atlas_" + resolutionFolder + "_" + atlasTypeName;
		
		LogManager.Log("bundleKey:" + bundleKey+",folderName:"+folderName);
		bool isHaveKey = true;
		isHaveKey = BundleManager.bundleList.ContainsKey(bundleKey);
		// Without an HD bundle, the key becomes the type plus "_SD" and the name loses its suffix,
		// while the Resources path keeps the HD folder.
		if (isHaveKey == false && "HD".Equals (resolutionFolder)) {
			bundleKey = atlasTypeName + "_SD";
			nameReplace = atlasName;
		}
		
		string replaceAtlasPath = string.Empty;
		
		replaceAtlasPath = "Atlas/" + resolutionFolder + "/" + atlasTypeName + "/" + nameReplace;
		
		replaceAtlasObject = Resources.Load<GameObject>(replaceAtlasPath);
		
		LogManager.Log("replaceAtlasObject : " + replaceAtlasObject);
		
		if (BundleManager.bundleList.ContainsKey(bundleKey) && replaceAtlasObject == null)
		{
			replaceAtlasPath = nameReplace;
			AssetBundle assetBundle = BundleManager.bundleList[bundleKey];
			if (assetBundle != null)
			{
				replaceAtlasObject = assetBundle.Load(replaceAtlasPath) as GameObject;
				
				LogManager.Log("replaceAtlasObject from bundle => " + replaceAtlasObject);
			}
		}
		// Gives null when neither Resources nor the bundle held the atlas.
		return replaceAtlasObject != null ? replaceAtlasObject.GetComponent<dfAtlas>() : null;
	}

	public static string ResolutionToReplace()
	{
		int memoryRequiredMB = 512;
		memoryRequiredMB = 1024;
		// Chooses SD for screens at most 1080 pixels wide or with under 1024 MB of system memory,
		// unless TEST_MODE and FORCE_HD_RESOLUTION are both true.
		if (Config.TEST_MODE==false||Config.FORCE_HD_RESOLUTION==false){
			if (Screen.width <= 1080 || (SystemInfo.systemMemorySize < memoryRequiredMB)) return "SD";
		}
		return "HD";
	}
}
