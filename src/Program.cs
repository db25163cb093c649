using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The start: builds the main scene that Unity's editor held, then runs the engine's loop on typed commands.
/// </summary>
public static class Program
{
    public static void Main()
    {
        LoadMainScene();
        Host.Run(System.Console.In);
    }

    /// <summary>
    /// Makes every object of the main scene before any Awake runs, as a scene loads.
    /// </summary>
    public static void LoadMainScene()
    {
        Host.LoadScene(() =>
        {
            new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
            new GameObject("EventSystem", typeof(EventSystem));
            new GameObject("ScreenManagerCanvas", typeof(ScreenManager));
            new GameObject("ReferenceManager", typeof(ReferenceManager));
            new GameObject("GameManager", typeof(GameManager));
            new GameObject("Player", typeof(Player));
            new GameObject("SoundManager", typeof(SoundManager));

            GameObject analytics = new GameObject("AnalyticsManager", typeof(GoogleAnalyticsV4), typeof(AnalyticsManager));
            analytics.GetComponent<AnalyticsManager>().GoogleAnalytics = analytics.GetComponent<GoogleAnalyticsV4>();

            new GameObject("Store", typeof(Store));
        });
    }
}
