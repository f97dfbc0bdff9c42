/*
 * Frees texture memory for the df UI atlases. ClearMemory records the texture names of atlases
 * whose names contain "common", clears the df material cache and unloads unused assets.
 * UnloadTexture then unloads the main texture of each material in the df material cache, except
 * font textures and the recorded common ones. A common texture stays loaded only if ClearMemory
 * ran before UnloadTexture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MemoryManager
{
    /// <summary>
    /// Filled only by ClearMemory; it grows across calls and has no duplicates.
    /// </summary>
    public static List<string> commonTextureName;
    public static void ClearMemory()
    {
        LogManager.Log("Clear Memory");

        if (commonTextureName == null)
            commonTextureName = new List<string>();
        
        dfAtlas[] atlasArray = Resources.FindObjectsOfTypeAll<dfAtlas>();

        foreach (dfAtlas _atlas in atlasArray)
        {
            // Searches every loaded atlas, active or not, so atlases of inactive objects are
            // recorded too.
            if(_atlas.name.Contains("common") && !commonTextureName.Contains(_atlas.Material.mainTexture.name))
            {
                LogManager.Log("Common texture : " + _atlas.Material.mainTexture.name);
                commonTextureName.Add(_atlas.Material.mainTexture.name);
            }
        }
        dfMaterialCache.Clear();
        Resources.UnloadUnusedAssets();
        
    }	

    public static void UnloadTexture()
    {
        Material[] materialArray = Resources.FindObjectsOfTypeAll<Material>();

        foreach (Material material in materialArray)
        {
            if (dfMaterialCache.caches.ContainsKey(material))
            {
				// Textures whose names match "font" by this check are never unloaded.
				if (!material.mainTexture.name.Contains("font", true))
                {
                    if (commonTextureName != null && commonTextureName.Contains(material.mainTexture.name))
                    {
                        LogManager.Log("Prevent Unloading : " + material.mainTexture);
                    }
                    else
                    {
                        LogManager.Log("Unload : " + material.mainTexture);
                        Resources.UnloadAsset(material.mainTexture);
                    }                    
                }

            }
        }
    }

}
