/*
 * Second tutorial message box. It stays hidden until TutorialControl.step2 is set, then Update
 * shows it. A click makes the next Update set step3 for the third box and destroy this one.
 * OnDestroy records a one-time first-session tracking step under its own PlayerPrefs key.
 */
using UnityEngine;

public class Step2Events : MonoBehaviour {

    dfPanel _panel;
    bool countDown = false;
    // Use this for initialization
    public void Start () {
        _panel = GetComponent<dfPanel>();
    }
    
    // Update is called once per frame
    void Update ()
    {
        // Visibility is checked every frame, so the box appears on the first frame after step2
        // turns true.
        if (TutorialControl.step2 && !_panel.IsVisible)
        {
            _panel.IsVisible = true;
        }

        if (countDown)
        {
            TutorialControl.step3 = true;
            Destroy(_panel.gameObject);
        }

    }

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        countDown = true;
	}	
	
	
    
    void OnDestroy () {
        if (!PlayerPrefs.HasKey("05a. Tutorial-msgbox2-clicked") &&
            TrackController.IS_FUSEBOX_START_SESSION && Singleton<TrackController>.instance.getSessionCount() == 1)
        {
            Singleton<TrackController>.instance.sendEvent("First session", "Steps", "05a. Tutorial-msgbox2-clicked", "Time spent", (float)(Singleton<TrackController>.instance.getTimeStampNow() - Singleton<TrackController>.instance.timeStampAtFirstTime));
            PlayerPrefs.SetInt("05a. Tutorial-msgbox2-clicked",1);
            PlayerPrefs.Save();
        }
	}
}
