/*
 * Runs the lobby screen. On start it loads the player, slides the mode and key panels in, and
 * restores the free-key and promo timestamps from PlayerPrefs. It also greys out finished puzzle
 * categories and may show the questionnaire, the rate-us screen or the first-time tutorial. Update
 * re-checks the free-key countdown every frame against _keyCollected, which TakeKeysPressed resets
 * through ResetFreeKeysTimer; that method saves the time and reschedules an Android reminder. The
 * four play handlers tween the panels out, block input, then set ScreenManager.gameMode and load
 * the game. Player, sound, analytics and screen services are all reached through the
 * ReferenceManager found in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using System.IO;

public class ScreenLobby : MonoBehaviour
{
    public string[] Promos = { "LoLWeekly", "FacebookPage"};

    /// <summary>
    /// Hours between free-key collections, used both by setFreeKeys and by the key reminder
    /// notification. With 2, keys collected at 10:00 become available again at 12:00.
    /// </summary>
    public int KeyInterval = 2;
    /// <summary>
    /// Hours that must pass after _promoCollected before InitiatePromo shows a promo; the check
    /// runs once, from Start.
    /// </summary>
    public int PromoInterval = 12;


    public RectTransform BackgroundTransform;

    public RectTransform PanelTransform;

    public RectTransform KeyPanelTransform;

    public Text TakeKeys;

    /// <summary>
    /// Fire effect that is visible only while free keys are ready; setFreeKeys always toggles it
    /// opposite to TimeUntilKeys.
    /// </summary>
    public _2dxFX_Fire KeysFire;

    /// <summary>
    /// Countdown label that setFreeKeys fills as HH:MM:SS while keys are not yet available.
    /// </summary>
    public Text TimeUntilKeys;

    public Button TakeKeysButton;
    public Button PlayButton;

    public Image FinishedAllPuzzlesText;

    public ParticleSystem TakeKeysParticleSystem;

    public Image Promo;

    public Button QuitButton;

    public Button FacebookLogin;
    public Text FacebookLoginText;

    public Button Questionnaire;

    /// <summary>
    /// Tutorial overlays shown in the order 1, 2, 3 by Start and the RemoveFirstExperience
    /// handlers.
    /// </summary>
    public GameObject FirstExperience1;
    public GameObject FirstExperience2;
    public GameObject FirstExperience3;

    /// <summary>
    /// Time of the last free-key collection. Start loads it from the PlayerPrefs key keyCollected,
    /// and ResetFreeKeysTimer updates it.
    /// </summary>
    DateTime _keyCollected;
    /// <summary>
    /// Time of the last promo reset, loaded from promoCollected and written only by
    /// ResetPromoKeysTimer.
    /// </summary>
    DateTime _promoCollected;

    private ReferenceManager _referenceManager;

    private void Awake()
    {
        // Ads are initialized only where Advertisement reports support, and both calls pass test
        // mode off.
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID_1", false);
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID_2", false);
        }

        // Start and every handler use _referenceManager without a null check, so a
        // ReferenceManager must already exist in the scene when this component wakes.
        _referenceManager = FindObjectOfType<ReferenceManager>();
        _referenceManager.SetElement<ScreenLobby>();
    }

    void Start()
    {
        // Player data is loaded first because the solved-puzzle lists read later in Start come
        // from it.
        _referenceManager.Player.Load();
        gameObject.AddComponent<ScreenObject>();

        // panel
        var pos1 = PanelTransform.transform.localPosition.x;
        // The layout position is read before the 1600-unit shift left, so the tween returns the
        // panel to its designed spot; it slides in over 0.75 s with an overshoot ease.
        PanelTransform.transform.localPosition -= new Vector3(1600, 0);
        LeanTween.moveLocalX(PanelTransform.gameObject, pos1, 0.75f).setEase(LeanTweenType.easeOutBack);

        // Same entry animation for the key panel, but vertical, starting 1600 units below its
        // layout position.
        var pos2 = KeyPanelTransform.transform.localPosition.y;
        KeyPanelTransform.transform.localPosition -= new Vector3(0, 1600);
        LeanTween.moveLocalY(KeyPanelTransform.gameObject, pos2, 0.75f).setEase(LeanTweenType.easeOutBack);

        // The value is the string form of DateTime.ToBinary, matching what ResetFreeKeysTimer
        // writes. With no stored value the time defaults to one day ago, so for any KeyInterval
        // under 24 the free keys are ready at once.
        if (PlayerPrefs.GetString("keyCollected") != string.Empty)
        {            
            _keyCollected = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("keyCollected")));
        }
        else
        {
            _keyCollected = DateTime.Now.AddDays(-1);
        }

        // Same scheme for the promo timestamp; with no stored value a promo shows on the first
        // visit as long as PromoInterval is under 24.
        if (PlayerPrefs.GetString("promoCollected") != string.Empty)
        {
            _promoCollected = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("promoCollected")));
        }
        else
        {
            _promoCollected = DateTime.Now.AddDays(-1);
        }

        // Run once here so the key panel is correct before the first Update; the tutorial check
        // below reads TakeKeysButton.interactable as set by this call.
        setFreeKeys();

        // Particles stay off until a key collection or the questionnaire plays them.
        TakeKeysParticleSystem.Stop();
        // For each category whose solved-all flag is set, the button is found by hierarchy path,
        // disabled, greyed and relabelled. GameObject.Find returns null for a path it cannot find,
        // so these button paths must exist under an active Panel object.
        if (_referenceManager.ScreenManager.abSolvedAllPuzzles == true)
        {
            GameObject AbilitiesButton = GameObject.Find("Panel/PlayAbilities");
            GameObject AbilitiesButtonText = GameObject.Find("Panel/PlayAbilities/Text");
            Button PlayButtonAB = AbilitiesButton.GetComponent<Button>();
            PlayButtonAB.interactable = false; // Disables the button
            _2dxFX_ColorChange ABGreyscale = AbilitiesButton.GetComponent<_2dxFX_ColorChange>();
            ABGreyscale._Tolerance = 1; // Greyscale
            Text ABText = AbilitiesButtonText.GetComponent<Text>();
            ABText.text = "Done!";

            // Counter shared by the four blocks, incremented once per flagged category on every
            // Start. The increment that makes it exactly 3 logs the combined event instead of the
            // category one. For example, a counter at 0 with abilities, gifs and official flagged
            // becomes 1, 2, 3, so the official block logs Solved All Puzzles.
            PlayerPrefs.SetInt("Solved", PlayerPrefs.GetInt("Solved", 0) + 1);

            if (PlayerPrefs.GetInt("Solved") != 3)
            {
                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "Solved All Abilities Puzzles", 0);
            }
            else
            {
                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "Solved All Puzzles", 0);
            }
           
        }
        // Same treatment as the abilities block, for the gifs category.
        if (_referenceManager.ScreenManager.gifsSolvedAllPuzzles == true)
        {
            GameObject GifsButton = GameObject.Find("Panel/PlayGifs");
            GameObject GifsButtonText = GameObject.Find("Panel/PlayGifs/Text");
            Button PlayButtonGi = GifsButton.GetComponent<Button>();
            PlayButtonGi.interactable = false; // Disables the button
            _2dxFX_ColorChange GiGreyscale = GifsButton.GetComponent<_2dxFX_ColorChange>();
            GiGreyscale._Tolerance = 1; // Greyscale
            Text GiText = GifsButtonText.GetComponent<Text>();
            GiText.text = "Done!";

            PlayerPrefs.SetInt("Solved", PlayerPrefs.GetInt("Solved", 0) + 1);
            if (PlayerPrefs.GetInt("Solved") != 3)
            {
                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "Solved All Gifs Puzzles", 0);
            }
            else
            {
                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "Solved All Puzzles", 0);
            }
        }
        if (_referenceManager.ScreenManager.OfSolvedAllPuzzles == true)
        {
            GameObject OfficialButton = GameObject.Find("Panel/PlayOfficial");
            GameObject OfficialButtonText = GameObject.Find("Panel/PlayOfficial/Text");
            Button PlayButtonO = OfficialButton.GetComponent<Button>();
            PlayButtonO.interactable = false; // Disables the button
            _2dxFX_ColorChange OFGreyscale = OfficialButton.GetComponent<_2dxFX_ColorChange>();
            OFGreyscale._Tolerance = 1; // Greyscale
            Text OFText = OfficialButtonText.GetComponent<Text>();
            OFText.text = "Done!";

            PlayerPrefs.SetInt("Solved", PlayerPrefs.GetInt("Solved", 0) + 1);
            if (PlayerPrefs.GetInt("Solved") != 3)
            {
                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "Solved All Official Puzzles", 0);
            }
            else
            {
                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "Solved All Puzzles", 0);
            }
        }
        // Fan art block; its button path uses PlayFanArt, while the handler that starts this mode
        // is Play.
        if (_referenceManager.ScreenManager.faSolvedAllPuzzles == true) 
        {
            GameObject FanButton = GameObject.Find("Panel/PlayFanArt");
            GameObject FanButtonText = GameObject.Find("Panel/PlayFanArt/Text");
            Button PlayButtonF = FanButton.GetComponent<Button>();
            PlayButtonF.interactable = false; // Disables the button
            _2dxFX_ColorChange FAGreyscale = FanButton.GetComponent<_2dxFX_ColorChange>();
            FAGreyscale._Tolerance = 1; // Greyscale
            Text FAText = FanButtonText.GetComponent<Text>();
            FAText.text = "Done!";

            PlayerPrefs.SetInt("Solved", PlayerPrefs.GetInt("Solved", 0) + 1);
            if (PlayerPrefs.GetInt("Solved") != 3)
            {
                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "Solved All FanArt Puzzles", 0);
            }
            else
            {
                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "Solved All Puzzles", 0);
            }
        }

        // Called after the timestamps are loaded, because it reads _promoCollected.
        InitiatePromo();

        // The Facebook button stays hidden for one second, then appears with a label based on
        // FB.IsLoggedIn as it stands at that moment.
        FacebookLogin.gameObject.SetActive(false);

        LeanTween.delayedCall(1, () => 
        {
            FacebookLogin.gameObject.SetActive(true);
            UpdateFacebookButton();
        });

        // Picks the solved list for the current gameMode; any value other than abilities, gifs or
        // official falls through to the fan art list. At six or more solved puzzles, the
        // questionnaire button shows until AnsweredQuestionnaire exists. The rate-us screen opens
        // only once, since HasSeenScreenRateUs is set straight after it.
        if (_referenceManager.ScreenManager.gameMode == "abilities")
        {
            if (_referenceManager.Player.solvedAbilitiesPuzzles.Count >= 6 && !PlayerPrefs.HasKey("AnsweredQuestionnaire"))
            {
                Questionnaire.gameObject.SetActive(true);
            }

            if (_referenceManager.Player.solvedAbilitiesPuzzles.Count >= 6 && !PlayerPrefs.HasKey("HasSeenScreenRateUs"))
            {
                _referenceManager.ScreenManager.LoadRateUs();
                PlayerPrefs.SetInt("HasSeenScreenRateUs", 1);
            }
        }
        else if (_referenceManager.ScreenManager.gameMode == "gifs")
        {
            if (_referenceManager.Player.solvedGifsPuzzles.Count >= 6 && !PlayerPrefs.HasKey("AnsweredQuestionnaire"))
            {
                Questionnaire.gameObject.SetActive(true);
            }

            if (_referenceManager.Player.solvedGifsPuzzles.Count >= 6 && !PlayerPrefs.HasKey("HasSeenScreenRateUs"))
            {
                _referenceManager.ScreenManager.LoadRateUs();
                PlayerPrefs.SetInt("HasSeenScreenRateUs", 1);
            }
        }
        else if(_referenceManager.ScreenManager.gameMode == "official")
        {
            if (_referenceManager.Player.solvedofficialPuzzles.Count >= 6 && !PlayerPrefs.HasKey("AnsweredQuestionnaire"))
            {
                Questionnaire.gameObject.SetActive(true);
            }

            if (_referenceManager.Player.solvedofficialPuzzles.Count >= 6 && !PlayerPrefs.HasKey("HasSeenScreenRateUs"))
            {
                _referenceManager.ScreenManager.LoadRateUs();
                PlayerPrefs.SetInt("HasSeenScreenRateUs", 1);
            }
        }
        else
        {
            if (_referenceManager.Player.solvedFanArtPuzzles.Count >= 6 && !PlayerPrefs.HasKey("AnsweredQuestionnaire"))
            {
                Questionnaire.gameObject.SetActive(true);
            }

            if (_referenceManager.Player.solvedFanArtPuzzles.Count >= 6 && !PlayerPrefs.HasKey("HasSeenScreenRateUs"))
            {
                _referenceManager.ScreenManager.LoadRateUs();
                PlayerPrefs.SetInt("HasSeenScreenRateUs", 1);
            }
        }

        QuitButton.gameObject.SetActive(true);

        // The tutorial starts only when its flag, keyed by this GameObject's name, is absent, the
        // abilities, official and fan art lists are empty and the take-keys button is live. That
        // last check matters because the first step calls TakeKeysPressed directly. The four
        // sample downloads then run as parallel coroutines.
        if (!PlayerPrefs.HasKey(name + "FirstExperience") && _referenceManager.Player.solvedAbilitiesPuzzles.Count == 0 && _referenceManager.Player.solvedofficialPuzzles.Count == 0 && _referenceManager.Player.solvedFanArtPuzzles.Count == 0 && TakeKeysButton.isActiveAndEnabled && TakeKeysButton.interactable )
        {
            Debug.Log("LOOOOOOOOOOOOOOOOOOOOL");
            FirstExperience1.gameObject.SetActive(true);
            StartCoroutine(DownloadOF()); 
            StartCoroutine(DownloadFA());
            StartCoroutine(DownloadAB());
            StartCoroutine(DownloadGi());

        }

        // daily quests
        if (ZPlayerPrefs.HasKey("NotificationDailyQuest"))
        {
            // Cancels the daily-quest reminder scheduled on the previous visit, using the id kept
            // in ZPlayerPrefs, before a new one is scheduled.
            Assets.SimpleAndroidNotifications.NotificationManager.Cancel(ZPlayerPrefs.GetInt("NotificationDailyQuest"));
        }

        // Schedules a reminder 24 hours ahead and stores its id, so each lobby visit moves the
        // reminder to a full day after the latest visit.
        ZPlayerPrefs.SetInt("NotificationDailyQuest", Assets.SimpleAndroidNotifications.NotificationManager.SendWithAppIcon(TimeSpan.FromHours(24), "Complete your daily quest for a boost!", "Come and complete your daily quest for a boost!", new Color(0, 0.6f, 1), Assets.SimpleAndroidNotifications.NotificationIcon.Message));

    }

    /// <summary>
    /// Fetches one sample image into persistentDataPath/abilities, creating the folder first. The
    /// file is written only when the request reports no error; on failure nothing is saved and
    /// nothing is retried.
    /// </summary>
    IEnumerator DownloadAB()
    {
        if (!Directory.Exists(Application.persistentDataPath + "/abilities"))
        {
        Directory.CreateDirectory(Application.persistentDataPath + "/abilities");
        }
        string url = "https://puzzles.example/abilities/puzzle1.jpg";
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
            File.WriteAllBytes(Application.persistentDataPath + "/abilities/puzzle1.jpg", www.bytes);
    }
    /// <summary>
    /// Same as DownloadAB for the gifs folder, saved with a .gif extension.
    /// </summary>
    IEnumerator DownloadGi()
    {
        if (!Directory.Exists(Application.persistentDataPath + "/gifs"))
        { 
        Directory.CreateDirectory(Application.persistentDataPath + "/gifs");
        }
        string url = "https://puzzles.example/gifs/puzzle1.gif";
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
            File.WriteAllBytes(Application.persistentDataPath + "/gifs/puzzle1.gif", www.bytes);
    }

    /// <summary>
    /// Same pattern for the official folder.
    /// </summary>
    IEnumerator DownloadOF()
    {
        if (!Directory.Exists(Application.persistentDataPath + "/official"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/official");
        }
        string url = "https://puzzles.example/official/puzzle1.jpg";
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
            File.WriteAllBytes(Application.persistentDataPath + "/official/puzzle1.jpg", www.bytes);
    }
    /// <summary>
    /// Same pattern for the fan folder.
    /// </summary>
    IEnumerator DownloadFA()
    {
        if (!Directory.Exists(Application.persistentDataPath + "/fan")) {
            Directory.CreateDirectory(Application.persistentDataPath + "/fan");
        }
        string url = "https://puzzles.example/fan/puzzle1.jpg";
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
            File.WriteAllBytes(Application.persistentDataPath + "/fan/puzzle1.jpg", www.bytes);
    }

    /// <summary>
    /// Unity maps the Android back button to Escape, so back quits the app on Android and in the
    /// Windows editor.
    /// </summary>
    void Update()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKey(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
        // Re-checked every frame so the countdown ticks and the button turns active the moment
        // KeyInterval has passed.
        setFreeKeys();

    }

    /// <summary>
    /// Builds a mailto link whose body carries the player's GUID; subject and body both pass
    /// through getEscapedURL.
    /// </summary>
    private void sendEmail()
    {
        string escapedSubject = getEscapedURL("Support");
        string escapedBody = getEscapedURL("User ID: " + _referenceManager.Player.GUID);

        Application.OpenURL("mailto:support@puzzles.example?subject=" + escapedSubject + "&body=" + escapedBody);
    }

    private string getEscapedURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    /// <summary>
    /// A promo loads only once PromoInterval hours have passed since _promoCollected. For example,
    /// a reset 13 hours ago with an interval of 12 gives -1 hours, so a promo loads. After
    /// shuffling, a random index is kept as a fallback, but the first prefab without a hasLiked
    /// flag for its name wins. The random pick is used only when every promo has been liked. At
    /// least one prefab is expected under Resources/Prefabs/Promos.
    /// </summary>
    private void InitiatePromo()
    {
        var hours = (_promoCollected.AddHours(PromoInterval) - DateTime.Now).TotalHours;
        if (hours <= 0)
        {
            var promos = Resources.LoadAll<GameObject>("Prefabs/Promos");
            Helpers.Shuffle(promos);
            var index = UnityEngine.Random.Range(0, promos.Length);

            for (int i = 0; i < promos.Length; i++)
            {
                if  (!PlayerPrefs.HasKey("hasLiked" + promos[i].name))
                {
                    index = i;
                    break;
                }
            }

            // SetParent keeps the world position by default, so scale and local position are reset
            // afterwards to centre the promo inside the Promo image at its own size.
            var go = Instantiate(promos[index]);
            var rt2 = go.GetComponent<RectTransform>();

            rt2.SetParent(Promo.rectTransform);
            rt2.localScale = Vector3.one;
            rt2.localPosition = Vector3.zero;

            // The (Clone) suffix Unity adds to instances is removed so the event names the prefab.
            _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "ScreenLobby-LoadedPromo-" + go.name.Replace("(Clone)", string.Empty), 0);
        }
    }

    /// <summary>
    /// Remaining time is the last collection plus KeyInterval hours, minus now; zero or less makes
    /// keys available. The countdown uses only the Hours, Minutes and Seconds parts, which is
    /// enough while KeyInterval is under 24. Keys collected at 10:00 with an interval of 2 show
    /// 00:44:30 at 11:15:30.
    /// </summary>
    private void setFreeKeys()
    {
        var hours = (_keyCollected.AddHours(KeyInterval) - DateTime.Now);
        if (hours.TotalHours <= 0)
        {
            TakeKeysButton.interactable = true;
            TakeKeys.gameObject.SetActive(true);
            TimeUntilKeys.gameObject.SetActive(false);
            KeysFire.gameObject.SetActive(true);
        }
        else
        {
            TakeKeysButton.interactable = false;
            TimeUntilKeys.text = hours.Hours.ToString("D2") + ":" + hours.Minutes.ToString("D2") + ":" + hours.Seconds.ToString("D2");
            TakeKeys.gameObject.SetActive(false);
            TimeUntilKeys.gameObject.SetActive(true);
            KeysFire.gameObject.SetActive(false);
        }
    }

    public void openStore()
    {
        _referenceManager.ScreenManager.LoadStore();
    }

    // Quit the game///////////////////////
    public void Quit()
    {
        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "ScreenLobby-Quit", 0);
        Application.Quit();

    }
    //Watch video
    public void WatchSkippableVideo()
    {
        // Both video handlers log the same event label; only the TopPanel call differs.
        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "ScreenLobby-WatchVideo", 0);
        _referenceManager.TopPanel.ShowSkipableVideo();
    }

    public void WatchVideo()
    {
        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "ScreenLobby-WatchVideo", 0);
        _referenceManager.TopPanel.ShowVideo();
    }
    // Quessionaire start
    public void SubmitArt()
    {
        // Logs the click, then opens the art submission form outside the app.
        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "ScreenLobby-SubmitArt", 0);
        Application.OpenURL("https://forms.puzzles.example/submit-art");
    }
    public void OpenQuessionaire()
    {
        // AnsweredQuestionnaire is set before the form opens, so Start keeps the button hidden on
        // later visits whether or not the form gets filled in. The particles run for one second
        // and the button hides at once.
        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "ScreenLobby-OpenQuessionaire", 0);

        PlayerPrefs.SetInt("AnsweredQuestionnaire", 1);
        Application.OpenURL("https://forms.puzzles.example/questionnaire");

        _referenceManager.Player.Save();
        _referenceManager.TopPanel.UpdateUI(true);

        TakeKeysParticleSystem.Play();

        LeanTween.delayedCall(1, () => TakeKeysParticleSystem.Stop());

        Questionnaire.gameObject.SetActive(false);
    }

    // Quessionaire end//////

    // mute on lobby
    public void Mute()
    {
        _referenceManager.SoundManager.ToggleMute();
    }

    public void OpenSupport()
    {
        sendEmail();
    }

    /// <summary>
    /// There is no timer check here; the button's interactable state from setFreeKeys gates it, and
    /// RemoveFirstExperience1 calls it directly. The analytics payload is built before keys are
    /// added, so it records the balance before collection.
    /// </summary>
    public void TakeKeysPressed()
    {
        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "ScreenLobby-TakeKeys", 0);
        _referenceManager.AnalyticsManager.FireEvent("Collected Keys", new Dictionary<string, object>
        {
            { "guid", _referenceManager.Player.GUID },
            { "keys", _referenceManager.Player.Keys },
            { "score", _referenceManager.Player.Score },
            { "puzzlesSolvedInSession", _referenceManager.GameManager.PuzzlesSolvedInSession },
            { "lastPuzzleInSession", _referenceManager.GameManager.LastPuzzleInSession },
        });

        _referenceManager.SoundManager.PlaySound("Collect");
        // The integer Random.Range excludes its upper bound, so each collection grants 5 to 9
        // keys.
        var keys = UnityEngine.Random.Range(5, 10);
        _referenceManager.Player.Keys += keys;
        _referenceManager.Player.Save();

        _referenceManager.TopPanel.UpdateUI(true);

        TakeKeysParticleSystem.Play();

        LeanTween.delayedCall(1, () => TakeKeysParticleSystem.Stop());
        // Restarts the countdown; the next setFreeKeys call then disables the button.
        ResetFreeKeysTimer();
    }

    public void DoFacebookLogin()
    {
        // The label shows the state before the toggle: Logout when already logged in, Login
        // otherwise.
        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", string.Format("ScreenLobby-Facebook{0}", Facebook.Unity.FB.IsLoggedIn ? "Logout" : "Login"), 0);

        if (Facebook.Unity.FB.IsLoggedIn)
        {
            _referenceManager.GameManager.FacebookLogout();
        }
        else
        {
            _referenceManager.GameManager.FacebookLoginWithPublishPermissions();
        }
    }

    public void ShowLeaderboards()
    {
        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "ScreenLobby-ShowLeaderboards", 0);
        _referenceManager.ScreenManager.ShowLeaderboards();
    }

    /// <summary>
    /// Reads the current login state; the bool overload lets callers pass in a state they already
    /// know.
    /// </summary>
    public void UpdateFacebookButton()
    {
        UpdateFacebookButton(Facebook.Unity.FB.IsLoggedIn);
    }

    public void UpdateFacebookButton(bool isLoggedIn)
    {
        if (isLoggedIn)
        {
            FacebookLoginText.text = "Facebook Logout";
        }
        else
        {
            FacebookLoginText.text = "Facebook Login";
        }
    }

    /// <summary>
    /// Stores the current time in memory and in PlayerPrefs as a ToBinary string, the format Start
    /// parses back. Any saved key reminder is cancelled by its id, and a new one is scheduled
    /// KeyInterval hours ahead, so only one pending reminder id is tracked.
    /// </summary>
    public void ResetFreeKeysTimer()
    {
        _keyCollected = DateTime.Now;
        PlayerPrefs.SetString("keyCollected", _keyCollected.ToBinary().ToString());
        // reset key notification timer
        if (ZPlayerPrefs.HasKey("NotificationHourlyKeys"))
        {
            Assets.SimpleAndroidNotifications.NotificationManager.Cancel(ZPlayerPrefs.GetInt("NotificationHourlyKeys"));
        }
        ZPlayerPrefs.SetInt("NotificationHourlyKeys", Assets.SimpleAndroidNotifications.NotificationManager.SendWithAppIcon(TimeSpan.FromHours(KeyInterval), "Your potions are ready!", "Come and collect your potions!", new Color(0, 0.6f, 1), Assets.SimpleAndroidNotifications.NotificationIcon.Message));

    }

    /// <summary>
    /// Persisted the same way as the key timer but with no notification; InitiatePromo reads it on
    /// the next Start.
    /// </summary>
    public void ResetPromoKeysTimer()
    {
        _promoCollected = DateTime.Now;
        PlayerPrefs.SetString("promoCollected", _promoCollected.ToBinary().ToString());
    }

    /// <summary>
    /// Each play handler slides both panels off screen over 0.75 s and blocks UI input. After 1.1
    /// s, when the tweens are done, it re-enables input, sets gameMode and loads the game. gameMode
    /// must be set before LoadGame, and its value also picks which solved list Start checks on
    /// return; this one sets official.
    /// </summary>
    public void playOf()
    {
        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "ScreenLobby-PlayOfficial", 0);
            _referenceManager.SoundManager.PlaySound("Play");

            _referenceManager.SoundManager.PlaySound("TransitionGame");
            LeanTween.moveLocalX(this.PanelTransform.gameObject, -1600, 0.75f).setEase(LeanTweenType.easeInBack);
            LeanTween.moveLocalY(this.KeyPanelTransform.gameObject, -2000, 0.75f).setEase(LeanTweenType.easeInBack);

            UIDisableInput.Disable();

            LeanTween.delayedCall(1.1f, () =>
            {
                UIDisableInput.Enable();

                _referenceManager.ScreenManager.gameMode = "official";
                _referenceManager.ScreenManager.LoadGame(true);
            });
        }
    /// <summary>
    /// Gifs version of the play sequence.
    /// </summary>
    public void playGi()
    {
        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "ScreenLobby-PlayGifs", 0);

            _referenceManager.SoundManager.PlaySound("Play");

            _referenceManager.SoundManager.PlaySound("TransitionGame");
            LeanTween.moveLocalX(this.PanelTransform.gameObject, -1600, 0.75f).setEase(LeanTweenType.easeInBack);
            LeanTween.moveLocalY(this.KeyPanelTransform.gameObject, -2000, 0.75f).setEase(LeanTweenType.easeInBack);

            UIDisableInput.Disable();

            LeanTween.delayedCall(1.1f, () =>
            {
                UIDisableInput.Enable();

                _referenceManager.ScreenManager.gameMode = "gifs";
                _referenceManager.ScreenManager.LoadGame(true);
            });

        
    }
    /// <summary>
    /// Abilities version, also used as the last step of the first-time tutorial.
    /// </summary>
    public void playAb()
    {
        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "ScreenLobby-PlayAbilities", 0);

        _referenceManager.SoundManager.PlaySound("Play");

            _referenceManager.SoundManager.PlaySound("TransitionGame");
            LeanTween.moveLocalX(this.PanelTransform.gameObject, -1600, 0.75f).setEase(LeanTweenType.easeInBack);
            LeanTween.moveLocalY(this.KeyPanelTransform.gameObject, -2000, 0.75f).setEase(LeanTweenType.easeInBack);
   
            UIDisableInput.Disable();

            LeanTween.delayedCall(1.1f, () =>
            {
                UIDisableInput.Enable();

                _referenceManager.ScreenManager.gameMode = "abilities";
                _referenceManager.ScreenManager.LoadGame(true);
            });


    }

    /// <summary>
    /// Fan art version; it sets gameMode to fan, which Start handles in its default branch.
    /// </summary>
    public void Play()
    {
        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "ScreenLobby-PlayFanart", 0);

            _referenceManager.SoundManager.PlaySound("Play");

            _referenceManager.SoundManager.PlaySound("TransitionGame");
            LeanTween.moveLocalX(this.PanelTransform.gameObject, -1600, 0.75f).setEase(LeanTweenType.easeInBack);
            LeanTween.moveLocalY(this.KeyPanelTransform.gameObject, -2000, 0.75f).setEase(LeanTweenType.easeInBack);
        
           
            UIDisableInput.Disable();

            LeanTween.delayedCall(1.1f, () =>
            {
                UIDisableInput.Enable();

                _referenceManager.ScreenManager.gameMode = "fan";
                _referenceManager.ScreenManager.LoadGame(true);
            });
        

    }
    /// <summary>
    /// Every tutorial step sets the same flag named after this GameObject, so the tutorial does not
    /// start again once any step is dismissed. Step one also collects the free keys, which relies
    /// on Start showing the tutorial only while the take-keys button was interactable.
    /// </summary>
    public void RemoveFirstExperience1()
    {
        _referenceManager.SoundManager.PlaySound("Select");

        PlayerPrefs.SetInt(name + "FirstExperience", 1);
        FirstExperience1.gameObject.SetActive(false);
        FirstExperience2.gameObject.SetActive(true);
        TakeKeysPressed();
    }

    public void RemoveFirstExperience2()
    {
        _referenceManager.SoundManager.PlaySound("Select");

        PlayerPrefs.SetInt(name + "FirstExperience", 1);
        FirstExperience2.gameObject.SetActive(false);
        FirstExperience3.gameObject.SetActive(true);
    }

    /// <summary>
    /// The last step hides its overlay and starts an abilities game directly.
    /// </summary>
    public void RemoveFirstExperience3()
    {
        _referenceManager.SoundManager.PlaySound("Select");

        PlayerPrefs.SetInt(name + "FirstExperience", 1);

        FirstExperience3.gameObject.SetActive(false);

        playAb();
    }
}
