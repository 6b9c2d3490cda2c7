/*
 * Reads and writes a game's user profile and per-level records in DynamoDB tables for the
 * DataBaseManager singleton. The two profile lookups query a secondary index, one by advertising
 * id and one by FB_Id. Each follows LastEvaluatedKey pages by calling itself, gathering rows into
 * a shared list, then sorts by level and coins and uses the top row to decide which profile
 * GetUserProfileData loads. GetUserLevelsData pages through one user's level rows and passes each
 * to FillUserServerLevelsData, which merges it into the server level list and the friends' score
 * list; CompareServerLevels or SyncCompleted runs after the last page. InsertLevelData writes one
 * level row, and UpdateUserLevelData first loads the existing row and falls back to inserting when
 * there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;

public partial class DataBaseManager : Singleton<DataBaseManager> {

    /// <summary>
    /// Raised with true by the FB_Id lookup when MeId differs from a stored previous id that is not
    /// the literal "1111111", in both the no-profile and profile-found outcomes.
    /// </summary>
    public static event System.Action<bool> OnUserChanged;

    /// <summary>
    /// Each call sends one Query page and calls itself from the callback until no LastEvaluatedKey
    /// remains, so callers pass null as the start key. Rows from every page pile up in
    /// ProfileDatalist. After the last page the top-ranked row is loaded only when its FB_Id equals
    /// "1111111"; every other outcome calls GetUserProfileData(null).
    /// </summary>
    private void CheckIfUserWithAdIdExistHelper(QueryRequest request, Dictionary<string, AttributeValue> lastkeyEvaluated, string AdId)
    {
        // Runs again on every recursive page, not just once per lookup.
        EnableCommonSync(true, 15f);

        // The query goes through the AdvertisingId-index secondary index, so the key condition
        // below has to name that index's key attribute.
        request.TableName = UserProfileTableName;
        request.IndexName = "AdvertisingId-index";

        Dictionary<string, AttributeValue> expressionAttributeValues = new Dictionary<string, AttributeValue>();
        string keyCondition;

        keyCondition = "AdvertisingId = :v_id";
        expressionAttributeValues.Add(":v_id", new AttributeValue { S = AdId });
        request.KeyConditionExpression = keyCondition;
        request.ExpressionAttributeValues = expressionAttributeValues;

        // Descending order from DynamoDB does not matter to the pick, because the list is sorted
        // again in memory after each page.
        request.ScanIndexForward = false;

        // Null starts at the first page; on recursion it holds the previous page's
        // LastEvaluatedKey, so the same request object continues from there.
        request.ExclusiveStartKey = lastkeyEvaluated;
        // Consumed capacity comes back in the response but this code never reads it.
        request.ReturnConsumedCapacity = ReturnConsumedCapacity.TOTAL;

        _client.QueryAsync(request, (result) =>
        {

            if (result.Exception == null)
            {

#region LoginCheck Start

                // Only Unique_Id, LastUnlockedLevel, Coin and FB_Id are copied, and other
                // attributes are ignored. A row without one of them keeps that field's default in
                // UsersProfileData.
                foreach (var item in result.Response.Items)
                {
                    UsersProfileData tempData = new UsersProfileData();
                    foreach (var item2 in item)
                    {
                        if (item2.Key == "Unique_Id")
                        {
                            tempData.Unique_Id = item2.Value.S;
                        }
                        else if (item2.Key == "LastUnlockedLevel")
                        {
                            // int.Parse needs whole-number text in the N field, so a decimal or
                            // out-of-range number throws inside the callback.
                            tempData.LastUnlockedLevel = int.Parse(item2.Value.N);
                        }
                        else if (item2.Key == "Coin")
                        {
                            tempData.Coin = int.Parse(item2.Value.N);
                        }
                        else if (item2.Key == "FB_Id")
                        {
                            tempData.FB_Id = item2.Value.S;
                        }

                    }
                    // ProfileDatalist is a shared field, so rows from earlier pages are still
                    // there when later pages arrive.
                    ProfileDatalist.Add(tempData);
                }
                // Highest level first, then most coins. For example, (level 10, 50 coins), (12, 5)
                // and (12, 30) sort to (12, 30), (12, 5), (10, 50). Only the sort after the last
                // page decides the pick.
                ProfileDatalist = ProfileDatalist.OrderByDescending(f => f.LastUnlockedLevel).ThenByDescending(f => f.Coin).ToList();

                lastkeyEvaluated = result.Response.LastEvaluatedKey;


                // A null or empty LastEvaluatedKey marks the last page. Anything else means
                // DynamoDB has more rows to return.
                if (lastkeyEvaluated != null && lastkeyEvaluated.Count > 0)
                {
                    CheckIfUserWithAdIdExistHelper(request, result.Response.LastEvaluatedKey, AdId);                   
                }
                else
                {
                    // This counts only the items on the last page, not the rows gathered from
                    // earlier pages.
                    if (result.Response.Items.Count == 0)
                    {                        
                        GetUserProfileData(null);
                            
                    }
                    else
                    {

                        // ProfileDatalist[0] is the highest-ranked row. Its Unique_Id is loaded
                        // only when its FB_Id is exactly "1111111".
                        if (ProfileDatalist[0].FB_Id == "1111111")
                        {
                            GetUserProfileData(ProfileDatalist[0].Unique_Id);
                        }
                        else
                        {
                            GetUserProfileData(null);
                        }
                    }

                    // The list is emptied only after a successful last page, so the next lookup
                    // starts clean.
                    ProfileDatalist.Clear();
                }
#endregion
            }
            else
            {
              // On failure the error is logged and paging stops, and GetUserProfileData is not
              // called.
              DebugLogs("GetUserAdId retrived", result.Exception.Message);
            }
        }, null);
    }

    /// <summary>
    /// Checks whether user data already exist in aws database
    /// </summary>
    /// <param name="MeId">Me identifier.</param>
    public void CheckIfUserProfileExist(string MeId, string previousFacebookId)
    {
      // Does nothing unless AWS sync is enabled and UserProfile reports an internet connection.
      if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            // A fresh request and a null start key make the helper begin at the first page.
            CheckIfUserProfileExistHelper(new QueryRequest(), null, MeId, previousFacebookId);
        }
    }   

    /// <summary>
    /// Queries the profile table's FB_Id-index for MeId and pages like the advertising-id lookup,
    /// gathering rows in lstProfileData. After the last page it branches on two things: whether a
    /// profile exists, and how previousFacebookId compares with MeId and with "1111111". That
    /// choice decides whether to grant coins, raise OnUserChanged, clear local data or load a
    /// profile.
    /// </summary>
    private void CheckIfUserProfileExistHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string MeId, string previousFacebookId)
    {
      // Sync is enabled for UserProfile.DefaultThresoldTime plus 5 on every page request.
      EnableCommonSync(true, UserProfile.DefaultThresoldTime + 5f);

        request.TableName = UserProfileTableName;
            request.IndexName = "FB_Id-index";
            
            Dictionary<string, AttributeValue> expressionAttributeValues = new Dictionary<string, AttributeValue>();
            string keyCondition;

            keyCondition = "FB_Id = :v_id";
            expressionAttributeValues.Add(":v_id", new AttributeValue { S = MeId });
            request.KeyConditionExpression = keyCondition;
            request.ExpressionAttributeValues = expressionAttributeValues;

            request.ScanIndexForward = false;

        request.ExclusiveStartKey = lastKeyEvaluated;
        request.ReturnConsumedCapacity = ReturnConsumedCapacity.TOTAL;

        _client.QueryAsync(request, (result) =>
            {

                if (result.Exception == null)
                {

                    #region LoginCheck Start

                    foreach (var item in result.Response.Items)
                    {
                    // FB_Id is not copied here, since every row this query returns already matches
                    // MeId.
                    UsersProfileData tempData = new UsersProfileData();
                        foreach (var item2 in item)
                        {
                            if (item2.Key == "Unique_Id")
                            {
                            tempData.Unique_Id = item2.Value.S;
                            }
                            else if (item2.Key == "LastUnlockedLevel")
                            {
                            tempData.LastUnlockedLevel = int.Parse(item2.Value.N);
                            }
                            else if (item2.Key == "Coin")
                            {
                            tempData.Coin = int.Parse(item2.Value.N);
                            }

                        }
                    lstProfileData.Add(tempData);
                    }
                // Same ranking as the advertising-id lookup: level descending, then coins
                // descending.
                lstProfileData = lstProfileData.OrderByDescending(f => f.LastUnlockedLevel).ThenByDescending(f => f.Coin).ToList();

                lastKeyEvaluated = result.Response.LastEvaluatedKey;


                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                    {
                        CheckIfUserProfileExistHelper(request, result.Response.LastEvaluatedKey, MeId, previousFacebookId);
                    }
                    else
                    {
                        // No profile for this Facebook id on the last page.
                        if (result.Response.Items.Count == 0)
                        {

                        // With previousFacebookId equal to "1111111", 15 currency is added at most
                        // once per device, then the profile is saved through
                        // UpdateUserProfileData.
                        if (previousFacebookId == "1111111")
                        {
                            // The FBGivenCoins flag is set before the currency is added, so a
                            // later pass through this branch sees 1 and skips the grant.
                            if (PlayerPrefs.GetInt("FBGivenCoins", 0) == 0)
                            {
                                PlayerPrefs.SetInt("FBGivenCoins", 1);
                                UserProfile.AddCurrency(15, false, "Free");
                            }

                            UpdateUserProfileData(false, null, false);
                        }
                        else if (MeId != previousFacebookId && previousFacebookId != "1111111")
                        {
                            // The changed-user flag is set here. The check below reads the flag
                            // itself, so a true value left from earlier also sends control into
                            // the reset path.
                            FacebookHelper.instance.isUserChanged = true;
                            if(OnUserChanged != null)
                            {
                                OnUserChanged(true);
                            }
                           
                        }
                        else if (previousFacebookId == MeId)
                        {
                            // Same Facebook id as before, so the current UserProfile.uniqueId is
                            // reloaded.
                            GetUserProfileData(UserProfile.uniqueId);
                        }

                        // For a changed user, local lists are cleared (with an empty id), the
                        // Cognito id is removed, RVLogout runs and the profile for
                        // UserProfile.uniqueId is fetched. Otherwise the local level records are
                        // tagged with MeId.
                        if (FacebookHelper.instance.isUserChanged)
                        {
                            ClearAllLists(string.Empty);
                            RemoveCognitoId();
                            RVLogout();
                            GetUserProfileData(UserProfile.uniqueId);
                        }
                        else
                        {
                            SetLocalLevelsFbId(MeId);
                        }

                        // Set in every no-profile outcome, after the branch work and before
                        // Facebook data is fetched.
                        PlayerPrefs.SetInt("IsFirstTimeLoggedIn", 1);
                        FacebookHelper.instance.Fatch_FBData();
                            
                        }
                        else
                        {
                            // A profile exists for MeId. Coming from "1111111", the flags are set
                            // and shouldUpdateInAppData is raised. That branch loads no profile
                            // itself, but the non-changed path below loads one.
                            if (previousFacebookId == "1111111")
                            {
                                PlayerPrefs.SetInt("IsDefaultLogin", 1);
                                PlayerPrefs.SetInt("PlayerStatus", 1);

                                shouldUpdateInAppData = true;
                            }
                            else if (MeId != previousFacebookId && previousFacebookId != "1111111")
                            {
                                FacebookHelper.instance.isUserChanged = true;
                                if (OnUserChanged != null)
                                {
                                    OnUserChanged(true);
                                }
                                // PlayerStatus is set to 1 here as well as in the "1111111"
                                // branch.
                                PlayerPrefs.SetInt("PlayerStatus", 1);
                            }
                            else if (previousFacebookId == MeId)
                            {
                                // The current uniqueId is fetched here. When isUserChanged is
                                // false the path below fetches the top row's profile as well.
                                GetUserProfileData(UserProfile.uniqueId);
                            }

                            if (FacebookHelper.instance.isUserChanged)
                            {
                                // lstProfileData[0] is the best-ranked existing profile. The list
                                // cannot be empty here because the last page returned items. This
                                // changed-user path does not call RemoveCognitoId, unlike the
                                // no-profile path.
                                ClearAllLists(lstProfileData[0].Unique_Id);
                                RVLogout();
                                GetUserProfileData(lstProfileData[0].Unique_Id);
                            }
                            else
                            {
                            SetLocalLevelsFbId(MeId);
                            // The found profile's Unique_Id is loaded, not the locally stored
                            // uniqueId.
                            GetUserProfileData(lstProfileData[0].Unique_Id);
                            }

                            FacebookHelper.instance.Fatch_FBData();
                            PlayerPrefs.SetInt("IsFirstTimeLoggedIn", 1);
                           
                        }

                        // Cleared only after a successful last page, so a later lookup does not
                        // mix in these rows.
                        lstProfileData.Clear();
                    }
                    #endregion
                }
                else
                {
                //If not live game mode then show the debug log.
                DebugLogs("GetUserLevelsDataHelper", result.Exception.Message);
                }

            // Outside the success check, so it runs after every page callback, including
            // intermediate pages and failures.
            PlayerPrefs.SetInt("FBLoginScreenValue", 0);
            }, null);
    }


    /// <summary>
    /// Gets the user levels data.
    /// </summary>
    public void GetUserLevelsData(string uniqueId)
    {
        // Returns silently without AWS sync or internet.
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
        //If we are using Local click mode and Player haven't access yet. Then check the access here.
        if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Local)
            {
                if (FacebookHelper.instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
                {
                    GetUserLevelsDataHelper(new QueryRequest(), null, uniqueId);
                }
            }
            else
            {
                // While the user type is Local, CheckForLocalUser runs as a coroutine. This method
                // is re-entered only if it reports a non-Local type; otherwise the request is
                // dropped.
                StartCoroutine(IpAddressManager.Instance.CheckForLocalUser(obj => {
                    if (obj != IpAddressManager.GameUser.Local) {
                        GetUserLevelsData(uniqueId); }
                }));
            }
        }
    }

    /// <summary>
    /// Queries the level table directly by its Unique_Id key, with no index, and hands every row to
    /// FillUserServerLevelsData page by page. After the last page, a positive LastUnlokedLevel
    /// leads to CompareServerLevels. Otherwise the sync is ended here by calling SyncCompleted and
    /// clearing isSyncInProgress and CalledFirstTime.
    /// </summary>
    private void GetUserLevelsDataHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string uniqueId) {


        request.TableName = UserLevelTableName;

        Dictionary<string, AttributeValue> expressionAttributeValues = new Dictionary<string, AttributeValue>();
        string keyCondition;

        keyCondition = "Unique_Id = :v_id";
        expressionAttributeValues.Add(":v_id", new AttributeValue { S = uniqueId });
        request.KeyConditionExpression = keyCondition;
        request.ExpressionAttributeValues = expressionAttributeValues;

        request.ScanIndexForward = false;

        // Null on the first call. Later calls pass the previous page's LastEvaluatedKey.
        request.ExclusiveStartKey = lastKeyEvaluated;

        request.ReturnConsumedCapacity = ReturnConsumedCapacity.TOTAL;

        _client.QueryAsync(request, (result) => {

            if (result.Exception == null) {

                foreach (var item in result.Response.Items) {
                    FillUserServerLevelsData(item);
                }

                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0) {
                    GetUserLevelsDataHelper (request, result.Response.LastEvaluatedKey, uniqueId);
                } else {
                    // With no locally unlocked level there is nothing to compare, so the sync is
                    // closed at once.
                    if (UserProfile.LastUnlokedLevel > 0) {
                        CompareServerLevels();
                    } else {
                        SyncCompleted();
                        isSyncInProgress = false;

                        CalledFirstTime = false;
                    }
                }
            } else {
                DebugLogs("GetUserLevelsDataHelper", result.Exception.Message);

                // An error message containing "unmarshalling response" restarts the query from the
                // first page. Rows already merged stay put, and FillUserServerLevelsData ignores
                // level numbers it already holds.
                if (result.Exception.Message.Contains("unmarshalling response")) {
                    GetUserLevelsDataHelper(request, null, uniqueId);
                } else {
                    // Any other failure ends with DisableCommonSync(false) and no further paging.
                    DisableCommonSync(false);
                }
            }
        }, null);

    }


    /// <summary>
    /// Fills the User's server data.
    /// </summary>
    public void FillUserServerLevelsData(Dictionary<string, AttributeValue> attributeList) {

        // Builds one LevelData from a DynamoDB attribute map. Unknown attribute names are ignored,
        // and missing ones keep LevelData defaults.
        LevelData levelServerData = new LevelData();

        foreach (var KVP in attributeList) {

            string attributeName = KVP.Key;
            AttributeValue value = KVP.Value;

            switch (attributeName) {
            case "Unique_Id":
                levelServerData.Unique_Id = value.S;
                break;
            case "FB_Id":
                levelServerData.FB_Id = value.S;
                break;
            case "LevelNo":
                // Numeric attributes go through int.Parse, so a non-integer or out-of-range N
                // value throws and aborts this row.
                levelServerData.LevelNo = int.Parse(value.N);
                break;
            case "LevelScore":
                levelServerData.LevelScore = int.Parse(value.N);
                break;
            case "LevelStar":
                levelServerData.LevelStar = int.Parse(value.N);
                break;
            case "LevelType":
                levelServerData.LevelType = value.S;
                break;
            case "RemainingMoves":
                levelServerData.RemainingMoves = int.Parse(value.N);
                break;
            case "CompTime":
                levelServerData.CompTime = value.S;
                break;
            case "StartTime":
                levelServerData.StartTime = value.S;
                break;
            case "RemainingObjectives":
                levelServerData.RemainingObjectives = value.S;
                break;
            case "TotalSpentCoin":
                levelServerData.TotalSpentCoin = int.Parse(value.N);
                break;
            case "InGamePowerUsed":
                levelServerData.InGamePowerUsed = int.Parse(value.N);
                break;
            case "BoostPowerUsed":
                levelServerData.BoostPowerUsed = int.Parse(value.N);
                break;
            case "TotalRescueCount":
                levelServerData.TotalRescueCount = int.Parse(value.N);
                break;
            case "TotalMultiRescueCount":
                levelServerData.TotalMultiRescueCount = int.Parse(value.N);
                break;
            case "MaxRescueCount":
                levelServerData.MaxRescueCount = int.Parse(value.N);
                break;
            case "TotalLevelRetry":
                levelServerData.TotalLevelRetry = int.Parse(value.N);
                break;
            case "ObjectiveType":
                levelServerData.ObjectiveType = value.S;
                break;
            case "HammerPower":
                levelServerData.HammerPower = value.S;
                break;
            case "SwapPower":
                levelServerData.SwapPower = value.S;
                break;
            case "WrapPower":
                levelServerData.WrapPower = value.S;
                break;
            case "HVStripePower":
                levelServerData.HVStripePower = value.S;
                break;
            case "MovesPlusPower":
                levelServerData.MovesPlusPower = value.S;
                break;
            case "RainbowPower":
                levelServerData.RainbowPower = value.S;
                break;
            case "LifeRefillCoins":
                levelServerData.LifeRefillCoins = int.Parse(value.N);
                break;
            case "TotalCoins":
                levelServerData.TotalCoins = int.Parse(value.N);
                break;
            case "PurchaseCount":
                levelServerData.PurchaseCount = int.Parse(value.N);
                break;
            case "ShopOpenCount":
                levelServerData.ShopOpenCount = int.Parse(value.N);
                break;
            case "Status":
                levelServerData.Status = int.Parse(value.N);
                break;
            default:
                break;
            }
        }

        // FB_Id is always replaced by the current MeId, whatever the stored attribute held, so the
        // friend entry below is keyed by the logged-in Facebook id.
        levelServerData.FB_Id = FacebookHelper.instance.MeId;

        //Add into Server Levels Data
        int index1 = lstUserServerLevelsData.FindIndex(f => f.LevelNo == levelServerData.LevelNo);
        // The first row seen for a level number is kept and later rows with the same LevelNo are
        // dropped. So if level 7 arrives twice, only the first copy's score enters
        // lstUserServerLevelsData.
        if (index1 == -1) {
            lstUserServerLevelsData.Add(levelServerData);
        }

        // Matches on Facebook id and level number together.
        int index = FacebookHelper.instance.lstFriendsLevelData.FindIndex(f => f.FB_Id == levelServerData.FB_Id && f.LevelNo == levelServerData.LevelNo);
        if (index > -1) {
            // Keeps the higher score. An existing 800 becomes 1200 when 1200 arrives, and stays
            // 800 when 500 arrives.
            if(FacebookHelper.instance.lstFriendsLevelData[index].LevelScore < levelServerData.LevelScore) {
                FacebookHelper.instance.lstFriendsLevelData[index].LevelScore = levelServerData.LevelScore;
            }
        } else {
            // The new friend entry takes UserProfile.uniqueId rather than the row's own Unique_Id.
            FacebookHelper.instance.lstFriendsLevelData.Add(new FriendsLevelData(levelServerData.FB_Id, levelServerData.LevelNo, levelServerData.LevelScore, UserProfile.uniqueId));
        }
    }

    /// <summary>
    /// Builds a fresh record from levelData and saves it once every gate passes: sync enabled,
    /// internet available, and a non-Local user type. Unique_Id comes from UserProfile, TotalCoins
    /// from the live balance and UpdatedDateTime from server time. Empty StartTime or CompTime
    /// become "0", and empty RemainingObjectives or LevelType become "NA".
    /// </summary>
    public void InsertLevelData(LevelData levelData) {
        if (Constants.AWSSync) {
            if (UserProfile.instance.isInternetAvailable()) {
                if (FacebookHelper.instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable()) {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Local) {
                        // UpdatedDateTime uses a 24-hour year-month-day hours:minutes:seconds
                        // format from IpAddressManager's server time, not the device clock.
                        LevelData levelDataDB = new LevelData() {
                            Unique_Id = UserProfile.uniqueId,
                            LevelNo = levelData.LevelNo,
                            LevelScore = levelData.LevelScore,
                            LevelStar = levelData.LevelStar,
                            RemainingMoves = levelData.RemainingMoves,
                            StartTime = string.IsNullOrEmpty(levelData.StartTime) ? "0" : levelData.StartTime,
                            CompTime = string.IsNullOrEmpty(levelData.CompTime) ? "0" : levelData.CompTime,
                            RemainingObjectives = string.IsNullOrEmpty(levelData.RemainingObjectives) ? "NA" : levelData.RemainingObjectives,
                            LevelType = string.IsNullOrEmpty(levelData.LevelType) ? "NA" : levelData.LevelType,
                            TotalSpentCoin = levelData.TotalSpentCoin,
                            InGamePowerUsed = levelData.InGamePowerUsed,
                            BoostPowerUsed = levelData.BoostPowerUsed,
                            TotalRescueCount = levelData.TotalRescueCount,
                            TotalMultiRescueCount = levelData.TotalMultiRescueCount,
                            MaxRescueCount = levelData.MaxRescueCount,
                            TotalLevelRetry = levelData.TotalLevelRetry,
                            ObjectiveType = levelData.ObjectiveType,
                            HammerPower = levelData.HammerPower,
                            SwapPower = levelData.SwapPower,
                            WrapPower = levelData.WrapPower,
                            HVStripePower = levelData.HVStripePower,
                            MovesPlusPower = levelData.MovesPlusPower,
                            RainbowPower = levelData.RainbowPower,
                            LifeRefillCoins = levelData.LifeRefillCoins,
                            TotalCoins = UserProfile.CurrencyBalance,
                            UpdatedDateTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                            PurchaseCount = levelData.PurchaseCount,
                            ShopOpenCount = levelData.ShopOpenCount,
                            Status = levelData.Status,
                        };


                        // The save result is only logged on failure. Callers get no completion
                        // signal and there is no retry.
                        Context.SaveAsync<LevelData>(levelDataDB, (result) => {

                            if (result.Exception != null) {
                                //If not live game mode then show the debug log.
                                DebugLogs("InsertLevelData", result.Exception.Message);
                            }
                        });
                    } else {
                        // A Local user type defers the insert until CheckForLocalUser reports a
                        // non-Local type. Otherwise the data is not saved.
                        StartCoroutine(IpAddressManager.Instance.CheckForLocalUser(type => {
                            if (type != IpAddressManager.GameUser.Local) {
                                InsertLevelData (levelData);
                            }
                        }));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads the stored row by UserProfile.uniqueId and the level number. If it is missing it
    /// inserts; if it exists it overwrites the play fields from updatedLevelData and saves. Key
    /// fields and anything not copied keep their stored values. Without a uniqueId, the Cognito id
    /// is fetched first and the whole call is retried on success.
    /// </summary>
    public void UpdateUserLevelData(LevelData updatedLevelData) {

        if (Constants.AWSSync) {
        //If we are using Local click mode and Player haven't access yet. Then check the access here.
        if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Local) {
                    if (FacebookHelper.instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable()) {

                        if (!string.IsNullOrEmpty(UserProfile.uniqueId))
                        {
                            // This empty object is only a placeholder; the load result replaces
                            // it.
                            LevelData newLevelData = new LevelData();

                            Context.LoadAsync<LevelData>(UserProfile.uniqueId, updatedLevelData.LevelNo, result =>
                             {


                                 if (result.Exception == null)
                                 {
                                     newLevelData = result.Result;
                                     if (newLevelData == null)
                                     {
                                         // No stored row for this user and level, so the insert
                                         // path runs and re-checks its own gates, including
                                         // internet.
                                         InsertLevelData(updatedLevelData);
                                     }
                                     else
                                     {
                                         newLevelData.LevelScore = updatedLevelData.LevelScore;
                                         newLevelData.LevelStar = updatedLevelData.LevelStar;
                                         // The same empty-string defaults as InsertLevelData keep
                                         // the two write paths consistent.
                                         newLevelData.StartTime = string.IsNullOrEmpty(updatedLevelData.StartTime) ? "0" : updatedLevelData.StartTime;
                                         newLevelData.CompTime = string.IsNullOrEmpty(updatedLevelData.CompTime) ? "0" : updatedLevelData.CompTime;
                                         newLevelData.RemainingObjectives = string.IsNullOrEmpty(updatedLevelData.RemainingObjectives) ? "NA" : updatedLevelData.RemainingObjectives;
                                         newLevelData.LevelType = string.IsNullOrEmpty(updatedLevelData.LevelType) ? "NA" : updatedLevelData.LevelType;
                                         newLevelData.RemainingMoves = updatedLevelData.RemainingMoves;
                                         newLevelData.TotalSpentCoin = updatedLevelData.TotalSpentCoin;
                                         newLevelData.InGamePowerUsed = updatedLevelData.InGamePowerUsed;
                                         newLevelData.BoostPowerUsed = updatedLevelData.BoostPowerUsed;
                                         newLevelData.TotalRescueCount = updatedLevelData.TotalRescueCount;
                                         newLevelData.TotalMultiRescueCount = updatedLevelData.TotalMultiRescueCount;
                                         newLevelData.MaxRescueCount = updatedLevelData.MaxRescueCount;
                                         newLevelData.TotalLevelRetry = updatedLevelData.TotalLevelRetry;
                                         newLevelData.ObjectiveType = updatedLevelData.ObjectiveType;
                                         newLevelData.HammerPower = updatedLevelData.HammerPower;
                                         newLevelData.SwapPower = updatedLevelData.SwapPower;
                                         newLevelData.WrapPower = updatedLevelData.WrapPower;
                                         newLevelData.HVStripePower = updatedLevelData.HVStripePower;
                                         newLevelData.MovesPlusPower = updatedLevelData.MovesPlusPower;
                                         newLevelData.RainbowPower = updatedLevelData.RainbowPower;
                                         newLevelData.LifeRefillCoins = updatedLevelData.LifeRefillCoins;
                                         // Coins come from the current balance, not from
                                         // updatedLevelData.
                                         newLevelData.TotalCoins = UserProfile.CurrencyBalance;
                                         newLevelData.PurchaseCount = updatedLevelData.PurchaseCount;
                                         newLevelData.ShopOpenCount = updatedLevelData.ShopOpenCount;
                                         newLevelData.Status = updatedLevelData.Status;

                                         newLevelData.UpdatedDateTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");

                                         // The save result is logged on failure and otherwise
                                         // ignored.
                                         Context.SaveAsync<LevelData>(newLevelData, (res) =>
                                         {
                                             if (res.Exception != null)
                                             {
                                             //If not live game mode then show the debug log.
                                             DebugLogs("UpdateUserLevelData SaveAsync", res.Exception.Message);
                                             }
                                         });
                                     }
                                 }
                                 else
                                 {
                                    //If not live game mode then show the debug log.
                                    DebugLogs("UpdateUserLevelData LoadAsync", result.Exception.Message);
                                 }
                             });
                        }
                        else
                        {
                            // The retry happens only when the Cognito fetch reports Success. Any
                            // other status drops this update.
                            FetchUserCognitoId(obj =>
                            {
                                if (obj == RequestStatus.Success)
                                {
                                    UpdateUserLevelData(updatedLevelData);
                                }
                            });
                        }
                    }
		} else {
			// While the user type is Local, the update waits on CheckForLocalUser and is
			// re-entered only for a non-Local result.
			StartCoroutine (IpAddressManager.Instance.CheckForLocalUser(obj => {
				if (obj != IpAddressManager.GameUser.Local) {
					UpdateUserLevelData (updatedLevelData); }
			}));
		}
        }
    }
}
