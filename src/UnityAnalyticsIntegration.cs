using UnityEngine;
using UnityEngine.Cloud.Analytics;


public class UnityAnalyticsIntegration : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

        // Starts the analytics session once, when this object starts.
        UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_APP_ID");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
