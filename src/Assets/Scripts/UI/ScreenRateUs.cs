/*
 * Asks the player to rate the app in a panel that slides in over a dim backdrop. Either button
 * logs an analytics click and closes the panel with the reverse animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenRateUs : BaseScreenWithDim
{
	void Start()
	{
		gameObject.AddComponent<ScreenObject>();

		var panelX = Panel.transform.localPosition.x;
		Panel.transform.localPosition += Vector3.right * 1600;
		LeanTween.moveLocalX(Panel.gameObject, panelX, 0.75f).setEase(LeanTweenType.easeOutQuart);

		DimColor = Dim.color;
		Dim.color = Color.clear;
		LeanTween.color(Dim.rectTransform, DimColor, 1f);
	}

	public void OnRateUs()
	{
		_referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick",
			"ScreenRateUs-RateUs", 0);
		// Opens the store listing through a market: scheme URL, then closes. OnQuit logs its own
		// Quit click, so rating records two events.
		Application.OpenURL("market://details?id=com.pelsanor.fanquizlol");
		OnQuit();
	}

	public void OnQuit()
	{
		_referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick",
			"ScreenRateUs-Quit",
			0);
		_referenceManager.SoundManager.PlaySound("Select");

		LeanTween.moveLocalX(Panel.gameObject, 1600, 0.75f).setEase(LeanTweenType.easeOutQuart);
		LeanTween.color(Dim.rectTransform, Color.clear, 1f);

		UIDisableInput.Disable();
		// Input stays blocked until the panel is destroyed, after both tweens have finished.
		LeanTween.delayedCall(1.1f, () =>
		{
			Destroy(gameObject);
			UIDisableInput.Enable();
		});
	}
}
