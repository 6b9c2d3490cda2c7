/*
 * Covers the coin shop, store purchases, the daily reward and the level gift event by tapping
 * through the real UI. Launch builds a Run without booting it, seeds PlayerPrefs, and only then
 * boots, so the game reads the seeded values when it starts. Tests whose state must outlive one
 * launch pass the same Folder to two Launch calls and delete that folder in finally. Assertions
 * read coin balances and power counts from UserProfile, strings from PlayerPrefs, and whether a
 * screen object is present in the scene.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class CoinsTests
    {
        /// <summary>A run on DATA (null: a folder of its own) whose PlayerPrefs hold these values before the game starts.</summary>
        static Run Launch(string data, params (string key, object value)[] prefs)
        {
            // Prefs are written after the Run is built and before Boot, so the game sees them on
            // its first start.
            var run = new Run(false, data);
            foreach (var (key, value) in prefs)
                if (value is int i) PlayerPrefs.SetInt(key, i); else PlayerPrefs.SetString(key, (string)value);
            PlayerPrefs.Save();
            run.Host.Boot();
            return run;
        }

        /// <summary>
        /// Each call returns a new temp path; the caller is responsible for deleting it.
        /// </summary>
        static string Folder() => Path.Combine(Path.GetTempPath(), "match3-test-" + Guid.NewGuid().ToString("N"));
        static int Power(int id) => UserProfile.instance.GetPowerCount(id);
        /// <summary>
        /// GameObject.Find returns only active objects, so this tells whether a screen is currently
        /// shown.
        /// </summary>
        static bool Shows(string path) => GameObject.Find(path) != null;
        /// <summary>
        /// The buy button of the third coin pack in the shop list.
        /// </summary>
        const string Shop = "UICanvas/ShopScreen/Panel/Scroll/Content/Coin-3/btn-buy";

        [Fact]
        public void ShopListsItsPacksAndAnUnpaidPurchaseGrantsNothing()
        {
            using var run = Launch(null, ("isFirstTime", 1), ("CurrencyBalance", 25));
            run.Do("wait 2.5", "tap UICanvas/MainMenu/btn-play", "wait 5", "tap UICanvas/EpisodeScreen/Top-Panel/btn-coins", "wait 1");
            var shop = run.Screen("UICanvas/ShopScreen");
            // The screen dump must contain six buy buttons and the three expected labels.
            Assert.Equal(6, Regex.Matches(shop, "btn-buy").Count);
            Assert.Contains("text=\"100\"", shop);
            Assert.Contains("text=\"$0.99\"", shop);
            Assert.Contains("text=\"$49.99\"", shop);
            // No product is owned on the store, so this purchase fails. A popup appears, the
            // balance stays at the seeded 25, and no in-app purchase is counted.
            run.Do("tap " + Shop, "wait 2");
            Assert.Contains("The purchase could not be completed.", run.Screen("UICanvas/CommonPopup"));
            Assert.Equal(25, UserProfile.CurrencyBalance);
            Assert.Equal(0, UserProfile.GetTotalInAppCount());
        }

        [Fact]
        public void StarterOfferShowsOnceOnTheMapAndOnceInTheShopAndItsPurchaseGoesToTheStore()
        {
            const string Offer = "UICanvas/StartupScreen/Panel/", Coins = "tap UICanvas/EpisodeScreen/Top-Panel/btn-coins";
            using var run = Launch(null, ("isFirstTime", 1), ("LastUnlokedLevel", 12));
            run.Do("wait 2.5", "tap UICanvas/MainMenu/btn-play", "wait 5");
            Assert.True(Shows("UICanvas/StartupScreen"));
            // After the offer is closed on the map, opening the shop shows the offer again. Its
            // buy button goes to the store, which fails because the product is not owned.
            run.Do("tap " + Offer + "btn-close", "wait 1", Coins, "wait 1", "tap " + Offer + "btn-buy", "wait 2");
            Assert.Contains("The purchase could not be completed.", run.Screen("UICanvas/CommonPopup"));
            Assert.Equal(0, UserProfile.GetTotalInAppCount());
            // The popup, the offer and the shop are all closed, then the shop is opened a second
            // time. It must now show without the offer.
            run.Do("tap UICanvas/CommonPopup/Panel/btn-ok", "wait 1", "tap " + Offer + "btn-close", "wait 1", "tap UICanvas/ShopScreen/Panel/btn-close", "wait 1", Coins, "wait 1");
            Assert.True(Shows("UICanvas/ShopScreen"));
            Assert.False(Shows("UICanvas/StartupScreen"));
        }

        [Fact]
        public void AProductOwnedOnTheStoreIsGranted()
        {
            using var run = Launch(null, ("isFirstTime", 1), ("CurrencyBalance", 25));
            // The product is marked as owned before the buy tap, so this purchase succeeds where
            // the unpaid purchase in the first test fails.
            UM_InAppPurchaseManager.SetProductBoughtForTests("com.lannolin.christmascookie.coins3");
            run.Do("wait 2.5", "tap UICanvas/MainMenu/btn-play", "wait 5", "tap UICanvas/EpisodeScreen/Top-Panel/btn-coins", "wait 1", "tap " + Shop, "wait 15");
            // The seeded 25 coins plus the pack's 600 give 625, and exactly one in-app purchase is
            // counted.
            Assert.Equal(625, UserProfile.CurrencyBalance);
            Assert.Equal(1, UserProfile.GetTotalInAppCount());
        }

        [Fact]
        public void DailyRewardIsGivenOnceADay()
        {
            string data = Folder();
            // The stamp is one day and one minute before now, so the reward is due at this launch.
            int dayAgo = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 86400 - 60;
            try
            {
                using (var run = Launch(data, ("isFirstTime", 1), ("DailySpinTimeStamp", dayAgo.ToString())))
                {
                    // Two boxes are tapped one frame apart, but only one reward may be granted.
                    run.Do("wait 3", "tap UICanvas/DailyRewards/Boxes/BoxContainer/Box-2/box", "frames 1", "tap UICanvas/DailyRewards/Boxes/BoxContainer/Box-3/box", "wait 6");
                    Assert.False(Shows("UICanvas/DailyRewards"));
                    int coins = UserProfile.CurrencyBalance, powers = Power(2) + Power(3);
                    // The single reward is either 2 to 5 coins with no power, or no coins with one
                    // power of id 2 or 3.
                    Assert.True(coins >= 2 && coins <= 5 && powers == 0 || coins == 0 && powers == 1, "coins " + coins + ", powers " + powers);
                }
                // The second launch reuses the same data folder, so it sees the first launch's
                // claim. It must neither show the rewards nor change the balance.
                int before = UserProfile.CurrencyBalance;
                using (var run = Launch(data))
                {
                    run.Do("wait 3");
                    Assert.False(Shows("UICanvas/DailyRewards"));
                    Assert.Equal(before, UserProfile.CurrencyBalance);
                }
            }
            finally { Directory.Delete(data, true); }
        }

        [Fact]
        public void CloudGiftEventIsSetUpAtLaunchOnLevelsWithinItsCaps()
        {
            using var run = new Run(false);
            // A table file in the run's data folder. The item uses DynamoDB's typed attribute
            // format: N for a number, S for a string.
            string tables = Path.Combine(run.Data, "aws", "us-west-2", "dynamodb");
            Directory.CreateDirectory(tables);
            // The event's start and end dates enclose the current time, so the event counts as
            // active at launch.
            File.WriteAllText(Path.Combine(tables, "cc_gift_tournament_details.json"), "[{\"Id\":{\"N\":\"3\"},"
                + "\"StartDate\":{\"S\":\"2020-01-01 00:00:00\"},\"EndDate\":{\"S\":\"2099-12-31 00:00:00\"},\"Level_CapLimit_1\":{\"S\":\"1_2\"},"
                + "\"Level_CapLimit_2\":{\"S\":\"3_4\"},\"Level_CapLimit_3\":{\"S\":\"5_6\"},\"Rewards\":{\"S\":\"Coin_5;Coin_10;Coin_20\"}}]");
            PlayerPrefs.SetInt("isFirstTime", 1);
            PlayerPrefs.SetInt("LastUnlokedLevel", 16);
            run.Host.Boot();
            run.Do("wait 6", "tap UICanvas/MainMenu/btn-play", "wait 5");
            // The player is at level 16. The expected 17, 19 and 21 lie 1, 3 and 5 levels ahead,
            // one level within each of the cap ranges 1_2, 3_4 and 5_6.
            Assert.Equal("17,19,21", PlayerPrefs.GetString("GiftEventLevels"));
            Assert.True(Shows("UICanvas/LevelGiftEventStart"));
        }

        [Fact]
        public void GiftEventRewardIsClaimedOnce()
        {
            string data = Folder();
            try
            {
                // The player passed the wood gift's level 3; the silver and gold gifts lie ahead.
                using (var run = Launch(data, ("isFirstTime", 1), ("LastUnlokedLevel", 5), ("GiftEventLevels", "3,8,12"), ("GiftEventCompleteTime", DateTime.UtcNow.AddDays(2).ToString())))
                {
                    // What the cloud sync calls once it is done (DataBaseManager.CheckForTournaments).
                    run.Do("wait 2.5");
                    DataBaseManager.Instance.GetEpisodeLevelEventDetails();
                    run.Do("tap UICanvas/MainMenu/btn-play", "wait 5");
                    Assert.True(Shows("UICanvas/LevelGiftEventWinner/Panel/PowerContent/Bomb"));
                    run.Do("tap UICanvas/LevelGiftEventWinner/Panel/btn-ok", "wait 2");
                    Assert.Equal(1, Power(8));
                    // Claiming zeroes the passed level's entry (3 becomes 0), keeps the later
                    // levels, and grants one power of id 8.
                    Assert.Equal("0,8,12", PlayerPrefs.GetString("GiftEventLevels"));
                }
                using (var run = Launch(data))
                {
                    run.Do("wait 2.5");
                    DataBaseManager.Instance.GetEpisodeLevelEventDetails();
                    run.Do("tap UICanvas/MainMenu/btn-play", "wait 5");
                    // The second launch on the same folder reads the zeroed entry. No winner popup
                    // appears, and the power count stays at 1.
                    Assert.False(Shows("UICanvas/LevelGiftEventWinner"));
                    Assert.Equal(1, Power(8));
                }
            }
            finally { Directory.Delete(data, true); }
        }

        [Theory]
        [InlineData("Coin_10", 10, 0)]
        [InlineData("InfiniteLife_2", 0, 2)]
        public void GiftOfCoinsOrInfiniteLivesIsGivenOnce(string gift, int coins, int hours)
        {
            // The player passed the wood gift's level 16; the launch's cloud sync restores the event.
            using var run = Launch(null, ("isFirstTime", 1), ("LastUnlokedLevel", 17), ("CurrencyBalance", 25), ("GiftEventLevels", "16,25,35"),
                ("GiftEventRewards", gift + ";Bomb_1;Bomb_1"), ("GiftEventCompleteTime", DateTime.UtcNow.AddDays(2).ToString()));
            run.Do("wait 6", "tap UICanvas/MainMenu/btn-play", "wait 5", "tap UICanvas/LevelGiftEventWinner/Panel/btn-ok", "wait 2");
            LevelGiftEventController.Instance.ClaimLevelGift(); // a second claim
            // Only Coin_10 adds coins, and only InfiniteLife_2 starts an infinite timer. Each case
            // therefore also checks that the other reward is absent, and that the second claim
            // added nothing.
            Assert.Equal(25 + coins, UserProfile.CurrencyBalance);
            var lives = LifeController.Instance;
            // The remaining infinite time is rounded to one decimal, so seconds spent during the
            // test still read as 2.0. Without an infinite timer the expected hours must be 0.
            Assert.Equal(hours, lives.isInfiniteTimer ? Math.Round((lives.refillTimer - UnbiasedTime.Instance.Now()).TotalHours, 1) : 0);
        }
    }
}
