/*
 * Write-only URL property that forwards to the dfWebSprite fetched in Awake.
 */
using UnityEngine;

public class GetSpriteImage : MonoBehaviour {
    private dfWebSprite _sprite;

    public void Awake() {
        _sprite = GetComponent<dfWebSprite>();
    }

    public string URL
    {
        set
        {
            _sprite.URL = value;
        }
    }
}
