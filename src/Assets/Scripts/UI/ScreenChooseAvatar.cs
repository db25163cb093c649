/// <summary>
/// Avatar choice step. Start shifts the panel 1600 units right and slides it back over 0.75 s.
/// Choosing an icon logs a Google Analytics event, saves the icon to Player, slides the panel out
/// and blocks input. After 1.1 s, once the slide has ended, it sets "createdProfile", loads the
/// lobby and re-enables input.
/// </summary>
public class ScreenChooseAvatar : BaseScreenWithPanel
{
    public string ProfileIcon = "ProfileIcon0";

    private void Start()
    {
        gameObject.AddComponent<ScreenObject>();

        float tempX = Panel.transform.localPosition.x;
        Panel.transform.localPosition += new UnityEngine.Vector3(1600, 0, 0);
        LeanTween.moveLocalX(Panel.gameObject, tempX, 0.75f).setEase(LeanTweenType.easeOutQuart);
    }

    public void ChooseProfileIcon(string selected)
    {
        _referenceManager.AnalyticsManager.GoogleAnalytics.LogEvent("Analytics", "ButtonClick", "ScreenChooseAvatar-ChooseProfileIcon-" + selected, 0);

        ProfileIcon = selected;
        onConfirm();
    }

    private void onConfirm()
    {
        _referenceManager.SoundManager.PlaySound("Select");
        _referenceManager.Player.ProfileIcon = ProfileIcon;
        _referenceManager.Player.Save();

        LeanTween.moveLocalX(Panel.gameObject, 1600, 0.75f).setEase(LeanTweenType.easeOutQuart);

        _referenceManager.TopPanel.UpdateUI(false);

        UIDisableInput.Disable();

        LeanTween.delayedCall(1.1f, () =>
        {
            UnityEngine.PlayerPrefs.SetInt("createdProfile", 0);

            _referenceManager.ScreenManager.LoadLobby(false);

            UIDisableInput.Enable();
        });
    }
}
