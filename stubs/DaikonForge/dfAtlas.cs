// Stand-in for the Daikon Forge GUI library: the texture atlas and the cache of render materials.
using System.Collections.Generic;
using UnityEngine;

public class dfAtlas : MonoBehaviour
{
	Material material;

	/// <summary>An atlas used in place of this one by every control that names this one.</summary>
	public dfAtlas Replacement { get; set; }

	/// <summary>The replacement's material when replaced; an atlas loaded without art gets a blank one named after it.</summary>
	public Material Material
	{
		get
		{
			if (Replacement != null) return Replacement.Material;
			if (material == null)
			{
				material = new Material(Shader.Find("Daikon Forge/Default UI Shader")) { name = name };
				material.mainTexture = new Texture2D(1, 1) { name = name };
			}
			return material;
		}
		set { material = value; }
	}
}

public static class dfMaterialCache
{
	/// <summary>Render materials made from each atlas or font material.</summary>
	public static Dictionary<Material, List<Material>> caches = new Dictionary<Material, List<Material>>();

	public static void Clear() { caches.Clear(); }
}
