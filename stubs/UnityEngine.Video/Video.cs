// Stand-in for Unity's video player (UnityEngine.Video): no video ships, so a player given no clip never plays.
namespace UnityEngine.Video
{
	public enum VideoSource { VideoClip }

	public enum VideoAudioOutputMode { AudioSource }

	public class VideoClip : Object { }

	public class VideoPlayer : Behaviour
	{
		public bool playOnAwake { get; set; }
		public VideoSource source { get; set; }
		public VideoAudioOutputMode audioOutputMode { get; set; }
		public VideoClip clip { get; set; }
		public bool isLooping { get; set; }
		public bool isPlaying { get; private set; }

		public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
		public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }
		public void Prepare() { }
		public void Play() { isPlaying = clip != null; }
	}
}
