/*
 * Exercises the settings, support, help, avatar, review-feedback and quit-confirm screens, reached
 * through the map's and the level's drawers. The music test shares one data folder across three
 * runs, so a toggle made in one run must still hold in the next. The support and feedback tests
 * check what was sent by reading the JSON table files the game writes under the run's data folder
 * at aws/us-west-2/dynamodb. Screen dumps are matched as text: playing= followed by the clip for
 * an audio source, and on or off after a toggle's name.
 */
using System;
using System.IO;
using System.Linq;
using LannoLin.Controllers;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    public class SettingsTests
    {
        const string Drawer = "UICanvas/EpisodeScreen/Settings-Panel";
        const string Avatars = "UICanvas/UserAvatarSelection/Panel";
        const string Feedback = "UICanvas/ReviewFeedback/Panel";
        const string Support = "UICanvas/SupportScreen/Panel";
        const string LevelDrawer = "UICanvas/GamePlay/Settings-Panel";

        /// <summary>
        /// Opens the map's drawer, then its settings popup; the one-second wait lets the drawer
        /// open before its content is tapped.
        /// </summary>
        static void OpenSettingsFromTheMap(Run run) =>
            run.Do($"tap {Drawer}/btn-settings-main", "wait 1", $"tap {Drawer}/SettingContent/btn-settings", "wait 2");

        /// <summary>
        /// Run one turns music off on the map and finds the level silent too. Run two, on the same
        /// data, starts silent and turns music back on inside a level. Run three, a plain Run,
        /// plays the menu music again.
        /// </summary>
        [Fact]
        public void MusicTurnedOffInSettingsIsSilentOnTheMapAndInALevelUntilTurnedOnAndEachIsKeptInTheNextRun()
        {
            string data = Path.Combine(Path.GetTempPath(), "match3-test-" + Guid.NewGuid().ToString("N"));
            try
            {
                using (var run = Flow.Start(data, ("LastUnlokedLevel", 3)))
                {
                    Assert.Contains("playing=mainMenuSound", run.Screen("Bg_Sound"));
                    Flow.ToMap(run);
                    OpenSettingsFromTheMap(run);
                    run.Do("tap UICanvas/Settings/Panel/Toggle-Music", "wait 1");
                    Assert.Matches("Toggle-Music .* off", run.Screen("UICanvas/Settings/Panel/Toggle-Music"));
                    Assert.DoesNotContain("playing=", run.Screen("Bg_Sound"));
                    run.Do("tap UICanvas/Settings/Panel/btn-close", "wait 2");
                    Flow.PlayLevel(run, 2);
                    run.Do("wait 3", $"tap {LevelDrawer}/btn-settings-main", "wait 1");
                    Assert.Matches("Toggle-Music .* off", run.Screen($"{LevelDrawer}/SettingContent/Toggle-Music"));
                    Assert.DoesNotContain("playing=", run.Screen("GameUIController/BackgroundSound"));
                }
                // No prefs are passed this time, so the silence has to come from the data the
                // first run kept.
                using (var run = Flow.Start(data))
                {
                    Assert.DoesNotContain("playing=", run.Screen("Bg_Sound"));
                    Flow.ToMap(run);
                    Flow.PlayLevel(run, 2);
                    run.Do("wait 3", $"tap {LevelDrawer}/btn-settings-main", "wait 1", $"tap {LevelDrawer}/SettingContent/Toggle-Music", "wait 1");
                    Assert.Matches("Toggle-Music .* on", run.Screen($"{LevelDrawer}/SettingContent/Toggle-Music"));
                    Assert.Contains("playing=gameplayBackgroundSound", run.Screen("GameUIController/BackgroundSound"));
                }
                // Booted through Run's defaults with a three-second wait; the music setting comes
                // only from what the second run saved.
                using (var run = new Run(data: data))
                {
                    run.Do("wait 3");
                    Assert.Contains("playing=mainMenuSound", run.Screen("Bg_Sound"));
                }
            }
            finally { Directory.Delete(data, true); }
        }

        /// <summary>
        /// The first row fills only the email and the second only the message, and the second also
        /// resets the player's network type before the filled send. In both cases the first send
        /// must be refused and write nothing, and the filled send must write exactly one row.
        /// </summary>
        [Theory]
        [InlineData("player@example.com", "", false)]
        [InlineData("", "Level 5 is too hard", true)]
        public void FaqOpensTheSupportFormWhichRefusesAnEmptyEmailOrMessageAndSendsAFilledOne(string email, string message, bool networkUnknown)
        {
            using var run = Flow.Start();
            Flow.ToMap(run);
            OpenSettingsFromTheMap(run);
            run.Do("tap UICanvas/Settings/Panel/Buttons/btn-faq", "wait 2");
            // The file the form writes to; its absence after the refused send shows nothing was
            // written.
            string table = Path.Combine(run.Data, "aws/us-west-2/dynamodb/cc_supportdata.json");
            run.Do($"type {Support}/InputField-Email {email}", $"type {Support}/InputField-Message {message}", $"tap {Support}/btn-send", "wait 3");
            // With a field left empty, the send button is non-interactable even after the tap.
            Assert.False(GameObject.Find(Support + "/btn-send").GetComponent<Button>().interactable);
            Assert.True(Flow.Shown("UICanvas/SupportScreen"));
            Assert.False(File.Exists(table));
            // Sent before the player's network is known, the form waits for it and then lands all the same.
            if (networkUnknown) Singleton<IpAddressManager>.Instance.gameUserType = IpAddressManager.GameUser.NotDefined;
            // Both fields are typed again in full, since the refused attempt left one of them
            // empty.
            run.Do($"type {Support}/InputField-Email player@example.com", $"type {Support}/InputField-Message Level 5 is too hard", $"tap {Support}/btn-send", "wait 3");
            Assert.False(Flow.Shown("UICanvas/SupportScreen"));
            // Assert.Single also fails if the refused attempt had added a row of its own.
            var row = Assert.Single(JArray.Parse(File.ReadAllText(table)));
            Assert.Equal("player@example.com", (string)row["Email"]["S"]);
            Assert.Equal("Gameplay", (string)row["QueryType"]["S"]);
            Assert.Equal("Level 5 is too hard", (string)row["Comment"]["S"]);
            Assert.Equal(UserProfile.uniqueId, (string)row["Unique_Id"]["S"]);
        }

        [Fact]
        public void HelpOpensFromTheMapDrawerAndCloses()
        {
            using var run = Flow.Start();
            Flow.ToMap(run);
            run.Do($"tap {Drawer}/btn-settings-main", "wait 1", $"tap {Drawer}/SettingContent/btn-help", "wait 2");
            Assert.True(Flow.Shown("UICanvas/Help"));
            run.Do("tap UICanvas/Help/Panel/btn-close", "wait 2");
            Assert.False(Flow.Shown("UICanvas/Help"));
            Assert.True(Flow.Shown("UICanvas/EpisodeScreen"));
        }

        [Fact]
        public void AvatarAndNameChosenInTheAvatarPopupAreSavedAndShownOnTheMap()
        {
            using var run = Flow.Start();
            Flow.ToMap(run);
            Flow.PlayLevel(run, 1);
            Flow.EndLevel(win: true);
            // The player's own row on the level-complete leaderboard carries the avatar edit button.
            const string complete = "UICanvas/LevelComplete/LevelComplete-Content/MainContent";
            Assert.True(Flow.WaitFor(run, complete + "/btn-close"));
            // Six seconds let the leaderboard rows fill before the player's own row is looked up.
            run.Do("wait 6");
            // Picks the one row whose user id matches the player's uniqueId; Single fails if the
            // board holds none or several.
            var own = GameObject.Find(complete + "/LeaderBoard/Rows").GetComponentsInChildren<LeaderBoardContainer>().Single(r => r.currentUserDetails.uID == UserProfile.uniqueId);
            run.Do($"tap {complete}/LeaderBoard/Rows/{own.name}", "wait 2");
            run.Do($"tap {Avatars}/ScrollRect/Content/avatar_4", $"type {Avatars}/NameField Frosty Elf", $"tap {Avatars}/btn-save", "wait 1");
            run.Do($"tap {complete}/btn-close", "wait 8");
            Assert.Equal(4, PlayerPrefs.GetInt("AvatarID"));
            Assert.Equal("Frosty Elf", PlayerPrefs.GetString("GameUserName"));
            const string me = "UICanvas/EpisodeScreen/EpisodeScreen-Content/Episode-Level-Data/MovingObject/user_Image";
            Assert.Equal("avatar_4", Flow.Sprite(me));
            // The map shortens the saved name: Frosty Elf shows as six characters followed by two
            // dots.
            Assert.Equal("Frosty ..", Flow.Text(me + "/txt-name"));
        }

        /// <summary>
        /// Unlike level 1, winning level 12 opens ReviewGame; answering no leads to the feedback
        /// form.
        /// </summary>
        [Fact]
        public void ReviewNoOpensFeedbackWhichRefusesTooShortTextAndSavesAText()
        {
            using var run = Flow.Start(null, ("LastUnlokedLevel", 12));
            Flow.ToMap(run);
            Flow.PlayLevel(run, 12);
            Flow.EndLevel(win: true);
            Assert.True(Flow.WaitFor(run, "UICanvas/ReviewGame/Panel/btn-no"));
            run.Do("wait 3", "tap UICanvas/ReviewGame/Panel/btn-no", "wait 2");
            var ok = GameObject.Find(Feedback + "/btn-ok").GetComponent<Button>();
            // OK starts disabled and stays disabled after a one-letter text, and no feedback file
            // is written.
            Assert.False(ok.interactable);
            run.Do($"type {Feedback}/InputField x", $"tap {Feedback}/btn-ok", "wait 3");
            Assert.False(ok.interactable);
            Assert.True(Flow.Shown("UICanvas/ReviewFeedback"));
            Assert.False(File.Exists(Path.Combine(run.Data, "aws/us-west-2/dynamodb/cc_feedbackdata.json")));
            run.Do($"type {Feedback}/InputField More levels please", $"tap {Feedback}/btn-ok", "wait 3");
            Assert.False(Flow.Shown("UICanvas/ReviewFeedback"));
            var rows = JArray.Parse(File.ReadAllText(Path.Combine(run.Data, "aws/us-west-2/dynamodb/cc_feedbackdata.json")));
            // Exactly one row, so the refused one-letter attempt added nothing.
            var row = Assert.Single(rows);
            Assert.Equal("More levels please", (string)row["Comment"]["S"]);
            Assert.Equal(UserProfile.uniqueId, (string)row["Unique_Id"]["S"]);
        }

        [Fact]
        public void QuitConfirmOnTheMainMenuKeepsPlayingOrEndsTheRun()
        {
            using var run = Flow.Start();
            run.Do("back", "wait 1", "tap UICanvas/QuitConfirm-Game/Panel/btn-keepplaying", "wait 1");
            Assert.False(Flow.Shown("UICanvas/QuitConfirm-Game"));
            // Half a second after the quit tap nothing is requested yet; the request is seen only
            // after a further second.
            run.Do("back", "wait 1", "tap UICanvas/QuitConfirm-Game/Panel/btn-quit", "wait 0.5");
            Assert.False(Engine.QuitRequested);
            run.Do("wait 1");
            Assert.True(Engine.QuitRequested);
        }
    }
}
