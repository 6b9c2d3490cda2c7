using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using LannoLin.Controllers;
using Xunit;

namespace GameTests
{
    public class TournamentTests : IDisposable
    {
        const string Map = "UICanvas/EpisodeScreen/", TournamentMap = Map + "EpisodeScreen-Content-1-Level_5/EpisodeContainer/LevelContainer/";
        const string Boost = "UICanvas/BoostScreen/BoostScreen-Content/MainContent/Bottom-Panel/btn-play", TournamentBoost = "UICanvas/LevelTournament_5_Boost/btn-play";

        static string TestData([CallerFilePath] string file = null) => Path.Combine(Path.GetDirectoryName(file), "data", "tournament");

        /// <summary>A run on a copy of tests/data/tournament (the player at level 5 with stored scores; in the cloud a
        /// Level_5 tournament, rivals and their scores; a remote config opening level tournaments past level 4, whose
        /// value an earlier run's fetch left in force), or on DATA again; CONFIG, when given, replaces that remote config.</summary>
        static Run Start(string data = null, string config = null)
        {
            var run = new Run(false, data);
            if (data == null)
                foreach (var f in Directory.GetFiles(TestData(), "*", SearchOption.AllDirectories))
                {
                    var to = Path.Combine(run.Data, Path.GetRelativePath(TestData(), f));
                    Directory.CreateDirectory(Path.GetDirectoryName(to));
                    File.Copy(f, to);
                }
            if (config != null) File.WriteAllText(Path.Combine(run.Data, "firebase_remote_config.json"), config);
            else Constants.LevelTournament_Minlevel = 4;
            run.Host.Boot();
            run.Do("wait 5");
            return run;
        }

        /// <summary>Plays the level the open boost screen offers and ends it on the board with SCORE: the score
        /// objective met, or missed, at the end of a move with no moves left.</summary>
        static void Play(Run run, string playButton, int score)
        {
            run.Do("tap " + playButton, "wait 5");
            GamePlay.instance.levelScore = score;
            GamePlayUI.instance.moveCount = 0;
            GamePlay.instance.CheckLevelResult();
            run.Do("wait 10");
        }

        /// <summary>The map opened, with the cloud's tournament started by the launch's cloud sync.</summary>
        static void OpenMap(Run run) { run.Do("tap UICanvas/MainMenu/btn-play", "wait 4"); }
        /// <summary>From the map: the tournament's start popup accepted and its first level opened.</summary>
        static readonly string[] Enter = { "tap UICanvas/LevelTournament_5_Start/btn-ok", "wait 3", "tap " + TournamentMap + "Level-1", "wait 2" };

        public void Dispose() { Constants.LevelTournament_Minlevel = 30; Constants.TrophyTournamentMinlevel = 20; Constants.isAgeAbove13 = false; }

        [Fact]
        public void CloudTournamentShowsOnMapAdvancesLevelByLevelAndPaysItsRewards()
        {
            using var run = Start(config: File.ReadAllText(Path.Combine(TestData(), "firebase_remote_config.json"))); // the fetch alone opens it
            OpenMap(run);
            Assert.Contains(TournamentTypes.Level_5, TournamentManager.Instance.CurrentActiveTournaments);
            double left = (new DateTime(2099, 12, 31) - IpAddressManager.Instance.GetCurrentServerTime()).TotalSeconds;
            Assert.InRange(LevelTournamentTimer.Instance.RemainingTime, left - 30, left);
            Assert.Contains("btn-5LevelTournament", run.Screen(Map + "left-side-panel"));
            int coins = UserProfile.CurrencyBalance;
            run.Do(Enter);
            for (int level = 1; level < 5; level++)
            {
                Play(run, TournamentBoost, 100000);
                Assert.Equal(level + 1, LevelTournamentManager.Instance.CurrentLevelProgress);
                Assert.Contains("txt-level-" + (level + 1), run.Screen(TournamentMap + "Level-" + (level + 1)));
            }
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
            LevelTournamentTimer.Instance.RemainingTime = 3;
            run.Do("wait 4", "tap UICanvas/LevelTournament_5_Boost/btn-close", "wait 2");
            Assert.Contains("LevelTournament_Closed", run.Screen("UICanvas"));
            run.Do("tap UICanvas/LevelTournament_Closed/btn-close", "wait 4");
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
            Play(run, TournamentBoost, 100000);
            run.Host.Shutdown();

            using var again = Start(run.Data);
            var details = LevelTournamentManager.Instance.CurrentTournamentDetails;
            Assert.Equal((TournamentTypes.Level_5, "2020-01-01 00:00:00", "2099-12-31 00:00:00", 2), (details.tournamentType, details.startTime, details.endTime, details.rewards.Count));
            double left = LevelTournamentTimer.Instance.RemainingTime;
            again.Do("wait 2", "tap UICanvas/MainMenu/btn-play", "wait 4", "tap " + Map + "left-side-panel/btn-5LevelTournament", "wait 3");
            Assert.InRange(LevelTournamentTimer.Instance.RemainingTime, left - 10, left - 8);
            Assert.Equal(2, LevelTournamentManager.Instance.CurrentLevelProgress);
        }

        [Fact]
        public void TrophyStatusRisesWithEachLevelWonAtTheProgressAndDropsOnALoss()
        {
            using var run = Start(config: "{\"minlevel_trophy\":4}");
            Assert.True(TrophyTournamentManager.Instance.isTrophyRunning); // the cloud's, started by the launch's sync
            run.Do("tap UICanvas/MainMenu/btn-play", "wait 4", "tap " + Map + "EpisodeScreen-Content/Episode-Level-Data/LevelContainer_Epi1/Level-5/txt-level-5", "wait 2");
            for (int status = 1; status <= 2; status++)
            {
                Play(run, Boost, 100000);
                Assert.Equal(status, TrophyTournamentManager.Instance.GetTrophyStatus());
                run.Do("tap UICanvas/LevelComplete/LevelComplete-Content/MainContent/Bottom-Panel/btn-next", "wait 6");
            }
            Play(run, Boost, 0);
            run.Do("tap UICanvas/Rescue/btn-close", "wait 3");
            Assert.Contains("LevelFail", run.Screen("UICanvas"));
            Assert.Equal(0, TrophyTournamentManager.Instance.GetTrophyStatus());
        }

        [Fact]
        public void LeaderboardRanksStoredScoresOfRivalsInTheSlotWithThePlayers()
        {
            using var run = Start(config: "{}");
            Constants.isAgeAbove13 = true;
            run.Do("tap UICanvas/MainMenu/btn-play", "wait 4", "tap " + Map + "EpisodeScreen-Content/Episode-Level-Data/LevelContainer_Epi1/Level-3/txt-level-3", "wait 2");
            Play(run, Boost, 20000);
            var rows = run.Screen("UICanvas/LevelComplete/LevelComplete-Content/MainContent/LeaderBoard").Split('\n').Where(l => l.Contains("txt-name") || l.Contains("txt-score")).Select(l => l.Split('"')[1]);
            Assert.Equal(new[] { UserProfile.instance.GetUserName(), "20000", "Anna", "4000", "Cleo", "2000", "Ben", "1000" }, rows);
        }
    }
}
