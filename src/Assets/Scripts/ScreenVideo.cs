/*
 * Plays a video clip with background music stopped and input disabled. Once playback is no longer
 * running, it adds 10 keys to the saved player, refreshes the top panel and restores input.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class ScreenVideo : MonoBehaviour
{
	public RawImage image;
	public VideoClip videoToPlay;
	public VideoPlayer videoPlayer;
	public AudioSource audioSource;

	private ReferenceManager _referenceManager;
	public bool locked;

	private void Awake()
	{

	}

	private void Start()
	{
		_referenceManager = FindObjectOfType<ReferenceManager>();

		_referenceManager.SoundManager.StopBackgroundMusic();

		UIDisableInput.Disable();
		playVideo();
	}

	void playVideo()
	{
		// The clip's audio track 0 goes to a new AudioSource on this object, which replaces any
		// source assigned in the Inspector.
		audioSource = gameObject.AddComponent<AudioSource>();

		videoPlayer.playOnAwake = false;
		audioSource.playOnAwake = false;

		audioSource.Pause();

		videoPlayer.source = VideoSource.VideoClip;
		videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
		videoPlayer.EnableAudioTrack(0, true);
		videoPlayer.SetTargetAudioSource(0, audioSource);

		videoPlayer.clip = videoToPlay;
		videoPlayer.isLooping = false;
		videoPlayer.Prepare();

		videoPlayer.Play();
		audioSource.Play();
	}

	private void Update()
	{
		// locked makes the reward run once. Without it, every later frame with the player stopped
		// would add another 10 keys.
		if (locked == false && videoPlayer.isPlaying == false)
		{
			locked = true;

			var player = _referenceManager.Player;
			player.Keys += 10;
			player.Save();

			_referenceManager.TopPanel.UpdateUI(true);

			UIDisableInput.Enable();
			// Only the RawImage component is destroyed, not the GameObject.
			Destroy(image);
		}
	}
}
