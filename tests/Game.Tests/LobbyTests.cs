/*
 * Drives the lobby through typed commands and reads back the printed tree and the Player
 * component. It covers profile creation, free keys and their timer, the daily boost, the first
 * experience, promo links, videos, Facebook, mute, support links, the rating prompt, pause and
 * quit. A restart is a "quit" followed by Start on the same data folder, so saved prefs carry
 * over. Timers are moved by writing backdated times straight into PlayerPrefs or ZPlayerPrefs, and
 * the lobby is then reloaded with ScreenManager.LoadLobby false.
 */
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LobbyTests : GameTest
    {
        [Fact]
        public void AProfileNeedsANameThenAnIconAndOpensTheLobbyFromThenOn()
        {
            Start();
            // With no name typed, OnConfirm leaves the name screen up.
            Run("ScreenChooseName.OnConfirm");
            Assert.Contains("ScreenChooseName(Clone)", Show());

            Run("ScreenChooseName.PlayerNameField = Ann", "ScreenChooseName.OnConfirm", "ScreenChooseAvatar.ChooseProfileIcon profileIcon3");
            string shown = Show();
            // Show indents two spaces per depth, so the name label sits two levels below a root
            // object and the lobby one level below.
            Assert.Contains("    PlayerName Text \"Ann\"", shown);
            Assert.Contains("  ScreenLobby(Clone)", shown);
            Assert.Equal("profileIcon3", Find<Player>().ProfileIcon);

            Run("quit");
            // A restart on the same data folder finds the saved profile and opens the lobby
            // directly.
            Start();
            shown = Show();
            Assert.Contains("  ScreenLobby(Clone)", shown);
            Assert.DoesNotContain("ScreenChooseName", shown);
        }

        [Fact]
        public void FreeKeysAreTakenOnceTheTimerHasRunOutThenCountDownAcrossStarts()
        {
            StartInLobby();
            int keys = Find<Player>().Keys;

            string printed = Run("ScreenLobby.TakeKeysPressed");
            int taken = Find<Player>().Keys - keys;
            // A single take adds between 5 and 9 keys.
            Assert.InRange(taken, 5, 9);
            Assert.Matches("Notification \\d+ scheduled in 02:00:00: Your potions are ready!", printed);
            // Only the seconds are left open, since the frames after the take may cross a second
            // boundary.
            Assert.Matches("TimeUntilKeys Text \"01:59:\\d\\d\"", Show());
            Assert.DoesNotContain("TakeKeys Text", Show());

            // the button waits out the timer: a tap on it is refused
            Assert.Contains("Refused, TakeKeysButton is not interactable: ScreenLobby.TakeKeysPressed", Run("ScreenLobby.TakeKeysPressed"));
            // The refused tap left the count unchanged.
            Assert.Equal(keys + taken, Find<Player>().Keys);

            Run("quit");
            Start();
            // The timer survives the restart, so it is read back from saved prefs.
            Assert.Matches("TimeUntilKeys Text \"01:59:\\d\\d\"", Show());

            // two hours later
            PlayerPrefs.SetString("keyCollected", System.DateTime.Now.AddHours(-2).ToBinary().ToString());
            // Reloading the lobby reads the backdated collection time, which makes the keys
            // available again.
            Run("ScreenManager.LoadLobby false");
            // The id comes from the notification scheduled at the first take, and taking the keys
            // again cancels that notification.
            string id = Regex(printed, "Notification (\\d+) scheduled in 02");
            Assert.Contains("Notification " + id + " cancelled", Run("ScreenLobby.TakeKeysPressed"));
            // The second take also adds between 5 and 9 keys.
            Assert.InRange(Find<Player>().Keys - keys - taken, 5, 9);
        }

        [Fact]
        public void MissedDaysLowerTheBoostOnceAcrossStartsAndARaiseStopsAtTheTop()
        {
            StartInLobby();
            Find<Player>().DailyBoostLevel = 4;
            Find<Player>().Save();
            // The day stamp is set three days back through ZPlayerPrefs, alongside the saved boost
            // level of 4.
            ZPlayerPrefs.SetString("dailyBoostDay", System.DateTime.Now.AddDays(-3).ToBinary().ToString());
            Run("quit");

            Start();
            // The missed days take the level from 4 to 2 on the next start.
            Assert.Equal(2, Find<Player>().DailyBoostLevel);
            Run("ScreenLobby.TakeKeysPressed", "quit");
            Start();
            // After a take and another restart the level is still 2, so the missed days are
            // counted only once.
            Assert.Equal(2, Find<Player>().DailyBoostLevel);

            Find<Player>().DailyBoostLevel = 5;
            Find<Player>().RaiseBoost();
            // The test expects a raise from level 5 to give a boost of 1.5.
            Assert.Equal(1.5f, Find<Player>().GetBoost());
        }

        [Fact]
        public void TheFirstExperienceTakesTheFreeKeysThenStartsTheAbilitiesMode()
        {
            StartInLobby();
            // The name followed straight by a newline means the object shows no component besides
            // its Transform.
            Assert.Contains("    FirstExperience1\n", Show());
            int keys = Find<Player>().Keys;

            Run("ScreenLobby.RemoveFirstExperience1");
            Assert.True(Find<Player>().Keys > keys);
            Assert.Contains("    FirstExperience2\n", Show());

            Run("ScreenLobby.RemoveFirstExperience2");
            Assert.Contains("    FirstExperience3 ScreenSelectChampion", Show());

            Run("ScreenLobby.RemoveFirstExperience3");
            // Dismissing the third step leaves the game in the "abilities" mode.
            Assert.Equal("abilities", Find<ScreenManager>().gameMode);
        }

        [Fact]
        public void APromoRewardsAPlayerWhoVisitedThePage12KeysThenFourOnceLiked()
        {
            StartInLobby();
            int keys = Find<Player>().Keys;
            Assert.Matches("(Like|Follow)", Find<LinkButton>().LikeOurPage.text);

            // the player leaves for the page, and the game waits in the background until they come back
            Assert.Contains("Refused, the game is in the background: ScreenLobby.Mute", VisitThePromo("ScreenLobby.Mute"));
            // A visit long enough away earns 12 keys.
            Assert.Equal(keys + 12, Find<Player>().Keys);

            PlayerPrefs.DeleteKey("promoCollected");
            PlayerPrefs.SetInt("hasLikedLoLWeekly", 0);
            PlayerPrefs.SetInt("hasLikedFacebookPage", 0);
            // With the promo and like flags cleared and the lobby reloaded, the button asks for a
            // visit instead of a like.
            Run("ScreenManager.LoadLobby false");
            Assert.Contains("Visit", Find<LinkButton>().LikeOurPage.text);

            VisitThePromo();
            // The second visit adds 4 more, 16 over the start.
            Assert.Equal(keys + 16, Find<Player>().Keys);
        }

        [Fact]
        public void APromoLeftAtOnceGivesNothing()
        {
            StartInLobby();
            int keys = Find<Player>().Keys;

            // Resuming at once, with no real time spent away, grants nothing and leaves the button
            // enabled.
            Run("LinkButton.OpenURL https://promo.example", "resume");
            Assert.Equal(keys, Find<Player>().Keys);
            Assert.True(Find<LinkButton>().BtnLinkButton.enabled);
        }

        private string VisitThePromo(params string[] whileAway)
        {
            string printed = Run("LinkButton.OpenURL https://promo.example") + Run(whileAway);
            // Real time passes here while no frames run, because the game stays in the background
            // until "resume".
            Thread.Sleep(3200);
            return printed + Run("resume");
        }

        [Fact]
        public void AWatchedVideoGrantsTenKeysAndTheSkippableOneShowsAnAd()
        {
            StartInLobby();
            int keys = Find<Player>().Keys;

            Run("ScreenLobby.WatchVideo");
            Assert.Equal(keys + 10, Find<Player>().Keys);
            // The top panel shows the new count at depth 2.
            Assert.Contains("    Keys Text \"" + (keys + 10) + "\"", Show());

            // The skippable video prints an ad being shown rather than granting keys here.
            Assert.Contains("Advertisement.Show skippable video", Run("ScreenLobby.WatchSkippableVideo"));
        }

        [Fact]
        public void FacebookLogsInAndOut()
        {
            StartInLobby();

            // the button shows a second after the lobby
            Run("wait 1", "ScreenLobby.DoFacebookLogin");
            Assert.Contains("FacebookLoginText Text \"Facebook Logout\"", Show());

            Run("ScreenLobby.DoFacebookLogin");
            Assert.Contains("FacebookLoginText Text \"Facebook Login\"", Show());
        }

        [Fact]
        public void MuteSilencesTheSoundThenRestoresIt()
        {
            StartInLobby();

            Run("ScreenLobby.Mute");
            // The audio source on the main camera is silenced, and the second Mute restores it to
            // full volume.
            Assert.Equal(0f, Camera.main.GetComponent<AudioSource>().volume);

            Run("ScreenLobby.Mute");
            Assert.Equal(1f, Camera.main.GetComponent<AudioSource>().volume);
        }

        [Fact]
        public void TheLinksOpenSupportMailWithThePlayersIdAndTheForms()
        {
            StartInLobby();

            // The mail body carries "User ID: " URL-encoded, followed by the player's GUID, and
            // "resume" brings the game back after the link opens.
            Assert.Contains("OpenURL mailto:support@puzzles.example?subject=Support&body=User%20ID%3A%20" + Find<Player>().GUID, Run("ScreenLobby.OpenSupport", "resume"));
            Assert.Contains("OpenURL https://forms.puzzles.example/submit-art", Run("ScreenLobby.SubmitArt"));
        }

        [Fact]
        public void AfterTheSixthPuzzleOfAModeTheLobbyAsksOnceForARatingAndTheQuestionnaire()
        {
            StartInLobby();
            Player player = Find<Player>();
            for (int i = 1; i <= 6; i++)
            {
                player.solvedGifsPuzzles.Add(i);
            }
            player.Save();
            // Six solved puzzles in the "gifs" mode, with that mode selected, are the setup for
            // the rating prompt.
            Find<ScreenManager>().gameMode = "gifs";

            Run("ScreenManager.LoadLobby false");
            string shown = Show();
            Assert.Contains("  ScreenRateUs(Clone) ScreenRateUs", shown);
            Assert.Contains("      Questionnaire Button", shown);

            Assert.Contains("OpenURL market://details?id=com.pelsanor.fanquizlol", Run("ScreenRateUs.OnRateUs", "resume"));
            Assert.Contains("OpenURL https://forms.puzzles.example/questionnaire", Run("ScreenLobby.OpenQuessionaire", "resume"));
            shown = Show();
            Assert.DoesNotContain("ScreenRateUs", shown);
            // After rating and opening the questionnaire, both the rating screen and the
            // questionnaire button are gone.
            Assert.DoesNotContain("Questionnaire", shown);

            Run("ScreenManager.LoadLobby false");
            // A further reload does not ask again.
            Assert.DoesNotContain("ScreenRateUs", Show());
        }

        [Fact]
        public void PauseAndResumeReloadThePlayersDataIntoTheTopPanel()
        {
            StartInLobby();
            int keys = Find<Player>().Keys;
            // The 99 is set only in memory and never saved.
            Find<Player>().Keys = 99;

            Run("pause");
            // Pausing reloads the saved count, discarding the 99, and the top panel shows the
            // saved value.
            Assert.Equal(keys, Find<Player>().Keys);
            Assert.Contains("    Keys Text \"" + keys + "\"", Show());
            Run("resume");
            Assert.Equal(keys, Find<Player>().Keys);
        }

        [Fact]
        public void QuitAndEscapeEndTheGameWithItsEndEvent()
        {
            StartInLobby();
            Assert.Contains("Analytics.CustomEvent GameEnd", Run("ScreenLobby.Quit"));
            Assert.True(Host.HasQuit);

            // A start after the quit runs a new scene, so the Escape key can be tried on a live
            // game.
            Start();
            // "key Escape" holds the key for the two seconds of frames that follow.
            Assert.Contains("Analytics.CustomEvent GameEnd", Run("key Escape"));
            Assert.True(Host.HasQuit);
        }

        private static string Regex(string text, string pattern)
        {
            // A failed match gives an empty group value rather than throwing.
            return System.Text.RegularExpressions.Regex.Match(text, pattern).Groups[1].Value;
        }
    }
}
