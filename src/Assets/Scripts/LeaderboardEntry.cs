/*
 * Fills one leaderboard row with the name and the score suffixed " LP". The rank and profile
 * sprites load by name from Resources, and a marker flags the player's own row.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardEntry : MonoBehaviour
{
	public Text     TextUsername;
	public Text     TextScore;
	public Image    ImageRank;
	public Image    ImageProfile;
	public GameObject PlayerMarker;

	public void Set (string username, int score, string profileIcon, string rank, bool isPlayer) {
		TextUsername.text = username;
		TextScore.text = score + " LP";
		ImageRank.sprite = Resources.Load<Sprite>("Graphics/Ranks/" + rank);
		ImageProfile.sprite = Resources.Load<Sprite>("Graphics/Profile Icon/" + profileIcon);
		PlayerMarker.SetActive(isPlayer);
	}
}
