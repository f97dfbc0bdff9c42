/*
 * On Start, loads the sprite at CommonConfig.MAP_COMING_PREFAB from Resources into the assigned
 * Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloudBackgroundHandle : MonoBehaviour
{
	public Image image;

	public CloudBackgroundHandle ()
	{
	}

	// Use this for initialization
	void Start ()
	{
		image.sprite = Resources.Load<Sprite> (CommonConfig.MAP_COMING_PREFAB);
	}
}
