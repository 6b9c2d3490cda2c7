using System;
using System.Collections.Generic;
using System.IO;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using Amazon.S3.Model;
using UnityEngine;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
    #region Offers

    /// <summary>
    /// Where an offer was bought: the offer popup, the coin shop or the level-fail banner.
    /// </summary>
    public enum OfferPurchasedFrom
    {
        OfferPopup,
        ShopScreenCoins,
        LevelFailBanner
    }

    /// <summary>
    /// What an offer purchase bought. Bundle comes first: an offer screen that saw no purchase keeps
    /// this default, which its OnDisable does not log.
    /// </summary>
    public enum PurchaseType
    {
        Bundle,
        Coins
    }

    /// <summary>
    /// The range key of the player's row in the individual offer table: the server date the current
    /// offer was first logged, kept until the offer ends (ResetOfferData).
    /// </summary>
    string GetOfferDateKey()
    {
        if (string.IsNullOrEmpty(DateForOfferTableRangeKey))
        {
            DateForOfferTableRangeKey = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
        }
        return DateForOfferTableRangeKey;
    }

    /// <summary>
    /// Counts an offer purchase (and a click on the offer popup) in the player's row of the current
    /// offer, creating the row on the first count.
    /// </summary>
    public void UpdateIndividualOfferTable(PurchaseType purchaseType, OfferPurchasedFrom purchasedFrom, bool isPopupClicked)
    {
        if (!Constants.AWSSync || !UserProfile.instance.isInternetAvailable() || string.IsNullOrEmpty(UserProfile.uniqueId))
        {
            return;
        }

        if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Local)
        {
            StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((obj) =>
            {
                if (obj != IpAddressManager.GameUser.Local)
                {
                    UpdateIndividualOfferTable(purchaseType, purchasedFrom, isPopupClicked);
                }
            }));
            return;
        }

        LoadIndividualOfferData((offerData) =>
        {
            bool isCoins = purchaseType == PurchaseType.Coins;
            switch (purchasedFrom)
            {
                case OfferPurchasedFrom.OfferPopup:
                    if (isCoins) offerData.CoinsPurchasedFromPopup++; else offerData.BundlesPurchasedFromPopup++;
                    break;
                case OfferPurchasedFrom.ShopScreenCoins:
                    if (isCoins) offerData.CoinsPurchasedFromCoinShop++; else offerData.BundlesPurchasedFromCoinShop++;
                    break;
                case OfferPurchasedFrom.LevelFailBanner:
                    if (isCoins) offerData.CoinsPurchasedFromLFBanner++; else offerData.BundlesPurchasedFromLFBanner++;
                    break;
            }
            offerData.TotalSalePurchases++;
            if (isPopupClicked)
            {
                offerData.PopupClicked++;
            }
        }, "UpdateIndividualOfferTable");
    }

    /// <summary>
    /// Counts a tap on the offer countdown in the player's row of the current offer.
    /// </summary>
    public void UpdateIndividualOfferCountdownClick()
    {
        if (!Constants.AWSSync || !UserProfile.instance.isInternetAvailable() || string.IsNullOrEmpty(UserProfile.uniqueId))
        {
            return;
        }

        LoadIndividualOfferData((offerData) =>
        {
            offerData.CountDownButtonClick++;
        }, "UpdateIndividualOfferCountdownClick");
    }

    /// <summary>
    /// Loads the player's row of the current offer (a new one when it has none), lets change alter
    /// it and saves it back.
    /// </summary>
    void LoadIndividualOfferData(Action<IndividualUserOfferData> change, string functionName)
    {
        string offerDate = GetOfferDateKey();
        Context.LoadAsync<IndividualUserOfferData>(UserProfile.uniqueId, offerDate, (result) =>
        {
            if (result.Exception != null)
            {
                DebugLogs(functionName + " LoadAsync", result.Exception.Message);
                return;
            }

            IndividualUserOfferData offerData = result.Result;
            if (offerData == null)
            {
                offerData = new IndividualUserOfferData
                {
                    UniqueId = UserProfile.uniqueId,
                    OfferDate = offerDate,
                    OfferStarted = 1,
                };
            }
            offerData.OfferId = UserOfferId;
            offerData.OfferStartDate = OfferController.Instance == null || string.IsNullOrEmpty(OfferController.Instance.OfferStartDate) ? offerDate : OfferController.Instance.OfferStartDate;
            change(offerData);
            offerData.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
            offerData.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");

            Context.SaveAsync(offerData, (res) =>
            {
                if (res.Exception != null)
                {
                    DebugLogs(functionName + " SaveAsync", res.Exception.Message);
                }
            });
        });
    }

    /// <summary>
    /// Adds an offer purchase to the offer's totals over all players: the purchase place, coins or
    /// bundle, the store, a Facebook login and the popup click. The counters are added on the server (ADD), so
    /// purchases of several players at once all count.
    /// </summary>
    public void UpdateAllUsersOfferTable(string offerTitle, PurchaseType purchaseType, OfferPurchasedFrom purchasedFrom, bool isPopupClicked)
    {
        if (!Constants.AWSSync || !UserProfile.instance.isInternetAvailable() || string.IsNullOrEmpty(offerTitle))
        {
            return;
        }

        string place = purchasedFrom == OfferPurchasedFrom.OfferPopup ? "Popup" : purchasedFrom == OfferPurchasedFrom.ShopScreenCoins ? "CoinShop" : "LFBanner";
        string store = UserProfile.instance.PlatForm == "IOS" ? "Ios" : UserProfile.instance.PlatForm;

        var names = new Dictionary<string, string>
        {
            {"#total", "TotalPurchaseFrom" + place},
            {"#item", (purchaseType == PurchaseType.Coins ? "Coins" : "Bundles") + "PurchasedFrom" + place}
        };
        string updateExpression = "ADD #total :val, #item :val";
        if (!string.IsNullOrEmpty(store))
        {
            names.Add("#store", store);
            updateExpression += ", #store :val";
        }
        if (FacebookHelper.instance.isUserLoggedIn())
        {
            names.Add("#facebook", "Facebook");
            updateExpression += ", #facebook :val";
        }
        if (isPopupClicked)
        {
            names.Add("#clicked", "PopupClicked");
            updateExpression += ", #clicked :val";
        }

        var request = new UpdateItemRequest
        {
            TableName = "cc_dynamic_offers_all_data",
            Key = new Dictionary<string, AttributeValue>
            {
                {"OfferTitle", new AttributeValue {S = offerTitle}}
            },
            UpdateExpression = updateExpression,
            ExpressionAttributeNames = names,
            ExpressionAttributeValues = new Dictionary<string, AttributeValue>
            {
                {":val", new AttributeValue {N = "1"}}
            }
        };

        _client.UpdateItemAsync(request, result =>
        {
            if (result.Exception != null)
            {
                DebugLogs("UpdateAllUsersOfferTable", result.Exception.Message);
            }
        });
    }

    /// <summary>
    /// Ends the current offer: its id and row date are forgotten, its counters reset, and the offer
    /// controller announces that the offer is over.
    /// </summary>
    public void ResetOfferData()
    {
        UserOfferId = 0;
        DateForOfferTableRangeKey = string.Empty;
        if (OfferController.Instance != null)
        {
            OfferController.Instance.ResetPopupShowCount();
            OfferController.Instance.CurrentPurchaseCount = 0;
            OfferController.Instance.CallOfferCompletedEvent();
        }
    }

    /// <summary>
    /// Logs one showing of the starter offer: which pack was shown, whether it was bought, and where
    /// the player stood. The showing count is the range key, so every showing is its own row.
    /// </summary>
    public void InsertStarterOfferData(string offerType, int purchaseStatus)
    {
        if (!Constants.AWSSync || !UserProfile.instance.isInternetAvailable() || string.IsNullOrEmpty(UserProfile.uniqueId))
        {
            return;
        }

        if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Local)
        {
            StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((obj) =>
            {
                if (obj != IpAddressManager.GameUser.Local)
                {
                    InsertStarterOfferData(offerType, purchaseStatus);
                }
            }));
            return;
        }

        LevelData levelData = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel, UserProfile.instance.GetCurrentRunningSpecialTheme());
        var starterOfferData = new StarterOfferData
        {
            UniqueId = UserProfile.uniqueId,
            PopupViewed = StartupOfferController.Instance.GetOfferShowCount(),
            OfferType = offerType,
            OfferShownDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
            Plateform = UserProfile.instance.PlatForm,
            AppVersion = UserProfile.instance.AppVersion,
            PurchaseStatus = purchaseStatus,
            SessionCount = SessionManager.Instance.SessionCount,
            LastUnlockedLevel = UserProfile.LastUnlokedLevel,
            LastLevelRetry = levelData != null ? levelData.TotalLevelRetry : 0,
            PlayingDay = UserProfile.instance.GetPlayingDay(),
            UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
            UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")
        };

        Context.SaveAsync(starterOfferData, (result) =>
        {
            if (result.Exception != null)
            {
                DebugLogs("InsertStarterOfferData", result.Exception.Message);
            }
        });
    }

    #endregion

    #region Spot Ads

    /// <summary>
    /// Reads the studio's other games (other_game_bannernew) into UserProfile.SpotAdPriorityList,
    /// lowest OtherGamePriority first, without the games recorded as installed; then onDone runs.
    /// </summary>
    public void GetOtherGamesBanners(Action onDone)
    {
        if (!UserProfile.instance.isInternetAvailable())
        {
            return;
        }

        _client.ScanAsync(new ScanRequest { TableName = "other_game_bannernew" }, result =>
        {
            if (result.Exception != null)
            {
                DebugLogs("GetOtherGamesBanners", result.Exception.Message);
                return;
            }

            List<OtherGamesBanner> games = new List<OtherGamesBanner>();
            foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
            {
                Func<string, string> text = key => AttributeText(item, key);
                games.Add(new OtherGamesBanner
                {
                    GameName = text("GameName"), PackageName = text("PackageName"), IosAppId = text("IosAppId"),
                    IconName = text("IconName"), BannerName = text("BannerName"),
                    OtherGamePriority = text("OtherGamePriority"), ID = text("ID").TryParseInt(0)
                });
            }
            games.Sort((x, y) => x.OtherGamePriority.TryParseInt(int.MaxValue).CompareTo(y.OtherGamePriority.TryParseInt(int.MaxValue)));
            UserProfile.SpotAdPriorityList = games;
            UserProfile.instance.CheckIfOtherGameInstalled(true);
            onDone();
        });
    }

    /// <summary>A row's string or number attribute as text; null when the row lacks it.</summary>
    static string AttributeText(Dictionary<string, AttributeValue> item, string key)
    {
        return item.ContainsKey(key) ? (item[key].S ?? item[key].N) : null;
    }

    /// <summary>
    /// How many cross-promotion banner images the Banners folder must hold before the banners are
    /// shown.
    /// </summary>
    [HideInInspector]
    public int numberOfImagesToDownload;

    /// <summary>
    /// Counts a showing of the spot-ad popup in the player's row; popupName names the counter
    /// (PopupViewedFromLC or PopupViewedFromEpisode).
    /// </summary>
    public void UpdateIndividualDataForSpotAdPopupViewed(string popupName, string bannerName)
    {
        AddToSpotAdIndividualData(popupName, "UpdateIndividualDataForSpotAdPopupViewed");
    }

    /// <summary>
    /// Counts a click on a spot-ad banner in the player's row, under the banner's name (the game
    /// and the image variant that was shown).
    /// </summary>
    public void UpdateIndividualDataForSpotAdBannerClicked(string popupName, string bannerName)
    {
        AddToSpotAdIndividualData(bannerName, "UpdateIndividualDataForSpotAdBannerClicked");
    }

    void AddToSpotAdIndividualData(string counterName, string functionName)
    {
        if (!Constants.AWSSync || !UserProfile.instance.isInternetAvailable() || string.IsNullOrEmpty(UserProfile.uniqueId) || string.IsNullOrEmpty(counterName))
        {
            return;
        }

        var request = new UpdateItemRequest
        {
            TableName = "cc_spot_ad_individual_data",
            Key = new Dictionary<string, AttributeValue>
            {
                {"UniqueId", new AttributeValue {S = UserProfile.uniqueId}}
            },
            UpdateExpression = "ADD #a :val",
            ExpressionAttributeNames = new Dictionary<string, string>
            {
                {"#a", counterName}
            },
            ExpressionAttributeValues = new Dictionary<string, AttributeValue>
            {
                {":val", new AttributeValue {N = "1"}}
            }
        };

        _client.UpdateItemAsync(request, result =>
        {
            if (result.Exception != null)
            {
                DebugLogs(functionName, result.Exception.Message);
            }
        });
    }

    /// <summary>
    /// Downloads one cross-promotion banner image from the Banners folder of the game's bucket and
    /// keeps it in the local Banners folder.
    /// </summary>
    public void DownloadSpotAdBanners(string fileName)
    {
        if (!UserProfile.instance.isInternetAvailable() || string.IsNullOrEmpty(fileName))
        {
            return;
        }

        string bucketname = "christmascookie/Banners";
        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
        {
            bucketname = "christmascookie-test/Banners";
        }

        S3Client.GetObjectAsync(bucketname, fileName, delegate(AmazonServiceResult<GetObjectRequest, GetObjectResponse> responseObj)
        {
            var response = responseObj.Response;
            if (responseObj.Exception == null && response != null && response.ResponseStream != null)
            {
                using (var memory = new MemoryStream())
                {
                    response.ResponseStream.CopyTo(memory);
                    Texture2D texture = new Texture2D(2, 2);
                    if (texture.LoadImage(memory.ToArray()))
                    {
                        CrossPromotionBannerManager.Instance.SaveBannerToPath(texture, fileName);
                    }
                }
            }
            else
            {
                DebugLogs("DownloadSpotAdBanners Exception", responseObj.Exception != null ? responseObj.Exception.Message : null);
            }
        });
    }

    #endregion

    #region Player

    /// <summary>
    /// Stores the player's chosen avatar and name on the profile row, where other players'
    /// leaderboards read them.
    /// </summary>
    public void SetPlayersAvatarId(string uniqueId, int avatarId)
    {
        if (!Constants.AWSSync || !UserProfile.instance.isInternetAvailable() || string.IsNullOrEmpty(uniqueId))
        {
            return;
        }

        var names = new Dictionary<string, string> { {"#a", "AvatarId"} };
        var values = new Dictionary<string, AttributeValue> { {":a", new AttributeValue {N = avatarId.ToString()}} };
        string updateExpression = "SET #a = :a";
        if (!string.IsNullOrEmpty(UserProfile.UserName))
        {
            names.Add("#n", "UserName");
            values.Add(":n", new AttributeValue {S = UserProfile.UserName});
            updateExpression += ", #n = :n";
        }

        var request = new UpdateItemRequest
        {
            TableName = UserProfileTableName,
            Key = new Dictionary<string, AttributeValue>
            {
                {"Unique_Id", new AttributeValue {S = uniqueId}}
            },
            UpdateExpression = updateExpression,
            ExpressionAttributeNames = names,
            ExpressionAttributeValues = values
        };

        _client.UpdateItemAsync(request, result =>
        {
            if (result.Exception != null)
            {
                DebugLogs("SetPlayersAvatarId", result.Exception.Message);
            }
        });
    }

    /// <summary>
    /// An avatar for a player who chose none: the same one every time for the same unique id, a
    /// random one for an empty id. It is always one of the loaded avatar images.
    /// </summary>
    public int GetUserRandomAvatarId(string uID)
    {
        var avatars = UserProfile.instance.AvatarDetails != null ? UserProfile.instance.AvatarDetails.lst_avatarImages : null;
        if (avatars == null || avatars.Count == 0)
        {
            return UserProfile.avatarId;
        }

        int index;
        if (string.IsNullOrEmpty(uID))
        {
            index = UnityEngine.Random.Range(0, avatars.Count);
        }
        else
        {
            int sum = 0;
            foreach (char c in uID)
            {
                sum = (sum * 31 + c) % 100003;
            }
            index = sum % avatars.Count;
        }
        return avatars[index].avatarId;
    }

    /// <summary>
    /// A studio device (its address is on the studio list) counts as a test device.
    /// </summary>
    public bool isTestDevice()
    {
        return Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Local;
    }

    #endregion

    #region Trophy Tournament

    /// <summary>
    /// Starts the trophy tournament running in the cloud (cc_trophy_tournament, started and not
    /// ended), unless one is saved already: InitTrophyTournament resumes that one.
    /// </summary>
    public void GetTrophyTournamentDetails()
    {
        if (PlayerPrefs.HasKey("TrophyTournamentEndTime"))
        {
            return;
        }

        var request = new ScanRequest
        {
            TableName = "cc_trophy_tournament",
            ExpressionAttributeValues = new Dictionary<string, AttributeValue>
            {
                {":val", new AttributeValue {S = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")}}
            },
            FilterExpression = "StartDate <= :val AND EndDate > :val"
        };

        _client.ScanAsync(request, result =>
        {
            if (result.Exception != null)
            {
                DebugLogs("GetTrophyTournamentDetails", result.Exception.Message);
                return;
            }

            // As with the other events, a tournament starts only when exactly one is running.
            if (result.Response.Items.Count == 1)
            {
                Dictionary<string, AttributeValue> item = result.Response.Items[0];
                Func<string, string> text = key => AttributeText(item, key);
                Singleton<TrophyTournamentManager>.Instance.StartTropyTournament(new TrophyTournamentDetails
                {
                    Id = text("Id").TryParseInt(0), StartDate = text("StartDate"), EndDate = text("EndDate"),
                    Rewards = text("Rewards") ?? string.Empty, TotalUsers = text("TotalUsers").TryParseInt(0),
                    UptoLevels = text("UptoLevels").TryParseInt(0)
                });
            }
        });
    }

    public void UpdateTrophyTournamentUserCount(int eventId)
    {
        AddTournamentUser("cc_trophy_tournament", eventId, "UpdateTrophyTournamentUserCount");
    }

    #endregion
}
