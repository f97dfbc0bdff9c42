/*
 * Holds the advertisement image value fetched from the server. The instance property lazily spawns
 * a persistent prefab copy, and RetrieveAds sends a GET whose reply, in InitAds, stores the image
 * string in the static Ads field.
 */
using UnityEngine;
using SimpleJSON;

public class AdvertiseEngine : MonoBehaviour {
	private static AdvertiseEngine _advertiseEngine;
	public delegate void Callback();
	public  static string Ads;
	private Callback callback;

	public static AdvertiseEngine instance
	{
		get
		{
			if(_advertiseEngine == null)
			{
				GameObject engineObject = Instantiate(Resources.Load("Prefabs/AdvertiseEngine")) as GameObject;
				DontDestroyOnLoad(engineObject);
				_advertiseEngine = engineObject.GetComponent<AdvertiseEngine>();
			}
			return _advertiseEngine;
		}
	}

	public void RetrieveAds()
	{
		LogManager.Log("Retrieve Ads");
		string url = CommonConfig.API_URL+"route=game/advertise";
		StartCoroutine(ServerEngine.GetData(url,new ServerEngine.Callback(InitAds),true));
	}
	
	private void InitAds(JSONNode data)
	{
		// An empty image value leaves the previous Ads value in place.
		if(data["image"].Value!=string.Empty){
			Ads = data["image"].Value;
		}
	}
}
