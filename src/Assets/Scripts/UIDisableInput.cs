using UnityEngine.EventSystems;

/// <summary>
/// Turns UI input off and on, so that taps are refused while a panel animates.
/// </summary>
public static class UIDisableInput
{
    public static void Disable()
    {
        EventSystem.current.enabled = false;
    }

    public static void Enable()
    {
        EventSystem.current.enabled = true;
    }

    public static bool isEnabled()
    {
        return EventSystem.current.enabled;
    }
}
