/*
 * Checks what the player's profile keeps and enforces. Level result, coins, powers, unlocked level
 * and lives written in one run are read back by a second run on the same data folder. A coin spend
 * above the balance is refused. A spent life returns once the game's time is shifted by the refill
 * time. The persistence test creates and deletes its own temp folder in finally, because a Run
 * deletes only folders it made itself.
 */
using System;
using System.IO;
using Xunit;

namespace GameTests
{
    public class PlayerDataTests
    {
        [Fact]
        public void FinishedLevelCoinsPowersUnlockedLevelAndLivesOutlastTheRun()
        {
            // A folder shared by both runs; passing it to Run means neither run deletes it, so the
            // finally block does.
            string data = Path.Combine(Path.GetTempPath(), "match3-test-" + Guid.NewGuid().ToString("N"));
            try
            {
                using (var first = new Run(data: data))
                {
                    first.Do("wait 2.5");
                    LevelData level = UserProfile.instance.GetLevelData(1, "");
                    level.LevelScore = 4321;
                    level.LevelStar = 2;
                    UserProfile.instance.UpdateLevelData(level, true, "");
                    UserProfile.SetLastUnlokedLevel(2);
                    UserProfile.AddCurrency(75, true, "Free");
                    UserProfile.instance.SetPowerCount(3, 4);
                    Singleton<LifeController>.Instance.ReduceLife();
                    // The first run keeps going for a second after the changes before it is
                    // disposed and the second run boots.
                    first.Do("wait 1");
                }
                using (var second = new Run(data: data))
                {
                    second.Do("wait 2.5");
                    LevelData level = UserProfile.instance.GetLevelData(1, "");
                    Assert.Equal(4321, level.LevelScore);
                    Assert.Equal(2, level.LevelStar);
                    Assert.Equal(2, UserProfile.LastUnlokedLevel);
                    Assert.NotNull(UserProfile.instance.GetLevelData(2, ""));
                    Assert.Equal(75, UserProfile.CurrencyBalance);
                    Assert.Equal(4, UserProfile.instance.GetPowerCount(3));
                    Assert.Equal(4, Singleton<LifeController>.Instance.livesCount);
                }
            }
            finally { Directory.Delete(data, true); }
        }

        [Fact]
        public void SpendingMoreCoinsThanHeldIsRefusedAndChangesNothing()
        {
            using var run = new Run();
            run.Do("wait 2.5");
            UserProfile.AddCurrency(50, true, "Free");

            Assert.False(UserProfile.DeductCurrency(51));
            // The balance is reread after the refused deduction, so the assert sees the stored
            // value rather than only what the call returned.
            UserProfile.UpdateCurrencyBalance();
            Assert.Equal(50, UserProfile.CurrencyBalance);

            Assert.True(UserProfile.DeductCurrency(50));
            Assert.Equal(0, UserProfile.CurrencyBalance);
        }

        [Fact]
        public void SpentLifeComesBackAfterTheRefillTime()
        {
            using var run = new Run();
            run.Do("wait 2.5");
            var lives = Singleton<LifeController>.Instance;
            Assert.Equal(lives.maxLivesCount, lives.livesCount);

            lives.ReduceLife();
            run.Do("wait 2");
            Assert.Equal(lives.maxLivesCount - 1, lives.livesCount);

            try
            {
                // Shifts the game's time by one full refill time (for a 30-minute refill, 1800
                // seconds), so the spent life is due within the next wait; finally sets the offset
                // back to 0 even when the assert fails.
                UnbiasedTime.Instance.timeOffset = -(long)lives.lifeRefillTime.TotalSeconds;
                run.Do("wait 2");
                Assert.Equal(lives.maxLivesCount, lives.livesCount);
            }
            finally { UnbiasedTime.Instance.timeOffset = 0; }
        }
    }
}
