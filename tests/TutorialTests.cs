/*
 * Gameplay tests of the first level's tutorial chain, the six-layer tutorial of level 22 and the
 * power buttons on a replayed level 3. Each test boots a Run, reaches a board by tapping play or
 * by setting the profile's levels and spawning GamePlay directly, then swipes or touches tiles
 * found through Tile. Tutorials are checked by which help component GamePlay carries, and powers
 * by the stock UserProfile keeps per power id.
 */
using GameStartup;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>The first level's tutorial, and the powers of the gameplay screen.</summary>
    public class TutorialTests
    {
        /// <summary>
        /// Reads the live block grid by row and column, so call it only once the board has loaded.
        /// </summary>
        static GameObject Tile(int row, int col) => GamePlay.instance._BlockList[row][col]._Block.gameObject;

        [Fact]
        public void FirstLevelsTutorialTakesOnlyItsSwapAndTheSwapFinishesIt()
        {
            using var run = new Run();
            run.Do("wait 3", "tap UICanvas/MainMenu/btn-play", "wait 4");
            var gp = GamePlay.instance;
            Assert.NotNull(gp.GetComponent<HelpMatch3>());
            Assert.Contains("Swap two candies to match 3 of the same colour!", run.Screen("UICanvas/GamePlay"));
            int moves = GamePlayUI.instance.moveCount;

            // Any other swap is refused while the tutorial shows its move.
            GameObject candy = gp._BlockList[5][0]._Candy;
            Touches.Swipe(Tile(5, 0), Tile(5, 1));
            run.Do("wait 1");
            // The same candy in place and an unchanged move count show the swap was refused.
            Assert.Same(candy, gp._BlockList[5][0]._Candy);
            Assert.Equal(moves, GamePlayUI.instance.moveCount);

            // The taught swap is a move and finishes HelpMatch3, which hands over to HelpMatch4.
            Touches.Swipe(Tile(1, 4), Tile(2, 4));
            run.Do("wait 3");
            Assert.Equal(moves - 1, GamePlayUI.instance.moveCount);
            Assert.Null(gp.GetComponent<HelpMatch3>());
            Assert.NotNull(gp.GetComponent<HelpMatch4>());
            Assert.Contains("Match 4 candies in a row to make a Striped Candy!", run.Screen("UICanvas/GamePlay"));
        }

        [Fact]
        public void SixLayerTutorialShowsItsSecondHintAfterTheFirstSwapAndEndsWithTheSecond()
        {
            using var run = new Run();
            run.Do("wait 3");
            // Setting last unlocked and current level to 22 before spawning GamePlay opens level
            // 22 with no map taps.
            UserProfile.SetLastUnlokedLevel(22);
            UserProfile.SetCurrentLevel(22);
            StackManager.instance.SpawnUIScreen("GamePlay", false, 0.2f, true);
            run.Do("wait 4");
            var gp = GamePlay.instance;
            Assert.NotNull(gp.GetComponent<HelpSixLayer>());

            Touches.Swipe(Tile(1, 4), Tile(1, 5));
            run.Do("wait 3");
            // The component stays through the first swap to show its second hint; only the second
            // swap removes it.
            Assert.NotNull(gp.GetComponent<HelpSixLayer>());
            Assert.Contains("Clear every layer to complete the level!", run.Screen("UICanvas/GamePlay"));

            Touches.Swipe(Tile(1, 5), Tile(2, 5));
            run.Do("wait 3");
            Assert.Null(gp.GetComponent<HelpSixLayer>());
        }

        /// <summary>Level 3 played again once passed (no tutorial), with two of each power.</summary>
        static Run LevelWithPowers()
        {
            var run = new Run();
            run.Do("wait 3");
            // Last unlocked 5 with current 3 makes level 3 a replay, which the assertion below
            // confirms has no tutorial.
            UserProfile.SetLastUnlokedLevel(5);
            UserProfile.SetCurrentLevel(3);
            for (int id = 1; id <= 3; id++)
            {
                UserProfile.instance.SetPowerStatus(id, 1);
                UserProfile.instance.SetPowerCount(id, 2);
            }
            StackManager.instance.SpawnUIScreen("GamePlay", false, 0.2f, true);
            run.Do("wait 4");
            Assert.Null(GamePlay.instance.GetComponent<HelpMatchStripeWrap>());
            return run;
        }

        [Fact]
        public void HammerClearsTheTappedCandyAndIsTakenFromStock()
        {
            using var run = LevelWithPowers();
            var gp = GamePlay.instance;
            GameObject hit = gp._BlockList[2][2]._Candy, above = gp._BlockList[1][2]._Candy;
            // btn3 arms power 2, taking one from stock at once; using it on the tile charges
            // nothing more.
            run.Do("tap UICanvas/GamePlay/Power-Panel/btn3", "wait 1");
            Assert.Equal(1, UserProfile.instance.GetPowerCount(2));
            Touches.Touch(Tile(2, 2));
            run.Do("wait 4");
            Assert.NotSame(hit, gp._BlockList[2][2]._Candy);
            // The candy above falls into the cleared cell.
            Assert.Same(above, gp._BlockList[2][2]._Candy);
            Assert.Equal(1, UserProfile.instance.GetPowerCount(2));
            Assert.False(GamePlayUI.instance.isPowerInUse);
        }

        [Fact]
        public void CancelledPowerIsRefundedAndWithNoneLeftThePurchaseOpens()
        {
            using var run = LevelWithPowers();
            run.Do("tap UICanvas/GamePlay/Power-Panel/btn2", "wait 1");
            Assert.Equal(1, UserProfile.instance.GetPowerCount(1));
            Assert.True(GamePlayUI.instance.isPowerInUse);
            // A second tap cancels the armed power and refunds it, back to 2.
            run.Do("tap UICanvas/GamePlay/Power-Panel/btn2", "wait 1");
            Assert.Equal(2, UserProfile.instance.GetPowerCount(1));
            Assert.False(GamePlayUI.instance.isPowerInUse);

            // With no stock of power 3, btn4 opens PowerPurchase and takes nothing.
            UserProfile.instance.SetPowerCount(3, 0);
            run.Do("tap UICanvas/GamePlay/Power-Panel/btn4", "wait 2");
            Assert.Equal(0, UserProfile.instance.GetPowerCount(3));
            Assert.NotNull(Object.FindObjectOfType<PowerPurchase>());
        }
    }
}
