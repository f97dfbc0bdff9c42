/*
 * Draws the level and percentage. While the static updateLevel flag is set, it moves LevelInfo
 * toward ToLevelInfo by one step per frame. The step is computed once per stretch and kept in
 * expDiff, and clearing expDiff forces a new computation. LevelInfo itself is changed, so the
 * labels and the bar show the animated value.
 */
using UnityEngine;

public class LvBarEvents : MonoBehaviour
{

    public dfLabel levelLabel;
    public dfLabel percentLabel;
    public dfProgressBar percentprogressBar;

    public float updateValue;

    public float updateValueCurrent;

    /// <summary>
    /// Reset to false in Start; while false the bar only mirrors LevelInfo.
    /// </summary>
    public static bool updateLevel;
    /// <summary>
    /// Null means the step for the current stretch is still to be computed.
    /// </summary>
    private float? expDiff;

    private static float animationTime = 2;

    public void Start()
    {
        updateLevel = false;
        Singleton<PlayerEngine>.instance.retrieveLevel();
    }

    private void Update()
    {
        if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey("level") && (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey("percentage")))
        {
            if (updateLevel)
            {
                if (Singleton<PlayerInfo>.instance.ToLevelInfo.ContainsKey("level") && Singleton<PlayerInfo>.instance.ToLevelInfo.ContainsKey("percentage"))
                {
                    if (Singleton<PlayerInfo>.instance.ToLevelInfo["level"] > Singleton<PlayerInfo>.instance.LevelInfo["level"])
                    {
                        if (expDiff == null)
                        {
                            // Span in percent points across levels: level 3 at 40% toward level 5
                            // gives (5-3)*100 + (100-40) = 260.
                            expDiff = (Singleton<PlayerInfo>.instance.ToLevelInfo["level"] - Singleton<PlayerInfo>.instance.LevelInfo["level"]) * 100 + (100 - Singleton<PlayerInfo>.instance.LevelInfo["percentage"]);
                            // Divides by twice the frame count expected in animationTime: at
                            // smoothDeltaTime 0.02, (int)(2/0.02*2) = 200, so 260/200 = 1.3 per
                            // frame.
                            updateValue = expDiff.Value / (int)(animationTime / Time.smoothDeltaTime * 2);
                            updateValueCurrent = Singleton<PlayerInfo>.instance.LevelInfo["percentage"];
                        }

                        updateValueCurrent += updateValue;
                        Singleton<PlayerInfo>.instance.LevelInfo["percentage"] = (int)updateValueCurrent;

                        // Reaching 100% rolls over to 0% of the next level and clears expDiff, so
                        // the step is recomputed for the gap that remains.
                        if (Singleton<PlayerInfo>.instance.LevelInfo["percentage"] >= 100)
                        {
                            Singleton<PlayerInfo>.instance.LevelInfo["percentage"] = 0;
                            Singleton<PlayerInfo>.instance.LevelInfo["level"] += 1;
                            expDiff = null;
                        }

                    }
                    else if (Singleton<PlayerInfo>.instance.ToLevelInfo["level"] == Singleton<PlayerInfo>.instance.LevelInfo["level"] && Singleton<PlayerInfo>.instance.ToLevelInfo["percentage"] > Singleton<PlayerInfo>.instance.LevelInfo["percentage"])
                    {
                        if (expDiff == null)
                        {
                            expDiff = Singleton<PlayerInfo>.instance.ToLevelInfo["percentage"] - Singleton<PlayerInfo>.instance.LevelInfo["percentage"];
                            // On the same level, going from 40% to 70% at smoothDeltaTime 0.02
                            // gives 30 / 100 frames = 0.3 per frame.
                            updateValue = expDiff.Value / (int)(animationTime / Time.smoothDeltaTime);
                            updateValueCurrent = Singleton<PlayerInfo>.instance.LevelInfo["percentage"];
                        }
                        updateValueCurrent += updateValue;
                        Singleton<PlayerInfo>.instance.LevelInfo["percentage"] = (int)updateValueCurrent;

                        // Clamps the last step so the shown percentage never passes the target.
                        if (Singleton<PlayerInfo>.instance.LevelInfo["percentage"] > Singleton<PlayerInfo>.instance.ToLevelInfo["percentage"])
                        {
                            Singleton<PlayerInfo>.instance.LevelInfo["percentage"] = Singleton<PlayerInfo>.instance.ToLevelInfo["percentage"];
                        }
                    }
                }
            }
            else
            {
                expDiff = null;
            }

            levelLabel.Text = Singleton<PlayerInfo>.instance.LevelInfo["level"].ToString();
            percentLabel.Text = Singleton<PlayerInfo>.instance.LevelInfo["percentage"].ToString() + "%";
            percentprogressBar.Value = Singleton<PlayerInfo>.instance.LevelInfo["percentage"];
        }
        else
        {
            // Without both keys nothing is drawn this frame, and LevelInfo takes ToLevelInfo's
            // value for later frames.
            Singleton<PlayerInfo>.instance.LevelInfo = Singleton<PlayerInfo>.instance.ToLevelInfo;
        }
    }

}
