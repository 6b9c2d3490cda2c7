/*
 * Keeps a local, file-backed leaderboard of other players' per-level scores and hands out
 * per-level score lists to the game. Scores are stored as XML files in persistent data, one file
 * per block of 100 levels with names like 1_to_100.xml, and each new file starts from a bundled
 * template. Loaded users are held in the static _leaderBoardDetails list and matched by uId. On
 * enable, dummy names load at once, dummy users may load after half a second, and the current
 * block's file loads after one second. Database events drive the write path: fetched reference
 * users are capped and given names and avatars, level scores are then requested, and their arrival
 * writes the in-memory details back to XML. At level start the matching scores are cached in
 * CurrentLevelScoreDetails; at level complete the player's score is merged in and the list is
 * sorted.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Linq;
using System.Linq;
using UnityEngine.UI;
using DG.Tweening;
using System.Xml.XPath;

public class LeaderBoardManager_LC : Singleton<LeaderBoardManager_LC>
{
    #region VARIABLES
    /// <summary>
    /// Users loaded from the XML files, matched by uId. Because the list is static, it is shared by
    /// every instance and outlives a single component's lifetime.
    /// </summary>
    private static List<LeaderBoard> _leaderBoardDetails = new List<LeaderBoard>();
    /// <summary>
    /// Five fake users, dummy_1 to dummy_5, filled by GetDummyUsersData. They are used only for
    /// levels 1 to 5 when no real scores exist for the level.
    /// </summary>
    public static List<LeaderBoard> DummyLeaderBoardDetails = new List<LeaderBoard>();
    public XDocument xdoc_leaderboardData;
    private XDocument xdoc_dummyData;
    /// <summary>
    /// Shuffled pool of unused fake names. GetRandomName takes from the front, and
    /// DeleteNameFromList removes names that real users already have.
    /// </summary>
    public List<string> DummyNames = new List<string>();

    XDocument xdoc_dummyNames;
    /// <summary>
    /// Unshuffled copy of every dummy name. GetRandomName refills the pool from it when the pool
    /// runs out.
    /// </summary>
    List<string> DumyNamesMainList = new List<string>(); 
    /// <summary>
    /// Gates OnApplicationPause; nothing in this class sets it.
    /// </summary>
    public bool isSyncCompleted = false;
    int minRangeForXML = 0;
    int maxRangeForXML = 0;
    int minSlotLevel = 0;
    int maxSlotLevel = 0;
    /// <summary>
    /// Upper level bound of the 100-level file last loaded by CheckScoreDetailsXML.
    /// GetLevelDetailsOnlevelStart compares against it to decide whether a newer file must be
    /// loaded.
    /// </summary>
    public int xmlSlotLastLevel = 0;

    public List<ReferenceUserClassForLeaderBoard> ReferenceUserList = new List<ReferenceUserClassForLeaderBoard>();
    public List<ReferenceUserClassForLeaderBoard> FinalUserList = new List<ReferenceUserClassForLeaderBoard>();

    /// <summary>
    /// Width of the level slot used to filter which users are loaded. A user is loaded only if its
    /// stored maxlevel reaches the start of the slot that holds the last unlocked level.
    /// </summary>
    public int levelSlotLimit = 25;
    /// <summary>
    /// Width of each XML file's level block, so files are 1_to_100, 101_to_200 and so on.
    /// </summary>
    int XMLdataEntryLevelLimit = 100;
    /// <summary>
    /// Cap on FinalUserList in OnReferenceUserFetched. A value of 0 is replaced by 25 there.
    /// </summary>
    public int leaderBoardUsersLimit = 20;
    /// <summary>
    /// Encrypted folder name under persistentDataPath. Every save path is built as directoryName +
    /// "/" + file name.
    /// </summary>
    string directoryName = string.Empty;


    /// <summary>
    /// Score rows for the level being played, keyed by level number. GetLevelDetailsOnlevelStart
    /// clears it so that it holds at most one level, and GetLevelDetailsOnLevelComplete reads it.
    /// </summary>
    public Dictionary<int, List<LevelScoreDetails>> CurrentLevelScoreDetails = new Dictionary<int, List<LevelScoreDetails>>();

    /// <summary>
    /// True only when Constants.isAgeAbove13 is set.
    /// </summary>
    public bool isLeaderboardEneabled
    {
        get
        {
            if (Constants.isAgeAbove13)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Gets the leader board details.
    /// </summary>
    /// <value>The leader board details.</value>
    public static List<LeaderBoard> LeaderBoardDetails
    {
        get { return _leaderBoardDetails; }
    }
    #endregion

    #region PUBLIC_MEMBER_FUNCTIONS
    /// <summary>
    /// On enable.
    /// </summary>
    /// 
    void OnEnable()
    {
        // Clears two stored preference keys every time the component is enabled.
        PlayerPrefs.DeleteKey("OverwriteUserImage");
        PlayerPrefs.DeleteKey("setAvatarByUser");
        DataBaseManager.OnReferenceUserForLeaderBoardFetched += OnReferenceUserFetched;
        DataBaseManager.OnUserLevelScoreFetched += OnUserLevelScoreFetched;
        // Must run before any save below, because the paths are built from directoryName.
        directoryName = DataEncryptor.GetEncryptedString("LeaderboardXMLs");
        // Names are loaded right away because GetDummyUsersData, invoked later, calls
        // GetRandomName. Both Invoke calls use method-name strings, so renaming those methods
        // silently stops them from running.
        GetDummyNamesData();
        Invoke("GetDummyUsersData", 0.5f);
        Invoke("CheckScoreDetailsXML", 1f);

    }

    void GetDummyUsersData()
    {
        // Fake users are built only for a new player below level 5 whose stored highest fetched
        // level is still 0, meaning AddDetailsInXMl has not saved a nonzero value yet.
        if (UserProfile.LastUnlokedLevel < 5 && PlayerPrefs.GetInt("LeaderBoard_LastLevelFetched", 0) == 0)
        {
            

         xdoc_dummyData= XMLParser.ParseXML("DummyScores", XMLParser.FileLocation.ApplicationResource, false);
            if(xdoc_dummyData != null)
            {
                List<XElement> lst_levels = new List<XElement>();
                lst_levels = xdoc_dummyData.Root.Elements("Level").ToList();

                // Creates exactly five fake users, each with a random name and an avatar id from
                // the database manager.
                for (int j = 1; j <= 5; j++)
                {
                    DummyLeaderBoardDetails.Add(new LeaderBoard("dummy_" + j, GetRandomName, new Dictionary<int, int>(), Singleton<DataBaseManager>.Instance.GetUserRandomAvatarId(string.Empty)));
                }
                
                // The i-th score element of each Level goes to dummy_(i+1). For example, the third
                // score under Level id 2 becomes dummy_3's score for level 2. Score elements after
                // the fifth find no user and are dropped.
                foreach(XElement lvlele in lst_levels)
                {
                    
                    List<XElement> lst_scores = new List<XElement>();
                    lst_scores = lvlele.Elements("score").ToList();
                    for (int i = 0; i < lst_scores.Count; i++)
                    {
                       LeaderBoard item = DummyLeaderBoardDetails.Find(o => o.uId == "dummy_" + (i + 1));
                            if (item != null)
                            {
                                // If a level id repeats in the file, only the first entry is kept
                                // for each dummy.
                                if (!item.levelDetails.ContainsKey(lvlele.Attribute("id").Value.TryParseInt()))
                                {
                                    item.levelDetails.Add(lvlele.Attribute("id").Value.TryParseInt(), lst_scores[i].Attribute("value").Value.TryParseInt(5000));
                                }
                            }
                        
                    }
                }

            

            }
        }
    }

    /// <summary>
    /// Reads one comma-separated string of names from the bundled resource.
    /// </summary>
    void GetDummyNamesData()
    {
        xdoc_dummyNames = XMLParser.ParseXML("LeaderboardName-dummy", XMLParser.FileLocation.ApplicationResource, false);
        if (xdoc_dummyNames != null)
        {
            XElement namesNode = xdoc_dummyNames.Root.Element("DummyNames");
            string strVal = namesNode.Value;
            DummyNames = strVal.Split(',').ToList();
            // Drops blanks and lone spaces left by separators such as ",," or ", ,".
            DummyNames.RemoveAll(o => string.IsNullOrEmpty(o) || o == " ");
            // The unshuffled copy is taken before the shuffle so that the pool can be refilled
            // later.
            DummyNames.ForEach((o) => {DumyNamesMainList.Add(o); });
            // Shuffles by sorting on a random key per name.
            DummyNames = DummyNames.OrderBy(o => UnityEngine.Random.value).ToList();
        }
    }

    /// <summary>
    /// Each read removes and returns one name, so successive reads give different names until the
    /// pool is empty. The pool is then refilled from DumyNamesMainList and shuffled again. If both
    /// lists are empty, DummyNames[0] throws.
    /// </summary>
    public string GetRandomName
    {
        get
        {
            if (DummyNames.Count == 0)
            {
                DumyNamesMainList.ForEach((o) => { DummyNames.Add(o); });
               DummyNames = DummyNames.OrderBy(o => UnityEngine.Random.value).ToList();
            }
            string userName = DummyNames[0];
            DummyNames.Remove(userName);
            return userName;
        }
    }

    /// <summary>
    /// Ons the disable.
    /// </summary>
    /// 
    void OnDisable()
    {
        // Unsubscribes the same handlers OnEnable added, so a disabled or destroyed instance gets
        // no more database callbacks.
        DataBaseManager.OnReferenceUserForLeaderBoardFetched -= OnReferenceUserFetched;
        DataBaseManager.OnUserLevelScoreFetched -= OnUserLevelScoreFetched;
    }

    /// <summary>
    /// Last step of the fetch chain. It runs after GetLevelScoreFronUID, which
    /// OnReferenceUserFetched requests, and persists the in-memory scores.
    /// </summary>
    void OnUserLevelScoreFetched()
    {
        AddDetailsInXMl();
    }

    /// <summary>
    /// Copies fetched reference users into FinalUserList until leaderBoardUsersLimit is reached,
    /// fixing avatars and names on the way, then asks for their level scores. FinalUserList is not
    /// cleared here, so later calls only add users while it is under the limit.
    /// </summary>
    void OnReferenceUserFetched()
    {
        if (leaderBoardUsersLimit == 0)
        {
            leaderBoardUsersLimit = 25;
        }
        for (int i = 0; i < ReferenceUserList.Count; i++)
        {
            if (FinalUserList.Count < leaderBoardUsersLimit)
            {
                // An avatar id of 0, or one past the end of the avatar image list, is replaced by
                // a random id from the database manager.
                if (ReferenceUserList[i].avatarId == 0 || (ReferenceUserList[i].avatarId) >= UserProfile.instance.AvatarDetails.lst_avatarImages.Count)
                {
                    ReferenceUserList[i].avatarId = Singleton<DataBaseManager>.Instance.GetUserRandomAvatarId(ReferenceUserList[i].UniqueId);
                }
                // Users with no name, or the name "Guest User", get a dummy name so every row
                // shows a name.
                if (string.IsNullOrEmpty(ReferenceUserList[i].userName) || ReferenceUserList[i].userName == "Guest User" || ReferenceUserList[i].userName == string.Empty)
                {
                    ReferenceUserList[i].userName = GetRandomName;
                }
                FinalUserList.Add(ReferenceUserList[i]);
            }
            else
            {
                break;
            }
        }
        Singleton<DataBaseManager>.Instance.GetLevelScoreFronUID();
    }

    void CheckScoreDetailsXML()
    {

        // Two ranges come from the same last unlocked level. The 100-wide range picks the file,
        // and the 25-wide range filters the users. At level 37 the file is 1_to_100.xml and the
        // slot is 26 to 50.
        Dictionary<string, int> updatedRange = GetMinAndMaxRange(UserProfile.LastUnlokedLevel, XMLdataEntryLevelLimit);
        maxRangeForXML = updatedRange["max"];
        minRangeForXML = updatedRange["min"];

        Dictionary<string, int> updatedRangeForSlot = GetMinAndMaxRange(UserProfile.LastUnlokedLevel, levelSlotLimit);        
        maxSlotLevel = updatedRangeForSlot["max"];
        minSlotLevel = updatedRangeForSlot["min"];


        string xmlFileName = minRangeForXML + "_to_" + maxRangeForXML + ".xml";

        if (!XMLParser.DirectoryExists("LeaderboardXMLs"))
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/" + directoryName);
        }

        // A missing file is first created from the bundled template and saved, so the rest of the
        // method always works on a document.
        if (!XMLParser.FileExists(directoryName + "/" + xmlFileName, XMLParser.FileLocation.PersistantResource))
        {
            xdoc_leaderboardData = GetBasicXMLForUserData();
            if (xdoc_leaderboardData != null)
            {
                XMLParser.SaveXML(xdoc_leaderboardData, directoryName + "/" + xmlFileName);
            }
        }
        else
        {
            xdoc_leaderboardData = XMLParser.ParseXML(xmlFileName, XMLParser.FileLocation.PersistantResource, true, "LeaderboardXMLs");
        }
        if (xdoc_leaderboardData != null)
        {
            // Records the top of the loaded block for the check in GetLevelDetailsOnlevelStart.
            xmlSlotLastLevel = maxRangeForXML;
            List<XElement> lst_users = new List<XElement>();

            lst_users = xdoc_leaderboardData.Root.Elements("User").ToList();
            if (lst_users.Count > 0)
            {
                foreach (XElement ele in lst_users)
                {
                    int maxLevelValue = ele.Attribute("maxlevel").Value.TryParseInt(0);

                    // Loads a user only if its stored maxlevel is 0 or at least the slot start.
                    // With the slot 26 to 50, a user whose maxlevel is 20 is skipped.
                    if (maxLevelValue == 0 || maxLevelValue >= minSlotLevel)
                    {
                        Dictionary<int, int> userLevel = new Dictionary<int, int>();
                        int index = _leaderBoardDetails.FindIndex(o => o.uId == ele.Attribute("uid").Value);
                        // A new uId gets a fresh entry.
                        if (index == -1)
                        {
                            List<XElement> lstlevels = new List<XElement>();
                            lstlevels = ele.Elements("Level").ToList();
                            foreach (XElement lvlele in lstlevels)
                            {
                                int lvlID = 0;
                                int.TryParse(lvlele.Attribute("id").Value, out lvlID);
                                int lvlScore = 0;
                                int.TryParse(lvlele.Attribute("score").Value, out lvlScore);


                                // Level ids that fail to parse come out as 0 and are skipped. A
                                // repeated id keeps its first score.
                                if (lvlID != 0 && !userLevel.ContainsKey(lvlID))
                                {
                                    userLevel.Add(lvlID, lvlScore);
                                }
                            }
                            _leaderBoardDetails.Add(new LeaderBoard(ele.Attribute("uid").Value, ele.Attribute("username").Value, userLevel, int.Parse(ele.Attribute("avatarid").Value)));

                            // Removes the real user's name from the dummy pool so that a generated
                            // name does not duplicate it.
                            DeleteNameFromList(ele.Attribute("username").Value);

                        }
                        else
                        {


                            List<XElement> lstlevels = new List<XElement>();
                            lstlevels = ele.Elements("Level").ToList();
                            foreach (XElement lvlele in lstlevels)
                            {
                                int lvlID = 0;
                                int.TryParse(lvlele.Attribute("id").Value, out lvlID);
                                int lvlScore = 0;
                                int.TryParse(lvlele.Attribute("score").Value, out lvlScore);

                                if (lvlID != 0 && !userLevel.ContainsKey(lvlID))
                                {
                                    userLevel.Add(lvlID, lvlScore);
                                }
                            }
                            _leaderBoardDetails[index].levelDetails = userLevel;
                            _leaderBoardDetails[index].userName = ele.Attribute("username").Value;
                            _leaderBoardDetails[index].avatarId = ele.Attribute("avatarid").Value.TryParseInt(0);

                            DeleteNameFromList(ele.Attribute("username").Value);
                        }

                    }
                }
            }
        }
    }


    /// <summary>
    /// Writes every user in _leaderBoardDetails into XML. Each user's levels are split between the
    /// file for the current 100-level block and the file for the next block. It then stores the
    /// highest level seen and clears the database manager's fetch flags.
    /// </summary>
    public void AddDetailsInXMl()
    {
        Dictionary<string, int> updatedRange = GetMinAndMaxRange(UserProfile.LastUnlokedLevel, XMLdataEntryLevelLimit);

        int maxLevelDataAvailable = 0;

        // The file is chosen by the last unlocked level. At level 150 it is 101_to_200.xml, and
        // the next-block file is 201_to_300.xml.
        string xmlFileName = updatedRange["min"] + "_to_" + updatedRange["max"] + ".xml";
        XDocument xDoc = XMLParser.ParseXML(xmlFileName, XMLParser.FileLocation.PersistantResource, true, "LeaderboardXMLs");

        if (xDoc == null)
        {
            xDoc = GetBasicXMLForUserData();
            XMLParser.SaveXML(xDoc, directoryName + "/" + xmlFileName);
        }

        foreach (LeaderBoard details in _leaderBoardDetails)
        {
            Dictionary<int, int> currentRangeLevel = new Dictionary<int, int>();
            Dictionary<int, int> newrangeLevel = new Dictionary<int, int>();

            foreach (KeyValuePair<int, int> lvlData in details.levelDetails)
            {
                // Only the upper bound is tested, so lower levels also count as current. At level
                // 150, a score for level 90 is written into 101_to_200.xml, and a score for level
                // 230 goes to 201_to_300.xml.
                if (lvlData.Key <= updatedRange["max"])
                {
                    currentRangeLevel.Add(lvlData.Key, lvlData.Value);
                }
                else
                {
                    newrangeLevel.Add(lvlData.Key, lvlData.Value);
                }
                // Tracks the highest level key across all users. It is saved at the end as
                // LeaderBoard_LastLevelFetched.
                if (maxLevelDataAvailable < lvlData.Key)
                {
                    maxLevelDataAvailable = lvlData.Key;
                }


            }
            //For current xml level

            if (currentRangeLevel.Count > 0)
            {

                List<XElement> lst_users = new List<XElement>();
                lst_users = xDoc.Root.Elements("User").ToList();
                int index = lst_users.FindIndex(o => o.Attribute("uid").Value == details.uId);
                // A user missing from the file is appended with all of its levels in this range.
                if (index == -1)
                {
                    XElement user = new XElement("User",
                            new XAttribute("uid", details.uId),
                            new XAttribute("username", details.userName),
                            new XAttribute("avatarid", details.avatarId)
                           );
                    DeleteNameFromList(details.userName);

                    foreach (KeyValuePair<int, int> lvlData in currentRangeLevel)
                    {
                        XElement lvl = new XElement("Level",
                                        new XAttribute("id", lvlData.Key.ToString()),
                                        new XAttribute("score", lvlData.Value.ToString()));
                        user.Add(lvl);
                    }
                    // minlevel and maxlevel come from this batch's levels in the range. The
                    // maxlevel written here is the value the loaders later compare with the slot
                    // start.
                    int maxLvl = currentRangeLevel.Max(o => o.Key);
                    int minLvl = currentRangeLevel.Min(o => o.Key);
                    if (user.Attribute("minlevel") != null)
                    {
                        user.Attribute("minlevel").SetValue(minLvl);
                        user.Attribute("maxlevel").SetValue(maxLvl);
                    }
                    else
                    {
                        user.Add(new XAttribute("minlevel", minLvl), new XAttribute("maxlevel", maxLvl));
                    }

                    xDoc.Root.Add(user);
                }
                else
                {
                    // A user already in the file gets its name and avatar overwritten. Its Level
                    // elements are updated by matching the id text, and unknown ids are appended.
                    lst_users[index].Attribute("username").SetValue(details.userName);
                    lst_users[index].Attribute("avatarid").SetValue(details.avatarId);
                    DeleteNameFromList(details.userName);
                    List<XElement> lst_levels = new List<XElement>();
                    lst_levels = lst_users[index].Elements("Level").ToList();
                    foreach (KeyValuePair<int, int> lvlData in currentRangeLevel)
                    {
                        int lvlIndex = lst_levels.FindIndex(o => o.Attribute("id").Value == lvlData.Key.ToString());
                        if (lvlIndex != -1)
                        {
                            lst_levels[lvlIndex].Attribute("score").SetValue(lvlData.Value);
                        }
                        else
                        {
                            XElement lvl = new XElement("Level",
                                            new XAttribute("id", lvlData.Key.ToString()),
                                            new XAttribute("score", lvlData.Value.ToString()));
                            lst_users[index].Add(lvl);
                        }
                    }
                    // Here too, the bounds come only from this batch. If the batch holds levels 31
                    // to 34 and the file held 1 to 34, minlevel becomes 31.
                    int maxLvl = currentRangeLevel.Max(o => o.Key);
                    int minLvl = currentRangeLevel.Min(o => o.Key);
                    if (lst_users[index].Attribute("minlevel") != null)
                    {
                        lst_users[index].Attribute("minlevel").SetValue(minLvl);
                        lst_users[index].Attribute("maxlevel").SetValue(maxLvl);
                    }
                    else
                    {
                        lst_users[index].Add(new XAttribute("minlevel", minLvl), new XAttribute("maxlevel", maxLvl));
                    }
                }

                // Saved once per user that has levels in range, not once per call.
                XMLParser.SaveXML(xDoc, directoryName + "/" + xmlFileName);
            }

            //For new xml level


            if (newrangeLevel.Count > 0)
            {
                // The next file name shifts both bounds by the file width. For example, 1_to_100
                // becomes 101_to_200.
                string xmlnewFileName = (updatedRange["min"] + XMLdataEntryLevelLimit) + "_to_" + (updatedRange["max"] + XMLdataEntryLevelLimit) + ".xml";
                XDocument xNewDoc = XMLParser.ParseXML(xmlnewFileName, XMLParser.FileLocation.PersistantResource, true, "LeaderboardXMLs");

                // As with the current file, a missing next file is created from the template and
                // saved before use.
                if (xNewDoc == null)
                {
                    xNewDoc = GetBasicXMLForUserData();
                    XMLParser.SaveXML(xNewDoc, directoryName + "/" + xmlnewFileName);
                }
                List<XElement> lst_users = new List<XElement>();
                lst_users = xNewDoc.Root.Elements("User").ToList();
                int index = lst_users.FindIndex(o => o.Attribute("uid").Value == details.uId);

                if (index == -1)
                {
                    XElement user = new XElement("User",
                            new XAttribute("uid", details.uId),
                            new XAttribute("username", details.userName),
                            new XAttribute("avatarid", details.avatarId)
                           );
                    DeleteNameFromList(details.userName);

                    foreach (KeyValuePair<int, int> lvlData in newrangeLevel)
                    {
                        XElement lvl = new XElement("Level",
                                        new XAttribute("id", lvlData.Key.ToString()),
                                        new XAttribute("score", lvlData.Value.ToString()));
                        user.Add(lvl);
                    }
                    int maxLvl = newrangeLevel.Max(o => o.Key);
                    int minLvl = newrangeLevel.Min(o => o.Key);
                    if (user.Attribute("minlevel") != null)
                    {
                        user.Attribute("minlevel").SetValue(minLvl);
                        user.Attribute("maxlevel").SetValue(maxLvl);
                    }
                    else
                    {
                        user.Add(new XAttribute("minlevel", minLvl), new XAttribute("maxlevel", maxLvl));
                    }
                    xNewDoc.Root.Add(user);
                }
                else
                {
                    lst_users[index].Attribute("username").SetValue(details.userName);
                    lst_users[index].Attribute("avatarid").SetValue(details.avatarId);
                    DeleteNameFromList(details.userName);
                    List<XElement> lst_levels = new List<XElement>();
                    lst_levels = lst_users[index].Elements("Level").ToList();
                    foreach (KeyValuePair<int, int> lvlData in newrangeLevel)
                    {
                        int lvlIndex = lst_levels.FindIndex(o => o.Attribute("id").Value == lvlData.Key.ToString());
                        if (lvlIndex != -1)
                        {
                            lst_levels[lvlIndex].Attribute("score").SetValue(lvlData.Value);
                        }
                        else
                        {
                            XElement lvl = new XElement("Level",
                                            new XAttribute("id", lvlData.Key.ToString()),
                                            new XAttribute("score", lvlData.Value.ToString()));
                            lst_users[index].Add(lvl);
                        }
                    }
                    int maxLvl = newrangeLevel.Max(o => o.Key);
                    int minLvl = newrangeLevel.Min(o => o.Key);
                    if (lst_users[index].Attribute("minlevel") != null)
                    {
                        lst_users[index].Attribute("minlevel").SetValue(minLvl);
                        lst_users[index].Attribute("maxlevel").SetValue(maxLvl);
                    }
                    else
                    {
                        lst_users[index].Add(new XAttribute("minlevel", minLvl), new XAttribute("maxlevel", maxLvl));
                    }
                }

                XMLParser.SaveXML(xNewDoc, directoryName + "/" + xmlnewFileName);
            }

        }
        // With no users or no levels, this saves 0. That makes GetDummyUsersData eligible to build
        // fake users again for a player below level 5.
        PlayerPrefs.SetInt("LeaderBoard_LastLevelFetched", maxLevelDataAvailable);
        // Clears the database manager's three fetch flags once everything is written.
        Singleton<DataBaseManager>.Instance.doFetchDataForLeaderBoard = false;
        Singleton<DataBaseManager>.Instance.isFetchingDataOnLevelComplete = false;
        Singleton<DataBaseManager>.Instance.isFetchingDataOnLaunch = false;

    }

    /// <summary>
    /// List.Remove drops only the first matching name.
    /// </summary>
    private void DeleteNameFromList(string username)
    {
        if(DummyNames.Count > 0 && DummyNames.Contains(username))
        {
            DummyNames.Remove(username);
        }
    }

    /// <summary>
    /// Loads the file that covers the given level into _leaderBoardDetails. It returns false when
    /// the file had to be created from the template or has no User elements, and true otherwise,
    /// even if the slot filter loaded no one.
    /// </summary>
    public bool IsLevelDetailsAvailableInXML(int lastUnlockedLevel)
    {
        // The file follows the argument, but the stored XML range and the slot filter follow
        // UserProfile.LastUnlokedLevel.
        Dictionary<string, int> updatedRange = GetMinAndMaxRange(lastUnlockedLevel, XMLdataEntryLevelLimit);

        Dictionary<string, int> updatedRangeForDataFetch = GetMinAndMaxRange(UserProfile.LastUnlokedLevel, XMLdataEntryLevelLimit);
        maxRangeForXML = updatedRangeForDataFetch["max"];
        minRangeForXML = updatedRangeForDataFetch["min"];

        Dictionary<string, int> updatedRangeForSlot = GetMinAndMaxRange(UserProfile.LastUnlokedLevel, levelSlotLimit);
        maxSlotLevel = updatedRangeForSlot["max"];
        minSlotLevel = updatedRangeForSlot["min"];

        string xmlFileName = updatedRange["min"] + "_to_" + updatedRange["max"] + ".xml";
        XDocument xDoc = XMLParser.ParseXML(xmlFileName, XMLParser.FileLocation.PersistantResource, true, "LeaderboardXMLs");

        if (xDoc == null)
        {
            xDoc = GetBasicXMLForUserData();
            XMLParser.SaveXML(xDoc, directoryName + "/" + xmlFileName);
            // Keeps xdoc_leaderboardData pointing at the document just created, even on the false
            // return.
            xdoc_leaderboardData = xDoc;
            return false; 
            
        }
        xdoc_leaderboardData = xDoc;
        List<XElement> lst_users = new List<XElement>();
        lst_users = xDoc.Root.Elements("User").ToList();
        if (lst_users.Count > 0)
        {
            foreach (XElement ele in lst_users)
            {
                int maxLevelValue = ele.Attribute("maxlevel").Value.TryParseInt(0);

                // Uses the same slot filter as CheckScoreDetailsXML.
                if (maxLevelValue == 0 || maxLevelValue >= minSlotLevel)
                {
                    Dictionary<int, int> userLevel = new Dictionary<int, int>();
                    int index = _leaderBoardDetails.FindIndex(o => o.uId == ele.Attribute("uid").Value);
                    if (index == -1)
                    {
                        List<XElement> lstlevels = new List<XElement>();
                        lstlevels = ele.Elements("Level").ToList();
                        foreach (XElement lvlele in lstlevels)
                        {
                            int lvlID = 0;
                            int.TryParse(lvlele.Attribute("id").Value, out lvlID);
                            int lvlScore = 0;
                            int.TryParse(lvlele.Attribute("score").Value, out lvlScore);


                            if (lvlID != 0 && !userLevel.ContainsKey(lvlID))
                            {
                                userLevel.Add(lvlID, lvlScore);
                            }
                        }
                        // Unlike CheckScoreDetailsXML, this method does not remove loaded names
                        // from the dummy pool and does not update xmlSlotLastLevel.
                        _leaderBoardDetails.Add(new LeaderBoard(ele.Attribute("uid").Value, ele.Attribute("username").Value, userLevel, int.Parse(ele.Attribute("avatarid").Value)));

                    }
                    else
                    {
                        List<XElement> lstlevels = new List<XElement>();
                        lstlevels = ele.Elements("Level").ToList();
                        foreach (XElement lvlele in lstlevels)
                        {
                            int lvlID = 0;
                            int.TryParse(lvlele.Attribute("id").Value, out lvlID);
                            int lvlScore = 0;
                            int.TryParse(lvlele.Attribute("score").Value, out lvlScore);

                            if (lvlID != 0 && !userLevel.ContainsKey(lvlID))
                            {
                                userLevel.Add(lvlID, lvlScore);
                            }
                        }
                        _leaderBoardDetails[index].levelDetails = userLevel;
                        _leaderBoardDetails[index].userName = ele.Attribute("username").Value;
                        _leaderBoardDetails[index].avatarId = ele.Attribute("avatarid").Value.TryParseInt(0);
                    }

                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds the score rows for levelNumber from the loaded users and caches them as the only
    /// entry in CurrentLevelScoreDetails. It may load more XML first. If _leaderBoardDetails is
    /// empty, the cache is left empty with no entry, and GetLevelDetailsOnLevelComplete then falls
    /// back to its own branch.
    /// </summary>
    public void GetLevelDetailsOnlevelStart(int levelNumber)
    {
        CurrentLevelScoreDetails.Clear();
        List<LevelScoreDetails> scoreDetails = new List<LevelScoreDetails>();
        if (_leaderBoardDetails.Count > 0)
        {
            _leaderBoardDetails.ForEach(delegate (LeaderBoard o)
            {
                if (o.levelDetails.ContainsKey(levelNumber))
                {
                    scoreDetails.Add(new LevelScoreDetails(o.userName, o.avatarId, o.levelDetails[levelNumber], 0,o.uId));
                }
            });

            // Fake rows are used only for levels 1 to 5, and only when no real user has a score
            // for the level.
            if (levelNumber <= 5 && scoreDetails.Count == 0)
            {

                DummyLeaderBoardDetails.ForEach(delegate (LeaderBoard o)
                {
                    if (o.levelDetails.ContainsKey(levelNumber))
                    {
                        scoreDetails.Add(new LevelScoreDetails(o.userName, o.avatarId, o.levelDetails[levelNumber], 0, o.uId));

                    }
                });
            }

            // Keeps one row per user name, the first one found, so two users with the same name
            // show once.
            scoreDetails = scoreDetails.GroupBy(o => o.userName).Select(group => group.First()).ToList();

            CurrentLevelScoreDetails.Add(levelNumber, scoreDetails);


            // The extra loading only happens when saved data reaches past this level.
            if (PlayerPrefs.GetInt("LeaderBoard_LastLevelFetched", 0) > levelNumber)
            {
                // A level beyond the loaded block makes CheckScoreDetailsXML load the block for
                // the last unlocked level. The cached rows are not rebuilt in this call.
                if (levelNumber > xmlSlotLastLevel)
                {
                    // fetch that slot
                    CheckScoreDetailsXML();
                }
                else
                {
                    // For an earlier level with no rows yet, the file for that level's own block
                    // is merged in, and the rows are rebuilt and deduplicated again.
                    if (scoreDetails.Count <= 0 && levelNumber < UserProfile.LastUnlokedLevel)
                    {
                        GetPreviousLevelDetails(levelNumber);
                        _leaderBoardDetails.ForEach(delegate (LeaderBoard o)
                        {
                            if (o.levelDetails.ContainsKey(levelNumber))
                            {
                                scoreDetails.Add(new LevelScoreDetails(o.userName, o.avatarId, o.levelDetails[levelNumber], 0, o.uId));
                            }
                        });
                        CurrentLevelScoreDetails[levelNumber] = scoreDetails.GroupBy(o => o.userName).Select(group => group.First()).ToList();
                    }
                    else if (scoreDetails.Count <= 0 && levelNumber == UserProfile.LastUnlokedLevel)
                    {
                    }
                }
            }
        }
    }

    /// <summary>
    /// Merges the file for levelNumber's 100-level block into _leaderBoardDetails. Users are
    /// filtered by the slot of the last unlocked level. A missing file is first created from the
    /// template and saved.
    /// </summary>
    public void GetPreviousLevelDetails(int levelNumber)
    {
        Debug.Log("EXC  inside previos level details fetch");
        bool doSaveInXML = false;

        Dictionary<string, int> updatedRange = GetMinAndMaxRange(levelNumber, XMLdataEntryLevelLimit);
        maxRangeForXML = updatedRange["max"];
        minRangeForXML = updatedRange["min"];

        Dictionary<string, int> updatedRangeForSlot = GetMinAndMaxRange(UserProfile.LastUnlokedLevel, levelSlotLimit);
        maxSlotLevel = updatedRangeForSlot["max"];
        minSlotLevel = updatedRangeForSlot["min"];



        string xmlFileName = minRangeForXML + "_to_" + maxRangeForXML + ".xml";

        if (!XMLParser.DirectoryExists("LeaderboardXMLs"))
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/" + directoryName);
        }

        if (!XMLParser.FileExists(directoryName + "/" + xmlFileName, XMLParser.FileLocation.PersistantResource))
        {
            doSaveInXML = true;
            xdoc_leaderboardData = GetBasicXMLForUserData();
            if (xdoc_leaderboardData != null)
            {
                XMLParser.SaveXML(xdoc_leaderboardData, directoryName + "/" + xmlFileName);
            }
        }
        else
        {
            xdoc_leaderboardData = XMLParser.ParseXML(xmlFileName, XMLParser.FileLocation.PersistantResource, true, "LeaderboardXMLs");
        }

        if (xdoc_leaderboardData != null)
        {
            List<XElement> lst_users = new List<XElement>();

            lst_users = xdoc_leaderboardData.Root.Elements("User").ToList();
            if (lst_users.Count > 0)
            {
                foreach (XElement ele in lst_users)
                {
                    int maxLevelValue = ele.Attribute("maxlevel").Value.TryParseInt(0);

                    if (maxLevelValue == 0 || maxLevelValue >= minSlotLevel)
                    {
                        Dictionary<int, int> userLevel = new Dictionary<int, int>();
                        int index = _leaderBoardDetails.FindIndex(o => o.uId == ele.Attribute("uid").Value);
                        if (index == -1)
                        {
                            List<XElement> lstlevels = new List<XElement>();
                            lstlevels = ele.Elements("Level").ToList();
                            foreach (XElement lvlele in lstlevels)
                            {
                                int lvlID = 0;
                                int.TryParse(lvlele.Attribute("id").Value, out lvlID);
                                int lvlScore = 0;
                                int.TryParse(lvlele.Attribute("score").Value, out lvlScore);
                                if (lvlID == levelNumber && lvlScore > 0)
                                {
                                    doSaveInXML = true;
                                }

                                if (lvlID != 0 && !userLevel.ContainsKey(lvlID))
                                {
                                    userLevel.Add(lvlID, lvlScore);
                                }
                            }
                            _leaderBoardDetails.Add(new LeaderBoard(ele.Attribute("uid").Value, ele.Attribute("username").Value, userLevel, int.Parse(ele.Attribute("avatarid").Value)));

                        }
                        else
                        {
                            // For a known uId, only level ids it does not have yet are added, so
                            // scores already in memory win over the file. The name and avatar are
                            // still overwritten.
                            List<XElement> lstlevels = new List<XElement>();
                            lstlevels = ele.Elements("Level").ToList();
                            foreach (XElement lvlele in lstlevels)
                            {
                                int lvlID = 0;
                                int.TryParse(lvlele.Attribute("id").Value, out lvlID);
                                int lvlScore = 0;
                                int.TryParse(lvlele.Attribute("score").Value, out lvlScore);
                                if (lvlID == levelNumber && lvlScore > 0)
                                {
                                    doSaveInXML = true;
                                }

                                if (lvlID != 0 && !_leaderBoardDetails[index].levelDetails.ContainsKey(lvlID))
                                {
                                    _leaderBoardDetails[index].levelDetails.Add(lvlID, lvlScore);
                                }
                            }
                            _leaderBoardDetails[index].userName = ele.Attribute("username").Value;
                            _leaderBoardDetails[index].avatarId = ele.Attribute("avatarid").Value.TryParseInt(0);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the rows for the finished level with the player's row added, sorted from highest to
    /// lowest score.
    /// </summary>
    public List<LevelScoreDetails> GetLevelDetailsOnLevelComplete(int levelNumber,int currentScore)
    {
        List<LevelScoreDetails> scoreDetails = new List<LevelScoreDetails>();
        if (CurrentLevelScoreDetails.ContainsKey(levelNumber))
        {
            if (CurrentLevelScoreDetails[levelNumber].Count == 0)
            {
                DummyLeaderBoardDetails.ForEach(delegate (LeaderBoard o)
                {
                    if (o.levelDetails.ContainsKey(levelNumber))
                    {
                        scoreDetails.Add(new LevelScoreDetails(o.userName, o.avatarId, o.levelDetails[levelNumber], 0, o.uId));
                    }
                });
            }
            // This is the cached list itself, so adding the player's row also changes
            // CurrentLevelScoreDetails for this level.
            scoreDetails = CurrentLevelScoreDetails[levelNumber];
            scoreDetails.Add(new LevelScoreDetails(UserProfile.instance.GetUserName(), UserProfile.avatarId, currentScore, 0,UserProfile.uniqueId));


            scoreDetails = scoreDetails.OrderByDescending(o => o.score).ToList();
        }
        else
        {
            // Nothing is cached for this level. Above level 5 the result is just the player's row.
            // For levels 1 to 5 the fake users' scores are added and sorted, so a player with 4200
            // appears among the five dummy scores in score order.
            scoreDetails.Add(new LevelScoreDetails(UserProfile.instance.GetUserName(), UserProfile.avatarId, currentScore, 0, UserProfile.uniqueId));

            if (levelNumber <= 5 && scoreDetails.Count <= 1)
            {
                DummyLeaderBoardDetails.ForEach(delegate (LeaderBoard o)
                {
                    if (o.levelDetails.ContainsKey(levelNumber))
                    {
                        scoreDetails.Add(new LevelScoreDetails(o.userName, o.avatarId, o.levelDetails[levelNumber], 0, o.uId));

                    }
                });
                scoreDetails = scoreDetails.OrderByDescending(o => o.score).ToList();
            }
        }
        return scoreDetails;
    }

    /// <summary>
    /// Every new leaderboard file starts as the bundled "1_to_25" resource. This returns null if
    /// that resource cannot be parsed.
    /// </summary>
    public XDocument GetBasicXMLForUserData()
    {
        XDocument doc =XMLParser.ParseXML("1_to_25", XMLParser.FileLocation.ApplicationResource, false);
        if (doc != null)
        {
            return doc;            
        }
        return null;
    }

    /// <summary>
    /// Rounds levelNumber up to the next multiple of maxSlotLimit to get max, then sets min to max
    /// - maxSlotLimit + 1. With limit 25: level 37 gives 37/25 = 1.48, rounded up to 2, so max 50
    /// and min 26. Level 50 gives exactly 2.0 and the same range. Level 0 gives max 0 and min -24.
    /// </summary>
    Dictionary<string, int> GetMinAndMaxRange(int levelNumber, int maxSlotLimit)
    {
        Dictionary<string, int> valueRanges = new Dictionary<string, int>();
        float fvlaue = ((float)levelNumber / ((float)maxSlotLimit));
        int maxvalue = (((int)fvlaue) + (fvlaue == (int)fvlaue ? 0 : 1)) * maxSlotLimit;
        valueRanges.Add("max", maxvalue);
        valueRanges.Add("min", maxvalue - (maxSlotLimit - 1));
        return valueRanges;
    }

    /// <summary>
    /// Unity calls this on both pause and resume, and pauseStatus is not checked. The extra fetch
    /// runs only once isSyncCompleted is true.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (isSyncCompleted)
        {
            GetNextSlotLevelData();
        }
    }


    public void GetNextSlotLevelData()
    {
        // Asks the database for more data when saved data is at most 10 levels ahead of the last
        // unlocked level. For example, 40 fetched and 35 unlocked gives 5, so it fetches, while 60
        // and 35 gives 25, so it does not. With no saved key, the default equals the last unlocked
        // level, the difference is 0, and it fetches.
        if (PlayerPrefs.GetInt("LeaderBoard_LastLevelFetched", UserProfile.LastUnlokedLevel) - UserProfile.LastUnlokedLevel <= 10)
        {
            Singleton<DataBaseManager>.Instance.CheckExistingUserLastUnlockedLevel();
        }
    }

    #endregion
}
