/*
 * Shares to Facebook from a button. OnClick logs in first if needed, then shareToFacebook picks
 * the path by action_type: a screenshot photo post, a feed link after a share report, or an Open
 * Graph story. The photo and story paths wait until ScreenShotManager has a screenshot and upload
 * it as PNG. The story path then publishes either a beat story for a beaten friend or a score
 * story built on a newly created fusion point object. The result callbacks hide the loading
 * indicator and show a message.
 */
using Facebook;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class btnFacebookEvent : MonoBehaviour
{

    /// <summary>
    /// A centered 150 by 100 rectangle; on a 1080 by 1920 screen it starts at (465, 910).
    /// </summary>
    private Rect windowRect = new Rect((Screen.width - 150) / 2, (Screen.height - 100) / 2, 150, 100);
    public const string FACEBOOK_ACTION_LOGIN = "login";
    public const string FACEBOOK_ACTION_APP_REQUEST = "app_request";
    public const string FACEBOOK_ACTION_POST_TEXT = "post_text";
    public const string FACEBOOK_ACTION_POST_PHOTO = "post_photo";
    public const string FACEBOOK_ACTION_SHARE_LINK = "share_link";
    public const string FACEBOOK_ACTION_OPEN_GRAPH_STORY = "open_graph_story";

    /// <summary>
    /// Only post_photo, share_link and open_graph_story start a share; with any other value,
    /// shareToFacebook does nothing.
    /// </summary>
    public string action_type;
    public ShareEngine.Callback doneShareLinkCallback;

    JSONNode reportData;

    private bool show = false;
    private string message_show;

    public GUIStyle myStyle;

    public void Start()
    {
    }

    void OnGUI()
    {
        if (show)
        {
            windowRect = GUI.Window(0, windowRect, DialogWindow, string.Empty, myStyle);
        }
    }

    void DialogWindow(int windowID)
    {
        message_show = "You have successfully shared your score.";
        GUI.color = Color.black;
        GUI.Label(new Rect((windowRect.width - 22) / 2, 5, 22, 40), "Info");
        GUI.Label(new Rect(10, 25, windowRect.width, 40), message_show);

        float buttonTop = 70;
        // Done closes the dialog by clearing show, which stops OnGUI from drawing it.
        if (GUI.Button(new Rect((windowRect.width - 100) / 2, buttonTop, 100, 20), "Done"))
        {
            show = false;
        }
    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (FB.IsLoggedIn)
        {
            LogManager.Log("facebook already logged in and need to post or share photo ranking");
            LoadingManager.ShowLoading(false);
            shareToFacebook();
        }
        else
        {
            LogManager.Log("try to login");
            // The share runs only from the login callback, after the login completes.
            FBConnect.CallFBLogin(() =>
            {
                LogManager.Log("after facebook logged in and need to post or share photo ranking");
                shareToFacebook();
            });
        }
    }

    void shareToFacebook()
    {
        if (action_type.Equals(FACEBOOK_ACTION_POST_PHOTO))
        {
            LogManager.Log("try to post photo");
            StartCoroutine(shareScreenshot());
        }
        else if (action_type.Equals(FACEBOOK_ACTION_SHARE_LINK))
        {
            LogManager.Log("try to share link");
            StartCoroutine(shareLinkToFacebook());
        }
        else if (action_type.Equals(FACEBOOK_ACTION_OPEN_GRAPH_STORY))
        {
            LogManager.Log("try to share open graph story");
            StartCoroutine(shareOpenGraphStory());
        }
    }

    void FBRequestCallback(string response)
    {
        LoadingManager.HideLoading();
    }

    void FBShareScoreCallback(FBResult result)
    {
        LogManager.Log(result.Text);
        LoadingManager.HideLoading();
        // A non-null Error shows the failure message; otherwise the success message is shown.
        if (result.Error != null)
        {
            LogManager.Log("share fb failed");
            AndroidMessage.Create("Error", "Something went wrong, cannot share your score.");
        }
        else
        {
            LogManager.Log("share fb success");
            AndroidMessage.Create("Info", "You have successfully shared your score.");
        }
    }

    IEnumerator shareLinkToFacebook()
    {
        yield return null;
        prepareToShareLink();
    }

    private void prepareToShareLink()
    {
        // A fixed value passed to the share report; the report's reply is kept and later handed to
        // doneShareLinkCallback.
        string scoreBase64 = "1234";
        ShareEngine.ReportShareLink(scoreBase64, DoneReportShare);
    }

    private void DoneReportShare(JSONNode data)
    {
        reportData = data;
        // Test mode swaps in the test picture; all other feed fields come from CommonConfig.
        FBConnect.Feed(CommonConfig.FACEBOOK_SHARE_LINK, CommonConfig.FACEBOOK_LINK_TITLE, CommonConfig.FACEBOOK_LINK_CAPTION, CommonConfig.FACEBOOK_LINK_DESCRIPTION, !Config.TEST_MODE ? CommonConfig.FACEBOOK_LINK_PICTURE : CommonConfig.FACEBOOK_LINK_PICTURE_TEST, DoneShareLink);
    }

    private void DoneShareLink(FBResult response)
    {
        LogManager.Log("DoneReportShare in button " + response);

        // The stored report data is passed on whatever the feed response was, but only if a
        // callback is set.
        if (doneShareLinkCallback != null)
        {
            doneShareLinkCallback(reportData);
        }
    }

    private static WWWForm createScreenShotWWWForm()
    {
        // Reads the screenshot that waitForRecentScreenShot waited for, so call this only after
        // that coroutine has finished.
        byte[] pngBytes = ScreenShotManager.RecentScreenShot.EncodeToPNG();

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddBinaryData("image", pngBytes, "screenshot.png");
        return wwwForm;
    }

    private IEnumerator shareScreenshot()
    {
        yield return StartCoroutine(waitForRecentScreenShot());
        FBConnect.PostPhoto(createScreenShotWWWForm(), FBShareScoreCallback);
    }

    private IEnumerator shareOpenGraphStory()
    {
        yield return StartCoroutine(waitForRecentScreenShot());
        FBConnect.StagingImage(createScreenShotWWWForm(), uploadScreenShotCallback);
    }

    private IEnumerator waitForRecentScreenShot()
    {
        // Init starts a capture, and the loop then polls at each frame end until RecentScreenShot
        // is set; it keeps waiting for as long as that stays null.
        Singleton<ScreenShotManager>.instance.Init();
        while (ScreenShotManager.RecentScreenShot == null)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    private void uploadScreenShotCallback(string imageData)
    {
        JSONNode jsonNode = JSONEngine.ParseToJSONNode(imageData);

        // The uri of the uploaded screenshot, used only by the score story.
        string imageUrl = jsonNode["uri"];
        GamePlay gamePlay = GameObject.FindGameObjectWithTag("GamePlay").GetComponent<GamePlay>();
        // A beaten friend id selects the beat story; otherwise the score story uses Score plus
        // Bonus, so 3000 plus 500 posts 3500.
        if (gamePlay.scoreManager.beatenFriendFacebookID != null)
        {
            // Publish Beat story.
            string friendFacebookID = gamePlay.scoreManager.beatenFriendFacebookID.Value.ToString();
            createBeatStory(friendFacebookID);
        }
        else
        {
            // Publish Score story.
            int score = gamePlay.scoreManager.Score + gamePlay.scoreManager.Bonus;
            createFusionPoint(score, imageUrl, createScoreStory);
        }
    }

    private void createFusionPoint(int score, string imageUrl, FBConnect.Callback callback)
    {
        GamePlay gamePlay = GameObject.FindGameObjectWithTag("GamePlay").GetComponent<GamePlay>();
        // Rank is log2 of the highest tile minus 1, truncated: tile 8 gives 2 and tile 2048 gives
        // 10. It indexes the character names.
        int rank = (int)Mathf.Log(gamePlay.scoreManager.HighestTile, 2) - 1;

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters["app_id"] = CommonConfig.APP_API;
        parameters["title"] = score.ToString();
        parameters["url"] = CommonConfig.APP_DOWNLOAD_LINK;
        parameters["image"] = imageUrl;
        // {0} is the score, {1} the character name, {2} the highest tile and {3} the game mode
        // name.
        parameters["description"] = string.Format(
            @"I discovered {1} #{2}. Total Score: {0} in {3} mode. Challenge me in Fusion Two - 2048. http://fusiontwo.obtevel.com/",
            score.ToString(),
            CommonConfig.CHARACTER_NAME_DICTIONARY[rank],
            gamePlay.scoreManager.HighestTile,
            System.Enum.GetName(typeof(GamePlay.Mode), GamePlay.mode));

        // The callback receives the created object's data, and createScoreStory reads its id.
        FBConnect.CreateObject("fusion_two:fusion_point", parameters, callback);
    }

    private void createScoreStory(string fusionPointData)
    {
        JSONNode jsonNode = JSONEngine.ParseToJSONNode(fusionPointData);

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        // Links the story to the fusion point object created just before.
        parameters["fusion_point"] = jsonNode["id"];
        parameters["fb:explicitly_shared"] = "true";

        FBConnect.CreateStory("fusion_two:score", parameters, FBShareScoreCallback);
    }

    private void createBeatStory(string friendFacebookID)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters["profile"] = friendFacebookID;
        // Uses the configured link picture, not the uploaded screenshot.
        parameters["image"] = CommonConfig.FACEBOOK_LINK_PICTURE;
        parameters["url"] = CommonConfig.APP_DOWNLOAD_LINK;
        parameters["fb:explicitly_shared"] = "true";

        FBConnect.CreateStory("fusion_two:beat", parameters, FBShareScoreCallback);
    }
}
