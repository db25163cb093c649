// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in service: no network; it prints what it is asked,
// a login succeeds as a stand-in user, and a logout ends it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST }

	public interface IResult { }

	public interface ILoginResult : IResult { }

	public interface IGraphResult : IResult { }

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; internal set; }
		public IEnumerable<string> Permissions { get; internal set; }
	}

	internal class Result : ILoginResult, IGraphResult { }

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		internal static void Reset()
		{
			IsInitialized = false;
			AccessToken.CurrentAccessToken = null;
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			Console.WriteLine("FB.Init");
			onInitComplete?.Invoke();
		}

		public static void ActivateApp() { Console.WriteLine("FB.ActivateApp"); }

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn(permissions, callback); }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn(permissions, callback); }

		/// <summary>
		/// Every login succeeds at once with no dialog, unlike the Facebook SDK, where the user can
		/// cancel or the login can fail.
		/// </summary>
		private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Console.WriteLine("FB.LogIn " + string.Join(",", permissions ?? new string[0]));
			AccessToken.CurrentAccessToken = new AccessToken { UserId = "stand-in-user", Permissions = permissions ?? new string[0] };
			callback?.Invoke(new Result());
		}

		public static void LogOut()
		{
			Console.WriteLine("FB.LogOut");
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>
		/// No request is sent: the callback gets an empty result at once.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, WWWForm formData = null)
		{
			Console.WriteLine("FB.API " + method + " " + query + (formData == null ? string.Empty : " with a form of " + formData.data.Length + " bytes"));
			callback?.Invoke(new Result());
		}
	}
}
