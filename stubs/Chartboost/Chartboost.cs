// Stand-in for the Chartboost ad service (ChartboostSDK): shows no ad; it prints what it is asked.
using System;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation MainMenu = new CBLocation("Main Menu");
		public static readonly CBLocation GameScreen = new CBLocation("Game Screen");

		private readonly string _name;

		private CBLocation(string name) { _name = name; }

		public override string ToString() { return _name; }
	}

	public static class Chartboost
	{
		public static void cacheRewardedVideo(CBLocation location) { Console.WriteLine("Chartboost.cacheRewardedVideo " + location); }

		public static void showInterstitial(CBLocation location) { Console.WriteLine("Chartboost.showInterstitial " + location); }
	}
}
