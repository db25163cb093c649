using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// This is the script responsible for the puzzle game screen.
/// </summary>
public class ScreenGame : MonoBehaviour
{
    /// <summary>
    /// The number of blocks that the puzzle will be divided into.
    /// </summary>
    public int NumberOfBlocks = 5;
    
    /// <summary>
    /// The receptacle for all the blocks generated.
    /// </summary>
    public ArrayList Blocks = new ArrayList();

    /// <summary>
    /// The path to the puzzle to be displayed.
    /// </summary>
    public string Puzzle;

    /// <summary>
    /// The word that represents the answer to this puzzle.
    /// </summary>
    public string Answer;

    /// <summary>
    /// The current score for this puzzle. As one makes faulty guesses, it will deplete over time.
    /// </summary>
    public int Score = 100;
    
    /// <summary>
    /// The amount of points to be deducted for each faulty guess.
    /// </summary>
    public int Deduction = 10;
    
    /// <summary>
    /// The original score for this puzzle. A reference for the original score to use for score deltas.
    /// </summary>
    public int OriginalScore = 100;

    /// <summary>
    /// The sequential number of this puzzle. Used for grabbing score and block configurations in txt files.
    /// </summary>
    public int NumberOfPuzzle;

    /// <summary>
    /// The sequential number of the next puzzle.
    /// </summary>
    public int NextPuzzleNumber = -1;

    /// <summary>
    /// The grand main backdrop.
    /// </summary>
    public RectTransform Panel;

    /// <summary>
    /// The puzzle image itself.
    /// </summary>
    public RawImage PuzzleImage;

    /// <summary>
    /// The text that will display the current score.
    /// </summary>
    public Text ScoreText;
    
    /// <summary>
    /// The score image container.
    /// </summary>
    public Image ScoreImage;

    /// <summary>
    /// The text input field containing the guess input.
    /// </summary>
    public InputField Guess;
    
    /// <summary>
    /// The submit button.
    /// </summary>
    public Button GuessButton;

    /// <summary>
    /// The skip button.
    /// </summary>
    public Button SkipButton;
    
    /// <summary>
    /// The next button.
    /// </summary> 
    public Button NextButton;

    /// <summary>
    /// The question text.
    /// </summary>
    public Text QuestionText;

    /// <summary>
    /// The response container.
    /// </summary>
    public Image ResponseBox;

    /// <summary>
    /// The facebook and twitter box.
    /// </summary>
    public Image SocialBar;

    /// <summary>
    /// The text that displays when you guess correctly.
    /// </summary>
    public Text CorrectText;

    /// <summary>
    /// The text that displays when you guess wrong.
    /// </summary>
    public Text BadText;

    /// <summary>
    /// The particle system object to display for gaining points.
    /// </summary>
    public ParticleSystem ScoreParticleSystem;

    /// <summary>
    /// The particle system object to display for potion drops.
    /// </summary>
    public ParticleSystem PotionsParticleSystem;

    /// <summary>
    /// The image icon button to ask a friend.
    /// </summary>
    public Image AskAFriend;

    /// <summary>
    /// The shadow for the image icon button to unavailable ask a friend.
    /// </summary>
    public Image AskAFriendShadow;

    /// <summary>
    /// Flag to determine if the puzzle is ready.
    /// </summary>
    public bool Ready = false;
    
    /// <summary>
    /// The holder for all answers for this puzzle. This will be used to guess closest answer to misspellings.
    /// </summary>
    private string[] _answers;

    /// <summary>
    /// The holder for puzzle settings.
    /// </summary>
    private Hashtable _settings;

    /// <summary>
    /// Reference to manager objects.
    /// </summary>
    private ReferenceManager _referenceManager;

    /// <summary>
    /// Reference to the logo.
    /// </summary>
    public GameObject LogoWrp;

    /// <summary>
    /// Reference to the first experience guide.
    /// </summary>
    public GameObject FirstExperience;

    /// <summary>
    /// Reference to the first experience cancel button.
    /// </summary>
    public Block FirstExperienceBlock;
    
    private void Awake()
    {
        _referenceManager = FindObjectOfType<ReferenceManager>();
        _referenceManager.SetElement<ScreenGame>();
    }

