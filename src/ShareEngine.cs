using UnityEngine;
using SimpleJSON;

/// <summary>
/// Reports a shared link to the server, which rewards the share. The reply carries error (0 on
/// success) and message.
/// </summary>
public class ShareEngine : Singleton<ShareEngine>
{
	public delegate void Callback (JSONNode data);

	public static void ReportShareLink (string score, Callback callback)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("score", score);
		string url = CommonConfig.API_URL + "route=game/facebook/share";
		instance.StartCoroutine (ServerEngine.PostData (url, form, data => {
			if (callback != null) {
				callback (data);
			}
		}));
	}
}
