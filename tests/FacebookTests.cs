using System.IO;
using System.Linq;
using LannoLin.Controllers;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class FacebookTests
    {
        /// <summary>Ann (1001) signed in to Facebook on the phone, friends with Bob (1002, on level 3) and Cid (1003, on
        /// level 2); Bob sent her a life and Cid asks her for one.</summary>
        static Run Launch()
        {
            var run = new Run(false);
            File.WriteAllText(Path.Combine(run.Data, "facebook.json"), @"{ ""deviceAccount"": ""1001"",
  ""accounts"": [ { ""id"": ""1001"", ""name"": ""Ann Smith"", ""friends"": [""1002"", ""1003""] },
                  { ""id"": ""1002"", ""name"": ""Bob Jones"" }, { ""id"": ""1003"", ""name"": ""Cid Roe"" } ],
  ""appRequests"": [ { ""id"": ""501"", ""from"": ""1002"", ""to"": ""1001"", ""data"": ""send_life"", ""created_time"": ""2024-01-01T10:00:00+0000"" },
                     { ""id"": ""502"", ""from"": ""1003"", ""to"": ""1001"", ""data"": ""ask_life"", ""created_time"": ""2024-01-01T10:00:00+0000"" } ] }");
            Directory.CreateDirectory(Path.Combine(run.Data, "gameserver"));
            File.WriteAllText(Path.Combine(run.Data, "gameserver", "server.json"),
                @"{ ""users"": { ""1002"": { ""lastLevel"": 3, ""levels"": { ""2"": 5000 } }, ""1003"": { ""lastLevel"": 2, ""levels"": { ""1"": 3000 } } } }");
            PlayerPrefs.SetInt("isFirstTime", 1);
            PlayerPrefs.SetInt("livesCount", 3);
            PlayerPrefs.Save();
            run.Host.Boot();
            return run;
        }

        /// <summary>Connects from the main menu and answers Facebook's login dialog; then waits out the sync overlay.</summary>
        static void Connect(Run run, string answer) =>
            run.Do("wait 2.5", "tap UICanvas/MainMenu/btn-connect", "wait 0.6", "tap FacebookLoginDialog/" + answer, "wait 16");

        static FacebookHelper Fb => FacebookHelper.instance;

        [Fact]
        public void ConnectingLogsInWithTheFriendsLevelsAndLoggingOutClearsThem()
        {
            using var run = Launch();
            Connect(run, "Accept");
            Assert.True(Fb.isUserLoggedIn());
            Assert.Equal("1001", Fb.MeId);
            Assert.Equal(3, Fb.lstServerFriendData.Single(f => f.id == "1002").LastUnlockLevel);
            Assert.Equal(2, Fb.lstServerFriendData.Single(f => f.id == "1003").LastUnlockLevel);
            Assert.Equal(2, Fb.lstappRequestsData.Count);

            // SettingsPanel opens the settings screen this way.
            StackManager.instance.SpawnUIScreen("Settings_google", true, 0.7f);
            run.Do("wait 1", "tap UICanvas/Settings_google/Panel/Buttons/btn-facebook", "wait 1");
            Assert.False(Fb.isUserLoggedIn());
            Assert.Empty(Fb.lstServerFriendData);
            Assert.Empty(Fb.lstappRequestsData);
        }

        [Fact]
        public void DecliningTheLoginDialogLeavesThePlayerLoggedOutWithTheMessage()
        {
            using var run = Launch();
            Connect(run, "Cancel");
            Assert.False(Fb.isUserLoggedIn());
            Assert.Contains("Something went wrong", run.Screen("UICanvas/CommonPopup"));
        }

        [Fact]
        public void FriendsShowOnTheLevelsTheyReached()
        {
            using var run = Launch();
            Connect(run, "Accept");
            run.Do("tap UICanvas/MainMenu/btn-play", "wait 5");
            const string levels = "UICanvas/EpisodeScreen/EpisodeScreen-Content/Episode-Level-Data/LevelContainer_Epi1/";
            Assert.NotNull(GameObject.Find(levels + "Level-3/FBLevelFRImg_1_3"));
            Assert.NotNull(GameObject.Find(levels + "Level-2/FBLevelFRImg_1_2"));
        }

        [Fact]
        public void InboxTakesTheLifeAFriendSentAndAnswersTheAskWithALife()
        {
            using var run = Launch();
            Connect(run, "Accept");
            run.Do("tap UICanvas/MainMenu/btn-play", "wait 5", "tap UICanvas/EpisodeScreen/Top-Panel/btn-inbox", "wait 1");
            var inbox = run.Screen("UICanvas/Facebook-Inbox");
            Assert.Contains("Bob sent you a life!", inbox);
            Assert.Contains("Cid is asking you for a life!", inbox);
            run.Do("tap UICanvas/Facebook-Inbox/MainContent/btn-accept", "wait 2");
            Assert.Equal(4, Singleton<LifeController>.Instance.livesCount);
            var requests = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(run.Data, "facebook.json")))["appRequests"];
            var request = Assert.Single(requests);
            Assert.Equal(("1001", "1003", "send_life"), ((string)request["from"], (string)request["to"], (string)request["data"]));
        }
    }
}
