using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

namespace GameTests
{
    public class TournamentScreensTests : IDisposable
    {
        const string Map = "UICanvas/EpisodeScreen/", Trophy = "UICanvas/TrophyTournament/";

        static string TestData([CallerFilePath] string file = null) => Path.Combine(Path.GetDirectoryName(file), "data", "tournament");

        /// <summary>A run on a copy of tests/data/tournament (the player at level 5) whose remote config is CONFIG and
        /// whose cloud tables also hold TABLES (name, rows), left on the opened map.</summary>
        static Run StartOnMap(string config, params (string table, string rows)[] tables)
        {
            var run = new Run(false);
            foreach (var f in Directory.GetFiles(TestData(), "*", SearchOption.AllDirectories))
            {
                var to = Path.Combine(run.Data, Path.GetRelativePath(TestData(), f));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(f, to);
            }
            File.WriteAllText(Path.Combine(run.Data, "firebase_remote_config.json"), config);
            // the player's cloud identity, so that a slot row can be theirs
            File.WriteAllText(Path.Combine(run.Data, "PlayerPrefs.json"), "{\"LastUnlokedLevel\": 5, \"CognitoIdentity:us-west-2:YOUR_LIVE_IDENTITY_POOL_ID\": \"us-west-2:player\"}");
            foreach (var (table, rows) in tables)
                File.WriteAllText(Path.Combine(run.Data, "aws", "us-west-2", "dynamodb", table + ".json"), rows);
            run.Host.Boot();
            run.Do("wait 5", "tap UICanvas/MainMenu/btn-play", "wait 6");
            return run;
        }

        public void Dispose() { Constants.TrophyTournamentMinlevel = 20; }

        [Fact]
        public void TrophyButtonOnTheMapOpensTheTrophyScreenWhichContinuesToTheLevelAndHidesWhenTheTournamentEnds()
        {
            using var run = StartOnMap("{\"minlevel_trophy\":4}");
            run.Do("tap " + Map + "left-side-panel/btn-TrophyTournament", "wait 2");
            Assert.Equal("x2", Flow.Text(Trophy + "PowerContent/Tier-3/2/img-Power/Text")); // the cloud's gold tier: Wrap_2
            Assert.Equal("Continue", Flow.Text(Trophy + "btn-ok/Text"));
            run.Do("tap " + Trophy + "btn-ok", "wait 4");
            Assert.False(Flow.Shown("UICanvas/TrophyTournament"));
            Assert.Equal("Level 5", Flow.Text(Flow.Boost + "/Top-Panel/txt-level"));
            run.Do("tap " + Flow.Boost + "/btn-close", "wait 2");
            Trophy_Timer.Instance.TrophyTime = 1;
            run.Do("wait 2");
            Assert.False(Flow.Shown(Map + "left-side-panel/btn-TrophyTournament"));
            Assert.DoesNotContain("Exception", run.Output.ToString());
        }
    }
}
