using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// The game's wrapper over the Facebook SDK (one persistent object). It logs in and out, knows the
/// player (MeId "1111111" while nobody is logged in) and keeps the lists the screens read: the
/// friends who play with their last unlocked levels and photos, their scores per level, the friends
/// who can be invited and the app requests (lives sent and asked for). Friends come from Facebook;
/// their levels and scores from the game's server through ServerDataManager (kept in its local file
/// for the next start) and, with cloud sync on, from DataBaseManager.
/// </summary>
public class FacebookHelper : MonoBehaviour
{
    public static FacebookHelper instance;

    /// <summary>Raised on every answer to a login (success, cancel or failure), once the SDK is up, and after a logout.</summary>
    public static event Action OnFBLoginResponse;
    public static event Action OnFBLogoutResponse;
    /// <summary>Raised when lstappRequestsData has been read again.</summary>
    public static event Action OnCheckAppRequest;
    /// <summary>Raised when friends, their levels or their scores have arrived.</summary>
    public static event Action OnServerFatchResponse;
    /// <summary>Raised when the level sync is over and the friends' boards can be drawn.</summary>
    public static event Action OnFBDisplayScreen;
    /// <summary>Raised with a Facebook id when that profile photo has been downloaded.</summary>
    public static event Action<string> OnImageDownloadCompleted;

    const string NotLoggedInId = "1111111";
    static readonly List<string> ReadPermissions = new List<string> { "public_profile", "user_friends" };

    public string MeId = NotLoggedInId;
    public string MeName = string.Empty;
    /// <summary>Set by DataBaseManager when this login is another account than the last one.</summary>
    public bool isUserChanged;

    public List<ServerFriendsData> lstServerFriendData = new List<ServerFriendsData>();
    public List<PlayingFriendsLevelData> lstPlayingFriendLevelData = new List<PlayingFriendsLevelData>();
    public List<InviteFriendsData> lstInviteFriendData = new List<InviteFriendsData>();
    public List<FriendsLevelData> lstFriendsLevelData = new List<FriendsLevelData>();
    public List<FbAppRequestData> lstappRequestsData = new List<FbAppRequestData>();
    public List<int> lstFetchedLevelNo = new List<int>();

    private bool isLoggingIn;
    readonly Dictionary<string, Sprite> pictures = new Dictionary<string, Sprite>();
    readonly HashSet<string> picturesLoading = new HashSet<string>();

    #region Data classes
    /// <summary>A friend who plays (the player too), with the last level unlocked.</summary>
    public class ServerFriendsData
    {
        public string id;
        public string name;
        public bool isImageLoaded;
        public Sprite photoTexture;
        public bool canSendLife = true;
        public int LastUnlockLevel;
        public string uniqueId = string.Empty;

        public ServerFriendsData(string id, string name)
        {
            this.id = id;
            this.name = name;
        }
    }

    /// <summary>One player's score on one level.</summary>
    public class PlayingFriendsLevelData
    {
        public string id;
        public int userIdx;
        public int level;
        public int score;

        public PlayingFriendsLevelData(string id, int userIdx, int level, int score)
        {
            this.id = id;
            this.userIdx = userIdx;
            this.level = level;
            this.score = score;
        }
    }

    /// <summary>A friend who does not play yet.</summary>
    public class InviteFriendsData
    {
        public string id;
        public string name;
        public bool isImageDownloaded;
        public Sprite sprite;

        public InviteFriendsData(string id, string name)
        {
            this.id = id;
            this.name = name;
        }
    }

    /// <summary>An app request sent to the player; data is its kind ("send_life", "ask_life").</summary>
    public class FbAppRequestData
    {
        public string request_id;
        public string sender_uid;
        public string data;
        public string SenderName;
        public string message;
        public string createdTime;
        public string requestType;
        public string DataValue;

        public FbAppRequestData(string request_id, string sender_uid, string data, string SenderName, string message, string createdTime, string requestType, string DataValue)
        {
            this.request_id = request_id;
            this.sender_uid = sender_uid;
            this.data = data;
            this.SenderName = SenderName;
            this.message = message;
            this.createdTime = createdTime;
            this.requestType = requestType;
            this.DataValue = DataValue;
        }
    }

