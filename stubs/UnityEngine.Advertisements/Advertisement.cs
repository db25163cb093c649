// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is fetched; it prints what it is asked to show.
using System;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		private static bool _initialized;

		internal static void Reset() { _initialized = false; }

		public static bool isSupported { get { return Application.platform == RuntimePlatform.Android; } }

		public static void Initialize(string gameId, bool testMode)
		{
			_initialized = true;
			Console.WriteLine("Advertisement.Initialize " + gameId);
		}

		public static bool IsReady() { return _initialized; }

		public static void Show() { Console.WriteLine("Advertisement.Show skippable video"); }
	}
}
