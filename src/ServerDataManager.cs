/*
 * Keeps a local XML record of each user's last unlocked level and per-level best scores, and
 * copies that record into FacebookHelper's friend lists. It also exchanges level data with a web
 * backend through WWW coroutines. Awake makes one instance and loads the static document: first
 * from the persistent copy, otherwise from a bundled resource that is then saved. Local writes go
 * through CommitServerData, which writes nothing in creator mode. Friend requests report to one
 * shared callback field, which is used by both GetLevelData overloads and their 10-second timer.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;


public class ServerDataManager : MonoBehaviour
{
	#region Variable
	public const bool isServerAvaiable = true;
	public const bool isAlternateLevels = true;
	/// <summary>
	/// Rebuilt on every read from ServerSettings.Host. Each request appends a script name to this
	/// base.
	/// </summary>
	public static string ServerUrl => ServerSettings.Host + "/serverdata/christmascookies/";
	
	public string ServerDeatil_XML_Name="ServerDeatils.dat";
	/// <summary>
	/// Static and null until Awake parses it. Several methods read it without a null check, so they
	/// depend on Awake having run first.
	/// </summary>
	public static XDocument xdoc_ServerDeatilsData = null;
	public List<int> lstFetchedLevelNo = new List<int>();
	
	public static event System.Action<bool> OnChangeServerDatails = null; 
	#endregion
	
	public static ServerDataManager instance=null;
	
	
	/// <summary>
	/// A single handler slot shared by both GetLevelData overloads and
	/// StartThresholdTimer_GetLevelData. A non-null handler replaces the previous one, and a null
	/// argument keeps the old one. Each request reports to whichever handler is stored when it
	/// ends.
	/// </summary>
	Action<List<StoreUserData>> FriendLastUnlockLevelCallBack=null;

	static bool isAllDataFetch;
	
	void Awake()
		
	{
		
		// The first instance keeps itself and loads the data. Later copies destroy their whole
		// GameObject. Because the document is static, it is loaded only once.
		if (instance == null) {
			
			instance = this;
			Parse_DataFiles();
			
			
		} else {
			Destroy (this.gameObject);
		}
		
	}
	
	
	#region XML_Operation
	void Parse_DataFiles ()
	{
		// A persisted copy takes priority, so local progress survives restarts.
		if (XMLParser.fileExists (ServerDeatil_XML_Name, XMLParser.FileLocation.PersistantResource)) {

            xdoc_ServerDeatilsData = XMLParser.ParseXML(ServerDeatil_XML_Name, XMLParser.FileLocation.PersistantResource, true, "None");
		} else {

            // No persisted copy exists yet, so the bundled resource seeds it. The seed is saved
            // and then re-read from the persistent location, so both branches end with the
            // document parsed in the same way.
            xdoc_ServerDeatilsData = XMLParser.ParseXML("Xmls/Data_xml/ServerDeatils", XMLParser.FileLocation.ApplicationResource, false, "None");
			XMLParser.SaveXML(xdoc_ServerDeatilsData, ServerDeatil_XML_Name, true);
			xdoc_ServerDeatilsData=null;
			xdoc_ServerDeatilsData = XMLParser.ParseXML (ServerDeatil_XML_Name, XMLParser.FileLocation.PersistantResource, true, "None");
		}

       
	}
	
	void CommitServerData ()
	{
		// In creator mode nothing is written, and a document that never loaded is skipped.
		if (!GameEditor.withCreator) {
			if (xdoc_ServerDeatilsData != null) {
				XMLParser.SaveXML (xdoc_ServerDeatilsData, ServerDeatil_XML_Name, true);
			}
		}
	}
	#endregion
	
	public bool isInternetAvailable(){
		// Creator mode always counts as offline, which turns off every network call gated by this
		// method.
		if (GameEditor.withCreator) {
			return false;
		}
		
		// Reachability only reports a carrier or LAN route. It does not confirm that the server
		// responds.
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			return true;
		}else{
			return false;
		}
	}
	
	
    /// <summary>
    /// Ensures an entry exists for the stored id, which may be the default "1111111" named "Me". It
    /// then adds the user to lstServerFriendData if missing, sets their last level clamped to
    /// TotalLevels, and upserts one lstPlayingFriendLevelData entry per stored Level. For example,
    /// userLastLevel "250" with TotalLevels 200 gives 200.
    /// </summary>
    public void GetUserDataFromLocal()
    {
        string userId = PlayerPrefs.GetString("ServerUserId", "1111111");
        Check_ServerUserId(userId);
        if (xdoc_ServerDeatilsData != null)
        {

            // Takes the first UserDeatils whose userId matches. Every UserDeatils element needs a
            // userId attribute, because Attribute returns null when it is missing and .Value would
            // then throw.
            XElement xml = xdoc_ServerDeatilsData.Descendants("UserDeatils").
                    Where(UserDetail => UserDetail.Attribute("userId").Value.ToString() == userId).FirstOrDefault();
            if (xml != null)
            {
                int UserIndex = FacebookHelper.instance.lstServerFriendData.FindIndex(f => f.id == userId);
                if (UserIndex < 0)
                {
                    FacebookHelper.instance.lstServerFriendData.Add(new FacebookHelper.ServerFriendsData(xml.Attribute("userId").Value, xml.Attribute("userName").Value));
                    // After Add, the index is looked up again so the level entries below get the
                    // new user's position.
                    UserIndex = FacebookHelper.instance.lstServerFriendData.FindIndex(f => f.id == userId);
                }
                int LastLevel = int.Parse(xml.Attribute("userLastLevel").Value);
                if (LastLevel > UserProfile.TotalLevels)
                {
                    LastLevel = UserProfile.TotalLevels;
                }
                FacebookHelper.instance.lstServerFriendData[UserIndex].LastUnlockLevel = LastLevel;
                foreach (XElement Node1 in xml.Descendants("Level"))
                {
                    // Entries are matched on both id and level. An existing score is overwritten
                    // with the stored one, whether or not it is higher.
                    int levelIndex = FacebookHelper.instance.lstPlayingFriendLevelData.FindIndex(f => f.id == userId && f.level == int.Parse(Node1.Attribute("LevelNo").Value));
                    if (levelIndex > -1)
                    {
                        FacebookHelper.instance.lstPlayingFriendLevelData[levelIndex].score = int.Parse(Node1.Attribute("Score").Value);
                    }
                    else
                    {
                        FacebookHelper.instance.lstPlayingFriendLevelData.Add(new FacebookHelper.PlayingFriendsLevelData(userId, UserIndex, int.Parse(Node1.Attribute("LevelNo").Value), int.Parse(Node1.Attribute("Score").Value)));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same copy as GetUserDataFromLocal, done for each friend id. Ids with no local entry are
    /// skipped, and no entry is created for them.
    /// </summary>
    public void GetUserFriendDataFromLocal(List<string> FriendId)
    {

        XElement xml = null;
        for (int i = 0; i < FriendId.Count; i++)
        {

            xml = xdoc_ServerDeatilsData.Descendants("UserDeatils").
                Where(UserDetail => UserDetail.Attribute("userId").Value.ToString() == FriendId[i]).FirstOrDefault();
            if (xml != null)
            {
                int UserIndex = FacebookHelper.instance.lstServerFriendData.FindIndex(f => f.id == FriendId[i]);
                if (UserIndex < 0)
                {
                    FacebookHelper.instance.lstServerFriendData.Add(new FacebookHelper.ServerFriendsData(xml.Attribute("userId").Value, xml.Attribute("userName").Value));
                    UserIndex = FacebookHelper.instance.lstServerFriendData.FindIndex(f => f.id == FriendId[i]);
                }
                int LastLevel = int.Parse(xml.Attribute("userLastLevel").Value);
                if (LastLevel > UserProfile.TotalLevels)
                {
                    LastLevel = UserProfile.TotalLevels;
                }           
                FacebookHelper.instance.lstServerFriendData[UserIndex].LastUnlockLevel = LastLevel;
                foreach (XElement Node1 in xml.Descendants("Level"))
                {
                    int levelIndex = FacebookHelper.instance.lstPlayingFriendLevelData.FindIndex(f => f.id == FriendId[i] && f.level == int.Parse(Node1.Attribute("LevelNo").Value));
                    if (levelIndex > -1)
                    {
                        FacebookHelper.instance.lstPlayingFriendLevelData[levelIndex].score = int.Parse(Node1.Attribute("Score").Value);
                    }
                    else
                    {
                        FacebookHelper.instance.lstPlayingFriendLevelData.Add(new FacebookHelper.PlayingFriendsLevelData(FriendId[i], UserIndex, int.Parse(Node1.Attribute("LevelNo").Value), int.Parse(Node1.Attribute("Score").Value)));
                    }
                }
            }
        }
    }


	/// <summary>
	/// Order matters here. First an entry is created on level 1. Then the stored last level is
	/// raised to UserProfile.LastUnlokedLevel, and the score is stored if it is higher. Only after
	/// that is the FacebookHelper copy refreshed. For any other level, a user without an entry gets
	/// no local write, because both following calls skip missing users.
	/// </summary>
	public void SetUserLevelDataToXML(int levelNo, int score){
		string UserId = PlayerPrefs.GetString ("ServerUserId", "1111111");
		
		if (levelNo == 1) {
			Check_ServerUserId (UserId);
		}
		Update_LastUnlockLevel (UserId, UserProfile.LastUnlokedLevel);
		Check_ServerUserLevel (UserId, levelNo, score);
		int UserIndex = FacebookHelper.instance.lstServerFriendData.FindIndex (f => f.id == UserId);
		if (UserIndex >= 0) {
			FacebookHelper.instance.lstServerFriendData [UserIndex].LastUnlockLevel = Fetch_LastUnlockLevel (UserId);
		}
		
		bool isDataChange = false;
		int levelIndex = FacebookHelper.instance.lstPlayingFriendLevelData.FindIndex (f => f.id == UserId && f.level == levelNo);
		// An equal score also counts as a change, so replaying a level with the same score still
		// uploads it.
		if (levelIndex > -1) {
			if (score >= FacebookHelper.instance.lstPlayingFriendLevelData [levelIndex].score) {
				isDataChange = true;
				FacebookHelper.instance.lstPlayingFriendLevelData [levelIndex].score = score;
			}
		} else {
			isDataChange = true;
			// UserIndex is passed as found, even when the user is absent from lstServerFriendData
			// and it is -1.
			FacebookHelper.instance.lstPlayingFriendLevelData.Add (new FacebookHelper.PlayingFriendsLevelData(UserId, UserIndex, levelNo, score));
		}
		
		if (isDataChange) {
			// The upload requires an id other than the default that is longer than five
			// characters. UpdateLevelData repeats the online and default-id checks itself.
			if (isInternetAvailable () && UserId != "1111111" && UserId.Length > 5) {
				UpdateLevelData (UserId, levelNo, score);
			}
		}
	}


    #region SelfUser


    /// <summary>
    /// The name becomes "Me" for the default id or when no name is given. A new entry starts at
    /// userLastLevel "1". An existing entry is left unchanged, including its name, and the document
    /// is committed only when an entry is added.
    /// </summary>
    public void Check_ServerUserId(string userId, string userName = null)
    {
        if (userId == "1111111" || userName == null)
        {
            userName = "Me";
        }
        if (xdoc_ServerDeatilsData != null)
        {
            bool isDataChange = false;
            XElement xml = xdoc_ServerDeatilsData.Descendants("UserDeatils").
                    Where(UserDetail => UserDetail.Attribute("userId").Value.ToString() == userId).FirstOrDefault();

            if (xml == null)
            {
                isDataChange = true;
                xdoc_ServerDeatilsData.Root.Add
                (new XElement("UserDeatils", new XAttribute("userId", userId), new XAttribute("userName", userName), new XAttribute("userLastLevel", "1"))
                );
            }
            xml = null;
            if (isDataChange)
            {
                CommitServerData();
            }
        }
    }

        public int Get_Power_Count(string PowerName)
        {
            int TempValue = 0;

            return TempValue;
        }

        public void Set_Power_Count(string PowerName, int PowerCount, bool isCalledServer = false)
        {
            return;
        }

    /// <summary>
    /// Renames the entry stored under the default id "1111111" to the real id and name, so progress
    /// made under the default id carries over. If no such entry exists, nothing is written.
    /// </summary>
    public void Update_ServerUserId(string userId, string userName)
    {
        bool isDataChange = false;
        XElement xml = xdoc_ServerDeatilsData.Descendants("UserDeatils").
                Where(UserDetail => UserDetail.Attribute("userId").Value.ToString() == "1111111").FirstOrDefault();

        if (xml != null)
        {
            isDataChange = true;
            xml.Attribute("userId").Value = userId;
            xml.Attribute("userName").Value = userName;

        }
        xml = null;
        if (isDataChange)
        {
            CommitServerData();
        }
    }

    /// <summary>
    /// Scores of zero or less are ignored. An existing level is raised only by a strictly higher
    /// score, and a missing level is added. LevelNo is compared as text: level 7 matches "7" but
    /// not "07".
    /// </summary>
    public void Check_ServerUserLevel(string userId, int Level, int Score)
    {
        bool isDataChange = false;
        XElement xml = xdoc_ServerDeatilsData.Descendants("UserDeatils").
                Where(UserDetail => UserDetail.Attribute("userId").Value.ToString() == userId).FirstOrDefault();

        if (xml != null && Score > 0)
        {

            XElement xml1 = xml.Descendants("Level").
                    Where(UserLevel => UserLevel.Attribute("LevelNo").Value == Level.ToString()).FirstOrDefault();
            if (xml1 != null)
            {
                int ScoreTemp = int.Parse(xml1.Attribute("Score").Value);
                if (Score > ScoreTemp)
                {
                    isDataChange = true;
                    xml1.Attribute("Score").Value = Score.ToString();
                }
            }
            else
            {
                isDataChange = true;
                xml.Add
                (new XElement("Level", new XAttribute("LevelNo", Level), new XAttribute("Score", Score))
                );
            }
        }
        if (isDataChange)
        {
            CommitServerData();
        }
    }
    /// <summary>
    /// lstScore is read at the same positions as lstLevel, so it must be at least as long. Scores
    /// are overwritten even when lower. The commit runs once after the loop whenever the user
    /// exists, even for empty lists.
    /// </summary>
    public void Update_ServerUserLevel(string userId, List<string> lstLevel, List<string> lstScore)
    {
        XElement xml = xdoc_ServerDeatilsData.Descendants("UserDeatils").
                Where(UserDetail => UserDetail.Attribute("userId").Value.ToString() == userId).FirstOrDefault();

        if (xml != null)
        {
            for (int i = 0; i < lstLevel.Count; i++)
            {
                XElement xml1 = xml.Descendants("Level").
                        Where(UserLevel => UserLevel.Attribute("LevelNo").Value == lstLevel[i]).FirstOrDefault();
                if (xml1 != null)
                {
                    xml1.Attribute("Score").Value = lstScore[i];
                }
                else
                {
                    xml.Add
                    (new XElement("Level", new XAttribute("LevelNo", lstLevel[i]), new XAttribute("Score", lstScore[i]))
                    );
                }
            }
            CommitServerData();
        }
    }


    /// <summary>
    /// Only raises the stored level. If 5 is stored, LastLevel 3 leaves it at 5, while 8 stores
    /// "8".
    /// </summary>
    public void Update_LastUnlockLevel(string userId, int LastLevel)
    {
        bool isDataChange = false;
        XElement xml = xdoc_ServerDeatilsData.Descendants("UserDeatils").
                Where(UserDetail => UserDetail.Attribute("userId").Value.ToString() == userId).FirstOrDefault();

        if (xml != null)
        {
            int CurrentLevel = int.Parse(xml.Attribute("userLastLevel").Value);
            if (LastLevel > CurrentLevel)
            {
                isDataChange = true;
                xml.Attribute("userLastLevel").Value = LastLevel.ToString();
            }
        }
        if (isDataChange)
        {
            CommitServerData();
        }
    }

    /// <summary>
    /// Returns 1 for an unknown user. Otherwise it returns the stored level clamped to
    /// UserProfile.TotalLevels.
    /// </summary>
    public int Fetch_LastUnlockLevel(string userId)
    {
        int LastLevel = 1;
        XElement xml = xdoc_ServerDeatilsData.Descendants("UserDeatils").
                Where(UserDetail => UserDetail.Attribute("userId").Value.ToString() == userId).FirstOrDefault();

        if (xml != null)
        {
            LastLevel = int.Parse(xml.Attribute("userLastLevel").Value);
            if (LastLevel > UserProfile.TotalLevels)
            {
                LastLevel = UserProfile.TotalLevels;
            }
        }
        return LastLevel;
    }
    public void Fetch_FriendData(string[] userId)
    {
        List<string> lstLastUnlockLevel = new List<string>();

        for (int i = 0; i < userId.Count(); i++)
        {
            XElement xml = xdoc_ServerDeatilsData.Descendants("UserDeatils").
                    Where(UserDetail => UserDetail.Attribute("userId").Value.ToString() == userId[i]).FirstOrDefault();

            if (xml != null)
            {
                lstLastUnlockLevel.Add(xml.Attribute("userLastLevel").Value);
            }
            xml = null;
        }
    }

    public void Fetch_LevelWiseFriendData(string[] userId, int Level)
    {
        List<string> lstLastUnlockLevel = new List<string>();

        for (int i = 0; i < userId.Count(); i++)
        {
            XElement xml = xdoc_ServerDeatilsData.Descendants("UserDeatils").
                    Where(UserDetail => UserDetail.Attribute("userId").Value.ToString() == userId[i]).FirstOrDefault();

            if (xml != null)
            {
                lstLastUnlockLevel.Add(xml.Attribute("userLastLevel").Value);
            }
            xml = null;
        }
    }

    #endregion

    #region WebCall


    public void UpdateLevelData(string userId, int LevelNo, int score)
    {
        // Nothing is sent offline or for the default id.
        if (isInternetAvailable() && userId != "1111111")
        {
            StartCoroutine(CoroutineUpdateLevelData(userId, LevelNo.ToString(), score.ToString()));
        }
    }

    /// <summary>
    /// Posts fbId, levelno and score as form fields. The response body is not read.
    /// </summary>
    IEnumerator CoroutineUpdateLevelData(string userId, string LevelNo, string Score)
    {
        WWWForm form = new WWWForm();
        form.AddField("fbId", userId);
        form.AddField("levelno", LevelNo);
        form.AddField("score", Score);

        if (isInternetAvailable())
        {
            WWW www = new WWW(ServerUrl + "level-data-save.php", form);

            yield return www;

            if (www.error == null)
            {

            }
        }
    }

    /// <summary>
    /// Unlike UpdateLevelData, this starts the coroutine without any user-id check. The coroutine
    /// checks connectivity only.
    /// </summary>
    public void UpdateCoins(string userId, int coins)
    {
        StartCoroutine(CoroutineUpdateCoins(userId, coins));
    }

    IEnumerator CoroutineUpdateCoins(string userId, int coins)
    {
        WWWForm form = new WWWForm();
        form.AddField("fbId", userId);
        form.AddField("gold", coins);

        if (isInternetAvailable())
        {
            WWW www = new WWW(ServerUrl + "gold-save.php", form);

            yield return www;

            if (www.error == null)
            {

            }
        }
    }

    public void UpdateAllLevelData(string userId, List<string> lstLevelNo, List<string> lstScore, int coins)
    {
        StartCoroutine(CoroutineUpdateAllLevelData(userId, lstLevelNo, lstScore, coins));
    }


    /// <summary>
    /// The lists are sent comma-joined in the same order. For example, levels ["3","4"] with scores
    /// ["900","1200"] send levelno "3,4" and score "900,1200".
    /// </summary>
    IEnumerator CoroutineUpdateAllLevelData(string userId, List<string> lstLevelNo, List<string> lstScore, int coins)
    {
        WWWForm form = new WWWForm();
        form.AddField("fbId", userId);
        form.AddField("levelno", string.Join(",", lstLevelNo.ToArray()));
        form.AddField("score", string.Join(",", lstScore.ToArray()));
        form.AddField("gold", coins);

        if (isInternetAvailable())
        {
            WWW www = new WWW(ServerUrl + "level-data-save-multi.php", form);

            yield return www;

            if (www.error == null)
            {

            }
        }
    }

    public void UpdateUserCurrentTime(int LevelNo)
    {
        string userId = PlayerPrefs.GetString("ServerUserId", "1111111");
        // Uses the same gate as SetUserLevelDataToXML: online, a non-default id, and an id longer
        // than five characters.
        if (isInternetAvailable() && userId != "1111111" && userId.Length > 5)
        {
            StartCoroutine(CoroutineUpdateUserCurrentTime(userId, LevelNo));
        }
    }

    IEnumerator CoroutineUpdateUserCurrentTime(string userId, int LevelNo)
    {
        WWWForm form = new WWWForm();
        form.AddField("fbId", userId);
        form.AddField("levelno", LevelNo.ToString());

        if (isInternetAvailable())
        {
            WWW www = new WWW(ServerUrl + "level-store-time.php", form);

            yield return www;

            if (www.error == null)
            {

            }
        }
    }

    /// <summary>
    /// The PlayerPrefs flag is set only after a successful fetch. After that, every call does
    /// nothing, across sessions too.
    /// </summary>
    public void GetUserAllLevelData(string userId)
    {
        if (PlayerPrefs.GetInt("FetchedDataFromServer", 0) == 0)
        {
            StartCoroutine(CoroutineGetUserAllLevelData(userId));
        }
    }

    IEnumerator CoroutineGetUserAllLevelData(string userId)
    {
        WWWForm form = new WWWForm();
        form.AddField("fbId", userId);
        
        if (isInternetAvailable())
        {
            WWW www = new WWW(ServerUrl + "level-data.php", form);

            // The timer is started by name so that the string form of StopCoroutine can stop it
            // once the response arrives. If it runs for 10 seconds, it calls
            // UpdateUserCurrentlyResult with null, which changes nothing.
            StartCoroutine("StartThresholdTimer_AllLevelData");
            yield return www;
            StopCoroutine("StartThresholdTimer_AllLevelData");

            if (www.error == null)
            {
                UpdateUserCurrentlyResult(www.text, userId);
                // The flag is set after the result is applied. A failed or offline attempt leaves
                // it at 0, so a later call tries again.
                PlayerPrefs.SetInt("FetchedDataFromServer", 1);
            }
            else
            {
                UpdateUserCurrentlyResult(null, "11");
            }
        }
        else
        {
            UpdateUserCurrentlyResult(null, "11");
        }
    }

    IEnumerator StartThresholdTimer_AllLevelData()
    {
        float pauseTime = Time.realtimeSinceStartup + 10f;
        while (Time.realtimeSinceStartup < pauseTime)
            yield return 0;

        UpdateUserCurrentlyResult(null, "11");
    }

    /// <summary>
    /// A null result leaves everything unchanged. Otherwise, the first LevelData with the matching
    /// userId supplies LastLevel. The Level children of the root's first LevelData supply scores,
    /// and any missing LevelData from LastUnlokedLevel through LastLevel is created locally.
    /// </summary>
    void UpdateUserCurrentlyResult(string result, string userId)
    {
        if (result != null)
        {
            XDocument xdoc = XDocument.Parse(result);
            XElement xml = xdoc.Descendants("LevelData").Where(UserDetail => UserDetail.Attribute("userId").Value.ToString() == userId).FirstOrDefault();

            int lastUnlockLevel = UserProfile.LastUnlokedLevel;
            int lastLevel = int.Parse(xml.Attribute("LastLevel").Value);
            List<XElement> lstLevelData = ((XContainer)((XContainer)xdoc.Root).Element("LevelData")).Elements("Level").ToList();
            // Drops the first LastUnlokedLevel entries. With LastUnlokedLevel 3 and 10 Level
            // nodes, 7 remain, starting at the fourth node.
            for (int i = 0; i < UserProfile.LastUnlokedLevel; i++)
            {
                if (lstLevelData != null)
                {
                    if (lstLevelData.Count > 0)
                    {
                        lstLevelData.RemoveAt(0);
                    }
                }
            }

            // Continuing that example with LastLevel 12, levels 3 to 12 read remaining indices 0
            // to 9. Indices 7 to 9 are past the 7 remaining nodes, so those levels get a random
            // score.
            for (int i = UserProfile.LastUnlokedLevel; i <= lastLevel; i++)
            {
                LevelData data = UserProfile.instance.GetLevelData(i, UserProfile.instance.GetCurrentRunningSpecialTheme());
                if (data == null)
                {
                    data = new LevelData();
                    if ((i - lastUnlockLevel) < lstLevelData.Count)
                    {
                        data.LevelScore = int.Parse(lstLevelData[i - lastUnlockLevel].Attribute("score").Value);
                    }
                    else
                    {
                        // Random.Range with int bounds excludes the maximum. Scores fall between
                        // 10000 and 49999, and stars below are 1 or 2.
                        data.LevelScore = UnityEngine.Random.Range(10000, 50000);
                    }
                    data.LevelNo = i;
                    data.LevelStar = UnityEngine.Random.Range(1, 3);
                    data.Status = 1;
                    data.Unique_Id = UserProfile.uniqueId;
                    data.FB_Id = FacebookHelper.instance.MeId;
                    UserProfile.LevelDetails.Add(data);
                    // Each new entry is added without saving. A single SaveAllXML after the loop
                    // writes them all.
                    UserProfile.instance.AddNewDataToXML(data, false, UserProfile.instance.GetCurrentRunningSpecialTheme());
                }
            }
            UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.LevelXml);
            // The unlocked level becomes LastLevel, capped at TotalLevels.
            if (lastLevel < UserProfile.TotalLevels)
            {
                UserProfile.SetLastUnlokedLevel(lastLevel);
            }
            else
            {
                UserProfile.SetLastUnlokedLevel(UserProfile.TotalLevels);
            }
        }
    }

    /// <summary>
    /// Sends ids and level numbers as comma-joined lists. Each response LevelData becomes a
    /// StoreUserData that includes its parsed level attribute. The handler gets null on error, when
    /// offline, or when the timer expires.
    /// </summary>
    public void GetLevelData(List<string> lstUserId, List<string> levelNo, Action<List<StoreUserData>> completionHandler = null)
    {
        if (completionHandler!=null) {
            FriendLastUnlockLevelCallBack=completionHandler;
        }
        StartCoroutine(CoroutineGetLevelData_1(lstUserId, levelNo));
    }
    
    IEnumerator CoroutineGetLevelData_1(List<string> lstUserId, List<string> levelNo)
    {
        WWWForm form = new WWWForm();
        form.AddField("fbId", string.Join(",", lstUserId.ToArray()));
        form.AddField("levelno", string.Join(",", levelNo.ToArray()));
        
        if (isInternetAvailable())
        {
            WWW www = new WWW(ServerUrl + "level-data-friends3.php", form);

            // If the response takes longer than 10 seconds, the handler first gets null from the
            // timer. It then gets the parsed list when the response finally arrives, so a handler
            // must accept both.
            StartCoroutine("StartThresholdTimer_GetLevelData");
            yield return www;
            StopCoroutine("StartThresholdTimer_GetLevelData");
            
            if (www.error == null)
            {
                XDocument xdoc = XDocument.Parse(www.text);
                List<StoreUserData> data=new List<StoreUserData>();
                foreach (XElement Node1 in xdoc.Descendants("LevelData"))
                {
                    data.Add(new StoreUserData(Node1.Attribute("userId").Value, Node1.Attribute("LastLevel").Value, Node1.Attribute("score").Value, int.Parse(Node1.Attribute("level").Value)));
                }
                if (FriendLastUnlockLevelCallBack!=null) {
                    FriendLastUnlockLevelCallBack.Invoke(data);
                }
            }
            else
            {
                if (FriendLastUnlockLevelCallBack!=null) {
                    FriendLastUnlockLevelCallBack.Invoke(null);
                }
            }
        }
        else
        {
            if (FriendLastUnlockLevelCallBack!=null) {
                FriendLastUnlockLevelCallBack.Invoke(null);
            }
        }
    }
    
    /// <summary>
    /// Polls real time so that a paused Time.timeScale does not delay the timeout.
    /// </summary>
    IEnumerator StartThresholdTimer_GetLevelData()
    {
        float pauseTime = Time.realtimeSinceStartup + 10f;
        while (Time.realtimeSinceStartup < pauseTime)
            yield return 0;
        if (FriendLastUnlockLevelCallBack!=null) {
            FriendLastUnlockLevelCallBack.Invoke(null);
        }
    }

    /// <summary>
    /// Single-level form of GetLevelData. It calls a different script and builds StoreUserData
    /// without a level number.
    /// </summary>
    public void GetLevelData(List<string> lstUserId, int levelNo, Action<List<StoreUserData>> completionHandler = null)
    {
        if (completionHandler!=null) {
            FriendLastUnlockLevelCallBack=completionHandler;
        }
        StartCoroutine(CoroutineGetLevelData(lstUserId, levelNo));
    }
    
    IEnumerator CoroutineGetLevelData(List<string> lstUserId, int levelNo)
    {
        WWWForm form = new WWWForm();
        form.AddField("fbId", string.Join(",", lstUserId.ToArray()));
        form.AddField("levelno", levelNo);

        if (isInternetAvailable())
        {
            WWW www = new WWW(ServerUrl + "level-data-friends.php", form);

            StartCoroutine("StartThresholdTimer_GetLevelData");
            yield return www;
            StopCoroutine("StartThresholdTimer_GetLevelData");
            
            if (www.error == null)
            {
                XDocument xdoc = XDocument.Parse(www.text);
                List<StoreUserData> data=new List<StoreUserData>();
                foreach (XElement Node1 in xdoc.Descendants("LevelData"))
                {
                    data.Add(new StoreUserData(Node1.Attribute("userId").Value, Node1.Attribute("LastLevel").Value, Node1.Attribute("score").Value));
                }
                if (FriendLastUnlockLevelCallBack!=null) {
                    FriendLastUnlockLevelCallBack.Invoke(data);
                }
            }
            else
            {
                if (FriendLastUnlockLevelCallBack!=null) {
                    FriendLastUnlockLevelCallBack.Invoke(null);
                }
            }
        }
        else
        {
            if (FriendLastUnlockLevelCallBack!=null) {
                FriendLastUnlockLevelCallBack.Invoke(null);
            }
        }
    }

    public void SetFBPostImage(string ImgName, string friendId = "123")
    {
        StartCoroutine(CoroutineSetFBPostImage(ImgName, friendId));
    }

    IEnumerator CoroutineSetFBPostImage(string ImgName, string friendId)
    {
        WWWForm form = new WWWForm();
        form.AddField("type", ImgName);
        form.AddField("fbid1", FacebookHelper.instance.MeId);
        form.AddField("fbid2", friendId);
        if (isInternetAvailable())
        {
            // The type and both ids go in the query string of a plain request.
            WWW www = new WWW(ServerUrl + "image-post.php?type=" + ImgName + "&fbid1=" + FacebookHelper.instance.MeId + "&fbid2=" + friendId);
            yield return www;
            if (www.error == null)
            {
            }
        }
    }

    /// <summary>
    /// Runs only when online with a non-default id longer than five characters. The start time is
    /// posted only for a level above the highest one recorded. Friends' data is requested for this
    /// level and the next, so level 7 requests ["7","8"].
    /// </summary>
    public void StartLevelTimer(int levelNo)
    {
        string userId = PlayerPrefs.GetString("ServerUserId", "1111111");
        if (isInternetAvailable() && userId != "1111111" && userId.Length > 5)
        {
            if (levelNo > PlayerPrefs.GetInt("LastUpdatedLevelTime", 0))
            {
                StartCoroutine(CoroutineStartLevelTimer(levelNo));
            }
            List<string> list = new List<string>();
            list.Add(levelNo.ToString());
            list.Add((levelNo + 1).ToString());
            FacebookHelper.instance.GetFriendsSingleLevelData(list);
        }
    }

    IEnumerator CoroutineStartLevelTimer(int levelNo)
    {
        WWWForm form = new WWWForm();
        form.AddField("levelno", levelNo);
        form.AddField("fbId", FacebookHelper.instance.MeId);
        if (isInternetAvailable())
        {
            WWW www = new WWW(ServerUrl + "level-start-store-time.php", form);
            yield return www;
            if (www.error == null)
            {
                // Recorded only after a successful post, so a failed post is retried the next time
                // that level starts.
                PlayerPrefs.SetInt("LastUpdatedLevelTime", levelNo);
            }
        }
    }


    #endregion

}
