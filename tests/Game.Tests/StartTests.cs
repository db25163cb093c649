/*
 * Tests what a first start shows and how the player's data carries over from one start to the
 * next.
 */
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void AFreshStartOpensTheChooseNameScreenUnderTheTopPanel()
        {
            Start();
            string shown = Show();

            // The default name is "Player" followed by a 36-character GUID, and a new player
            // starts with 20 keys.
            Assert.Matches("\n  TopPanel\\(Clone\\) TopPanel\n    PlayerName Text \"Player [0-9a-f-]{36}\"", shown);
            Assert.Contains("    Keys Text \"20\"", shown);
            Assert.Matches("\n  ScreenChooseName\\(Clone\\) ScreenChooseName[^\n]*\n    Panel Image\n(.*\n)*      PlayerNameField InputField \"\"", shown);
        }

        [Fact]
        public void ThePlayersDataIsKeptEncryptedAndReadBackByTheNextStart()
        {
            Start();
            Run("ScreenChooseName.PlayerNameField = Ann", "ScreenChooseName.OnConfirm", "quit");

            // The saved file must not contain the chosen name in plain text, yet the next start
            // reads the name back.
            Assert.DoesNotContain("Ann", File.ReadAllText(Path.Combine(DataPath, "PlayerPrefs.json")));

            Start();
            Assert.Contains("    PlayerName Text \"Ann\"", Show());
        }
    }
}
