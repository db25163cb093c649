/*
 * Lets the player report the current puzzle by logging the game mode, puzzle number and app
 * version to analytics. Closing the panel, by either path, refreshes the top panel and advances
 * the game to the next puzzle, then slides the panel out and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenReport : BaseScreenWithDim
{
	public Image Rank;
	public Text RankText;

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

	public void SendReport()
	{
		try
		{
			var guid = _referenceManager.Player.GUID;
			var numberOfBlocks = _referenceManager.ScreenGame.NumberOfBlocks;
			var gameMode = _referenceManager.ScreenManager.gameMode;

			// With NumberOfBlocks at 12, the label reads "Reported", then the mode, then "Puzzle
			// Number 12 | App Ver:" and the version.
			_referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event",
				"Reported " + gameMode + " Puzzle Number " + numberOfBlocks + " | App Ver: " + Application.version, 0);
			OnQuit();
		}
		catch
		{
			// Any exception while gathering or logging still closes the screen, so a failed report
			// never leaves the panel open.
			OnQuit();
		}
	}

	public void OnQuit()
	{
		_referenceManager.SoundManager.PlaySound("Select");

		// The refresh and the next puzzle happen at once, while the slide-out is still running.
		_referenceManager.TopPanel.UpdateUI(true);
		_referenceManager.ScreenGame.GenerateNextPuzzle();
		_referenceManager.ScreenGame.Next();
		LeanTween.moveLocalX(Panel.gameObject, 1600, 0.75f).setEase(LeanTweenType.easeOutQuart);
		LeanTween.color(Dim.rectTransform, Color.clear, 1f);

		UIDisableInput.Disable();
		LeanTween.delayedCall(1.1f, () =>
		{
			Destroy(gameObject);
			UIDisableInput.Enable();
		});
	}
}
