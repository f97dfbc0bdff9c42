/*
 * Singleton that loads the player's Facebook profile and friends, and links or invites through the
 * game server. Each public method stores its callback in a private field and starts a request. A
 * matching handler parses the reply into the static profile, friendList or a reward list, then
 * calls the stored callback. Friends come either from the Graph API directly or from the server.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class FBEngine : Singleton<FBEngine> {

	public delegate void Callback();
	public delegate void RewardCallback(List<Reward> rewardList);
	private Callback otherCallback;
	private Callback retrieveProfileCallback;
	private Callback retrieveFriendListCallback;
	private Callback connectFBCallback;
	private RewardCallback rewardCallback;

	public static Player profile;
	public static List<Friend> friendList;


	#region Profile
	public void retrieveProfile(Callback callback)
	{
		LogManager.Log("Retrieve Profile");
		WWWForm form = new WWWForm(); 

		retrieveProfileCallback = callback;
		string url = CommonConfig.API_URL + "route=game/facebook";

		StartCoroutine(ServerEngine.PostData(url,form,new ServerEngine.Callback(CreateProfile),false));

	}
	#endregion 

	#region Friend

	public void retrieveFBFriendList(Callback callback){
		retrieveFriendListCallback = callback;
		// Graph friends go to FBFriendCallback, which builds a fresh list with an avatar URL for
		// each id.
		FB.API("me/friends",Facebook.HttpMethod.GET,FBFriendCallback);
	}

	private void FBFriendCallback(FBResult result){
		friendList = new List<Friend>();
		JSONNode json = JSONEngine.ParseToJSONNode(result.Text);
		JSONArray friends = json["data"].AsArray;
		
		foreach(JSONNode friend in friends){
			// The avatar is the Graph picture URL for the friend's id at 140 by 140 pixels.
			friendList.Add(new Friend(friend["id"].Value,friend["name"].Value,string.Format("http://graph.facebook.com/{0}/picture?width=140&height=140",friend["id"].Value)));
		}
		
		if(retrieveFriendListCallback!=null){
			retrieveFriendListCallback();
		}
	}

	public void retrieveFriendList(Callback callback)
	{
		// Reset here because CreateFriendList only appends; FBFriendCallback resets the list
		// itself.
		friendList = new List<Friend>();
		WWWForm form = new WWWForm(); 

		retrieveFriendListCallback = callback;
		string url = CommonConfig.API_URL + "route=game/facebook/friends";

		StartCoroutine(ServerEngine.PostData(url,form,new ServerEngine.Callback(CreateFriendList),false));
		
	}
	#endregion 

	#region connect FB
	public void connectFB(Callback callback)
	{

		LogManager.Log("Connect FB");
		WWWForm form = new WWWForm(); 
		// Sends the saved guest token; FBConnect calls this only when that key exists.
		form.AddField("guest_token",PlayerPrefs.GetString(GuestConnect.token_key));
		connectFBCallback = callback;
		string url = CommonConfig.API_URL + "route=game/facebook/connect";

		StartCoroutine(ServerEngine.PostData(url,form,new ServerEngine.Callback(ConnectFBCallback),false));
		
	}

	private void ConnectFBCallback(JSONNode data){
		// Called whatever the reply contains; the reply data is not read.
		connectFBCallback();
	}
	#endregion 

	#region Invite Friend

	public void inviteFriendNotify(string friendsList, RewardCallback callback)
	{
		rewardCallback = callback;
		
		string url = CommonConfig.API_URL + "route=game/facebook/invite";
		Dictionary<string,string> fields = new Dictionary<string, string>();

		fields.Add("friend_list", friendsList);
		// Sent with BytePostData and a field dictionary instead of a WWWForm.
		StartCoroutine(ServerEngine.BytePostData(url,fields,new ServerEngine.Callback(CreateRewardList),false));
		
	}
	#endregion 

	#region simple data method

	void CreateProfile(JSONNode data){
		JSONNode results = data["results"].AsObject;
		// The profile and callback are set only when results has an fb_profile entry; the last
		// Player argument is passed as 0.
		if(results["fb_profile"]!=null){
			results = results["fb_profile"].AsObject;
			profile = new Player(results["fb_id"].Value,results["customer_id"].AsInt,results["firstname"].Value,results["lastname"].Value,results["avatar"].Value,0);
			PlayerInfo.player = profile;
			if(retrieveProfileCallback!=null){
				retrieveProfileCallback();	
			}
		}
	}

	void CreateFriendList(JSONNode data){
		JSONArray results = data["results"].AsArray;

		foreach(JSONNode item in results){
			friendList.Add(new Friend(item["fb_id"].Value,item["firstname"].Value,item["image"].Value));
		}
		if(retrieveFriendListCallback!=null){
			retrieveFriendListCallback();	
		}
	}

	void CreateRewardList(JSONNode data){
		JSONClass results = data["results"].AsObject;
		List<Reward> list = new List<Reward>();
		// Without results or an item array, the callback still runs with an empty list.
		if(results != null && results["item"]!=null){
			JSONArray itemArray = results["item"].AsArray;
			list = ItemEngine.getItemRewardList(itemArray);
		}
		if(rewardCallback!=null){
			rewardCallback(list);
		}
	}

	#endregion 
}
