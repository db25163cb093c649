/// <summary>
/// Intro overlay. Start slides the panel in from 1600 units right and stores the dim's colour in
/// DimColor before fading the dim from clear back up to it. OnQuit slides the panel out, fades the
/// dim to clear and blocks input. After 1.1 s, once both tweens have finished, it destroys the
/// screen and re-enables input.
/// </summary>
public class ScreenFirstExperience : BaseScreenWithDim
{
    private void Start()
    {
        gameObject.AddComponent<ScreenObject>();

        float tempX = Panel.transform.localPosition.x;
        Panel.transform.localPosition += new UnityEngine.Vector3(1600, 0, 0);
        LeanTween.moveLocalX(Panel.gameObject, tempX, 0.75f).setEase(LeanTweenType.easeOutQuart);

        DimColor = Dim.color;
        Dim.color = UnityEngine.Color.clear;
        LeanTween.color(Dim.rectTransform, DimColor, 1.0f);
    }

    public void OnQuit()
    {
        _referenceManager.SoundManager.PlaySound("Select");

        LeanTween.moveLocalX(Panel.gameObject, 1600, 0.75f).setEase(LeanTweenType.easeOutQuart);
        LeanTween.color(Dim.rectTransform, UnityEngine.Color.clear, 1.0f);

        UIDisableInput.Disable();

        LeanTween.delayedCall(1.1f, () =>
        {
            Destroy(gameObject);

            UIDisableInput.Enable();
        });
    }
}
