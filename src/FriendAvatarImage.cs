/*
 * Forwards an avatar URL to the dfWebSprite, which is cached in Start, so URL must not be set
 * before Start runs.
 */
using UnityEngine;

public class FriendAvatarImage : MonoBehaviour {
	private dfWebSprite _webSprite;
	
	public void Start() {
		_webSprite = GetComponent<dfWebSprite>();
		
	}
	
	public string URL {
		set {
			_webSprite.URL = value;
		}
	}
}
