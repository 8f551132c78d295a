/*
 * Sets a fixed Unity Analytics user ID once when this component starts.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class UnityAnalyticsIntegration : MonoBehaviour
{
    void Start()
    {
        Analytics.SetUserId("YOUR_ANALYTICS_USER_ID");
    }
}
