using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Handles analyzing of the game.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
    public GoogleAnalyticsV4 GoogleAnalytics;

    /// <summary>
    /// The session starts in Awake and stops in OnDestroy, so its length matches this object's
    /// lifetime.
    /// </summary>
    private void Awake()
    {
        GoogleAnalytics.StartSession();
    }

    private void OnDestroy()
    {
        GoogleAnalytics.StopSession();
    }

    /// <summary>
    /// Fire UnityAnalytics analytic event.
    /// </summary>
    /// <param name="eventName"> The custom name. </param>
    /// <param name="values"> The parameters. </param>
    public void FireEvent(string eventName, IDictionary<string, object> values)
    {
        // This goes to Unity Analytics, not to the GoogleAnalytics field above.
        Analytics.CustomEvent(eventName, values);
    }
}
