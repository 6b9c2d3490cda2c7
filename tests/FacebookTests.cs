/*
 * Drives Facebook login, friends, app requests and the social result screens against files in the
 * run's data folder. Launch writes facebook.json, which holds the signed-in account, its friends
 * and the pending app requests. It also writes gameserver/server.json with the friends' levels and
 * scores, seeds PlayerPrefs, and boots. Connect logs in through the login dialog, and the tests
 * then tap through the map, inbox, lives and result screens. What the game sends is checked by
 * reading facebook.json back: Sent lists the requests made by account 1001, and the last test
 * counts the posts.
 */
using System.IO;
using System.Linq;
using LannoLin.Controllers;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    public class FacebookTests
    {
        /// <summary>
        /// Two requests to account 1001: 1002 sends a life and 1003 asks for one. The entries are
        /// comma-separated, so a test can append more.
        /// </summary>
        const string Requests = @"{ ""id"": ""501"", ""from"": ""1002"", ""to"": ""1001"", ""data"": ""send_life"", ""created_time"": ""2024-01-01T10:00:00+0000"" },
                     { ""id"": ""502"", ""from"": ""1003"", ""to"": ""1001"", ""data"": ""ask_life"", ""created_time"": ""2024-01-01T10:00:00+0000"" }";

        /// <summary>
        /// Friend 1002 reached level 3 and has scores on levels 1 and 2. Friend 1003 reached level
        /// 2 and has a score on level 1.
        /// </summary>
        const string Users = @"{ ""users"": { ""1002"": { ""lastLevel"": 3, ""levels"": { ""1"": 4000, ""2"": 5000 } }, ""1003"": { ""lastLevel"": 2, ""levels"": { ""1"": 3000 } } } }";

        /// <summary>Ann (1001) signed in to Facebook on the phone, friends with Bob (1002) and Cid (1003), who play, and Dee
        /// (1004), who doesn't. REQUESTS are the app requests to her (by default Bob sent her a life and Cid asks her for
        /// one); USERS the game server's data (by default Bob on level 3, Cid on level 2, and their scores); PREFS go to
        /// PlayerPrefs before boot, over 3 lives.</summary>
        static Run Launch(string requests = Requests, string users = Users, params (string key, int value)[] prefs)
        {
            var run = new Run(false);
            // Account 1004 is marked as not installed. The requests text is spliced into the array
            // as given, so an empty string means no requests.
            File.WriteAllText(Path.Combine(run.Data, "facebook.json"), @"{ ""deviceAccount"": ""1001"",
  ""accounts"": [ { ""id"": ""1001"", ""name"": ""Ann Smith"", ""friends"": [""1002"", ""1003"", ""1004""] },
                  { ""id"": ""1002"", ""name"": ""Bob Jones"" }, { ""id"": ""1003"", ""name"": ""Cid Roe"" },
                  { ""id"": ""1004"", ""name"": ""Dee Fox"", ""installed"": false } ],
  ""appRequests"": [ " + requests + " ] }");
            Directory.CreateDirectory(Path.Combine(run.Data, "gameserver"));
            File.WriteAllText(Path.Combine(run.Data, "gameserver", "server.json"), users);
            PlayerPrefs.SetInt("isFirstTime", 1);
            // Lives start at 3. The prefs written afterwards can override this, as with livesCount
            // 0.
            PlayerPrefs.SetInt("livesCount", 3);
            foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
            run.Host.Boot();
            return run;
        }

        /// <summary>Connects from the main menu and answers Facebook's login dialog; then waits out the sync overlay.</summary>
        static void Connect(Run run, string answer) =>
            run.Do("wait 2.5", "tap UICanvas/MainMenu/btn-connect", "wait 0.6", "tap FacebookLoginDialog/" + answer, "wait 16");

        static FacebookHelper Fb => FacebookHelper.instance;

        /// <summary>The app requests Ann sent, as (to, data), in the order they were made.</summary>
        static (string, string)[] Sent(Run run) =>
            ((JArray)JObject.Parse(File.ReadAllText(Path.Combine(run.Data, "facebook.json")))["appRequests"])
                .Where(r => (string)r["from"] == "1001").Select(r => ((string)r["to"], (string)r["data"])).ToArray();

        /// <summary>Plays level N from the map to its result: won, or lost with the rescue declined.</summary>
        static void PlayToResult(Run run, int n, bool win)
        {
            Flow.PlayLevel(run, n);
            Flow.EndLevel(win);
            // A loss first offers a rescue, which is closed to reach the fail screen.
            if (!win) run.Do("wait 3", "tap UICanvas/Rescue/btn-close");
            // The first leaderboard row appearing marks the result screen as ready.
            Assert.True(Flow.WaitFor(run, Result(win) + "/Social/FriendsList/Friends/leaderboard_1"));
        }

        /// <summary>
        /// The win and fail screens keep the social list under the same relative path, so callers
        /// only append a suffix.
        /// </summary>
        static string Result(bool win) => win ? "UICanvas/LevelComplete/LevelComplete-Content/MainContent" : "UICanvas/LevelFail/LevelFailed-Content/MainContent";

        [Fact]
        public void ConnectingLogsInWithTheFriendsLevelsAndLoggingOutClearsThem()
        {
            using var run = Launch();
            Connect(run, "Accept");
            Assert.True(Fb.isUserLoggedIn());
            Assert.Equal("1001", Fb.MeId);
            Assert.Equal(3, Fb.lstServerFriendData.Single(f => f.id == "1002").LastUnlockLevel);
            Assert.Equal(2, Fb.lstServerFriendData.Single(f => f.id == "1003").LastUnlockLevel);
            // Both seeded requests are loaded at login.
            Assert.Equal(2, Fb.lstappRequestsData.Count);

            // SettingsPanel opens the settings screen this way.
            StackManager.instance.SpawnUIScreen("Settings_google", true, 0.7f);
            // The Facebook button in settings logs out, and logging out must empty the friend and
            // request lists.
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
            // Cancelling leaves the player logged out and shows the generic error popup.
            Assert.Contains("Something went wrong", run.Screen("UICanvas/CommonPopup"));
        }

        [Fact]
        public void FriendsShowOnTheLevelsTheyReached()
        {
            using var run = Launch();
            Connect(run, "Accept");
            run.Do("tap UICanvas/MainMenu/btn-play", "wait 5");
            const string levels = "UICanvas/EpisodeScreen/EpisodeScreen-Content/Episode-Level-Data/LevelContainer_Epi1/";
            // Each friend's marker sits on the level that friend reached: 1002 on level 3 and 1003
            // on level 2.
            Assert.NotNull(GameObject.Find(levels + "Level-3/FBLevelFRImg_1_3"));
            Assert.NotNull(GameObject.Find(levels + "Level-2/FBLevelFRImg_1_2"));
        }

        [Fact]
        public void InboxTakesTheLivesAFriendSentAndAnswersTheAskWithALife()
        {
            // Bob sent a second life too: each request is taken and cleared on its own.
            using var run = Launch(Requests + @", { ""id"": ""503"", ""from"": ""1002"", ""to"": ""1001"", ""data"": ""send_life"", ""created_time"": ""2024-01-01T11:00:00+0000"" }");
            Connect(run, "Accept");
            run.Do("tap UICanvas/MainMenu/btn-play", "wait 5", "tap UICanvas/EpisodeScreen/Top-Panel/btn-inbox", "wait 1");
            var inbox = run.Screen("UICanvas/Facebook-Inbox");
            Assert.Contains("Bob sent you a life!", inbox);
            Assert.Contains("Cid is asking you for a life!", inbox);
            // Accepting takes both lives from 1002, raising 3 to 5, and answers the ask from 1003
            // by sending it a life.
            run.Do("tap UICanvas/Facebook-Inbox/MainContent/btn-accept", "wait 2");
            Assert.Equal(5, Singleton<LifeController>.Instance.livesCount);
            // Every incoming request is removed from the file, so only the reply to 1003 remains.
            var requests = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(run.Data, "facebook.json")))["appRequests"];
            var request = Assert.Single(requests);
            Assert.Equal(("1001", "1003", "send_life"), ((string)request["from"], (string)request["to"], (string)request["data"]));
        }

        [Theory]
        [InlineData("UICanvas/EpisodeScreen/Top-Panel/life-button-panel/btn-life", "UICanvas/Life-Refill/MainContent/btn-askfriend")]
        [InlineData("UICanvas/EpisodeScreen/Top-Panel/btn-inbox", "UICanvas/Facebook-Inbox/MainContent/btn-sendlives")]
        public void AskingFriendsForLivesSendsToTheChosenFriendsOnly(string screen, string button)
        {
            // No requests are seeded, so any request found later was sent during this test. Zero
            // lives brings up the lives screen.
            using var run = Launch("", Users, ("livesCount", 0));
            Connect(run, "Accept");
            run.Do("tap UICanvas/MainMenu/btn-play", "wait 5", "tap " + screen, "wait 2", "tap " + button, "wait 2");
            const string lives = "UICanvas/Facebook-Lives/MainContent/";
            // The list holds all three friends, including 1004, who does not play.
            Assert.Equal(new[] { "Bob Jones", "Cid Roe", "Dee Fox" },
                Enumerable.Range(0, 3).Select(i => Flow.Text(lives + "AllFriends/Content/Friend_" + i + "/Text-name")));
            // Tapping Select All and then send leaves no sent request in the file.
            run.Do("tap " + lives + "Toggle-SelectAll", "wait 1", "tap " + lives + "btn-send", "wait 2");
            Assert.Empty(Sent(run));
            // Toggling the first and third friends sends ask_life to 1002 and then to 1004, in
            // that order.
            run.Do("tap " + lives + "AllFriends/Content/Friend_0/Toggle-select", "wait 1",
                "tap " + lives + "AllFriends/Content/Friend_2/Toggle-select", "wait 1", "tap " + lives + "btn-send", "wait 2");
            Assert.Equal(new[] { ("1002", "ask_life"), ("1004", "ask_life") }, Sent(run));
            // The refill screen is gone after sending, and it stays gone after the lives screen
            // closes.
            Assert.False(Flow.Shown("UICanvas/Life-Refill"));
            run.Do("tap " + lives + "btn-close", "wait 2");
            Assert.False(Flow.Shown("UICanvas/Life-Refill"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheLevelsResultShowsTheFriendsScoresOnIt(bool win)
        {
            using var run = Launch();
            Connect(run, "Accept");
            Flow.ToMap(run);
            PlayToResult(run, 1, win);
            var rows = GameObject.Find(Result(win) + "/Social/FriendsList/Friends").transform.Cast<Transform>()
                .Select(r => r.Find("name").GetComponent<Text>().text + " " + r.Find("score").GetComponent<Text>().text);
            // The player's own row is dropped. The friends' level-1 scores from server.json follow
            // in order: 4000 for 1002, then 3000 for 1003.
            Assert.Equal(new[] { "Bob 4000", "Cid 3000" }, rows.Where(r => !r.StartsWith("Ann")));
        }

        [Fact]
        public void InviteFromTheResultSendsToTheChosenFriend()
        {
            using var run = Launch();
            Connect(run, "Accept");
            Flow.ToMap(run);
            PlayToResult(run, 1, false);
            run.Do("wait 1", "tap " + Result(false) + "/Social/FriendsList/btn-invite", "wait 2");
            const string invite = "UICanvas/Facebook-InviteFriends/MainContent/";
            // Only 1004, the friend who does not play, is offered for an invite.
            Assert.Equal("Dee Fox", Flow.Text(invite + "Friends/Content/Friend_0/Text-name"));
            run.Do("tap " + invite + "btn-invite", "wait 2");
            // Inviting with nobody selected sends nothing.
            Assert.Empty(Sent(run));
            run.Do("tap " + invite + "Friends/Content/Friend_0/Toggle-select", "wait 1", "tap " + invite + "btn-invite", "wait 2");
            Assert.Equal(new[] { ("1004", "invite") }, Sent(run));
        }

        [Theory]
        [InlineData("btn-close")]
        [InlineData("btn-share")]
        public void WinningTheLevelAFriendIsOnOpensTheAheadOfFriendsScreenWhichItsButtonsClose(string button)
        {
            // The server knows only friend 1003, at level 19, and the player starts with level 18
            // unlocked.
            using var run = Launch(Requests, @"{ ""users"": { ""1003"": { ""lastLevel"": 19 } } }", ("LastUnlokedLevel", 18));
            Connect(run, "Accept");
            Flow.ToMap(run);
            // The login's sync takes level 18 as bragged about already; 18 has no tutorial that the early end would leave on for 19.
            PlayToResult(run, 18, true);
            run.Do("wait 5");
            // Winning level 18 must not open the ahead-of-friends screen.
            Assert.False(Flow.Shown("UICanvas/Facebook-AheadOfFriends"));
            run.Do("tap " + Result(true) + "/btn-close", "wait 8");
            PlayToResult(run, 19, true);
            run.Do("wait 8");
            // The screen pairs the friend who was passed with the player.
            Assert.Equal("Cid", Flow.Text("UICanvas/Facebook-AheadOfFriends/MainContent/Friend/txt-name"));
            Assert.Equal("Ann", Flow.Text("UICanvas/Facebook-AheadOfFriends/MainContent/User/txt-name"));
            // Either button closes the screen and leaves the win result showing.
            run.Do("tap UICanvas/Facebook-AheadOfFriends/MainContent/" + button, "wait 3");
            Assert.False(Flow.Shown("UICanvas/Facebook-AheadOfFriends"));
            Assert.True(Flow.Shown(Result(true)));
            // Only the share button adds a post. A file with no posts array counts as 0 through
            // the null-conditional and null-coalescing operators.
            Assert.Equal(button == "btn-share" ? 1 : 0, ((JArray)JObject.Parse(File.ReadAllText(Path.Combine(run.Data, "facebook.json")))["posts"])?.Count ?? 0);
        }
    }
}
