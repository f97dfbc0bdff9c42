/*
 * Caches the sliced sprite in Awake and swaps its sprite name on request.
 */
using UnityEngine;

public class FruitImageEvents : MonoBehaviour
{

    private dfSlicedSprite _slicedSprite;

    public void Awake()
    {
        _slicedSprite = GetComponent<dfSlicedSprite>();
    }

    public void setImageWithName(string imageName)
    {
        _slicedSprite.SpriteName = imageName;
    }

}
