// Stand-in for Google Analytics v4 for Unity (GoogleAnalyticsV4): sends nothing; it prints each hit.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public void StartSession() { Console.WriteLine("GoogleAnalytics.StartSession"); }

	public void StopSession() { Console.WriteLine("GoogleAnalytics.StopSession"); }

	public void LogScreen(string title) { Console.WriteLine("GoogleAnalytics.LogScreen " + title); }

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value = 0)
	{
		Console.WriteLine("GoogleAnalytics.LogEvent " + eventCategory + " " + eventAction + " " + eventLabel + " " + value);
	}
}
