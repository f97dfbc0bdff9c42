/*
 * Skips the cut scene straight to the Map scene. It first logs the skip as a first-session step
 * under the same PlayerPrefs key CutScene sets when the video ends, so only one of the two events
 * is recorded.
 */
using UnityEngine;

public class SkipButtonEvents : MonoBehaviour
{
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (!PlayerPrefs.HasKey("08. Video finished or skipped") && TrackController.IS_FUSEBOX_START_SESSION && Singleton<TrackController>.instance.getSessionCount() == 1)
        {
            Singleton<TrackController>.instance.sendEvent("First session", "Steps", "08. Video skipped", "Time spent", (float)(Singleton<TrackController>.instance.getTimeStampNow() - Singleton<TrackController>.instance.timeStampAtFirstTime));
            PlayerPrefs.SetInt("08. Video finished or skipped", 1);
            PlayerPrefs.Save();
        }
        Application.LoadLevel("Map");
    }
}
