/*
 * Opens a promotional link and rewards keys once the player comes back. A click stores its time,
 * and 2 seconds later a LeanTween callback compares that stamp with the clock. If at least 3
 * seconds have passed, it pays 12 keys the first time this button (by name) is used, and 4 keys
 * after that. It then records the "hasLiked" flag and destroys the button 2 seconds later.
 * Otherwise the button is simply re-enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens a promotional link and rewards the player with keys.
/// </summary>
public class LinkButton : MonoBehaviour
{
    public ParticleSystem Particles;
    public Text LikeOurPage;
    public Button BtnLinkButton;

    private ReferenceManager _referenceManager;

    private void Awake()
    {
        _referenceManager = FindObjectOfType<ReferenceManager>();
    }

    private void Start()
    {
        Particles.Stop();

        // "(Clone)" is stripped from the name so that instantiated copies share the flag key of
        // the object they were made from.
        if (PlayerPrefs.HasKey("hasLiked" + name.Replace("(Clone)", string.Empty)))
        {
            // Once the flag exists, "Like" or "Follow" in the label becomes "Visit".
            LikeOurPage.text = LikeOurPage.text.Replace("Like", "Visit").Replace("Follow", "Visit");
        }
    }

    public void OpenURL(string url)
    {
        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "LinkButton-OpenURL-" + name, 0);

        _referenceManager.SoundManager.PlaySound("Collect");
        Application.OpenURL(url);

        // Disabled so repeat clicks are ignored until the delayed check decides the outcome.
        BtnLinkButton.enabled = false;

        PlayerPrefs.SetString("promoClickedTime", DateTime.Now.ToBinary().ToString());

        LeanTween.delayedCall(2.0f, () =>
        {
            DateTime timeClicked = DateTime.Now;

            // A missing key reads back as empty, which leaves timeClicked at now and so fails the
            // 3-second test below.
            if (PlayerPrefs.GetString("promoClickedTime") != string.Empty)
            {
                timeClicked = DateTime.FromBinary(Int64.Parse(PlayerPrefs.GetString("promoClickedTime")));
            }

            // True only when now is at least 3 s after the click. Example: if the callback runs
            // exactly 2 s after the click, timeClicked + 3 s is still 1 s ahead, the difference is
            // positive, and the else branch re-enables the button.
            if ((timeClicked.AddSeconds(3) - DateTime.Now).TotalHours <= 0)
            {
                _referenceManager.ScreenLobby.ResetPromoKeysTimer();

                // No flag yet means this is the first reward for this button, worth 12 keys.
                if (!PlayerPrefs.HasKey("hasLiked" + name.Replace("(Clone)", string.Empty)))
                {
                    Particles.Play();

                    _referenceManager.Player.Keys += 12;
                    _referenceManager.Player.Save();

                    PlayerPrefs.SetInt("hasLiked" + name.Replace("(Clone)", string.Empty), 0);

                    _referenceManager.TopPanel.UpdateUI(true);

                    // Particles stop after 1 s and the object is destroyed 1 s after that; the
                    // else branch below does the same.
                    LeanTween.delayedCall(1.0f, () =>
                    {
                        Particles.Stop();

                        LeanTween.delayedCall(1.0f, () =>
                        {
                            Destroy(gameObject);
                        });
                    });
                }
                else
                {
                    Particles.Play();

                    _referenceManager.Player.Keys += 4;
                    _referenceManager.Player.Save();

                    PlayerPrefs.SetInt("hasLiked" + name.Replace("(Clone)", string.Empty), 0);

                    _referenceManager.TopPanel.UpdateUI(true);

                    LeanTween.delayedCall(1.0f, () =>
                    {
                        Particles.Stop();

                        LeanTween.delayedCall(1.0f, () =>
                        {
                            Destroy(gameObject);
                        });
                    });
                }
            }
            else
            {
                BtnLinkButton.enabled = true;
            }
        });
    }
}
