/*
 * Each test runs the game as unreachable, so a puzzle picture that cannot be fetched must bring up
 * the no-internet screen. The tests check that retries change its headline while the network stays
 * down, and that a retry after the network comes back closes the screen. The variable is
 * process-wide, which the assembly's disabled test parallelization allows.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// No server answers (the tests point the game at a free port) and no picture is kept.
    /// </summary>
    public class InternetTests : GameTest
    {
        public InternetTests()
        {
            // xUnit builds a fresh instance for each test, so every test starts unreachable.
            Environment.SetEnvironmentVariable("INTERNET_REACHABILITY", "NotReachable");
        }

        public override void Dispose()
        {
            // Cleared before the base cleanup so that the next test, which shares the process
            // environment, does not start unreachable.
            Environment.SetEnvironmentVariable("INTERNET_REACHABILITY", null);
            base.Dispose();
        }

        [Fact]
        public void APictureThatCannotBeFetchedOpensTheNoInternetScreenWhichRetries()
        {
            StartInLobby();
            // The fresh data folder holds no cached picture, so Play has to fetch it.
            Assert.False(System.IO.File.Exists(System.IO.Path.Combine(DataPath, "fan/puzzle1.jpg")));

            // Play already runs two seconds of frames, and "wait 2" adds sixty more before the
            // tree is printed.
            string shown = Run("ScreenLobby.Play", "wait 2", "show");
            Assert.Contains("ScreenInternet(Clone) ScreenInternet", shown);
            Assert.Contains("BigText Text \"Oh No!\"", shown);
            Assert.Contains("tryAgain Button", shown);
            Assert.True(PlayerPrefs.HasKey("NoInternet"));

            // Each retry while still unreachable shows the next headline: "Try Again!", then "Why
            // You Do Dis?!".
            Assert.Contains("BigText Text \"Try Again!\"", Run("ScreenInternet.checkConnection", "show"));
            Assert.Contains("BigText Text \"Why You Do Dis?!\"", Run("ScreenInternet.checkConnection", "show"));
        }

        [Fact]
        public void WithTheNetworkBackTheScreenValidatesAndCloses()
        {
            StartInLobby();
            Run("ScreenLobby.Play");

            Environment.SetEnvironmentVariable("INTERNET_REACHABILITY", null);
            // checkConnection is called directly rather than through Run, so no frames run before
            // Host.Show and the success text is caught before the screen closes.
            Assert.Contains("BigText Text \"GL HF!\"", Printed(() => { Find<ScreenInternet>().checkConnection(); Host.Show(); }));
            Run("wait 2");
            Assert.DoesNotContain("ScreenInternet", Show());
            Assert.False(PlayerPrefs.HasKey("NoInternet"));
        }
    }
}
