/*
 * Talks to the game server's player inbox routes: it fetches messages and splits them into plain
 * and item-bearing lists, sends an item or a help request to a friend by fb_id, marks messages
 * read and redeems their rewards. Every request is posted through ServerEngine.PostData as a
 * coroutine, and a private handler reads the reply and then calls the delegate the caller passed
 * in. Each kind of delegate is kept in one field (otherCallback or rewardCallback), so a newer
 * request replaces the callback of one still waiting for its reply. Parsed lists and counters live
 * in static fields, readable without the instance.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MessageEngine : Singleton<MessageEngine>
{
	public delegate void Callback();

	public delegate void RewardCallback(List<Reward> rewardList, string send_back);

	/// <summary>
	/// Inbox entries whose item_name is empty or the text "null"; rebuilt from scratch on each
	/// CreateMessageList.
	/// </summary>
	public static List<ItemMessageInfo> messageList;

	/// <summary>
	/// Inbox entries that carry an item name; filled in the same pass as messageList.
	/// </summary>
	public static List<ItemMessageInfo> itemMessageList;

	public static List<HelpFriendInfo> helpFriendList;

	/// <summary>
	/// Taken from result.new_cnt, and only updated when the reply holds a messages node.
	/// </summary>
	public static int new_cnt;

	/// <summary>
	/// Item name sent by sendMessage and sendHelpRequest and by RankingEngine's friend stage
	/// requests; starts as "heart".
	/// </summary>
	public static string itemToSend;

	/// <summary>
	/// Shared by retrieveMessages, sendMessage, sendHelpRequest and readMessage; each one
	/// overwrites it before posting.
	/// </summary>
	private MessageEngine.Callback otherCallback;

	private MessageEngine.RewardCallback rewardCallback;

	static MessageEngine()
	{
		itemToSend = "heart";
	}

	/// <summary>
	/// Posts an empty form; CreateMessageList parses the reply before the callback runs.
	/// </summary>
	public void retrieveMessages(MessageEngine.Callback callback = null)
	{
		LogManager.Log("Retrieve Message");
		WWWForm form = new WWWForm();
		this.otherCallback = callback;
		string url = CommonConfig.API_URL + "route=game/player/inbox";
		base.StartCoroutine(ServerEngine.PostData(url, form, new ServerEngine.Callback(this.CreateMessageList), false));
	}

	/// <summary>
	/// Both static lists are replaced before the reply is checked, so a null or message-less reply
	/// leaves them empty and the caller's callback still runs. Each entry becomes an
	/// ItemMessageInfo with its image strings copied into an ArrayList, then it is routed by
	/// item_name: a value such as "potion" goes to itemMessageList, while "" or "null" goes to
	/// messageList.
	/// </summary>
	private void CreateMessageList(JSONNode data)
	{
		MessageEngine.messageList = new List<ItemMessageInfo>();
		MessageEngine.itemMessageList = new List<ItemMessageInfo>();
		if (data != null && data["result"]["messages"] != null)
		{
			JSONArray messages = data["result"]["messages"].AsArray;
			MessageEngine.new_cnt = data["result"]["new_cnt"].AsInt;
			foreach (JSONNode current in messages)
			{
				string avatar = current["avatar"].Value;
				int messageId = current["message_id"].AsInt;
				string message = current["message"].Value;
				string detail = current["detail"].Value;
				string itemName = current["item_name"].Value;
				int amount = current["amount"].AsInt;
				int status = current["status"].AsInt;
				float secLeft = current["sec_left"].AsFloat;
				JSONArray images = current["images"].AsArray;
				ArrayList imageList = new ArrayList();
				foreach (JSONNode image in images)
				{
					imageList.Add(image.Value);
				}
				ItemMessageInfo item = new ItemMessageInfo(avatar, messageId, message, detail, itemName, amount, status, secLeft, imageList);
				if (string.IsNullOrEmpty(itemName) || itemName.Equals("null"))
				{
					MessageEngine.messageList.Add(item);
				}
				else
				{
					MessageEngine.itemMessageList.Add(item);
				}
			}
		}
		if (this.otherCallback != null)
		{
			this.otherCallback();
		}
	}

	public void sendMessage(string fb_id, MessageEngine.Callback callback)
	{
		LogManager.Log("Send Message");
		WWWForm form = new WWWForm();
		form.AddField("fb_id", fb_id);
		form.AddField("item_name", MessageEngine.itemToSend);
		this.otherCallback = callback;
		string url = CommonConfig.API_URL + "route=game/player/sendMessage";
		base.StartCoroutine(ServerEngine.PostData(url, form, new ServerEngine.Callback(this.CommonCallback), false));
	}

	public void sendHelpRequest(string fb_id, MessageEngine.Callback callback)
	{
		LogManager.Log("Send HelpRequest");
		WWWForm form = new WWWForm();
		form.AddField("fb_id", fb_id);
		form.AddField("item_name", MessageEngine.itemToSend);
		this.otherCallback = callback;
		string url = CommonConfig.API_URL + "route=game/player/helpRequest";
		base.StartCoroutine(ServerEngine.PostData(url, form, new ServerEngine.Callback(this.CommonCallback), false));
	}

	public void readMessage(int message_id, MessageEngine.Callback callback)
	{
		LogManager.Log("Read Message");
		WWWForm form = new WWWForm();
		form.AddField("message_id", message_id);
		this.otherCallback = callback;
		string url = CommonConfig.API_URL + "route=game/player/readMessage";
		base.StartCoroutine(ServerEngine.PostData(url, form, new ServerEngine.Callback(this.CommonCallback), false));
	}

	/// <summary>
	/// Handles the replies to sendMessage, sendHelpRequest and readMessage; the reply body is
	/// ignored and only the stored callback runs.
	/// </summary>
	private void CommonCallback(JSONNode data)
	{
		if (this.otherCallback != null)
		{
			this.otherCallback();
		}
	}

	/// <summary>
	/// The reply goes to RedeemRewardCallback, which passes the parsed rewards to rewardCallback.
	/// </summary>
	public void redeemReward(int message_id, MessageEngine.RewardCallback rewardCallback)
	{
		LogManager.Log("Redeem Reward");
		WWWForm form = new WWWForm();
		form.AddField("message_id", message_id);
		this.rewardCallback = rewardCallback;
		string url = CommonConfig.API_URL + "route=game/player/redeemReward";
		base.StartCoroutine(ServerEngine.PostData(url, form, new ServerEngine.Callback(this.RedeemRewardCallback), false));
	}

	/// <summary>
	/// Uses the same redeemReward route and handler as redeemReward and differs only in sending
	/// message_id as a string field.
	/// </summary>
	public void redeemAllReward(string message_id, MessageEngine.RewardCallback rewardCallback)
	{
		LogManager.Log("Redeem Reward");
		WWWForm form = new WWWForm();
		form.AddField("message_id", message_id);
		this.rewardCallback = rewardCallback;
		string url = CommonConfig.API_URL + "route=game/player/redeemReward";
		base.StartCoroutine(ServerEngine.PostData(url, form, new ServerEngine.Callback(this.RedeemRewardCallback), false));
	}

	/// <summary>
	/// Turns result.item into Rewards through ItemEngine.getItemRewardList and reads
	/// result.send_back as a string. When there is no result, the callback gets an empty list and a
	/// null send_back.
	/// </summary>
	private void RedeemRewardCallback(JSONNode data)
	{
		List<Reward> list = new List<Reward>();
		string sendBack = null;
		if (data["result"] != null)
		{
			JSONArray items = data["result"]["item"].AsArray;
			sendBack = data["result"]["send_back"];
			if (items != null)
			{
				list = ItemEngine.getItemRewardList(items);
			}
		}
		if (this.rewardCallback != null)
		{
			this.rewardCallback(list, sendBack);
		}
	}
}
