/*
 * Drives the game through a scripted Run of taps, waits and frames to check four things: the
 * rewarded boost video and its per-session cap, the other-games button fed from a local table
 * file, the spin price and timer read from a remote config file or its defaults, and the delay of
 * the offer reminder scheduled on pause. Each test starts its own Run and disposes it. Results are
 * read from singletons, player prefs and UI objects found by hierarchy path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class AdsTests
    {
        /// <summary>
        /// The tests read this button's absence from the boost screen as the cap or the
        /// first-launch rule at work.
        /// </summary>
        const string Video = Flow.Boost + "/Bottom-Panel/btn-video";

        /// <summary>A player on level 12 on launch LAUNCHES (the second by default): level 11's boost screen may offer videos.</summary>
        static Run VideoPlayer(int launches = 2) => Flow.Start(null, ("LastUnlokedLevel", 12), ("appLaunchCount", launches - 1));

        [Fact]
        public void BoostVideoGivesOneFreePowerEachTimeUntilTheSessionCapHidesIt()
        {
            using var run = VideoPlayer();
            Flow.ToMap(run);
            // Three videos are watched in turn, and the fourth visit to level 11 shows only the
            // play button, so the cap these asserts pin down is three.
            for (int watched = 1; watched <= 3; watched++)
            {
                Flow.TapLevel(run, 11);
                run.Do($"tap {Video}", "wait 2", "tap UICanvas/BoostScreen_WatchVideo/MainContent/btn-close", "wait 3");
                Assert.NotNull(GamePlay.instance);
                // The reward of one video is exactly one free power summed over all power slots.
                Assert.Equal(1, GamePlayUI.instance.powerDetails.Sum(p => p.GetFreePowerCount));
                Assert.Single(Flow.BoardTags(), t => t == "1" || t == "2"); // the won striped candy
                // TotalAdsShown rises by one for each video, so it matches the loop counter.
                Assert.Equal(watched, PlayerPrefs.GetInt("TotalAdsShown"));
                // back to the map, where the next video has loaded
                Flow.EndLevel(win: false);
                // Losing leads through the rescue and fail screens back to the map, and the long
                // wait gives the next video time to load.
                run.Do("wait 3", "tap UICanvas/Rescue/btn-close", "wait 3", "tap UICanvas/LevelFail/LevelFailed-Content/MainContent/btn-close", "wait 15");
            }
            Flow.TapLevel(run, 11);
            Assert.True(Flow.Shown(Flow.Boost + "/Bottom-Panel/btn-play"));
            Assert.False(Flow.Shown(Video));
            // The cap holds for the boost video only, since the rescue placement still has an ad.
            Assert.True(AdMobController.Instance.IsAdAvailable(AdMobController.AdPlacement.Rescue));
        }

        [Fact]
        public void NoVideoIsOfferedOnTheFirstLaunch()
        {
            // With launches 1, appLaunchCount starts at 0.
            using var run = VideoPlayer(launches: 1);
            Flow.ToMap(run);
            run.Do("wait 5");
            Flow.TapLevel(run, 11);
            Assert.True(Flow.Shown(Flow.Boost + "/Bottom-Panel/btn-play"));
            Assert.False(Flow.Shown(Video));
        }

        [Fact]
        public void SpotAdButtonShowsTheCloudsFirstGameAndOpensTheOtherGamesList()
        {
            using var run = new Run(false);
            // The table file is written before Boot so it is already in place when the game
            // starts.
            string tables = Path.Combine(run.Data, "aws", "us-west-2", "dynamodb");
            Directory.CreateDirectory(tables);
            File.WriteAllText(Path.Combine(tables, "other_game_bannernew.json"),
                "[{\"GameName\":{\"S\":\"Gummy\"},\"PackageName\":{\"S\":\"com.example.gummy\"},\"OtherGamePriority\":{\"S\":\"2\"}},"
                + "{\"GameName\":{\"S\":\"Fruit\"},\"PackageName\":{\"S\":\"com.example.fruit\"},\"OtherGamePriority\":{\"S\":\"1\"}}]");
            run.Host.Boot();
            run.Do("wait 3");
            // The file lists Gummy (priority 2) before Fruit (priority 1), yet Fruit's sprite is
            // on the button and Fruit heads the list, so ascending priority decides the order.
            Assert.Contains("sprite=Spritefruit", run.Screen("UICanvas/MainMenu/btn-spotad"));
            run.Do("tap UICanvas/MainMenu/btn-spotad/btn-spotad", "wait 2");
            var games = GameObject.Find("UICanvas/TryOtherGameScreen/Main-Content/ScrollView/Viewport/GamePanel").transform;
            Assert.Equal(new[] { "Fruit", "Gummy" }, Enumerable.Range(0, games.childCount).Select(i => games.GetChild(i).name));
        }

        [Theory]
        [InlineData(null, 10, 48)]
        [InlineData("{\"spin_purchase_coin\":25,\"spin_timer\":12}", 25, 12)]
        public void SpinPriceAndTimerComeFromRemoteConfigOrItsDefaults(string configFile, int price, int hours)
        {
            // Each case gets its own temp folder, so one case's config never leaks into another,
            // and the folder is deleted in finally.
            string data = Path.Combine(Path.GetTempPath(), "match3-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            if (configFile != null) File.WriteAllText(Path.Combine(data, "firebase_remote_config.json"), configFile);
            try
            {
                using var run = Flow.Start(data);
                run.Do("wait 8");
                Assert.True(FirebaseController.remoteConfig.isServiceReady);
                Assert.Equal(price, FirebaseController.remoteConfig.spin_purchase_coin);
                Assert.Equal(hours, FirebaseController.remoteConfig.spin_timer);
            }
            finally { Directory.Delete(data, true); }
        }

        /// <summary>An offer counting down to HOUR:30 today (or tomorrow) is reminded on pause SHIFT hours later, inside 9:00-21:00.</summary>
        [Theory]
        [InlineData(23, 10)]
        [InlineData(3, 6)]
        [InlineData(15, 0)]
        public void OfferReminderScheduledOnPauseIsMovedOutOfTheNight(int hour, int shift)
        {
            using var run = Flow.Start();
            run.Do("wait 8");
            var lines = new List<string>();
            var output = Debug.Output;
            // Log lines are copied into the list and still forwarded, and the original sink is put
            // back in finally.
            Debug.Output = l => { lines.Add(l); output(l); };
            try
            {
                var end = DateTime.Today.AddHours(hour).AddMinutes(30);
                // At 22:40 with hour 3, 03:30 today is already past, so the end moves to 03:30
                // tomorrow; an end less than five minutes away moves as well.
                if (end < DateTime.Now.AddMinutes(5)) end = end.AddDays(1);
                OfferController.Instance.CallOfferCountDownStartedEvent();
                var timer = new GameObject("OfferTimer").AddComponent<TimerController>();
                timer.OfferRemainingTime = Math.Floor((end - DateTime.Now).TotalSeconds);
                timer.StartTimer();
                run.Do("frames 1");
                // The remaining time is read after one frame of ticking, so the expected delay
                // matches the timer's value at pause.
                int remaining = (int)timer.OfferRemainingTime;
                Engine.Broadcast("OnApplicationPause", true);
                var call = lines.Single(l => l.Contains("LocalNotification.SetLocalNotification("));
                // The delay is the remaining seconds plus shift hours: 23:30 plus 10 hours gives
                // 09:30, 03:30 plus 6 gives 09:30, and 15:30 already lies in the window, so its
                // shift is 0.
                Assert.StartsWith("AndroidJava com.lannolin.androidunityplugin.LocalNotification.SetLocalNotification(" + (remaining + 3600 * shift) + ", ", call);
            }
            finally { Debug.Output = output; }
        }
    }
}
