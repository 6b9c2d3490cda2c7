using System.Linq;
using System.Xml.Linq;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// The board: a level file the program reads (a server special level in the run's data folder), opened the way
    /// the map opens a level (the GamePlay screen spawns the board), played by swipes on its tiles.
    /// </summary>
    public class BoardTests
    {
        const int Level = 40; // past the tutorial levels
        const string Tiles = "UICanvas/GamePlay/GamePlayContent/GamePlay/Board/_BlockRoot/";
        const string Plain = "46,46,46,46,46";
        // Refills in a fixed order of two colours the boards don't use, so no refill lines up by chance.
        static readonly string Refills = string.Join(",", Enumerable.Repeat("5,6", 30));

        /// <summary>Writes level 40 (rows of BlockTag, rows of CandyTag, then the other elements) and opens it.</summary>
        static Run Open(string[] blocks, string[] candies, string rest)
        {
            // The objects an earlier run left are destroyed first, as the end of its process would: the engine's
            // reset marks only game objects destroyed, so their singletons would still count as alive.
            foreach (var g in Engine.RootObjects().ToList()) Object.DestroyImmediate(g);
            var run = new Run();
            run.Do("wait 2.5");
            var xml = "<Level><NoOfColors>4</NoOfColors><Star>50,100,150</Star><Mode>Moves</Mode>" + rest
                + string.Concat(blocks.Select(b => "<BlockTag>" + b + "</BlockTag>"))
                + string.Concat(candies.Select(c => "<CandyTag>" + c + "</CandyTag>")) + "<sCandy>" + Refills + "</sCandy></Level>";
            XMLParser.SaveXMLToPath(XDocument.Parse(xml), DataEncryptor.Encrypt("Level-" + Level + "_SPL.xml").Replace('/', '#'),
                XMLParser.PersistantDirectory.SpecialLevels.ToString(), true);
            UserProfile.SetCurrentLevel(Level);
            StackManager.instance.SpawnUIScreen("GamePlay", false, 0.1f, true); // as EpisodeScreen.StartGame does
            run.Do("wait 4");
            return run;
        }

        static Run Open(string[] candies, string rest = "<NoOfMoves>10</NoOfMoves><Objectives>True,False,False,False,False,False</Objectives><TargetScore>100000</TargetScore>")
            => Open(Enumerable.Repeat(Plain, candies.Length).ToArray(), candies, rest);

        static BlockManager Cell(int r, int c) => GamePlay.instance._BlockList[r][c];
        static void Swipe(Run run, int r1, int c1, int r2, int c2) => run.Do($"swipe {Tiles}{r1}_{c1} {Tiles}{r2}_{c2}", "wait 4");
        static string Sprite(BlockManager b) => b._Candy.GetComponent<tk2dSprite>().CurrentSprite.name;
        static bool ScreenShown(string name) => StackManager.instance.GameWindowStack.ToArray().Any(g => g != null && g.name == name && g.activeInHierarchy);

        // Boards with no line at the start; the bottom row keeps a move for after the swap, so the board never reshuffles.
        static readonly string[] Three = { "1,1,2,1,3", "2,3,4,2,4", "3,4,1,3,1", "4,1,3,4,2", "1,2,2,1,2" };

        [Fact]
        public void ReadLevelBuildsTheBoardItsFileDescribes()
        {
            using var run = Open(new[] { "46,46,46,46,46", "46,42,43,46,46", "46,46,0,46,46", "46,46,46,46,46" },
                new[] { "1,2,3,4,1", "2,3,4,1,2", "3,4,1,2,3", "4,1,2,3,4" },
                "<NoOfMoves>17</NoOfMoves><Objectives>False,True,False,False,False,False</Objectives>");
            var gp = GamePlay.instance;
            Assert.Equal((4, 5), (gp.TotalRowCount, gp.TotalColumnCount));
            Assert.Equal(new[] { 42, 43, 0 }, new[] { Cell(1, 1)._BlockType, Cell(1, 2)._BlockType, Cell(2, 2)._BlockType });
            Assert.Null(Cell(2, 2)._Candy);
            Assert.Equal("Candy_3,Candy_4,Candy_1", string.Join(",", new[] { Cell(0, 2), Cell(1, 2), Cell(3, 1) }.Select(b => b._Candy.name)));
            Assert.Equal(17, GamePlayUI.instance.moveCount);
            Assert.Contains("txt_moves (-100, 480) text=\"17\"", run.Screen("UICanvas/GamePlay/Top-Panel"));
            Assert.Equal(3, gp.jellyCounter); // the double jelly counts two
            Assert.Matches("txt-Count .* text=\"3\"", run.Screen("UICanvas/GamePlay/Top-Panel/Objective-Container/ObjJelly"));
        }

        [Fact]
        public void SwapWithNoMatchIsUndone()
        {
            using var run = Open(Three);
            GameObject a = Cell(2, 0)._Candy, b = Cell(2, 1)._Candy;
            Swipe(run, 2, 0, 2, 1);
            Assert.Same(a, Cell(2, 0)._Candy);
            Assert.Same(b, Cell(2, 1)._Candy);
            Assert.True(Vector2.Distance(Cell(2, 0)._Block.position, a.transform.position) < 0.01f);
            Assert.Equal(10, GamePlayUI.instance.moveCount);
            Assert.True(GamePlay.instance.canBeSwiped);
        }

        /// <summary>Three in a line clears; four makes a stripe along the swipe; an L or T a wrapper; five a colour bomb.</summary>
        [Theory]
        [InlineData("1,1,2,1,3|2,3,4,2,4|3,4,1,3,1|4,1,3,4,2|1,2,2,1,2", 0, 3, 3, null, null)]
        [InlineData("1,1,2,1,3|2,3,1,2,4|3,4,3,3,1|4,1,2,4,2|1,2,2,1,2", 1, 2, 4, "1", "Candy_1_Stripe_Up")]
        [InlineData("1,1,3,1,4|2,3,1,2,4|3,4,1,3,1|4,2,3,4,2|1,2,2,1,2", 0, 3, 5, "3", "Candy_1_Wrapper")]
        [InlineData("1,1,2,1,1|2,3,1,2,4|3,4,3,3,1|4,1,2,4,2|1,2,2,1,2", 1, 2, 5, "4", "butterflyMain")]
        public void MatchClearsAndMakesItsPiece(string board, int r2, int c2, int size, string pieceTag, string pieceSprite)
        {
            using var run = Open(board.Split('|'));
            int Ones() => GamePlay.instance._BlockList.SelectMany(r => r).Count(b => b._Candy != null && b._Candy.name.StartsWith("Candy_1"));
            int before = Ones();
            Swipe(run, 0, 2, r2, c2);
            var cells = GamePlay.instance._BlockList.SelectMany(r => r).ToList();
            var pieces = cells.Where(b => b._Candy.tag != "0").ToList();
            Assert.DoesNotContain(cells, b => b._Candy == null);
            Assert.Equal(9, GamePlayUI.instance.moveCount);
            Assert.True(GamePlay.instance.levelScore > 0);
            Assert.Equal(Mathf.Clamp01(GamePlay.instance.levelScore / 150f), GameObject.Find("UICanvas/GamePlay/Top-Panel/Score-Bar/fill").transform.localScale.x, 3); // the score bar, to the third star
            Assert.Equal(before - size + (pieceTag == null ? 0 : 1), Ones()); // the refills are of other colours
            if (pieceTag == null)
                Assert.Empty(pieces);
            else
            {
                var piece = Assert.Single(pieces);
                Assert.Equal(pieceTag, piece._Candy.tag);
                Assert.Equal(pieceSprite, Sprite(piece));
                Assert.StartsWith("Candy_1", piece._Candy.name);
            }
        }

        [Fact]
        public void CascadeDropsTheCandiesAboveAndRefillsWithNoHole()
        {
            using var run = Open(new[] { "1,2,3,4,1", "2,3,4,1,2", "3,4,1,2,3", "4,1,2,4,3", "1,3,2,1,4" });
            GameObject top = Cell(0, 2)._Candy, second = Cell(1, 2)._Candy;
            Swipe(run, 2, 2, 2, 3); // column 2 lines up 2,2,2 in rows 2 to 4
            Assert.Same(top, Cell(3, 2)._Candy);
            Assert.Same(second, Cell(4, 2)._Candy);
            foreach (var b in GamePlay.instance._BlockList.SelectMany(r => r))
            {
                Assert.NotNull(b._Candy);
                Assert.True(Vector2.Distance(b._Block.position, b._Candy.transform.position) < 0.01f);
            }
            Assert.Equal(new[] { "Candy_5", "Candy_6" }, new[] { Cell(0, 2), Cell(1, 2), Cell(2, 2) }.Select(b => b._Candy.name).Distinct().OrderBy(n => n));
        }

        const string Collect3 = "<Orders><No>0</No><Counts>{0}</Counts></Orders><Objectives>False,False,True,False,False,False</Objectives>";

        [Fact]
        public void MeetingTheObjectivesWinsAndSavesScoreAndStars()
        {
            using var run = Open(Enumerable.Repeat(Plain, 5).ToArray(), Three, "<NoOfMoves>5</NoOfMoves>" + string.Format(Collect3, 3));
            Swipe(run, 0, 2, 0, 3);
            run.Do("wait 20"); // the sugar crush's chain of specials takes longer on some boards
            var gp = GamePlay.instance;
            Assert.True(gp.gameComplete);
            Assert.True(ScreenShown("LevelComplete"));
            Assert.Contains("text=\"" + gp.levelScore + "\"", run.Screen("UICanvas/LevelComplete"));
            Assert.Equal(0, GamePlayUI.instance.moveCount); // the moves left went into the sugar crush
            int stars = new[] { 50, 100, 150 }.Count(s => gp.levelScore >= s);
            var saved = UserProfile.instance.GetLevelData(Level, string.Empty);
            Assert.Equal((gp.levelScore, stars, 4), (saved.LevelScore, saved.LevelStar, saved.RemainingMoves));
        }

        [Fact]
        public void RunningOutOfMovesOpensTheRescue()
        {
            using var run = Open(Enumerable.Repeat(Plain, 5).ToArray(), Three, "<NoOfMoves>1</NoOfMoves>" + string.Format(Collect3, 10));
            Swipe(run, 0, 2, 0, 3);
            run.Do("wait 3");
            Assert.True(GamePlay.instance.gameOver);
            Assert.False(GamePlay.instance.gameComplete);
            Assert.True(ScreenShown("Rescue"));
            Assert.False(ScreenShown("LevelComplete"));
        }
        [Fact]
        public void GiftOpensIntoItsPowerAndLockBlastsWhenTheirCountsRunOut()
        {
            // Row 0 lines up a gift, a key and a candy of colour 1; the lock of colour 1 waits for one key.
            using var run = Open(new[] { "28,42,2,1,3", "2,3,4,2,4", "35,4,1,3,1", "4,1,3,4,2", "1,2,2,1,2" },
                "<NoOfMoves>10</NoOfMoves><Objectives>True,False,False,False,False,False</Objectives><TargetScore>100000</TargetScore>"
                + "<MultiMatch>1</MultiMatch><LockCounter>1</LockCounter><SurprisePowerList>3</SurprisePowerList><SurprisePowerProb>100</SurprisePowerProb>");
            Assert.Equal(new[] { "12", "14", "15" }, new[] { Cell(0, 0), Cell(0, 1), Cell(2, 0) }.Select(b => b._Candy.tag));
            Swipe(run, 0, 2, 0, 3);
            var tags = GamePlay.instance._BlockList.SelectMany(r => r).Where(b => b._Candy.tag != "0").Select(b => b._Candy.tag + " " + b._Candy.name);
            Assert.Equal(new[] { "3 Candy_1" }, tags);
            Assert.DoesNotContain(GamePlay.instance._BlockList.SelectMany(r => r), b => b._Candy == null);
        }

        [Fact]
        public void FromTopDropsItsPieceEveryIntervalMoves()
        {
            using var run = Open(Enumerable.Repeat(Plain, 5).ToArray(), Three,
                "<NoOfMoves>10</NoOfMoves><Objectives>True,False,False,False,False,False</Objectives><TargetScore>100000</TargetScore>"
                + "<FromTop><No>8</No><Counts>1</Counts><Interval>2</Interval></FromTop><BombCounter>9</BombCounter>");
            int Bombs() => GamePlay.instance._BlockList.SelectMany(r => r).Count(b => b._Candy.tag == "5");
            Swipe(run, 0, 2, 0, 3);
            Assert.Equal(0, Bombs());
            Swipe(run, 4, 3, 4, 4);
            Assert.Equal(1, Bombs());
        }

        [Fact]
        public void BombGoingOffEndsTheLevelOnceAndNotAgainAfterTheRescue()
        {
            var board = Three.ToArray();
            board[3] = "4,1,3,16,2"; // a bomb in row 3
            using var run = Open(Enumerable.Repeat(Plain, 5).ToArray(), board,
                "<NoOfMoves>5</NoOfMoves><BombCounter>1</BombCounter>" + string.Format(Collect3, 10));
            Swipe(run, 0, 2, 0, 3);
            run.Do("wait 2");
            Assert.True(GamePlay.instance.gameOver);
            Assert.Equal(4, GamePlayUI.instance.moveCount);
            Assert.True(ScreenShown("Rescue"));
            UserProfile.AddCurrency(100, true, "Free");
            run.Do("tap UICanvas/Rescue/MainContent/btn-playon", "wait 3");
            Assert.False(ScreenShown("Rescue"));
            Assert.False(GamePlay.instance.gameOver);
            Swipe(run, 4, 3, 4, 4);
            run.Do("wait 2");
            Assert.False(GamePlay.instance.gameOver);
            Assert.False(ScreenShown("Rescue"));
            Assert.DoesNotContain(GamePlay.instance._BlockList.SelectMany(r => r), b => b._Candy.tag == "5");
        }
    }
}
