/*
 * Builds a complete match-3 board from one level XML document inside the ReadLevel coroutine of
 * the partial GameProcess class. It first logs one-time level-start events, then picks where the
 * XML comes from: files under persistentDataPath, bundled Resources, a per-user server path or a
 * tournament folder. It reads the level settings into fields of ccms, GamePlayUI.instance,
 * GamePlay.instance and this class, and uses the CandyTag grid to choose the colour set and fill
 * the candy stock. It then walks the BlockTag grid to create one Block object and BlockManager per
 * cell, row by row, into ccms._BlockList. Every later pass indexes that list as [row][column] to
 * decorate candies, attach ring and princess shapes, and build objective panels, sticks,
 * background tiles, borders, exits and teleports, before it starts movingRowAnimation and
 * activates gameBoard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DG.Tweening;
using UnityEngine;

using UnityEngine.UI;

using Random = UnityEngine.Random;

public partial class GameProcess : MonoBehaviour
{
    #region Read Level
    /// <summary>
    /// Runs as a coroutine, but its only yield is at the very end, so the whole board is built
    /// within the call that starts it and no frame passes in between. It only appends to fields
    /// such as candy1–candy7, sameCandy, ColorComb, ColorCombProb, flipShapeX and the many ccms
    /// lists, and never clears them, so anything they already hold stays in front of the new
    /// entries.
    /// </summary>
    IEnumerator ReadLevel()
    {

        // Start events are logged only for players whose newUser preference is exactly 1; for
        // every other value, including the -1 default when the key is missing, this whole block is
        // skipped.
        if (PlayerPrefs.GetInt("newUser", -1) == 1)
        {
            if (UserProfile.CurrentLevel <= 100)
            {
                // The loggedStartSP<level> preference makes each level's start event fire once per
                // device: it is set to 1 before logging, so a replay of level 5 finds 1 and logs
                // nothing.
                if (PlayerPrefs.GetInt("loggedStartSP" + UserProfile.CurrentLevel, 0) == 0)
                {
                    PlayerPrefs.SetInt("loggedStartSP" + UserProfile.CurrentLevel, 1);
                    // Levels 1 and 7 also log a tutorial-start event, and this happens before the
                    // generic per-level event, which every level up to 100 logs, for example
                    // SP_Level_12_Start.
                    if (UserProfile.CurrentLevel == 1)
                    {
                        FlurryController.instance.LogFlurryEvent("SP_Tutorial_Start_1", string.Empty, string.Empty);
                    }
                    else if (UserProfile.CurrentLevel == 7)
                    {
                        FlurryController.instance.LogFlurryEvent("SP_Tutorial_Start_2", string.Empty, string.Empty);
                    }
                    FlurryController.instance.LogFlurryEvent("SP_Level_" + UserProfile.CurrentLevel + "_Start", string.Empty, string.Empty);
                }

            }
            else
            {
                // Above level 100 the same once-per-level guard and key are used, but the event
                // goes through GoogleAnalyticsManager with a value of 1 instead of
                // FlurryController.
                if (PlayerPrefs.GetInt("loggedStartSP" + UserProfile.CurrentLevel, 0) == 0)
                {
                    PlayerPrefs.SetInt("loggedStartSP" + UserProfile.CurrentLevel, 1);
                    GoogleAnalyticsManager.instance.GoogleAnalyticsLogEvents("SP_Level_" + UserProfile.CurrentLevel + "_Start", string.Empty, string.Empty, 1);
                }
            }

            // A remainder of 1 marks the first level of an episode. With EpisodeTotalLevels 20,
            // level 21 gives 21 % 20 = 1, and the episode is CeilToInt(21 / 20f) = 2, so
            // SP_Episode_2_Start is logged once.
            if (UserProfile.CurrentLevel % UserProfile.EpisodeTotalLevels == 1)
            {
                int episode = Mathf.CeilToInt(UserProfile.CurrentLevel / (float)UserProfile.EpisodeTotalLevels);
                // Episode starts have their own loggedStartEpisodeSP<episode> key, so replaying
                // the first level of an episode does not log the episode again.
                if (PlayerPrefs.GetInt("loggedStartEpisodeSP" + episode, 0) == 0)
                {
                    PlayerPrefs.SetInt("loggedStartEpisodeSP" + episode, 1);
                    FlurryController.instance.LogFlurryEvent("SP_Episode_" + episode + "_Start", string.Empty, string.Empty);
                }
            }
        }

        bool loadAlternate = false;

        // StartLevelTimer is called with the level number before any level data is read or any
        // board object is created.
        ServerDataManager.instance.StartLevelTimer(UserProfile.CurrentLevel);


        // The empty document is only a starting value; each branch below replaces it with a loaded
        // or parsed one before any element is read.
        XDocument xDoc = new XDocument();
        // An empty special-theme string means a normal level. Any other value sends loading to the
        // tournament branch further down, which reads from a tournament folder in Resources
        // instead.
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
        {
            // GameEditor.localPath and GameEditor.withCreator choose the source: raw files under
            // Application.persistentDataPath, bundled Resources with a server special-level
            // override, or, when localPath is off, Resources or a per-user folder on
            // ServerSettings.Host.
            if (GameEditor.localPath)
            {
                if (GameEditor.withCreator)
                {
                    if (loadAlternate)
                    {

                        // Creator mode reads the XML file straight from persistentDataPath, named
                        // Level-N.xml, or Level-N_1.xml for the alternate variant.
                        xDoc = XDocument.Load((Application.persistentDataPath + "/Level-" + UserProfile.CurrentLevel + "_1.xml").ToString());
                    }
                    else
                    {
                        xDoc = XDocument.Load((Application.persistentDataPath + "/Level-" + UserProfile.CurrentLevel + ".xml").ToString());
                    }
                }
                else
                {
                    // LevelLoader decides which variant of the bundled level to read: Regular uses
                    // Level-N, Alternate Level-N_1, MediumPlus Level-N_MP and SuperEasy
                    // Level-N_SP. Any other type keeps the Level-N default set on the next line.
                    LevelType levelType = LevelLoader.instance.GetLevelType(UserProfile.CurrentLevel);
                    string levelfilename = "Level-" + UserProfile.CurrentLevel.ToString();
                    switch (levelType)
                    {
                        case LevelType.Regular:
                            levelfilename = "Level-" + UserProfile.CurrentLevel.ToString();
                            break;
                        case LevelType.Alternate:
                            levelfilename = "Level-" + UserProfile.CurrentLevel.ToString() + "_1";
                            break;
                        case LevelType.MediumPlus:
                            levelfilename = "Level-" + UserProfile.CurrentLevel.ToString() + "_MP";
                            break;
                        case LevelType.SuperEasy:
                            levelfilename = "Level-" + UserProfile.CurrentLevel.ToString() + "_SP";
                            break;
                    }

                    // A level stored in the special-levels directory as Level-N_SPL takes priority
                    // over the bundled file. When CheckIfLevelExists returns a document, the level
                    // is marked Special and Server_Special, and the variant name chosen above is
                    // not used at all.
                    xDoc = UserProfile.instance.CheckIfLevelExists("Level-" + UserProfile.CurrentLevel.ToString() + "_SPL", XMLParser.PersistantDirectory.SpecialLevels.ToString());
                    if (xDoc != null)
                    {
                        GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.Special;
                        GamePlayUI.instance.levelType = "Server_Special";
                    }
                    else
                    {
                        GamePlayUI.instance.levelType = "Regular";
                        // Otherwise the bundled text asset under Resources/Xmls/Levels is parsed;
                        // Resources.Load returns a TextAsset, and its ToString yields the file
                        // text.
                        xDoc = XDocument.Parse(Resources.Load("Xmls/Levels/" + levelfilename).ToString());
                    }
                }

            }
            else
            {
                // The user name Res reads levels from Resources; every other value of
                // Constants.currentUser becomes a folder name under the creators' testing path on
                // the server.
                if (Constants.currentUser.Equals("Res"))
                {
                    Debug.LogError("Res load if");
                    if (loadAlternate)
                    {
                        // If the _1 variant is missing from Resources, the plain Level-N file is
                        // parsed instead and loadAlternate is cleared, so the alternate flag below
                        // stays off.
                        if (Resources.Load("Xmls/Levels/Level-" + UserProfile.CurrentLevel + "_1") != null)
                        {
                            xDoc = XDocument.Parse(Resources.Load("Xmls/Levels/Level-" + UserProfile.CurrentLevel + "_1").ToString());
                        }
                        else
                        {
                            loadAlternate = false;
                            xDoc = XDocument.Parse(Resources.Load("Xmls/Levels/Level-" + UserProfile.CurrentLevel).ToString());
                        }
                    }
                    else
                    {
                        xDoc = XDocument.Parse(Resources.Load("Xmls/Levels/Level-" + UserProfile.CurrentLevel).ToString());
                    }
                }
                else
                {
                    Debug.LogError("Res load else");
                    if (loadAlternate)
                    {
                        // XDocument.Load accepts a URI, so in this branch the XML is fetched from
                        // ServerSettings.Host; the _1 suffix again selects the alternate file.
                        xDoc = XDocument.Load((ServerSettings.Host + "/and-apk/Unity/Match3CristmasLevels/creatorsTestingLevels/" + Constants.currentUser + "/Levels/Level-" + UserProfile.CurrentLevel + "_1.xml").ToString());
                    }
                    else
                    {
                        xDoc = XDocument.Load((ServerSettings.Host + "/and-apk/Unity/Match3CristmasLevels/creatorsTestingLevels/" + Constants.currentUser + "/Levels/Level-" + UserProfile.CurrentLevel + ".xml").ToString());
                    }
                }
            }

            // loadAlternate is still true here only when an alternate file was actually read; that
            // sets ccms.alternateLevelLoaded and logs one Alternate_Levels event carrying the
            // level number.
            if (loadAlternate)
            {
                ccms.alternateLevelLoaded = true;
                FlurryController.instance.LogFlurryEvent("Alternate_Levels", "1_Alternate_Levels_Loaded", UserProfile.CurrentLevel.ToString());
            }
        }
        else
        {
            // Tournament levels: RandomlevelDetails may remap the level number. An entry 3 → 17
            // makes level 3 read Level-17; without an entry the current level number is used as it
            // is.
            int level = UserProfile.CurrentLevel;
            if (Singleton<TournamentManager>.Instance.RandomlevelDetails.Count > 0)
                if (Singleton<TournamentManager>.Instance.RandomlevelDetails.ContainsKey(level))
                    level = Singleton<TournamentManager>.Instance.RandomlevelDetails[level];
            // The folder is Level5 when the running theme equals the name of
            // TournamentTypes.Level_5, otherwise Level10, followed by the tournament's levelSlot,
            // so a path can look like Xmls/Levels/Level10_2/Level-17.
            string filename = (UserProfile.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_5.ToString() ? "Level5" : "Level10") + "_" + Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.levelSlot;
            xDoc = XDocument.Parse(Resources.Load("Xmls/Levels/" + filename + "/" + "Level-" + level).ToString());
        }



        // Set when the level uses candy bags, either as FromTop ids 45–51 (only when a Counter
        // element exists) or as CandyTag codes 96–102; near the end it decides whether
        // candyBagTeleport objects are built.
        bool candyBagUsed = false;
        // These LINQ queries are lazy, so each Count or ElementAt call walks the document again.
        IEnumerable<XElement> BlockNodeList_xDoc = from BlockNodeList in xDoc.Descendants("BlockTag") select BlockNodeList;
        IEnumerable<XElement> CandyNodeList_xDoc = from CandyNodeList in xDoc.Descendants("CandyTag") select CandyNodeList;
        IEnumerable<XElement> StaticCandyNodeList_xDoc = from StaticCandyNodeList in xDoc.Descendants("sCandy") select StaticCandyNodeList;

        // Each BlockTag element is one board row. The column count comes from the first row alone,
        // so every row is expected to list the same number of comma-separated cells.
        ccms.TotalRowCount = BlockNodeList_xDoc.Count();
        ccms.TotalColumnCount = (BlockNodeList_xDoc.ElementAt(0).Value.ToString().Split(',')).Length;


        // Boards with 9 or more rows or columns shrink to 0.87, boards with 8 columns and fewer
        // than 9 rows to 0.95, and all smaller boards stay at scale 1. A board of 7 columns and 9
        // rows therefore gets 0.87.
        if (ccms.TotalColumnCount >= 9 || ccms.TotalRowCount >= 9)
        {
            transform.localScale = new Vector3(0.87f, 0.87f, 1f);
        }
        else if (ccms.TotalColumnCount >= 8)
        {
            transform.localScale = new Vector3(0.95f, 0.95f, 1f);
        }
        else
        {
            transform.localScale = Vector3.one;
        }



        // NoOfColors fixes how many distinct candy colours the stock may use; later it is compared
        // with ColorComb.Count to decide how many extra colours to draw.
        TotalColors = int.Parse(xDoc.Root.Element("NoOfColors").Value);//TotalColors
        // Star holds the score thresholds as a comma list of integers; zeros are replaced by
        // defaults further down, where indexes 0–2 are read, so at least three entries are needed.
        ccms.starTarget = xDoc.Root.Element("Star").Value.Split(',').Select(int.Parse).ToArray();
        ccms.mode = xDoc.Root.Element("Mode").Value.ToString();
        // Moves mode counts down the moves read from NoOfMoves and clears the isExtraMovesClaimed
        // preference for the new attempt. Any other mode text is treated as timed and reads
        // TotalTime. Both paths show the starting value through updateMovesCountText.
        if (ccms.mode.Equals("Moves"))
        {
            GamePlayUI.instance.moveCount = GamePlayUI.instance.totalMoves = int.Parse(xDoc.Root.Element("NoOfMoves").Value);
            PlayerPrefs.SetInt("isExtraMovesClaimed", 0);
            ccms.updateMovesCountText(GamePlayUI.instance.moveCount, false);
        }
        else
        {
            ccms.timeCounter = int.Parse(xDoc.Root.Element("TotalTime").Value);
            ccms.updateMovesCountText(ccms.timeCounter, false);
        }


        // Objectives is a comma list of true/false flags read by position: 0 target score, 1 the
        // jelly panel, 2 orders, 3 the stone panel, 4 princess pieces and 5 ingredients, as used
        // below. Indexes 0–2 are read without a length check; 3–5 are guarded by Length tests.
        ccms.objectives = xDoc.Root.Element("Objectives").Value.Split(',').Select(bool.Parse).ToArray();

        if (ccms.objectives[0])
        {
            // TargetScore is only read, and is then required, when flag 0 is true.
            ccms.targetScore = int.Parse(xDoc.Root.Element("TargetScore").Value);
        }

        if (ccms.objectives.Length > 5)
        {
            if (ccms.objectives[5])
            {
                // The ingredient total is only read when a sixth flag exists and is true; it later
                // seeds ingCounter and the fish panel.
                ccms.totalIng = int.Parse(xDoc.Root.Element("Ingredient").Value);
            }
        }

        // Orders hold parallel lists: No gives order ids and Counts the amount for the id at the
        // same position. The arrays are turned into new lists, replacing any earlier orderNo and
        // orderCounts.
        if (ccms.objectives[2])
        {
            ccms.orderNo = xDoc.Root.Element("Orders").Element("No").Value.Split(',').Select(int.Parse).ToArray().ToList();
            ccms.orderCounts = xDoc.Root.Element("Orders").Element("Counts").Value.Split(',').Select(int.Parse).ToArray().ToList();
            var Prob = xDoc.Root.Element("Orders").Element("Prob");
            // Prob is optional. When present, orderProb[i] becomes the weight of order i's colour
            // in the colour setup below; orders beyond its length fall back to an even share.
            if (Prob != null)
                orderProb = Prob.Value.Split(',').Select(float.Parse).ToArray().ToList();
        }


        // Ring data comes as four parallel comma lists indexed by ring: start row (RingBlockX),
        // start column (RingBlockY), row count or coded shape id (RingSizeRow) and column count
        // (RingSizeCol). Absent elements leave the current field values as they are.
        if (xDoc.Root.Element("RingBlockX") != null)
        {
            ringggX = xDoc.Root.Element("RingBlockX").Value.Split(',').Select(int.Parse).ToArray().ToList();
        }

        if (xDoc.Root.Element("RingBlockY") != null)
        {
            ringggY = xDoc.Root.Element("RingBlockY").Value.Split(',').Select(int.Parse).ToArray().ToList();
        }

        if (xDoc.Root.Element("RingSizeRow") != null)
        {
            ringggShapeIds = xDoc.Root.Element("RingSizeRow").Value.Split(',').Select(int.Parse).ToArray().ToList();
        }

        if (xDoc.Root.Element("RingSizeCol") != null)
        {
            ringggCol = xDoc.Root.Element("RingSizeCol").Value.Split(',').Select(int.Parse).ToArray().ToList();
        }

        // Princess data uses the same four-list layout as rings and is only read when flag 4
        // exists and is true; then all four lists are required.
        if (ccms.objectives.Length > 4)
        {
            if (ccms.objectives[4])
            {
                princessX = xDoc.Root.Element("PrincessBlockX").Value.Split(',').Select(int.Parse).ToArray().ToList();
                princessY = xDoc.Root.Element("PrincessBlockY").Value.Split(',').Select(int.Parse).ToArray().ToList();
                princessShapeIds = xDoc.Root.Element("PrincessSizeRow").Value.Split(',').Select(int.Parse).ToArray().ToList();
                princessCol = xDoc.Root.Element("PrincessSizeCol").Value.Split(',').Select(int.Parse).ToArray().ToList();

                XElement princessFlip = xDoc.Root.Element("PrincessFlip");
                // Without PrincessFlip, one false entry is added per PrincessBlockX entry, so
                // flipShapeX stays index-aligned with the other princess lists.
                if (princessFlip != null)
                {
                    flipShapeX = xDoc.Root.Element("PrincessFlip").Value.Split(',').Select(bool.Parse).ToArray().ToList();
                }
                else
                {
                    for (int i = 0; i < princessX.Count; i++)
                    {
                        flipShapeX.Add(false);
                    }
                }

                // FillPrincess and DoubleLayer are required once objective 4 is set. DoubleLayer
                // decides which block case princess cells use in the block pass: 29 when true, 35
                // otherwise.
                ccms.fillPrincess = Convert.ToBoolean(xDoc.Root.Element("FillPrincess").Value);
                doubleLayerPrincess = Convert.ToBoolean(xDoc.Root.Element("DoubleLayer").Value);

                // isPrincessObjective only changes when IsPrincessObj exists. It later decides
                // whether the princess panel and birdSound object are created and whether
                // objective flag 4 stays set.
                XElement IsPrincessObjElem = xDoc.Root.Element("IsPrincessObj");
                if (IsPrincessObjElem != null)
                {
                    isPrincessObjective = Convert.ToBoolean(IsPrincessObjElem.Value);
                }
            }
        }


        XElement levelAuthor = xDoc.Root.Element("Author");
        if (levelAuthor != null)
        {

        }


        // FromTop describes what drops in from the top: ids in No and amounts in Counts are parsed
        // as integers, while Interval is kept as raw strings.
        XElement FromTop = xDoc.Root.Element("FromTop");
        if (FromTop != null)
        {
            ccms.topNo = xDoc.Root.Element("FromTop").Element("No").Value.Split(',').Select(int.Parse).ToArray().ToList();
            ccms.topCounts = xDoc.Root.Element("FromTop").Element("Counts").Value.Split(',').Select(int.Parse).ToArray().ToList();
            ccms.topInterval = xDoc.Root.Element("FromTop").Element("Interval").Value.Split(',').Select(s => s).ToArray().ToList();

            // With a Counter element, ids 12–25 are collected in topCounterId and ids 45–51 mark
            // the level as using candy bags; ids outside both ranges are ignored here. Counter
            // values are then stored as raw strings.
            XElement topCounter = xDoc.Root.Element("FromTop").Element("Counter");
            if (topCounter != null)
            {
                foreach (int item in ccms.topNo)
                {
                    if (item >= 12 && item <= 25)
                    {
                        ccms.topCounterId.Add(item);
                    }
                    else if (item >= 45 && item <= 51)
                    {
                        candyBagUsed = true;
                    }
                }

                ccms.topCounter = xDoc.Root.Element("FromTop").Element("Counter").Value.Split(',').Select(s => s).ToArray().ToList();
            }
        }

        // SwipeRow and SwipeCol each hold three parallel integer lists: the row or column index, a
        // direction and an interval. Direction 0 or non-zero later picks the scan order when the
        // lighting markers are placed.
        if (xDoc.Root.Element("SwipeRow") != null)
        {
            ccms.swipeRowId = xDoc.Root.Element("SwipeRow").Element("RowId").Value.Split(',').Select(int.Parse).ToArray().ToList();
            ccms.swipeRowDirection = xDoc.Root.Element("SwipeRow").Element("Direction").Value.Split(',').Select(int.Parse).ToArray().ToList();
            ccms.swipeRowInterval = xDoc.Root.Element("SwipeRow").Element("Interval").Value.Split(',').Select(int.Parse).ToArray().ToList();
        }

        if (xDoc.Root.Element("SwipeCol") != null)
        {
            ccms.swipeColId = xDoc.Root.Element("SwipeCol").Element("ColId").Value.Split(',').Select(int.Parse).ToArray().ToList();
            ccms.swipeColDirection = xDoc.Root.Element("SwipeCol").Element("Direction").Value.Split(',').Select(int.Parse).ToArray().ToList();
            ccms.swipeColInterval = xDoc.Root.Element("SwipeCol").Element("Interval").Value.Split(',').Select(int.Parse).ToArray().ToList();
        }

        // SwipeMode, when present, is parsed into ccms.MovingMode; when absent, MovingMode keeps
        // whatever value it already has.
        XElement swipeMode = xDoc.Root.Element("SwipeMode");
        if (swipeMode != null)
        {
            ccms.MovingMode = int.Parse(swipeMode.Value.ToString());
        }

        // RocketDir is an optional comma list of integers stored in ccms.RocketDirList.
        XElement RocketDir = xDoc.Root.Element("RocketDir");
        if (RocketDir != null)
        {
            ccms.RocketDirList = RocketDir.Value.Split(',').Select(int.Parse).ToArray().ToList(); ;

        }

        // BombCounter and RockCounter fall back to 0 when absent, unlike the bug, spider and
        // bubble-fish settings below, which keep their current values.
        XElement bombcounter = xDoc.Root.Element("BombCounter");
        if (bombcounter != null)
        {
            ccms.bombMoves = int.Parse(bombcounter.Value.ToString());
        }
        else
        {
            ccms.bombMoves = 0;
        }

        // The move intervals for the positive and negative bug kinds are each optional and parsed
        // as plain integers.
        var posBugMoveNode = xDoc.Root.Element("posBugMove");
        if (posBugMoveNode != null)
        {
            ccms.posBugInterval = int.Parse(posBugMoveNode.Value);
        }

        var negBugMoveNode = xDoc.Root.Element("negBugMove");
        if (negBugMoveNode != null)
        {
            ccms.negBugInterval = int.Parse(negBugMoveNode.Value);
        }

        // topSpiderInterval and topSpiderAddMove are only read when topSpiderCounter exists.
        // topSpiderAddMove is written to both topSpiderAddCounter and topSpiderAddMove, so both
        // start at the same value.
        var topSpiderNode = xDoc.Root.Element("topSpiderCounter");
        if (topSpiderNode != null)
        {
            ccms.topSpiderCounter = int.Parse(topSpiderNode.Value);

            var topSpiderIntervalNode = xDoc.Root.Element("topSpiderInterval");
            if (topSpiderIntervalNode != null)
            {
                ccms.topSpiderInterval = int.Parse(topSpiderIntervalNode.Value);
            }

            var topSpiderAddMoveNode = xDoc.Root.Element("topSpiderAddMove");
            if (topSpiderAddMoveNode != null)
            {
                ccms.topSpiderAddCounter = ccms.topSpiderAddMove = int.Parse(topSpiderAddMoveNode.Value);
            }
        }

        // spiderBugMove sets spiderInterval independently of the top-spider settings above.
        var spiderMoveNode = xDoc.Root.Element("spiderBugMove");
        if (spiderMoveNode != null)
        {
            ccms.spiderInterval = int.Parse(spiderMoveNode.Value);
        }

        // The bubble-fish settings follow the same shape as the spider ones: interval and add-move
        // are only read when topBubbleFishCounter exists, and the add-move value seeds both
        // fields.
        var topBubbleFishNode = xDoc.Root.Element("topBubbleFishCounter");
        if (topBubbleFishNode != null)
        {
            ccms.topBubbleFishCounter = int.Parse(topBubbleFishNode.Value);

            var topBubbleFishIntervalNode = xDoc.Root.Element("topBubbleFishInterval");
            if (topBubbleFishIntervalNode != null)
            {
                ccms.topBubbleFishInterval = int.Parse(topBubbleFishIntervalNode.Value);
            }

            var topBubbleFishAddMoveNode = xDoc.Root.Element("topBubbleFishAddMove");
            if (topBubbleFishAddMoveNode != null)
            {
                ccms.topBubbleFishAddCounter = ccms.topBubbleFishAddMove = int.Parse(topBubbleFishAddMoveNode.Value);
            }
        }

        var bubbleFishMoveNode = xDoc.Root.Element("bubbleFishMove");
        if (bubbleFishMoveNode != null)
        {
            ccms.bubbleFishInterval = int.Parse(bubbleFishMoveNode.Value);
        }

        // A missing RockCounter resets rockInterval to 0.
        XElement rockCounter = xDoc.Root.Element("RockCounter");
        if (rockCounter != null)
        {
            ccms.rockInterval = int.Parse(rockCounter.Value.ToString());
        }
        else
        {
            ccms.rockInterval = 0;
        }

        // Extra time and extra moves are kept as the raw element text and are not parsed here.
        XElement TimeAddValue = xDoc.Root.Element("TimeAddValue");
        if (TimeAddValue != null)
        {
            ccms.extraTime = TimeAddValue.Value.ToString();
        }

        XElement MoveAddValue = xDoc.Root.Element("MoveAddValue");
        if (MoveAddValue != null)
        {
            ccms.extraMove = MoveAddValue.Value.ToString();
        }


        // A zero threshold means unset, so each star falls back to 10000, 30000 or 50000. Star
        // 0,25000,0 becomes 10000,25000,50000.
        ccms.starTarget[0] = ccms.starTarget[0] == 0 ? 10000 : ccms.starTarget[0];
        ccms.starTarget[1] = ccms.starTarget[1] == 0 ? 30000 : ccms.starTarget[1];
        ccms.starTarget[2] = ccms.starTarget[2] == 0 ? 50000 : ccms.starTarget[2];

        // CalculatedFirstPoint receives the board size before any block is placed; the block pass
        // then moves ObjectMovePosition_X and ObjectMovePosition_Y on from the values they hold.
        CalculatedFirstPoint(ccms.TotalColumnCount, ccms.TotalRowCount);
        GameObject Block = null;
        GameObject Candy = null;


        // Reused for every cell: each block-pass iteration stores the new block's Jelly_Inner and
        // Jelly_Outer sprites in these two variables.
        tk2dSprite BlockInnerSprite = null;
        tk2dSprite BlockOuterSprite = null; ;

        // RowID is reused for the first CandyTag pass, the block pass and the last CandyTag pass,
        // and is reset before the later two. index walks RandomCandySeed once per block cell.
        int RowID = 0;
        int index = 0;
        int CandyType = 0;

        // These count CandyTag codes 35–41, 21–27 and 28–34 respectively; each count sizes the
        // LockCounter, ColorBlast and MultiMatch lists below.
        int lockCandyCount = 0;
        int cbCandyCount = 0;
        int mmCandyCount = 0;

        // StockCandyPosition is the spot where GenerateGarbaseCandy and GenerateStaticCandy place
        // stock candies. Candy is only passed along and is never assigned in this method.
        Vector3 CandyBaseScale = new Vector3(1, 1, 1);
        Vector3 StockCandyPosition = new Vector3(-3.8f, -5.4f, 0);


        // First CandyTag pass: records every coloured cell by row-major index, TotalColumnCount *
        // RowID + ColumnID. With 9 columns, row 2 column 3 gives 9*2 + (3+1) - 1 = 21.
        foreach (XElement CandyNodeList in xDoc.Descendants("CandyTag"))
        {
            string[] stringList = CandyNodeList.Value.Split(',');
            int ColumnID = 0;

            foreach (string Type in stringList)
            {
                CandyType = int.Parse((Type).ToString());
                // Each colour list collects its base code plus a family of codes; colour 1 takes
                // 1, 42, 55–57, 76, 83 and 96, and colours 2–7 use the same codes shifted. Codes
                // 21–41 also feed the colour lists but additionally bump one counter. Unlisted
                // codes add nothing.
                switch (CandyType)
                {
                    case 42:
                    case 55:
                    case 56:
                    case 57:
                    case 76:
                    case 83:
                    case 96:
                    case 1:
                        candy1.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        break;
                    case 43:
                    case 58:
                    case 59:
                    case 60:
                    case 77:
                    case 84:
                    case 97:
                    case 2:
                        candy2.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        break;
                    case 44:
                    case 61:
                    case 62:
                    case 63:
                    case 78:
                    case 85:
                    case 98:
                    case 3:
                        candy3.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        break;
                    case 45:
                    case 64:
                    case 65:
                    case 66:
                    case 79:
                    case 86:
                    case 99:
                    case 4:
                        candy4.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        break;
                    case 46:
                    case 67:
                    case 68:
                    case 69:
                    case 80:
                    case 87:
                    case 100:
                    case 5:
                        candy5.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        break;
                    case 47:
                    case 70:
                    case 71:
                    case 72:
                    case 81:
                    case 88:
                    case 101:
                    case 6:
                        candy6.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        break;
                    case 48:
                    case 73:
                    case 74:
                    case 75:
                    case 82:
                    case 89:
                    case 102:
                    case 7:
                        candy7.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        break;
                    // Code 19 is the only one routed to sameCandy and gets no colour list.
                    case 19:
                        sameCandy.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        break;
                    // Codes 21–27 give colours 1–7 and count toward cbCandyCount, which later
                    // sizes the ColorBlast list.
                    case 21:
                        candy1.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        cbCandyCount++;
                        break;
                    case 22:
                        candy2.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        cbCandyCount++;
                        break;
                    case 23:
                        candy3.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        cbCandyCount++;
                        break;
                    case 24:
                        candy4.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        cbCandyCount++;
                        break;
                    case 25:
                        candy5.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        cbCandyCount++;
                        break;
                    case 26:
                        candy6.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        cbCandyCount++;
                        break;
                    case 27:
                        candy7.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        cbCandyCount++;
                        break;
                    // Codes 28–34 give colours 1–7 and count toward mmCandyCount for the
                    // MultiMatch list.
                    case 28:
                        candy1.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        mmCandyCount++;
                        break;
                    case 29:
                        candy2.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        mmCandyCount++;
                        break;
                    case 30:
                        candy3.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        mmCandyCount++;
                        break;
                    case 31:
                        candy4.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        mmCandyCount++;
                        break;
                    case 32:
                        candy5.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        mmCandyCount++;
                        break;
                    case 33:
                        candy6.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        mmCandyCount++;
                        break;
                    case 34:
                        candy7.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        mmCandyCount++;
                        break;
                    // Codes 35–41 give colours 1–7 and count toward lockCandyCount, matched with
                    // LockCounter entries below.
                    case 35:
                        candy1.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        lockCandyCount++;
                        break;
                    case 36:
                        candy2.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        lockCandyCount++;
                        break;
                    case 37:
                        candy3.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        lockCandyCount++;
                        break;
                    case 38:
                        candy4.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        lockCandyCount++;
                        break;
                    case 39:
                        candy5.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        lockCandyCount++;
                        break;
                    case 40:
                        candy6.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        lockCandyCount++;
                        break;
                    case 41:
                        candy7.Add(ccms.TotalColumnCount * RowID + (ColumnID + 1) - 1);
                        lockCandyCount++;
                        break;
                }
                // ColumnID advances for every cell, including skipped codes, so the indexes stay
                // aligned with the grid.
                ColumnID++;
            }
            RowID++;
        }


        // Lock counters give one value per locked candy in grid order. Missing entries default to
        // 1 and extra entries are ignored; with 3 locked candies and LockCounter 2,4 the list
        // becomes 2, 4, 1. Without the element no values are added at all.
        XElement LockCounter = xDoc.Root.Element("LockCounter");
        if (LockCounter != null)
        {
            string[] LockCounterList = LockCounter.Value.Split(',');
            for (int j = 0; j < lockCandyCount; j++)
            {
                if (LockCounterList.Count() > j)
                    ccms.LockCountList.Add(int.Parse(LockCounterList[j]));
                else
                    ccms.LockCountList.Add(1);
            }
        }

        // ColorBlast follows the same pattern, one value per code 21–27 in the grid, but missing
        // entries default to 5.
        XElement ColorBlast = xDoc.Root.Element("ColorBlast");
        if (ColorBlast != null)
        {
            string[] ColorBlastList = ColorBlast.Value.Split(',');
            for (int j = 0; j < cbCandyCount; j++)
            {
                if (ColorBlastList.Count() > j)
                    ccms.ColorBlastCountList.Add(int.Parse(ColorBlastList[j]));
                else
                    ccms.ColorBlastCountList.Add(5);
            }
        }

        // MultiMatch also defaults missing entries to 5 and only covers as many entries as there
        // are codes 28–34.
        XElement MultiMatch = xDoc.Root.Element("MultiMatch");
        if (MultiMatch != null)
        {
            string[] MultiMatchList = MultiMatch.Value.Split(',');
            for (int j = 0; j < mmCandyCount; j++)
            {
                if (MultiMatchList.Count() > j)
                    ccms.surprisePowerCountList.Add(int.Parse(MultiMatchList[j]));
                else
                    ccms.surprisePowerCountList.Add(5);
            }
        }

        // Power lists pair each power id with a percentage at the same position. Each -1 takes an
        // equal part of what the fixed shares leave of 100: 20,-1,-1,40 leaves 40, so each -1
        // becomes 20. CandyBagPowerProb is read without a null check, so it must exist whenever
        // CandyBagPowerList does.
        var canBagPowerList = xDoc.Root.Element("CandyBagPowerList");
        if (canBagPowerList != null)
        {
            XElement PowersProb = xDoc.Root.Element("CandyBagPowerProb");
            ccms.candyBagPowersList = canBagPowerList.Value.Split(',').Select(int.Parse).ToArray().ToList();
            ccms.candyBagPowersProb = PowersProb.Value.Split(',').Select(float.Parse).ToArray().ToList();
            float total = 100;
            int count = 0;
            foreach (float item in ccms.candyBagPowersProb)
            {
                if (item == -1)
                {
                    count++;
                }
                else
                {
                    total -= item;
                }
            }

            // With no -1 entries, the listed values are kept exactly as given, even if they do not
            // add up to 100.
            if (count > 0)
            {
                float vals = total / count;
                for (int i = 0; i < ccms.candyBagPowersProb.Count; i++)
                {
                    if (ccms.candyBagPowersProb[i] == -1)
                    {
                        ccms.candyBagPowersProb[i] = vals;
                    }
                }
            }
        }

        // SurprisePowerList uses the same -1 sharing rule, with SurprisePowerProb required
        // alongside it.
        XElement SurprisePowerList = xDoc.Root.Element("SurprisePowerList");
        if (SurprisePowerList != null)
        {
            XElement PowersProb = xDoc.Root.Element("SurprisePowerProb");
            ccms.surprisePowersList = SurprisePowerList.Value.Split(',').Select(int.Parse).ToArray().ToList();
            ccms.surprisePowersProb = PowersProb.Value.Split(',').Select(float.Parse).ToArray().ToList();
            float total = 100;
            int count = 0;
            foreach (float item in ccms.surprisePowersProb)
            {
                if (item == -1)
                {
                    count++;
                }
                else
                {
                    total -= item;
                }
            }

            if (count > 0)
            {
                float vals = total / count;
                for (int i = 0; i < ccms.surprisePowersProb.Count; i++)
                {
                    if (ccms.surprisePowersProb[i] == -1)
                    {
                        ccms.surprisePowersProb[i] = vals;
                    }
                }
            }
        }

        // PosBugSurprise uses the same -1 sharing rule. Only when it exists are the per-colour
        // move, Hc, gift and time counts read, each stored as raw text.
        var PosBugSurpriseNode = xDoc.Root.Element("PosBugSurprise");
        if (PosBugSurpriseNode != null)
        {
            XElement PowersProb = xDoc.Root.Element("PosBugSurpriseProb");
            ccms.posBugSurprise = PosBugSurpriseNode.Value.Split(',').Select(int.Parse).ToArray().ToList();
            ccms.posBugSurpriseProb = PowersProb.Value.Split(',').Select(float.Parse).ToArray().ToList();
            float total = 100;
            int count = 0;
            foreach (float item in ccms.posBugSurpriseProb)
            {
                if (item == -1)
                {
                    count++;
                }
                else
                {
                    total -= item;
                }
            }

            if (count > 0)
            {
                float vals = total / count;
                for (int i = 0; i < ccms.posBugSurpriseProb.Count; i++)
                {
                    if (ccms.posBugSurpriseProb[i] == -1)
                    {
                        ccms.posBugSurpriseProb[i] = vals;
                    }
                }
            }

            // Each per-colour count below is optional and keeps its current value when its element
            // is absent.
            var normalMoveCountElem = xDoc.Root.Element("normalMoveCount");
            if (normalMoveCountElem != null)
            {
                ccms.normalMoveCount = normalMoveCountElem.Value;
            }

            var blueMoveCountElem = xDoc.Root.Element("blueMoveCount");
            if (blueMoveCountElem != null)
            {
                ccms.blueMoveCount = blueMoveCountElem.Value;
            }

            var orangeMoveCountElem = xDoc.Root.Element("orangeMoveCount");
            if (orangeMoveCountElem != null)
            {
                ccms.orangeMoveCount = orangeMoveCountElem.Value;
            }

            var purpleMoveCountElem = xDoc.Root.Element("purpleMoveCount");
            if (purpleMoveCountElem != null)
            {
                ccms.purpleMoveCount = purpleMoveCountElem.Value;
            }

            var yellowMoveCountElem = xDoc.Root.Element("yellowMoveCount");
            if (yellowMoveCountElem != null)
            {
                ccms.yellowMoveCount = yellowMoveCountElem.Value;
            }

            var greenMoveCountElem = xDoc.Root.Element("greenMoveCount");
            if (greenMoveCountElem != null)
            {
                ccms.greenMoveCount = greenMoveCountElem.Value;
            }

            var redMoveCountElem = xDoc.Root.Element("redMoveCount");
            if (redMoveCountElem != null)
            {
                ccms.redMoveCount = redMoveCountElem.Value;
            }

            var pinkMoveCountElem = xDoc.Root.Element("pinkMoveCount");
            if (pinkMoveCountElem != null)
            {
                ccms.pinkMoveCount = pinkMoveCountElem.Value;
            }


            // Hc counts are stored the same way, one optional string per colour name.
            var normalHcCountElem = xDoc.Root.Element("normalHcCount");
            if (normalHcCountElem != null)
            {
                ccms.normalHcCount = normalHcCountElem.Value;
            }

            var blueHcCountElem = xDoc.Root.Element("blueHcCount");
            if (blueHcCountElem != null)
            {
                ccms.blueHcCount = blueHcCountElem.Value;
            }

            var orangeHcCountElem = xDoc.Root.Element("orangeHcCount");
            if (orangeHcCountElem != null)
            {
                ccms.orangeHcCount = orangeHcCountElem.Value;
            }

            var purpleHcCountElem = xDoc.Root.Element("purpleHcCount");
            if (purpleHcCountElem != null)
            {
                ccms.purpleHcCount = purpleHcCountElem.Value;
            }

            var yellowHcCountElem = xDoc.Root.Element("yellowHcCount");
            if (yellowHcCountElem != null)
            {
                ccms.yellowHcCount = yellowHcCountElem.Value;
            }

            var greenHcCountElem = xDoc.Root.Element("greenHcCount");
            if (greenHcCountElem != null)
            {
                ccms.greenHcCount = greenHcCountElem.Value;
            }

            var redHcCountElem = xDoc.Root.Element("redHcCount");
            if (redHcCountElem != null)
            {
                ccms.redHcCount = redHcCountElem.Value;
            }

            var pinkHcCountElem = xDoc.Root.Element("pinkHcCount");
            if (pinkHcCountElem != null)
            {
                ccms.pinkHcCount = pinkHcCountElem.Value;
            }


            // Gift counts per colour, stored as text.
            var normalGiftCountElem = xDoc.Root.Element("normalGiftCount");
            if (normalGiftCountElem != null)
            {
                ccms.normalGiftCount = normalGiftCountElem.Value;
            }

            var blueGiftCountElem = xDoc.Root.Element("blueGiftCount");
            if (blueGiftCountElem != null)
            {
                ccms.blueGiftCount = blueGiftCountElem.Value;
            }

            var orangeGiftCountElem = xDoc.Root.Element("orangeGiftCount");
            if (orangeGiftCountElem != null)
            {
                ccms.orangeGiftCount = orangeGiftCountElem.Value;
            }

            var purpleGiftCountElem = xDoc.Root.Element("purpleGiftCount");
            if (purpleGiftCountElem != null)
            {
                ccms.purpleGiftCount = purpleGiftCountElem.Value;
            }

            var yellowGiftCountElem = xDoc.Root.Element("yellowGiftCount");
            if (yellowGiftCountElem != null)
            {
                ccms.yellowGiftCount = yellowGiftCountElem.Value;
            }

            var greenGiftCountElem = xDoc.Root.Element("greenGiftCount");
            if (greenGiftCountElem != null)
            {
                ccms.greenGiftCount = greenGiftCountElem.Value;
            }

            var redGiftCountElem = xDoc.Root.Element("redGiftCount");
            if (redGiftCountElem != null)
            {
                ccms.redGiftCount = redGiftCountElem.Value;
            }

            var pinkGiftCountElem = xDoc.Root.Element("pinkGiftCount");
            if (pinkGiftCountElem != null)
            {
                ccms.pinkGiftCount = pinkGiftCountElem.Value;
            }


            // Time counts per colour, stored as text.
            var normalTimeCountElem = xDoc.Root.Element("normalTimeCount");
            if (normalTimeCountElem != null)
            {
                ccms.normalTimeCount = normalTimeCountElem.Value;
            }

            var blueTimeCountElem = xDoc.Root.Element("blueTimeCount");
            if (blueTimeCountElem != null)
            {
                ccms.blueTimeCount = blueTimeCountElem.Value;
            }

            var orangeTimeCountElem = xDoc.Root.Element("orangeTimeCount");
            if (orangeTimeCountElem != null)
            {
                ccms.orangeTimeCount = orangeTimeCountElem.Value;
            }

            var purpleTimeCountElem = xDoc.Root.Element("purpleTimeCount");
            if (purpleTimeCountElem != null)
            {
                ccms.purpleTimeCount = purpleTimeCountElem.Value;
            }

            var yellowTimeCountElem = xDoc.Root.Element("yellowTimeCount");
            if (yellowTimeCountElem != null)
            {
                ccms.yellowTimeCount = yellowTimeCountElem.Value;
            }

            var greenTimeCountElem = xDoc.Root.Element("greenTimeCount");
            if (greenTimeCountElem != null)
            {
                ccms.greenTimeCount = greenTimeCountElem.Value;
            }

            var redTimeCountElem = xDoc.Root.Element("redTimeCount");
            if (redTimeCountElem != null)
            {
                ccms.redTimeCount = redTimeCountElem.Value;
            }

            var pinkTimeCountElem = xDoc.Root.Element("pinkTimeCount");
            if (pinkTimeCountElem != null)
            {
                ccms.pinkTimeCount = pinkTimeCountElem.Value;
            }


        }

        // spiderSurprise follows the same -1 sharing rule, with spiderSurpriseProb required
        // alongside it.
        var spiderSurpriseNode = xDoc.Root.Element("spiderSurprise");
        if (spiderSurpriseNode != null)
        {
            XElement PowersProb = xDoc.Root.Element("spiderSurpriseProb");
            ccms.spiderSurprise = spiderSurpriseNode.Value.Split(',').Select(int.Parse).ToArray().ToList();
            ccms.spiderSurpriseProb = PowersProb.Value.Split(',').Select(float.Parse).ToArray().ToList();
            float total = 100;
            int count = 0;
            foreach (float item in ccms.spiderSurpriseProb)
            {
                if (item == -1)
                {
                    count++;
                }
                else
                {
                    total -= item;
                }
            }

            if (count > 0)
            {
                float vals = total / count;
                for (int i = 0; i < ccms.spiderSurpriseProb.Count; i++)
                {
                    if (ccms.spiderSurpriseProb[i] == -1)
                    {
                        ccms.spiderSurpriseProb[i] = vals;
                    }
                }
            }
        }

        // NegBugSurprise follows the same -1 sharing rule and, only when present, also reads
        // frogMoveCount and the per-colour lock counts as raw text.
        var negBugSurpriseNode = xDoc.Root.Element("NegBugSurprise");
        if (negBugSurpriseNode != null)
        {
            XElement PowersProb = xDoc.Root.Element("NegBugSurpriseProb");
            ccms.negBugSurprise = negBugSurpriseNode.Value.Split(',').Select(int.Parse).ToArray().ToList();
            ccms.negBugSurpriseProb = PowersProb.Value.Split(',').Select(float.Parse).ToArray().ToList();
            float total = 100;
            int count = 0;
            foreach (float item in ccms.negBugSurpriseProb)
            {
                if (item == -1)
                {
                    count++;
                }
                else
                {
                    total -= item;
                }
            }

            if (count > 0)
            {
                float vals = total / count;
                for (int i = 0; i < ccms.negBugSurpriseProb.Count; i++)
                {
                    if (ccms.negBugSurpriseProb[i] == -1)
                    {
                        ccms.negBugSurpriseProb[i] = vals;
                    }
                }
            }

            var frogMoveCountElem = xDoc.Root.Element("frogMoveCount");
            if (frogMoveCountElem != null)
            {
                ccms.frogMoveCount = frogMoveCountElem.Value;
            }

            var normalLockCountElem = xDoc.Root.Element("normalLockCount");
            if (normalLockCountElem != null)
            {
                ccms.normalLockCount = normalLockCountElem.Value;
            }

            var blueLockCountElem = xDoc.Root.Element("blueLockCount");
            if (blueLockCountElem != null)
            {
                ccms.blueLockCount = blueLockCountElem.Value;
            }

            var orangeLockCountElem = xDoc.Root.Element("orangeLockCount");
            if (orangeLockCountElem != null)
            {
                ccms.orangeLockCount = orangeLockCountElem.Value;
            }

            var purpleLockCountElem = xDoc.Root.Element("purpleLockCount");
            if (purpleLockCountElem != null)
            {
                ccms.purpleLockCount = purpleLockCountElem.Value;
            }

            var yellowLockCountElem = xDoc.Root.Element("yellowLockCount");
            if (yellowLockCountElem != null)
            {
                ccms.yellowLockCount = yellowLockCountElem.Value;
            }

            var greenLockCountElem = xDoc.Root.Element("greenLockCount");
            if (greenLockCountElem != null)
            {
                ccms.greenLockCount = greenLockCountElem.Value;
            }

            var redLockCountElem = xDoc.Root.Element("redLockCount");
            if (redLockCountElem != null)
            {
                ccms.redLockCount = redLockCountElem.Value;
            }

            var pinkLockCountElem = xDoc.Root.Element("pinkLockCount");
            if (pinkLockCountElem != null)
            {
                ccms.pinkLockCount = pinkLockCountElem.Value;
            }
        }

        // ColorToDisplay lets a level force colours with integer weights. ColorNo and ColorProb
        // are parallel, so ColorProb needs at least as many entries as ColorNo.
        bool specifyColorToDisplay = false;
        List<int> ColorToDisplay = new List<int>();
        List<int> ColorToDisplayProb = new List<int>();
        XElement xEleColorToDisplay = xDoc.Root.Element("ColorToDisplay");
        if (xEleColorToDisplay != null)
        {
            specifyColorToDisplay = true;
            var ColorToDisplayNo = xDoc.Root.Element("ColorToDisplay").Element("ColorNo").Value.Split(',');
            var ColorToDisplayProbVs = xDoc.Root.Element("ColorToDisplay").Element("ColorProb").Value.Split(',');
            for (int k = 0; k < ColorToDisplayNo.Length; k++)
            {
                ColorToDisplay.Add(int.Parse(ColorToDisplayNo[k]));
                ColorToDisplayProb.Add(int.Parse(ColorToDisplayProbVs[k]));
            }
        }

        // totalComb is the pool of colours not yet chosen; every colour added to ColorComb below
        // is removed from it. ColorComb and ColorCombProb stay parallel, and -1 in ColorCombProb
        // means an even share that is filled in later.
        List<int> totalComb = new List<int>() { 1, 2, 3, 4, 5, 6, 7 };
        if (specifyColorToDisplay)
        {
            for (int i = 0; i < ColorToDisplay.Count; i++)
            {
                // Colours already in ColorComb are skipped, so the first weight given for a colour
                // wins, and a later source cannot change it.
                if (!ColorComb.Contains(ColorToDisplay[i]))
                {
                    ColorComb.Add(ColorToDisplay[i]);
                    ColorCombProb.Add(ColorToDisplayProb[i]);
                    totalComb.Remove(ColorToDisplay[i]);
                }
            }
        }




        // Order ids below 7 map to colour id + 1, so order id 0 is colour 1. The weight comes from
        // orderProb at the same index, otherwise -1; ids 7 and above add no colour.
        for (int i = 0; i < ccms.orderNo.Count; i++)
        {
            if (ccms.orderNo[i] < 7)
            {
                if (!ColorComb.Contains(ccms.orderNo[i] + 1))
                {
                    ColorComb.Add(ccms.orderNo[i] + 1);

                    if (orderProb.Count > i)
                    {
                        ColorCombProb.Add(orderProb[i]);
                    }
                    else
                    {
                        ColorCombProb.Add(-1);
                    }

                    totalComb.Remove(ccms.orderNo[i] + 1);
                }
            }
        }

        // FromTop ids 12–32 each name a colour by folding into 1–7: id − 11 gives 1–21, and 7 or
        // 14 is subtracted for the second and third group. Id 20 gives 9, then 2; id 30 gives 19,
        // then 5.
        for (int k = 0; k < ccms.topNo.Count; k++)
        {
            if (ccms.topNo[k] >= 12 && ccms.topNo[k] <= 32)
            {
                int val = ccms.topNo[k] - 11;
                if (val <= 7)
                {
                    if (!ColorComb.Contains(val))
                    {
                        ColorComb.Add(val);
                        ColorCombProb.Add(-1);
                        totalComb.Remove(val);
                    }
                }
                else if (val <= 14)
                {
                    int val1 = val - 7;
                    if (!ColorComb.Contains(val1))
                    {
                        ColorComb.Add(val1);
                        ColorCombProb.Add(-1);
                        totalComb.Remove(val1);
                    }
                }
                else if (val <= 21)
                {
                    int val1 = val - 14;
                    if (!ColorComb.Contains(val1))
                    {
                        ColorComb.Add(val1);
                        ColorCombProb.Add(-1);
                        totalComb.Remove(val1);
                    }

                }
            }
        }

        // Second CandyTag pass: every colour named by a grid code joins ColorComb with an even
        // share. Codes 55–75 and 83–89 are not listed here, so on their own they add no colour.
        foreach (XElement CandyNodeList in xDoc.Descendants("CandyTag"))
        {
            string[] stringList = CandyNodeList.Value.Split(',');

            foreach (string Type in stringList)
            {

                switch (int.Parse((Type).ToString()))
                {
                    // Colour 1 is registered by codes 1, 21, 28, 35, 42, 76 and 96; the following
                    // cases use the same codes shifted by the colour number.
                    case 1:
                    case 21:
                    case 28:
                    case 35:
                    case 42:
                    case 76:
                    case 96:
                        if (!ColorComb.Contains(1))
                        {
                            ColorComb.Add(1);
                            ColorCombProb.Add(-1);
                            totalComb.Remove(1);
                        }
                        break;
                    case 2:
                    case 22:
                    case 29:
                    case 36:
                    case 43:
                    case 77:
                    case 97:
                        if (!ColorComb.Contains(2))
                        {
                            ColorComb.Add(2);
                            ColorCombProb.Add(-1);
                            totalComb.Remove(2);
                        }
                        break;
                    case 3:
                    case 23:
                    case 30:
                    case 37:
                    case 44:
                    case 78:
                    case 98:
                        if (!ColorComb.Contains(3))
                        {
                            ColorComb.Add(3);
                            ColorCombProb.Add(-1);
                            totalComb.Remove(3);
                        }
                        break;
                    case 4:
                    case 24:
                    case 31:
                    case 38:
                    case 45:
                    case 79:
                    case 99:
                        if (!ColorComb.Contains(4))
                        {
                            ColorComb.Add(4);
                            ColorCombProb.Add(-1);
                            totalComb.Remove(4);
                        }
                        break;
                    case 5:
                    case 25:
                    case 32:
                    case 39:
                    case 46:
                    case 80:
                    case 100:
                        if (!ColorComb.Contains(5))
                        {
                            ColorComb.Add(5);
                            ColorCombProb.Add(-1);
                            totalComb.Remove(5);
                        }
                        break;
                    case 6:
                    case 26:
                    case 33:
                    case 40:
                    case 47:
                    case 81:
                    case 101:
                        if (!ColorComb.Contains(6))
                        {
                            ColorComb.Add(6);
                            ColorCombProb.Add(-1);
                            totalComb.Remove(6);
                        }
                        break;
                    case 7:
                    case 27:
                    case 34:
                    case 41:
                    case 48:
                    case 82:
                    case 102:
                        if (!ColorComb.Contains(7))
                        {
                            ColorComb.Add(7);
                            ColorCombProb.Add(-1);
                            totalComb.Remove(7);
                        }
                        break;
                }

            }
        }

        // The leftover pool is shuffled, so the extra colours drawn below can differ between
        // plays.
        ccms.ShuffleGenericList<int>(totalComb);

        // remaining is taken before the pool is trimmed: it is how many extra colours are still
        // needed to reach NoOfColors. Zero or less adds none.
        int remaining = TotalColors - ColorComb.Count;
        // With fewer than 7 colours, whichever of 3 or 7 comes first in the shuffled pool is
        // dropped, so at most one of them is withheld. The loop breaks right after a removal, so
        // the index never runs past the shortened list.
        if (TotalColors != 7)
        {
            bool removed = false;
            for (int i = 0; i < totalComb.Count; i++)
            {
                if (totalComb[i] == 3)
                {
                    totalComb.Remove(3);
                    removed = true;
                }
                else if (totalComb[i] == 7)
                {
                    totalComb.Remove(7);
                    removed = true;
                }

                if (removed)
                    break;
            }
        }

        // Takes the first remaining colours from the shuffled pool, each with an even share.
        for (int i = 0; i < remaining; i++)
        {
            if (!ColorComb.Contains(totalComb[i]))
            {
                ColorComb.Add(totalComb[i]);
                ColorCombProb.Add(-1);
            }

        }

        int colorCount = 0;
        float prob = 0;

        List<int> defaultVal = new List<int>();

        // Sums the fixed weights and records the positions of -1 entries. The leftover of 100 is
        // split evenly: weights 30, -1, -1 leave 70, so each -1 becomes 35. With no -1 entries
        // defaultVal stays empty and perhead is never applied.
        for (int i = 0; i < ColorCombProb.Count; i++)
        {
            float tst = ColorCombProb[i];
            if (tst == -1)
            {
                colorCount++;
                defaultVal.Add(i);
            }
            else
                prob += tst;
        }

        float perhead = (float)(100 - prob) / colorCount;
        for (int i = 0; i < defaultVal.Count; i++)
        {
            int val = defaultVal[i];
            ColorCombProb[val] = perhead;
        }

        // The stock holds twice as many candies as there are cells. A colour's share is
        // (int)(totalCandies * weight) / 100 with integer division: a 9×9 board has 162 candies,
        // and weight 35 gives 5670 / 100 = 56.
        int totalCandies = ccms.TotalColumnCount * ccms.TotalRowCount * 2;
        int perHeadCandy1 = 0;
        int perHeadCandy2 = 0;
        int perHeadCandy3 = 0;
        int perHeadCandy4 = 0;
        int perHeadCandy5 = 0;
        int perHeadCandy6 = 0;
        int perHeadCandy7 = 0;

        // Each colour present in ColorComb sets one per-colour count; colours not in ColorComb
        // keep 0 and get no candies from the loop below.
        for (int i = 0; i < ColorComb.Count; i++)
        {
            if (ColorComb[i] == 1)
            {
                perHeadCandy1 = (int)(totalCandies * ColorCombProb[i]) / 100;
            }
            else if (ColorComb[i] == 2)
            {
                perHeadCandy2 = (int)(totalCandies * ColorCombProb[i]) / 100;
            }
            else if (ColorComb[i] == 3)
            {
                perHeadCandy3 = (int)(totalCandies * ColorCombProb[i]) / 100;
            }
            else if (ColorComb[i] == 4)
            {
                perHeadCandy4 = (int)(totalCandies * ColorCombProb[i]) / 100;
            }
            else if (ColorComb[i] == 5)
            {
                perHeadCandy5 = (int)(totalCandies * ColorCombProb[i]) / 100;
            }
            else if (ColorComb[i] == 6)
            {
                perHeadCandy6 = (int)(totalCandies * ColorCombProb[i]) / 100;
            }
            else if (ColorComb[i] == 7)
            {
                perHeadCandy7 = (int)(totalCandies * ColorCombProb[i]) / 100;
            }
        }


        // Creates each colour's share of stock candies in ColorComb order through
        // GenerateGarbaseCandy.
        foreach (int col in ColorComb)
        {
            if (col == 1)
            {
                for (int i = 0; i < perHeadCandy1; i++)
                {
                    GenerateGarbaseCandy(Candy, 1, CandyBaseScale, StockCandyPosition);
                }
            }
            else if (col == 2)
            {
                for (int i = 0; i < perHeadCandy2; i++)
                {
                    GenerateGarbaseCandy(Candy, 2, CandyBaseScale, StockCandyPosition);
                }
            }
            else if (col == 3)
            {
                for (int i = 0; i < perHeadCandy3; i++)
                {
                    GenerateGarbaseCandy(Candy, 3, CandyBaseScale, StockCandyPosition);
                }
            }
            else if (col == 4)
            {
                for (int i = 0; i < perHeadCandy4; i++)
                {
                    GenerateGarbaseCandy(Candy, 4, CandyBaseScale, StockCandyPosition);
                }
            }
            else if (col == 5)
            {
                for (int i = 0; i < perHeadCandy5; i++)
                {
                    GenerateGarbaseCandy(Candy, 5, CandyBaseScale, StockCandyPosition);
                }
            }
            else if (col == 6)
            {
                for (int i = 0; i < perHeadCandy6; i++)
                {
                    GenerateGarbaseCandy(Candy, 6, CandyBaseScale, StockCandyPosition);
                }
            }
            else if (col == 7)
            {
                for (int i = 0; i < perHeadCandy7; i++)
                {
                    GenerateGarbaseCandy(Candy, 7, CandyBaseScale, StockCandyPosition);
                }
            }
        }

        // Integer division leaves a shortfall, which is filled with random colours from ColorComb.
        // Four colours at 25 on 162 candies give 40 each, 160 in total, so 2 more are added. If
        // the weights sum above 100 the difference is negative and nothing is added.
        int totalOfPerHead = perHeadCandy1 + perHeadCandy2 + perHeadCandy3 + perHeadCandy4 + perHeadCandy5 + perHeadCandy6 + perHeadCandy7;
        int remainingCandies = totalCandies - totalOfPerHead;
        for (int i = 0; i < remainingCandies; i++)
        {
            // Random.Range with ints excludes the upper bound, so every index of ColorComb can be
            // picked and none beyond it.
            GenerateGarbaseCandy(Candy, ColorComb[Random.Range(0, ColorComb.Count)], CandyBaseScale, StockCandyPosition);
        }

        // The stock list is shuffled once all candies exist; RandomCandyCheck then runs before the
        // block pass reads RandomCandySeed.
        ccms.ShuffleGenericList<UnityEngine.GameObject>(ccms._GarbageList);
        RandomCandyCheck();



        // onfireCondition requires a totalMatchForOnFire element; an empty value leaves
        // totalMatchForOnFire unchanged. Condition 1 picks one colour from ColorComb and stores
        // its name: 1 Blue, 2 Orange, 3 Purple, 4 Yellow, 5 Green, 6 Red, 7 Pink.
        XElement OFCond = xDoc.Root.Element("onfireCondition");
        if (OFCond != null)
        {
            ccms.onFireCondition = int.Parse(OFCond.Value);
            string tmp = xDoc.Root.Element("totalMatchForOnFire").Value;
            if (tmp != null && tmp != string.Empty)
                ccms.totalMatchForOnFire = int.Parse(tmp);
            if (ccms.onFireCondition == 1)
            {
                ccms.randomColorForOnFire = ColorComb[UnityEngine.Random.Range(0, ColorComb.Count)];
                if (ccms.randomColorForOnFire == 1)
                    ccms.randomColorForOnFireName = "Blue";
                else if (ccms.randomColorForOnFire == 2)
                    ccms.randomColorForOnFireName = "Orange";
                else if (ccms.randomColorForOnFire == 3)
                    ccms.randomColorForOnFireName = "Purple";
                else if (ccms.randomColorForOnFire == 4)
                    ccms.randomColorForOnFireName = "Yellow";
                else if (ccms.randomColorForOnFire == 5)
                    ccms.randomColorForOnFireName = "Green";
                else if (ccms.randomColorForOnFire == 6)
                    ccms.randomColorForOnFireName = "Red";
                else if (ccms.randomColorForOnFire == 7)
                    ccms.randomColorForOnFireName = "Pink";
            }

        }

        // One row list and one column list per ring, index-aligned with ringggX; entry m of both
        // lists together is one covered cell.
        List<List<int>> ringggBlockRowList = new List<List<int>>();
        List<List<int>> ringggBlockColList = new List<List<int>>();

        for (int i = 0; i < ringggX.Count; i++)
        {
            ringggBlockRowList.Add(new List<int>());
            ringggBlockColList.Add(new List<int>());
        }

        for (int i = 0; i < ringggX.Count; i++)
        {
            // A size below 100 is a rectangle of RingSizeRow rows by RingSizeCol columns starting
            // at (RingBlockX, RingBlockY). Start 2,3 with size 2×2 covers (2,3), (2,4), (3,3) and
            // (3,4).
            if (ringggShapeIds[i] < 100)
            {
                for (int l = 0; l < ringggShapeIds[i]; l++)
                {
                    for (int e = 0; e < ringggCol[i]; e++)
                    {
                        // Cells beyond the last row or column are dropped rather than wrapped, so
                        // a ring near the edge can cover fewer cells.
                        if ((ringggX[i] + l < ccms.TotalRowCount) && (ringggY[i] + e < ccms.TotalColumnCount))
                        {
                            ringggBlockRowList[i].Add(ringggX[i] + l);
                            ringggBlockColList[i].Add(ringggY[i] + e);
                        }
                    }
                }
            }
            else
            {
                // A size of 100 or more carries a shape id after its first two digits, so 104
                // becomes 4. The stripped id is written back into ringggShapeIds, and CustomRinggg
                // fills ring i's cell lists for that shape.
                ringggShapeIds[i] = int.Parse(ringggShapeIds[i].ToString().Substring(2));
                CustomRinggg(ringggShapeIds[i], i, ringggBlockRowList, ringggBlockColList);
            }
        }

        // Princess cell lists are built the same way but only filled when objective 4 is set;
        // otherwise each princess keeps two empty lists.
        List<List<int>> princessBlockRowList = new List<List<int>>();
        List<List<int>> princessBlockColList = new List<List<int>>();

        for (int i = 0; i < princessX.Count; i++)
        {
            princessBlockRowList.Add(new List<int>());
            princessBlockColList.Add(new List<int>());
        }

        if (ccms.objectives.Length > 4)
        {
            if (ccms.objectives[4])
            {
                for (int i = 0; i < princessX.Count; i++)
                {
                    if (princessShapeIds[i] < 100)
                    {
                        for (int l = 0; l < princessShapeIds[i]; l++)
                        {
                            for (int e = 0; e < princessCol[i]; e++)
                            {
                                if ((princessX[i] + l < ccms.TotalRowCount) && (princessY[i] + e < ccms.TotalColumnCount))
                                {
                                    princessBlockRowList[i].Add(princessX[i] + l);
                                    princessBlockColList[i].Add(princessY[i] + e);
                                }
                            }
                        }
                    }
                    else
                    {
                        princessShapeIds[i] = int.Parse(princessShapeIds[i].ToString().Substring(2));
                        CustomPrincess(princessShapeIds[i], i, princessBlockRowList, princessBlockColList);
                    }
                }
            }
        }

        // Static candies: every sCandy code is passed to GenerateStaticCandy, with 0 read as 1.
        foreach (XElement CandyNodeList in xDoc.Descendants("sCandy"))
        {
            string[] stringList = CandyNodeList.Value.Split(',');
            foreach (string Type in stringList)
            {
                int val = int.Parse(Type);
                if (val == 0)
                    val = 1;
                GenerateStaticCandy(Candy, val, CandyBaseScale, StockCandyPosition);
            }
        }

        RowID = 0;
        bool isPrincess = false;
        bool isRinggg = false;
        // Block pass: one Block prefab per cell, left to right within a row and top to bottom
        // across rows. Each row's BlockManager list is appended to ccms._BlockList, which is why
        // later code can index it as [row][column].
        foreach (XElement BlockNodeList in xDoc.Descendants("BlockTag"))
        {
            string[] stringList = BlockNodeList.Value.Split(',');
            int count = 0;
            string tag;
            bool isbubbled;

            // Holds this row's BlockManagers until the row is done.
            List<BlockManager> _BlockManagerList = new List<BlockManager>();


            foreach (string i in stringList)
            {
                // Each board cell is tested against every princess cell. The break only leaves the
                // inner loop, and the flag stays true either way.
                isPrincess = false;
                if (princessBlockRowList.Count > 0)
                {
                    for (int l = 0; l < princessBlockRowList.Count; l++)
                    {
                        for (int m = 0; m < princessBlockRowList[l].Count; m++)
                        {
                            if (RowID == princessBlockRowList[l][m] && count == princessBlockColList[l][m])
                            {
                                isPrincess = true;
                                break;
                            }
                        }
                    }
                }

                // The same membership test for ring cells.
                isRinggg = false;
                if (ringggBlockRowList.Count > 0)
                {
                    for (int l = 0; l < ringggBlockRowList.Count; l++)
                    {
                        for (int m = 0; m < ringggBlockRowList[l].Count; m++)
                        {
                            if (RowID == ringggBlockRowList[l][m] && count == ringggBlockColList[l][m])
                            {
                                isRinggg = true;
                                break;
                            }
                        }
                    }
                }

                // The tag is the row-major index as text: row 1, column 4 on 9 columns is 13.
                tag = (int)((RowID * ccms.TotalColumnCount) + count) + "";

                // Each block comes from Resources/Prefabs/GamePlay/Block and is parented to
                // _BlockRoot at the current layout position with unit scale; its name is
                // row_column, such as 2_5.
                Block = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Block"));

                Block.transform.parent = _BlockRoot;
                Block.transform.localPosition = new Vector3(ObjectMovePosition_X, ObjectMovePosition_Y, 0);
                Block.transform.localScale = Vector3.one;
                Block.name = RowID + "_" + count;

                Block.tag = tag;

                // The prefab must hold root/Jelly_Inner and root/Jelly_Outer children with
                // tk2dSprite components; all visual cases below only change these two sprites or
                // add children.
                BlockInnerSprite = Block.transform.Find("root").Find("Jelly_Inner").GetComponent<tk2dSprite>();
                BlockOuterSprite = Block.transform.Find("root").Find("Jelly_Outer").GetComponent<tk2dSprite>();

                // index advances for every cell, even when the case ignores CandyType, so seed
                // positions match grid positions.
                CandyType = RandomCandySeed[index];
                index++;

                GameObject obj = null;

                // Ring cells are forced to case 32 and princess cells to 29 or 35 by DoubleLayer.
                // Princess overrides ring because the princess test is applied last.
                int row = (isRinggg) ? 32 : int.Parse(i.ToString());
                switch (isPrincess ? (doubleLayerPrincess ? 29 : 35) : row)
                {
                    // Cases 0 and 1 hide the outer sprite and give the block no candy;
                    // GenerateGarbaseCandy adds a stock candy instead. Later passes treat types 0
                    // and 1 as blank cells that get a mask instead of a background tile and break
                    // border runs.
                    case 0:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 0));
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case0");
                            // Alpha 0 together with deactivation keeps the outer sprite hidden.
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 0f);
                            BlockOuterSprite.gameObject.SetActive(false);
                        }
                        break;
                    case 1:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 1));
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 0f);
                            BlockOuterSprite.gameObject.SetActive(false);
                        }
                        break;
                    // Case 2 shows the cocolateFactory sprite, has no candy and joins
                    // ccms.InfectedBlocks, as do cases 18–20 and 36–38.
                    case 2:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("cocolateFactory");
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 2));

                            // The BlockManager added just before is the last one in the row list,
                            // so this registers the current cell.
                            ccms.InfectedBlocks.Add(_BlockManagerList[_BlockManagerList.Count - 1]);
                        }
                        break;
                    // Cases 3–14 combine a stone layer with jelly and give the block its own candy
                    // from GenerateCandy. FourthStoneBlock, TrippleStoneBlock, DoubleStoneBlock
                    // and SingleStoneBlock add 4, 3, 2 and 1 to totalStone; in each group of
                    // three, DoubleJelly adds 2 to totalJelly, Jelly 1, and the third has none.
                    case 3:
                        {
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("FourthStoneBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 3));
                            ccms.totalJelly += 2;
                            ccms.totalStone += 4;
                        }
                        break;
                    case 4:
                        {
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("FourthStoneBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 4));
                            ccms.totalJelly += 1;
                            ccms.totalStone += 4;
                        }
                        break;
                    case 5:
                        {
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("FourthStoneBlock");
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 5));
                            ccms.totalStone += 4;
                        }
                        break;
                    case 6:
                        {
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("TrippleStoneBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 6));
                            ccms.totalJelly += 2;
                            ccms.totalStone += 3;
                        }
                        break;
                    case 7:
                        {
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("TrippleStoneBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 7));
                            ccms.totalJelly += 1;
                            ccms.totalStone += 3;
                        }
                        break;
                    case 8:
                        {
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("TrippleStoneBlock");
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 8));
                            ccms.totalStone += 3;
                        }
                        break;
                    case 9:
                        {
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 9));
                            ccms.totalJelly += 2;
                            ccms.totalStone += 2;
                        }
                        break;
                    case 10:
                        {
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 10));
                            ccms.totalJelly += 1;
                            ccms.totalStone += 2;
                        }
                        break;
                    case 11:
                        {
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 11));
                            ccms.totalStone += 2;
                        }
                        break;
                    case 12:
                        {
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 12));
                            ccms.totalJelly += 2;
                            ccms.totalStone += 1;
                        }
                        break;
                    case 13:
                        {
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 13));
                            ccms.totalJelly += 1;
                            ccms.totalStone += 1;
                        }
                        break;
                    case 14:
                        {
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 14));
                            ccms.totalStone += 1;
                        }
                        break;
                    // Cases 15, 16, 17, 33 and 34 hide the outer mesh and attach the oneLayer to
                    // fiveLayer prefab as a child named sixLayerObj, tagging the outer sprite 5,
                    // 4, 3, 2 and 1. All of them create BlockManager type 17, not their own case
                    // number.
                    case 15:
                        {
                            BlockOuterSprite.tag = "5";
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
                            // The MeshRenderer is off, but the outer sprite object stays active
                            // with its tag, so the attached layer prefab is what shows.
                            BlockOuterSprite.GetComponent<MeshRenderer>().enabled = false;
                            obj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/oneLayer"));
                            obj.name = "sixLayerObj";
                            obj.transform.SetParent(BlockOuterSprite.transform, false);
                            obj.transform.localPosition = new Vector3(0, 0, -0.01f);

                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 17));
                        }
                        break;
                    case 16:
                        {
                            BlockOuterSprite.tag = "4";
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
                            BlockOuterSprite.GetComponent<MeshRenderer>().enabled = false;
                            obj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/twoLayer"));
                            obj.name = "sixLayerObj";
                            obj.transform.SetParent(BlockOuterSprite.transform, false);
                            obj.transform.localPosition = new Vector3(0, 0, -0.01f);

                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 17));
                        }
                        break;
                    case 17:
                        {
                            BlockOuterSprite.tag = "3";
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
                            BlockOuterSprite.GetComponent<MeshRenderer>().enabled = false;
                            obj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/threeLayer"));
                            obj.name = "sixLayerObj";
                            obj.transform.SetParent(BlockOuterSprite.transform, false);
                            obj.transform.localPosition = new Vector3(0, 0, -0.01f);

                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 17));
                        }
                        break;
                    // Cases 18–20 use InfectedColoredBlock with DoubleJelly, Jelly or no jelly,
                    // keep a candy and register in InfectedBlocks; they add no stone.
                    case 18:
                        {
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("InfectedColoredBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 18));
                            ccms.InfectedBlocks.Add(_BlockManagerList[_BlockManagerList.Count - 1]);
                            ccms.totalJelly += 2;
                        }
                        break;
                    case 19:
                        {
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("InfectedColoredBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 19));
                            ccms.InfectedBlocks.Add(_BlockManagerList[_BlockManagerList.Count - 1]);
                            ccms.totalJelly += 1;
                        }
                        break;
                    case 20:
                        {
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("InfectedColoredBlock");
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 20));
                            ccms.InfectedBlocks.Add(_BlockManagerList[_BlockManagerList.Count - 1]);
                        }
                        break;
                    // Cases 21–32 mirror cases 3–14 (case n mirrors n − 18) with the same sprites
                    // and counts, but the block gets no candy and a stock candy is created
                    // instead.
                    case 21:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("FourthStoneBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 21));
                            ccms.totalJelly += 2;
                            ccms.totalStone += 4;
                        }
                        break;
                    case 22:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("FourthStoneBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 22));
                            ccms.totalJelly += 1;
                            ccms.totalStone += 4;
                        }
                        break;
                    case 23:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("FourthStoneBlock");
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 23));
                            ccms.totalStone += 4;
                        }
                        break;
                    case 24:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("TrippleStoneBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 24));
                            ccms.totalJelly += 2;
                            ccms.totalStone += 3;
                        }
                        break;
                    case 25:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("TrippleStoneBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 25));
                            ccms.totalJelly += 1;
                            ccms.totalStone += 3;
                        }
                        break;
                    case 26:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("TrippleStoneBlock");
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 26));
                            ccms.totalStone += 3;
                        }
                        break;
                    case 27:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 27));
                            ccms.totalJelly += 2;
                            ccms.totalStone += 2;
                        }
                        break;
                    case 28:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 28));
                            ccms.totalJelly += 1;
                            ccms.totalStone += 2;
                        }
                        break;
                    // Case 29 is also the double-layer princess cell; for princess cells the stone
                    // sprite and the stone count are skipped.
                    case 29:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            if (!isPrincess)
                            {
                                BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                                BlockOuterSprite.gameObject.SetActive(true);
                                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
                                ccms.totalStone += 2;
                            }
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 29));

                        }
                        break;
                    case 30:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 30));
                            ccms.totalJelly += 2;
                            ccms.totalStone += 1;
                        }
                        break;
                    case 31:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 31));
                            ccms.totalJelly += 1;
                            ccms.totalStone += 1;
                        }
                        break;
                    // Case 32 is also used for every ring cell; ring cells get no stone sprite and
                    // add no stone.
                    case 32:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);

                            if (!isRinggg)
                            {
                                BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                                BlockOuterSprite.gameObject.SetActive(true);
                                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
                                ccms.totalStone += 1;
                            }
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 32));
                        }
                        break;
                    case 33:
                        {
                            BlockOuterSprite.tag = "2";
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
                            BlockOuterSprite.GetComponent<MeshRenderer>().enabled = false;
                            obj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/fourLayer"));
                            obj.name = "sixLayerObj";
                            obj.transform.SetParent(BlockOuterSprite.transform, false);
                            obj.transform.localPosition = new Vector3(0, 0, -0.01f);

                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 17));
                        }
                        break;
                    case 34:
                        {
                            BlockOuterSprite.tag = "1";
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
                            BlockOuterSprite.GetComponent<MeshRenderer>().enabled = false;
                            obj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/fiveLayer"));
                            obj.name = "sixLayerObj";
                            obj.transform.SetParent(BlockOuterSprite.transform, false);
                            obj.transform.localPosition = new Vector3(0, 0, -0.01f);

                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 17));
                        }
                        break;
                    // Case 35 always creates a stock candy first. A non-princess cell then becomes
                    // a sixLayer block of type 17 that also gets its own candy; a princess cell
                    // stays type 35 without a candy.
                    case 35:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);

                            if (!isPrincess)
                            {
                                BlockOuterSprite.tag = "0";
                                BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                                BlockOuterSprite.gameObject.SetActive(true);
                                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
                                BlockOuterSprite.GetComponent<MeshRenderer>().enabled = false;
                                obj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/sixLayer"));
                                obj.name = "sixLayerObj";
                                obj.transform.SetParent(BlockOuterSprite.transform, false);
                                obj.transform.localPosition = new Vector3(0, 0, -0.01f);

                                _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 17));
                            }
                            else
                            {
                                _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 35));
                            }
                        }
                        break;
                    // Cases 36–38 mirror 18–20 but leave the block without a candy and create a
                    // stock candy instead.
                    case 36:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("InfectedColoredBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 36));
                            ccms.InfectedBlocks.Add(_BlockManagerList[_BlockManagerList.Count - 1]);
                            ccms.totalJelly += 2;
                        }
                        break;
                    case 37:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("InfectedColoredBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 37));
                            ccms.InfectedBlocks.Add(_BlockManagerList[_BlockManagerList.Count - 1]);
                            ccms.totalJelly += 1;
                        }
                        break;
                    case 38:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("InfectedColoredBlock");
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 38));
                            ccms.InfectedBlocks.Add(_BlockManagerList[_BlockManagerList.Count - 1]);
                        }
                        break;
                    // Cases 39–41 show the WiredBlock sprite, rotated by RotateWiredBlock, and
                    // pass true as the extra GenerateCandy argument; jelly varies as DoubleJelly,
                    // Jelly, none.
                    case 39:
                        {
                            BlockOuterSprite.gameObject.SetActive(true);
                            RotateWiredBlock(BlockOuterSprite.gameObject);
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("WiredBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale, true), RowID, count, BlockInnerSprite, BlockOuterSprite, 39));
                            ccms.totalJelly += 2;
                        }
                        break;
                    case 40:
                        {
                            BlockOuterSprite.gameObject.SetActive(true);
                            RotateWiredBlock(BlockOuterSprite.gameObject);
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("WiredBlock");
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");

                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale, true), RowID, count, BlockInnerSprite, BlockOuterSprite, 40));
                            ccms.totalJelly += 1;
                        }
                        break;
                    case 41:
                        {
                            BlockOuterSprite.gameObject.SetActive(true);
                            RotateWiredBlock(BlockOuterSprite.gameObject);
                            BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("WiredBlock");
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale, true), RowID, count, BlockInnerSprite, BlockOuterSprite, 41));
                        }
                        break;
                    // Cases 42–45 are plain jelly cells: 42 and 43 keep a candy, while 44 and 45
                    // create a stock candy and leave the block empty.
                    case 42:
                        {
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 42));
                            ccms.totalJelly += 2;
                        }
                        break;
                    case 43:
                        {
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 43));
                            ccms.totalJelly += 1;
                        }
                        break;
                    case 44:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 44));
                            ccms.totalJelly += 2;
                        }
                        break;
                    case 45:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                            BlockInnerSprite.gameObject.SetActive(true);
                            BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 45));
                            ccms.totalJelly += 1;
                        }
                        break;
                    // Case 46 is a bare cell with its own candy; case 47 is a bare cell that only
                    // adds a stock candy.
                    case 46:
                        {
                            _BlockManagerList.Add(new BlockManager(Block.transform, GenerateCandy(Candy, CandyType, CandyBaseScale), RowID, count, BlockInnerSprite, BlockOuterSprite, 46));
                        }
                        break;
                    case 47:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 47));
                        }
                        break;
                    // Cases 50–52 cover the cell with a cloudLayer child showing layer-1, layer-2
                    // or layer-3 and leave it without a candy. Codes with no case, such as 48 or
                    // 49, add no BlockManager, so that row list ends up shorter than the column
                    // count.
                    case 50:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            BlockOuterSprite.gameObject.SetActive(true);

                            var cloudObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/cloudLayer"));
                            cloudObj.name = "cloudLayer";
                            cloudObj.transform.SetParent(BlockOuterSprite.transform, false);
                            var cloudSprite = cloudObj.GetComponent<tk2dSprite>();
                            cloudSprite.spriteId = cloudSprite.GetSpriteIdByName("layer-1");
                            cloudObj.transform.localPosition = new Vector3(0, 0, -0.001f);

                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 50));
                        }
                        break;
                    case 51:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            BlockOuterSprite.gameObject.SetActive(true);

                            var cloudObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/cloudLayer"));
                            cloudObj.name = "cloudLayer";
                            cloudObj.transform.SetParent(BlockOuterSprite.transform, false);
                            var cloudSprite = cloudObj.GetComponent<tk2dSprite>();
                            cloudSprite.spriteId = cloudSprite.GetSpriteIdByName("layer-2");
                            cloudObj.transform.localPosition = new Vector3(0, 0, -0.001f);

                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 51));
                        }
                        break;

                    case 52:
                        {
                            GenerateGarbaseCandy(Candy, CandyType, CandyBaseScale, StockCandyPosition);
                            BlockOuterSprite.gameObject.SetActive(true);

                            var cloudObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/cloudLayer"));
                            cloudObj.name = "cloudLayer";
                            cloudObj.transform.SetParent(BlockOuterSprite.transform, false);
                            var cloudSprite = cloudObj.GetComponent<tk2dSprite>();
                            cloudSprite.spriteId = cloudSprite.GetSpriteIdByName("layer-3");
                            cloudObj.transform.localPosition = new Vector3(0, 0, -0.001f);

                            _BlockManagerList.Add(new BlockManager(Block.transform, null, RowID, count, BlockInnerSprite, BlockOuterSprite, 52));
                        }
                        break;
                }

                // Moves one cell right; the block position still advances for cells with no case.
                ObjectMovePosition_X = ObjectMovePosition_X + ccms.ObjectBaseScale;
                count++;
            }
            ccms._BlockList.Add(_BlockManagerList);
            ObjectMovePosition_Y = ObjectMovePosition_Y - ccms.ObjectBaseScale;
            // After a row, X rewinds by TotalColumnCount cells and Y moves down one cell, so with
            // 9 columns and cell size s, X goes back 9s to the first column.
            ObjectMovePosition_X = ObjectMovePosition_X - (ccms.ObjectBaseScale * (ccms.TotalColumnCount));
            RowID++;
        }


        // The live jelly and stone counters start equal to the totals summed over all cells.
        ccms.jellyCounter = ccms.totalJelly;
        ccms.stoneCounter = ccms.totalStone;

        // Positive areas: area i covers posAreaHeight[i] rows from row posAreaX[i] and
        // posAreaWidth[i] columns from column posAreaY[i], read from GamePlay.instance._BlockList.
        // Start 1,2 with width 3 and height 2 covers rows 1–2 and columns 2–4.
        if (xDoc.Root.Element("posAreaX") != null)
        {
            List<int> posAreaX = xDoc.Root.Element("posAreaX").Value.Split(',').Select(int.Parse).ToArray().ToList();
            List<int> posAreaY = xDoc.Root.Element("posAreaY").Value.Split(',').Select(int.Parse).ToArray().ToList();
            List<int> posAreaWidth = xDoc.Root.Element("posAreaWidth").Value.Split(',').Select(int.Parse).ToArray().ToList();
            List<int> posAreaHeight = xDoc.Root.Element("posAreaHeight").Value.Split(',').Select(int.Parse).ToArray().ToList();
            for (int i = 0; i < posAreaX.Count; i++)
            {
                List<BlockManager> _tmpBlockList = new List<BlockManager>();

                for (int j = 0; j < posAreaHeight[i]; j++)
                {
                    for (int k = 0; k < posAreaWidth[i]; k++)
                    {
                        _tmpBlockList.Add(GamePlay.instance._BlockList[posAreaX[i] + j][posAreaY[i] + k]);
                    }
                }

                GamePlay.instance.positiveAreas.Add(_tmpBlockList);
            }
        }

        // Same -1 sharing rule as the other power lists, applied to GamePlay.instance;
        // PosAreaPowerProb must exist whenever PosAreaPowerList does.
        XElement paPowerList = xDoc.Root.Element("PosAreaPowerList");
        if (paPowerList != null)
        {
            XElement PowersProb = xDoc.Root.Element("PosAreaPowerProb");
            GamePlay.instance.posAreaPowersList = paPowerList.Value.Split(',').Select(int.Parse).ToArray().ToList();
            GamePlay.instance.posAreaPowersProb = PowersProb.Value.Split(',').Select(float.Parse).ToArray().ToList();
            float total = 100;
            int count1 = 0;
            foreach (float item in GamePlay.instance.posAreaPowersProb)
            {
                if (item == -1)
                {
                    count1++;
                }
                else
                {
                    total -= item;
                }
            }

            if (count1 > 0)
            {
                float vals = total / count1;
                for (int i = 0; i < GamePlay.instance.posAreaPowersProb.Count; i++)
                {
                    if (GamePlay.instance.posAreaPowersProb[i] == -1)
                    {
                        GamePlay.instance.posAreaPowersProb[i] = vals;
                    }
                }
            }
        }

        // ringggBlocks and ringggBlocksList receive the same BlockManagers in the same order, one
        // inner list per ring.
        for (int i = 0; i < ringggBlockRowList.Count; i++)
        {

            ccms.ringggBlocks.Add(new List<BlockManager>());
            ccms.ringggBlocksList.Add(new List<BlockManager>());
        }

        if (ringggBlockRowList.Count > 0)
        {
            for (int l = 0; l < ringggBlockRowList.Count; l++)
            {
                for (int m = 0; m < ringggBlockRowList[l].Count; m++)
                {
                    ccms.ringggBlocks[l].Add(ccms._BlockList[ringggBlockRowList[l][m]][ringggBlockColList[l][m]]);
                    ccms.ringggBlocksList[l].Add(ccms._BlockList[ringggBlockRowList[l][m]][ringggBlockColList[l][m]]);
                }
            }
        }

        // Each ring prefab is chosen by its shape id, such as ring1, and parented to the block of
        // its first listed cell, so every ring needs at least one cell on the board. A hidden
        // TextContainer1 named health is parented to the same block and gets the same tag.
        for (int j = 0; j < ringggShapeIds.Count; j++)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/ring" + ringggShapeIds[j]));
            obj.name = "ring";
            obj.tag = ringggShapeIds[j].ToString();

            Transform blockTransform = ccms._BlockList[ringggBlockRowList[j][0]][ringggBlockColList[j][0]]._Block.transform;
            obj.transform.SetParent(blockTransform);
            obj.transform.localScale = Vector3.one;

            GameObject droppingBubbleTextObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/TextContainer1"));
            droppingBubbleTextObj.tag = ringggShapeIds[j].ToString();
            droppingBubbleTextObj.name = "health";
            droppingBubbleTextObj.transform.SetParent(blockTransform);
            droppingBubbleTextObj.SetActive(false);
            droppingBubbleTextObj.transform.localScale = Vector3.one;


            // Shapes 1 and 2 sit 0.395 right and down from that block, shape 3 twice as far at
            // 0.79, and each sets its own starting text; the health text sits at z −0.17, just in
            // front of the ring at −0.1. Other ids keep their positions from the prefab.
            if (ringggShapeIds[j] == 1)
            {
                obj.transform.localPosition = new Vector3(0.395f, -0.395f, -0.1f);
                droppingBubbleTextObj.transform.localPosition = new Vector3(0.395f, -0.395f, -0.17f);
                droppingBubbleTextObj.GetComponent<TextMesh>().text = "6";
            }
            else if (ringggShapeIds[j] == 2)
            {
                obj.transform.localPosition = new Vector3(0.395f, -0.395f, -0.1f);
                droppingBubbleTextObj.transform.localPosition = new Vector3(0.395f, -0.395f, -0.17f);
                droppingBubbleTextObj.GetComponent<TextMesh>().text = "11";
            }
            else if (ringggShapeIds[j] == 3)
            {
                obj.transform.localPosition = new Vector3(0.79f, -0.79f, -0.1f);
                droppingBubbleTextObj.transform.localPosition = new Vector3(0.79f, -0.79f, -0.17f);
                droppingBubbleTextObj.GetComponent<TextMesh>().text = "10";
            }
        }


        // The princess totals count princess entries (one per PrincessBlockX value), not covered
        // cells.
        ccms.totalPrincess = ccms.princessCounter = princessBlockRowList.Count;

        for (int i = 0; i < princessBlockRowList.Count; i++)
        {

            ccms.princessBlocks.Add(new List<BlockManager>());
            ccms.princessBlocksList.Add(new List<BlockManager>());
        }

        if (princessBlockRowList.Count > 0)
        {
            for (int l = 0; l < princessBlockRowList.Count; l++)
            {
                for (int m = 0; m < princessBlockRowList[l].Count; m++)
                {
                    ccms.princessBlocks[l].Add(ccms._BlockList[princessBlockRowList[l][m]][princessBlockColList[l][m]]);
                    ccms.princessBlocksList[l].Add(ccms._BlockList[princessBlockRowList[l][m]][princessBlockColList[l][m]]);
                }
            }
        }

        // For each princess, shapeIdsX lists sprite names for flipped pieces and shapeIds the
        // glass sprite for each piece. Shapes 8, 11, 12, 16, 17 and 18 cancel the flip in place,
        // so they are drawn unflipped.
        for (int j = 0; j < princessShapeIds.Count; j++)
        {
            List<int> shapeIdsX = new List<int>();

            if (flipShapeX[j])
            {
                if (princessShapeIds[j] == 1)
                {
                    shapeIdsX = new List<int>() { 0, 2, 1, 4, 3 };
                }
                else if (princessShapeIds[j] == 2)
                {
                    shapeIdsX = new List<int>() { 0, 1, 4, 3, 2, 5 };
                }
                else if (princessShapeIds[j] == 3)
                {
                    shapeIdsX = new List<int>() { 0, 1, 4, 3, 2, 9, 8, 7, 6, 5 };
                }
                else if (princessShapeIds[j] == 4)
                {
                    shapeIdsX = new List<int>() { 0, 3, 2, 1 };
                }
                else if (princessShapeIds[j] == 5)
                {
                    shapeIdsX = new List<int>() { 0, 1, 2, 3 };
                }
                else if (princessShapeIds[j] == 6)
                {
                    shapeIdsX = new List<int>() { 0, 3, 2, 1, 6, 5, 4 };
                }
                else if (princessShapeIds[j] == 7)
                {
                    shapeIdsX = new List<int>() { 0, 2, 1, 4, 3, 6, 5 };
                }
                else if (princessShapeIds[j] == 8)
                {
                    flipShapeX[j] = false;
                }
                else if (princessShapeIds[j] == 9)
                {
                    shapeIdsX = new List<int>() { 0, 1, 6, 5, 4, 3, 2, 7, 8, 9 };
                }
                else if (princessShapeIds[j] == 10)
                {
                    shapeIdsX = new List<int>() { 0, 2, 1, 6, 5, 4, 3 };
                }
                else if (princessShapeIds[j] == 11)
                {
                    flipShapeX[j] = false;
                }
                else if (princessShapeIds[j] == 12)
                {
                    flipShapeX[j] = false;
                }
                else if (princessShapeIds[j] == 13)
                {
                    shapeIdsX = new List<int>() { 0, 2, 1, 6, 5, 4, 3, 8, 7, 12, 11, 10, 9, 14, 13 };
                }
                else if (princessShapeIds[j] == 14)
                {
                    shapeIdsX = new List<int>() { 0, 5, 4, 3, 2, 1, 10, 9, 8, 7, 6, 15, 14, 13, 12, 11, 18, 17, 16 };
                }
                else if (princessShapeIds[j] == 15)
                {
                    shapeIdsX = new List<int>() { 0, 1, 2, 5, 4, 3, 6 };
                }
                else if (princessShapeIds[j] == 16)
                {
                    flipShapeX[j] = false;
                }
                else if (princessShapeIds[j] == 17)
                {
                    flipShapeX[j] = false;
                }
                else if (princessShapeIds[j] == 18)
                {
                    flipShapeX[j] = false;
                }
                else if (princessShapeIds[j] == 19)
                {
                    shapeIdsX = new List<int>() { 0, 1, 2 };
                }
            }

            // shapeIds needs at least as many entries as the princess has cells, because piece m
            // reads shapeIds[m].
            List<int> shapeIds = new List<int>();
            if (princessShapeIds[j] == 1)
            {
                shapeIds = new List<int>() { 2, 3, 4, 5 };
            }
            else if (princessShapeIds[j] == 2)
            {
                shapeIds = new List<int>() { 17, 10, 11, 12, 1 };
            }
            else if (princessShapeIds[j] == 3)
            {
                shapeIds = new List<int>() { 17, 2, 11, 3, 10, 13, 13, 13, 12 };
            }
            else if (princessShapeIds[j] == 4)
            {
                shapeIds = new List<int>() { 10, 7, 12 };
            }
            else if (princessShapeIds[j] == 5)
            {
                shapeIds = new List<int>() { 17, 6, 1 };
            }
            else if (princessShapeIds[j] == 6)
            {
                shapeIds = new List<int>() { 2, 14, 3, 4, 13, 5 };
            }
            else if (princessShapeIds[j] == 7)
            {
                shapeIds = new List<int>() { 2, 3, 15, 16, 4, 5 };
            }
            else if (princessShapeIds[j] == 8)
            {
                shapeIds = new List<int>() { 2, 3, 2, 11, 11, 3, 4, 11, 11, 5, 4, 5 };
            }
            else if (princessShapeIds[j] == 9)
            {
                shapeIds = new List<int>() { 17, 10, 7, 11, 7, 12, 6, 6, 1 };
            }
            else if (princessShapeIds[j] == 10)
            {
                shapeIds = new List<int>() { 17, 17, 4, 7, 7, 5 };
            }
            else if (princessShapeIds[j] == 11)
            {
                shapeIds = new List<int>() { 17, 4, 12 };
            }
            else if (princessShapeIds[j] == 12)
            {
                shapeIds = new List<int>() { 17, 10, 5 };
            }
            else if (princessShapeIds[j] == 13)
            {
                shapeIds = new List<int>() { 2, 3, 10, 11, 11, 12, 15, 16, 10, 11, 11, 12, 4, 5 };
            }
            else if (princessShapeIds[j] == 14)
            {
                shapeIds = new List<int>() { 2, 14, 14, 14, 3, 15, 11, 11, 11, 16, 4, 11, 11, 11, 5, 4, 13, 5 };
            }
            else if (princessShapeIds[j] == 15)
            {
                shapeIds = new List<int>() { 17, 6, 10, 11, 12, 1 };
            }
            else if (princessShapeIds[j] == 16)
            {
                shapeIds = new List<int>() { 17, 5, 10 };
            }
            else if (princessShapeIds[j] == 17)
            {
                shapeIds = new List<int>() { 17, 4, 12 };
            }
            else if (princessShapeIds[j] == 18)
            {
                shapeIds = new List<int>() { 17, 15, 3, 15, 5, 1 };
            }
            else if (princessShapeIds[j] == 19)
            {
                shapeIds = new List<int>() { 17, 1 };
            }

            // Random.Range with ints excludes the upper bound, so the glass fade delay is 3–7, and
            // every piece of this princess gets the same value.
            float randomNo = (Random.Range(3, 8));
            // Piece m shows sprite m + 1, or shapeIdsX[m + 1] with FlipX when flipped, plus glass
            // sprite shapeIds[m], and goes onto the princess's m-th cell. Flipped shape 5 maps
            // pieces to 1, 2, 3, the same as unflipped.
            for (int m = 0; m < princessBlockRowList[j].Count; m++)
            {
                // One prefab per piece: princess<shapeId>, tagged with the shape id and placed at
                // local z −0.1 on its block.
                GameObject princessObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/princess" + princessShapeIds[j]));
                princessObj.name = "princess";
                princessObj.tag = princessShapeIds[j].ToString();

                GameObject glass = princessObj.transform.Find("glass").gameObject;
                glass.GetComponent<tk2dSprite>().SetSprite(shapeIds[m].ToString());

                if (flipShapeX[j])
                {
                    princessObj.GetComponent<tk2dSprite>().SetSprite(shapeIdsX[m + 1].ToString());
                    princessObj.GetComponent<tk2dSprite>().FlipX = true;
                }
                else
                {
                    princessObj.GetComponent<tk2dSprite>().SetSprite((m + 1).ToString());
                }
                princessObj.transform.parent = ccms._BlockList[princessBlockRowList[j][m]][princessBlockColList[j][m]]._Block.transform;
                princessObj.transform.localScale = Vector3.one;
                princessObj.transform.localPosition = new Vector3(0, 0, -0.1f);
                princessObj.transform.Find("glass/glassObject").gameObject.GetComponent<s_GlassFadeAnimation>().delay = randomNo;
            }
        }

        // Third CandyTag pass: turns plain candies into special pieces by code. Every call needs
        // the block at [RowID][count] to hold a candy, so a code on a cell whose block got only a
        // stock candy is skipped.
        RowID = 0;
        bool spiderUsed = false;
        foreach (XElement CandyNodeList in xDoc.Descendants("CandyTag"))
        {
            string[] stringList = CandyNodeList.Value.Split(',');

            int count = 0;
            foreach (string i in stringList)
            {
                // Codes 8, 13, 14 and 15 add power 4, 2, 1 and 3. Codes 9–12 and 16–18 call one
                // generator each on the cell's candy; codes 1–7 and 19 change nothing here.
                switch (int.Parse((i).ToString()))
                {
                    case 8:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            // AddPowerEffectToCandy is started as a coroutine on this object and
                            // can keep running after this method returns.
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 4, false, -1, true, false));
                        }
                        break;
                    case 9:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateObjectBreak(ccms._BlockList[RowID][count]._Candy);
                        }
                        break;
                    case 10:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateSpecialCandy(ccms._BlockList[RowID][count]._Candy);
                        }
                        break;
                    case 11:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateRock(ccms._BlockList[RowID][count]._Candy);
                        }
                        break;
                    case 12:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateSpecialRock(ccms._BlockList[RowID][count]._Candy);
                        }
                        break;
                    case 13:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 2, false, -1, true, false));
                        }
                        break;
                    case 14:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 1, false, -1, true, false));
                        }
                        break;
                    case 15:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 3, false, -1, true, false));
                        }
                        break;
                    case 16:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateBomb(ccms._BlockList[RowID][count]._Candy);
                        }
                        break;
                    case 17:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateTimeAddCandy(ccms._BlockList[RowID][count]._Candy);
                        }
                        break;
                    case 18:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateMovesAddCandy(ccms._BlockList[RowID][count]._Candy);
                        }
                        break;
                    // Codes 21–27, 28–34, 35–41 and 42–48 pass 1–7 to GenerateColorBlastCandy,
                    // GenerateSurprisePowerCandy, GenerateLock and GenerateKey; 76–82, 83–89 and
                    // 96–102 do the same for GenerateObjB, GenerateObjA and GenerateCandyBag.
                    case 21:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateColorBlastCandy(ccms._BlockList[RowID][count]._Candy, 1);
                        }
                        break;
                    case 22:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateColorBlastCandy(ccms._BlockList[RowID][count]._Candy, 2);
                        }
                        break;
                    case 23:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateColorBlastCandy(ccms._BlockList[RowID][count]._Candy, 3);
                        }
                        break;
                    case 24:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateColorBlastCandy(ccms._BlockList[RowID][count]._Candy, 4);
                        }
                        break;
                    case 25:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateColorBlastCandy(ccms._BlockList[RowID][count]._Candy, 5);
                        }
                        break;
                    case 26:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateColorBlastCandy(ccms._BlockList[RowID][count]._Candy, 6);
                        }
                        break;
                    case 27:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateColorBlastCandy(ccms._BlockList[RowID][count]._Candy, 7);
                        }
                        break;
                    case 28:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateSurprisePowerCandy(ccms._BlockList[RowID][count]._Candy, 1);
                        }
                        break;
                    case 29:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateSurprisePowerCandy(ccms._BlockList[RowID][count]._Candy, 2);
                        }
                        break;
                    case 30:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateSurprisePowerCandy(ccms._BlockList[RowID][count]._Candy, 3);
                        }
                        break;
                    case 31:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateSurprisePowerCandy(ccms._BlockList[RowID][count]._Candy, 4);
                        }
                        break;
                    case 32:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateSurprisePowerCandy(ccms._BlockList[RowID][count]._Candy, 5);
                        }
                        break;
                    case 33:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateSurprisePowerCandy(ccms._BlockList[RowID][count]._Candy, 6);
                        }
                        break;
                    case 34:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateSurprisePowerCandy(ccms._BlockList[RowID][count]._Candy, 7);
                        }
                        break;
                    case 35:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateLock(ccms._BlockList[RowID][count]._Candy, 1);
                        }
                        break;
                    case 36:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateLock(ccms._BlockList[RowID][count]._Candy, 2);
                        }
                        break;
                    case 37:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateLock(ccms._BlockList[RowID][count]._Candy, 3);
                        }
                        break;
                    case 38:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateLock(ccms._BlockList[RowID][count]._Candy, 4);
                        }
                        break;
                    case 39:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateLock(ccms._BlockList[RowID][count]._Candy, 5);
                        }
                        break;
                    case 40:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateLock(ccms._BlockList[RowID][count]._Candy, 6);
                        }
                        break;
                    case 41:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateLock(ccms._BlockList[RowID][count]._Candy, 7);
                        }
                        break;
                    case 42:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateKey(ccms._BlockList[RowID][count]._Candy, 1);
                        }
                        break;
                    case 43:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateKey(ccms._BlockList[RowID][count]._Candy, 2);
                        }
                        break;
                    case 44:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateKey(ccms._BlockList[RowID][count]._Candy, 3);
                        }
                        break;
                    case 45:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateKey(ccms._BlockList[RowID][count]._Candy, 4);
                        }
                        break;
                    case 46:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateKey(ccms._BlockList[RowID][count]._Candy, 5);
                        }
                        break;
                    case 47:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateKey(ccms._BlockList[RowID][count]._Candy, 6);
                        }
                        break;
                    case 48:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateKey(ccms._BlockList[RowID][count]._Candy, 7);
                        }
                        break;
                    // Code 49 passes both the candy and its block to GenerateIng.
                    case 49:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateIng(ccms._BlockList[RowID][count]._Candy, ccms._BlockList[RowID][count]);
                        }
                        break;
                    case 50: //dragon
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateDragon(ccms._BlockList[RowID][count]._Candy);
                        }
                        break;
                    // Codes 51 and 52 create bugs of kind 1 and 0; codes 53 and 54 create eggs of
                    // kind 1 and 0.
                    case 51:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateBug(ccms._BlockList[RowID][count]._Candy, 1);
                        }
                        break;
                    case 52:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateBug(ccms._BlockList[RowID][count]._Candy, 0);
                        }
                        break;
                    case 53:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateEgg(ccms._BlockList[RowID][count]._Candy, 1);
                        }
                        break;
                    case 54:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateEgg(ccms._BlockList[RowID][count]._Candy, 0);
                        }
                        break;
                    // Codes 55–75 form seven groups of three: within a group the first adds power
                    // 2, the second 1, the third 3, and the group number 1–7 is passed last. Code
                    // 61 is group 3, first place, so power 2 with 3.
                    case 55:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 2, false, -1, true, false, 1));
                        }
                        break;
                    case 56:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 1, false, -1, true, false, 1));
                        }
                        break;
                    case 57:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 3, false, -1, true, false, 1));
                        }
                        break;
                    case 58:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 2, false, -1, true, false, 2));
                        }
                        break;
                    case 59:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 1, false, -1, true, false, 2));
                        }
                        break;
                    case 60:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 3, false, -1, true, false, 2));
                        }
                        break;
                    case 61:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 2, false, -1, true, false, 3));
                        }
                        break;
                    case 62:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 1, false, -1, true, false, 3));
                        }
                        break;
                    case 63:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 3, false, -1, true, false, 3));
                        }
                        break;
                    case 64:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 2, false, -1, true, false, 4));
                        }
                        break;
                    case 65:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 1, false, -1, true, false, 4));
                        }
                        break;
                    case 66:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 3, false, -1, true, false, 4));
                        }
                        break;
                    case 67:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 2, false, -1, true, false, 5));
                        }
                        break;
                    case 68:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 1, false, -1, true, false, 5));
                        }
                        break;
                    case 69:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 3, false, -1, true, false, 5));
                        }
                        break;
                    case 70:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 2, false, -1, true, false, 6));
                        }
                        break;
                    case 71:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 1, false, -1, true, false, 6));
                        }
                        break;
                    case 72:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 3, false, -1, true, false, 6));
                        }
                        break;
                    case 73:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 2, false, -1, true, false, 7));
                        }
                        break;
                    case 74:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 1, false, -1, true, false, 7));
                        }
                        break;
                    case 75:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            StartCoroutine(ccms.AddPowerEffectToCandy(ccms._BlockList[RowID][count], 3, false, -1, true, false, 7));
                        }
                        break;
                    case 76:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateObjB(ccms._BlockList[RowID][count]._Candy, 1);
                        }
                        break;
                    case 77:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateObjB(ccms._BlockList[RowID][count]._Candy, 2);
                        }
                        break;
                    case 78:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateObjB(ccms._BlockList[RowID][count]._Candy, 3);
                        }
                        break;
                    case 79:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateObjB(ccms._BlockList[RowID][count]._Candy, 4);
                        }
                        break;
                    case 80:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateObjB(ccms._BlockList[RowID][count]._Candy, 5);
                        }
                        break;
                    case 81:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateObjB(ccms._BlockList[RowID][count]._Candy, 6);
                        }
                        break;
                    case 82:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateObjB(ccms._BlockList[RowID][count]._Candy, 7);
                        }
                        break;
                    case 83:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateObjA(ccms._BlockList[RowID][count]._Candy, 1);
                        }
                        break;
                    case 84:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateObjA(ccms._BlockList[RowID][count]._Candy, 2);
                        }
                        break;
                    case 85:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateObjA(ccms._BlockList[RowID][count]._Candy, 3);
                        }
                        break;
                    case 86:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateObjA(ccms._BlockList[RowID][count]._Candy, 4);
                        }
                        break;
                    case 87:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateObjA(ccms._BlockList[RowID][count]._Candy, 5);
                        }
                        break;
                    case 88:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateObjA(ccms._BlockList[RowID][count]._Candy, 6);
                        }
                        break;
                    case 89:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateObjA(ccms._BlockList[RowID][count]._Candy, 7);
                        }
                        break;
                    // Codes 90 and 91 call GenerateObjD and GenerateObjC with 0.
                    case 90:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateObjD(ccms._BlockList[RowID][count]._Candy, 0);
                        }
                        break;
                    case 91:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateObjC(ccms._BlockList[RowID][count]._Candy, 0);
                        }
                        break;
                    // Code 95 creates a bug of kind 2 and marks the spider component as needed.
                    case 95:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            spiderUsed = true;
                            ccms.GenerateBug(ccms._BlockList[RowID][count]._Candy, 2);
                        }
                        break;
                    case 96:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateCandyBag(ccms._BlockList[RowID][count]._Candy, 1);
                        }
                        break;
                    case 97:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateCandyBag(ccms._BlockList[RowID][count]._Candy, 2);
                        }
                        break;
                    case 98:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateCandyBag(ccms._BlockList[RowID][count]._Candy, 3);
                        }
                        break;
                    case 99:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateCandyBag(ccms._BlockList[RowID][count]._Candy, 4);
                        }
                        break;
                    case 100:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateCandyBag(ccms._BlockList[RowID][count]._Candy, 5);
                        }
                        break;
                    case 101:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateCandyBag(ccms._BlockList[RowID][count]._Candy, 6);
                        }
                        break;
                    case 102:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateCandyBag(ccms._BlockList[RowID][count]._Candy, 7);
                        }
                        break;
                    // Code 103 creates a bubble fish on the cell's candy.
                    case 103:
                        if (ccms._BlockList[RowID][count]._Candy != null)
                        {
                            ccms.GenerateBubbleFish(ccms._BlockList[RowID][count]._Candy);
                        }
                        break;
                }

                // Codes 96–102 mark candy bags as used even when the cell has no candy to
                // decorate.
                if ((int.Parse((i).ToString()) >= 96) && (int.Parse((i).ToString()) <= 102))
                {
                    candyBagUsed = true;
                }
                count++;
            }
            RowID++;
        }

        // With no code 95 on the cells that had a candy, the spiderSounds component is removed
        // from this object.
        if (!spiderUsed)
            Destroy(gameObject.GetComponent<spiderSounds>());

        // Only a board of exactly 9 columns passes true to setBoardCamPos.
        if (ccms.TotalColumnCount == 9)
        {
            setBoardCamPos(true);
        }
        else
        {
            setBoardCamPos(false);
        }

        // yPoint is 0.6 above the first block on 9-column boards and 0.9 otherwise, capped at 3.2.
        float yPoint = 0;
        if (ccms.TotalColumnCount == 9)
        {
            yPoint = ccms._BlockList[0][0]._Block.position.y + 0.6f;
        }
        else
        {
            yPoint = ccms._BlockList[0][0]._Block.position.y + 0.9f;
        }
        yPoint = yPoint >= 3.2f ? 3.2f : yPoint;
        Transform rootObj = GamePlayUI.instance.ObjectiveContainer;
        // Objective panels: each pass instantiates a fresh copy of ObjecticeContainerTemplate
        // under ObjectiveContainer and fills it only if the copy starts inactive; the loop breaks
        // after filling one, so each objective gets one panel. The jelly panel shows totalJelly.
        if (ccms.objectives[1])
        {
            bool _isSlotAvailable = false;
            for (int i = 1; i <= 4; i++)
            {
                Transform objectiveContainer = Instantiate(GamePlayUI.instance.ObjecticeContainerTemplate);
                objectiveContainer.SetParent(rootObj);
                objectiveContainer.localScale = Vector3.one;
                if (objectiveContainer != null)
                {
                    if (!objectiveContainer.gameObject.activeSelf)
                    {
                        objectiveContainer.gameObject.SetActive(true);
                        objectiveContainer.name = "ObjJelly";
                        objectiveContainer.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objLayer");
                        objectiveContainer.Find("txt-Count").GetComponent<Text>().text = ccms.totalJelly.ToString();
                        _isSlotAvailable = true;
                        break;
                    }
                }
            }

            if (!_isSlotAvailable)
            {

            }
        }
        // The stone panel, shown for flag 3, displays totalStone with the objWalnut sprite.
        if (ccms.objectives.Length > 3)
        {
            if (ccms.objectives[3])
            {
                bool _isSlotAvailable = false;
                for (int i = 1; i <= 4; i++)
                {
                    Transform objectiveContainer = Instantiate(GamePlayUI.instance.ObjecticeContainerTemplate);
                    objectiveContainer.SetParent(rootObj);
                    objectiveContainer.localScale = Vector3.one;
                    if (objectiveContainer != null)
                    {
                        if (!objectiveContainer.gameObject.activeSelf)
                        {
                            objectiveContainer.gameObject.SetActive(true);
                            objectiveContainer.name = "ObjStone";
                            objectiveContainer.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objWalnut");
                            objectiveContainer.Find("txt-Count").GetComponent<Text>().text = ccms.totalStone.ToString();
                            _isSlotAvailable = true;
                            break;
                        }
                    }
                }

                if (!_isSlotAvailable)
                {

                }
            }
        }

        // One panel per order, named img-gameobjective-<id>, with its sprite set by setOrderSprite
        // and its count taken from orderCounts at the same index. If no copy comes up inactive,
        // the remaining orders are skipped.
        if (ccms.objectives[2])
        {
            for (int i = 0; i < ccms.orderNo.Count; i++)
            {
                bool _isSlotAvailable = false;
                for (int j = 1; j <= 4; j++)
                {
                    Transform objectiveContainer = Instantiate(GamePlayUI.instance.ObjecticeContainerTemplate);
                    objectiveContainer.SetParent(rootObj);
                    objectiveContainer.localScale = Vector3.one;
                    if (objectiveContainer != null)
                    {
                        if (!objectiveContainer.gameObject.activeSelf)
                        {
                            objectiveContainer.gameObject.SetActive(true);
                            objectiveContainer.name = "img-gameobjective-" + ccms.orderNo[i];
                            setOrderSprite(objectiveContainer.Find("img-objective"), ccms.orderNo[i]);
                            objectiveContainer.Find("txt-Count").GetComponent<Text>().text = ccms.orderCounts[i].ToString();
                            _isSlotAvailable = true;
                            break;
                        }
                    }
                }

                if (!_isSlotAvailable)
                {
                    break;
                }
            }

        }

        if (ccms.objectives.Length > 4)
        {
            if (ccms.objectives[4])
            {
                // The princess panel and the birdSound object appear only when isPrincessObjective
                // is true; the panel shows the princess count.
                if (isPrincessObjective)
                {
                    bool _isSlotAvailable = false;
                    for (int i = 1; i <= 4; i++)
                    {
                        Transform objectiveContainer = null;
                        objectiveContainer = Instantiate(GamePlayUI.instance.ObjecticeContainerTemplate);
                        objectiveContainer.SetParent(rootObj);
                        objectiveContainer.localScale = Vector3.one;

                        if (objectiveContainer != null)
                        {
                            if (!objectiveContainer.gameObject.activeSelf)
                            {
                                objectiveContainer.gameObject.SetActive(true);
                                objectiveContainer.name = "ObjPrincess";
                                objectiveContainer.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "bird-1");
                                objectiveContainer.Find("txt-Count").GetComponent<Text>().text = ccms.totalPrincess.ToString();
                                _isSlotAvailable = true;
                                break;
                            }
                        }
                    }

                    if (!_isSlotAvailable)
                    {

                    }

                    GameObject princessDance = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/birdSound"));
                    princessDance.transform.parent = transform;
                }

            }
        }
        // When princess pieces are not an objective, flag 4 is cleared after setup, so
        // ccms.objectives no longer reports a princess goal even though the pieces were placed.
        if (!isPrincessObjective && ccms.objectives.Length > 4)
        {
            ccms.objectives[4] = false;
        }

        if (ccms.objectives.Length > 5)
        {
            if (ccms.objectives[5])
            {
                // ingCounter starts at the Ingredient total read earlier, and the fish panel shows
                // the same number.
                ccms.ingCounter = ccms.totalIng;
                bool _isSlotAvailable = false;
                for (int i = 1; i <= 4; i++)
                {
                    Transform objectiveContainer = null;
                    objectiveContainer = Instantiate(GamePlayUI.instance.ObjecticeContainerTemplate);
                    objectiveContainer.SetParent(rootObj);
                    objectiveContainer.localScale = Vector3.one;

                    if (objectiveContainer != null)
                    {
                        if (!objectiveContainer.gameObject.activeSelf)
                        {
                            objectiveContainer.gameObject.SetActive(true);
                            objectiveContainer.name = "ObjIng";
                            objectiveContainer.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objFish");
                            objectiveContainer.Find("txt-Count").GetComponent<Text>().text = ccms.totalIng.ToString();
                            _isSlotAvailable = true;
                            break;
                        }
                    }
                }

                if (!_isSlotAvailable)
                {

                }
            }
        }

        #region Ing Exit
        if (ccms.objectives.Length > 5)
        {
            if (ccms.objectives[5])
            {
                // Ingredient exits: for each listed column, scanning from the last row upward, the
                // lowest block with _BlockType above 2 is the exit; a column with none adds
                // nothing.
                XElement IngExit = xDoc.Root.Element("IngredientExitCol");
                if (IngExit != null)
                {
                    if (IngExit.Value.Length > 0)
                    {
                        string[] IngExitColumnList = IngExit.Value.Split(',');
                        for (int i = 0; i < IngExitColumnList.Count(); i++)
                        {
                            int exitCol = int.Parse(IngExitColumnList[i]);
                            for (int j = ccms.TotalRowCount - 1; j >= 0; j--)
                            {
                                if (ccms._BlockList[j][exitCol]._BlockType > 2)
                                {
                                    ccms.ingExit.Add(ccms._BlockList[j][exitCol]);
                                    break;
                                }
                            }
                        }

                    }
                }

                // When no listed column gave an exit, or none were listed, every column's lowest
                // block of type above 2 becomes an exit.
                if (ccms.ingExit.Count == 0)
                {
                    for (int i = 0; i < ccms.TotalColumnCount; i++)
                    {
                        for (int j = ccms.TotalRowCount - 1; j >= 0; j--)
                        {
                            if (ccms._BlockList[j][i]._BlockType > 2)
                            {
                                ccms.ingExit.Add(ccms._BlockList[j][i]);
                                break;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Ing Entry

        if (ccms.objectives.Length > 5)
        {
            if (ccms.objectives[5])
            {
                // Entry columns are taken as listed, with no range check against the board.
                XElement IngEntry = xDoc.Root.Element("IngredientEntryCol");
                if (IngEntry != null)
                {
                    if (IngEntry.Value.Length > 0)
                    {
                        string[] IngEntryColumnList = IngEntry.Value.Split(',');
                        for (int i = 0; i < IngEntryColumnList.Count(); i++)
                        {
                            int entryCol = int.Parse(IngEntryColumnList[i]);
                            ccms.ingEntryColumns.Add(entryCol);
                        }
                    }
                }

                // An absent or empty IngredientEntryCol allows every column, 0 to TotalColumnCount
                // − 1.
                if (ccms.ingEntryColumns.Count == 0)
                {
                    for (int i = 0; i < ccms.TotalColumnCount; i++)
                    {
                        ccms.ingEntryColumns.Add(i);
                    }
                }
            }
        }
        #endregion

        // Counts the active children of the objective container.
        int totalOrder = 0;
        foreach (Transform child in rootObj)
        {
            if (child.gameObject.activeSelf)
            {
                totalOrder++;
            }
        }

        #region Sticks
        // Each Stick element joins two cells given by Block1Row/Block1Col and Block2Row/Block2Col,
        // all required.
        IEnumerable<XElement> xnStickList = from sticklist in xDoc.Descendants("Stick") select sticklist;
        if (xnStickList.Count() > 0)
        {
            for (int i = 0; i < xnStickList.Count(); i++)
            {
                XElement xeStick = xnStickList.ElementAt(i);
                int b1r = -1, b1c = -1, b2r = -1, b2c = -1;
                bool BreakSide = false;
                int count = 1;
                b1r = int.Parse(xeStick.Element("Block1Row").Value);
                b1c = int.Parse(xeStick.Element("Block1Col").Value);
                b2r = int.Parse(xeStick.Element("Block2Row").Value);
                b2c = int.Parse(xeStick.Element("Block2Col").Value);
                BreakSide = bool.Parse(xeStick.Element("IsBreakable").Value);
                XElement Stickcounter = xeStick.Element("Count");
                if (Stickcounter != null)
                    count = int.Parse(xeStick.Element("Count").Value);

                // Count defaults to 1 and non-positive values become 1; unbreakable sticks always
                // get 1, whatever Count says.
                if (count <= 0)
                {
                    count = 1;
                }

                if (BreakSide)
                    ccms.groupOfStick.Add(new StickManager(ccms._BlockList[b1r][b1c], ccms._BlockList[b2r][b2c], BreakSide, gameBoard.transform, count));
                else
                    ccms.groupOfStick.Add(new StickManager(ccms._BlockList[b1r][b1c], ccms._BlockList[b2r][b2c], BreakSide, gameBoard.transform, 1));
            }
        }

        // GenerateStick runs for every entry of groupOfStick, including any entries it held before
        // this call.
        if (ccms.groupOfStick.Count > 0)
        {
            foreach (StickManager s in ccms.groupOfStick)
            {
                GenerateStick(s);
            }
        }
        #endregion
        // Background pass: cells whose row and column parity match use bgBox1, mixed parity uses
        // bgBox2, giving a checkerboard where (0,0) and (1,1) get bgBox1 and (0,1) gets bgBox2.
        Transform pattern = gameBoard.transform.Find("pattern");
        List<BlockManager> BlankBox = new List<BlockManager>();
        foreach (List<BlockManager> blocks in ccms._BlockList)
        {
            foreach (BlockManager block in blocks)
            {
                bool opp = false;
                if (block._RowID % 2 == 0 && block._ColumnID % 2 == 0)
                {
                    opp = false;
                }
                else if (block._RowID % 2 != 0 && block._ColumnID % 2 != 0)
                {
                    opp = false;
                }
                else
                {
                    opp = true;
                }

                // Only types 0 and 1 count as blank here; they get BgBoxMask instead of a tile and
                // are collected in BlankBox for the inner corners.
                if (block._BlockType != 1 && block._BlockType != 0)
                {
                    GameObject BgBox = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBox"));
                    if (opp)
                    {
                        BgBox.GetComponent<tk2dSprite>().spriteId = BgBox.GetComponent<tk2dSprite>().GetSpriteIdByName("bgBox2");
                    }
                    else
                    {
                        BgBox.GetComponent<tk2dSprite>().spriteId = BgBox.GetComponent<tk2dSprite>().GetSpriteIdByName("bgBox1");
                    }

                    BgBox.transform.SetParent(block._Block);
                    // Tiles and masks sit at local z 0.5 under their block.
                    BgBox.transform.localPosition = new Vector3(0, 0, 0.5f);
                    BgBox.transform.localScale = Vector3.one;
                }
                else
                {
                    BlankBox.Add(block);

                    GameObject BgBoxMask = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
                    BgBoxMask.transform.SetParent(block._Block);
                    BgBoxMask.transform.localPosition = new Vector3(0, 0, 0.5f);
                    BgBoxMask.transform.localScale = Vector3.one;
                }
            }
        }
        #region swipe Row and Col
        // Swipe rows give every non-blank cell's tile the pet sprite. Direction 0 scans right to
        // left and puts one Lighting marker 0.45 right of the first cell found, rotating tiles
        // −90°; other directions scan left to right with the marker 0.45 left and 90° rotation.
        if (ccms.swipeRowId.Count > 0)
        {
            foreach (int id in ccms.swipeRowId)
            {
                bool lightingObj = false;
                // The direction is found with IndexOf, so a row id listed twice uses the direction
                // of its first entry both times.
                int dir = ccms.swipeRowDirection[ccms.swipeRowId.IndexOf(id)];
                if (dir == 0)
                {
                    for (int j = (ccms.TotalColumnCount - 1); j >= 0; j--)
                    {
                        var bm = ccms._BlockList[id][j];
                        if (bm._BlockType != 1 && bm._BlockType != 0)
                        {
                            // BgBox(Clone) is the tile made in the background pass; blank cells
                            // have none, and the type test keeps them out.
                            var bg = bm._Block.Find("BgBox(Clone)").gameObject;
                            GameObject Lighting = null;
                            if (!lightingObj)
                            {
                                lightingObj = true;
                                bg.GetComponent<tk2dSprite>().spriteId = bg.GetComponent<tk2dSprite>().GetSpriteIdByName("pet");

                                Lighting = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Lighting"));
                                Lighting.name = "lightingRow" + id;
                                Lighting.transform.position = new Vector3(bg.transform.position.x + 0.45f, bg.transform.position.y, bg.transform.position.z - 0.025f);
                                Lighting.transform.parent = gameBoard.transform;
                            }
                            else
                            {
                                bg.GetComponent<tk2dSprite>().spriteId = bg.GetComponent<tk2dSprite>().GetSpriteIdByName("pet");
                            }
                            bg.transform.localEulerAngles = new Vector3(0, 0, -90);
                            if (Lighting != null)
                            {
                                Lighting.transform.localEulerAngles = new Vector3(0, 0, -90);
                            }
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < ccms.TotalColumnCount; j++)
                    {
                        var bm = ccms._BlockList[id][j];
                        if (bm._BlockType != 1 && bm._BlockType != 0)
                        {
                            var bg = bm._Block.Find("BgBox(Clone)").gameObject;
                            GameObject Lighting = null;
                            if (!lightingObj)
                            {
                                lightingObj = true;
                                bg.GetComponent<tk2dSprite>().spriteId = bg.GetComponent<tk2dSprite>().GetSpriteIdByName("pet");

                                Lighting = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Lighting"));
                                Lighting.name = "lightingRow" + id;
                                Lighting.transform.position = new Vector3(bg.transform.position.x - 0.45f, bg.transform.position.y, bg.transform.position.z - 0.025f);
                                Lighting.transform.parent = gameBoard.transform;

                            }
                            else
                            {
                                bg.GetComponent<tk2dSprite>().spriteId = bg.GetComponent<tk2dSprite>().GetSpriteIdByName("pet");
                            }
                            bg.transform.localEulerAngles = new Vector3(0, 0, 90);
                            if (Lighting != null)
                            {
                                Lighting.transform.localEulerAngles = new Vector3(0, 0, 90);
                            }
                        }
                    }
                }
            }
        }

        // Swipe columns: direction 0 scans bottom to top with the marker 0.45 below the first cell
        // found and 180° rotation; other directions scan top to bottom with the marker 0.45 above
        // and no rotation.
        if (ccms.swipeColId.Count > 0)
        {
            foreach (int id in ccms.swipeColId)
            {
                bool lightingObj = false;
                int dir = ccms.swipeColDirection[ccms.swipeColId.IndexOf(id)];
                if (dir == 0)
                {
                    for (int j = (ccms.TotalRowCount - 1); j >= 0; j--)
                    {
                        var bm = ccms._BlockList[j][id];
                        if (bm._BlockType != 1 && bm._BlockType != 0)
                        {
                            var bg = bm._Block.Find("BgBox(Clone)").gameObject;
                            GameObject Lighting = null;
                            if (!lightingObj)
                            {
                                lightingObj = true;
                                bg.GetComponent<tk2dSprite>().spriteId = bg.GetComponent<tk2dSprite>().GetSpriteIdByName("pet");

                                Lighting = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Lighting"));
                                Lighting.name = "lightingCol" + id;
                                Lighting.transform.position = new Vector3(bg.transform.position.x, bg.transform.position.y - 0.45f, bg.transform.position.z - 0.025f);
                                Lighting.transform.parent = gameBoard.transform;
                            }
                            else
                            {
                                bg.GetComponent<tk2dSprite>().spriteId = bg.GetComponent<tk2dSprite>().GetSpriteIdByName("pet");
                            }
                            bg.transform.localEulerAngles = new Vector3(0, 0, 180);
                            if (Lighting != null)
                            {
                                Lighting.transform.localEulerAngles = new Vector3(0, 0, 180);
                            }
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < ccms.TotalRowCount; j++)
                    {
                        var bm = ccms._BlockList[j][id];
                        if (bm._BlockType != 1 && bm._BlockType != 0)
                        {
                            var bg = bm._Block.Find("BgBox(Clone)").gameObject;
                            if (!lightingObj)
                            {
                                GameObject Lighting = null;
                                lightingObj = true;
                                bg.GetComponent<tk2dSprite>().spriteId = bg.GetComponent<tk2dSprite>().GetSpriteIdByName("pet");

                                Lighting = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Lighting"));
                                Lighting.name = "lightingCol" + id;
                                Lighting.transform.position = new Vector3(bg.transform.position.x, bg.transform.position.y + 0.45f, bg.transform.position.z - 0.025f);
                                Lighting.transform.parent = gameBoard.transform;
                            }
                            else
                            {
                                bg.GetComponent<tk2dSprite>().spriteId = bg.GetComponent<tk2dSprite>().GetSpriteIdByName("pet");
                            }
                        }
                    }
                }
            }
        }
        #endregion

        // These lists record which blocks got a top, bottom, left or right border line; the corner
        // passes below read them.
        List<BlockManager> haveBottomBorder = new List<BlockManager>();
        List<BlockManager> haveTopBorder = new List<BlockManager>();
        List<BlockManager> haveLeftBorder = new List<BlockManager>();
        List<BlockManager> haveRightBorder = new List<BlockManager>();

        //border code
        for (int i = 0; i < GamePlay.instance.TotalColumnCount; i++)
        {
            bool firstone = false;
            for (int j = 0; j < GamePlay.instance.TotalRowCount; j++)
            {
                BlockManager block = GamePlay.instance._BlockList[j][i];
                if (block._BlockType != 1 && block._BlockType != 0 && !firstone)
                {
                    GameObject borderLine = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BorderLine"));
                    borderLine.name = "BorderLineT";
                    // The line is placed in pattern's space first, then reparented to the block;
                    // SetParent keeps its world position by default, and the local z is then set
                    // to 0.49.
                    borderLine.transform.SetParent(pattern.transform);
                    borderLine.transform.localScale = Vector3.one;
                    borderLine.transform.localPosition = new Vector3(block._Block.localPosition.x, block._Block.localPosition.y + 0.416f, -4.01f);
                    borderLine.transform.SetParent(block._Block);
                    borderLine.transform.localPosition = new Vector3(borderLine.transform.localPosition.x, borderLine.transform.localPosition.y, 0.49f);
                    haveTopBorder.Add(block);
                    firstone = true;
                }
                else if (block._BlockType == 1 || block._BlockType == 0)
                {
                    firstone = false;
                }
            }
        }

        for (int i = 0; i < GamePlay.instance.TotalColumnCount; i++)
        {
            bool firstone = false;
            for (int j = GamePlay.instance.TotalRowCount - 1; j >= 0; j--)
            {
                BlockManager block = GamePlay.instance._BlockList[j][i];
                if (block._BlockType != 1 && block._BlockType != 0 && !firstone)
                {
                    GameObject borderLine = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BorderLine"));
                    borderLine.name = "BorderLineB";
                    borderLine.transform.SetParent(pattern.transform);
                    borderLine.transform.localScale = Vector3.one;
                    borderLine.transform.localPosition = new Vector3(block._Block.localPosition.x, block._Block.localPosition.y - 0.416f, -4.01f);
                    borderLine.transform.SetParent(block._Block);
                    borderLine.transform.localPosition = new Vector3(borderLine.transform.localPosition.x, borderLine.transform.localPosition.y, 0.49f);
                    haveBottomBorder.Add(block);
                    firstone = true;
                }
                else if (block._BlockType == 1 || block._BlockType == 0)
                {
                    firstone = false;
                }
            }
        }

        for (int i = 0; i < GamePlay.instance.TotalRowCount; i++)
        {
            bool firstone = false;
            for (int j = 0; j < GamePlay.instance.TotalColumnCount; j++)
            {
                BlockManager block = GamePlay.instance._BlockList[i][j];
                if (block._BlockType != 1 && block._BlockType != 0 && !firstone)
                {
                    GameObject borderLine = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BorderLine"));
                    borderLine.name = "BorderLineL";
                    borderLine.transform.SetParent(pattern.transform);
                    borderLine.transform.localScale = Vector3.one;
                    borderLine.transform.localPosition = new Vector3(block._Block.localPosition.x - 0.416f, block._Block.localPosition.y, -4.01f);
                    borderLine.transform.localEulerAngles = new Vector3(borderLine.transform.localEulerAngles.x, borderLine.transform.localEulerAngles.y, 90);
                    borderLine.transform.SetParent(block._Block);
                    borderLine.transform.localPosition = new Vector3(borderLine.transform.localPosition.x, borderLine.transform.localPosition.y, 0.49f);
                    haveLeftBorder.Add(block);
                    firstone = true;
                }
                else if (block._BlockType == 1 || block._BlockType == 0)
                {
                    firstone = false;
                }
            }
        }

        for (int i = 0; i < GamePlay.instance.TotalRowCount; i++)
        {
            bool firstone = false;
            for (int j = GamePlay.instance.TotalColumnCount - 1; j >= 0; j--)
            {
                BlockManager block = GamePlay.instance._BlockList[i][j];
                if (block._BlockType != 1 && block._BlockType != 0 && !firstone)
                {
                    GameObject borderLine = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BorderLine"));
                    borderLine.name = "BorderLineR";
                    borderLine.transform.SetParent(pattern.transform);
                    borderLine.transform.localScale = Vector3.one;
                    borderLine.transform.localPosition = new Vector3(block._Block.localPosition.x + 0.416f, block._Block.localPosition.y, -4.01f);
                    borderLine.transform.localEulerAngles = new Vector3(borderLine.transform.localEulerAngles.x, borderLine.transform.localEulerAngles.y, 90);
                    borderLine.transform.SetParent(block._Block);
                    borderLine.transform.localPosition = new Vector3(borderLine.transform.localPosition.x, borderLine.transform.localPosition.y, 0.49f);
                    haveRightBorder.Add(block);
                    firstone = true;
                }
                else if (block._BlockType == 1 || block._BlockType == 0)
                {
                    firstone = false;
                }
            }
        }


        // Inner corners at blank cells: where the cell below has a top border and the cell to the
        // left has a right border, a border-3 BorderAngle goes 0.2041 left and 0.206 down, flipped
        // vertically.
        foreach (BlockManager block in BlankBox)
        {
            if ((block._RowID + 1) < GamePlay.instance.TotalRowCount && haveTopBorder.Contains(GamePlay.instance._BlockList[block._RowID + 1][block._ColumnID]) && (block._ColumnID - 1) >= 0 && haveRightBorder.Contains(GamePlay.instance._BlockList[block._RowID][block._ColumnID - 1]))
            {
                GameObject obj2 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BorderAngle"));
                obj2.transform.SetParent(pattern.transform);
                obj2.transform.localScale = Vector3.one;
                obj2.transform.localPosition = new Vector3(block._Block.localPosition.x - 0.2041f, block._Block.localPosition.y - 0.206f, -4.02f);
                obj2.GetComponent<tk2dSprite>().FlipY = true;
                obj2.GetComponent<tk2dSprite>().SetSprite("border-3");
                obj2.transform.SetParent(block._Block);
                obj2.transform.localPosition = new Vector3(obj2.transform.localPosition.x, obj2.transform.localPosition.y, 0.49f);
            }

            // The same test with the right-hand neighbour's left border puts the corner 0.2041
            // right and 0.206 down, flipped both ways.
            if ((block._RowID + 1) < GamePlay.instance.TotalRowCount && haveTopBorder.Contains(GamePlay.instance._BlockList[block._RowID + 1][block._ColumnID]) && (block._ColumnID + 1) < GamePlay.instance.TotalColumnCount && haveLeftBorder.Contains(GamePlay.instance._BlockList[block._RowID][block._ColumnID + 1]))
            {
                GameObject obj2 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BorderAngle"));
                obj2.transform.SetParent(pattern.transform);
                obj2.transform.localScale = Vector3.one;
                obj2.transform.localPosition = new Vector3(block._Block.localPosition.x + 0.2041f, block._Block.localPosition.y - 0.206f, -4.02f);
                obj2.GetComponent<tk2dSprite>().FlipY = true;
                obj2.GetComponent<tk2dSprite>().FlipX = true;
                obj2.GetComponent<tk2dSprite>().SetSprite("border-3");
                obj2.transform.SetParent(block._Block);
                obj2.transform.localPosition = new Vector3(obj2.transform.localPosition.x, obj2.transform.localPosition.y, 0.49f);
            }

            // With the cell above bordered at its bottom, the corner goes upward instead: here to
            // the upper left, unflipped.
            if ((block._RowID - 1) >= 0 && haveBottomBorder.Contains(GamePlay.instance._BlockList[block._RowID - 1][block._ColumnID]) && (block._ColumnID - 1) >= 0 && haveRightBorder.Contains(GamePlay.instance._BlockList[block._RowID][block._ColumnID - 1]))
            {
                GameObject obj2 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BorderAngle"));
                obj2.transform.SetParent(pattern.transform);
                obj2.transform.localScale = Vector3.one;
                obj2.transform.localPosition = new Vector3(block._Block.localPosition.x - 0.2041f, block._Block.localPosition.y + 0.206f, -4.02f);
                obj2.GetComponent<tk2dSprite>().SetSprite("border-3");
                obj2.transform.SetParent(block._Block);
                obj2.transform.localPosition = new Vector3(obj2.transform.localPosition.x, obj2.transform.localPosition.y, 0.49f);
            }

            // Upper right, flipped horizontally, when the cell above has a bottom border and the
            // cell to the right has a left border.
            if ((block._RowID - 1) >= 0 && haveBottomBorder.Contains(GamePlay.instance._BlockList[block._RowID - 1][block._ColumnID]) && (block._ColumnID + 1) < GamePlay.instance.TotalColumnCount && haveLeftBorder.Contains(GamePlay.instance._BlockList[block._RowID][block._ColumnID + 1]))
            {
                GameObject obj2 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BorderAngle"));
                obj2.transform.SetParent(pattern.transform);
                obj2.transform.localScale = Vector3.one;
                obj2.transform.localPosition = new Vector3(block._Block.localPosition.x + 0.2041f, block._Block.localPosition.y + 0.206f, -4.02f);
                obj2.GetComponent<tk2dSprite>().FlipX = true;
                obj2.GetComponent<tk2dSprite>().SetSprite("border-3");
                obj2.transform.SetParent(block._Block);
                obj2.transform.localPosition = new Vector3(obj2.transform.localPosition.x, obj2.transform.localPosition.y, 0.49f);
            }
        }


        // Outer corners: a block with two adjacent borders whose neighbours on those two sides are
        // off the board or of type below 2 gets a BorderAngle 0.239 into that corner, and all of
        // its BorderLine children are removed. Unity's Destroy takes effect after the current
        // update, so removing children while enumerating them does not disturb the loop.
        foreach (List<BlockManager> blocks in GamePlay.instance._BlockList)
        {
            foreach (BlockManager block in blocks)
            {
                if (haveBottomBorder.Contains(block) && haveRightBorder.Contains(block))
                {
                    BlockManager nextblock_column = null;
                    BlockManager nextblock_row = null;
                    if ((block._ColumnID + 1) < GamePlay.instance.TotalColumnCount)
                    {
                        nextblock_column = GamePlay.instance._BlockList[block._RowID][block._ColumnID + 1];
                    }
                    if ((block._RowID + 1) < GamePlay.instance.TotalRowCount)
                    {
                        nextblock_row = GamePlay.instance._BlockList[block._RowID + 1][block._ColumnID];
                    }
                    // A neighbour counts as open when it is off the board (null) or its type is
                    // below 2.
                    if (nextblock_column == null || (nextblock_column != null && nextblock_column._BlockType < 2))
                    {
                        if (nextblock_row == null || (nextblock_row != null && nextblock_row._BlockType < 2))
                        {
                            GameObject obj2 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BorderAngle"));
                            obj2.name = "BorderAngle1";
                            obj2.transform.SetParent(pattern.transform);
                            obj2.transform.localScale = Vector3.one;
                            obj2.transform.localPosition = new Vector3(block._Block.localPosition.x + 0.239f, block._Block.localPosition.y - 0.239f, -4.02f);
                            obj2.GetComponent<tk2dSprite>().FlipX = true;
                            obj2.GetComponent<tk2dSprite>().FlipY = true;
                            obj2.transform.SetParent(block._Block);
                            obj2.transform.localPosition = new Vector3(obj2.transform.localPosition.x, obj2.transform.localPosition.y, 0.49f);
                            foreach (Transform child in block._Block)
                            {
                                if (child.name.Contains("BorderLine"))
                                {
                                    Destroy(child.gameObject);
                                }
                            }
                        }
                    }
                }

                // The bottom-left corner checks the left and lower neighbours and is flipped
                // vertically.
                if (haveBottomBorder.Contains(block) && haveLeftBorder.Contains(block))
                {
                    BlockManager nextblock_column = null;
                    BlockManager nextblock_row = null;
                    if ((block._ColumnID - 1) >= 0)
                    {
                        nextblock_column = GamePlay.instance._BlockList[block._RowID][block._ColumnID - 1];
                    }
                    if ((block._RowID + 1) < GamePlay.instance.TotalRowCount)
                    {
                        nextblock_row = GamePlay.instance._BlockList[block._RowID + 1][block._ColumnID];
                    }
                    if (nextblock_column == null || (nextblock_column != null && nextblock_column._BlockType < 2))
                    {
                        if (nextblock_row == null || (nextblock_row != null && nextblock_row._BlockType < 2))
                        {
                            GameObject obj2 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BorderAngle"));
                            obj2.name = "BorderAngle2";
                            obj2.transform.SetParent(pattern.transform);
                            obj2.transform.localScale = Vector3.one;
                            obj2.transform.localPosition = new Vector3(block._Block.localPosition.x - 0.239f, block._Block.localPosition.y - 0.239f, -4.02f);
                            obj2.GetComponent<tk2dSprite>().FlipY = true;
                            obj2.transform.SetParent(block._Block);
                            obj2.transform.localPosition = new Vector3(obj2.transform.localPosition.x, obj2.transform.localPosition.y, 0.49f);
                            foreach (Transform child in block._Block)
                            {
                                if (child.name.Contains("BorderLine"))
                                {
                                    Destroy(child.gameObject);
                                }
                            }
                        }
                    }
                }

                // The top-left corner checks the left and upper neighbours and is unflipped.
                if (haveTopBorder.Contains(block) && haveLeftBorder.Contains(block))
                {
                    BlockManager nextblock_column = null;
                    BlockManager nextblock_row = null;
                    if ((block._ColumnID - 1) >= 0)
                    {
                        nextblock_column = GamePlay.instance._BlockList[block._RowID][block._ColumnID - 1];
                    }
                    if ((block._RowID - 1) >= 0)
                    {
                        nextblock_row = GamePlay.instance._BlockList[block._RowID - 1][block._ColumnID];
                    }
                    if (nextblock_column == null || (nextblock_column != null && nextblock_column._BlockType < 2))
                    {
                        if (nextblock_row == null || (nextblock_row != null && nextblock_row._BlockType < 2))
                        {
                            GameObject obj2 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BorderAngle"));
                            obj2.name = "BorderAngle3";
                            obj2.transform.SetParent(pattern.transform);
                            obj2.transform.localScale = Vector3.one;
                            obj2.transform.localPosition = new Vector3(block._Block.localPosition.x - 0.239f, block._Block.localPosition.y + 0.239f, -4.02f);
                            obj2.transform.SetParent(block._Block);
                            obj2.transform.localPosition = new Vector3(obj2.transform.localPosition.x, obj2.transform.localPosition.y, 0.49f);
                            foreach (Transform child in block._Block)
                            {
                                if (child.name.Contains("BorderLine"))
                                {
                                    Destroy(child.gameObject);
                                }
                            }
                        }
                    }
                }

                // The top-right corner checks the right and upper neighbours and is flipped
                // horizontally.
                if (haveTopBorder.Contains(block) && haveRightBorder.Contains(block))
                {
                    BlockManager nextblock_column = null;
                    BlockManager nextblock_row = null;
                    if ((block._ColumnID + 1) < GamePlay.instance.TotalColumnCount)
                    {
                        nextblock_column = GamePlay.instance._BlockList[block._RowID][block._ColumnID + 1];
                    }
                    if ((block._RowID - 1) >= 0)
                    {
                        nextblock_row = GamePlay.instance._BlockList[block._RowID - 1][block._ColumnID];
                    }
                    if (nextblock_column == null || (nextblock_column != null && nextblock_column._BlockType < 2))
                    {
                        if (nextblock_row == null || (nextblock_row != null && nextblock_row._BlockType < 2))
                        {
                            GameObject obj2 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BorderAngle"));
                            obj2.name = "BorderAngle4";
                            obj2.transform.SetParent(pattern.transform);
                            obj2.transform.localScale = Vector3.one;
                            obj2.transform.localPosition = new Vector3(block._Block.localPosition.x + 0.239f, block._Block.localPosition.y + 0.239f, -4.02f);
                            obj2.GetComponent<tk2dSprite>().FlipX = true;
                            obj2.transform.SetParent(block._Block);
                            obj2.transform.localPosition = new Vector3(obj2.transform.localPosition.x, obj2.transform.localPosition.y, 0.49f);
                            foreach (Transform child in block._Block)
                            {
                                if (child.name.Contains("BorderLine"))
                                {
                                    Destroy(child.gameObject);
                                }
                            }
                        }
                    }
                }

                // A block bordered on all four sides first sets all its corner sprites to
                // border-3. It also meets every three-sided test below, so the last matching test
                // decides its final sprite.
                if (haveTopBorder.Contains(block) && haveRightBorder.Contains(block) && haveBottomBorder.Contains(block) && haveLeftBorder.Contains(block))
                {
                    foreach (Transform child in block._Block.transform)
                    {
                        if (child.name.Contains("BorderAngle"))
                        {
                            tk2dSprite sprr = child.GetComponent<tk2dSprite>();
                            sprr.spriteId = sprr.GetSpriteIdByName("border-3");
                        }
                    }
                }

                // Three-sided blocks look at the neighbour on the open side, here the left one: if
                // it has a top or bottom border the corners use border-4, otherwise border-3. An
                // off-board neighbour is null, and Contains(null) is false, so it gives border-3.
                if (haveTopBorder.Contains(block) && haveRightBorder.Contains(block) && haveBottomBorder.Contains(block))
                {
                    BlockManager nextblock = null;
                    if ((block._ColumnID - 1) >= 0)
                    {
                        nextblock = GamePlay.instance._BlockList[block._RowID][block._ColumnID - 1];
                    }
                    bool top = haveTopBorder.Contains(nextblock);
                    bool bottom = haveBottomBorder.Contains(nextblock);
                    foreach (Transform child in block._Block.transform)
                    {
                        if (child.name.Contains("BorderAngle"))
                        {
                            tk2dSprite sprr = child.GetComponent<tk2dSprite>();
                            if (top || bottom)
                            {
                                sprr.spriteId = sprr.GetSpriteIdByName("border-4");
                            }
                            else
                            {
                                sprr.spriteId = sprr.GetSpriteIdByName("border-3");
                            }
                        }
                    }
                }

                // Open at the top: the neighbour above with a left or right border switches the
                // corners to border-5.
                if (haveRightBorder.Contains(block) && haveBottomBorder.Contains(block) && haveLeftBorder.Contains(block))
                {
                    BlockManager nextblock = null;
                    if ((block._RowID - 1) >= 0)
                    {
                        nextblock = GamePlay.instance._BlockList[block._RowID - 1][block._ColumnID];
                    }
                    bool left = haveLeftBorder.Contains(nextblock);
                    bool right = haveRightBorder.Contains(nextblock);
                    foreach (Transform child in block._Block.transform)
                    {
                        if (child.name.Contains("BorderAngle"))
                        {
                            tk2dSprite sprr = child.GetComponent<tk2dSprite>();
                            if (left || right)
                            {
                                sprr.spriteId = sprr.GetSpriteIdByName("border-5");
                            }
                            else
                            {
                                sprr.spriteId = sprr.GetSpriteIdByName("border-3");
                            }
                        }
                    }
                }

                // Open on the right: the right-hand neighbour's top or bottom border selects
                // border-4.
                if (haveBottomBorder.Contains(block) && haveLeftBorder.Contains(block) && haveTopBorder.Contains(block))
                {
                    BlockManager nextblock = null;
                    if ((block._ColumnID + 1) < GamePlay.instance.TotalColumnCount)
                    {
                        nextblock = GamePlay.instance._BlockList[block._RowID][block._ColumnID + 1];
                    }
                    bool top = haveTopBorder.Contains(nextblock);
                    bool bottom = haveBottomBorder.Contains(nextblock);
                    foreach (Transform child in block._Block.transform)
                    {
                        if (child.name.Contains("BorderAngle"))
                        {
                            tk2dSprite sprr = child.GetComponent<tk2dSprite>();
                            if (top || bottom)
                            {
                                sprr.spriteId = sprr.GetSpriteIdByName("border-4");
                            }
                            else
                            {
                                sprr.spriteId = sprr.GetSpriteIdByName("border-3");
                            }
                        }
                    }
                }

                // Open at the bottom: the neighbour below with a left or right border selects
                // border-5.
                if (haveLeftBorder.Contains(block) && haveTopBorder.Contains(block) && haveRightBorder.Contains(block))
                {
                    BlockManager nextblock = null;
                    if ((block._RowID + 1) < GamePlay.instance.TotalRowCount)
                    {
                        nextblock = GamePlay.instance._BlockList[block._RowID + 1][block._ColumnID];
                    }
                    bool left = haveLeftBorder.Contains(nextblock);
                    bool right = haveRightBorder.Contains(nextblock);
                    foreach (Transform child in block._Block.transform)
                    {
                        if (child.name.Contains("BorderAngle"))
                        {
                            tk2dSprite sprr = child.GetComponent<tk2dSprite>();
                            if (left || right)
                            {
                                sprr.spriteId = sprr.GetSpriteIdByName("border-5");
                            }
                            else
                            {
                                sprr.spriteId = sprr.GetSpriteIdByName("border-3");
                            }
                        }
                    }
                }
            }
        }


        // Each ingredient exit gets a Fish_Trempoline below it: 0.75 or 0.55 down when the board
        // has 9 rows or 9 columns, 0.86 or 0.65 otherwise, the larger offset in LandscapeLeft. Its
        // z is 0.1 greater than the block's.
        if (ccms.ingExit.Count > 0)
        {
            foreach (BlockManager block in ccms.ingExit)
            {
                GameObject ingtrmpo = (GameObject)Instantiate(Resources.Load("Prefabs/Popups/Fish_Trempoline"));
                ingtrmpo.transform.SetParent(block._Block, false);

                if (ccms.TotalRowCount == 9 || ccms.TotalColumnCount == 9)
                {
                    if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                    {
                        ingtrmpo.transform.position = new Vector3(block._Block.transform.position.x, block._Block.transform.position.y - 0.75f, block._Block.transform.position.z + 0.1f);
                    }
                    else
                    {
                        ingtrmpo.transform.position = new Vector3(block._Block.transform.position.x, block._Block.transform.position.y - 0.55f, block._Block.transform.position.z + 0.1f);
                    }
                }
                else
                {
                    if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                    {
                        ingtrmpo.transform.position = new Vector3(block._Block.transform.position.x, block._Block.transform.position.y - 0.86f, block._Block.transform.position.z + 0.1f);
                    }
                    else
                    {
                        ingtrmpo.transform.position = new Vector3(block._Block.transform.position.x, block._Block.transform.position.y - 0.65f, block._Block.transform.position.z + 0.1f);
                    }
                }
                ingtrmpo.transform.localScale = Vector3.one;
            }
        }

        #region teleportCode

        // teleportBlocks is a ;-separated list of row_column cells used in pairs, and an odd
        // trailing entry is dropped. 0_1;5_1;2_2 keeps 0_1 and 5_1 and adds those two blocks to
        // teleportObjectsPair.
        XElement teleportBlocksElement = xDoc.Root.Element("teleportBlocks");
        if (teleportBlocksElement != null)
        {
            List<string> teleportBlocks = teleportBlocksElement.Value.Split(';').ToList();
            if (teleportBlocks.Count % 2 != 0)
            {
                teleportBlocks.RemoveAt(teleportBlocks.Count - 1);
            }
            for (int i = 0; teleportBlocks.Count > i; i++)
            {
                List<string> pair = teleportBlocks[i].Split('_').ToList();
                teleportObjectsPair.Add(ccms._BlockList[int.Parse(pair[0])][int.Parse(pair[1])]);
            }
        }

        // With candy bags in play, each column's lowest block of type above 2 gets a
        // candyBagTeleport, unless it already sits at an even position in one of
        // ccms.teleportObjectsList's lists.
        if (candyBagUsed)
        {
            List<BlockManager> exitBlocks = new List<BlockManager>();
            for (int i = 0; i < ccms.TotalColumnCount; i++)
            {
                for (int j = ccms.TotalRowCount - 1; j >= 0; j--)
                {
                    if (ccms._BlockList[j][i]._BlockType > 2)
                    {
                        exitBlocks.Add(ccms._BlockList[j][i]);
                        break;
                    }
                }
            }

            foreach (BlockManager block in exitBlocks)
            {
                bool ispresent = false;
                foreach (List<BlockManager> block1 in ccms.teleportObjectsList)
                {
                    if (block1.Contains(block) && block1.IndexOf(block) % 2 == 0)
                    {
                        ispresent = true;
                    }
                }
                if (!ispresent)
                {
                    GameObject exitLoadObject = (GameObject)Instantiate(Resources.Load("Prefabs/Popups/Teleport"));
                    exitLoadObject.name = "candyBagTeleport";
                    exitLoadObject.transform.SetParent(block._Block, false);
                    exitLoadObject.transform.localPosition = new Vector3(0, -0.45f, 0);
                    // The final assignment fixes the local z at 0.125, replacing the z just set
                    // from the block's world position.
                    exitLoadObject.transform.position = new Vector3(exitLoadObject.transform.position.x, exitLoadObject.transform.position.y, block._Block.transform.position.z + 0.1f);
                    exitLoadObject.transform.localPosition = new Vector3(exitLoadObject.transform.localPosition.x, exitLoadObject.transform.localPosition.y, 0.125f);
                    exitLoadObject.transform.localScale = Vector3.one;
                }
            }
        }
        #endregion

        #region moving code here
        // movingRowAnimation is started only after the board is complete, as a coroutine on this
        // object.
        StartCoroutine(movingRowAnimation());
        #endregion

        // gameBoard is shown only after every block, decoration and border exists, and
        // SetObjectiveContainer runs after the objective panels were added.
        gameBoard.SetActive(true);

        SetObjectiveContainer();
        // The only yield is here at the end, so all the setup above finishes before the coroutine
        // yields for the first time.
        yield return new WaitForSeconds(0f);
    }
    #endregion

}
