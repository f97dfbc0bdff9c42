/*
 * Shows a countdown as a localized label, rebuilt every frame in Update from the span set through
 * the static setTimer. The span is static, so one value is shared by every Clock.
 */
using UnityEngine;
using SmartLocalization;

public class Clock : MonoBehaviour {

    private dfLabel _label;
    private LanguageManager languageManager;
    private static System.TimeSpan span;

    // Use this for initialization
    void Start()
    {
        _label = GetComponent<dfLabel>();
    }

    public static double setTimer
    {
        // Takes seconds; for example, 90000 seconds becomes a span of 1 day and 1 hour.
        set {span = System.TimeSpan.FromSeconds(value);}
    }

    void Update()
    {
        languageManager = LanguageManager.Instance;
        languageManager.ChangeLanguage(PlayerInfo.SmartLocalizationCurrentLanguage);

        // Above 24 total hours it shows days and hours, so 90000 seconds reads 1D 1H. Otherwise it
        // shows the hours and minutes components.
        if (span.TotalHours > 24)
        {
            _label.Text = string.Format("{0}  {1}D {2}H ", languageManager.GetTextValue("WeekyRanking_Popup_Ranking"), span.Days, span.Hours);
        }
        else
        {
            _label.Text = string.Format("{0}  {1}H {2}M ", languageManager.GetTextValue("WeekyRanking_Popup_Ranking"), span.Hours, span.Minutes);
        }
    }


    
}