	// Use this for initialization
	void Start ()
    {
        gameObject.AddComponent<ScreenObject>();

        if (_referenceManager.ScreenManager.gameMode == "fan")
        {
            Score = 300;
        }

        loadPuzzle();
        stopParticleSystems();
        handleFacebookAskFriendButton();
        loadAnswers();
        handleFirstExperience();
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetKey(KeyCode.Escape) && UIDisableInput.isEnabled())
            {
                Back();
            }
        }
	}
	
    /// <summary>
    /// Facebook: Posts a screenshot go a user's Facebook profile.
    /// </summary>
    public void PostFacebook()
    {
        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "ScreenGame-PostFacebook");
        _referenceManager.SoundManager.PlaySound("Select");

        AskAFriend.gameObject.SetActive(false);
        StartCoroutine(PostFacebookCoroutine());
    }

    public IEnumerator PostFacebookCoroutine()
    {
        yield return new WaitForEndOfFrame();
        //grab screeshot
        Texture2D snap = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        snap.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        snap.Apply();

        byte[] screenshot = snap.EncodeToPNG();
        Destroy(snap);

        // form
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddBinaryData("image", screenshot, "AskAFriend.png");
        wwwForm.AddField("message", "Can you help me solve this puzzle on " + Application.productName + "?\n\n" + "Get " + Application.productName + " on Android at https://store.example/puzzle-game");

        Facebook.Unity.FB.API("me/photos", Facebook.Unity.HttpMethod.POST, null, wwwForm);

        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "ScreenGame-PostedToFacebook");
    }
     

    /// <summary>
    /// Updates the placeholder text.
    /// </summary>
    /// <param name="txt">Text.</param>
    public void placeholderText(string txt)
    {
        GameObject tobj = GameObject.Find("Panel/Guess/GText"); //both a game object and a text element of a game object.
        Text tobjtxt = tobj.GetComponent<Text>();
        tobjtxt.text = txt;
    }
    
    /// <summary>
    /// Generates the next puzzle.
    /// </summary>
    public void GenerateNextPuzzle()
    {

        if (_referenceManager.ScreenManager.gameMode == ("abilities"))
        {
            PlayerPrefs.DeleteKey("NextAbilitiesPuzzle");
            // if we don't have the value already in cache
            if (!PlayerPrefs.HasKey("NextAbilitiesPuzzle"))
            {
                // first lets see how many puzzles in total we haev
                ArrayList availablePuzzle = new ArrayList();

                for (int i = 1; i <= 114; i++)
                {
                    if (!_referenceManager.Player.solvedAbilitiesPuzzles.Contains(i) && i != NumberOfPuzzle)
                        availablePuzzle.Add(i);
                }

                if (availablePuzzle.Count > 0)
                {
                    NumberOfPuzzle = (int)availablePuzzle[Random.Range(0, availablePuzzle.Count)];
                    PlayerPrefs.SetInt("NextAbilitiesPuzzle", NumberOfPuzzle);
                } else
                {
                    NumberOfPuzzle = 0;
                }

                // If is the first experience with the app;
                if (!PlayerPrefs.HasKey("firstAbilitiesPuzzleGenerated") && _referenceManager.Player.solvedAbilitiesPuzzles.Count == 0)
                {
                    // first puzzle is always the same [3]
                    NumberOfPuzzle = 1;
                    PlayerPrefs.SetInt("NextAbilitiesPuzzle", NumberOfPuzzle);
                }
            }
            else
            {
                NumberOfPuzzle = PlayerPrefs.GetInt("NextAbilitiesPuzzle");
            }

            PlayerPrefs.SetInt("firstAbilitiesPuzzleGenerated", 1);
            PlayerPrefs.SetInt("currentAbilitiesPuzzle", NumberOfPuzzle);
            PlayerPrefs.Save();
        }
        else if (_referenceManager.ScreenManager.gameMode == "gifs")
        {
            PlayerPrefs.DeleteKey("NextGifsPuzzle");
            // if we don't have the value already in cache
            if (!PlayerPrefs.HasKey("NextGifsPuzzle"))
            {
                // first lets see how many puzzles in total we haev
                ArrayList availablePuzzle = new ArrayList();

                for (int i = 1; i <= 40; i++)
                {
                    if (!_referenceManager.Player.solvedGifsPuzzles.Contains(i) && i != NumberOfPuzzle)
                        availablePuzzle.Add(i);
                }

                if (availablePuzzle.Count > 0)
                {
                    NumberOfPuzzle = (int)availablePuzzle[Random.Range(0, availablePuzzle.Count)];
                    PlayerPrefs.SetInt("NextGifsPuzzle", NumberOfPuzzle);
                }
                else
                {
                    NumberOfPuzzle = 0;
                }

                // If is the first experience with the app;
                if (!PlayerPrefs.HasKey("firstGifsPuzzleGenerated") && _referenceManager.Player.solvedGifsPuzzles.Count == 0)
                {
                    // first puzzle is always the same [3]
                    NumberOfPuzzle = 1;
                    PlayerPrefs.SetInt("NextGifsPuzzle", NumberOfPuzzle);
                }
            }
            else
            {
                NumberOfPuzzle = PlayerPrefs.GetInt("NextGifsPuzzle");
            }

            PlayerPrefs.SetInt("firstGifsPuzzleGenerated", 1);
            PlayerPrefs.SetInt("currentGifsPuzzle", NumberOfPuzzle);
            PlayerPrefs.Save();
        }
        else if (_referenceManager.ScreenManager.gameMode == "official")
        {
            PlayerPrefs.DeleteKey("NextOfficialPuzzle");
            // if we don't have the value already in cache
            if (!PlayerPrefs.HasKey("NextOfficialPuzzle"))
            {
                // first lets see how many puzzles in total we haev
                ArrayList availablePuzzle = new ArrayList();

                for (int i = 1; i <= 195; i++)
                {
                    if (!_referenceManager.Player.solvedofficialPuzzles.Contains(i) && i != NumberOfPuzzle)
                        availablePuzzle.Add(i);
                }

                if (availablePuzzle.Count > 0)
                {
                    NumberOfPuzzle = (int)availablePuzzle[Random.Range(0, availablePuzzle.Count)];
                    PlayerPrefs.SetInt("NextOfficialPuzzle", NumberOfPuzzle);
                }
                else
                {
                    NumberOfPuzzle = 0;
                }

                // If is the first experience with the app;
                if (!PlayerPrefs.HasKey("firstOfficialPuzzleGenerated") && _referenceManager.Player.solvedofficialPuzzles.Count == 0)
                {
                    // first puzzle is always the same [3]
                    NumberOfPuzzle = 1;
                    PlayerPrefs.SetInt("NextOfficialPuzzle", NumberOfPuzzle);
                }
            }
            else
            {
                NumberOfPuzzle = PlayerPrefs.GetInt("NextOfficialPuzzle");
            }

            PlayerPrefs.SetInt("firstOfficialPuzzleGenerated", 1);
            PlayerPrefs.SetInt("currentOfficialPuzzle", NumberOfPuzzle);
            PlayerPrefs.Save();
        }
        else
        {

            PlayerPrefs.DeleteKey("NextFanArtPuzzle");
            // if we don't have the value already in cache
            if (!PlayerPrefs.HasKey("NextFanArtPuzzle"))
            {
                // first lets see how many puzzles in total we haev
                ArrayList availablePuzzle = new ArrayList();

                for (int i = 1; i <= 320; i++)
                {
                    if (!_referenceManager.Player.solvedFanArtPuzzles.Contains(i) && i != NumberOfPuzzle)
                        availablePuzzle.Add(i);
                }

                if (availablePuzzle.Count > 0)
                {
                    NumberOfPuzzle = (int)availablePuzzle[Random.Range(0, availablePuzzle.Count)];
                    PlayerPrefs.SetInt("NextFanArtPuzzle", NumberOfPuzzle);
                } else
                {
                    NumberOfPuzzle = 0;
                }

                // If is the first experience with the app;
                if (!PlayerPrefs.HasKey("firstFanArtPuzzleGenerated") && _referenceManager.Player.solvedFanArtPuzzles.Count == 0)
                {
                    // first puzzle is always the same [3]
                    NumberOfPuzzle = 1;
                    PlayerPrefs.SetInt("NextFanArtPuzzle", NumberOfPuzzle);
                }
            }
            else
            {
                NumberOfPuzzle = PlayerPrefs.GetInt("NextFanArtPuzzle");
            }

            PlayerPrefs.SetInt("firstFanArtPuzzleGenerated", 1);
            PlayerPrefs.SetInt("currentFanArtPuzzle", NumberOfPuzzle);
            PlayerPrefs.Save();
        }
    }
    
    /// <summary>
    /// Loads upon puzzle completion.
    /// </summary>
    public void Next()
    {
        Player player = _referenceManager.Player;

        if (!PlayerPrefs.HasKey("NoAds"))
        {
            int popup = PlayerPrefs.GetInt("Popup");

            popup++;
            if (popup >= 5)
            {
#if UNITY_ANDROID 
                ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.GameScreen);
#endif
                PlayerPrefs.SetInt("Popup", 0);
            }
            else
            {
                PlayerPrefs.SetInt("Popup", popup);
            }

            PlayerPrefs.Save();
        }

        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "ScreenGame-Next");

        // block input while panel animates
        UIDisableInput.Disable();

        // animate the puzzle panel off the screen
        GameObject panel = GameObject.Find("Panel"); //Find hierarchy gameobject named panel

        LeanTween.moveLocalX(panel, 1600, 0.75f).setEase(LeanTweenType.easeOutQuart);

        LeanTween.delayedCall(1.1f, () =>
        {
            // bring up the next puzzle once the animation is complete (wait a few extra tenths of a second)
            _referenceManager.ScreenManager.LoadGame(false);

            // enable input again
            UIDisableInput.Enable();
        });
    }
    
    /// <summary>
    /// Make a guess to solve the puzzle.
    /// </summary>
    public void MakeGuess()
    {
        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "ScreenGame-Guess", NumberOfPuzzle);
        _referenceManager.SoundManager.PlaySound("Select");

        // search for the user's guess input
        if (Guess.text != string.Empty)
        {
            string guess = Guess.text.ToLower();

            int guessLevDist = int.MaxValue;

            string answer = Answer.ToLower();

            int answerLevDist = int.MaxValue;

            foreach (string ans in _answers)
            {
                int tempGuessLevdist = Helpers.GetLevenshteinDistance(Guess.text.ToLower(), ans);

                int tempAnswerLevDist = Helpers.GetLevenshteinDistance(Answer.ToLower(), ans);

                // Have previous guess dist been higher?
                if (tempGuessLevdist < guessLevDist)
                {
                    guessLevDist = tempGuessLevdist;
                    guess = ans;
                }

                if (tempAnswerLevDist < answerLevDist)
                {
                    answerLevDist = tempAnswerLevDist;
                    answer = ans;
                }
            }
        
            // try to guess what champion the user was going for if the guess isn't one of the character names

            // did the player guess correctly?
            if (guess == answer)
            {
                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "ScreenGame-GuessCorrect", NumberOfPuzzle);
                
                Player player = _referenceManager.Player;

                // count the number of puzzles the user has solved
                // add the current puzzle to the player's list of solved puzzles (saved to local file)

                Rank rank = player.Rank;

                if (_referenceManager.ScreenManager.gameMode == "abilities")
                {
                    player.solvedAbilitiesPuzzles.Add(NumberOfPuzzle);
                }
                else if (_referenceManager.ScreenManager.gameMode == "gifs")
                {
                    player.solvedGifsPuzzles.Add(NumberOfPuzzle);
                }
                else if (_referenceManager.ScreenManager.gameMode == "official")
                {
                    player.solvedofficialPuzzles.Add(NumberOfPuzzle);
                }
                else
                {
                    player.solvedFanArtPuzzles.Add(NumberOfPuzzle);
                }

                ZPlayerPrefs.Save();

                // update the user score
                player.DailySolvedPuzzles++;

                if (player.DailySolvedPuzzles == Player.NumberOfDailyPuzzlesForBoost)
                {
                    player.RaiseBoost();
                    //For the ads mode, special setting, a consistent logic (added aout release 8)
                    if (PlayerPrefs.HasKey("AdsBoost"))
                    {
                        int newValue = PlayerPrefs.GetInt("AdsBoost");
                        newValue++;
                        PlayerPrefs.SetInt("AdsBoost", newValue);
                        PlayerPrefs.Save();
                    }
                }

                int deltaScore = (int)(Score * player.GetBoost());

                // update player score
                player.Score += deltaScore;

                // update player's league score
                player.LeagueScore += deltaScore;

                player.DailyScore += deltaScore;
                
                /// process changes to the player and save the data locally
                player.SetRank();
                player.Save();

                /// update the local count of the current session's number of puzzles solved
                _referenceManager.GameManager.PuzzlesSolvedInSession += 1;

                /// update the server data
                _referenceManager.GameManager.UpdateUser();

                // play the correct guess particles
                _referenceManager.SoundManager.PlaySound("CorrectGuess");

                _referenceManager.TopPanel.UpdateUI(animate: true);
                
                // dissappear all of the puzzle blocks
                foreach (Block block in Blocks)
                {
                    block.Disappear();
                }

                // dissappear the guess input, submit button, and show the next button
                Guess.gameObject.SetActive(false);
                GuessButton.gameObject.SetActive(false);
                NextButton.gameObject.SetActive(true);

                // disappear the points
                ScoreText.gameObject.SetActive(false);
                ScoreImage.gameObject.SetActive(false);

                // bring down the notification
                ResponseBox.gameObject.SetActive(true);
                Vector3 ppos = ResponseBox.rectTransform.localPosition;
                ppos.y = -628;
                ResponseBox.rectTransform.localPosition = ppos;

                // fade in the social bar
                SocialBar.gameObject.SetActive(true);

                AskAFriend.gameObject.SetActive(false);
                AskAFriendShadow.gameObject.SetActive(false);

                // pop up the correct notification
                BadText.gameObject.SetActive(false);
                CorrectText.gameObject.SetActive(true);

                // play the points gain animation
                ScoreParticleSystem.Play();

                PuzzleImage.GetComponent<_2dxFX_Shiny_Reflect>().enabled = true;

                LeanTween.delayedCall(1.0f, () => {
                    ScoreParticleSystem.Stop();
                    PuzzleImage.GetComponent<_2dxFX_Shiny_Reflect>().enabled = false;
                    player.Save();
                    _referenceManager.TopPanel.UpdateUI(animate: true);
                });

                SkipButton.gameObject.SetActive(false);

                GenerateNextPuzzle();

                /// check to see if the player has ranked up
                if (player.Rank != rank)
                {
                    _referenceManager.ScreenManager.LoadRankUp();
                }
            }
            else
            {
                int oldScore = Score;
                
                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "ScreenGame-GuessWrong", NumberOfPuzzle);

                // incorrect guess, deduct points
                Score = Mathf.Clamp(Score - Deduction, 5, OriginalScore);

                if (Score == Deduction)
                {
                    Deduction = 0;
                }

                //now save the score change as part of the settings in this puzzle
                SavePuzzleScore(Score);

                LeanTween.value(ScoreText.gameObject, oldScore, Score, 1.0f).setOnUpdate((float value) =>
                {
                    ScoreText.text = ((int)value).ToString();
                });

                _referenceManager.SoundManager.PlaySound("WrongGuess");


                // pop up the notification paenl
                ResponseBox.gameObject.SetActive(true);
                BadText.gameObject.SetActive(true);
                CorrectText.gameObject.SetActive(false);
                
                // do the fade thing, 
                // make floating text, start from your own place.
                GameObject floatingText = Instantiate(Resources.Load("Prefabs/FloatingText") as GameObject);
                floatingText.GetComponent<RectTransform>().SetParent(ScoreImage.transform);
                floatingText.GetComponent<RectTransform>().localPosition = new Vector3(70, 30, 0);
                floatingText.GetComponent<RectTransform>().localScale = Vector3.one;
                floatingText.GetComponentInChildren<Text>().text = "-" + Deduction;
                floatingText.GetComponentInChildren<Text>().color = Color.clear;
                floatingText.GetComponent<Image>().color = Color.clear;
                floatingText.GetComponent<_2dxFX_Shiny_Reflect>().enabled = false;
                
                LeanTween.colorText(floatingText.GetComponentInChildren<Text>().rectTransform, Color.white, 0.5f);
                LeanTween.color(floatingText.GetComponent<Image>().rectTransform, Color.white, 0.5f);
                //animate
                LeanTween.moveLocalY(floatingText.gameObject, floatingText.transform.localPosition.y + 150, 2f);

                LeanTween.delayedCall(2.0f, () =>
                {
                    LeanTween.colorText(floatingText.GetComponentInChildren<Text>().rectTransform, Color.clear, 0.5f);
                    LeanTween.color(floatingText.GetComponent<Image>().rectTransform, Color.clear, 0.5f).setOnComplete(() =>
                    {
                        // attempt to fix the invisible panel bug
                        Destroy(floatingText.gameObject);
                        if (SocialBar.gameObject.activeSelf == false)
                        {
                            ResponseBox.gameObject.SetActive(false);
                        }
                    });
                });

                _referenceManager.GameManager.UpdateUser();
            }
        }
    }
    
    /// <summary>
    /// Give players keys.
    /// </summary>
    /// <param name="KeyVal">Key value to grant the players if certain conditions are made.</param>
    public void giveKeys(int KeyVal)
    {
        Player player = _referenceManager.Player;

        PotionsParticleSystem.Play();

        LeanTween.delayedCall(1.0f, () =>
        {
            player.Keys += KeyVal;
            player.Save();
            PotionsParticleSystem.Stop();
            _referenceManager.TopPanel.UpdateUI(animate: true);
        });
    }

    /// <summary>
    /// Return to the lobby screen.
    /// </summary>
    public void Back()
    {
        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "ScreenGame-Back");

        _referenceManager.SoundManager.PlaySound("Select");
        _referenceManager.SoundManager.PlaySound("TransitionLobby");

        // block input while panel animates
        UIDisableInput.Disable();

        // animate the puzzle panel off the screen
        GameObject panel = GameObject.Find("Panel");

        LeanTween.moveLocalX(panel, 1600, 0.75f).setEase(LeanTweenType.easeOutQuart);

        LeanTween.delayedCall(1.1f, () =>
        {
            // return to the lobby
            _referenceManager.ScreenManager.LoadLobby(true);

            // enable input again
            UIDisableInput.Enable();
        });
    }

    /// <summary>
    /// Link to the artwork.
    /// </summary>
    public void OpenArtwork()
    {
        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "ScreenGame-OpenArtwork");

        _referenceManager.SoundManager.PlaySound("Select");
        Application.OpenURL(((string)_settings["address"]).Replace(" ", string.Empty));
    }
    
    public void Share()
    {
    }

    /// <summary>
    /// Skips this puzzle for a price.
    /// </summary>
    public void Skip()
    {
        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "ScreenGame-Skip");

        _referenceManager.SoundManager.PlaySound("Select");

        int KeysToSkip = 2;
        Player player = _referenceManager.Player;

        // if the user has enough keys to skip
        if (player.Keys >= KeysToSkip)
        {
            // make the keys transaction
            player.Keys -= KeysToSkip;

            // save the player data
            player.Save();

            // show the report screen
            _referenceManager.ScreenManager.LoadReport();
        }
    }

    /// <summary>
    /// When player dismisses first experience, go ahead and remove the panel and give access to the whole app
    /// </summary>
    public void RemoveFirstExperience()
    {
        FirstExperienceBlock.PlayBlockSound();
        FirstExperience.gameObject.SetActive(false);
        PlayerPrefs.SetInt(this.name + "FirstExperience", 1);
    }

    /// <summary>
    /// Saves the new score for this puzzle.
    /// </summary>
    /// <param name="newScore">The new score after a player has made an attempt, it would have been reduced if wrong; otherwise, same value.</param>
    public void SavePuzzleScore(int newScore)
    {
        string puzzleScore = _settings["score"].ToString();

        if (puzzleScore == string.Empty)
        {
            _settings.Add("score", newScore.ToString());
        }
        else
        {
            _settings["score"] = newScore.ToString();
        }

        savePuzzleSettings();
    }

    /// <summary>
    /// Adds a block to revealed list indicator.
    /// </summary>
    /// <param name="blockNumber">Block number.</param>
    public void SaveBlockRevealed(int blockNumber)
    {
        string blockRevealed = (string)_settings["block_revealed"];

        if (blockRevealed == string.Empty)
        {
            blockRevealed = blockNumber.ToString();
        }
        else
        {
            blockRevealed = blockRevealed + "," + blockNumber.ToString();
        }

        _settings["block_revealed"] = blockRevealed;

        savePuzzleSettings();
    }

    /// <summary>
    /// Stops all particle systems.
    /// </summary>
    private void stopParticleSystems()
    {
        ScoreParticleSystem.Stop();
        PotionsParticleSystem.Stop();
    }
    
    /// <summary>
    /// Loads the appropriate Facebook Ask a friend icon.
    /// </summary>
    private void handleFacebookAskFriendButton()
    {
        if (!Facebook.Unity.FB.IsLoggedIn)
        {
            AskAFriendShadow.gameObject.SetActive(true);
        }
        else
        {
            AskAFriend.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Loads list of champion names for auto-correction.
    /// </summary>
    private void loadAnswers()
    {
        string championString = (Resources.Load("ChampionNames") as TextAsset).text.ToLower();
        _answers = championString.Replace("\r", string.Empty).Split('\n');
    }

    /// <summary>
    /// Enables the first experience guide.
    /// </summary>
    private void handleFirstExperience()
    {
        if (!PlayerPrefs.HasKey(this.name + "FirstExperience") && 
            _referenceManager.Player.solvedFanArtPuzzles.Count == 0 &&
            _referenceManager.Player.solvedAbilitiesPuzzles.Count == 0 &&
            _referenceManager.Player.solvedofficialPuzzles.Count == 0)
        {
            FirstExperience.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Loads the puzzle.
    /// </summary>
    private void loadPuzzle()
    {
        // animate to center
        if (_referenceManager.ScreenManager.gameMode == "abilities")
        {
            float xVal = Panel.transform.localPosition.x;
            Panel.transform.localPosition += new Vector3(1600, 0, 0);

            LeanTween.moveLocalX(Panel.gameObject, xVal, 0.75f).setEase(LeanTweenType.easeOutQuart);

            try
            {
                _settings = new Hashtable();

                if (!PlayerPrefs.HasKey("currentAbilitiesPuzzle"))
                {
                    GenerateNextPuzzle();
                }
                NumberOfPuzzle = PlayerPrefs.GetInt("currentAbilitiesPuzzle");
                PlayerPrefs.Save();

                ZPlayerPrefs.Save();
                // if takes you a way when we reach the end
                if (NumberOfPuzzle == 0)
                {
                    _referenceManager.ScreenManager.abSolvedAllPuzzles = true;
                    _referenceManager.ScreenManager.LoadLobby(true);
                    return;
                }

                // download the puzzle
                TextureDownloader tex = PuzzleImage.GetComponent<TextureDownloader>();
                tex.StartCoroutine(tex.DownloadTexture());

                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "ScreenGame-LoadingPuzzle", NumberOfPuzzle);
                _referenceManager.GameManager.LastPuzzleInSession = NumberOfPuzzle;

                GameObject blockPrefab = Resources.Load("Prefabs/Block") as GameObject;
                GameObject block = Instantiate(blockPrefab);
                Block blockComponent = block.GetComponent<Block>();
                RectTransform blockRect = block.GetComponent<RectTransform>();

                //safety
                if (!PlayerPrefs.HasKey("puzzle" + NumberOfPuzzle + "Settings" + _referenceManager.ScreenManager.gameMode))
                {
                    generatePuzzleSettings();
                }

                loadPuzzleSettings();

                NumberOfBlocks = int.Parse((string)_settings["block_size"]); // as long as we use 2,3 or 5, for 5 we have 175 entries and for fan art we have 320, meaning we could make it to 4
                float scaleFactor = 5f / NumberOfBlocks; // Ok, you might say what is the drama of having different values here?  I want to make it easy to make bigger blocks for fan art

                PuzzleImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, blockRect.rect.width * NumberOfBlocks * scaleFactor);
                PuzzleImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, blockRect.rect.width * NumberOfBlocks * scaleFactor);

                Destroy(block.gameObject);

                // split the image into puzzle like blocks
                for (int i = 0; i < (NumberOfBlocks * NumberOfBlocks); i++)
                {
                    block = Instantiate(blockPrefab);
                    blockComponent = block.GetComponent<Block>();
                    blockComponent.Number = i;
                    blockRect = block.GetComponent<RectTransform>();

                    blockRect.SetParent(Panel.transform);
                    blockRect.localScale = new Vector3(1, 1, 1) * scaleFactor;
                    blockRect.localPosition = new Vector3(blockRect.rect.width * scaleFactor * (-(NumberOfBlocks / 2f) + (i % NumberOfBlocks) + ((NumberOfBlocks % 2 == 0) ? 0.50f : 0.5f)),
                        blockRect.rect.height * scaleFactor * (-(NumberOfBlocks / 2f) + (i / NumberOfBlocks) + ((NumberOfBlocks % 2 == 0) ? 0.50f : 0.5f)),
                        0
                    );
                    Blocks.Add(blockComponent);
                }

                if (_settings.ContainsKey("block_locked") == true && !((string)_settings["block_locked"]).Equals(string.Empty))
                {
                    string[] BlockLockedStrings = ((string)_settings["block_locked"]).Split(',');

                    for (int i = 0; i < BlockLockedStrings.Length; i++)
                    {
                        int number = int.Parse(BlockLockedStrings[i]);
                        ((Block)Blocks[number]).SetLocked();
                    }
                }

                // if any blocks are already revealed
                if (_settings.ContainsKey("block_revealed") == true && !((string)_settings["block_revealed"]).Equals(string.Empty))
                {                    
                    string[] BlockRevealedStrings = ((string)_settings["block_revealed"]).Split(',');

                    // reveal blocks
                    for (int i = 0; i < BlockRevealedStrings.Length; i++)
                    {
                        int number = int.Parse(BlockRevealedStrings[i]);
                        ((Block)Blocks[number]).SetRevealed();
                    }
                }

                // get the answer for this puzzle
                Answer = (string)_settings["answer"];

                CorrectText.text = "Awesome! this is " + Answer.ToUpper().Substring(0,1) + Answer.Substring(1) +  " by " + (string)_settings["artist"];
                QuestionText.text = (string)_settings["question"];

                // get the score for this puzzle
                Score = int.Parse((string)_settings["score"]);

                // get the deduction for this puzzle
                Deduction = int.Parse((string)_settings["deduction"]);

                // cache the original puzzle score
                OriginalScore = Score;
                
                // refresh the score text
                updateScore();

                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "ScreenGame-PuzzleLoaded", NumberOfPuzzle);
            }
            catch (System.Exception e)
            {
                _referenceManager.AnalyticsManager.FireEvent("Error in puzzle " + NumberOfPuzzle, new System.Collections.Generic.Dictionary<string, object> {
                    { "guid", _referenceManager.Player.GUID },
                    { "keys", _referenceManager.Player.Keys },
                    { "score", _referenceManager.Player.Score },
                    { "puzzlesSolvedInSession", _referenceManager.GameManager.PuzzlesSolvedInSession },
                    { "lastPuzzleInSession", _referenceManager.GameManager.LastPuzzleInSession }
                });

                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "ScreenGame-PuzzleLoadFailed", NumberOfPuzzle);

                Debug.LogException(e);

                Debug.LogError("Error while loading puzzle " + NumberOfPuzzle);

                _referenceManager.Player.solvedAbilitiesPuzzles.Add(NumberOfPuzzle);
                _referenceManager.Player.Save();

                GenerateNextPuzzle();

                Next();
            }
        }
        else if (_referenceManager.ScreenManager.gameMode == "gifs")
        {
            float xVal = Panel.transform.localPosition.x;
            Panel.transform.localPosition += new Vector3(1600, 0, 0);

            LeanTween.moveLocalX(Panel.gameObject, xVal, 0.75f).setEase(LeanTweenType.easeOutQuart);

            try
            {
                _settings = new Hashtable();

                if (!PlayerPrefs.HasKey("currentGifsPuzzle"))
                {
                    GenerateNextPuzzle();
                }
                NumberOfPuzzle = PlayerPrefs.GetInt("currentGifsPuzzle");
                PlayerPrefs.Save();

                ZPlayerPrefs.Save();
                // if takes you a way when we reach the end
                if (NumberOfPuzzle == 0)
                {
                    _referenceManager.ScreenManager.gifsSolvedAllPuzzles = true;
                    _referenceManager.ScreenManager.LoadLobby(true);
                    return;
                }

                // download the puzzle
                TextureDownloader tex = PuzzleImage.GetComponent<TextureDownloader>();
                tex.StartCoroutine(tex.DownloadTexture());

                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "ScreenGame-LoadingPuzzle", NumberOfPuzzle);
                _referenceManager.GameManager.LastPuzzleInSession = NumberOfPuzzle;

                GameObject blockPrefab = Resources.Load("Prefabs/Block") as GameObject;
                GameObject block = Instantiate(blockPrefab);
                Block blockComponent = block.GetComponent<Block>();
                RectTransform blockRect = block.GetComponent<RectTransform>();

                //safety
                if (!PlayerPrefs.HasKey("puzzle" + NumberOfPuzzle + "Settings" + _referenceManager.ScreenManager.gameMode))
                {
                    generatePuzzleSettings();
                }

                loadPuzzleSettings();

                NumberOfBlocks = int.Parse((string)_settings["block_size"]); // as long as we use 2,3 or 5, for 5 we have 175 entries and for fan art we have 320, meaning we could make it to 4
                float scaleFactor = 5f / NumberOfBlocks; // Ok, you might say what is the drama of having different values here?  I want to make it easy to make bigger blocks for fan art

                PuzzleImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, blockRect.rect.width * NumberOfBlocks * scaleFactor);
                PuzzleImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, blockRect.rect.width * NumberOfBlocks * scaleFactor);

                Destroy(block.gameObject);

                // split the image into puzzle like blocks
                for (int i = 0; i < (NumberOfBlocks * NumberOfBlocks); i++)
                {
                    block = Instantiate(blockPrefab);
                    blockComponent = block.GetComponent<Block>();
                    blockComponent.Number = i;
                    blockRect = block.GetComponent<RectTransform>();

                    blockRect.SetParent(Panel.transform);
                    blockRect.localScale = new Vector3(1, 1, 1) * scaleFactor;
                    blockRect.localPosition = new Vector3(blockRect.rect.width * scaleFactor * (-(NumberOfBlocks / 2f) + (i % NumberOfBlocks) + ((NumberOfBlocks % 2 == 0) ? 0.50f : 0.5f)),
                        blockRect.rect.height * scaleFactor * (-(NumberOfBlocks / 2f) + (i / NumberOfBlocks) + ((NumberOfBlocks % 2 == 0) ? 0.50f : 0.5f)),
                        0
                    );
                    Blocks.Add(blockComponent);
                }

                if (_settings.ContainsKey("block_locked") == true && !((string)_settings["block_locked"]).Equals(string.Empty))
                {
                    string[] BlockLockedStrings = ((string)_settings["block_locked"]).Split(',');

                    for (int i = 0; i < BlockLockedStrings.Length; i++)
                    {
                        int number = int.Parse(BlockLockedStrings[i]);
                        ((Block)Blocks[number]).SetLocked();
                    }
                }

                // if any blocks are already revealed
                if (_settings.ContainsKey("block_revealed") == true && !((string)_settings["block_revealed"]).Equals(string.Empty))
                {
                    string[] BlockRevealedStrings = ((string)_settings["block_revealed"]).Split(',');

                    // reveal blocks
                    for (int i = 0; i < BlockRevealedStrings.Length; i++)
                    {
                        int number = int.Parse(BlockRevealedStrings[i]);
                        ((Block)Blocks[number]).SetRevealed();
                    }
                }

                // get the answer for this puzzle
                Answer = (string)_settings["answer"];

                CorrectText.text = "Awesome! this is " + Answer.ToUpper().Substring(0, 1) + Answer.Substring(1) + " by " + (string)_settings["artist"];
                QuestionText.text = (string)_settings["question"];

                // get the score for this puzzle
                Score = int.Parse((string)_settings["score"]);

                // get the deduction for this puzzle
                Deduction = int.Parse((string)_settings["deduction"]);

                // cache the original puzzle score
                OriginalScore = Score;

                // refresh the score text
                updateScore();

                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "ScreenGame-PuzzleLoaded", NumberOfPuzzle);
            }
            catch (System.Exception e)
            {
                _referenceManager.AnalyticsManager.FireEvent("Error in puzzle " + NumberOfPuzzle, new System.Collections.Generic.Dictionary<string, object> {
                    { "guid", _referenceManager.Player.GUID },
                    { "keys", _referenceManager.Player.Keys },
                    { "score", _referenceManager.Player.Score },
                    { "puzzlesSolvedInSession", _referenceManager.GameManager.PuzzlesSolvedInSession },
                    { "lastPuzzleInSession", _referenceManager.GameManager.LastPuzzleInSession }
                });

                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "ScreenGame-PuzzleLoadFailed", NumberOfPuzzle);

                Debug.LogException(e);

                Debug.LogError("Error while loading puzzle " + NumberOfPuzzle);

                _referenceManager.Player.solvedGifsPuzzles.Add(NumberOfPuzzle);
                _referenceManager.Player.Save();

                GenerateNextPuzzle();

                Next();
            }

        }
        else if (_referenceManager.ScreenManager.gameMode == "official")
        {
            float xVal = Panel.transform.localPosition.x;
            Panel.transform.localPosition += new Vector3(1600, 0, 0);

            LeanTween.moveLocalX(Panel.gameObject, xVal, 0.75f).setEase(LeanTweenType.easeOutQuart);

            try
            {
                _settings = new Hashtable();

                if (!PlayerPrefs.HasKey("currentOfficialPuzzle"))
                {
                    GenerateNextPuzzle();
                }
                NumberOfPuzzle = PlayerPrefs.GetInt("currentOfficialPuzzle");
                PlayerPrefs.Save();

                ZPlayerPrefs.Save();
                // if takes you a way when we reach the end
                if (NumberOfPuzzle == 0)
                {
                    _referenceManager.ScreenManager.OfSolvedAllPuzzles = true;
                    _referenceManager.ScreenManager.LoadLobby(true);
                    return;
                }

                // download the puzzle
                TextureDownloader tex = PuzzleImage.GetComponent<TextureDownloader>();
                tex.StartCoroutine(tex.DownloadTexture());

                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "ScreenGame-LoadingPuzzle", NumberOfPuzzle);
                _referenceManager.GameManager.LastPuzzleInSession = NumberOfPuzzle;

                GameObject blockPrefab = Resources.Load("Prefabs/Block") as GameObject;
                GameObject block = Instantiate(blockPrefab);
                Block blockComponent = block.GetComponent<Block>();
                RectTransform blockRect = block.GetComponent<RectTransform>();

                //safety
                if (!PlayerPrefs.HasKey("puzzle" + NumberOfPuzzle + "Settings" + _referenceManager.ScreenManager.gameMode))
                {
                    generatePuzzleSettings();
                }

                loadPuzzleSettings();

                NumberOfBlocks = int.Parse((string)_settings["block_size"]); // as long as we use 2,3 or 5, for 5 we have 175 entries and for fan art we have 320, meaning we could make it to 4
                float scaleFactor = 5f / NumberOfBlocks; // Ok, you might say what is the drama of having different values here?  I want to make it easy to make bigger blocks for fan art

                PuzzleImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, blockRect.rect.width * NumberOfBlocks * scaleFactor);
                PuzzleImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, blockRect.rect.width * NumberOfBlocks * scaleFactor);

                Destroy(block.gameObject);

                // split the image into puzzle like blocks
                for (int i = 0; i < (NumberOfBlocks * NumberOfBlocks); i++)
                {
                    block = Instantiate(blockPrefab);
                    blockComponent = block.GetComponent<Block>();
                    blockComponent.Number = i;
                    blockRect = block.GetComponent<RectTransform>();

                    blockRect.SetParent(Panel.transform);
                    blockRect.localScale = new Vector3(1, 1, 1) * scaleFactor;
                    blockRect.localPosition = new Vector3(blockRect.rect.width * scaleFactor * (-(NumberOfBlocks / 2f) + (i % NumberOfBlocks) + ((NumberOfBlocks % 2 == 0) ? 0.50f : 0.5f)),
                        blockRect.rect.height * scaleFactor * (-(NumberOfBlocks / 2f) + (i / NumberOfBlocks) + ((NumberOfBlocks % 2 == 0) ? 0.50f : 0.5f)),
                        0
                    );
                    Blocks.Add(blockComponent);
                }

                if (_settings.ContainsKey("block_locked") == true && !((string)_settings["block_locked"]).Equals(string.Empty))
                {
                    string[] BlockLockedStrings = ((string)_settings["block_locked"]).Split(',');

                    for (int i = 0; i < BlockLockedStrings.Length; i++)
                    {
                        int number = int.Parse(BlockLockedStrings[i]);
                        ((Block)Blocks[number]).SetLocked();
                    }
                }

                // if any blocks are already revealed
                if (_settings.ContainsKey("block_revealed") == true && !((string)_settings["block_revealed"]).Equals(string.Empty))
                {
                    string[] BlockRevealedStrings = ((string)_settings["block_revealed"]).Split(',');

                    // reveal blocks
                    for (int i = 0; i < BlockRevealedStrings.Length; i++)
                    {
                        int number = int.Parse(BlockRevealedStrings[i]);
                        ((Block)Blocks[number]).SetRevealed();
                    }
                }

                // get the answer for this puzzle
                Answer = (string)_settings["answer"];

                CorrectText.text = "Awesome! this is " + Answer.ToUpper().Substring(0, 1) + Answer.Substring(1) + " by " + (string)_settings["artist"];
                QuestionText.text = (string)_settings["question"];

                // get the score for this puzzle
                Score = int.Parse((string)_settings["score"]);

                // get the deduction for this puzzle
                Deduction = int.Parse((string)_settings["deduction"]);

                // cache the original puzzle score
                OriginalScore = Score;

                // refresh the score text
                updateScore();

                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "ScreenGame-PuzzleLoaded", NumberOfPuzzle);
            }
            catch (System.Exception e)
            {
                _referenceManager.AnalyticsManager.FireEvent("Error in puzzle " + NumberOfPuzzle, new System.Collections.Generic.Dictionary<string, object> {
                    { "guid", _referenceManager.Player.GUID },
                    { "keys", _referenceManager.Player.Keys },
                    { "score", _referenceManager.Player.Score },
                    { "puzzlesSolvedInSession", _referenceManager.GameManager.PuzzlesSolvedInSession },
                    { "lastPuzzleInSession", _referenceManager.GameManager.LastPuzzleInSession }
                });

                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "ScreenGame-PuzzleLoadFailed", NumberOfPuzzle);

                Debug.LogException(e);

                Debug.LogError("Error while loading puzzle " + NumberOfPuzzle);

                _referenceManager.Player.solvedofficialPuzzles.Add(NumberOfPuzzle);
                _referenceManager.Player.Save();

                GenerateNextPuzzle();

                Next();
            }

        }
        else
        {
            float xVal = Panel.transform.localPosition.x;
            Panel.transform.localPosition += new Vector3(1600, 0, 0);

            LeanTween.moveLocalX(Panel.gameObject, xVal, 0.75f).setEase(LeanTweenType.easeOutQuart);

            try
            {
                _settings = new Hashtable();

                if (!PlayerPrefs.HasKey("currentFanArtPuzzle"))
                {
                    GenerateNextPuzzle();
                }
                NumberOfPuzzle = PlayerPrefs.GetInt("currentFanArtPuzzle");
                PlayerPrefs.Save();

                ZPlayerPrefs.Save();
                // if takes you a way when we reach the end
                if (NumberOfPuzzle == 0)
                {
                    _referenceManager.ScreenManager.faSolvedAllPuzzles = true;
                    _referenceManager.ScreenManager.LoadLobby(true);
                    return;
                }

                // download the puzzle
                TextureDownloader tex = PuzzleImage.GetComponent<TextureDownloader>();
                tex.StartCoroutine(tex.DownloadTexture());

                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "ScreenGame-LoadingPuzzle", NumberOfPuzzle);
                _referenceManager.GameManager.LastPuzzleInSession = NumberOfPuzzle;

                GameObject blockPrefab = Resources.Load("Prefabs/Block") as GameObject;
                GameObject block = Instantiate(blockPrefab);
                Block blockComponent = block.GetComponent<Block>();
                RectTransform blockRect = block.GetComponent<RectTransform>();

                //safety
                if (!PlayerPrefs.HasKey("puzzle" + NumberOfPuzzle + "Settings" + _referenceManager.ScreenManager.gameMode))
                {
                    generatePuzzleSettings();
                }

                loadPuzzleSettings();

                NumberOfBlocks = int.Parse((string)_settings["block_size"]); // as long as we use 2,3 or 5, for 5 we have 175 entries and for fan art we have 320, meaning we could make it to 4
                float scaleFactor = 5f / NumberOfBlocks; // Ok, you might say what is the drama of having different values here?  I want to make it easy to make bigger blocks for fan art

                PuzzleImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, blockRect.rect.width * NumberOfBlocks * scaleFactor);
                PuzzleImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, blockRect.rect.width * NumberOfBlocks * scaleFactor);

                Destroy(block.gameObject);

                // split the image into puzzle like blocks
                for (int i = 0; i < (NumberOfBlocks * NumberOfBlocks); i++)
                {
                    block = Instantiate(blockPrefab);
                    blockComponent = block.GetComponent<Block>();
                    blockComponent.Number = i;
                    blockRect = block.GetComponent<RectTransform>();

                    blockRect.SetParent(Panel.transform);
                    blockRect.localScale = new Vector3(1, 1, 1) * scaleFactor;
                    blockRect.localPosition = new Vector3(blockRect.rect.width * scaleFactor * (-(NumberOfBlocks / 2f) + (i % NumberOfBlocks) + ((NumberOfBlocks % 2 == 0) ? 0.50f : 0.5f)),
                        blockRect.rect.height * scaleFactor * (-(NumberOfBlocks / 2f) + (i / NumberOfBlocks) + ((NumberOfBlocks % 2 == 0) ? 0.50f : 0.5f)),
                        0
                    );
                    Blocks.Add(blockComponent);
                }

                if (_settings.ContainsKey("block_locked") == true && !((string)_settings["block_locked"]).Equals(string.Empty))
                {
                    string[] BlockLockedStrings = ((string)_settings["block_locked"]).Split(',');

                    for (int i = 0; i < BlockLockedStrings.Length; i++)
                    {
                        int number = int.Parse(BlockLockedStrings[i]);
                        ((Block)Blocks[number]).SetLocked();
                    }
                }

                // if any blocks are already revealed
                if (_settings.ContainsKey("block_revealed") == true && !((string)_settings["block_revealed"]).Equals(string.Empty))
                {
                    string[] BlockRevealedStrings = ((string)_settings["block_revealed"]).Split(',');

                    // reveal blocks
                    for (int i = 0; i < BlockRevealedStrings.Length; i++)
                    {
                        int number = int.Parse(BlockRevealedStrings[i]);
                        ((Block)Blocks[number]).SetRevealed();
                    }
                }

                // get the answer for this puzzle
                Answer = (string)_settings["answer"];

                CorrectText.text = "Awesome! this is " + Answer.ToUpper().Substring(0, 1) + Answer.Substring(1) + " by " + (string)_settings["artist"];
                QuestionText.text = (string)_settings["question"];

                // get the score for this puzzle
                Score = int.Parse((string)_settings["score"]);

                // get the deduction for this puzzle
                Deduction = int.Parse((string)_settings["deduction"]);

                // cache the original puzzle score
                OriginalScore = Score;

                // refresh the score text
                updateScore();

                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "ScreenGame-PuzzleLoaded", NumberOfPuzzle);
            }
            catch (System.Exception e)
            {
                _referenceManager.AnalyticsManager.FireEvent("Error in puzzle " + NumberOfPuzzle, new System.Collections.Generic.Dictionary<string, object> {
                    { "guid", _referenceManager.Player.GUID },
                    { "keys", _referenceManager.Player.Keys },
                    { "score", _referenceManager.Player.Score },
                    { "puzzlesSolvedInSession", _referenceManager.GameManager.PuzzlesSolvedInSession },
                    { "lastPuzzleInSession", _referenceManager.GameManager.LastPuzzleInSession }
                });

                _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "Event", "ScreenGame-PuzzleLoadFailed", NumberOfPuzzle);

                Debug.LogException(e);

                Debug.LogError("Error while loading puzzle " + NumberOfPuzzle);

                _referenceManager.Player.solvedFanArtPuzzles.Add(NumberOfPuzzle);
                _referenceManager.Player.Save();

                GenerateNextPuzzle();

                Next();
            }
        } 
    }
    
    /// <summary>
    /// Generates the puzzle settings.
    /// </summary>
    private void generatePuzzleSettings()
    {
        if (_referenceManager.ScreenManager.gameMode == "abilities")
        {
            // load relevant puzzle data
            string[] puzzleData = (Resources.Load("Puzzle/Abilities/puzzle" + NumberOfPuzzle + "settings") as TextAsset).text.Split('\n');

            foreach(string s in puzzleData)
            {
                if (s != string.Empty)
                {
                    string[] settingGroup = s.Split('=');

                    if (settingGroup.Length == 2)
                    {
                        _settings.Add(settingGroup[0], settingGroup[1]);
                    }
                }
            }
        }
        else if (_referenceManager.ScreenManager.gameMode == "gifs")
        {
            // load relevant puzzle data
            string[] puzzleData = (Resources.Load("Puzzle/Gifs/puzzle" + NumberOfPuzzle + "settings") as TextAsset).text.Split('\n');

            foreach (string s in puzzleData)
            {
                if (s != string.Empty)
                {
                    string[] settingGroup = s.Split('=');

                    if (settingGroup.Length == 2)
                    {
                        _settings.Add(settingGroup[0], settingGroup[1]);
                    }
                }
            }
        }
        else if (_referenceManager.ScreenManager.gameMode == "official")
            {
            // load relevant puzzle data
            string[] puzzleData = (Resources.Load("Puzzle/Official/puzzle" + NumberOfPuzzle + "settings") as TextAsset).text.Split('\n');

            foreach (string s in puzzleData)
            {
                if (s != string.Empty)
                {
                    string[] settingGroup = s.Split('=');

                    if (settingGroup.Length == 2)
                    {
                        _settings.Add(settingGroup[0], settingGroup[1]);
                    }
                }
            }
        }
        else
    {
            // load relevant puzzle data
            string[] puzzleData = (Resources.Load("Puzzle/FanArt/puzzle" + NumberOfPuzzle + "settings") as TextAsset).text.Split('\n');

            foreach(string s in puzzleData)
            {
                if (s != string.Empty)
                {
                    string[] settingGroup = s.Split('=');

                    if (settingGroup.Length == 2)
                    {
                        _settings.Add(settingGroup[0], settingGroup[1]);
                    }
                }
            }
        }

        // save the generated data
        savePuzzleSettings();
    }
    
    /// <summary>
    /// Retrieves the settings for this puzzle via local prefs first since it overrides the config.
    /// </summary>
    private void loadPuzzleSettings()
    {
        //Check for persisted settings!! to override the base config.
        _settings = new Hashtable();
        string[] puzzleDataLocal = PlayerPrefs.GetString("puzzle" + NumberOfPuzzle + "Settings" + _referenceManager.ScreenManager.gameMode).Replace("\r", string.Empty).Split('\n');
        foreach (string s in puzzleDataLocal)
        {
             string[] settingGroup = s.Split('=');
             _settings.Add(settingGroup[0], settingGroup[1]);
        }

        Hashtable updatedSettings = new Hashtable();

        // Load relevant puzzle's information
        string[] puzzleData = null;

        if (_referenceManager.ScreenManager.gameMode == "abilities")
        {
             puzzleData = (Resources.Load("Puzzle/Abilities/puzzle" + NumberOfPuzzle + "settings") as TextAsset).text.Split('\n');
        }
        else if (_referenceManager.ScreenManager.gameMode == "gifs")
        {
             puzzleData = (Resources.Load("Puzzle/Gifs/puzzle" + NumberOfPuzzle + "settings") as TextAsset).text.Split('\n');
        }
        else if (_referenceManager.ScreenManager.gameMode == "official")
         {
             puzzleData = (Resources.Load("Puzzle/Official/puzzle" + NumberOfPuzzle + "settings") as TextAsset).text.Split('\n');
         }
        else
        {
            puzzleData = (Resources.Load("Puzzle/FanArt/puzzle" + NumberOfPuzzle + "settings") as TextAsset).text.Split('\n');
        }

        foreach (string s in puzzleData)
         {
             if (s != string.Empty)
             {
                string[] settingGroup = s.Split('=');

                if (settingGroup.Length == 2)
                {
                     updatedSettings.Add(settingGroup[0], settingGroup[1]);
                }
            }
        }

        // Update this game session data with the latest image data & ability data
        _settings["answer"] = updatedSettings["answer"];
        _settings["artist"] = updatedSettings["artist"];
        _settings["address"] = updatedSettings["address"];

        //If its a new puzzle, [wich will happen everytime we download from 1.3.8a highest version]
        //calculate the deduction off the current val for score
        _settings["deduction"] = (int.Parse((string)_settings["score"]) / 10).ToString();
    }
    
    /// <summary>
    /// Saves the puzzle settings locally for a custom experience.
    /// </summary>
    private void savePuzzleSettings()
    {
        string settings = string.Empty;

        foreach(string s in _settings.Keys)
        {
            settings += s + "=" + (string)_settings[s] + "\n";
        }

        PlayerPrefs.SetString("puzzle" + NumberOfPuzzle + "Settings" + _referenceManager.ScreenManager.gameMode, settings.Substring(0, settings.Length - 1));
    }
    
    /// <summary>
    /// Updates the score both logically and visually.
    /// </summary>
    private void updateScore()
    {
        ScoreText.text = Score.ToString();
    }
}
