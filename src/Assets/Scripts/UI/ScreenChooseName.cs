/*
 * Name entry step. It slides its panel in, and on confirm with non-empty text it saves the name,
 * slides the panel out and moves on to avatar choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenChooseName : BaseScreenWithPanel
{
    public InputField PlayerNameField;

    private void Start()
    {
        gameObject.AddComponent<ScreenObject>();

        // Starting 1600 units right of the laid-out x, the panel slides back to that x over 0.75
        // s.
        float tempX = Panel.transform.localPosition.x;
        Panel.transform.localPosition += new Vector3(1600, 0, 0);
        LeanTween.moveLocalX(Panel.gameObject, tempX, 0.75f).setEase(LeanTweenType.easeOutQuart);
    }

    public void OnConfirm()
    {
        _referenceManager.SoundManager.PlaySound("Select");

        // With empty text, only the select sound plays; a name made only of spaces still passes
        // this check.
        if (PlayerNameField.text != string.Empty)
        {
            _referenceManager.Player.PlayerName = PlayerNameField.text;
            _referenceManager.Player.Save();

            LeanTween.moveLocalX(Panel.gameObject, 1600, 0.75f).setEase(LeanTweenType.easeOutQuart);

            _referenceManager.TopPanel.UpdateUI(false);

            UIDisableInput.Disable();

            // The 1.1 s delay outlasts the 0.75 s slide, and input stays blocked until the next
            // screen loads.
            LeanTween.delayedCall(1.1f, () =>
            {
                _referenceManager.ScreenManager.LoadChooseAvatar(false);

                UIDisableInput.Enable();
            });
        }
    }
}
