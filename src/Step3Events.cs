/*
 * Third tutorial message box. Update shows the panel once TutorialControl.step3 is set. When the
 * object is destroyed, it sends its first-session tracking step once, guarded by a PlayerPrefs
 * key.
 */
using UnityEngine;

public class Step3Events : MonoBehaviour {

    dfPanel _panel;
    // Use this for initialization
    public void Start () {
        _panel = GetComponent<dfPanel>();
    }
    
    // Update is called once per frame
    void Update ()
    {
        if (TutorialControl.step3 && !_panel.IsVisible)
        {
            _panel.IsVisible = true;
        }

    }
    
	void OnDestroy () {
        // The step is sent only in the first tracked session and only if not already recorded.
        if (!PlayerPrefs.HasKey("05b. Tutorial-msgbox3-clicked") &&
            TrackController.IS_FUSEBOX_START_SESSION && Singleton<TrackController>.instance.getSessionCount() == 1)
        {
            Singleton<TrackController>.instance.sendEvent("First session", "Steps", "05b. Tutorial-msgbox3-clicked", "Time spent", (float)(Singleton<TrackController>.instance.getTimeStampNow() - Singleton<TrackController>.instance.timeStampAtFirstTime));
            PlayerPrefs.SetInt("05b. Tutorial-msgbox3-clicked",1);
            PlayerPrefs.Save();
        }
	}
}