    /// <summary>The inbox's own copy of an app request.</summary>
    public class FbAppRequestData1 : FbAppRequestData
    {
        public FbAppRequestData1(string request_id, string sender_uid, string data, string SenderName, string message, string createdTime, string requestType, string DataValue)
            : base(request_id, sender_uid, data, SenderName, message, createdTime, requestType, DataValue)
        {
        }
    }
    #endregion

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            FB.Init(OnInitComplete);
        }
        else
        {
            Destroy(this);
        }
    }

    void OnEnable()
    {
        DataBaseManager.OnFriendsLastUnlockedLevelFetched += HandleOnCloudDataFetched;
        DataBaseManager.OnFriendsLevelScoreCompleted += HandleOnFriendsLevelScoreCompleted;
    }

    void OnDisable()
    {
        DataBaseManager.OnFriendsLastUnlockedLevelFetched -= HandleOnCloudDataFetched;
        DataBaseManager.OnFriendsLevelScoreCompleted -= HandleOnFriendsLevelScoreCompleted;
    }

    /// <summary>
    /// A login kept by the SDK from an earlier run signs the player in again without the dialog; with
    /// cloud sync on, the player's cloud profile is read three seconds later, once the remote config
    /// (fetched 2.5 s after launch) has set the minimum levels of the events the sync starts.
    /// </summary>
    void OnInitComplete()
    {
        FB.ActivateApp();
        if (Constants.AWSSync && DataBaseManager.Instance != null)
            DataBaseManager.Instance.GetProfileInAWS(3f);
        if (FB.IsLoggedIn)
        {
            FetchMe(false);
        }
        else if (!isLoggingIn && OnFBLoginResponse != null)
        {
            OnFBLoginResponse();
        }
    }

    public bool isUserInitialized()
    {
        return FB.IsInitialized;
    }

    public bool isUserLoggedIn()
    {
        return FB.IsInitialized && FB.IsLoggedIn && MeId != NotLoggedInId;
    }

    #region Login / Logout
    /// <summary>Opens Facebook's login dialog; OnFBLoginResponse tells the outcome.</summary>
    public void Login()
    {
        isLoggingIn = true;
        isUserChanged = false;
        if (!FB.IsInitialized)
        {
            FB.Init(() => FB.LogInWithReadPermissions(ReadPermissions, OnLoginResult));
            return;
        }
        FB.LogInWithReadPermissions(ReadPermissions, OnLoginResult);
    }

    /// <summary>Asks again for the permissions the game needs (the permission prompt's "Yes").</summary>
    public void ReAuthorized()
    {
        isLoggingIn = true;
        FB.LogInWithReadPermissions(ReadPermissions, OnLoginResult);
    }

    void OnLoginResult(ILoginResult result)
    {
        isLoggingIn = false;
        if (result == null || !string.IsNullOrEmpty(result.Error) || result.Cancelled || !FB.IsLoggedIn)
        {
            Debug.Log("[FacebookHelper] login " + (result != null && result.Cancelled ? "cancelled" : "failed: " + (result == null ? "no answer" : result.Error)));
            if (OnFBLoginResponse != null)
                OnFBLoginResponse();
            return;
        }
        FetchMe(true);
    }

    /// <summary>
    /// Reads the player's id and name; the local data of the not-logged-in player ("1111111") passes
    /// to this account on its first login, and a new login is checked against the cloud profile.
    /// </summary>
    void FetchMe(bool isNewLogin)
    {
        FB.API("/me?fields=id,name,picture", HttpMethod.GET, result =>
        {
            IDictionary<string, object> me = result == null ? null : result.ResultDictionary;
            if (result == null || !string.IsNullOrEmpty(result.Error) || me == null || !me.ContainsKey("id"))
            {
                Debug.Log("[FacebookHelper] me: " + (result == null ? "no answer" : result.Error));
                FB.LogOut();
                if (OnFBLoginResponse != null)
                    OnFBLoginResponse();
                return;
            }

            MeId = Convert.ToString(me["id"]);
            MeName = me.ContainsKey("name") ? Convert.ToString(me["name"]) : string.Empty;
            string previousId = PlayerPrefs.GetString("ServerUserId", NotLoggedInId);
            if (ServerDataManager.instance != null)
            {
                if (previousId == NotLoggedInId)
                    ServerDataManager.instance.Update_ServerUserId(MeId, MeName);
                ServerDataManager.instance.Check_ServerUserId(MeId, MeName);
            }
            PlayerPrefs.SetString("ServerUserId", MeId);

            ServerFriendsData meData = AddServerFriend(MeId, MeName);
            if (ServerDataManager.instance != null)
                ServerDataManager.instance.GetUserDataFromLocal();
            meData.LastUnlockLevel = Mathf.Max(meData.LastUnlockLevel, UserProfile.LastUnlokedLevel);
            LoadPicture(MeId, PictureUrl(me));

            if (isNewLogin && Constants.AWSSync && DataBaseManager.Instance != null)
                DataBaseManager.Instance.CheckIfUserProfileExist(MeId, previousId);

            if (OnFBLoginResponse != null)
                OnFBLoginResponse();
            Fatch_FBData();
            CheckAppRequest();
        });
    }

    public void Logout()
    {
        FB.LogOut();
        MeId = NotLoggedInId;
        MeName = string.Empty;
        isUserChanged = false;
        lstServerFriendData.Clear();
        lstPlayingFriendLevelData.Clear();
        lstInviteFriendData.Clear();
        lstFriendsLevelData.Clear();
        lstappRequestsData.Clear();
        lstFetchedLevelNo.Clear();
        if (OnFBLogoutResponse != null)
            OnFBLogoutResponse();
        if (OnFBLoginResponse != null)
            OnFBLoginResponse();
    }

    /// <summary>Called when the levels kept on the server have been applied: the boards may be drawn.</summary>
    public void FacebookDialogCalled()
    {
        if (OnFBDisplayScreen != null)
            OnFBDisplayScreen();
    }
    #endregion

    #region Friends
    /// <summary>
    /// Fetches the friends who play and those who can be invited, their photos, and their levels.
    /// </summary>
    public void Fatch_FBData()
    {
        if (!isUserLoggedIn())
            return;
        lstFetchedLevelNo.Clear();
        FB.API("/me/friends?fields=id,name,picture&limit=5000", HttpMethod.GET, OnFriendsResult);
        FB.API("/me/invitable_friends?fields=id,name,picture&limit=5000", HttpMethod.GET, OnInvitableFriendsResult);
    }

    void OnFriendsResult(IGraphResult result)
    {
        if (!isUserLoggedIn())
            return;
        if (result == null || !string.IsNullOrEmpty(result.Error) || result.ResultList == null)
        {
            Debug.Log("[FacebookHelper] friends: " + (result == null ? "no answer" : result.Error));
            return;
        }

        List<string> friendIds = new List<string>();
        foreach (object item in result.ResultList)
        {
            IDictionary<string, object> friend = item as IDictionary<string, object>;
            if (friend == null || !friend.ContainsKey("id"))
                continue;
            string id = Convert.ToString(friend["id"]);
            friendIds.Add(id);
            AddServerFriend(id, friend.ContainsKey("name") ? Convert.ToString(friend["name"]) : string.Empty);
            LoadPicture(id, PictureUrl(friend));
        }
        // Friends no longer on the list leave it; the player's own entry stays.
        lstServerFriendData.RemoveAll(f => f.id != MeId && !friendIds.Contains(f.id));

        // The levels kept from the last fetch show at once; the server's answer follows.
        if (ServerDataManager.instance != null)
            ServerDataManager.instance.GetUserFriendDataFromLocal(friendIds);
        if (OnServerFatchResponse != null)
            OnServerFatchResponse();

        List<string> levels = new List<string>();
        levels.Add(UserProfile.CurrentLevel.ToString());
        levels.Add((UserProfile.CurrentLevel + 1).ToString());
        GetFriendsSingleLevelData(levels);

        if (Constants.AWSSync && DataBaseManager.Instance != null)
            DataBaseManager.Instance.GetFriendsLastUnlockedLevels();
    }

    void OnInvitableFriendsResult(IGraphResult result)
    {
        if (!isUserLoggedIn())
            return;
        if (result == null || !string.IsNullOrEmpty(result.Error) || result.ResultList == null)
        {
            Debug.Log("[FacebookHelper] invitable friends: " + (result == null ? "no answer" : result.Error));
            return;
        }
        lstInviteFriendData.Clear();
        foreach (object item in result.ResultList)
        {
            IDictionary<string, object> friend = item as IDictionary<string, object>;
            if (friend == null || !friend.ContainsKey("id"))
                continue;
            string id = Convert.ToString(friend["id"]);
            lstInviteFriendData.Add(new InviteFriendsData(id, friend.ContainsKey("name") ? Convert.ToString(friend["name"]) : string.Empty));
            LoadPicture(id, PictureUrl(friend));
        }
    }

    ServerFriendsData AddServerFriend(string id, string name)
    {
        ServerFriendsData data = lstServerFriendData.Find(f => f.id == id);
        if (data == null)
        {
            data = new ServerFriendsData(id, name);
            lstServerFriendData.Add(data);
        }
        else
        {
            data.name = name;
        }
        Sprite picture;
        if (pictures.TryGetValue(id, out picture))
        {
            data.photoTexture = picture;
            data.isImageLoaded = true;
        }
        return data;
    }

    /// <summary>
    /// Asks the game's server (and the cloud) for every friend's score on these levels and their
    /// last unlocked level, e.g. {"7", "8"}.
    /// </summary>
    public void GetFriendsSingleLevelData(List<string> levels)
    {
        if (!isUserLoggedIn() || levels == null || levels.Count == 0)
            return;
        List<string> ids = lstServerFriendData.Select(f => f.id).ToList();
        if (ServerDataManager.instance != null)
            ServerDataManager.instance.GetLevelData(ids, levels, OnFriendsLevelDataReceived);

        if (Constants.AWSSync && DataBaseManager.Instance != null)
        {
            foreach (string level in levels)
            {
                int levelNo;
                if (int.TryParse(level, out levelNo) && !lstFetchedLevelNo.Contains(levelNo))
                    DataBaseManager.Instance.GetUserFriendsLevelsScore(levelNo);
            }
        }
    }

    /// <summary>
    /// The server's rows: user id, last level and, when the row names a level, the score on it
    /// (0: not played). They are kept in ServerDataManager's local file too. A null list (no answer)
    /// changes nothing.
    /// </summary>
    void OnFriendsLevelDataReceived(List<StoreUserData> rows)
    {
        if (rows == null || !isUserLoggedIn())
            return;
        foreach (StoreUserData row in rows)
        {
            int index = lstServerFriendData.FindIndex(f => f.id == row.key);
            if (index < 0)
                continue;
            ServerFriendsData friend = lstServerFriendData[index];
            int lastLevel;
            if (int.TryParse(row.value, out lastLevel))
            {
                lastLevel = Mathf.Min(lastLevel, UserProfile.TotalLevels);
                if (lastLevel > friend.LastUnlockLevel)
                    friend.LastUnlockLevel = lastLevel;
                if (ServerDataManager.instance != null)
                {
                    ServerDataManager.instance.Check_ServerUserId(friend.id, friend.name);
                    ServerDataManager.instance.Update_LastUnlockLevel(friend.id, lastLevel);
                }
            }
            int score;
            // A friend who has not played the level (score 0) is not on its board.
            if (row.level > 0 && int.TryParse(row.score, out score) && score > 0)
            {
                SetLevelScore(friend.id, index, row.level, score);
                if (ServerDataManager.instance != null)
                    ServerDataManager.instance.Check_ServerUserLevel(friend.id, row.level, score);
            }
        }
        if (OnServerFatchResponse != null)
            OnServerFatchResponse();
    }

    void HandleOnCloudDataFetched()
    {
        if (isUserLoggedIn() && OnServerFatchResponse != null)
            OnServerFatchResponse();
    }

    void HandleOnFriendsLevelScoreCompleted(bool isDone)
    {
        if (!isUserLoggedIn())
            return;
        foreach (FriendsLevelData data in lstFriendsLevelData.FindAll(f => !string.IsNullOrEmpty(f.FB_Id)))
        {
            SetLevelScore(data.FB_Id, lstServerFriendData.FindIndex(f => f.id == data.FB_Id), data.LevelNo, data.LevelScore);
        }
        if (OnServerFatchResponse != null)
            OnServerFatchResponse();
    }

    /// <summary>Keeps the better of the known and the given score of one player on one level.</summary>
    void SetLevelScore(string id, int userIdx, int level, int score)
    {
        PlayingFriendsLevelData data = lstPlayingFriendLevelData.Find(f => f.id == id && f.level == level);
        if (data == null)
            lstPlayingFriendLevelData.Add(new PlayingFriendsLevelData(id, userIdx, level, score));
        else if (score > data.score)
            data.score = score;
    }

    /// <summary>
    /// Before a level's board is drawn: the player's own best score on it (from the level data) and
    /// the friends' scores read from the cloud join lstPlayingFriendLevelData.
    /// </summary>
    public void Check_Level_User_Score(int levelNo)
    {
        if (!isUserLoggedIn())
            return;
        foreach (FriendsLevelData data in lstFriendsLevelData.FindAll(f => f.LevelNo == levelNo && !string.IsNullOrEmpty(f.FB_Id)))
        {
            SetLevelScore(data.FB_Id, lstServerFriendData.FindIndex(f => f.id == data.FB_Id), levelNo, data.LevelScore);
        }
        LevelData levelData = UserProfile.instance.GetLevelData(levelNo, UserProfile.instance.GetCurrentRunningSpecialTheme());
        if (levelData != null)
        {
            SetLevelScore(MeId, lstServerFriendData.FindIndex(f => f.id == MeId), levelNo, levelData.LevelScore);
        }
    }
    #endregion

    #region Pictures
    static string PictureUrl(IDictionary<string, object> user)
    {
        IDictionary<string, object> picture = user.ContainsKey("picture") ? user["picture"] as IDictionary<string, object> : null;
        IDictionary<string, object> data = picture != null && picture.ContainsKey("data") ? picture["data"] as IDictionary<string, object> : null;
        if (data == null || (data.ContainsKey("is_silhouette") && data["is_silhouette"] is bool && (bool)data["is_silhouette"]))
            return null;
        return data.ContainsKey("url") ? Convert.ToString(data["url"]) : null;
    }

    /// <summary>Downloads a profile photo once; it then shows in every list holding that id.</summary>
    void LoadPicture(string id, string url)
    {
        if (string.IsNullOrEmpty(url) || pictures.ContainsKey(id) || picturesLoading.Contains(id))
            return;
        picturesLoading.Add(id);
        AMN_WWWTextureLoader loader = AMN_WWWTextureLoader.Create();
        loader.OnLoad += texture =>
        {
            picturesLoading.Remove(id);
            Destroy(loader.gameObject);
            if (texture == null)
                return;
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            sprite.name = id;
            pictures[id] = sprite;
            foreach (ServerFriendsData friend in lstServerFriendData.FindAll(f => f.id == id))
            {
                friend.photoTexture = sprite;
                friend.isImageLoaded = true;
            }
            foreach (InviteFriendsData friend in lstInviteFriendData.FindAll(f => f.id == id))
            {
                friend.sprite = sprite;
                friend.isImageDownloaded = true;
            }
            if (OnImageDownloadCompleted != null)
                OnImageDownloadCompleted(id);
        };
        loader.LoadTexture(url);
    }

    /// <summary>The downloaded photo of this Facebook id, or null while there is none.</summary>
    public Sprite GetPicture(string id)
    {
        Sprite sprite;
        return id != null && pictures.TryGetValue(id, out sprite) ? sprite : null;
    }
    #endregion

    #region App requests and sharing
    /// <summary>Reads the app requests sent to the player (lives sent and asked for) into lstappRequestsData.</summary>
    public void CheckAppRequest()
    {
        if (!isUserLoggedIn())
        {
            lstappRequestsData.Clear();
            if (OnCheckAppRequest != null)
                OnCheckAppRequest();
            return;
        }
        FB.API("/me/apprequests?fields=id,from,message,data,created_time", HttpMethod.GET, result =>
        {
            if (result == null || !string.IsNullOrEmpty(result.Error) || result.ResultList == null)
            {
                Debug.Log("[FacebookHelper] app requests: " + (result == null ? "no answer" : result.Error));
                return;
            }
            lstappRequestsData.Clear();
            foreach (object item in result.ResultList)
            {
                IDictionary<string, object> request = item as IDictionary<string, object>;
                if (request == null)
                    continue;
                string data = request.ContainsKey("data") ? Convert.ToString(request["data"]) : string.Empty;
                if (!data.Contains("send") && !data.Contains("ask"))
                    continue;
                IDictionary<string, object> from = request.ContainsKey("from") ? request["from"] as IDictionary<string, object> : null;
                string[] kind = data.Split(new[] { ':' }, 2);
                lstappRequestsData.Add(new FbAppRequestData(
                    Convert.ToString(request["id"]),
                    from != null && from.ContainsKey("id") ? Convert.ToString(from["id"]) : string.Empty,
                    data,
                    from != null && from.ContainsKey("name") ? Convert.ToString(from["name"]) : string.Empty,
                    request.ContainsKey("message") ? Convert.ToString(request["message"]) : string.Empty,
                    request.ContainsKey("created_time") ? Convert.ToString(request["created_time"]) : string.Empty,
                    kind[0],
                    kind.Length > 1 ? kind[1] : string.Empty));
            }
            if (OnCheckAppRequest != null)
                OnCheckAppRequest();
        });
    }

    /// <summary>Deletes an app request once it has been used (a life accepted, an ask answered).</summary>
    public void DeleteAppRequests(string requestId)
    {
        FB.API("/" + requestId, HttpMethod.DELETE, result =>
        {
            if (result == null || !string.IsNullOrEmpty(result.Error))
                Debug.Log("[FacebookHelper] delete request " + requestId + ": " + (result == null ? "no answer" : result.Error));
        });
    }

    /// <summary>
    /// Sends an app request of the kind data ("send_life", "ask_life", "invite") to the ids in toIds
    /// ("12,34"); the callback gets whether it went and the ids it went to.
    /// </summary>
    public void SendAppRequest(string title, string message, string data, string toIds, Action<bool, List<object>> callback)
    {
        List<string> to = (toIds ?? string.Empty).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
        FB.AppRequest(message, to, null, null, null, data, title, result =>
        {
            bool isSent = result != null && string.IsNullOrEmpty(result.Error) && !result.Cancelled && !string.IsNullOrEmpty(result.RequestID);
            List<object> sentTo = isSent && result.To != null ? result.To.Cast<object>().ToList() : new List<object>();
            if (!isSent)
                Debug.Log("[FacebookHelper] app request " + data + ": " + (result == null ? "no answer" : result.Cancelled ? "cancelled" : result.Error));
            else if (data == "send_life")
            {
                foreach (ServerFriendsData friend in lstServerFriendData.FindAll(f => sentTo.Contains(f.id)))
                    friend.canSendLife = false;
            }
            if (callback != null)
                callback(isSent, sentTo);
        });
    }

    /// <summary>Shares a link on the player's wall: link, title, picture and description.</summary>
    public void PostMessageDialog(string link, string title, string imageUrl, string description, Action<bool> callback)
    {
        Uri linkUri;
        Uri imageUri;
        Uri.TryCreate(link, UriKind.Absolute, out linkUri);
        Uri.TryCreate(imageUrl, UriKind.Absolute, out imageUri);
        FB.ShareLink(linkUri, title, description, imageUri, result =>
        {
            bool isShared = result != null && string.IsNullOrEmpty(result.Error) && !result.Cancelled;
            if (!isShared)
                Debug.Log("[FacebookHelper] share: " + (result == null ? "no answer" : result.Cancelled ? "cancelled" : result.Error));
            if (callback != null)
                callback(isShared);
        });
    }
    #endregion
}
