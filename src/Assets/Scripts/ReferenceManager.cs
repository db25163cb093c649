/*
 * Acts as the scene's lookup point: Awake finds each manager once with FindObjectOfType and
 * exposes it through a property with a private setter. Screens and TopPanel are not looked up
 * here; they stay null until SetElement<T> is called for their type.
 */
using ChartboostSDK;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Stores references to all Screens and Managers in the current scene.
/// </summary>
public class ReferenceManager : MonoBehaviour
{
    public ScreenGame ScreenGame { get; private set; }
    public ScreenLobby ScreenLobby { get; private set; }
    public ScreenStore ScreenStore { get; private set; }

    public TopPanel TopPanel { get; private set; }

    public TextureDownloader TextureDownloader { get; private set; }
    public AnalyticsManager AnalyticsManager { get; private set; }
    public GameManager GameManager { get; private set; }
    public SoundManager SoundManager { get; private set; }
    public ScreenManager ScreenManager { get; private set; }
    public Player Player { get; private set; }
    public Store Store { get; private set; }

    private void Awake()
    {
        loadPredefinedElements();
    }

    /// <summary>
    /// T's class name must match a property name on this class exactly. GetProperty finds it by
    /// that name and assigns the found object through the private setter; if no object of type T
    /// exists, the property becomes null.
    /// </summary>
    public void SetElement<T>()
        where T : UnityEngine.Object
    {
        T elementReference = FindObjectOfType<T>();

        this.GetType().GetProperty(typeof(T).Name).SetValue(this, elementReference, null);
    }

    private void loadPredefinedElements()
    {
        TextureDownloader = FindObjectOfType<TextureDownloader>();
        AnalyticsManager = FindObjectOfType<AnalyticsManager>();
        GameManager = FindObjectOfType<GameManager>();
        SoundManager = FindObjectOfType<SoundManager>();
        ScreenManager = FindObjectOfType<ScreenManager>();
        Player = FindObjectOfType<Player>();
        Store = FindObjectOfType<Store>();
    }
}
