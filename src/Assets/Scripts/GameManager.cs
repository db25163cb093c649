/*
 * Runs session-wide work. Awake finds the shared ReferenceManager, caches a Chartboost rewarded
 * video, zeroes the session counters and starts the Facebook SDK. Start fires a "GameStart"
 * analytics event and posts the player's profile to the server. Each pause or resume reloads saved
 * player data. OnDestroy reports "GameEnd" together with the session counters. The Facebook login
 * methods both end in authCallback, which refreshes the lobby's Facebook button, and UpdateUser
 * hands its request to a coroutine that logs the outcome.
 */
using ChartboostSDK;
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Handles the gameplay.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Both counters are zeroed in Awake and reported only in the GameEnd event.
    /// </summary>
    public int PuzzlesSolvedInSession;
    public int LastPuzzleInSession;

    private ReferenceManager _referenceManager;

    private void Awake()
    {
        _referenceManager = FindObjectOfType<ReferenceManager>();

        Chartboost.cacheRewardedVideo(CBLocation.MainMenu);

        PuzzlesSolvedInSession = 0;
        LastPuzzleInSession = 0;

        // Init runs only while the SDK is not yet initialized, and initCallback then activates the
        // app, so both branches reach FB.ActivateApp once initialization succeeds.
        if (!FB.IsInitialized)
        {
            FB.Init(initCallback, onHideUnity);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    private void Start()
    {
        // This runs in Start rather than Awake because ReferenceManager fills AnalyticsManager and
        // Player in its own Awake, and every Awake finishes before any Start.
        _referenceManager.AnalyticsManager.FireEvent("GameStart",
        new Dictionary<string, object>
        {
            { "guid", _referenceManager.Player.GUID },
            { "keys", _referenceManager.Player.Keys },
            { "score", _referenceManager.Player.Score }
        });

        UpdateUser();
    }

    /// <summary>
    /// Unity calls this on both pause and resume; pauseStatus is ignored, so saved data is reloaded
    /// either way.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        _referenceManager.Player.Load();

        // ReferenceManager does not set TopPanel while loading its managers, so it may still be
        // null here.
        if (_referenceManager.TopPanel != null)
        {
            _referenceManager.TopPanel.UpdateUI(true);
        }
    }

    private void OnDestroy()
    {
        _referenceManager.AnalyticsManager.FireEvent("GameEnd",
        new Dictionary<string, object>
        {
            { "guid", _referenceManager.Player.GUID },
            { "keys", _referenceManager.Player.Keys },
            { "score", _referenceManager.Player.Score },
            { "puzzlesSolvedInSession", PuzzlesSolvedInSession },
            { "lastPuzzleInSession", LastPuzzleInSession }
        });
    }

    public void FacebookLoginWithPublishPermissions()
    {
        var perms = new List<string>() { "publish_actions" };

        FB.LogInWithPublishPermissions(perms, authCallback);
    }

    public void FacebookLogout()
    {
        FB.LogOut();

        _referenceManager.ScreenLobby.UpdateFacebookButton(false);
    }

    public void FacebookLoginWithReadPermissions()
    {
        var perms = new List<string>() { "public_profile", "email", "user_friends" };

        FB.LogInWithReadPermissions(perms, authCallback);
    }

    public void UpdateUser()
    {
        WWWForm form = new WWWForm();
        // Counts fan-art, abilities and official puzzles but not GIF puzzles; for example, 2 + 3 +
        // 5 solved sends num_puzzles = "10".
        int puzzles = _referenceManager.Player.solvedFanArtPuzzles.Count + _referenceManager.Player.solvedAbilitiesPuzzles.Count + _referenceManager.Player.solvedofficialPuzzles.Count;

        form.AddField("id", _referenceManager.Player.GUID);
        form.AddField("name", _referenceManager.Player.PlayerName);
        form.AddField("score", _referenceManager.Player.Score.ToString());
        form.AddField("league", _referenceManager.Player.League);
        form.AddField("leagueScore", _referenceManager.Player.LeagueScore);
        form.AddField("num_keys", _referenceManager.Player.Keys.ToString());
        form.AddField("num_puzzles", puzzles.ToString());
        form.AddField("icon", _referenceManager.Player.ProfileIcon);
        form.AddField("rank", _referenceManager.Player.Rank.RankName);
        form.AddField("version", Application.version);

        // The form's own headers and encoded body are passed to WWW, which makes the request a
        // POST of this form.
        Dictionary<string, string> headers = form.headers;
        byte[] rawData = form.data;
        string url = string.Format("{0}/updateuser.php", "http://cdn.quizserver.example/");
        WWW www = new WWW(url, rawData, headers);
        StartCoroutine(waitForRequest(www));
    }

    /// <summary>
    /// The result argument is not read; the login state comes from FB.IsLoggedIn, and the button is
    /// refreshed whether or not the login succeeded.
    /// </summary>
    private void authCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            var aToken = Facebook.Unity.AccessToken.CurrentAccessToken;

            Debug.Log(aToken.UserId);

            foreach (string perm in aToken.Permissions)
            {
                Debug.Log(perm);
            }

            _referenceManager.ScreenLobby.UpdateFacebookButton();
        }
        else
        {
            Debug.Log("User cancelled login");
            _referenceManager.ScreenLobby.UpdateFacebookButton();
        }
    }

    private void initCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// While the SDK overlay hides the game, a timeScale of 0 freezes time-scaled updates, and 1
    /// resumes them.
    /// </summary>
    private void onHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    private IEnumerator waitForRequest(WWW www)
    {
        // Yielding the WWW resumes this coroutine once the request completes; a null error means
        // it succeeded.
        yield return www;

        if (www.error == null)
        {
            Debug.Log("WWW Ok!: " + www.text);
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
    }
}
