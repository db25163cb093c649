// Stand-in for Simple Android Notifications (Assets.SimpleAndroidNotifications): no device; it prints each
// notification it is asked to schedule or cancel.
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon { Message }

	public static class NotificationManager
	{
		private static readonly System.Random _ids = new System.Random();

		public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
		{
			int id = _ids.Next(1, int.MaxValue);
			Console.WriteLine("Notification " + id + " scheduled in " + delay + ": " + title);
			return id;
		}

		public static void Cancel(int id) { Console.WriteLine("Notification " + id + " cancelled"); }
	}
}
