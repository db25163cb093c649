using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

/// <summary>
/// The panel above every screen: the player's name, profile icon, rank, score and keys.
/// </summary>
public class TopPanel : MonoBehaviour
{
    public Text PlayerName;
    public Image ProfileIcon;
    public Image Rank;
    public Text RankText;
    public Text Score;
    public Text Keys;

    private ReferenceManager _referenceManager;
    private int _shownKeys;

    private void Awake()
    {
        _referenceManager = FindObjectOfType<ReferenceManager>();
        _referenceManager.SetElement<TopPanel>();

        UpdateUI(false);
    }

    /// <summary>
    /// Shows the player's data; the keys count to their new value when animated.
    /// </summary>
    public void UpdateUI(bool animate)
    {
        Player player = _referenceManager.Player;

        PlayerName.text = player.PlayerName;
        ProfileIcon.sprite = Resources.Load<Sprite>("Graphics/Profile Icon/" + player.ProfileIcon);
        Rank.sprite = Resources.Load<Sprite>("Graphics/Ranks/" + player.Rank.RankName);
        RankText.text = player.Rank.RankName.Replace("_", " ").ToUpper();
        Score.text = player.Score + " LP";

        LeanTween.cancel(Keys.gameObject);

        if (animate)
        {
            LeanTween.value(Keys.gameObject, _shownKeys, player.Keys, 1.0f).setOnUpdate(showKeys);
        }
        else
        {
            showKeys(player.Keys);
        }
    }

    /// <summary>
    /// Opens the video screen, which plays and grants its keys.
    /// </summary>
    public void ShowVideo()
    {
        RectTransform screenVideo =
            Instantiate(Resources.Load("Prefabs/ScreenVideo") as GameObject).GetComponent<RectTransform>();
        screenVideo.SetParent(_referenceManager.ScreenManager.GetComponent<RectTransform>().transform);
        screenVideo.transform.localScale = Vector3.one;
        screenVideo.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Shows a skippable Unity Ads video.
    /// </summary>
    public void ShowSkipableVideo()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }

    private void showKeys(float keys)
    {
        _shownKeys = (int)keys;
        Keys.text = _shownKeys.ToString();
    }
}
