/*
 * Tests puzzle play from start to finish by running the game's UI actions by name. Each test opens
 * a mode's puzzle with the Play helper, fires actions through Run, and checks the scene dump
 * returned by Show or Run for the expected texts, keys, scores and block states. xUnit builds a
 * new instance for each test, so the constructor starts the game server every time; right guesses
 * can then be checked against the server's copy of the player. PlayerPrefs written during a test
 * control which puzzle opens and when an interstitial is due.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PuzzleTests : GameTest
    {
        public PuzzleTests()
        {
            StartServer();
        }

        /// <summary>From a new profile's lobby into a mode's puzzle, the game's first-experience overlay removed.</summary>
        private ScreenGame Play(string play, int puzzle = 1)
        {
            StartInLobby();
            // Puzzle 1 needs no prefs. For any other number, both prefs are written before the
            // lobby action runs, so the mode opens at that puzzle; the block-reveal test uses this
            // to open official puzzle 2.
            if (puzzle != 1)
            {
                PlayerPrefs.SetInt("firstOfficialPuzzleGenerated", 1);
                PlayerPrefs.SetInt("currentOfficialPuzzle", puzzle);
            }
            // The two steps run in order, so every test that uses Play starts with the
            // first-experience overlay already gone. Only
            // ANewProfileSeesTheGamesFirstExperienceUntilRemoved shows the overlay.
            Run("ScreenLobby." + play, "ScreenGame.RemoveFirstExperience");
            return Find<ScreenGame>();
        }

        private static int Locked(ScreenGame game)
        {
            // Blocks is enumerated through Cast<Block>, which throws if any element is not a
            // Block.
            return game.Blocks.Cast<Block>().Count(b => b.IsLocked);
        }

        /// <summary>
        /// Each row links a lobby action to its mode name, question text, starting puzzle score,
        /// block count and first picture file. The picture must exist and be non-empty under
        /// DataPath.
        /// </summary>
        [Theory]
        [InlineData("Play", "fan", "Who is this champion?", "300", 25, "fan/puzzle1.jpg")]
        [InlineData("playAb", "abilities", "Whose ability is this?", "100", 4, "abilities/puzzle1.jpg")]
        [InlineData("playGi", "gifs", "Who moves like this?", "200", 9, "gifs/puzzle1.gif")]
        [InlineData("playOf", "official", "Whose splash art is this?", "150", 16, "official/puzzle1.jpg")]
        public void EachModeOpensItsPuzzleWithItsGridAndPicture(string play, string mode, string question, string score, int blocks, string picture)
        {
            ScreenGame game = Play(play);

            Assert.Equal(mode, Find<ScreenManager>().gameMode);
            string shown = Show();
            Assert.Contains("QuestionText Text \"" + question + "\"", shown);
            Assert.Contains("ScoreText Text \"" + score + "\"", shown);
            Assert.Equal(blocks, game.Blocks.Count);
            Assert.NotNull(game.PuzzleImage.texture);
            Assert.True(new FileInfo(Path.Combine(DataPath, picture)).Length > 0);
        }

        [Fact]
        public void ABlockIsRevealedForAKeyUnlessLockedOrWithoutKeysAndStaysRevealed()
        {
            ScreenGame game = Play("playOf", 2);
            // Official puzzle 2 has exactly two locked blocks. Block 5 is expected to be one of
            // them, since clicking it costs nothing and reveals nothing.
            Assert.Equal(2, Locked(game));
            Player player = Find<Player>();
            int keys = player.Keys;

            Run("Block#0.Clicked");
            Assert.Equal(keys - 1, player.Keys);
            Assert.True(((Block)game.Blocks[0]).IsDisappearing);

            Run("Block#5.Clicked");
            Assert.Equal(keys - 1, player.Keys);
            Assert.False(((Block)game.Blocks[5]).IsDisappearing);

            // With zero keys, an unlocked block stays hidden.
            player.Keys = 0;
            Run("Block#1.Clicked");
            Assert.False(((Block)game.Blocks[1]).IsDisappearing);

            // Keys are refilled so that reopening the puzzle is not limited by keys. The revealed
            // block 0 comes back revealed with Normal cleared, and block 1 comes back still
            // hidden.
            player.Keys = 10;
            Run("ScreenGame.Back", "ScreenLobby.playOf");
            game = Find<ScreenGame>();
            Assert.True(((Block)game.Blocks[0]).IsDisappearing);
            Assert.True(((Block)game.Blocks[0]).Normal == null);
            Assert.False(((Block)game.Blocks[1]).IsDisappearing);
        }

        [Fact]
        public void AnAbilityBlockCostsFiveKeysAndIsRefusedWithFewer()
        {
            ScreenGame game = Play("playAb");
            Player player = Find<Player>();
            // 9 keys pay for one ability block (9 - 5 = 4), and the 4 left are too few for a
            // second one.
            player.Keys = 9;

            Run("Block#0.Clicked");
            Assert.Equal(4, player.Keys);
            Run("Block#1.Clicked");
            Assert.Equal(4, player.Keys);
            Assert.False(((Block)game.Blocks[1]).IsDisappearing);
        }

        [Fact]
        public void TheGuessHintsTheFirstChampionSoStarting()
        {
            Play("Play");

            // The partial guess "ah" fills GText with the first champion name that starts with it.
            Assert.Contains("GText Text \"ahri\"", Run("ScreenGame.Guess = ah", "show"));
        }

        [Fact]
        public void AWrongGuessLowersThePuzzlesScoreForGoodButNotUnderFive()
        {
            ScreenGame game = Play("Play");

            // In fan mode, a wrong guess shows -30 and drops the puzzle score from 300 to 270. The
            // Back/reopen step below shows that the lowered score is kept.
            string printed = Run("ScreenGame.Guess = zed", "ScreenGame.MakeGuess", "show");
            Assert.Contains("Text Text \"-30\"", printed);
            Assert.Contains("ScoreText Text \"270\"", printed);
            Assert.Contains("BadText Text", printed);

            Run("ScreenGame.Back", "ScreenLobby.Play");
            game = Find<ScreenGame>();
            Assert.Equal(270, game.Score);

            // From 8, another wrong guess would go below 5, so the score is clamped at 5.
            game.Score = 8;
            Run("ScreenGame.Guess = zed", "ScreenGame.MakeGuess");
            Assert.Equal(5, game.Score);
        }

        [Fact]
        public void ARightGuessEvenMisspeltScoresSavesTellsTheServerAndShowsNext()
        {
            ScreenGame game = Play("playGi");
            Player player = Find<Player>();

            // An empty guess scores nothing.
            Run("ScreenGame.MakeGuess");
            Assert.Equal(0, player.Score);

            // "temo" is one edit away from the answer, which matches the distance of 1 checked in
            // the Levenshtein test, and it is accepted. The gifs puzzle's 200 is added to the
            // player's score, sent to the server, puzzle 1 is marked solved, Next replaces the
            // guess button, and every block is revealed.
            string shown = Run("ScreenGame.Guess = temo", "ScreenGame.MakeGuess", "show");
            Assert.Equal(200, player.Score);
            Assert.Contains(1, player.solvedGifsPuzzles.Cast<int>());
            Assert.Equal("200", GameServer.Player(player.GUID)["score"]);
            Assert.Contains("NextButton Button (interactable)", shown);
            Assert.Contains("CorrectText Text \"Awesome! this is Teemo by Riot Games\"", shown);
            Assert.DoesNotContain("GuessButton", shown);
            Assert.All(game.Blocks.Cast<Block>(), b => Assert.True(b.IsDisappearing));
        }

        [Fact]
        public void TheThirdPuzzleOfADayRaisesTheBoostAndANewRankOpensTheRankUpScreen()
        {
            Play("playOf");
            Player player = Find<Player>();
            // Two puzzles already solved today make this solve the third. The expected gain of 165
            // is the official puzzle's 150 plus 15 that comes with the raised boost. The total of
            // 1065 passes the 1000 threshold for bronze_5.
            player.DailySolvedPuzzles = 2;
            player.Score = 900;

            string shown = Run("ScreenGame.Guess = annie", "ScreenGame.MakeGuess", "show");
            Assert.Equal(1, player.DailyBoostLevel);
            Assert.Equal(900 + 165, player.Score);
            Assert.Equal("bronze_5", player.Rank.RankName);
            Assert.Contains("RankText Text \"BRONZE 5\"", shown);
            Assert.Contains("ScreenRankUp(Clone) ScreenRankUp", shown);
        }

        [Fact]
        public void NextOpensAnotherUnsolvedPuzzleAndEveryFifthShowsAnAdUnlessBought()
        {
            Play("playGi");
            Player player = Find<Player>();
            // Puzzles 4 to 40 are marked solved, and guessing puzzle 1 solves it too, so only 2
            // and 3 are left to open.
            for (int i = 4; i <= 40; i++)
            {
                player.solvedGifsPuzzles.Add(i);
            }
            // The Popup count is preset so that Next shows no interstitial but the Skip after it
            // does.
            PlayerPrefs.SetInt("Popup", 3);

            Run("ScreenGame.Guess = teemo", "ScreenGame.MakeGuess");
            Assert.DoesNotContain("Chartboost.showInterstitial", Run("ScreenGame.Next"));
            int next = Find<ScreenGame>().NumberOfPuzzle;
            Assert.Contains(next, new[] { 2, 3 });

            Assert.Contains("Chartboost.showInterstitial", Run("ScreenGame.Skip", "ScreenReport.OnQuit"));
            // The skip opens whichever of 2 and 3 Next did not: 5 - 2 = 3, or 5 - 3 = 2.
            Assert.Equal(5 - next, Find<ScreenGame>().NumberOfPuzzle);

            // With NoAds set, no interstitial is shown, even at a Popup count that would otherwise
            // call for one.
            PlayerPrefs.SetInt("NoAds", 1);
            PlayerPrefs.SetInt("Popup", 4);
            Assert.DoesNotContain("Chartboost.showInterstitial", Run("ScreenGame.Skip", "ScreenReport.OnQuit"));
        }

        [Fact]
        public void SkippingCostsTwoKeysAndOpensTheReportScreenWhichSendsTheReport()
        {
            Play("Play");
            Player player = Find<Player>();
            // A skip costs 2 keys, so 3 keys allow one skip and leave 1, which is too few for a
            // second.
            player.Keys = 3;

            Assert.Contains("ScreenReport(Clone)", Run("ScreenGame.Skip", "show"));
            Assert.Equal(1, player.Keys);
            // Sending the report closes the report screen.
            Assert.Contains("Reported fan Puzzle Number 5", Run("ScreenReport.SendReport"));
            Assert.DoesNotContain("ScreenReport", Show());

            // With 1 key the skip is refused, the keys are unchanged and no report screen opens.
            Run("ScreenGame.Skip");
            Assert.Equal(1, player.Keys);
            Assert.DoesNotContain("ScreenReport", Show());
        }

        [Fact]
        public void BackAndEscapeReturnToTheLobbyAndTheArtworkOpens()
        {
            Play("Play");
            // Opening the artwork prints the URL for the mode and puzzle number; the resume step
            // follows it.
            Assert.Contains("OpenURL https://art.puzzles.example/fan/1", Run("ScreenGame.OpenArtwork", "resume"));

            Run("ScreenGame.Back");
            Assert.NotNull(Find<ScreenLobby>());

            // Escape in a puzzle leaves it the same way Back does.
            Run("ScreenLobby.Play", "key Escape");
            Assert.NotNull(Find<ScreenLobby>());
            Assert.Null(Find<ScreenGame>());
        }

        [Fact]
        public void LoggedInToFacebookThePlayerAsksAFriendWithAScreenshot()
        {
            Play("Play");
            // Before login, the ask-a-friend control is shown in its shadow image.
            Assert.Contains("AskAFriendShadow Image", Show());

            // After the lobby's login step, the control becomes active, and posting sends the
            // screenshot as a form of some number of bytes.
            Run("ScreenGame.Back", "wait 1", "ScreenLobby.DoFacebookLogin", "ScreenLobby.Play");
            Assert.Contains("AskAFriend Image", Show());
            Assert.Matches("FB.API POST me/photos with a form of \\d+ bytes", Run("ScreenGame.PostFacebook"));
        }

        [Fact]
        public void ANewProfileSeesTheGamesFirstExperienceUntilRemoved()
        {
            StartInLobby();
            Assert.Contains("FirstExperience ScreenFirstExperience", Run("ScreenLobby.Play", "show"));

            Run("ScreenGame.RemoveFirstExperience", "ScreenGame.Back", "ScreenLobby.Play");
            Assert.DoesNotContain("FirstExperience", Show());
        }

        [Fact]
        public void MissingPuzzlesArePassedOverAndAModeWithAllSolvedIsDone()
        {
            Play("playGi");
            Player player = Find<Player>();
            // Puzzles 2 to 39 are marked solved, and the guess solves 1, so 40 is the only one
            // left. The assertions expect Next to add it to the solved list without opening it.
            // After the wait, the lobby shows gifs as Done! and not interactable, while official
            // stays playable.
            for (int i = 2; i <= 39; i++)
            {
                player.solvedGifsPuzzles.Add(i);
            }

            Run("ScreenGame.Guess = teemo", "ScreenGame.MakeGuess", "ScreenGame.Next", "wait 3");
            Assert.Contains(40, player.solvedGifsPuzzles.Cast<int>());
            string shown = Show();
            Assert.Contains("PlayGifs Button (not interactable) _2dxFX_ColorChange\n          Text Text \"Done!\"", shown);
            Assert.Contains("PlayOfficial Button (interactable)", shown);
        }

        [Fact]
        public void RanksFollowTheScoreThresholds()
        {
            Start();
            Player player = Find<Player>();
            // Each tuple holds a score, its rank and the next rank. For example, 999 is still
            // unranked and 1000 reaches bronze_5. The top rank, challenger, is its own next rank.
            foreach (var (score, rank, next) in new[] { (0, "unranked", "bronze_5"), (999, "unranked", "bronze_5"), (1000, "bronze_5", "bronze_4"), (25000, "diamond_1", "master"), (50000, "challenger", "challenger") })
            {
                player.Score = score;
                player.SetRank();
                Assert.Equal(rank, player.Rank.RankName);
                Assert.Equal(next, player.NextRank.RankName);
            }
        }

        [Fact]
        public void MisspellingsMatchByLevenshteinDistance()
        {
            Assert.Equal(0, Helpers.GetLevenshteinDistance("ahri", "ahri"));
            // One inserted "e" turns "temo" into "teemo".
            Assert.Equal(1, Helpers.GetLevenshteinDistance("temo", "teemo"));
            // k→s and e→i are substitutions and a final g is inserted, giving 3.
            Assert.Equal(3, Helpers.GetLevenshteinDistance("kitten", "sitting"));
            // From an empty string, the distance is the other string's length: four insertions.
            Assert.Equal(4, Helpers.GetLevenshteinDistance("", "zyra"));
        }
    }
}
