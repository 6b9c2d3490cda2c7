/*
 * Drives the screen shown before a level starts. It shows the level's goals, lets the player pick
 * boosters 4 to 6, and starts the level. OnEnable fills the header and merges saved booster counts
 * into powerDetails through GetPowerData. It then builds one objective row per goal from the level
 * XML in ShowLevelObjective. One second later BoostScreenHelp may unlock a booster with a help
 * popup, and until then isShowHelp blocks Play, Close and the video button. Booster taps and the
 * rewarded-video callbacks change powerDetails and redraw it through SetPowerData. Play runs
 * PlayGameCalled, which spends a life and schedules StartGame to hand powerDetails to GamePlayUI,
 * and OnDisable unsubscribes from ad events and destroys the built rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using System.Linq;
using System.Xml.Linq;
/// <summary>
/// Implements INavigationController through OnBackButton, which re-enables the episode map's
/// scrolling and returns true.
/// </summary>
public class BoostScreen : MonoBehaviour, INavigationController
{
	public Text txtLevelNo;
	/// <summary>
	/// Cloned once per goal, and the clones go under its parent; OnDisable destroys every child of
	/// that parent not named objective.
	/// </summary>
	public Transform ObjectiveTemplate;
    public Transform ObjectiveRootContainer;
    /// <summary>
    /// Must hold children Power_4, Power_5 and Power_6, each with Locked and Unlocked subtrees;
    /// OnEnable, SetPowerData and BoostScreenHelp look them up by path.
    /// </summary>
    public Transform powerContainer;
   
    /// <summary>
    /// Booster id picked by WatchPowerIdReturn when a rewarded video completes, kept until
    /// onBoostScreen_WatchVideoEnd grants it.
    /// </summary>
    int Power_Id_Watch;

    public GameObject Maincontent;
    /// <summary>
    /// True from OnEnable until BoostScreenHelp has run one second later; while it is set, Play,
    /// Close and the video button ignore taps.
    /// </summary>
    bool isShowHelp;

    // The variable used 
    #region variables

    [SerializeField]
    public List<PowerDetails> powerDetails;

    /// <summary>
    /// ShowLevelObjective replaces this array with the parsed Objectives list and OnDisable clears
    /// it, so its initial size does not limit what is read.
    /// </summary>
    private bool[] objectives = new bool[5];//defining boolean for all levelobjectives
    #endregion variables
    #region void onEnable

    //onEnable calling overrides 
    void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so ad callbacks only reach this screen while
        // it is enabled.
        AdMobController.OnAdVideoCompleted += SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed += SupersonicAds_OnAdVideoFailed;
        // English joins the label and the level number directly; other locales put the level into
        // the ### placeholder of the txt_level text.
        if (LocaleManager.instance.currentLocale.languageLocale == "EN")
            txtLevelNo.setText(LocaleManager.instance.GetTextFromID("txt_level") + " " + UserProfile.CurrentLevel.ToString());
        else
            txtLevelNo.setFormattedTextWithID("txt_level", new TextFormation("###", UserProfile.CurrentLevel.ToString()));

        // Runs before the coin labels and objectives are drawn; it also sets the star display and
        // the lock state of each booster.
        GetPowerData();
		// These prices only feed the badge labels below; the amount OnPowerClick actually charges
		// is each entry's coinValue.
		int powerFourCoin = 8;
		int scratchcardCoin = 10;
		int randompowerCoin = 9;

		// Each path must match the prefab, since a missing node makes Find return null and
		// GetComponent throw.
		powerContainer.Find ("Power_4" + "/Unlocked" + "/coin_bg" + "/coin_amount").GetComponent<Text>().text = powerFourCoin.ToString();
		powerContainer.Find ("Power_5" + "/Unlocked" + "/coin_bg" + "/coin_amount").GetComponent<Text>().text = scratchcardCoin.ToString();
		powerContainer.Find ("Power_6" + "/Unlocked" + "/coin_bg" + "/coin_amount").GetComponent<Text>().text = randompowerCoin.ToString();
        ShowLevelObjective();

        // The video button starts hidden. It is shown only outside special themes, with internet,
        // an ad ready for this placement and a current level above 7 (for example level 8 with an
        // ad loaded).
        Maincontent.transform.Find("MainContent/Bottom-Panel/btn-video").gameObject.SetActive(false);
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && UserProfile.instance.isInternetAvailable()
            && Singleton<AdMobController>.Instance.IsAdAvailable(AdMobController.AdPlacement.BoostScreen, AdMobController.AdType.Video)
            && UserProfile.CurrentLevel>7)
        {
            Maincontent.transform.Find("MainContent/Bottom-Panel/btn-video").gameObject.SetActive(true);
        }

        // Set before the delayed call so that taps during the first second are ignored;
        // BoostScreenHelp clears it.
        isShowHelp = true;
        // Invoke takes the method name as a string, so renaming BoostScreenHelp requires changing
        // this string too.
        Invoke("BoostScreenHelp", 1f);
    }
    #endregion

    #region ShowLevelObjective
    //This funciton is responsible for Showing level objectives based on level xml loading from local
    void ShowLevelObjective()
    {
        bool doOverride = false;
        // The branch chosen below replaces this empty document, and each branch must yield one
        // whose root holds an Objectives element.
        XDocument tempDoc = new XDocument();
		// Regular play reads the level by its number, while a running special theme reads it from
		// a tournament folder instead.
		if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
		{
			// In editor-local mode the file name gets a suffix by level type: MediumPlus level 15
			// becomes Level-15_MP, and Alternate becomes Level-15_1.
			if (GameEditor.localPath)
			{
				LevelType t = LevelLoader.instance.GetLevelType(UserProfile.CurrentLevel);
				string name = "Level-" + UserProfile.CurrentLevel;
				switch (t)
				{
					case LevelType.Regular:
						name = "Level-" + UserProfile.CurrentLevel;
						break;
					case LevelType.Alternate:
						name = "Level-" + UserProfile.CurrentLevel + "_1";
						break;
					case LevelType.MediumPlus:
						name = "Level-" + UserProfile.CurrentLevel + "_MP";
						break;
					case LevelType.SuperEasy:
						name = "Level-" + UserProfile.CurrentLevel + "_SP";
						break;
				}
				// A persistent special-level file Level-N_SPL wins when CheckIfLevelExists returns
				// one; only a null result falls back to the typed name in Resources.
				tempDoc = UserProfile.instance.CheckIfLevelExists("Level-" + UserProfile.CurrentLevel + "_SPL", XMLParser.PersistantDirectory.SpecialLevels.ToString()); // for checking the persistant xml file
				if (tempDoc != null)
				{
				}
				else// else taking the resources file
				{
                    // Resources.Load returns null for a missing asset, which makes ToString throw,
                    // so the asset must exist; its text is then parsed as XML.
                    tempDoc = XDocument.Parse(Resources.Load("Xmls/Levels/" + name).ToString());
                }
			}
            else if (Constants.currentUser.Equals("Res")) // checking the current user
            {//for local
                if (doOverride)
                {
                    if (Resources.Load("Xmls/Levels/" + "Level-" + UserProfile.CurrentLevel + "_1") != null)
                    {
                        tempDoc = XDocument.Parse(Resources.Load("Xmls/Levels/" + "Level-" + UserProfile.CurrentLevel + "_1").ToString());
                    }
                    else
                    {
                        doOverride = false;
                        tempDoc = XDocument.Parse(Resources.Load("Xmls/Levels/" + "Level-" + UserProfile.CurrentLevel).ToString());
                    }
                }
                else {
                    tempDoc = XDocument.Parse(Resources.Load("Xmls/Levels/" + "Level-" + UserProfile.CurrentLevel).ToString());
                }
            }
			else
			{
                // Any other user loads the level XML synchronously from the host, out of that
                // user's testing folder, so a network or parse failure throws out of OnEnable.
                if (doOverride) //for server checking overriden designers levels
                {
                    tempDoc = XDocument.Load(ServerSettings.Host + "/and-apk/Unity/Match3CristmasLevels/creatorsTestingLevels/" + Constants.currentUser + "/Levels/" + "Level-" + UserProfile.CurrentLevel + "_1.xml");
                }
                else {
                    tempDoc = XDocument.Load(ServerSettings.Host + "/and-apk/Unity/Match3CristmasLevels/creatorsTestingLevels/" + Constants.currentUser + "/Levels/" + "Level-" + UserProfile.CurrentLevel + ".xml");
                }
            }
        }
        else
        {
            // Tournament levels can be remapped: when RandomlevelDetails holds the current level
            // as a key, its value picks the file instead.
            int tempLevelNo = UserProfile.CurrentLevel;
            if (Singleton<TournamentManager>.Instance.RandomlevelDetails.Count > 0)
            {
                if (Singleton<TournamentManager>.Instance.RandomlevelDetails.ContainsKey(tempLevelNo))
                {
                    tempLevelNo = Singleton<TournamentManager>.Instance.RandomlevelDetails[tempLevelNo];
                }
            }
            // The folder is Level5 or Level10 plus the tournament slot. For example, theme
            // Level_5, slot 2 and level 3 remapped to 8 give Xmls/Levels/Level5_2/Level-8.
            string tempHasMove = (UserProfile.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_5.ToString() ? "Level5" : "Level10") + "_" + Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.levelSlot;
            tempDoc = XDocument.Parse(Resources.Load("Xmls/Levels/" + tempHasMove + "/Level-" + tempLevelNo).ToString());
        }

        // Objectives holds comma-separated booleans such as False,True,False,False,False,False.
        // Indices 1 to 5 are read below, so at least six entries are needed, and any token
        // bool.Parse rejects throws.
        objectives = tempDoc.Root.Element("Objectives").Value.Split(',').Select(bool.Parse).ToArray();//parsing level objectives into boolean

        //for object array
        if (objectives[1])
        {
            // Sums weights over every BlockTag value: 3, 6, 9, 12, 18, 21, 24, 27, 30, 36, 39, 42
            // and 44 add 2. The values 4, 7, 10, 13, 19, 22, 25, 28, 31, 37, 40, 43 and 45 add 1,
            // and others add nothing. For example, tag 3,4,0 gives 2+1+0 = 3.
            int tempJellyCount = 0;
            var tempBlockTags = from blogTag in tempDoc.Descendants("BlockTag")
                                select blogTag;

            foreach (var temp in tempBlockTags)
            {
                var tempValues = temp.Value.Split(',');
                foreach (var tempValue in tempValues)
                {
					// int.Parse throws on any empty or non-numeric token, so a tag such as 3,,4
					// stops the whole method.
					switch (int.Parse (tempValue.ToString ())) 
					{
					case 3:
						{
							tempJellyCount += 2;
							break;
						}
					case 6:
						{
							tempJellyCount += 2;
							break;
						}
					case 9:
						{
							tempJellyCount += 2;
							break;
						}
					case 12:
						{
							tempJellyCount += 2;
							break;
						}

					case 18:
						{
							tempJellyCount += 2;
							break;
						}

					case 21:
						{
							tempJellyCount += 2;
							break;
						}
					case 24:
						{
							tempJellyCount += 2;
							break;
						}
					case 27:
						{
							tempJellyCount += 2;
							break;
						}

					case 30:
						{
							tempJellyCount += 2;
							break;
						}

					case 36:
						{
							tempJellyCount += 2;
							break;
						}
					case 39:
						{
							tempJellyCount += 2;
							break;
						}
					case 42:
						{
							tempJellyCount += 2;
							break;
						}

					case 44:
						{
							tempJellyCount += 2;
							break;
						}



					case 4:
						{
							tempJellyCount += 1;
							break;
						}

					case 7:
						{
							tempJellyCount += 1;
							break;
						}
					case 10:
						{
							tempJellyCount += 1;
							break;
						}

					case 13:
						{
							tempJellyCount += 1;
							break;
						}

					case 19:
						{
							tempJellyCount += 1;
							break;
						}

					case 22:
						{
							tempJellyCount += 1;
							break;
						}
					case 25:
						{
							tempJellyCount += 1;
							break;
						}

					case 28:
						{
							tempJellyCount += 1;
							break;
						}

					case 31:
						{
							tempJellyCount += 1;
							break;
						}
					case 37:
						{
							tempJellyCount += 1;
							break;
						}

					case 40:
						{
							tempJellyCount += 1;
							break;
						}
					case 43:
						{
							tempJellyCount += 1;
							break;
						}
					case 45:
						{
							tempJellyCount += 1;
							break;
						}

					}
                }

            }
            bool tempCheckIfObjJellyCreated = false;
            // A clone copies the template's active state. With an inactive template, the first
            // clone passes the check below, is filled in, and the loop stops.
            for (var i = 1; i <= 4; i++)//create objective object for matching object
            {
                Transform tempParentObj = Instantiate(ObjectiveTemplate);
                tempParentObj.SetParent(ObjectiveTemplate.parent);
                // SetParent keeps world scale by default, so localScale is reset to 1 to fit the
                // parent's layout.
                tempParentObj.localScale = Vector3.one;

                if (tempParentObj != null && tempParentObj.gameObject.activeSelf == false)
                {
                    tempParentObj.gameObject.SetActive(true);
                    tempParentObj.name = "ObjJelly";
                    tempParentObj.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objLayer");
                    // The count shown is the weighted sum from above, not the number of BlockTag
                    // entries.
                    tempParentObj.Find("txt-Count").GetComponent<Text>().text = tempJellyCount.ToString();
                    tempCheckIfObjJellyCreated = true;
                    break;

                }
            }
            if (!tempCheckIfObjJellyCreated)
            {
            }
        }
        if (objectives[3])// check for immovable object
        {
            // Same walk as the jelly tally, with other weights: 3-5 and 21-23 add 4, 6-8 and 24-26
            // add 3, 9-11 and 27-29 add 2, and 12-14 and 30-32 add 1. For example, 3,9,14 gives
            // 4+2+1 = 7. The value 3 counts in both tallies when both goals are on.
            int tempWalnutCount = 0;
            var tempBlockTags = from blogTag in tempDoc.Descendants("BlockTag")
                                select blogTag;

            foreach (var temp in tempBlockTags)
            {
                var tempValues = temp.Value.Split(',');
                foreach (var tempValue in tempValues)
                {
                    switch (int.Parse(tempValue.ToString()))
                    {
                        case 3:
                            {
                                tempWalnutCount += 4;
                                break;
                            }
                        case 4:
                            {
                                tempWalnutCount += 4;
                                break;
                            }
                        case 5:
                            {
                                tempWalnutCount += 4;
                                break;
                            }

                        case 21:
                            {
                                tempWalnutCount += 4;
                                break;
                            }

                        case 22:
                            {
                                tempWalnutCount += 4;
                                break;
                            }

                        case 23:
                            {
                                tempWalnutCount += 4;
                                break;
                            }
                        case 6:
                            {
                                tempWalnutCount += 3;
                                break;
                            }

                        case 7:
                            {
                                tempWalnutCount += 3;
                                break;
                            }

                        case 8:
                            {
                                tempWalnutCount += 3;
                                break;
                            }

                        case 24:
                            {
                                tempWalnutCount += 3;
                                break;
                            }

                        case 25:
                            {
                                tempWalnutCount += 3;
                                break;
                            }

                        case 26:
                            {
                                tempWalnutCount += 3;
                                break;
                            }
                        case 9:
                            {
                                tempWalnutCount += 2;
                                break;
                            }

                        case 10:
                            {
                                tempWalnutCount += 2;
                                break;
                            }

                        case 11:
                            {
                                tempWalnutCount += 2;
                                break;
                            }

                        case 27:
                            {
                                tempWalnutCount += 2;
                                break;
                            }

                        case 28:
                            {
                                tempWalnutCount += 2;
                                break;
                            }

                        case 29:
                            {
                                tempWalnutCount += 2;
                                break;
                            }

                        case 12:
                            {
                                tempWalnutCount += 1;
                                break;
                            }

                        case 13:
                            {
                                tempWalnutCount += 1;
                                break;
                            }

                        case 14:
                            {
                                tempWalnutCount += 1;
                                break;
                            }

                        case 30:
                            {
                                tempWalnutCount += 1;
                                break;
                            }

                        case 31:
                            {
                                tempWalnutCount += 1;
                                break;
                            }

                        case 32:
                            {
                                tempWalnutCount += 1;
                                break;
                            }

                    }
                }

            }
            bool tempCheckIfObjWalnutCreated = false;
            for (var i = 1; i <= 4; i++)//create objective object for nut
            {
                Transform tempParentObj = Instantiate(ObjectiveTemplate);
                tempParentObj.SetParent(ObjectiveTemplate.parent);
                tempParentObj.localScale = Vector3.one;

                if (tempParentObj != null && tempParentObj.gameObject.activeSelf == false)
                {
                    tempParentObj.gameObject.SetActive(true);
                    // The row is named ObjStone although it shows the objWalnut sprite, so any
                    // lookup by name must use ObjStone.
                    tempParentObj.name = "ObjStone";
                    tempParentObj.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objWalnut");
                    tempParentObj.Find("txt-Count").GetComponent<Text>().text = tempWalnutCount.ToString();
                    tempCheckIfObjWalnutCreated = true;
                    break;

                }
            }
            if (!tempCheckIfObjWalnutCreated)
            {
            }
        }
        if (objectives[2])// if falling order is there
        {
            // Orders/No and Orders/Counts are parallel lists: entry i of No picks the sprite and
            // entry i of Counts the target, so Counts needs at least as many entries as No. For
            // example, No 0,17 with Counts 20,5 gives a Candy_1 row of 20 and an objArrow row of
            // 5.
            List<int> tempOrdersIndex = tempDoc.Root.Element("Orders").Element("No").Value.Split(',').Select(int.Parse).ToArray().ToList();// getting order index
            List<int> tempOrdersCount = tempDoc.Root.Element("Orders").Element("Counts").Value.Split(',').Select(int.Parse).ToArray().ToList();// getting order count

            for (int i = 0; i < tempOrdersIndex.Count; i++)// loop for number of objectives required
            {
                bool flag = false;
                for (var j = 1; j <= 4; j++)//create objective object for falling object
                {
                    Transform tempParentObj = Instantiate(ObjectiveTemplate);
                    tempParentObj.SetParent(ObjectiveTemplate.parent);
                    tempParentObj.localScale = Vector3.one;

                    if (tempParentObj != null && tempParentObj.gameObject.activeSelf == false)
                    {
                        tempParentObj.gameObject.SetActive(true);
                        // The row name carries the order index, for example img-gameobjective-17.
                        tempParentObj.name = "img-gameobjective-" + tempOrdersIndex[i];
                        setOrderSprite(tempParentObj.Find("img-objective"), tempOrdersIndex[i]);
                        tempParentObj.Find("txt-Count").GetComponent<Text>().text = tempOrdersCount[i].ToString();
                        flag = true;
                        break;

                    }
                }
                // If no row could be set up for this order, the remaining orders are skipped.
                if (!flag)
                {
                    break;
                }
            }
        }
        if (objectives[4])// if princess block for montun
        {
            List<int> tempPrincess = new List<int>();
            List<List<int>> tempPrincessHolderi = new List<List<int>>();
            // Only the number of PrincessBlockX entries is used: one empty list is added per entry
            // and the row shows that count, so 2,5,7 shows 3.
            tempPrincess = tempDoc.Root.Element("PrincessBlockX").Value.Split(',').Select(int.Parse).ToArray().ToList();

            for (var x = 0; x < tempPrincess.Count; x++)
            {
                tempPrincessHolderi.Add(new List<int>());
            }

            bool flag = false;
            for (var j = 1; j <= 4; j++)// for creating objective object for princess
            {
                Transform tempParentObj = null;
                tempParentObj = Instantiate(ObjectiveTemplate);
                tempParentObj.SetParent(ObjectiveTemplate.parent);
                tempParentObj.localScale = Vector3.one;

                if (tempParentObj != null && tempParentObj.gameObject.activeSelf == false)
                {
                    tempParentObj.gameObject.SetActive(true);
                    tempParentObj.name = "ObjPrincess";

                    tempParentObj.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "bird-1");
                    tempParentObj.Find("txt-Count").GetComponent<Text>().text = tempPrincessHolderi.Count.ToString();
                    flag = true;
                    break;

                }
            }
            if (!flag)
            {
            }
        }
        if (objectives[5])// if ingredient is there
        {
            bool flag = false;
            for (var j = 1; j <= 4; j++)//create objective object for ingredients
            {
                Transform tempParentObj = null;
                tempParentObj = Instantiate(ObjectiveTemplate);
                tempParentObj.SetParent(ObjectiveTemplate.parent);
                tempParentObj.localScale = Vector3.one;

                if (tempParentObj != null && tempParentObj.gameObject.activeSelf == false)
                {

                    tempParentObj.gameObject.SetActive(true);
                    tempParentObj.name = "ObjIng";
                    tempParentObj.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objFish");
                    // The Ingredient element's text is shown as stored, without being parsed as a
                    // number.
                    tempParentObj.Find("txt-Count").GetComponent<Text>().text = tempDoc.Root.Element("Ingredient").Value.ToString();
                    flag = true;
                    break;

                }
            }
            if (!flag)
            {
            }
        }
    }
    #endregion
    #region void ondisable
    //On disable funciton override to clear some of the unused variables used in this class
    void OnDisable()
    {
        // Undoes the OnEnable subscriptions, so a video completing later does not call back into
        // this disabled screen.
        AdMobController.OnAdVideoCompleted -= SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed -= SupersonicAds_OnAdVideoFailed;
        objectives = null;
        int index = 1;
        // Every built objective row is destroyed, and only a child named objective is kept, so the
        // next OnEnable builds the rows anew.
        foreach (Transform t in ObjectiveTemplate.parent)
        {
            if (t.name != "objective")
            {
                Destroy(t.gameObject);
                index++;
            }
        }
        // Clears the direct-purchase mark on boosters 4 to 6, so OnPowerClick's refund path cannot
        // act on a purchase from an earlier opening. Each id needs an entry, or Find returns null
        // and the assignment throws.
        for (int i = 4; i <= 6; i++)
        {
            PowerDetails pd = powerDetails.Find(o => o.power_id == i);
            pd.isFromDirectPurchase = false;
        }
    }
    #endregion

    #region Ad callback
    //Supersonic ad callback function
    private void SupersonicAds_OnAdVideoFailed()
    {
    }
    /// <summary>
    /// Builds a weighted pool from unlocked boosters (status key 1): 14 copies of 4, 1 of 5 and 3
    /// of 6, then picks one at random. With all three unlocked the odds are 14/18, 1/18 and 3/18;
    /// with only 4 and 6 they are 14/17 and 3/17. Returns 4 when none are unlocked.
    /// </summary>
    int WatchPowerIdReturn()
    {
        List<int> tempPower = new List<int>();
        for (var i = 4; i <= 6; i++)
        {
            bool b = PlayerPrefs.GetInt("Power_" + i + "_Status", (int)0) == 1 ? true : false;
            if (b)
            {
                if (i == 4)
                {
                    for (var j = 0; j < 14; j++)
                    {
                        tempPower.Add(4);
                    }
                }
                else if (i == 5)
                {
                    for (var j = 0; j < 1; j++)
                    {
                        tempPower.Add(5);
                    }

                }
                else if (i == 6)
                {
                    for (var j = 0; j < 3; j++)
                    {
                        tempPower.Add(6);
                    }
                }

            }
        }
        if (tempPower.Count > 0)
        {
            // The integer overload of Random.Range excludes its upper bound, so the index always
            // falls inside the pool.
            return tempPower[Random.Range(0, tempPower.Count)];
        }
        return 4;
    }
    private void SupersonicAds_OnAdVideoCompleted()
    {
        // Spawns the reward screen, hands it this screen and the picked booster id, then has it
        // lay out its powers; the id stays in Power_Id_Watch for onBoostScreen_WatchVideoEnd.
        GameObject go = StackManager.instance.SpawnUIScreen("BoostScreen_WatchVideo", false);
        Power_Id_Watch = WatchPowerIdReturn();
        go.GetComponent<BoostScreen_WatchVideo>().go_BoostScreen = this.gameObject;
        go.GetComponent<BoostScreen_WatchVideo>().rewardedPower = Power_Id_Watch;
        go.GetComponent<BoostScreen_WatchVideo>().SetPowers();
    }
    /// <summary>
    /// Grants the booster chosen on video completion: marks it as a free grant, raises its free
    /// count and redraws it. It then starts the level after 0.3 seconds through PlayGameCalled, so
    /// a life is spent just as with Play.
    /// </summary>
    public void onBoostScreen_WatchVideoEnd()
    {
        // Power_Id_Watch must match an entry, otherwise pd is null and the next line throws.
        PowerDetails pd = powerDetails.Find(o => o.power_id == Power_Id_Watch);
        pd.isGetFreePower = true;
        pd.GetFreePowerCount++;
        SetPowerData(Power_Id_Watch);
        Invoke("PlayGameCalled", 0.3f);
    }
    //ShowRewardedVideo
    public void OnWatchVideoButtonPressed(Transform clickedButton)
    {
        //Show reward Video
        if (InputController.canInput && !isShowHelp)
        {
            // Input stays locked for the same 0.5 seconds that pass before onWatchVideo runs.
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            Invoke("onWatchVideo", 0.5f);
        }
    }
    void onWatchVideo()
    {
        // Internet is checked again when the video is shown, because the state can change during
        // the delay.
        if (UserProfile.instance.isInternetAvailable())
        {
            Singleton<AdMobController>.Instance.ShowRewardedVideo(AdMobController.AdPlacement.BoostScreen);
        }
        else
        {
            InputController.instance.DisableInputForDelay(0.5f);
            StackManager.instance.ShowMessage("txt_error", "common_msg_1", false);
        }
    }
    #endregion
    #region help

    /// <summary>
    /// Runs once, one second after OnEnable. At level 7, 12 or 17, when that level is both current
    /// and last unlocked and its booster's status key is still 0, it stores status 1, unlocks and
    /// redraws that booster, and opens a help popup with a text id. GetPowerData only sets the key
    /// once the last unlocked level is above the threshold, so at exactly 7 the key is still 0 and
    /// this path runs. The else-if chain handles at most one booster per call.
    /// </summary>
    void BoostScreenHelp()
    {
        bool isEnable = false;
        string name = string.Empty;
        GameObject tempInst = null;
        int Powerid = 0;
        if (UserProfile.LastUnlokedLevel == 7 && UserProfile.CurrentLevel == 7 && PlayerPrefs.GetInt("Power_" + 4 + "_Status", (int)0) == 0)
        {
            // Writing the key first means later openings at this level skip the help.
            PlayerPrefs.SetInt("Power_" + 4 + "_Status", (int)1);
            isEnable = true;
            name = "helpPowerPlus2";
            tempInst = powerContainer.Find("Power_4").gameObject;
            Powerid = 4;

        }
        else if (UserProfile.LastUnlokedLevel == 12 && UserProfile.CurrentLevel == 12 && PlayerPrefs.GetInt("Power_" + 5 + "_Status", (int)0) == 0)
        {
            PlayerPrefs.SetInt("Power_" + 5 + "_Status", (int)1);
            isEnable = true;
            name = "txt_pwrPurchse12";
            tempInst = powerContainer.Find("Power_5").gameObject;
            Powerid = 5;
        }
        else if (UserProfile.LastUnlokedLevel == 17 && UserProfile.CurrentLevel == 17 && PlayerPrefs.GetInt("Power_" + 6 + "_Status", (int)0) == 0)
        {
            PlayerPrefs.SetInt("Power_" + 6 + "_Status", (int)1);
            isEnable = true;
            name = "txt_pwrPurchse7";
            tempInst = powerContainer.Find("Power_6").gameObject;
            Powerid = 6;
        }
        if (isEnable)
        {
            PowerDetails pd = powerDetails.Find(o => o.power_id == Powerid);
            pd.isLocked = false;
            SetPowerData(Powerid);
            GameObject help = null;
            // Level 17 spawns a separate help prefab; levels 7 and 12 share BoostScreen_Help.
            if (UserProfile.CurrentLevel == 17)
            {
                help = StackManager.instance.SpawnUIScreen("BoostScreen_Help_3", false);
            }
            else
            {
                help = StackManager.instance.SpawnUIScreen("BoostScreen_Help", false);
            }

            help.GetComponent<BoostScreen_Help>().displayHelp.setTextWithID(name);
            help.GetComponent<BoostScreen_Help>().SetPowerDetails(tempInst);
        }
        // Cleared whether or not help was shown, which lets Play, Close and the video button
        // respond again.
        isShowHelp = false;
    }
    #endregion
    #region Power
    /// <summary>
    /// Gets the power data.
    /// </summary>
    public void GetPowerData()
    {
        // Saved record of the current level for the running theme; it is null for a level without
        // one, which leaves every star off.
        LevelData fetchedLevelData = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, UserProfile.instance.GetCurrentRunningSpecialTheme());
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
        {
            // All three stars are reset to off first, so stars from a previous opening do not
            // remain.
            for (int i = 1; i <= 3; i++)
            {
                Maincontent.transform.Find("MainContent/Stars-Content/Stars-Back/star_" + i).Find("star-active").gameObject.SetActive(false);
            }
            if (fetchedLevelData != null)
            {

                int starAchived = fetchedLevelData.LevelStar;
                if (starAchived != 0)
                {
                    // Stars show only for a level below the last unlocked one; this unbraced if
                    // covers the whole for loop. For example, LevelStar 2 on a cleared level
                    // lights star_1 and star_2.
                    if (fetchedLevelData.LevelNo < UserProfile.LastUnlokedLevel)

                        for (int i = 1; i <= starAchived; i++)
                        {
                            Maincontent.transform.Find("MainContent/Stars-Content/Stars-Back/star_" + i).Find("star-active").gameObject.SetActive(true);
                        }
                }
            }
        }

        // Passing a threshold level saves that booster as unlocked for good: a last unlocked level
        // of 13 sets the keys for 4 and 5 but not 6.
        if (UserProfile.LastUnlokedLevel > 7)
        {
            PlayerPrefs.SetInt("Power_" + 4 + "_Status", 1);
        }
        if (UserProfile.LastUnlokedLevel > 12)
        {
            PlayerPrefs.SetInt("Power_" + 5 + "_Status", 1);
        }
        if (UserProfile.LastUnlokedLevel > 17)
        {
            PlayerPrefs.SetInt("Power_" + 6 + "_Status", 1);
        }

        // Merges the profile's booster data into powerDetails. Existing entries get the saved
        // count and lock state and have their per-visit flags reset, and missing entries are
        // appended. A booster without profile data keeps its previous entry unchanged.
        for (int i = 4; i <= 6; i++)
        {
            var data = UserProfile.instance.GetPowerDetails(i);
            bool isLocked = false;
            // A status key that is 0 or absent means locked.
            isLocked = PlayerPrefs.GetInt("Power_" + i + "_Status", (int)0) == 0 ? true : false;
            if (data != null)
            {
                int index = powerDetails.FindIndex(o => o.power_id == data._powerId);
                if (index != -1)
                {
                    powerDetails[index].power_count = data._powerCount;
                    powerDetails[index].isLocked = isLocked;
                    // Used and free-grant state start fresh each opening, so choices from a
                    // previous visit do not carry into the next level.
                    powerDetails[index].isUsed = false;
                    powerDetails[index].GetFreePowerCount = 0;
                    powerDetails[index].isGetFreePower = false;
                }
                else
                {
                    powerDetails.Add(new PowerDetails(i, data._powerCount, isLocked, 0, false, 0, false, 0, false));
                }
            }
        }

        // Once the data above is settled, each of the three booster slots is redrawn and made
        // visible.
        List<int> powerList = new List<int>();
        powerList.Add(4);
        powerList.Add(5);
        powerList.Add(6);
        for (int i = 0; i < powerList.Count; i++)
        {
            SetPowerData(powerList[i]);
            Transform powertransform = powerContainer.Find("Power_" + powerList[i]);
            powertransform.gameObject.SetActive(true);
        }
        powerList.Clear();
        powerList = null;
    }
    /// <summary>
    /// Sets the power data.

    /// </summary>
    /// <param name="powerNumber">Power number.</param>
    public void SetPowerData(int powerNumber)
    {
        // powerContainer must have a Power_N child, or temp is null and every lookup below throws.
        Transform temp = powerContainer.Find("Power_" + powerNumber);
        PowerDetails pd = powerDetails.Find(o => o.power_id == powerNumber);
        // For an unlocked booster, the tick shows when it is used. Otherwise a positive count
        // shows the count button and a zero count shows the coin badge. For example, count 3 and
        // unused shows the count button with 3, while count 0 and used shows only the tick.
        if (pd != null && !pd.isLocked)
        {
            temp.Find("Locked").gameObject.SetActive(false);
            temp.Find("Unlocked/sucessfully_buy").gameObject.SetActive(pd.isUsed);
            temp.Find("Unlocked/coin_bg").gameObject.SetActive(pd.isUsed ? false : (pd.power_count > 0) ? false : true);
            temp.Find("Unlocked/count-button").gameObject.SetActive(pd.isUsed ? false : (pd.power_count > 0) ? true : false);
            temp.Find("Unlocked/count-button/txt-count").GetComponent<Text>().text = pd.power_count.ToString();
        }
        else
        {
            // A locked or missing booster shows the Locked overlay and hides the tick and the
            // count button.
            temp.Find("Unlocked/sucessfully_buy").gameObject.SetActive(false);
            temp.Find("Unlocked/coin_bg").gameObject.SetActive(false);
            // This second call sets coin_bg's final state: hidden when pd is null or used,
            // otherwise shown only when the count is zero.
            temp.Find("Unlocked/coin_bg").gameObject.SetActive(pd == null || pd.isUsed ? false : (pd.power_count > 0) ? false : true);
            temp.Find("Unlocked/count-button").gameObject.SetActive(false);
            temp.Find("Locked").gameObject.SetActive(true);
        }
    }
    #endregion
    #region ui button callbacks

    /// <summary>
    /// called on play button pressed.
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
    public void OnPlayButtonPressed(Transform clickedButton)
    {
        // Ignored while input is blocked or the help step is still pending.
        if (InputController.canInput && !isShowHelp)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            // An interstitial is requested only outside special themes, when online, with both
            // current and last unlocked level above 10, and when playing the newest level.
            // Replaying an earlier level, such as level 12 with 20 unlocked, skips it.
            if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty
                 && UserProfile.CurrentLevel > 10
                && UserProfile.LastUnlokedLevel > 10
                && UserProfile.CurrentLevel >= UserProfile.LastUnlokedLevel
                && UserProfile.instance.isInternetAvailable())
            {
                Singleton<AdMobController_Interstitial>.Instance.RequestInterstitial();
            }
            Invoke("PlayGameCalled", 0.3f);
        }

    }
    /// <summary>
    /// Logs a start event the first time each level is started, tracked by a per-level PlayerPrefs
    /// key. It then spends one life and hides this window. Finally it schedules the loading tips at
    /// 0.1 seconds and StartGame at 0.4, so the tips screen appears first.
    /// </summary>
    void PlayGameCalled()
    {
        if (PlayerPrefs.GetInt("HasLogged_start_" + UserProfile.CurrentLevel, 0) == 0)
        {
			FlurryController.instance.LogFlurryEvent("Level_" + UserProfile.CurrentLevel + "_Start" );
            PlayerPrefs.SetInt("HasLogged_start_" + UserProfile.CurrentLevel, 1);
        }
        Singleton<LifeController>.Instance.ReduceLife(1);
        ReturnDoTween();
        this.gameObject.OnWindowDepawned();
        Invoke("LoadingTipsGame", 0.1f);
        Invoke("StartGame", 0.4f);

    }
    //Powers on clicks to select deselect
    public void OnPowerClick(int powerNumber)
    {
        if (powerNumber == 1111111)
        {
            return;
        }
        // Taps on missing or locked boosters do nothing.
        if (InputController.canInput)
        {
            PowerDetails pd = powerDetails.Find(o => o.power_id == powerNumber);
            if (pd != null && pd.isLocked == false)
            {
                Transform temp = powerContainer.Find("Power_" + powerNumber);
                // With stock in hand, a tap only toggles use and no currency moves.
                if (pd.power_count > 0)
                {
                    if (pd.isUsed == false)
                    {
                        GameUIController.instance.OnButtonTap((Button)null, true);
                    }
                    else
                    {
                        GameUIController.instance.OnButtonTap((Button)null, true);
                    }
                    pd.isUsed = !pd.isUsed;
                    SetPowerData(pd.power_id);
                }
                else
                {
                    GameUIController.instance.OnButtonTap((Button)null, true);
                    // With no stock, a second tap undoes the purchase made by the first: coinValue
                    // is refunded, the stored count is lowered, and the booster becomes unused
                    // again.
                    if (pd.isFromDirectPurchase)
                    {
                        pd.isFromDirectPurchase = false;
                        UserProfile.AddCurrency(pd.coinValue, false, "Purchased");
                        UserProfile.UpdateCurrencyBalance();
                        // GetPowerCount and SetPowerCount change the profile's saved count;
                        // pd.power_count is not touched here.
                        UserProfile.instance.SetPowerCount(powerNumber, UserProfile.instance.GetPowerCount(powerNumber) - 1);//deserting for directly purchase
                        pd.isUsed = !pd.isUsed;
                        SetPowerData(pd.power_id);
                    }
                    else
                    {
                        // Buying needs a balance of at least coinValue. For example, coinValue 8
                        // with 20 coins leaves 12, marks the booster used and raises the stored
                        // count by one; pd.power_count stays 0, so SetPowerData shows the tick. A
                        // short balance opens the shop instead.
                        if (UserProfile.CurrencyBalance >= pd.coinValue)
                        {
                            UserProfile.DeductCurrency(pd.coinValue, false);
                            UserProfile.UpdateCurrencyBalance();
                            pd.isUsed = !pd.isUsed;
                            SetPowerData(pd.power_id);
                            // Set after the redraw, because it only matters to the next tap on
                            // this booster.
                            pd.isFromDirectPurchase = true;
                            UserProfile.instance.SetPowerCount(powerNumber, UserProfile.instance.GetPowerCount(powerNumber) + 1);
                        }
                        else
                        {
                            StackManager.instance.SpawnUIScreen("ShopScreen", false);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Raises the close button pressed event.
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput && !isShowHelp)
        {
            // Re-enables the episode map's scrolling, as OnBackButton also does.
            if (EpisodeScreenManager.instance != null)
            {
                EpisodeScreenManager.instance.transform.Find("EpisodeScreen-Content").GetComponent<ScrollRect>().enabled = true;
            }
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            // OnClose pops this screen through the stack after 0.5 seconds, the same span for
            // which input is blocked.
            Invoke("OnClose", 0.5f);
        }
    }
    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }
    #endregion
    #region onbackbutton
    /// <summary>
    /// Raises the back button event.
    /// </summary>
    public bool OnBackButton()
    {
        // Returns true after re-enabling the episode map's scrolling when the episode screen
        // exists.
        if (EpisodeScreenManager.instance != null)
        {
            EpisodeScreenManager.instance.transform.Find("EpisodeScreen-Content").GetComponent<ScrollRect>().enabled = true;
        }
        return true;
    }
    #endregion

    #region Do_tween
    void ReturnDoTween()
    {
    }
    #endregion
    void LoadingTipsGame()
    {
        GameUIController.instance.ShowLoadingTipsScreen(1f);
    }
    /// <summary>
    /// Starts the game.
    /// </summary>
    void StartGame()
    {
        // Pops this screen before spawning GamePlay; in a special theme it also depawns the window
        // and re-enables episode scrolling through OnBackButton.
        StackManager.instance.PopScreeen();
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
        {
            gameObject.OnWindowDepawned();
            OnBackButton();
        }
        if (GameUIController.instance)
        {
            GameUIController.instance.PlayBackgroundSound(false);
        }
        // After GamePlay is spawned, the episode screen is disabled and GamePlayUI's booster list
        // is replaced with the entries set here, including their used and free flags.
        StackManager.instance.SpawnUIScreen("GamePlay", false, 0.2f, true);
        StackManager.instance.DisableEpisodeScreen();
        GamePlayUI.instance.powerDetails.Clear();
        GamePlayUI.instance.powerDetails.AddRange(powerDetails);
    }
    /// <summary>
    /// Maps an order index from 0 to 36 to a sprite on the ObjectiveCollection_UI sheet, so 0 gives
    /// Candy_1 and 17 gives objArrow. Any other index leaves the sprite copied from the template in
    /// place.
    /// </summary>
    void setOrderSprite(Transform t, int i)
    {
        if (i == 0)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Candy_1");
        }
        else if (i == 1)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Candy_2");
        }
        else if (i == 2)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Candy_3");
        }
        else if (i == 3)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Candy_4");
        }
        else if (i == 4)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Candy_5");
        }
        else if (i == 5)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Candy_6");
        }
        else if (i == 6)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Candy_7");
        }
        else if (i == 7)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Stripe-+-Stripe");
        }
        else if (i == 8)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Stripe-+-Blast");
        }
        else if (i == 9)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Stripe-+-Rainbow");
        }
        else if (i == 10)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Stripe-+-Special");
        }
        else if (i == 11)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Blast-+-Blast");
        }
        else if (i == 12)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Blast-+-Rainbow");
        }
        else if (i == 13)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Blast-+-Special");
        }
        else if (i == 14)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Rainbow-+-Rainbow");
        }
        else if (i == 15)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Rainbow-+-Special");
        }
        else if (i == 16)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Special-+-Special");
        }
        else if (i == 17)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objArrow");
        }
        else if (i == 18)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objGranade");
        }
        else if (i == 19)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "butterfly");
        }
        else if (i == 20)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objSurprisePower");
        }
        else if (i == 21)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Licorice");
        }
        else if (i == 22)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objHoneyComb");
        }
        else if (i == 23)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objKey");
        }
        else if (i == 24)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objLock");
        }
        else if (i == 25)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "SpecialCandy");
        }
        else if (i == 26)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "bugPositive");
        }
        else if (i == 27)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "bugNagative");
        }
        else if (i == 28)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "eggPositive");
        }
        else if (i == 29)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "eggNegative");
        }
        else if (i == 30)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objObjectB");
        }
        else if (i == 31)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objObjectA");
        }
        else if (i == 32)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objSixLayer");
        }
        else if (i == 33)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objRinggg");
        }
        else if (i == 34)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Christmas ball");
        }
        else if (i == 35)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objCandyBag");
        }
        else if (i == 36)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objBubbleFish");
        }
    }
}
