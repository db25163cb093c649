/*
 * Logs its GameObject's name as a Google Analytics screen view on Start.
 */
using UnityEngine;

public class ScreenObject : MonoBehaviour
{
	private void Start()
	{
		var referenceManager = FindObjectOfType<ReferenceManager>();
		referenceManager.AnalyticsManager.GoogleAnalytics.LogScreen(this.name);
	}
}
