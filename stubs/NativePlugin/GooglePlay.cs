// Stand-in for the native plug-in's Google Play / Game Center services: sign-in connects as the local player
// (player_connected on the next frame), achievements reported are kept (each unlocks once), push registration gives a local id.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayConnection : Singletone<GooglePlayConnection>
{
	public void connect() { StartCoroutine(Connected()); }

	IEnumerator Connected()
	{
		yield return null;
		dispatch("player_connected");
	}
}

public class GooglePlayManager : Singletone<GooglePlayManager>
{
	/// <summary>The achievements unlocked, in order; unlocking one again changes nothing.</summary>
	public static readonly List<string> Reported = new List<string>();
	public void reportAchievementById(string achievementId) { if (!Reported.Contains(achievementId)) Reported.Add(achievementId); }
}

public static class GameCenterManager
{
	/// <summary>No Game Center here: no achievement has progress.</summary>
	public static float getAchievementProgress(string achievementId) { return 0f; }
}

public class GoogleCloudMessageService : Singletone<GoogleCloudMessageService>
{
	public string registrationId { get; private set; }
	public string lastMessage { get; private set; }

	public void RgisterDevice(string senderId)
	{
		registrationId = "local-registration-" + senderId;
		dispatch("cloud_message_service_registration_recived");
	}
}
