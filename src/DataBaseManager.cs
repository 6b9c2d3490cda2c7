/*
 * Connects the game to AWS. It lazily builds Cognito credentials, a DynamoDB client and context,
 * and an S3 client, choosing pool and region by IpAddressManager's user type, and drops them all
 * when that type is announced. Profile sync starts in GetProfileInAWS: it waits for a stored age,
 * gets a Cognito identity into UserProfile.uniqueId, copies local level data into the friends
 * list, then hands off to GetUserProfileDataHelper. Friends' highest levels come from paged index
 * queries, one chain per friend, with a shared counter raising OnFriendsLastUnlockedLevelFetched
 * after the last chain. A request counter and overlay objects block input while server work is
 * pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using Amazon.S3;
using UnityEngine;
using LannoLin.Controllers;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
    private string EpisodeReward = string.Empty;
    private string EpisodeTime = string.Empty;

    /// <summary>
    /// Number of outstanding server requests. DisableCommonSync hides the overlay only when this is
    /// zero or below, unless forced. Increase and Decrease are unbounded, so an Increase without
    /// its Decrease keeps the overlay up until a forced hide.
    /// </summary>
    private int RequestCounter;
    [HideInInspector]
    public GameObject FacebookSync, FacebookSyncSuccess, FacebookSyncUnsuccess, CommonSync;

    /// <summary>
    /// Start resets this to false on every launch.
    /// </summary>
    [HideInInspector]
    public bool isSyncBefore = false;
    /// <summary>
    /// Set true when a profile sync begins. The 30-second DisableSyncIcon timeout shows the failure
    /// icon only while this is still true.
    /// </summary>
    private bool isSyncInProgress = false;
    [HideInInspector]
    public int UserOfferId;
    private bool isFetchingOfferData = false;
    private bool doCheckForOffer = false;

    [HideInInspector]
    private AWSCredentials _credentials;
    private IAmazonDynamoDB _client;
    private DynamoDBContext _context;
    private IAmazonS3 _s3Client;
    string FBDatabaseURL = ServerSettings.Host + "/gp_api/";
    /// <summary>
    /// Start sets this to true, and the first DisableSyncIcon call clears it.
    /// </summary>
    bool CalledFirstTime = true;

    #region User Property table Variables
    string DateForOfferTableRangeKey = string.Empty;
    string UserProfileTableName = "cc_userprofile";
    string[] payingusersLevelXmls = new string[] { };
    List<int> HelpLevelNo = new List<int> { 1, 2, 4, 5, 7, 9, 13, 17, 20, 23, 28, 36 };
    List<UsersProfileData> ProfileDatalist = new List<UsersProfileData>();
    List<UsersProfileData> lstProfileData = new List<UsersProfileData>();
    #endregion User Profile table Variables


    #region User Level progress table Variables
    string UserLevelTableName = "cc_leveldata";

    /// Local levels data list
    List<LevelData> lstUserLocalLevelsData = new List<LevelData>();

    /// List of level data stored on server
    List<LevelData> lstUserServerLevelsData = new List<LevelData>();

    /// Variable which save the highest level user have played in cloud
    int lastUnlockedBeforeSync = 1;

    #endregion User Level progress table Variables

    #region IAPHistory table Variables
    string UserPurchaseTableName = "cc_purchasedetails";

    /// Type of Inapp user have made
    public List<string> lstUserInAppTypes = new List<string>();
    /// List of unique productid for each inapp
    List<UserPurchaseDetails> lstUserIAPHistory = new List<UserPurchaseDetails>();
    static Table UserPurchaseTable;
    #endregion IAPHistory table Variables

    #region UserEmail table Variables
    string UserEmailTableName = "gp_useremaildata";
    #endregion UserEmail table Variables

    #region Episode event table Variables
    List<EpisodeLevelEventDetails> lstEpisodeLevelEvents = new List<EpisodeLevelEventDetails>();
    #endregion Episode event table Variables

    #region Tournament event table Variables
    List<LevelTournamentDetails> lstLevelTournamentEvents = new List<LevelTournamentDetails>();
    #endregion Tournament event table Variables

    bool shouldUpdateEmailUniqueId = false;
    int totalXMLToBeDownloaded = 0;

    /// <summary>
    /// Raised once, after every friend chain started by GetFriendsLastUnlockedLevels has finished
    /// its last page.
    /// </summary>
    public static event Action OnFriendsLastUnlockedLevelFetched;
    /// <summary>
    /// Raised with true after the server coin totals have been written into UserProfile.
    /// </summary>
    public static event Action<bool> OnUserCoinDetailFetched;

    #region Private classes
    /// <summary>
    /// Non-Live user types get the us-east-1 pool and Live gets us-west-2. The object stays cached
    /// until IpAddressManager_OnIpAddressFetched clears it, so a user type change only takes effect
    /// through that event.
    /// </summary>
    AWSCredentials Credentials
    {
        get
        {
            if (_credentials == null)
            {
                if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                {
                    _credentials = new CognitoAWSCredentials("us-east-1:YOUR_STAGING_IDENTITY_POOL_ID",
                        RegionEndpoint.USEast1);
                }
                else
                {
                    _credentials = new CognitoAWSCredentials("us-west-2:YOUR_LIVE_IDENTITY_POOL_ID",
                        RegionEndpoint.USWest2);
                }
            }
            return _credentials;
        }
    }

    /// <summary>
    /// Non-Live types use the USWest1 endpoint and Live uses USWest2. The Cognito pool region is
    /// set separately in Credentials. The client is cached the same way as the credentials.
    /// </summary>
    protected IAmazonDynamoDB Client
    {
        get
        {
            if (_client == null)
            {
                if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                {
                    _client = new AmazonDynamoDBClient(Credentials, RegionEndpoint.USWest1);
                }
                else
                {
                    _client = new AmazonDynamoDBClient(Credentials, RegionEndpoint.USWest2);
                }

            }
            return _client;
        }
    }

    /// <summary>
    /// Built from the _client field rather than the Client property, so _client must already be
    /// filled by Awake, OnEnable or the user-type handler before the first read.
    /// </summary>
    public DynamoDBContext Context
    {
        get
        {
            if (_context == null)
            {
                _context = new DynamoDBContext(_client);
            }
            return _context;
        }
    }

    /// <summary>
    /// Uses USWest2 for every user type; only the credential pool varies.
    /// </summary>
    IAmazonS3 S3Client
    {
        get
        {
            if (_s3Client == null)
            {
                _s3Client = new AmazonS3Client(Credentials, RegionEndpoint.USWest2);
            }
            return _s3Client;
        }
    }

    #endregion

    #region Delegates and Event function
    /// <summary>
    /// Creates the client early so that Context and GetFriendsLastUnlockedLevelsHelper, which read
    /// _client directly, find it set.
    /// </summary>
    void Awake()
    {
        _client = Client;
    }

    /// <summary>
    /// Subscribes to the user-type event while enabled, and builds the client again in case the
    /// handler left it empty.
    /// </summary>
    void OnEnable()
    {
        IpAddressManager.OnUserTypeDefined += IpAddressManager_OnIpAddressFetched;
        _client = Client;
    }

    void OnDisable()
    {
        IpAddressManager.OnUserTypeDefined -= IpAddressManager_OnIpAddressFetched;
    }

    /// <summary>
    /// Drops every cached AWS object so the next access builds them for the new user type. Only the
    /// client is rebuilt at once, and that rebuild also recreates the credentials through the
    /// Credentials getter. Context and S3Client rebuild lazily on their next read.
    /// </summary>
    void IpAddressManager_OnIpAddressFetched()
    {
        _credentials = null;
        _context = null;
        _s3Client = null;
        _client = null;
        _client = Client;
    }

    void Start()
    {
        // Starts the constants fetch when sync is on and the device is online, before the UI
        // references are resolved below.
        CallOnSessionUpdate();
        isSyncBefore = false;
        CalledFirstTime = true;

        #region Finding Facebook-Sync objects
        // Looks up overlay objects by child name under UICanvas, but only for references not
        // already assigned.
        if (GameUIController.instance.UICanvas != null)
        {
            if (CommonSync == null)
            {
                CommonSync = GameUIController.instance.UICanvas.transform.Find("CommonSync").gameObject;
            }
            if (FacebookSync == null)
            {
                FacebookSync = GameUIController.instance.UICanvas.transform.Find("Facebook-Sync").gameObject;
            }
            if (FacebookSyncSuccess == null)
            {
                FacebookSyncSuccess = GameUIController.instance.UICanvas.transform.Find("Facebook-Sync-Successful").gameObject;
            }
            if (FacebookSyncUnsuccess == null)
            {
                FacebookSyncUnsuccess = GameUIController.instance.UICanvas.transform.Find("Facebook-Sync-Unsuccessful").gameObject;
            }

        }
        #endregion
    }

    /// <summary>
    /// Does nothing unless Constants.AWSSync is set and the internet is reachable.
    /// </summary>
    public void CallOnSessionUpdate()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            GetAllConstantsValues();
        }
    }
    #endregion

    #region Local variable fill
    /// <summary>
    /// Makes lstUserLocalLevelsData the same list object as UserProfile.LevelDetails, so later
    /// changes to either show in both. It stamps every level with the current unique id and FB id,
    /// adds missing friend-level entries for the current user, and saves the level XML once at the
    /// end.
    /// </summary>
    public void FillListOnStartUp()
    {
        lstUserLocalLevelsData = UserProfile.LevelDetails;

        foreach (var level in UserProfile.LevelDetails)
        {
            level.Unique_Id = UserProfile.uniqueId;
            level.FB_Id = FacebookHelper.instance.MeId;
            UserProfile.instance.UpdateXmlData(level);

        }

        for (int i = 0; i < lstUserLocalLevelsData.Count; i++)
        {
            // Entries are matched on the pair (FB_Id, LevelNo). For example, if the list already
            // holds (MeId, level 3), local level 3 is skipped and keeps its old score, while
            // missing levels 1 and 2 are added with their LevelScore.
            int index = FacebookHelper.instance.lstFriendsLevelData.FindIndex(f => f.FB_Id == FacebookHelper.instance.MeId && f.LevelNo == lstUserLocalLevelsData[i].LevelNo);
            if (index == -1)
            {
                FacebookHelper.instance.lstFriendsLevelData.Add(new FriendsLevelData(FacebookHelper.instance.MeId, lstUserLocalLevelsData[i].LevelNo, lstUserLocalLevelsData[i].LevelScore));
            }
        }

        UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.LevelXml);
    }

    /// <summary>
    /// Stamps every local level with the current unique id and the given fbId, then saves the level
    /// XML.
    /// </summary>
    void SetLocalLevelsFbId(string fbId)
    {
        foreach (var level in UserProfile.LevelDetails)
        {
            level.Unique_Id = UserProfile.uniqueId;
            level.FB_Id = fbId;
            UserProfile.instance.UpdateXmlData(level);
        }

        // Friend-level entries carrying this fixed id are retagged to fbId. FindAll returns the
        // same objects held in the list, so the list itself changes.
        var xx = FacebookHelper.instance.lstFriendsLevelData.FindAll(f => f.FB_Id == "1111111");
        for (int i = 0; i < xx.Count; i++)
        {
            xx[i].FB_Id = fbId;
        }


        UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.LevelXml);
    }

    /// <summary>
    /// Resets state for a new user. It clears both level lists and stores the given id (null by
    /// default) as uniqueId and in PlayerPrefs. It also zeroes the currency totals and the listed
    /// power-usage counters, and deletes stored user and level data.
    /// </summary>
    public void ClearAllLists(string uniqueId = null)
    {
        // After FillListOnStartUp this is the same list as UserProfile.LevelDetails, so clearing
        // it empties that list too.
        lstUserLocalLevelsData.Clear();
        lstUserServerLevelsData.Clear();

        UserProfile.uniqueId = uniqueId;
        PlayerPrefs.SetString("UserUniqueId", UserProfile.uniqueId);
        UserProfile.ResetCurrency(0);
        UserProfile.ResetPurchasedCoin(0, false);
        UserProfile.ResetFreeCurrency(0, false);
        UserProfile.ResetSpentCurrency(0, false);
        PlayerPrefs.SetInt("TotalPower1Used", 0);
        PlayerPrefs.SetInt("TotalPower2Used", 0);
        PlayerPrefs.SetInt("TotalPower3Used", 0);
        PlayerPrefs.SetInt("TotalPower4Used", 0);
        PlayerPrefs.SetInt("TotalPower6Used", 0);
        PlayerPrefs.SetInt("TotalPower7Used", 0);
        PlayerPrefs.SetInt("TotalPower8Used", 0);
        UserProfile.instance.DeleteUserData();
        UserProfile.instance.DeleteLevelData();
    }
    #endregion

    #region UI disabling and enabling functions
    public void IncreaseRequestCounter()
    {
        RequestCounter = RequestCounter + 1;
    }

    public void DecreaseRequestCounter()
    {
        RequestCounter = RequestCounter - 1;
    }

    /// <summary>
    /// Cancels any pending delayed hide first, so only the latest delay applies. When asked, it
    /// schedules a forced hide after delay seconds. It blocks touch and input, then shows the
    /// overlay on top.
    /// </summary>
    public void EnableCommonSync(bool ShouldCallDisableLoading, float delay = 0)
    {
        StopCoroutine("DisableCommonSycWithDelay");
        if (ShouldCallDisableLoading)
        {
            // Started by name so that StopCoroutine with the same name can cancel it. Unity only
            // stops coroutines by name when they were started through the string overload.
            StartCoroutine("DisableCommonSycWithDelay", delay);
        }
        DisableAllowTouch();
        InputController.isLoading = true;
        InputController.instance.DisableInput();
        CommonSync.SetActive(true);
        // Moving it to the last sibling draws it above every other child of the canvas.
        CommonSync.GetComponent<RectTransform>().SetAsLastSibling();
    }

    /// <summary>
    /// The delayed hide is forced, so it ignores RequestCounter.
    /// </summary>
    public IEnumerator DisableCommonSycWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        DisableCommonSync(true);
    }

    /// <summary>
    /// Input comes back at once, while touch is restored one second later through Invoke.
    /// </summary>
    public void DisableCommonSync(bool DisableForcefully = false)
    {
        if (RequestCounter <= 0 || DisableForcefully)
        {
            StopCoroutine("DisableCommonSycWithDelay");
            Invoke("EnableAllowTouch", 1f);
            InputController.instance.EnableInput();
            InputController.isLoading = false;
            CommonSync.SetActive(false);
        }
    }
    public void EnableAllowTouch()
    {
        allowTouch = true;
    }

    /// <summary>
    /// Cancels a pending EnableAllowTouch, so a hide quickly followed by a show cannot turn touch
    /// back on during loading.
    /// </summary>
    public void DisableAllowTouch()
    {
        CancelInvoke("EnableAllowTouch");
        allowTouch = false;
    }
    /// <summary>
    /// Arms a 30-second timeout: if the sync is still marked in progress then, DisableSyncIcon
    /// shows the failure icon.
    /// </summary>
    public void EnableSyncIcon()
    {
        Invoke("DisableSyncIcon", 30f);
        FacebookSync.SetActive(true);
        FacebookSync.GetComponent<RectTransform>().SetAsLastSibling();
    }

    /// <summary>
    /// Cancels the timeout and shows the success icon for two seconds.
    /// </summary>
    public void EnableSyncSuccessIcon()
    {
        CancelInvoke("DisableSyncIcon");
        FacebookSync.SetActive(false);
        FacebookSyncUnsuccess.SetActive(false);
        FacebookSyncSuccess.SetActive(true);
        FacebookSyncSuccess.GetComponent<RectTransform>().SetAsLastSibling();
        StartCoroutine(DisableObject(FacebookSyncSuccess));
        GA_InappUserType();
    }

    /// <summary>
    /// Unlike the success path, it leaves any pending DisableSyncIcon call in place.
    /// </summary>
    public void EnableSyncUnsuccessIcon()
    {
        FacebookSync.SetActive(false);
        FacebookSyncSuccess.SetActive(false);
        FacebookSyncUnsuccess.SetActive(true);
        FacebookSyncUnsuccess.GetComponent<RectTransform>().SetAsLastSibling();
        StartCoroutine(DisableObject(FacebookSyncUnsuccess));
        GA_InappUserType();
    }

    void DisableSyncIcon()
    {
        if (isSyncInProgress)
        {
            EnableSyncUnsuccessIcon();
        }
        if (CalledFirstTime)
        {
            CalledFirstTime = false;

        }
    }

    /// <summary>
    /// Hides the given object after two seconds; EnableSyncSuccessIcon and EnableSyncUnsuccessIcon
    /// use it for their icons.
    /// </summary>
    IEnumerator DisableObject(GameObject temp)
    {
        yield return new WaitForSeconds(2);
        temp.SetActive(false);
    }
    #endregion


    #region For Amazon Connection
    /// <summary>
    /// Builds a credentials object for the current pool and clears it. This drops the identity
    /// cached for that pool, so a later FetchUserCognitoId with an empty uniqueId has to request a
    /// new identity.
    /// </summary>
    void RemoveCognitoId()
    {
        if (Constants.AWSSync)
        {

            CognitoAWSCredentials _credTemp;
            if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
            {
                _credTemp = new CognitoAWSCredentials("us-east-1:YOUR_STAGING_IDENTITY_POOL_ID",
                    RegionEndpoint.USEast1);
            }
            else
            {
                _credTemp = new CognitoAWSCredentials("us-west-2:YOUR_LIVE_IDENTITY_POOL_ID",
                    RegionEndpoint.USWest2);
            }

            _credTemp.Clear();
        }
    }
    #endregion

    #region Amazon API Calls

    /// <summary>
    /// Calls the callback once with the result, but never calls it when AWSSync is off. While the
    /// user type is Local, it waits for CheckForLocalUser and retries only if the type changed. An
    /// existing uniqueId succeeds at once without contacting Cognito.
    /// </summary>
    public void FetchUserCognitoId(Action<RequestStatus> callback)
    {

        if (Constants.AWSSync)
        {
            if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Local)
            {
                if (UserProfile.instance.isInternetAvailable())
                {
                    if (string.IsNullOrEmpty(UserProfile.uniqueId))
                    {
                        CognitoAWSCredentials _credTemp;
                        if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        {
                            _credTemp = new CognitoAWSCredentials("us-east-1:YOUR_STAGING_IDENTITY_POOL_ID",
                                RegionEndpoint.USEast1);
                        }
                        else
                        {
                            _credTemp = new CognitoAWSCredentials("us-west-2:YOUR_LIVE_IDENTITY_POOL_ID",
                                RegionEndpoint.USWest2);
                        }

                        // Reads the identity stored from an earlier session for this pool, which
                        // avoids a network call.
                        UserProfile.uniqueId = _credTemp.GetCachedIdentityId();
                        if (string.IsNullOrEmpty(UserProfile.uniqueId))
                        {
                            // The identity is saved to PlayerPrefs only on success. On an
                            // exception, uniqueId stays empty and the error is logged.
                            _credTemp.GetIdentityIdAsync((result) =>
                            {

                                if (result.Exception != null)
                                {
                                    DebugLogs("GetIdentityIdAsync", result.Exception.Message);
                                    callback(RequestStatus.Exception);
                                }
                                else
                                {
                                    UserProfile.uniqueId = result.Response;
                                    PlayerPrefs.SetString("UserUniqueId", UserProfile.uniqueId);
                                    callback(RequestStatus.Success);
                                }
                            });
                        }
                        else
                        {
                            PlayerPrefs.SetString("UserUniqueId", UserProfile.uniqueId);
                            callback(RequestStatus.Success);
                        }
                    }
                    else
                    {
                        callback(RequestStatus.Success);
                    }
                }
                else
                {
                    // Offline counts as an exception, so callers such as GetUserProfileData do not
                    // continue.
                    callback(RequestStatus.Exception);
                }
            }
            else
            {
                StartCoroutine(IpAddressManager.Instance.CheckForLocalUser(type =>
                {
                    if (type != IpAddressManager.GameUser.Local)
                    {
                        FetchUserCognitoId(callback);
                    }
                }));
            }
        }
    }
    /// <summary>
    /// Fetch friends last unlocked levels
    /// </summary>
    public void GetFriendsLastUnlockedLevels()
    {
        // Starts one paged query chain for each server friend other than the player, after
        // resetting the shared counter. With no friends the event is never raised. For example, 3
        // friends start three chains, and the event fires when the counter reaches 3. A failed
        // query only logs, so its chain never counts.
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Local)
            {
                if (FacebookHelper.instance.isUserLoggedIn())
                {
                    totalFetchedFriendsCounter = 0;
                    int totalFriends = 0;

                    List<FacebookHelper.ServerFriendsData> tempffDatas = FacebookHelper.instance.lstServerFriendData.FindAll(f => f.id != FacebookHelper.instance.MeId);

                    totalFriends = tempffDatas.Count;

                    if (totalFriends > 0)
                    {
                        for (int i = 0; i < tempffDatas.Count; i++)
                        {
                            GetFriendsLastUnlockedLevelsHelper(new QueryRequest(), null, tempffDatas[i].id, totalFriends);

                        }
                    }
                }
            }
            else
            {
                StartCoroutine(IpAddressManager.Instance.CheckForLocalUser(obj =>
                {
                    if (obj != IpAddressManager.GameUser.Local)
                    {
                        GetFriendsLastUnlockedLevels();
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Get Friends LastUnlocked Levels Helper
    /// </summary>
    /// <param name="request"></param>
    /// <param name="lastKeyEvaluated"></param>
    /// <param name="FB_Id"></param>
    public void GetFriendsLastUnlockedLevelsHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string FB_Id, int totalFriends)
    {
        List<FriendsAllData> lstFriendProfileData = new List<FriendsAllData>();

        // Queries the profile table through the FB_Id-index. One FB id can match several profile
        // rows, so the rows are sorted afterwards to pick one.
        request.TableName = UserProfileTableName;
        request.IndexName = "FB_Id-index";
        string keyConditionExpression;
        Dictionary<string, AttributeValue> expressionAttributeValues = new Dictionary<string, AttributeValue>();
        keyConditionExpression = "FB_Id = :v_id";
        expressionAttributeValues.Add(":v_id", new AttributeValue { S = FB_Id });
        request.KeyConditionExpression = keyConditionExpression;
        request.ExpressionAttributeValues = expressionAttributeValues;

        request.ScanIndexForward = false;
        // Null on the first call, which starts at the beginning; later pages pass the previous
        // LastEvaluatedKey.
        request.ExclusiveStartKey = lastKeyEvaluated;
        request.ReturnConsumedCapacity = "TOTAL";

        _client.QueryAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (Dictionary<string, AttributeValue> attributeList in result.Response.Items)
                {
                    lstFriendProfileData.Add(FillFriendsLastUnlockedLevels(attributeList));
                }
                // A non-empty LastEvaluatedKey means more pages remain, so the same request is
                // sent again from that key.
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetFriendsLastUnlockedLevelsHelper(request, result.Response.LastEvaluatedKey, FB_Id, totalFriends);
                }
                else
                {
                    // Counts the chain as finished only after its final page.
                    totalFetchedFriendsCounter++;

                    // Picks the row with the highest LastUnlockedLevel, breaking ties by higher
                    // Coin. For example, rows (12, 50), (12, 300) and (9, 900) sort to (12, 300)
                    // first. That row's level and Unique_Id are copied onto the matching friend
                    // entry.
                    lstFriendProfileData = lstFriendProfileData.OrderByDescending(f => f.LastUnlockedLevel).ThenByDescending(f => f.Coin).ToList();

                    if (lstFriendProfileData.Count > 0)
                    {
                        int index = FacebookHelper.instance.lstServerFriendData.FindIndex(f => f.id == lstFriendProfileData[0].FB_Id);
                        if (index > -1)
                        {
                            FacebookHelper.instance.lstServerFriendData[index].LastUnlockLevel = lstFriendProfileData[0].LastUnlockedLevel;
                            FacebookHelper.instance.lstServerFriendData[index].uniqueId = lstFriendProfileData[0].Unique_Id;
                        }
                    }

                    if (totalFetchedFriendsCounter == totalFriends)
                    {
                        if (OnFriendsLastUnlockedLevelFetched != null)
                        {
                            OnFriendsLastUnlockedLevelFetched();
                        }
                    }
                }
            }
            else
            {
                DebugLogs("GetFriendsLastUnlockedLevelsHelper Query", result.Exception.Message);
            }
        }, null);
    }

    /// <summary>
    /// Convert Friends LastUnlocked Levels DynamoDB AttributesList to dictionary
    /// </summary>
    /// <param name="attributeList"></param>
    /// <returns></returns>
    FriendsAllData FillFriendsLastUnlockedLevels(Dictionary<string, AttributeValue> attributeList)
    {
        // Maps only the four named attributes and ignores all others. A missing attribute keeps
        // its default value. int.Parse throws if a number attribute holds a non-integer such as
        // "3.5".
        FriendsAllData friendsLevelData = new FriendsAllData();
        foreach (var item in attributeList)
        {
            string attributeName = item.Key;
            AttributeValue value = item.Value;

            switch (attributeName)
            {
                case "FB_Id":
                    friendsLevelData.FB_Id = value.S;
                    break;
                case "Unique_Id":
                    friendsLevelData.Unique_Id = value.S;
                    break;
                case "LastUnlockedLevel":
                    friendsLevelData.LastUnlockedLevel = int.Parse(value.N);
                    break;
                case "Coin":
                    friendsLevelData.Coin = int.Parse(value.N);
                    break;
            }
        }
        return friendsLevelData;
    }

    /// <summary>
    /// Shared by every chain started in one GetFriendsLastUnlockedLevels call and compared against
    /// that call's friend total.
    /// </summary>
    int totalFetchedFriendsCounter;
    int extraCoinsToAdd;
    bool isExtraCoinsAdded = false;
    int fetchedFriendsScoreCounter;

    /// <summary>
    /// Loads the player's profile row by UserProfile.uniqueId, or waits out a Local user type and
    /// retries.
    /// </summary>
    public void GetUserCoin()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Local)
            {
                if (UserProfile.instance.isInternetAvailable())
                {
                    GetUserCoinDataHelper(new QueryRequest(), null, UserProfile.uniqueId);
                }
            }
            else
            {
                StartCoroutine(IpAddressManager.Instance.CheckForLocalUser(obj =>
                {
                    if (obj != IpAddressManager.GameUser.Local)
                    {
                        GetUserCoin();
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Get user currency helper
    /// </summary>
    /// <param name="request"></param>
    /// <param name="lastKeyEvaluated"></param>
    private void GetUserCoinDataHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string FB_Id)
    {
        UsersProfileData fetchedUserProfileData = new UsersProfileData();

        // Loads the item whose hash key is the given string; GetUserCoin passes the unique id. On
        // success all four local currency totals are replaced by the server values. Failures are
        // only logged, and the event is not raised.
        Context.LoadAsync<UsersProfileData>(FB_Id, callresult =>
        {
            if (callresult.Exception == null)
            {
                fetchedUserProfileData = callresult.Result;
                UserProfile.ResetCurrency(fetchedUserProfileData.Coin);
                UserProfile.ResetFreeCurrency(fetchedUserProfileData.FreeCoin, true);
                UserProfile.ResetSpentCurrency(fetchedUserProfileData.SpentCoin, true);
                UserProfile.ResetPurchasedCoin(fetchedUserProfileData.PurchasedCoin, true);
                if (OnUserCoinDetailFetched != null)
                {
                    OnUserCoinDetailFetched(true);
                }
            }
            else
            {
                DebugLogs("GetUserCoinDataHelper LoadAsync", callresult.Exception.Message);
            }
        }, null);
    }


    bool shouldUpdateInAppData;
    #endregion

    #region Check, Add, Fetch and Update UserProfile Data
    /// <summary>
    /// Runs the sync on a coroutine so the delay does not block the caller.
    /// </summary>
    public void GetProfileInAWS(float delay)
    {
        StartCoroutine(GetProfileWithDelay(delay));
    }
    public IEnumerator GetProfileWithDelay(float delay)
    {
        // Waits the given delay before any further check.
        yield return new WaitForSeconds(delay);
        // On a first launch the age asked for decides whether the cloud sync runs.
        yield return new WaitUntil(() => PlayerPrefs.HasKey("userage"));
        // Sync and connectivity are checked only after the wait, so their values at that point
        // decide whether the sync runs.
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            GetUserProfileData();
        }
    }

    /// <summary>
    /// Get user profiledata
    /// </summary>
    /// <param name="uniqueId"></param>
    public void GetUserProfileData(string uniqueId = null)
    {
        // Proceeds if the player is logged in or the device is online. Without an id, it first
        // gets a Cognito identity and continues only on success; a failure ends silently.
        // isSyncInProgress is set before the lists are filled, so the 30-second sync timeout
        // treats the sync as pending.
        if (FacebookHelper.instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
        {
            if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Local)
            {
                if (string.IsNullOrEmpty(uniqueId))
                {
                    FetchUserCognitoId(obj =>
                    {
                        if (obj == RequestStatus.Success)
                        {
                            isSyncInProgress = true;
                            FillListOnStartUp();
                            GetUserProfileDataHelper(UserProfile.uniqueId);
                        }
                    });
                }
                else
                {
                    isSyncInProgress = true;
                    FillListOnStartUp();
                    GetUserProfileDataHelper(uniqueId);
                }
            }
            else
            {
                // While the user type is still Local, waits for CheckForLocalUser and retries with
                // the same id only if the type changed.
                StartCoroutine(IpAddressManager.Instance.CheckForLocalUser(obj =>
                {
                    if (obj != IpAddressManager.GameUser.Local)
                    {
                        GetUserProfileData(uniqueId);
                    }
                }));
            }
        }
    }

    #endregion
}
