/*
 * Awake points the web sprite at the AdvertiseEngine.Ads image URL.
 */
using UnityEngine;

public class LoadAdsImage : MonoBehaviour {

    private dfWebSprite _webSprite;

    public void Awake() {
        _webSprite = GetComponent<dfWebSprite>();
        _webSprite.URL = AdvertiseEngine.Ads;
    }
}
