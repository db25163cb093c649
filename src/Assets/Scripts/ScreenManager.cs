/*
 * Swaps full-screen UI prefabs loaded from Resources under this object's RectTransform, and places
 * overlay panels on top of them. The full screens (choose name, choose avatar, lobby, game) share
 * one slot, _currentScreen. Each of their loaders destroys the screen held there, instantiates the
 * new prefab, resets its scale and position, stores it, and can restart background music through
 * the reference manager's sound manager. Overlays such as store, rate us, rank up, report and
 * leaderboards are built the same way but are never stored, so switching full screens leaves them
 * in place and they must remove themselves. Awake must find the ReferenceManager before any load
 * asks for music.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ScreenManager : MonoBehaviour
{
	private RectTransform _currentScreen;
	private RectTransform _topPanel;
	private ReferenceManager _referenceManager;

	/// <summary>
	/// Read by ScreenReport when it builds a report event; it stays empty until something assigns
	/// it.
	/// </summary>
	public string gameMode = string.Empty;

	public bool abSolvedAllPuzzles;
	public bool OfSolvedAllPuzzles;
	public bool faSolvedAllPuzzles;
	public bool gifsSolvedAllPuzzles;
	void Awake()
	{
		_referenceManager = FindObjectOfType<ReferenceManager>();
	}

	void Start()
	{
		// Adding ScreenObject here logs the manager's own GameObject name as an analytics screen
		// view.
		gameObject.AddComponent<ScreenObject>();
		// The top panel is loaded before the first screen. SetParent appends each prefab as the
		// last child, so the first screen comes after the top panel in sibling order.
		LoadTopPanel();
		chooseFirstScreen();
	}

	public void LoadStore()
	{
		RectTransform screenStore =
			Instantiate(Resources.Load("Prefabs/ScreenStore") as GameObject).GetComponent<RectTransform>();
		// SetParent keeps world space by default, which can change the local scale and position.
		// Resetting both puts the prefab at 1x, centred on the parent.
		screenStore.SetParent(GetComponent<RectTransform>().transform);
		screenStore.transform.localScale = Vector3.one;
		screenStore.transform.localPosition = Vector3.zero;
	}
	public void LoadInternet()
	{
		RectTransform screenInternet =
			Instantiate(Resources.Load("Prefabs/ScreenInternet") as GameObject).GetComponent<RectTransform>();
		// Unlike the other loaders, this one parents to an object looked up by the name
		// ScreenManagerCanvas on every call, not to this manager.
		screenInternet.SetParent(GameObject.Find("ScreenManagerCanvas").transform);
		screenInternet.transform.localScale = Vector3.one;
		screenInternet.transform.localPosition = Vector3.zero;
	}
	public void LoadChooseName(bool reloadMusic)
	{
		// Destroying before instantiating keeps at most one full screen alive. Destroy runs at the
		// end of the frame, so the old and new screens coexist briefly.
		if (_currentScreen != null)
		{
			Destroy(_currentScreen.gameObject);
			_currentScreen = null;
		}

		RectTransform screenChooseName =
			Instantiate(Resources.Load("Prefabs/ScreenChooseName") as GameObject).GetComponent<RectTransform>();
		screenChooseName.SetParent(GetComponent<RectTransform>().transform);
		screenChooseName.transform.localScale = Vector3.one;
		screenChooseName.transform.localPosition = Vector3.zero;

		// Storing the new screen lets the next full-screen load remove it.
		_currentScreen = screenChooseName;

		// Passing false leaves whatever track is already playing untouched.
		if (reloadMusic)
			this.reloadMusic("Lobby");
	}

    public void LoadChooseAvatar(bool reloadMusic)
    {
        if (_currentScreen != null)
        {
            Destroy(_currentScreen.gameObject);
            _currentScreen = null;
        }

        RectTransform screenChooseAvatar =
            Instantiate(Resources.Load("Prefabs/ScreenChooseAvatar") as GameObject).GetComponent<RectTransform>();
        screenChooseAvatar.SetParent(GetComponent<RectTransform>().transform);
        screenChooseAvatar.transform.localScale = Vector3.one;
        screenChooseAvatar.transform.localPosition = Vector3.zero;

        _currentScreen = screenChooseAvatar;

        if (reloadMusic)
            this.reloadMusic("Lobby");
    }

    public void LoadTopPanel()
	{
		RectTransform topPanel =
			Instantiate(Resources.Load("Prefabs/TopPanel") as GameObject).GetComponent<RectTransform>();
		topPanel.SetParent(GetComponent<RectTransform>().transform);
		topPanel.transform.localScale = Vector3.one;
		topPanel.transform.localPosition = Vector3.zero;

		_topPanel = topPanel;
	}

	public void LoadRateUs()
	{
		RectTransform screenRateUs =
			Instantiate(Resources.Load("Prefabs/ScreenRateUs") as GameObject).GetComponent<RectTransform>();
		screenRateUs.SetParent(GetComponent<RectTransform>().transform);
		screenRateUs.transform.localScale = Vector3.one;
		screenRateUs.transform.localPosition = Vector3.zero;
	}

	public void LoadRankUp()
	{
		RectTransform screenRankUp =
			Instantiate(Resources.Load("Prefabs/ScreenRankUp") as GameObject).GetComponent<RectTransform>();
		screenRankUp.SetParent(GetComponent<RectTransform>().transform);
		screenRankUp.transform.localScale = Vector3.one;
		screenRankUp.transform.localPosition = Vector3.zero;
	}

	public void LoadReport()
	{
		RectTransform screenReport =
			Instantiate(Resources.Load("Prefabs/ScreenReport") as GameObject).GetComponent<RectTransform>();
		screenReport.SetParent(GetComponent<RectTransform>().transform);
		screenReport.transform.localScale = Vector3.one;
		screenReport.transform.localPosition = Vector3.zero;
	}

	public void LoadLobby(bool reloadMusic)
	{
		if (_currentScreen != null)
		{
			Destroy(_currentScreen.gameObject);
			_currentScreen = null;
		}

		RectTransform screenLobby =
			Instantiate(Resources.Load("Prefabs/ScreenLobby") as GameObject).GetComponent<RectTransform>();
		screenLobby.SetParent(GetComponent<RectTransform>().transform);
		screenLobby.transform.localScale = Vector3.one;
		screenLobby.transform.localPosition = Vector3.zero;

		_currentScreen = screenLobby;


		if (reloadMusic)
			this.reloadMusic("Lobby");
	}

	public void LoadGame(bool reloadMusic)
	{
		if (_currentScreen != null)
		{
			Destroy(_currentScreen.gameObject);
			_currentScreen = null;
		}

		RectTransform screenGame =
			Instantiate(Resources.Load("Prefabs/ScreenGame") as GameObject).GetComponent<RectTransform>();
		screenGame.SetParent(GetComponent<RectTransform>().transform);
		screenGame.transform.localScale = Vector3.one;
		screenGame.transform.localPosition = Vector3.zero;

		_currentScreen = screenGame;

		if (reloadMusic)
		{
			// The game screen is the only one that switches to the Game track; the other full
			// screens use Lobby.
			this.reloadMusic("Game");
		}
	}

	public void ShowLeaderboards()
	{
		RectTransform screenLeaderboards =
			Instantiate(Resources.Load("Prefabs/ScreenLeaderboards") as GameObject).GetComponent<RectTransform>();
		screenLeaderboards.SetParent(GetComponent<RectTransform>().transform);
		screenLeaderboards.transform.localScale = Vector3.one;
		screenLeaderboards.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Stops the current track, then starts the named one; in this class the names are Lobby or
	/// Game.
	/// </summary>
	void reloadMusic(string musicName)
	{
		_referenceManager.SoundManager.StopBackgroundMusic();
		_referenceManager.SoundManager.PlayBackgroundMusic(musicName);
	}

    void chooseFirstScreen()
    {
        // HasKey checks only whether the key exists, not its value. Any stored createdProfile,
        // even 0, leads to the lobby, and a fresh install starts at name selection.
        if (PlayerPrefs.HasKey("createdProfile"))
            LoadLobby(true);
        else
            LoadChooseName(true);
    }
}
