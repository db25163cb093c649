/*
 * Store overlay that slides in over a dim backdrop, fills each pack's label and localized price
 * from Store.ProductPackages, and logs opening and purchase attempts to analytics. BuyPack passes
 * a package ID to the store to start a purchase. PlayParticleForPack plays a one-second particle
 * burst, and Disappear slides the panel out and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScreenStore : BaseScreenWithDim
{
	[System.Serializable]
	public class Pack
	{
		public Text Text;
		public Text Price;
		public ParticleSystem Particles;
	}

	/// <summary>
	/// Shares its index with Store.ProductPackages, so it needs at least as many entries as there
	/// are packages. BuyPack and PlayParticleForPack take that index.
	/// </summary>
	public Pack[] Packs = new Pack[4];

	public override void Awake()
	{
		base.Awake();
		_referenceManager.SetElement<ScreenStore>();
	}

	void Start()
	{
		gameObject.AddComponent<ScreenObject>();

		setupEnviroment();
		loadStorePackages();
		sendAnalyticsEvent("OpenedStore");
	}

	void setupEnviroment()
	{
		DimColor = Dim.color;

		var panelX = Panel.transform.localPosition.x;
		Panel.transform.localPosition += Vector3.right * 1600;
		LeanTween.moveLocalX(Panel.gameObject, panelX, 0.75f).setEase(LeanTweenType.easeOutQuart);

		Dim.color = Color.clear;
		LeanTween.color(Dim.rectTransform, DimColor, 1f);
	}

	void loadStorePackages()
	{
		for(int i = 0; i < Packs.Length; i++)
			Packs[i].Particles.Stop();

		for(int i = 0; i < Store.ProductPackages.Length; i++)
			Packs[i].Text.text = Store.ProductPackages[i].Key.ToString();

		for(int i = 0; i < Store.ProductPackages.Length; i++)
		{
			// The price text is the store controller's localized price string for that product ID.
			Packs[i].Price.text = _referenceManager.Store.GetStoreController().products.WithID(Store.ProductPackages[i].ID).metadata.localizedPriceString;
            Debug.Log(_referenceManager.Store.GetStoreController().products.WithID(Store.ProductPackages[i].ID).metadata.localizedPriceString);
        }
	}

	void sendAnalyticsEvent(string eventName)
	{
		var analyticsManager = _referenceManager.AnalyticsManager;
		analyticsManager.FireEvent(eventName, new Dictionary<string, object>
		{
			{ "guid", _referenceManager.Player.GUID },
			{ "keys", _referenceManager.Player.Keys },
			{ "score", _referenceManager.Player.Score},
			{ "puzzlesSolvedInSession", _referenceManager.GameManager.PuzzlesSolvedInSession},
			{ "lastPuzzleInSession", _referenceManager.GameManager.LastPuzzleInSession}
		});
	}

	public void BuyPack(int i)
	{
		_referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick",
			string.Format("ScreenStore-BuyPack{0}", i),
			0);
		_referenceManager.Store.BuyProductID(Store.ProductPackages[i].ID);
		sendAnalyticsEvent(string.Format("BuyPack{0}", i));
	}

	public void PlayParticleForPack(int i)
	{
		Packs[i].Particles.Play();
		// The captured index i stops the same pack's particles one second later.
		LeanTween.delayedCall(1, () => { Packs[i].Particles.Stop(); });
	}

	public void Disappear()
	{
		LeanTween.moveLocalX(Panel.gameObject, 1600, 0.75f).setEase(LeanTweenType.easeOutQuart);
		LeanTween.color(Dim.rectTransform, Color.clear, 1f);

		UIDisableInput.Disable();
		LeanTween.delayedCall(1.1f, () =>
		{
			// Writing createdProfile, even as 0, makes ScreenManager open the lobby on later
			// starts, because it checks only HasKey.
			PlayerPrefs.SetInt("createdProfile", 0);
			Destroy(gameObject);
			UIDisableInput.Enable();
		});
	}
}
