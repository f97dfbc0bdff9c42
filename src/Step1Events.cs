/*
 * First tutorial message box. A click sets a flag; on the next Update the box sets
 * TutorialControl.step2, which the second box watches, and destroys itself. OnDestroy sends a
 * first-session tracking step with the time since timeStampAtFirstTime, only in session 1 and only
 * once, marked by a PlayerPrefs key.
 */
using UnityEngine;

public class Step1Events : MonoBehaviour {
    dfPanel _panel;
    bool countDown = false;
	// Use this for initialization
	public void Start () {
        _panel = GetComponent<dfPanel>();
    }
    
    // Update is called once per frame
    void Update ()
    {
        if (countDown)
        {
            TutorialControl.step2 = true;
            Destroy(_panel.gameObject);
        }

    }

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        countDown = true;
	}	
	
	
    
    void OnDestroy () {
        if (!PlayerPrefs.HasKey("04. Tutorial-msgbox1-clicked") &&
            TrackController.IS_FUSEBOX_START_SESSION && Singleton<TrackController>.instance.getSessionCount() == 1)
        {
            Singleton<TrackController>.instance.sendEvent("First session", "Steps", "04. Tutorial-msgbox1-clicked", "Time spent", (float)(Singleton<TrackController>.instance.getTimeStampNow() - Singleton<TrackController>.instance.timeStampAtFirstTime));
            PlayerPrefs.SetInt("04. Tutorial-msgbox1-clicked",1);
            PlayerPrefs.Save();
        }
	}
}
