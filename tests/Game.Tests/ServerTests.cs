/*
 * Tests how the game exchanges data with the game server, which runs in-process on a free local
 * port. The constructor starts the server before each test. MakePlayer pushes a named player with
 * a chosen score through UpdateUser, and NewDevice lets a second player sit beside the first. The
 * tests then read the server's record of a player or the leaderboard screen built from its
 * answers, including when the server is down or returns something other than a list.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game with the game server stand-in running in-process on a free port of this machine.
    /// </summary>
    public class ServerTests : GameTest
    {
        public ServerTests()
        {
            StartServer();
        }

        private void MakePlayer(string name, int score)
        {
            // The score is set after the lobby opens, and UpdateUser then sends the player with
            // that score to the server.
            StartInLobby(name);
            Find<Player>().Score = score;
            Run("GameManager.UpdateUser");
        }

        [Fact]
        public void EachStartPostsThePlayerAndTheServerKeepsTheLatest()
        {
            Start();
            string id = Find<Player>().GUID;
            // A fresh player is named "Player" followed by its GUID.
            Assert.Equal("Player " + id, GameServer.Player(id)["name"]);

            Run("ScreenChooseName.PlayerNameField = Ann", "ScreenChooseName.OnConfirm", "ScreenChooseAvatar.ChooseProfileIcon profileIcon3", "quit");
            // The second start posts the same GUID again, so the server replaces the name and icon
            // with the ones chosen before quitting.
            Start();
            Assert.Equal("Ann", GameServer.Player(id)["name"]);
            Assert.Equal("profileIcon3", GameServer.Player(id)["icon"]);
        }

        [Fact]
        public void TheLeaderboardsListThePlayersBestFirstAndAroundThePlayer()
        {
            MakePlayer("Ann", 500);
            NewDevice();
            MakePlayer("Bob", 100);

            Run("ScreenLobby.ShowLeaderboards");
            string shown = Show();
            Assert.DoesNotContain("Loading", shown);
            string ann = "LeaderboardEntry\n *TextUsername Text \"1. Ann\"\n *TextScore Text \"500 LP\"\n *ImageRank Image\n *ImageProfile Image\n";
            // Only Bob's entry carries PlayerMarker, because Bob is the player on the current
            // device.
            string bob = "LeaderboardEntry\n *TextUsername Text \"2. Bob\"\n *TextScore Text \"100 LP\"\n *ImageRank Image\n *ImageProfile Image\n *PlayerMarker Image\n";
            Assert.Matches("TopContentScroller ScrollRect\n *TopContent\n.*" + ann + ".*" + bob, shown);
            Assert.Matches("RelativeContentScroller ScrollRect\n *RelativeContent\n.*" + ann + ".*" + bob, shown);

            shown = Run("ScreenLeaderboards.EnableLeaderboard TopContentScroller", "show");
            Assert.Contains("TopContentScroller", shown);
            Assert.DoesNotContain("RelativeContentScroller", shown);
            shown = Run("ScreenLeaderboards.EnableLeaderboard RelativeContentScroller", "show");
            Assert.DoesNotContain("TopContentScroller", shown);

            Run("ScreenLeaderboards.OnQuit");
            Assert.DoesNotContain("ScreenLeaderboards", Show());
        }

        [Fact]
        public void WithTheServerDownOrAnAnswerThatIsNoListTheScreenCloses()
        {
            StartInLobby();
            // With the server disposed, the request fails. The error is printed without an
            // exception, and the screen closes.
            GameServer.Dispose();
            string printed = Run("ScreenLobby.ShowLeaderboards", "wait 2");
            Assert.Contains("ERROR: ", printed);
            Assert.DoesNotContain("Exception", printed);
            Assert.DoesNotContain("ScreenLeaderboards", Show());

            using (var listener = new HttpListener())
            {
                int port = FreePort();
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                // This loop answers every request with a JSON object instead of a list, and keeps
                // doing so until the using block stops the listener.
                Task.Run(async () =>
                {
                    while (listener.IsListening)
                    {
                        var context = await listener.GetContextAsync();
                        context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("{\"error\":\"no list\"}"));
                        context.Response.Close();
                    }
                });
                // WWW_BASE_URL points the game's requests at this listener.
                Environment.SetEnvironmentVariable("WWW_BASE_URL", "http://127.0.0.1:" + port);
                Run("ScreenLobby.ShowLeaderboards", "wait 1");
                Assert.DoesNotContain("ScreenLeaderboards", Show());
            }
        }

        [Fact]
        public void TheFirstExperienceKeepsEachModesFirstPictureFromTheServer()
        {
            StartInLobby();

            foreach (string picture in new[] { "fan/puzzle1.jpg", "abilities/puzzle1.jpg", "official/puzzle1.jpg", "gifs/puzzle1.gif" })
            {
                // After the first experience, each mode's first picture must be on disk under
                // DataPath.
                byte[] kept = File.ReadAllBytes(Path.Combine(DataPath, picture));
                Assert.True(kept.Length > 0, picture);
            }
        }
    }
}
