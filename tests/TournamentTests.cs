/*
 * End-to-end tests of the level-5 tournament, the trophy status and the leaderboard, each driving
 * a booted game through Run's scripted taps and waits and then reading game singletons,
 * PlayerPrefs and the rendered screen. Start prepares every run: it copies the test data into the
 * run's data folder or reuses an earlier folder, may replace the remote config, sets the saved
 * age, boots and waits. Play ends a level at once by forcing score and move count before calling
 * the result check, so no test plays real matches. Start and the game write static Constants
 * values, which Dispose resets to fixed values after each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    public class TournamentTests : IDisposable
    {
        /// <summary>
        /// UI hierarchy paths used with Run's taps and Screen and with Flow; the Level-N children
        /// of TournamentMap are the tournament's levels on the map.
        /// </summary>
        const string Map = "UICanvas/EpisodeScreen/", TournamentMap = Map + "EpisodeScreen-Content-1-Level_5/EpisodeContainer/LevelContainer/";
        const string Rescue = "UICanvas/Rescue-Objective-Video-Level_5/MainContent/Content/", Quit = "UICanvas/LevelTournament_5_QuitConfirm/MainContent/";
        const string Moves = "UICanvas/GamePlay/Top-Panel/Move-Panel/txt_moves";
        /// <summary>
        /// Boost is the play button of an ordinary level's boost screen and TournamentBoost the
        /// tournament's; Play is given whichever screen is open.
        /// </summary>
        const string Boost = "UICanvas/BoostScreen/BoostScreen-Content/MainContent/Bottom-Panel/btn-play", TournamentBoost = "UICanvas/LevelTournament_5_Boost/btn-play";

        /// <summary>
        /// CallerFilePath supplies this source file's path at compile time, so the data folder is
        /// found beside the tests whatever the working directory is.
        /// </summary>
        static string TestData([CallerFilePath] string file = null) => Path.Combine(Path.GetDirectoryName(file), "data", "tournament");

        /// <summary>A run on a copy of tests/data/tournament (the player at level 5 with stored scores; in the cloud a
        /// Level_5 tournament, rivals and their scores; a remote config opening level tournaments past level 4, whose
        /// value an earlier run's fetch left in force), or on DATA again; CONFIG, when given, replaces that remote config;
        /// AGE, unless null, is the player's saved age (Run's preset, set after the copy of the player's PlayerPrefs).</summary>
        static Run Start(string data = null, string config = null, int? age = 20)
        {
            var run = new Run(false, data, null);
            // Only a fresh run is filled; passing DATA reuses an earlier run's folder whose files
            // are already there.
            if (data == null)
                foreach (var f in Directory.GetFiles(TestData(), "*", SearchOption.AllDirectories))
                {
                    // Keeps each file's path relative to the data root so subfolders are rebuilt
                    // under run.Data; File.Copy without overwrite throws if the target already
                    // exists.
                    var to = Path.Combine(run.Data, Path.GetRelativePath(TestData(), f));
                    Directory.CreateDirectory(Path.GetDirectoryName(to));
                    File.Copy(f, to);
                }
            // Without CONFIG the level tournament's minimum level is set directly to 4, so the
            // level-5 player qualifies.
            if (config != null) File.WriteAllText(Path.Combine(run.Data, "firebase_remote_config.json"), config);
            else Constants.LevelTournament_Minlevel = 4;
            // With null nothing is written here, and the age test then meets the age prompt on
            // first launch.
            if (age != null) PlayerPrefs.SetInt("userage", age.Value);
            // Boot has to come after the files and PlayerPrefs above are in place; the wait gives
            // the launch five seconds before the test's first step.
            run.Host.Boot();
            run.Do("wait 5");
            return run;
        }

        /// <summary>Plays the level the open boost screen offers and ends it on the board with SCORE: the score
        /// objective met, or missed, at the end of a move with no moves left.</summary>
        static void Play(Run run, string playButton, int score)
        {
            run.Do("tap " + playButton, "wait 5");
            // With the score set and zero moves left, CheckLevelResult judges the level as if its
            // last move had just ended; the tests pass 100000 to win and 0 to fail, and the last
            // wait lets the result or rescue screen open.
            GamePlay.instance.levelScore = score;
            GamePlayUI.instance.moveCount = 0;
            GamePlay.instance.CheckLevelResult();
            run.Do("wait 10");
        }

        /// <summary>
        /// Stores BALANCE under the currency key and then calls UpdateCurrencyBalance before the
        /// tests read UserProfile.CurrencyBalance.
        /// </summary>
        static void Coins(int balance) { PlayerPrefs.SetInt("CurrencyBalance", balance); UserProfile.UpdateCurrencyBalance(); }

        /// <summary>The map opened, with the cloud's tournament started by the launch's cloud sync.</summary>
        static void OpenMap(Run run) { run.Do("tap UICanvas/MainMenu/btn-play", "wait 4"); }
        /// <summary>From the map: the tournament's start popup accepted and its first level opened.</summary>
        static readonly string[] Enter = { "tap UICanvas/LevelTournament_5_Start/btn-ok", "wait 3", "tap " + TournamentMap + "Level-1", "wait 2" };

        /// <summary>
        /// xUnit disposes the class instance after each test, pass or fail, so thresholds and the
        /// age flag changed by Start or by the game do not carry into the next test.
        /// </summary>
        public void Dispose() { Constants.LevelTournament_Minlevel = 30; Constants.TrophyTournamentMinlevel = 20; Constants.isAgeAbove13 = false; }

        [Fact]
        public void CloudTournamentShowsOnMapAdvancesLevelByLevelAndPaysItsRewards()
        {
            using var run = Start(config: File.ReadAllText(Path.Combine(TestData(), "firebase_remote_config.json"))); // the fetch alone opens it
            OpenMap(run);
            Assert.Contains(TournamentTypes.Level_5, TournamentManager.Instance.CurrentActiveTournaments);
            // Expected time left is the tournament's end minus server time; RemainingTime may sit
            // up to 30 seconds below it for booting and opening the map, e.g. with 1000 s left it
            // must lie between 970 and 1000.
            double left = (new DateTime(2099, 12, 31) - IpAddressManager.Instance.GetCurrentServerTime()).TotalSeconds;
            Assert.InRange(LevelTournamentTimer.Instance.RemainingTime, left - 30, left);
            Assert.Contains("btn-5LevelTournament", run.Screen(Map + "left-side-panel"));
            // Balance before the tournament, so the completion reward can be checked as a
            // difference of 50.
            int coins = UserProfile.CurrencyBalance;
            run.Do(Enter);
            // Each of levels 1 to 4, when won, must raise progress to the next level and show that
            // level's label on the map.
            for (int level = 1; level < 5; level++)
            {
                Play(run, TournamentBoost, 100000);
                Assert.Equal(level + 1, LevelTournamentManager.Instance.CurrentLevelProgress);
                Assert.Contains("txt-level-" + (level + 1), run.Screen(TournamentMap + "Level-" + (level + 1)));
            }
            // Winning the fifth level completes the tournament: its popup shows, 50 coins and the
            // infinite-life timer are paid and it leaves the active list.
            Play(run, TournamentBoost, 100000);
            Assert.Contains("LevelTournament_5_Complete", run.Screen("UICanvas"));
            Assert.Equal(coins + 50, UserProfile.CurrencyBalance);
            Assert.True(LifeController.Instance.isInfiniteTimer);
            Assert.Empty(TournamentManager.Instance.CurrentActiveTournaments);
        }

        [Fact]
        public void ABoostPickedForATournamentLevelIsAppliedThere()
        {
            using var run = Start();
            // Power 5 is unlocked with one in stock before the map opens; picking it on the
            // tournament's boost screen must add 3 moves to the level's total and use up that one.
            UserProfile.instance.SetPowerStatus(5, 1);
            UserProfile.instance.SetPowerCount(5, 1);
            OpenMap(run);
            run.Do(Enter);
            run.Do("tap UICanvas/LevelTournament_5_Boost/Powers/Power_5", "wait 1", "tap " + TournamentBoost, "wait 5");
            Assert.Equal(GamePlayUI.instance.totalMoves + 3, GamePlayUI.instance.moveCount);
            Assert.Equal(0, UserProfile.instance.GetPowerCount(5));
        }

        [Fact]
        public void TimerRunningOutDuringTheTournamentClosesIt()
        {
            using var run = Start();
            OpenMap(run);
            run.Do(Enter);
            // Cutting the timer to 3 seconds lets it run out during the 4-second wait while the
            // boost screen is open; closing that screen then shows the closed popup.
            LevelTournamentTimer.Instance.RemainingTime = 3;
            run.Do("wait 4", "tap UICanvas/LevelTournament_5_Boost/btn-close", "wait 2");
            Assert.Contains("LevelTournament_Closed", run.Screen("UICanvas"));
            run.Do("tap UICanvas/LevelTournament_Closed/btn-close", "wait 4");
            // Closing the popup must clear the active list, the special theme, the map's
            // tournament container and the side-panel button.
            Assert.Empty(TournamentManager.Instance.CurrentActiveTournaments);
            Assert.Equal("", UserProfile.instance.GetCurrentRunningSpecialTheme());
            Assert.DoesNotContain("EpisodeScreen-Content-1-Level_5", run.Screen(Map));
            Assert.DoesNotContain("btn-5LevelTournament", run.Screen(Map + "left-side-panel"));
        }

        [Fact]
        public void SavedTournamentIsRestoredWithItsDatesProgressAndTicking()
        {
            using var run = Start();
            OpenMap(run);
            run.Do(Enter);
            // One win brings progress to 2; shutting down and starting again on the same folder
            // checks what was saved.
            Play(run, TournamentBoost, 100000);
            run.Host.Shutdown();

            using var again = Start(run.Data, File.ReadAllText(Path.Combine(TestData(), "firebase_remote_config.json")));
            var details = LevelTournamentManager.Instance.CurrentTournamentDetails;
            // Type, start and end times and the two rewards must come back as stored.
            Assert.Equal((TournamentTypes.Level_5, "2020-01-01 00:00:00", "2099-12-31 00:00:00", 2), (details.tournamentType, details.startTime, details.endTime, details.rewards.Count));
            double left = LevelTournamentTimer.Instance.RemainingTime;
            again.Do("wait 2", "tap UICanvas/MainMenu/btn-play", "wait 4");
            Assert.Contains("btn-5LevelTournament", again.Screen(Map + "left-side-panel"));
            again.Do("tap " + Map + "left-side-panel/btn-5LevelTournament", "wait 3");
            // 2, 4 and 3 seconds of waits since left was read make 9, so the restored timer must
            // have ticked 9 seconds, give or take one.
            Assert.InRange(LevelTournamentTimer.Instance.RemainingTime, left - 10, left - 8);
            Assert.Equal(2, LevelTournamentManager.Instance.CurrentLevelProgress);

            // Five seconds away without a pause (the notification shade) count once.
            left = LevelTournamentTimer.Instance.RemainingTime;
            Engine.Broadcast("OnApplicationFocus", false);
            again.Do("wait 5");
            Engine.Broadcast("OnApplicationFocus", true);
            // Accepts 5 seconds lost with one second of slack either way.
            Assert.InRange(LevelTournamentTimer.Instance.RemainingTime, left - 6, left - 4);
        }

        [Fact]
        public void OutOfMovesInATournamentLevelOpensItsRescueWhichSellsFiveMovesOrSendsAShortPlayerToTheShopAndDeclinedFailsTheLevelOnce()
        {
            using var run = Start();
            // 20 coins pays the first rescue at 12 and leaves 8, too few for the second at 15.
            Coins(20);
            OpenMap(run);
            run.Do(Enter);
            Play(run, TournamentBoost, 0);
            // The rescue's level strip marks tournament level 1 as current.
            Assert.Equal("icon_CurrentLevel", Flow.Sprite(Rescue + "Top-Content/5-Level-Content/Level-Container/Level-Back/level-1/enable"));
            Assert.Equal("12", Flow.Text(Rescue + "btn-playon/Reward-Panel/Text"));
            run.Do("tap " + Rescue + "btn-playon", "wait 3");
            Assert.Equal(8, UserProfile.CurrencyBalance);
            // The bought rescue sets the move counter to 5 and closes itself.
            Assert.Equal("5", Flow.Text(Moves));
            Assert.False(Flow.Shown("UICanvas/Rescue-Objective-Video-Level_5"));

            Flow.EndLevel(win: false);
            run.Do("wait 3");
            Assert.Equal("15", Flow.Text(Rescue + "btn-playon/Reward-Panel/Text"));
            run.Do("tap " + Rescue + "btn-playon", "wait 3");
            // With 8 coins the tap opens the shop instead and charges nothing.
            Assert.True(Flow.Shown("UICanvas/ShopScreen"));
            Assert.Equal(8, UserProfile.CurrencyBalance);
            run.Do("tap UICanvas/ShopScreen/Panel/btn-close", "wait 3", "tap UICanvas/Rescue-Objective-Video-Level_5/MainContent/btn-close", "wait 5");
            // Closing shop and rescue must put the tournament's failed popup on the window stack
            // exactly once.
            Assert.Single(StackManager.instance.GameWindowStack.ToArray(), g => g != null && g.name == "LevelTournament_5_LevelFailed");
            run.Do("tap UICanvas/LevelTournament_5_LevelFailed/btn-next", "wait 6");
            Assert.True(Flow.Shown(TournamentBoost));
        }

        [Fact]
        public void RescuesSpinOpensTheWheelWhoseFreeSpinAddsItsMovesAndLeavesOnlyThePaidSpinUntilTheCooldownEndsWhoseShopLeadsBackToTheRescue()
        {
            using var run = Start();
            // 15 coins: the paid spin takes 10 and leaves 5, and the third spin finds 5 too few
            // and opens the shop.
            Coins(15);
            OpenMap(run);
            run.Do(Enter);
            Play(run, TournamentBoost, 0);
            run.Do("tap " + Rescue + "Spin", "wait 3", "tap UICanvas/SpinScreen/Wheel/btn-FreeStop/Green-Stop", "wait 12");
            // The reward text has a leading plus; without it, it must equal the move counter.
            string won = Flow.Text("UICanvas/Spin_Reward/Panel/Reward/Text").TrimStart('+');
            Assert.Equal(won, Flow.Text(Moves));
            // The free spin stores a cooldown end 48 hours ahead as a UTC time string; the
            // 0.1-hour bounds allow for test time.
            Assert.InRange((DateTime.Parse(PlayerPrefs.GetString("PaidSpinEndTime")) - DateTime.UtcNow).TotalHours, 47.9, 48.1);
            run.Do("tap UICanvas/Spin_Reward/Panel/btn-playon", "wait 2");
            Assert.True(GamePlay.instance.canBeSwiped);

            string[] spin = { "wait 3", "tap " + Rescue + "Spin", "wait 3", "tap UICanvas/SpinScreen/Wheel/btn-PaidStop/Green-Stop" };
            Flow.EndLevel(win: false);
            run.Do(spin);
            run.Do("wait 12");
            // While the cooldown runs, the free stop button is hidden and only the paid one
            // remains.
            Assert.False(Flow.Shown("UICanvas/SpinScreen/Wheel/btn-FreeStop"));
            Assert.Equal(5, UserProfile.CurrencyBalance);
            run.Do("tap UICanvas/Spin_Reward/Panel/btn-playon", "wait 2");
            Flow.EndLevel(win: false);
            run.Do(spin);
            run.Do("wait 1");
            Assert.True(Flow.Shown("UICanvas/ShopScreen"));
            Assert.Equal(5, UserProfile.CurrencyBalance);
            run.Do("tap UICanvas/ShopScreen/Panel/btn-close", "wait 3");
            // With coins restored after the shop trip, the rescue's play-on still sells five
            // moves.
            Coins(20);
            run.Do("tap " + Rescue + "btn-playon", "wait 3");
            Assert.Equal("5", Flow.Text(Moves));
        }

        [Fact]
        public void QuittingATournamentLevelAsksFirstKeepPlayingResumesItAndQuitFailsIt()
        {
            using var run = Start();
            OpenMap(run);
            run.Do(Enter);
            run.Do("tap " + TournamentBoost, "wait 5");
            string[] quit = { "tap UICanvas/GamePlay/Settings-Panel/btn-settings-main", "wait 1", "tap UICanvas/GamePlay/Settings-Panel/SettingContent/btn-quit", "wait 1" };
            run.Do(quit);
            // The quit confirmation marks tournament level 1 as current.
            Assert.Equal("icon_CurrentLevel", Flow.Sprite(Quit + "LevelContainer/Level-Back/level-1/enable"));
            run.Do("tap " + Quit + "btn-keepplaying", "wait 2");
            Assert.False(Flow.Shown("UICanvas/LevelTournament_5_QuitConfirm"));
            // Keep playing closes the confirmation and unpauses the game.
            Assert.False(GamePlayUI.instance.isGamePaused);
            run.Do(quit);
            run.Do("tap " + Quit + "btn-quit", "wait 3");
            Assert.True(Flow.Shown("UICanvas/LevelTournament_5_LevelFailed"));
        }

        [Fact]
        public void TrophyStatusRisesWithEachLevelWonAtTheProgressAndDropsOnALoss()
        {
            // The trophy threshold comes from minlevel_trophy in this config, and level 5 is
            // opened from the ordinary map.
            using var run = Start(config: "{\"minlevel_trophy\":4}");
            Assert.True(TrophyTournamentManager.Instance.isTrophyRunning); // the cloud's, started by the launch's sync
            run.Do("tap UICanvas/MainMenu/btn-play", "wait 4", "tap " + Map + "EpisodeScreen-Content/Episode-Level-Data/LevelContainer_Epi1/Level-5/txt-level-5", "wait 2");
            // Each win raises the status by one, to 1 and then 2; next leads back to the boost
            // screen that Play taps.
            for (int status = 1; status <= 2; status++)
            {
                Play(run, Boost, 100000);
                Assert.Equal(status, TrophyTournamentManager.Instance.GetTrophyStatus());
                run.Do("tap UICanvas/LevelComplete/LevelComplete-Content/MainContent/Bottom-Panel/btn-next", "wait 6");
            }
            // A loss with the rescue declined shows the level-fail screen and drops the status to
            // 0.
            Play(run, Boost, 0);
            run.Do("tap UICanvas/Rescue/btn-close", "wait 3");
            Assert.Contains("LevelFail", run.Screen("UICanvas"));
            Assert.Equal(0, TrophyTournamentManager.Instance.GetTrophyStatus());
        }

        [Fact]
        public void LeaderboardRanksStoredScoresOfRivalsInTheSlotWithThePlayers()
        {
            using var run = Start(config: "{}");
            run.Do("tap UICanvas/MainMenu/btn-play", "wait 4", "tap " + Map + "EpisodeScreen-Content/Episode-Level-Data/LevelContainer_Epi1/Level-3/txt-level-3", "wait 2");
            Play(run, Boost, 20000);
            // Keeps only name and score lines in screen order and takes the first quoted value of
            // each, so the result alternates name and score.
            var rows = run.Screen("UICanvas/LevelComplete/LevelComplete-Content/MainContent/LeaderBoard").Split('\n').Where(l => l.Contains("txt-name") || l.Contains("txt-score")).Select(l => l.Split('"')[1]);
            // The player's 20000 ranks first, above the three stored rival scores of 4000, 2000
            // and 1000 in descending order.
            Assert.Equal(new[] { UserProfile.instance.GetUserName(), "20000", "Anna", "4000", "Cleo", "2000", "Ben", "1000" }, rows);
        }

        [Theory]
        [InlineData(20)]
        [InlineData(9)]
        public void FirstLaunchAsksTheAgeWhichDecidesTheCloudSyncAndTheLeaderboardAndTheNextLaunchKeepsIt(int age)
        {
            const string Keypad = "UICanvas/EnterAge/Panel/", Board = "UICanvas/LevelComplete/LevelComplete-Content/MainContent/LeaderBoard";
            using var run = Start(config: "{}", age: null);
            run.Do("tap " + Keypad + "btn-ok", "wait 1");
            Assert.Equal(0.7f, GameObject.Find(Keypad + "btn-ok").GetComponent<Image>().color.a); // off with no digit
            // Digits are tapped one by one: 20 as 2 then 0, 9 as a single key.
            foreach (char digit in age.ToString()) run.Do("tap " + Keypad + "Keys/" + digit, "wait 0.5");
            run.Do("tap " + Keypad + "btn-ok", "wait 5");
            Assert.False(Flow.Shown("UICanvas/EnterAge"));
            // 13 is the cut-off: 20 turns on both the flag and the sync, 9 neither.
            Assert.Equal((age >= 13, age >= 13), (Constants.isAgeAbove13, Constants.AWSSync));
            Assert.Equal(age >= 13, UserProfile.uniqueId != ""); // the launch's cloud sync, after the answer
            run.Do("tap UICanvas/MainMenu/btn-play", "wait 4", "tap " + Map + "EpisodeScreen-Content/Episode-Level-Data/LevelContainer_Epi1/Level-3/txt-level-3", "wait 2");
            Play(run, Boost, 20000);
            var names = run.Screen(Board).Split('\n').Where(l => l.Contains("txt-name")).Select(l => l.Split('"')[1]);
            // Below 13 the leaderboard lists no names; at 13 or more the player heads it, followed
            // by the three rivals.
            Assert.Equal(age >= 13 ? new[] { UserProfile.instance.GetUserName(), "Anna", "Cleo", "Ben" } : new string[0], names);
            run.Host.Shutdown();

            // Relaunching on the same folder with no age written must keep the answer: no prompt
            // and the same flags.
            using var again = Start(run.Data, "{}", age: null);
            Assert.False(Flow.Shown("UICanvas/EnterAge"));
            Assert.Equal((age >= 13, age >= 13), (Constants.isAgeAbove13, Constants.AWSSync));
        }
    }
}
