// Stand-in for Unity's engine (UnityEngine): the application, time, input, logging, prefs and the plain components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsEditor, Android }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum KeyCode { Escape }

	public enum TextureFormat { RGB24 }

	public static class Application
	{
		/// <summary>The setting PERSISTENT_DATA_PATH, else a folder in the user's home.</summary>
		public static string persistentDataPath
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fanquiz") : path;
			}
		}

		/// <summary>
		/// Always Android, unlike Unity, which reports the platform it actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string version { get { return "1.0"; } }
		public static string productName { get { return "FanQuiz"; } }

		/// <summary>The setting INTERNET_REACHABILITY (NotReachable, ReachableViaCarrierDataNetwork), else reachable by local network.</summary>
		public static NetworkReachability internetReachability
		{
			get
			{
				return Enum.TryParse(Environment.GetEnvironmentVariable("INTERNET_REACHABILITY"), out NetworkReachability value)
					? value : NetworkReachability.ReachableViaLocalAreaNetwork;
			}
		}

		/// <summary>Prints the page, and the game goes to the background until the player comes back (typed resume).</summary>
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
			Host.Pause(true);
		}

		public static void Quit() { Engine.quitRequested = true; }
	}

	public static class Time
	{
		public static float timeScale { get; set; } = 1;
		/// <summary>
		/// A step derived from the frame rate the host sets, not the measured frame time that Unity
		/// gives.
		/// </summary>
		public static float deltaTime { get { return timeScale / Host.FramesPerSecond; } }
		public static int frameCount { get; private set; }

		internal static void Reset()
		{
			timeScale = 1;
			frameCount = 0;
		}

		internal static void Advance()
		{
			frameCount++;
		}
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed, whatever the display.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
	}

	/// <summary>Kept in PlayerPrefs.json under the persistent data path; written on Save and at quit.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> _data;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		private static Dictionary<string, object> Data
		{
			get
			{
				if (_data == null)
				{
					_data = new Dictionary<string, object>();
					if (File.Exists(FilePath))
						foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
							_data[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? (object)pair.Value.GetInt32() : pair.Value.GetString();
				}
				return _data;
			}
		}

		internal static void Reset() { _data = null; }

		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { Data.Remove(key); }
		public static void SetInt(string key, int value) { Data[key] = value; }
		public static void SetString(string key, string value) { Data[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		private byte[] _data = new byte[0];

		public Texture2D(int width, int height) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { }

		/// <summary>
		/// ReadPixels copies nothing, and EncodeToPNG gives back the last bytes given to LoadImage
		/// (empty at first), unlike Unity, which reads the screen and encodes the pixels.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		public byte[] EncodeToPNG() { return _data; }

		/// <summary>Keeps the picture's bytes; nothing is decoded or drawn.</summary>
		public bool LoadImage(byte[] data)
		{
			_data = data;
			return data.Length > 0;
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get { return Engine.Live().OfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); }
		}
	}

	/// <summary>Plays nothing: keeps what it is asked to play.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; }
		public float volume { get; set; } = 1;

		public void Play() { }
		public void Stop() { }
		public void Pause() { }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop, whereas in Unity a system that is not looping stops by
		/// itself.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	/// <summary>No physics: the body keeps what it is given and does not move.</summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float gravityScale { get; set; }
		public float angularVelocity { get; set; }
	}
}
