/*
 * Sends Facebook app requests to the checked friends, then grants the invite rewards. OnClick
 * collects the checked ids, logs tracking events, shows loading and sends the request.
 * AppRequestCallback forwards the recipients from the response to FBEngine, whose reply reaches
 * ShowRewardPopup; that opens one reward popup per reward, plays the gift sound and hides loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using DeltaDNA;

public class btnSendRequest : MonoBehaviour
{
    /// <summary>
    /// Set on click and read back in ShowRewardPopup after the request and the server round trip.
    /// </summary>
    private int friendListCount;

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        List<Friend> friendList = FBEngine.friendList;

        List<string> idList = new List<string>();

        foreach (Friend fr in friendList)
        {
            if (fr.isChecked)
            {
                idList.Add(fr.fb_id);
            }
        }

        // With no friend checked, nothing is sent and no loading is shown.
        if (idList.Count > 0)
        {
            friendListCount = idList.Count;

            // @fusion_track
            if (!PlayerPrefs.HasKey("First session - invites") && TrackController.IS_FUSEBOX_START_SESSION)
            {
                // Counts above 10 collapse to 10+, so 7 sends 7 and 12 sends 10+.
                String numberInvites = idList.Count <= 10 ? idList.Count.ToString() : "10+";
                Singleton<TrackController>.instance.sendEvent("First session - invites", "Number of friends invited", numberInvites);
                PlayerPrefs.SetInt("First session - invites", 1);
                PlayerPrefs.Save();
            }
            else if (PlayerPrefs.HasKey("First session - invites") && TrackController.IS_FUSEBOX_START_SESSION)
            {
                String numberInvites = idList.Count <= 10 ? idList.Count.ToString() : "10+";
                Singleton<TrackController>.instance.sendEvent("Invite friends", "Number of friends", numberInvites);
            }

            // @deltadna
            if (Config.DELTA_DNA_EVENT)
            {
                // Stays 0 when LevelInfo has no level entry.
                int level = 0;
                if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey("level"))
                {
                    level = Singleton<PlayerInfo>.instance.LevelInfo["level"];
                }
                EventBuilder eventParam = new EventBuilder().AddParam("clientVersion", BundleVersionBindings.BundleVersion).
                    AddParam("userLevel", level).AddParam("socialType", "INVITE_FRIEND");
                Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("social", eventParam);
            }

            LoadingManager.ShowLoading(false);
            string[] ids = idList.ToArray();
            FBConnect.AppRequest("message", AppRequestCallback, ids, "Send Request");
        }
    }

    void AppRequestCallback(string response)
    {
        JSONNode jsonNode = JSONEngine.ParseToJSONNode(response);
        // The recipient ids come from the response's to array, re-serialized as a JSON string.
        string friend_ids = JSONEngine.JSONArrayToJSONString(jsonNode["to"].AsArray);
        Singleton<FBEngine>.instance.inviteFriendNotify(friend_ids, ShowRewardPopup);
    }

    public void playGiftSound()
    {
        AudioClip _clip = BundleManager.LoadAudioClip("gift", "SFX");
        GameObject soundObject = (GameObject)Instantiate(Resources.Load("Prefabs/GameSound"));

        GameSound gameSound = soundObject.GetComponent<GameSound>();
        gameSound.SoundClip = _clip;
        gameSound.SoundVolume = CommonConfig.SOUND_VOLUME;
        gameSound.SoundDestroy = true;
        gameSound.SoundType = CommonConfig.FX_MODE;
        gameSound.Play = true;
    }

    private void ShowRewardPopup(List<Reward> itemRewardList)
    {
        // @fusion_track
        if (TrackController.IS_FUSEBOX_START_SESSION)
        {
            String numberInvites = friendListCount <= 10 ? friendListCount.ToString() : "10+";
            // Three events share the friend bucket, each with one context: the stage, the session
            // count, and the stored Out of Hearts count, which is 0 when absent.
            Singleton<TrackController>.instance.sendEvent("Friends reward", "Number of friends", numberInvites, "Stage", StageEngine.currentStage);

            Singleton<TrackController>.instance.sendEvent("Friends reward", "Number of friends", numberInvites,
                "Sessions", Singleton<TrackController>.instance.getSessionCount());

            Singleton<TrackController>.instance.sendEvent("Friends reward", "Number of friends", numberInvites,
                "Out of Hearts", !PlayerPrefs.HasKey("Out of Hearts") ? 0 : PlayerPrefs.GetInt("Out of Hearts"));
        }

        // Each reward is cast to ItemReward, and one popup opens per reward, so two rewards give
        // two popups.
        foreach (ItemReward reward in itemRewardList)
        {
            GameObject rewardPopup = (GameObject)Instantiate(BundleManager.LoadPrefab("Popup_GemReward_Prefab", "CommonPopup"));
            ContainerRewardEvents messageRewardPopup = rewardPopup.GetComponentInChildren<ContainerRewardEvents>();
            messageRewardPopup.setReward(reward.name, reward.amount, 0, null, null);
        }
        playGiftSound();
        LoadingManager.HideLoading();
    }
}
