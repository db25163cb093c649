/*
 * Slides a leaderboard panel in, fades in its dim and spins a loading icon. It then posts the
 * player's data to two endpoints in turn and fills one list from each JSON array it gets back. The
 * content only replaces the loader when both requests succeed. Otherwise OnQuit slides the panel
 * out and destroys the screen.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SimpleJSON;
using System.Collections.Generic;

public class ScreenLeaderboards : BaseScreenWithDim 
{
	public Image Loading;
	public Image ScreenContent;

	public RectTransform TopContent;
	public RectTransform RelativeContent;
	public ScrollRect TopContentScroller;
	public ScrollRect RelativeContentScroller;

	void Start () 
	{
		gameObject.AddComponent<ScreenObject> ();

		// Stores the resting x, pushes the panel 1600 units to the right, then eases it back so it
		// slides in.
		float xEndpos = Panel.transform.localPosition.x;
		Panel.transform.localPosition += new Vector3 (1600, 0, 0);
		LeanTween.moveLocalX (Panel.gameObject, xEndpos, .75f).setEase (LeanTweenType.easeOutQuart);

		// Saves the dim's configured colour, starts it clear and fades it back in over one second.
		DimColor = Dim.color;
		Dim.color = Color.clear;
		LeanTween.color (Dim.rectTransform, DimColor, 1);

		rotateLoading ();


		// This only catches exceptions thrown while starting the coroutine, not ones raised after
		// its first yield.
		try
		{
			getLeaderboards ();
		}
		catch {
			OnQuit ();
		};
	}

	private void getLeaderboards ()
	{
		StartCoroutine (getLeaderboardsAsync ());
	}

	IEnumerator getLeaderboardsAsync ()
	{
		//create form of values
		WWWForm form = new WWWForm ();
		Player player = _referenceManager.Player;

		form.AddField ("id", player.GUID);
		form.AddField ("name", player.PlayerName);
		form.AddField ("score", player.Score.ToString ());
		form.AddField ("league", player.League);
		form.AddField ("leagueScore", player.LeagueScore);
		form.AddField ("num_keys", player.Keys.ToString ());
		form.AddField ("num_puzzles", player.solvedFanArtPuzzles.Count.ToString ());
		form.AddField ("icon", player.ProfileIcon);
		form.AddField ("rank", player.Rank.RankName);
		form.AddField ("version", Application.version);// Current Build Version
		Dictionary<string, string> headers = form.headers;
		// The same body and headers are sent to both endpoints.
		byte[] rawData = form.data;

		bool getTopUsersOK = false;
		bool getRelativeUsersOK = false;

		string url = "http://cdn.quizgame.example//gettopusers.php";//Top Users
		WWW www = new WWW (url, rawData, headers);
		yield return www;

		// Success here means only that there was no transport error; parse failures are handled
		// inside processLeaderboards.
		if (www.error == null) 
		{
			getTopUsersOK = true;
			processLeaderboards (www.text, TopContent);

		} else 
		{
			Debug.Log ("ERROR: " + www.error);
		}
			
		url = "http://cdn.quizgame.example//getrelativetopusers.php";//Relative Users
		www = new WWW (url, rawData, headers);
		yield return www;

		if (www.error == null) 
		{
			getRelativeUsersOK = true;
			processLeaderboards (www.text, RelativeContent);
		} else 
		{
			Debug.Log ("ERROR: " + www.error);
		}

		// Both lists must load, so one failed request closes the whole screen.
		if (getTopUsersOK && getRelativeUsersOK) 
		{
			Loading.gameObject.SetActive (false);
			ScreenContent.gameObject.SetActive (true);
			RelativeContentScroller.gameObject.SetActive (true);
		}
		else
		{
			OnQuit ();
		}
	}

	private void processLeaderboards (string jsonString, RectTransform con)
	{
		try 
		{
			JSONNode node = JSON.Parse (jsonString);

			int i = 0;
			foreach (JSONNode n in node.AsArray) 
			{
				GameObject leaderboardEntry = Resources.Load ("Prefabs/LeaderboardEntry") as GameObject;

				RectTransform instanceTransform = Instantiate (leaderboardEntry).GetComponent<RectTransform> ();
				instanceTransform.SetParent (con.GetComponent<RectTransform> ());
				instanceTransform.transform.localScale = Vector3.one;
				instanceTransform.transform.localPosition = Vector3.zero;

				// Labels are 1-based: the third element (i = 2) reads "3. name". The last argument
				// marks the row whose id equals the local player's GUID.
				instanceTransform.GetComponent<LeaderboardEntry> ().Set ((i + 1) + ". " + n ["name"].Value, n ["score"].AsInt, n ["icon"].Value, n ["rank"], n ["id"].Value.Equals (_referenceManager.Player.GUID));

				i++;
			}

			//Set Leaderboard Height
			con.sizeDelta = new Vector2 (con.sizeDelta.x, i*350);

			_referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent ("Analytics", "Event", "ScreenLeaderboards-Loaded-" + con.gameObject.name, 0);
		} 
		catch
		{
			OnQuit ();
			_referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent ("Analytics", "Event", "ScreenLeaderboards-Failed-" + con.gameObject.name, 0);
		}
	}

	void rotateLoading ()
	{
		// Each pass turns the icon four full times over two seconds, then starts the next pass
		// when it completes, so it keeps spinning.
		LeanTween.rotateAroundLocal (Loading.rectTransform, new Vector3(0, 0, 1f), 360*4, 2f).setEase (LeanTweenType.easeOutCubic).setOnComplete(() =>
			{
				rotateLoading ();	
			});
	}

	public void EnableLeaderboard (GameObject leaderBoard)
	{
		// Both scrollers are hidden first, so passing either one switches tabs.
		TopContentScroller.gameObject.SetActive (false);
		RelativeContentScroller.gameObject.SetActive (false);
		leaderBoard.SetActive (true);
	}

	public void OnQuit ()
	{
		_referenceManager.SoundManager.PlaySound ("Select");

		// 1600 matches the offset used for the slide-in, so the panel leaves the way it came.
		LeanTween.moveLocalX (Panel.gameObject, 1600, .75f).setEase (LeanTweenType.easeOutQuart);
		LeanTween.color (Dim.rectTransform, Color.clear, 1);

		// Input stays off until the screen is destroyed at 1.1 s, after the 0.75 s slide and the 1
		// s fade have finished.
		UIDisableInput.Disable ();
		LeanTween.delayedCall (1.1f, ()=> 
		{
			Destroy (gameObject);	
			UIDisableInput.Enable ();
		});
	}
}
