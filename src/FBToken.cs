/*
 * When logged in, exchanges the Facebook access token at the configured endpoint, stores the
 * returned token in FBConnect.Token and then destroys itself.
 */
using UnityEngine;
using SimpleJSON;

public class FBToken : MonoBehaviour
{
	void Start () {
		if(FB.IsLoggedIn)
		{
			StartCoroutine(ServerEngine.GetData(CommonConfig.APP_EX_TOKEN + FB.AccessToken, new ServerEngine.Callback(CallBackToken),false));
		}
	}

	void CallBackToken(JSONNode data)
	{
		FBConnect.Token = data["access_token"];
		Destroy(this.gameObject);
	}
}
