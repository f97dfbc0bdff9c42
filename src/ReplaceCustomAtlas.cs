using UnityEngine;

/// <summary>
/// Points a control at another atlas than its own: customAtlasName, when set, replaces the name.
/// </summary>
public class ReplaceCustomAtlas : MonoBehaviour
{
	public string customAtlasName;

	public string GetCustomAtlasName(string atlasName)
	{
		return string.IsNullOrEmpty(customAtlasName) ? atlasName : customAtlasName;
	}
}
