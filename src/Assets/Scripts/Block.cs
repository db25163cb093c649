/*
 * A clickable tile whose state decides which image it shows. A click spends the player's keys,
 * five in "abilities" mode and one otherwise. It then plays a random sound, logs an analytics
 * event and launches the tile off as a physics body. Only unlocked tiles are saved as revealed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Block : MonoBehaviour
{
	#region Public fields

	public int		Number;
	public Image	Normal;
	public Image	Locked;
	/// <summary>
	/// True once the Normal image is destroyed.
	/// </summary>
	public bool		IsLocked;
	public bool		IsDisappearing;

	#endregion

	#region Non-public fields

	private RectTransform	_transform;
	private Rigidbody2D		_rigidbody;
    private ReferenceManager _referenceManager;
    private DateTime        _chunkStarted;
    private DateTime        _chunkEnded;

    #endregion

    private void Awake() {
        _referenceManager = FindObjectOfType<ReferenceManager>();
    }

    private void Start()
	{
		_transform = GetComponent<RectTransform>();
		_rigidbody = GetComponent<Rigidbody2D>();
	}

	private void Update()
	{
		// Removes physics after the tile falls below world y -500.
		if (_transform.position.y < -500 && _rigidbody != null) {
			Destroy(_rigidbody);
		}
	}

	public void SetNormal ()
	{
		Destroy(Locked.gameObject);
	}

	public void SetRevealed ()
	{
		IsDisappearing = true;
		Destroy(Locked.gameObject);
		Destroy(Normal.gameObject);
		IsLocked = true;
	}

	public void SetLocked ()
	{
		Destroy(Normal.gameObject);
		IsLocked = true;
	}

	public void Clicked() {
		// In "abilities" mode a click needs at least five keys.
		if (_referenceManager.Player.Keys < 5 && _referenceManager.ScreenManager.gameMode == "abilities")
        {
			return;
		}

		if (IsLocked || _referenceManager.Player.Keys == 0 || IsDisappearing)
        {
			return;
		}

		_chunkStarted = DateTime.Now;
		_referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "Block-Click", 0);

		PlayBlockSound();

		_chunkEnded = DateTime.Now;
		// Logs how many milliseconds the analytics call and sound took.
		Debug.Log("Ended" + (_chunkEnded - _chunkStarted).TotalMilliseconds);

		Disappear();

		if(_referenceManager.ScreenManager.gameMode == "abilities") {
			_referenceManager.Player.Keys -= 5;
		} else {
			_referenceManager.Player.Keys--;
		}
		
		_referenceManager.Player.Save();

		_referenceManager.TopPanel.UpdateUI(true);
	}

	public void PlayBlockSound() {
		// The integer Random.Range excludes its upper bound, so this picks OpenBlock1 to
		// OpenBlock7.
		_referenceManager.SoundManager.PlaySound ("OpenBlock" + UnityEngine.Random.Range (1, 8).ToString());
	}

	public void Disappear() {
		// A locked tile flies off with its Locked image and gravity 3, and nothing is saved.
		if (IsLocked && !IsDisappearing) {
			// Reparents to the grandparent so the tile leaves its container before it flies.
			gameObject.transform.SetParent(gameObject.transform.parent.parent);
			IsDisappearing = true;
			LeanTween.scale(Locked.rectTransform, Vector3.one * UnityEngine.Random.Range(2f, 2.5f), 1);
			_rigidbody = gameObject.AddComponent(typeof(Rigidbody2D)) as Rigidbody2D;
			_rigidbody.velocity = new Vector2 (UnityEngine.Random.Range (-5f, 5f), UnityEngine.Random.Range (4f, 10f));
			_rigidbody.gravityScale = 3;
			_rigidbody.angularVelocity = UnityEngine.Random.Range (-1500f, 1500f);
		} else {
			// Tiles already disappearing, or locked ones that reach this branch, do nothing.
			if (IsLocked || IsDisappearing) {
				return;
			}
			// Records this number as revealed before the tile flies off with gravity 6.
			_referenceManager.ScreenGame.SaveBlockRevealed(Number);
			gameObject.transform.SetParent(gameObject.transform.parent.parent);
			IsDisappearing = true;
			LeanTween.scale(Normal.rectTransform, Vector3.one * UnityEngine.Random.Range(2f, 2.5f), 1);
			_rigidbody = gameObject.AddComponent(typeof(Rigidbody2D)) as Rigidbody2D;
			_rigidbody.velocity = new Vector2 (UnityEngine.Random.Range (-5f, 5f), UnityEngine.Random.Range (4f, 10f));
			_rigidbody.gravityScale = 6;
			_rigidbody.angularVelocity = UnityEngine.Random.Range (-1500f, 1500f);
		}
	}
}
