/*
 * Tests the tournament screens on the map and in a level. Each run starts from a copy of the
 * tournament data folder with the player at level 5, a remote config that sets a tournament's
 * minimum level to 4, and cloud table rows written as DynamoDB-style JSON files before boot. xUnit
 * disposes the class instance after each test, and Dispose sets the two minimum-level constants
 * back to 20 and 30. Tests check which popup opens, its rank and score, where its close leads,
 * that input is enabled again, and that no exception text reached the output.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

namespace GameTests
{
    public class TournamentScreensTests : IDisposable
    {
        /// <summary>
        /// Both prefixes end in a slash, so child names are appended directly.
        /// </summary>
        const string Map = "UICanvas/EpisodeScreen/", Trophy = "UICanvas/TrophyTournament/";
        /// <summary>cc_tournaments: a blast tournament from 2020-01-01 to 2099-12-31.</summary>
        const string Tournaments = "[{\"Tournament_Id\": {\"S\": \"9\"}, \"StartDate\": {\"S\": \"2020-01-01 00:00:00\"}, \"EndDate\": {\"S\": \"2099-12-31 00:00:00\"}, \"Duration\": {\"N\": \"24\"}, \"UserCount\": {\"N\": \"2\"}, \"UserLimit\": {\"N\": \"100\"}, \"SloatLimit\": {\"N\": \"50\"}}]";

        /// <summary>
        /// Finds tests/data/tournament beside this source file through CallerFilePath, so the path
        /// does not depend on the working directory.
        /// </summary>
        static string TestData([CallerFilePath] string file = null) => Path.Combine(Path.GetDirectoryName(file), "data", "tournament");

        /// <summary>A run on a copy of tests/data/tournament (the player at level 5) whose remote config is CONFIG and
        /// whose cloud tables also hold TABLES (name, rows), left on the opened map.</summary>
        static Run StartOnMap(string config, params (string table, string rows)[] tables)
        {
            var run = new Run(false, null, null); // the age is in the PlayerPrefs written below
            foreach (var f in Directory.GetFiles(TestData(), "*", SearchOption.AllDirectories))
            {
                // Keeps the folder layout: a file at tournament/x/y is copied to DATA/x/y.
                var to = Path.Combine(run.Data, Path.GetRelativePath(TestData(), f));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(f, to);
            }
            // Written after the copy, so it replaces any remote config the copied folder holds.
            File.WriteAllText(Path.Combine(run.Data, "firebase_remote_config.json"), config);
            // the player's cloud identity, so that a slot row can be theirs
            File.WriteAllText(Path.Combine(run.Data, "PlayerPrefs.json"), "{\"LastUnlokedLevel\": 5, \"userage\": 20, \"CognitoIdentity:us-west-2:YOUR_LIVE_IDENTITY_POOL_ID\": \"us-west-2:player\"}");
            // Each table becomes its own file, TABLE.json, under aws/us-west-2/dynamodb, which is
            // where the game reads its cloud tables from.
            foreach (var (table, rows) in tables)
                File.WriteAllText(Path.Combine(run.Data, "aws", "us-west-2", "dynamodb", table + ".json"), rows);
            // Boot happens only once every file is in place; six seconds after Play give the map
            // time to open along with any popup it owes.
            run.Host.Boot();
            run.Do("wait 5", "tap UICanvas/MainMenu/btn-play", "wait 6");
            return run;
        }

        public void Dispose() { Constants.TrophyTournamentMinlevel = 20; Constants.BlastTournament_Minlevel = 30; }

        [Fact]
        public void TrophyButtonOnTheMapOpensTheTrophyScreenWhichContinuesToTheLevelAndHidesWhenTheTournamentEnds()
        {
            // A minimum level of 4 puts the level-5 player past the trophy threshold, so the map
            // shows the trophy button.
            using var run = StartOnMap("{\"minlevel_trophy\":4}");
            run.Do("tap " + Map + "left-side-panel/btn-TrophyTournament", "wait 2");
            Assert.Equal("x2", Flow.Text(Trophy + "PowerContent/Tier-3/2/img-Power/Text")); // the cloud's gold tier: Wrap_2
            Assert.Equal("Continue", Flow.Text(Trophy + "btn-ok/Text"));
            run.Do("tap " + Trophy + "btn-ok", "wait 4");
            Assert.False(Flow.Shown("UICanvas/TrophyTournament"));
            Assert.Equal("Level 5", Flow.Text(Flow.Boost + "/Top-Panel/txt-level"));
            run.Do("tap " + Flow.Boost + "/btn-close", "wait 2");
            // With TrophyTime at 1, the timer runs out within the two-second wait, after which the
            // map drops the trophy button.
            Trophy_Timer.Instance.TrophyTime = 1;
            run.Do("wait 2");
            Assert.False(Flow.Shown(Map + "left-side-panel/btn-TrophyTournament"));
            Assert.DoesNotContain("Exception", run.Output.ToString());
        }

        [Fact]
        public void OutOfMovesWithBlastsForAnOpenTournamentShowsItsRescueWhichHandsOnToTheLevelsRescue()
        {
            using var run = StartOnMap("{\"minlevel_blast\":4}", ("cc_tournaments", Tournaments));
            // The running tournament opens its start popup on the map; it is closed before the
            // level is played.
            run.Do("tap UICanvas/TournamentStartScreen/Panel/btn-close", "wait 2");
            Flow.PlayLevel(run, 5);
            // A nonzero blast count for the level is what brings the tournament's rescue ahead of
            // the level's own rescue.
            GamePlay.instance.TournamentBlastCounter = 3;
            Flow.EndLevel(win: false);
            run.Do("wait 3");
            Assert.True(Flow.Shown("UICanvas/TournamentRescueScreen/Title"));
            run.Do("tap UICanvas/TournamentRescueScreen/btn-close", "wait 3");
            Assert.False(Flow.Shown("UICanvas/TournamentRescueScreen"));
            Assert.True(Flow.Shown("UICanvas/Rescue/MainContent/btn-playon"));
            Assert.DoesNotContain("Exception", run.Output.ToString());
        }

        /// <summary>A blast tournament running in the cloud; the player's slot in it, when SLOT: ended, with the second
        /// score of the slot, its reward claimed or not.</summary>
        [Theory]
        [InlineData(null, "TournamentStartScreen", null)]
        [InlineData(0, "Tournament_Winner", "#2")]
        [InlineData(1, "TournamentClosedScreen", "#2")]
        public void BlastTournamentInTheCloudOpensTheMapWithThePopupItOwes(int? claimed, string popup, string rank)
        {
            // One slot row for user ID, with isClaim taken from the theory's claimed value; it is
            // built only when claimed is not null.
            string Slot(string id, int score) => $"{{\"Unique_Id\": {{\"S\": \"{id}\"}}, \"Tournament_Id\": {{\"S\": \"9\"}}, \"UserName\": {{\"S\": \"{id}\"}}, \"StartTime\": {{\"S\": \"2020-01-01 00:00:00\"}}, \"EndTime\": {{\"S\": \"2020-01-02 00:00:00\"}}, \"Score\": {{\"N\": \"{score}\"}}, \"isClaim\": {{\"N\": \"{claimed}\"}}, \"SlotNo\": {{\"N\": \"1\"}}}}";
            // The player's slot scores 300 and the other slot 500, so the player is ranked #2 with
            // 300.
            using var run = StartOnMap("{\"minlevel_blast\":4}", ("cc_tournaments", Tournaments),
                ("cc_tournament_slots", claimed == null ? "[]" : $"[{Slot("us-west-2:player", 300)}, {Slot("rival-anna", 500)}]"));
            Assert.True(Flow.Shown("UICanvas/" + popup + "/Panel/Title"));
            if (rank != null)
                Assert.Equal((rank, "300"), (Flow.Text("UICanvas/" + popup + "/Panel/txt-rank"), Flow.Text("UICanvas/" + popup + "/Panel/txt-score")));
            run.Do("tap UICanvas/" + popup + "/Panel/btn-close", "wait 2");
            Assert.False(Flow.Shown("UICanvas/" + popup));
            Assert.True(LannoLin.Controllers.InputController.canInput);
            // The map keeps its tournament button only when the player has no slot yet.
            Assert.Equal(claimed == null, Flow.Shown(Map + "left-side-panel/btn-tournament"));
            Assert.DoesNotContain("Exception", run.Output.ToString());
        }
    }
}
