/*
 * Plays sounds by loading clips from Resources under "Sound/" onto two AudioSources added to the
 * main camera, one for one-shot effects and one for looping music. Music volume is faded by
 * LeanTween value tweens owned by this gameObject, so each new fade cancels the previous one.
 * SoundState gates every play, stop and fade, and ToggleMute flips it by reading the effect
 * volume.
 */
using UnityEngine;

/// <summary>
/// Handles all sound in the game.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private AudioSource _musicSource;
    private AudioSource _effectSource;
    private bool SoundState = true;

    private void Awake()
    {
        // Needs a camera tagged MainCamera at Awake; both sources live on it, not on this object.
        _musicSource = Camera.main.gameObject.AddComponent<AudioSource>();
        _effectSource = Camera.main.gameObject.AddComponent<AudioSource>();
    }

    public void PlaySound(string name, float volumeScale)
    {
        if (SoundState)
        {
            AudioClip temp = Resources.Load("Sound/" + name) as AudioClip;

            _effectSource.PlayOneShot(temp, volumeScale);
        }
    }

    public void PlaySound(string name)
    {
        if (SoundState)
        {
            AudioClip temp = Resources.Load("Sound/" + name) as AudioClip;

            _effectSource.PlayOneShot(temp);
        }
    }

    public void PlayBackgroundMusic(string name)
    {
        if (SoundState)
        {
            AudioClip toPlay = Resources.Load("Sound/" + name) as AudioClip;

            // The fade-out runs for 1 s, but the clip is swapped at 0.5 s. FadeIn then cancels
            // that fade-out and raises the volume from 0 to 1 over 1 s.
            FadeOut();

            LeanTween.delayedCall(0.5f, () =>
            {
                _musicSource.clip = toPlay;
                _musicSource.loop = true;
                _musicSource.Play();

                FadeIn();
            });
        }
    }

    public void StopBackgroundMusic()
    {
        if (SoundState)
        {
            _musicSource.Stop();
        }
    }

    public void FadeOut()
    {
        if (SoundState)
        {
            // The running tween is cancelled first so that two tweens do not write the music
            // volume at the same time.
            if (LeanTween.isTweening(gameObject))
            {
                LeanTween.cancel(gameObject);
            }

            LeanTween.value(gameObject, 1.0f, 0.0f, 1.0f).setOnUpdate((float f) => { _musicSource.volume = f; });
        }
    }

    public void FadeIn()
    {
        if (SoundState)
        {
            if (LeanTween.isTweening(gameObject))
            {
                LeanTween.cancel(gameObject);
            }

            LeanTween.value(gameObject, 0.0f, 1.0f, 1.0f).setOnUpdate((float f) => { _musicSource.volume = f; });
        }
    }

    /// <summary>
    /// Uses effect volume 0 as the muted state. It returns true when sound is now on, and cancels
    /// any fade so that a fade-in cannot raise the volume after muting.
    /// </summary>
    public bool ToggleMute()
    {
        if (_effectSource.volume == 0.0)
        {
            SoundState = true;
            _musicSource.volume = 1f;
            _effectSource.volume = 1f;
        }
        else
        {
            SoundState = false;
            LeanTween.cancel(gameObject);
            _musicSource.volume = 0f;
            _effectSource.volume = 0f;
        }

        return _effectSource.volume == 1f;
    }
}
