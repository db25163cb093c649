/*
 * Shows the player's new rank in a panel that slides in over a dimmed backdrop, plays a sound and
 * logs the rank to analytics. OnQuit reverses the animation and destroys the screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ScreenRankUp : BaseScreenWithDim
{
	public Image Rank;
	public Text RankText;

	void Start()
	{
		gameObject.AddComponent<ScreenObject>();

		var panelX = Panel.transform.localPosition.x;
		// The panel starts 1600 units right of its authored x and eases back to it over 0.75 s.
		Panel.transform.localPosition += Vector3.right * 1600;
		LeanTween.moveLocalX(Panel.gameObject, panelX, 0.75f).setEase(LeanTweenType.easeOutQuart);

		DimColor = Dim.color;
		Dim.color = Color.clear;
		LeanTween.color(Dim.rectTransform, DimColor, 1f);

		Rank.sprite = Resources.Load<Sprite>("Graphics/Ranks/" + _referenceManager.Player.Rank.RankName);
		// The sprite is loaded by the raw rank name. The label swaps underscores for spaces and
		// upper-cases it, so Silver_3 shows as SILVER 3.
		RankText.text = _referenceManager.Player.Rank.RankName.Replace("_", " ").ToUpper();

		_referenceManager.SoundManager.PlaySound("RankUp");

		_referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event",
			"ScreenRankUp-RankUp-" + _referenceManager.Player.Rank.RankName, 0);
	}

	public void OnQuit()
	{
		_referenceManager.SoundManager.PlaySound("Select");

		LeanTween.moveLocalX(Panel.gameObject, 1600, 0.75f).setEase(LeanTweenType.easeOutQuart);
		LeanTween.color(Dim.rectTransform, Color.clear, 1f);

		UIDisableInput.Disable();
		// The 1.1 s delay outlasts both tweens (0.75 s and 1 s), and input stays disabled until
		// the screen is gone.
		LeanTween.delayedCall(1.1f, () =>
		{
			Destroy(gameObject);
			UIDisableInput.Enable();
		});
	}
}
