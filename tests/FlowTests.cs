/*
 * Drives the game end to end through its UI by issuing tap, swipe, back and wait commands to a
 * Run, across the main menu, the map, the boost screen, a level's board and the rescue, fail,
 * complete, episode-unlock and life-refill popups. Flow builds each run with PlayerPrefs written
 * before boot. Tests then call ToMap before TapLevel or PlayLevel, because the level buttons only
 * exist under the map's container. EndLevel reaches into the board's singletons to force an
 * outcome instead of playing one out, and the tests then wait for the popup that the game's result
 * check opens. Assertions read what is shown through Flow's Text, Sprite and Shown path helpers,
 * and what is kept through UserProfile, LifeController and PlayerPrefs.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    /// <summary>Runs past the first launch (isFirstTime set, so Play opens the map), driven through the map and the level screens.</summary>
    static class Flow
    {
        /// <summary>
        /// This path holds only episode one's container, so TapLevel can reach a level only while
        /// that level's button sits there; the second-episode test builds its own path under
        /// LevelContainer_Epi2.
        /// </summary>
        public const string Map = "UICanvas/EpisodeScreen/EpisodeScreen-Content/Episode-Level-Data/LevelContainer_Epi1";
        /// <summary>
        /// The boost screen's main content; the level title, the powers panel, the play button and
        /// the close button all hang below it.
        /// </summary>
        public const string Boost = "UICanvas/BoostScreen/BoostScreen-Content/MainContent";

        /// <summary>A run on a fresh folder (or DATA) whose PlayerPrefs hold PREFS before boot, left on the main menu.</summary>
        public static Run Start(string data = null, params (string key, int value)[] prefs)
        {
            // The run is built without booting, so the prefs set below are already in place when
            // the game first starts; Run's constructor also sets userage to 20 when no age is
            // held.
            var run = new Run(false, data);
            // isFirstTime is set before the PREFS loop, so a caller that passes isFirstTime
            // overrides it.
            PlayerPrefs.SetInt("isFirstTime", 1);
            foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
            run.Host.Boot();
            // Three seconds let the boot reach the main menu, whose Play button ToMap taps next.
            run.Do("wait 3");
            return run;
        }

        /// <summary>
        /// The four-second wait lets the map finish opening before a level button is tapped.
        /// </summary>
        public static void ToMap(Run run) => run.Do("tap UICanvas/MainMenu/btn-play", "wait 4");
        /// <summary>
        /// For n = 3 the path ends in Level-3/txt-level-3 under episode one's container; the level
        /// must be one that container shows.
        /// </summary>
        public static void TapLevel(Run run, int n) => run.Do($"tap {Map}/Level-{n}/txt-level-{n}", "wait 2");
        /// <summary>
        /// Pressing Play on the boost screen starts the board; the first test sees the lives at 4
        /// straight after this step.
        /// </summary>
        public static void PlayLevel(Run run, int n) { TapLevel(run, n); run.Do($"tap {Boost}/Bottom-Panel/btn-play", "wait 3"); }

        /// <summary>Ends the board's level at its next check: out of moves, won when the score meets the target.</summary>
        public static void EndLevel(bool win)
        {
            // A score of a million is taken to be above the target of every level these tests
            // play, so the check counts the level as won.
            if (win) GamePlay.instance.levelScore = 1000000;
            // With zero moves left, the check treats the level as over; when there is no win, it
            // opens the rescue that the rescue tests tap.
            GamePlayUI.instance.moveCount = 0;
            // The check is called directly rather than waited for, so callers must still wait for
            // the popup it opens.
            GamePlay.instance.CheckLevelResult();
        }

        /// <summary>Swipes a swap that lines up three (the hint's move) and lets the board settle.</summary>
        public static void Move(Run run)
        {
            // The two blocks returned are the two ends of the swipe, a swap that lines up three.
            var move = GamePlay.instance.FindPossibleMove();
            const string Tiles = "UICanvas/GamePlay/GamePlayContent/GamePlay/Board/_BlockRoot/";
            // For blocks at (2,3) and (2,4), the swipe runs from _BlockRoot/2_3 to _BlockRoot/2_4;
            // the four-second wait lets the board settle before the move counter is read.
            run.Do($"swipe {Tiles}{move[0]._RowID}_{move[0]._ColumnID} {Tiles}{move[1]._RowID}_{move[1]._ColumnID}", "wait 4");
        }

        /// <summary>
        /// Polls once per game second, up to SECONDS times, stopping early once PATH exists, then
        /// reports whether it is there; a popup slower than the limit fails its assert instead of
        /// hanging the test.
        /// </summary>
        public static bool WaitFor(Run run, string path, int seconds = 40)
        {
            for (int i = 0; i < seconds && GameObject.Find(path) == null; i++) run.Do("wait 1");
            return GameObject.Find(path) != null;
        }

        /// <summary>The candy tags on the board: 1 and 2 the stripes, 4 the colour bomb.</summary>
        public static string[] BoardTags() => GamePlay.instance._BlockList.SelectMany(r => r).Where(b => b._Candy != null).Select(b => b._Candy.tag).ToArray();

        /// <summary>
        /// Text and Sprite throw when PATH is absent or lacks the component, and Sprite gives null
        /// for an Image without a sprite; use Shown for objects that may be missing.
        /// </summary>
        public static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
        public static string Sprite(string path) => GameObject.Find(path).GetComponent<Image>().sprite?.name;
        public static bool Shown(string path) => GameObject.Find(path) != null;
    }

    /// <summary>
    /// Each test opens its own run through Flow.Start and disposes it with using; progress is set
    /// through prefs such as LastUnlokedLevel, CurrencyBalance and livesCount rather than by
    /// playing earlier levels.
    /// </summary>
    public class FlowTests
    {
        /// <summary>
        /// The rescue's play-on button; its txt-coins child shows the current price of the rescue.
        /// </summary>
        const string Rescue = "UICanvas/Rescue/MainContent/btn-playon";
        /// <summary>
        /// The board's remaining-moves label, read as text; the replay test parses it.
        /// </summary>
        const string Moves = "UICanvas/GamePlay/Top-Panel/Move-Panel/txt_moves";

        /// <summary>
        /// A new player's map marks level one as current and gives level two no enable child; level
        /// one's board opens with 20 moves and 4 lives left.
        /// </summary>
        [Fact]
        public void MapShowsLevelOneOpenAndItsBoostScreenPlaysTheBoardForALife()
        {
            using var run = Flow.Start();
            Flow.ToMap(run);
            Assert.Equal("level-current", Flow.Sprite(Flow.Map + "/Level-1/enable"));
            Assert.False(Flow.Shown(Flow.Map + "/Level-2/enable"));
            Flow.TapLevel(run, 1);
            Assert.Equal("Level 1", Flow.Text(Flow.Boost + "/Top-Panel/txt-level"));
            run.Do($"tap {Flow.Boost}/Bottom-Panel/btn-play", "wait 3");
            Assert.NotNull(GamePlay.instance);
            Assert.Equal("20", Flow.Text(Moves));
            Assert.Equal(4, LifeController.Instance.livesCount);
        }

        [Fact]
        public void WinningLevelOneReturnsToTheMapWithLevelTwoOpenAndLevelOnesStars()
        {
            using var run = Flow.Start();
            Flow.ToMap(run);
            Flow.PlayLevel(run, 1);
            Flow.EndLevel(win: true);
            // Waits up to forty seconds for the complete popup's close button after the forced
            // win.
            Assert.True(Flow.WaitFor(run, "UICanvas/LevelComplete/LevelComplete-Content/MainContent/btn-close"));
            Assert.Equal("Level 1 Complete", Flow.Text("UICanvas/LevelComplete/LevelComplete-Content/MainContent/Top-Panel/txt-title"));
            // ReviewGame is checked only after five more seconds, so a review popup that opened
            // late would still be caught.
            run.Do("wait 5");
            // Level 1 is no review level: closing leaves the result for the map
            Assert.False(Flow.Shown("UICanvas/ReviewGame"));
            // Eight seconds cover the return to the map before its level markers and stars are
            // read.
            run.Do("tap UICanvas/LevelComplete/LevelComplete-Content/MainContent/btn-close", "wait 8");
            Assert.False(Flow.Shown("UICanvas/LevelComplete"));
            Assert.Equal("level-current", Flow.Sprite(Flow.Map + "/Level-2/enable"));
            Assert.Equal("level-unlocked", Flow.Sprite(Flow.Map + "/Level-1/enable"));
            Assert.True(Flow.Shown(Flow.Map + "/Level-1/enable/star/star_1"));
        }

        /// <summary>
        /// Episode one ends at level 25, so LastUnlokedLevel 27 falls on episode two's second
        /// entry: 27 - 25 = 2, which is Level-2 under LevelContainer_Epi2.
        /// </summary>
        [Fact]
        public void MapOfAPlayerInTheSecondEpisodeOpensOnTheirLevelThere()
        {
            using var run = Flow.Start(null, ("LastUnlokedLevel", 27));
            Flow.ToMap(run);
            string level = "UICanvas/EpisodeScreen/EpisodeScreen-Content/Episode-Level-Data/LevelContainer_Epi2/Level-2";
            Assert.Equal("27", Flow.Text(level + "/txt-level-2"));
            Assert.Equal("level-current", Flow.Sprite(level + "/enable"));
            Assert.True(LannoLin.Controllers.InputController.canInput); // the map's opening steps ran to their end
        }

        /// <summary>
        /// With 20 coins, the first rescue costs 15, leaving 5, and resets the moves to 5. The
        /// second costs 18, more than the 5 held, so the tap opens the shop and the balance stays
        /// at 5.
        /// </summary>
        [Fact]
        public void OutOfMovesRescueSellsFiveMovesThenCostsMoreAndSendsAShortPlayerToTheShop()
        {
            using var run = Flow.Start(null, ("LastUnlokedLevel", 3), ("CurrencyBalance", 20));
            Flow.ToMap(run);
            Flow.PlayLevel(run, 2);
            Flow.EndLevel(win: false);
            // Three seconds for the rescue popup that the forced out-of-moves check opens.
            run.Do("wait 3");
            Assert.Equal("15", Flow.Text(Rescue + "/txt-coins"));
            run.Do($"tap {Rescue}", "wait 3");
            Assert.Equal(5, UserProfile.CurrencyBalance);
            Assert.Equal("5", Flow.Text(Moves));
            Assert.False(Flow.Shown("UICanvas/Rescue"));

            // A second out-of-moves in the same level, for which the rescue price rises from 15 to
            // 18.
            Flow.EndLevel(win: false);
            run.Do("wait 3");
            Assert.Equal("18", Flow.Text(Rescue + "/txt-coins"));
            run.Do($"tap {Rescue}", "wait 3");
            Assert.True(Flow.Shown("UICanvas/ShopScreen"));
            Assert.Equal(5, UserProfile.CurrencyBalance);
        }

        [Fact]
        public void DecliningTheRescueFailsTheLevelAndTheMapShowsOneLifeFewer()
        {
            using var run = Flow.Start(null, ("LastUnlokedLevel", 3));
            Flow.ToMap(run);
            Flow.PlayLevel(run, 2);
            Flow.EndLevel(win: false);
            // Closing the rescue instead of paying leads to the level's fail popup.
            run.Do("wait 3", "tap UICanvas/Rescue/btn-close", "wait 3");
            Assert.Equal("Level 2 Failed", Flow.Text("UICanvas/LevelFail/LevelFailed-Content/MainContent/Top-Panel/Image-Header/Text"));
            run.Do("tap UICanvas/LevelFail/LevelFailed-Content/MainContent/btn-close", "wait 5");
            Assert.False(Flow.Shown("UICanvas/LevelFail"));
            // Both the map's heart label and the saved livesCount pref are checked, so the count
            // is shown as well as persisted.
            Assert.Equal("4", Flow.Text("UICanvas/EpisodeScreen/Top-Panel/life-button-panel/btn-life/Image-heart/Text-LivesCount"));
            Assert.Equal(4, PlayerPrefs.GetInt("livesCount"));
        }

        [Fact]
        public void QuittingALevelFromItsSettingsFailsItAndItsReplayTakesMoves()
        {
            using var run = Flow.Start(null, ("LastUnlokedLevel", 3));
            Flow.ToMap(run);
            Flow.PlayLevel(run, 2);
            // Opens the level's drawer, picks quit, then confirms in QuitConfirm-Level, waiting
            // after each tap for the next panel.
            run.Do("wait 3", "tap UICanvas/GamePlay/Settings-Panel/btn-settings-main", "wait 1",
                "tap UICanvas/GamePlay/Settings-Panel/SettingContent/btn-quit", "wait 1",
                "tap UICanvas/QuitConfirm-Level/MainContent/Content/btn-quit", "wait 3");
            Assert.Equal("Level 2 Failed", Flow.Text("UICanvas/LevelFail/LevelFailed-Content/MainContent/Top-Panel/Image-Header/Text"));
            // Replay from the fail popup goes back through the boost screen, so its Play is tapped
            // before the board returns.
            run.Do("tap UICanvas/LevelFail/LevelFailed-Content/MainContent/Bottom-Panel/btn-replay", "wait 3", $"tap {Flow.Boost}/Bottom-Panel/btn-play", "wait 4");
            // The moves are read before the swipe, so the check does not depend on the level's
            // starting count: 25 before the move must read 24 after it.
            string moves = Flow.Text(Moves);
            Flow.Move(run);
            Assert.Equal((int.Parse(moves) - 1).ToString(), Flow.Text(Moves));
        }

        /// <summary>
        /// Level 18 opens with 25 moves. Power 5 raises that to 28, power 4 places one striped
        /// candy (tag 1 or 2) and power 6 places one colour bomb (tag 4). Each case starts with two
        /// in stock, ends with one, counts one use in TotalPower{n}Used and sets the level's
        /// BoostPowerUsed to 1.
        /// </summary>
        [Theory]
        [InlineData(4)]
        [InlineData(5)]
        [InlineData(6)]
        public void ABoostFromTheStockIsAppliedAtTheLevelsStartAndCounted(int boost)
        {
            // LastUnlokedLevel 20 makes level 18 playable, and Power_{n}_Count 2 puts the boost in
            // stock, so tapping it takes from stock instead of charging coins.
            using var run = Flow.Start(null, ("LastUnlokedLevel", 20), ($"Power_{boost}_Count", 2));
            Flow.ToMap(run);
            Flow.TapLevel(run, 18);
            run.Do($"tap {Flow.Boost}/Powers-Panel/Power_{boost}", "wait 1", $"tap {Flow.Boost}/Bottom-Panel/btn-play", "wait 4");
            Assert.Equal(boost == 5 ? "28" : "25", Flow.Text(Moves));
            // BoardTags covers every candy on the board, so exactly one stripe shows up only in
            // the power-4 case.
            Assert.Equal(boost == 4 ? 1 : 0, Flow.BoardTags().Count(t => t == "1" || t == "2"));
            Assert.Equal(boost == 6 ? 1 : 0, Flow.BoardTags().Count(t => t == "4"));
            Assert.Equal(1, UserProfile.instance.GetPowerCount(boost));
            Assert.Equal(1, PlayerPrefs.GetInt($"TotalPower{boost}Used"));
            Assert.Equal(1, UserProfile.instance.GetLevelData(18).BoostPowerUsed);
        }

        /// <summary>
        /// Each coin count is paired with a power so that the tests run both sides of the price:
        /// when coins are at least the price, they drop by it and the bought mark shows; when coins
        /// are below it, the shop opens and the coins stay.
        /// </summary>
        [Theory]
        [InlineData(4, 8)]
        [InlineData(6, 9)]
        [InlineData(5, 9)]
        public void ABoostNotInStockIsBoughtAtItsShownPriceOrOpensTheShop(int boost, int coins)
        {
            using var run = Flow.Start(null, ("LastUnlokedLevel", 20), ("CurrencyBalance", coins));
            Flow.ToMap(run);
            Flow.TapLevel(run, 18);
            string power = $"{Flow.Boost}/Powers-Panel/Power_{boost}";
            // The price is read from the screen, so the expected balance follows whatever the game
            // shows: with 8 coins and a shown price of 10, the balance stays 8 and the shop opens.
            int price = int.Parse(Flow.Text(power + "/Unlocked/coin_bg/coin_amount"));
            run.Do($"tap {power}", "wait 1");
            Assert.Equal(coins >= price ? coins - price : coins, UserProfile.CurrencyBalance);
            Assert.Equal(coins < price, Flow.Shown("UICanvas/ShopScreen"));
            Assert.Equal(coins >= price, Flow.Shown(power + "/Unlocked/sucessfully_buy"));
        }

        [Fact]
        public void BackKeyInALevelOpensItsDrawerAndAgainClosesIt()
        {
            using var run = Flow.Start(null, ("LastUnlokedLevel", 3));
            Flow.ToMap(run);
            Flow.PlayLevel(run, 2);
            // Three seconds let the board finish starting before the first back press opens the
            // drawer.
            run.Do("wait 3", "back", "wait 1");
            Assert.True(Flow.Shown("UICanvas/GamePlay/Settings-Panel/SettingContent"));
            run.Do("back", "wait 1");
            Assert.False(Flow.Shown("UICanvas/GamePlay/Settings-Panel/SettingContent"));
        }

        /// <summary>
        /// With 5 coins, the 15-coin rescue sends the player to the shop; closing the shop brings
        /// the rescue back at its unchanged price of 15.
        /// </summary>
        [Fact]
        public void ClosingTheShopARescueOpenedBringsTheRescueBack()
        {
            using var run = Flow.Start(null, ("LastUnlokedLevel", 3), ("CurrencyBalance", 5));
            Flow.ToMap(run);
            Flow.PlayLevel(run, 2);
            Flow.EndLevel(win: false);
            run.Do("wait 3", $"tap {Rescue}", "wait 3", "tap UICanvas/ShopScreen/Panel/btn-close", "wait 3");
            Assert.False(Flow.Shown("UICanvas/ShopScreen"));
            Assert.Equal("15", Flow.Text(Rescue + "/txt-coins"));
        }

        [Theory]
        [InlineData("English", "Episode 2 Unlocked!")]
        [InlineData("French", "Épisode 2 débloqué !")]
        [InlineData("German", "Episode 2 freigeschaltet!")]
        [InlineData("Spanish", "¡Episodio 2 desbloqueado!")]
        public void FinishingTheFirstEpisodeShowsTheSecondsUnlockText(string language, string text)
        {
            using var run = Flow.Start(null, ("LastUnlokedLevel", 25));
            // The locale is switched before the map opens, so the unlock popup that follows level
            // 25 is built in the chosen language.
            LocaleManager.instance.ChangeLocale(language);
            Flow.ToMap(run);
            Flow.PlayLevel(run, 25);
            Flow.EndLevel(win: true);
            Assert.True(Flow.WaitFor(run, "UICanvas/LevelComplete/LevelComplete-Content/MainContent/btn-close"));
            run.Do("wait 5", "tap UICanvas/LevelComplete/LevelComplete-Content/MainContent/btn-close");
            // The episode-unlock popup follows the complete popup's close, so it is awaited only
            // after that tap.
            Assert.True(Flow.WaitFor(run, "UICanvas/EpisodeUnlock/MainContent/Top-Panel/Text"));
            run.Do("wait 1");
            Assert.Equal(text, Flow.Text("UICanvas/EpisodeUnlock/MainContent/Top-Panel/Text"));
        }

        /// <summary>
        /// With no lives, tapping a level opens the refill instead of the boost screen. With 10
        /// coins the reload brings the lives to 5 and spends all 10; with 9 coins the lives stay at
        /// 0, the coins stay at 9, and the shop opens.
        /// </summary>
        [Theory]
        [InlineData(10, 5, 0)]
        [InlineData(9, 0, 9)]
        public void WithNoLivesALevelOpensTheRefillWhichSellsFullLivesForTenCoins(int coins, int livesAfter, int coinsAfter)
        {
            using var run = Flow.Start(null, ("LastUnlokedLevel", 3), ("livesCount", 0), ("CurrencyBalance", coins));
            Flow.ToMap(run);
            Flow.TapLevel(run, 2);
            Assert.False(Flow.Shown("UICanvas/BoostScreen"));
            // Anchored two digits, a colon and two digits, such as 29:59; longer or shorter timer
            // text fails.
            Assert.Matches(new Regex(@"^\d\d:\d\d$"), Flow.Text("UICanvas/Life-Refill/MainContent/NextLife/txt-refill-time"));
            run.Do("tap UICanvas/Life-Refill/MainContent/btn-reload", "wait 3");
            Assert.Equal(livesAfter, LifeController.Instance.livesCount);
            Assert.Equal(coinsAfter, UserProfile.CurrencyBalance);
            Assert.Equal(livesAfter == 0, Flow.Shown("UICanvas/ShopScreen"));
        }
    }
}
