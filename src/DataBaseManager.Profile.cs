/*
 * Keeps the player's profile record in a DynamoDB table in step with local state held in
 * UserProfile, PlayerPrefs and the user XML, and fetches friends' level scores. A load either
 * merges the stored record into local state, or creates the record from local values when none
 * exists, and then goes on to GetUserLevelsData. An update is a read-modify-write: it loads the
 * stored record, overwrites it with current local values and saves it back. The entry points
 * return early when AWS sync is off or there is no internet, and they wait for IpAddressManager to
 * settle the user type before they run. Shared fields such as isExtraCoinsAdded, extraCoinsToAdd,
 * shouldUpdateInAppData and fetchedFriendsScoreCounter carry state between these asynchronous
 * callbacks.
 */
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
    /// <summary>
    /// Raised with true when the friends' scores for a level are all fetched, or right away when
    /// there are no friends to query; the shown code never raises it with false.
    /// </summary>
    public static event System.Action<bool> OnFriendsLevelScoreCompleted;

    /// <summary>
    /// Loads the stored profile for uniqueId through the persistence Context and reconciles it with
    /// local progress; the whole body runs later, inside the asynchronous LoadAsync callback.
    /// </summary>
    private void GetUserProfileDataHelper(string uniqueId)
    {
        var profileData = new UsersProfileData();
        Context.LoadAsync<UsersProfileData>(uniqueId, (result) =>
        {
            if (result.Exception == null)
            {
                EnableSyncIcon();
                profileData = result.Result;
                // A null result means no item exists for this key. InsertUserProfileData then
                // writes local state and calls GetUserLevelsData itself on success, which is why
                // this branch does not call it.
                if (profileData == null)
                {
                    InsertUserProfileData();
                }
                else
                {
                    bool hasToUpdateData = false;
                    bool isLinkingOfDifferentAccount = false;
                    // When the logged-in user has changed, only the active-day data is taken from
                    // the server. hasToUpdateData is set, so the block below then copies the
                    // server counters and level into local state.
                    if (!FacebookHelper.instance.isUserChanged)
                    {
                        var tempCoin = 0;

                        // The value 1 is consumed once: it is set to 2 so later loads skip this
                        // check. At that moment, a stored Unique_Id that differs from the local id
                        // marks the load as linking a different account.
                        if (PlayerPrefs.GetInt("IsDefaultLogin", 0) == 1)
                        {
                            PlayerPrefs.SetInt("IsDefaultLogin", 2);

                            if (profileData.Unique_Id != UserProfile.uniqueId)
                            {
                                isLinkingOfDifferentAccount = true;
                            }
                        }

                        // Comparing the server's LastUnlockedLevel with the local one decides
                        // which side wins. If the server is ahead, its identity and currencies are
                        // adopted. If local is ahead, local state is kept. If they are equal, the
                        // server identity is adopted but local currencies stay.
                        if (profileData.LastUnlockedLevel > UserProfile.LastUnlokedLevel)
                        {
                            if (shouldUpdateInAppData)
                            {
                                shouldUpdateInAppData = false;
                                // The flag is cleared before the call, so the in-app transfer runs
                                // at most once until the flag is set again; the local-ahead branch
                                // passes the two ids in the reverse order.
                                GetOldInAppData(UserProfile.uniqueId, profileData.Unique_Id);
                            }

                            UserProfile.uniqueId = profileData.Unique_Id;

                            PlayerPrefs.SetString("UserUniqueId", UserProfile.uniqueId);

                            FacebookHelper.instance.MeId = profileData.FB_Id;

                            // tempCoin is computed before any Reset call. Example: a different
                            // account is being linked with 50 coins purchased and 20 spent
                            // locally, so tempCoin is 30; with a server Coin of 100, the balance
                            // becomes 130. Purchased and spent become server plus local totals.
                            if (isLinkingOfDifferentAccount && UserProfile.GetPurchasedCurrency() > 0)
                            {
                                tempCoin = (UserProfile.GetPurchasedCurrency() - UserProfile.GetSpentCurrency());
                            }

                            UserProfile.ResetCurrency(profileData.Coin + tempCoin);
                            UserProfile.ResetFreeCurrency(profileData.FreeCoin);
                            UserProfile.ResetPurchasedCoin(profileData.PurchasedCoin + UserProfile.GetPurchasedCurrency());
                            UserProfile.ResetSpentCurrency(profileData.SpentCoin + UserProfile.GetSpentCurrency());

                            UserProfile.UpdateSpentAmount(profileData.TotalSpentAmount, true);

                            UserProfile.UpdateActiveDaysPrefs(profileData.LastPlayedDate, profileData.ActivePlayingDays, true);

                            hasToUpdateData = true;
                        }
                        else if (profileData.LastUnlockedLevel < UserProfile.LastUnlokedLevel)
                        {
                            // Each one-shot flag is cleared before its call, so the email-id and
                            // in-app transfers run at most once per setting of the flag.
                            if (shouldUpdateEmailUniqueId)
                            {
                                shouldUpdateEmailUniqueId = false;
                                UpdateUserEmailId();
                            }

                            if (shouldUpdateInAppData)
                            {
                                shouldUpdateInAppData = false;
                                GetOldInAppData(profileData.Unique_Id, UserProfile.uniqueId);
                            }
                        }
                        else
                        {
                            // Levels are equal: the server identity and FB id are adopted, but
                            // currencies are left untouched and no tempCoin merge happens.
                            if (shouldUpdateInAppData)
                            {
                                shouldUpdateInAppData = false;
                                GetOldInAppData(UserProfile.uniqueId, profileData.Unique_Id);
                            }

                            UserProfile.uniqueId = profileData.Unique_Id;

                            PlayerPrefs.SetString("UserUniqueId", UserProfile.uniqueId);

                            FacebookHelper.instance.MeId = profileData.FB_Id;

                            hasToUpdateData = true;
                        }
                    }
                    else
                    {
                        UserProfile.UpdateActiveDaysPrefs(profileData.LastPlayedDate, profileData.ActivePlayingDays, true);
                        hasToUpdateData = true;
                    }

                    // CoinsToAdd on the record is a pending server-side adjustment, applied once
                    // per isExtraCoinsAdded cycle. A positive value is credited as Free and raises
                    // the in-app count, a negative value is debited without touching the count,
                    // and zero leaves the flag false. UpdateUserProfileData later writes 0 back
                    // while the flag is set, and clears the flag after a successful save.
                    if (!isExtraCoinsAdded)
                    {
                        extraCoinsToAdd = profileData.CoinsToAdd;

                        if (extraCoinsToAdd > 0)
                        {
                            UserProfile.AddCurrency(extraCoinsToAdd, true, "Free");
                            UserProfile.UpdateCurrencyBalance();
                            extraCoinsToAdd = 0;
                            isExtraCoinsAdded = true;
                            UserProfile.instance.UpdateTotalInAppCount();
                        }
						else if (extraCoinsToAdd < 0)
						{
							UserProfile.AddCurrency(extraCoinsToAdd, true, "Free");
							UserProfile.UpdateCurrencyBalance();
							extraCoinsToAdd = 0;
							isExtraCoinsAdded = true;
						}
                    }

                    // Copies the server counters into PlayerPrefs and sets the local level to the
                    // server's. This runs in the server-ahead, equal and changed-user cases.
                    if (hasToUpdateData)
                    {
                        PlayerPrefs.SetInt("ShopOpenCount", profileData.ShopOpenCount);
                        PlayerPrefs.SetInt("TotalInAppCount", profileData.TotalInAppCount);

                        UserProfile.instance.SetPlayingDay(profileData.FirstPlayingDay);

                        UserProfile.SetLastUnlokedLevel(profileData.LastUnlockedLevel);

                        // Power fields are stored as "count_used", and only the part after the
                        // first underscore is restored. For example, "3_12" gives 12, and a value
                        // with no underscore gives 0. A non-numeric used part makes int.Parse
                        // throw inside the callback.
                        PlayerPrefs.SetInt("TotalPower1Used", profileData.WrapPower.Contains("_") ? int.Parse(profileData.WrapPower.Split('_')[1]) : 0);
                        PlayerPrefs.SetInt("TotalPower2Used", profileData.HammerPower.Contains("_") ? int.Parse(profileData.HammerPower.Split('_')[1]) : 0);
                        PlayerPrefs.SetInt("TotalPower3Used", profileData.SwapPower.Contains("_") ? int.Parse(profileData.SwapPower.Split('_')[1]) : 0);
                        PlayerPrefs.SetInt("TotalPower4Used", profileData.HVStripePower.Contains("_") ? int.Parse(profileData.HVStripePower.Split('_')[1]) : 0);
                        PlayerPrefs.SetInt("TotalPower5Used", profileData.MovesPlusPower.Contains("_") ? int.Parse(profileData.MovesPlusPower.Split('_')[1]) : 0);
                        PlayerPrefs.SetInt("TotalPower6Used", profileData.RainbowPower.Contains("_") ? int.Parse(profileData.RainbowPower.Split('_')[1]) : 0);
                    }

                    // Reached in every branch with a non-null record, including local-ahead, so
                    // the user XML is always saved after a successful load.
                    UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.UserXml);

                    // InstalledGames is a comma-separated list. Each piece is passed on as it is,
                    // so a trailing comma yields an empty entry.
                    if (profileData.InstalledGames != null)
                    {
                        var games = profileData.InstalledGames.Split(',');

                        foreach (var game in games)
                        {
                            UserProfile.instance.AddInstalledGames(game);
                        }
                    }

                    // "NA" is the placeholder written by InsertUserProfileData. Otherwise each
                    // comma-separated name is downloaded from the test or live special-levels
                    // folder, depending on gameUserType. Trim affects only the ends of the whole
                    // string, not the space around each name.
                    if (profileData.XmlName != null && profileData.XmlName != "NA")
                    {
                        payingusersLevelXmls = profileData.XmlName.Trim().Split(',');

                        if (payingusersLevelXmls != null && payingusersLevelXmls.Length > 0)
                        {
                            foreach (string level in payingusersLevelXmls)
                            {
                                if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                {
                                    DownloadPayingUserLevelXML(level, "christmascookie-test/special-levels");
                                }
                                else
                                {
                                    DownloadPayingUserLevelXML(level, "christmascookie/special-levels");
                                }
                            }
                        }
                    }

                    // Raised only after an existing record was loaded and merged; the insert path
                    // and the error path do not raise it.
                    if (OnUserCoinDetailFetched != null)
                    {
                        OnUserCoinDetailFetched(true); 
                    }
                    // Fetching level data follows the profile merge, so level data is requested
                    // only once identity and level have been reconciled.
                    GetUserLevelsData(uniqueId);
                }
            }
            else
            {
                // A failed load is only logged. No event is raised, no level data is fetched and
                // nothing is inserted.
                DebugLogs("GetUserProfileDataHelper", result.Exception.Message);
            }
        }, null
        );
    }

    /// <summary>
    /// Builds a fresh record entirely from local state and saves it with SaveAsync, which writes
    /// the whole item under Unique_Id. shouldUpdateRequest is only forwarded on the deferred retry.
    /// </summary>
    public void InsertUserProfileData(bool shouldUpdateRequest = false, Action<RequestStatus> callback = null)
    {
        if (!Constants.AWSSync || !UserProfile.instance.isInternetAvailable())
        {
            return;
        }

        if (!FacebookHelper.instance.isUserLoggedIn() && !UserProfile.instance.isInternetAvailable())
        {
            return;
        }

        // A Null user type means the environment is not settled yet. The coroutine resolves it and
        // re-runs this method with the same arguments; if the type stays Null, nothing is saved
        // and the callback never fires.
        if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Null)
        {
            StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((type) =>
            {
                if (type != IpAddressManager.GameUser.Null)
                {
                    InsertUserProfileData(shouldUpdateRequest, callback);
                }
            }));

            return;
        }

        // Per-player counters start at their initial values: CoinsToAdd 0, TotalPlayingDays 1,
        // ActivePlayingDays 1 and XmlName "NA". Version and InstalledVersion both take the current
        // AppVersion. Dates use server time formatted as yyyy-MM-dd HH:mm:ss.
        var usersProfileData = new UsersProfileData
        {
            Unique_Id = UserProfile.uniqueId,
            FB_Id = FacebookHelper.instance.MeId,
            LastUnlockedLevel = UserProfile.LastUnlokedLevel,
            Coin = UserProfile.CurrencyBalance,
            FreeCoin = UserProfile.GetFreeCurrency(),
            PurchasedCoin = UserProfile.GetPurchasedCurrency(),
            SpentCoin = UserProfile.GetSpentCurrency(),
            WrapPower = UserProfile.instance.GetPowerCount(1) + "_" + PlayerPrefs.GetInt("TotalPower1Used", 0),
			HammerPower = UserProfile.instance.GetPowerCount(2) + "_" + PlayerPrefs.GetInt("TotalPower2Used", 0),
            SwapPower = UserProfile.instance.GetPowerCount(3) + "_" + PlayerPrefs.GetInt("TotalPower3Used", 0),
            HVStripePower = UserProfile.instance.GetPowerCount(4) + "_" + PlayerPrefs.GetInt("TotalPower4Used", 0),
            MovesPlusPower = UserProfile.instance.GetPowerCount(5) + "_" + PlayerPrefs.GetInt("TotalPower5Used", 0),
            RainbowPower = UserProfile.instance.GetPowerCount(6) + "_" + PlayerPrefs.GetInt("TotalPower6Used", 0),
            FirstPlayingDay = (UserProfile.firstPlayingDay).ToString("yyyy-MM-dd HH':'mm':'ss"),
            ShopOpenCount = UserProfile.GetShopOpenCount(),
            UserName = UserProfile.UserName,
            TotalSpentAmount = float.Parse(UserProfile.instance.xdoc_userData.Root.Element("TotalSpentAmount").Attribute("value").Value),
            AdvertisingId = String.IsNullOrEmpty(AdvertIdController.Instance.AdvertisingId) ? "NA" : AdvertIdController.Instance.AdvertisingId,
            TotalInAppCount = UserProfile.GetTotalInAppCount(),
            Version = UserProfile.instance.AppVersion,
            PlatForm = UserProfile.instance.PlatForm,
            EmailId = UserProfile.UserEmailId,
            LastPlayedDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
            DeviceInfo = UserProfile.instance.DeviceInfo,
            LanguageCode = LocaleManager.instance.GetCurrentLocale().languageLocale,
            InstalledGames = UserProfile.instance.OtherInstalledGames,
            TotalMultiRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalMultiRescueCount),
            TotalRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalRescueCount),
            CoinsToAdd = 0,
            TotalPlayingDays = 1f,
            ActivePlayingDays = 1,
            DeviceRam = SystemInfo.systemMemorySize,
            DeviceModel = SystemInfo.deviceModel,
            DeviceOS = SystemInfo.operatingSystem,
            GameLoadingTime = UserProfile.instance.GameLoadingTime,
            UpdatedDateTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
            IpAddress = IpAddressManager.Instance.IpAddress,
            CountryCode = InAppDataManager.instance.CurrancyCode,
            InstalledVersion = UserProfile.instance.AppVersion,
            XmlName = "NA"
        };

        // Looks up progress for the current last unlocked level within the running special theme,
        // to fill LastLevelRetry and to detect an untouched first level.
        var levelData = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel, UserProfile.instance.GetCurrentRunningSpecialTheme());

        // A player still on level 1 who has not really played it is stored with LastUnlockedLevel
        // 0. That is the case when no level data exists, or when retries and score are both 0. For
        // example, a fresh install gives 0, but one retry on level 1 keeps 1.
        if (levelData != null)
        {
            usersProfileData.LastLevelRetry = levelData.TotalLevelRetry;
            if (levelData.TotalLevelRetry == 0 && levelData.LevelScore == 0 && UserProfile.LastUnlokedLevel == 1)
            {
                usersProfileData.LastUnlockedLevel = 0;
            }
        }
        else
        {
            usersProfileData.LastLevelRetry = 0;
            if(UserProfile.LastUnlokedLevel == 1)
            {
                usersProfileData.LastUnlockedLevel = 0;
            }
        }

        // On success the callback fires first, then level data is fetched for the current
        // uniqueId. On failure the callback gets Exception and the error is logged.
        Context.SaveAsync(usersProfileData, (result) => { 
            if (result.Exception != null)
            {
                if (callback != null)
                    callback(RequestStatus.Exception);
                DebugLogs("InsertUserProfileData PutItemAsync", result.Exception.Message);
            }
            else
            {
                if (callback != null)
                    callback(RequestStatus.Success);

                GetUserLevelsData(UserProfile.uniqueId);
            }       
        }, null);
    }

    /// <summary>
    /// Waits the default threshold time, then hides the common sync indicator whether or not a
    /// server response has arrived.
    /// </summary>
    IEnumerator ThresholdTimerForServerResponse()
    {
        yield return new WaitForSeconds(UserProfile.DefaultThresoldTime);
        DisableCommonSync();
    }

    /// <summary>
    /// Update User's Main Details(LastUnlocked Level and the Currencies)to AWS Database 
    /// </summary>
    public void UpdateUserProfileData(bool shouldUpdateRequest = false, Action<RequestStatus> callback = null, bool updateLastUnlockedLevelForcefully = false)
    {
        // The first guard returns silently without calling the callback.
        if (!Constants.AWSSync || !UserProfile.instance.isInternetAvailable())
        {
            return;
        }

        // This branch reports Exception to the callback before returning.
        if (!FacebookHelper.instance.isUserLoggedIn() && !UserProfile.instance.isInternetAvailable())
        {
            if (callback != null)
                callback(RequestStatus.Exception);
            return;
        }

        // Defers, as in InsertUserProfileData, re-entering with the same three arguments once the
        // user type is known.
        if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Null)
        {
            StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((type) =>
            {
                if (type != IpAddressManager.GameUser.Null)
                {
                    UpdateUserProfileData(shouldUpdateRequest, callback, updateLastUnlockedLevelForcefully);
                }
            }));

            return;
        }

        // The existing record is loaded first, so fields not overwritten below, such as XmlName
        // and the stored CoinsToAdd, keep their server values. A missing record falls back to an
        // insert.
        var usersProfileDataRetrieved = new UsersProfileData();
        Context.LoadAsync<UsersProfileData>(UserProfile.uniqueId, (result) =>
        {
            if (result.Exception == null)
            {
                usersProfileDataRetrieved = result.Result;

                if (usersProfileDataRetrieved == null)
                {
                    InsertUserProfileData(shouldUpdateRequest, callback);
                }
                else
                {
                    // InstalledVersion is filled only when empty, so it keeps the first recorded
                    // version while Version always tracks the running one.
                    if (String.IsNullOrEmpty(usersProfileDataRetrieved.InstalledVersion))
                    {
                        usersProfileDataRetrieved.InstalledVersion = UserProfile.instance.AppVersion;
                    }

                    // The forced option stores one level above the local value; for example, a
                    // local level of 14 is saved as 15. The local level itself is not changed.
                    if (updateLastUnlockedLevelForcefully)
                    {
                        usersProfileDataRetrieved.LastUnlockedLevel = UserProfile.LastUnlokedLevel + 1;
                    }
                    else
                    {
                        usersProfileDataRetrieved.LastUnlockedLevel = UserProfile.LastUnlokedLevel;
                    } 

                    usersProfileDataRetrieved.FreeCoin = UserProfile.GetFreeCurrency();
                    usersProfileDataRetrieved.PurchasedCoin = UserProfile.GetPurchasedCurrency();
                    usersProfileDataRetrieved.SpentCoin = UserProfile.GetSpentCurrency();
                    usersProfileDataRetrieved.FB_Id = FacebookHelper.instance.MeId;
                    usersProfileDataRetrieved.FirstPlayingDay = (UserProfile.firstPlayingDay).ToString("yyyy-MM-dd HH':'mm':'ss");
                    usersProfileDataRetrieved.ShopOpenCount = UserProfile.GetShopOpenCount();
                    // The user name here comes from FacebookHelper.MeName, whereas the insert path
                    // uses UserProfile.UserName.
                    usersProfileDataRetrieved.UserName = FacebookHelper.instance.MeName;
                    usersProfileDataRetrieved.AdvertisingId = String.IsNullOrEmpty(AdvertIdController.Instance.AdvertisingId) ? "NA" : AdvertIdController.Instance.AdvertisingId;
                    usersProfileDataRetrieved.TotalInAppCount = UserProfile.GetTotalInAppCount();
                    usersProfileDataRetrieved.Version = UserProfile.instance.AppVersion;
                    usersProfileDataRetrieved.PlatForm = UserProfile.instance.PlatForm;
                    // Reads the "UserEmailId" preference, falling back to UserProfile.UserEmailId
                    // when that key is absent.
                    usersProfileDataRetrieved.EmailId = PlayerPrefs.GetString("UserEmailId",UserProfile.UserEmailId);
                    usersProfileDataRetrieved.TotalPlayingDays = UserProfile.instance.GetPlayingDay();
                    // ActivePlayingDays is read from the user XML's ActivePlayingDay element, so
                    // it reflects what UpdateActiveDaysPrefs last stored.
                    usersProfileDataRetrieved.ActivePlayingDays = int.Parse(UserProfile.instance.xdoc_userData.Root.Element("ActivePlayingDay").Attribute("value").Value);
                    usersProfileDataRetrieved.WrapPower = UserProfile.instance.GetPowerCount(1) + "_" + PlayerPrefs.GetInt("TotalPower1Used", 0);
                    usersProfileDataRetrieved.HammerPower = UserProfile.instance.GetPowerCount(2) + "_" + PlayerPrefs.GetInt("TotalPower2Used", 0);
                    usersProfileDataRetrieved.SwapPower = UserProfile.instance.GetPowerCount(3) + "_" + PlayerPrefs.GetInt("TotalPower3Used", 0);
                    usersProfileDataRetrieved.HVStripePower = UserProfile.instance.GetPowerCount(4) + "_" + PlayerPrefs.GetInt("TotalPower4Used", 0);
                    usersProfileDataRetrieved.MovesPlusPower = UserProfile.instance.GetPowerCount(5) + "_" + PlayerPrefs.GetInt("TotalPower5Used", 0);
                    usersProfileDataRetrieved.RainbowPower = UserProfile.instance.GetPowerCount(6) + "_" + PlayerPrefs.GetInt("TotalPower6Used", 0);
                    usersProfileDataRetrieved.TotalMultiRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalMultiRescueCount); 
                    usersProfileDataRetrieved.TotalRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalRescueCount); 
                    usersProfileDataRetrieved.LastPlayedDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                    usersProfileDataRetrieved.DeviceInfo = UserProfile.instance.DeviceInfo;
                    usersProfileDataRetrieved.LanguageCode = LocaleManager.instance.GetCurrentLocale().languageLocale;
                    usersProfileDataRetrieved.InstalledGames = UserProfile.instance.OtherInstalledGames;
                    usersProfileDataRetrieved.CountryCode = InAppDataManager.instance.CurrancyCode; 
                    usersProfileDataRetrieved.IpAddress = IpAddressManager.Instance.IpAddress;
                    usersProfileDataRetrieved.DeviceRam = SystemInfo.systemMemorySize;
                    usersProfileDataRetrieved.DeviceModel = SystemInfo.deviceModel;
                    usersProfileDataRetrieved.DeviceOS = SystemInfo.operatingSystem;
                    usersProfileDataRetrieved.GameLoadingTime = UserProfile.instance.GameLoadingTime;
                    usersProfileDataRetrieved.UpdatedDateTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                    usersProfileDataRetrieved.TotalSpentAmount = float.Parse(UserProfile.instance.xdoc_userData.Root.Element("TotalSpentAmount").Attribute("value").Value); 

                    // If the pending adjustment was already applied during the load
                    // (isExtraCoinsAdded), it is zeroed here so it is not applied twice. Otherwise
                    // a positive value is credited as Purchased and then zeroed. A zero or
                    // negative value with the flag false keeps its stored CoinsToAdd.
                    extraCoinsToAdd = usersProfileDataRetrieved.CoinsToAdd;

                    if (isExtraCoinsAdded)
                    {
                        extraCoinsToAdd = 0;
                        usersProfileDataRetrieved.CoinsToAdd = 0;
                    }
                    else if (extraCoinsToAdd > 0 && !isExtraCoinsAdded)
                    {
                        if (extraCoinsToAdd > 0)
                        {
                            UserProfile.AddCurrency(extraCoinsToAdd, false, "Purchased");
                            extraCoinsToAdd = 0;
                            isExtraCoinsAdded = true;
                            UserProfile.instance.UpdateTotalInAppCount();
                        }
						else if (extraCoinsToAdd < 0)
						{
							UserProfile.AddCurrency(extraCoinsToAdd, false, "Purchased");
							extraCoinsToAdd = 0;
							isExtraCoinsAdded = true;
						}

                        usersProfileDataRetrieved.CoinsToAdd = 0;
                    }

                    // Same special-level download as in the load path, using the stored XmlName
                    // that this update does not overwrite.
                    if (!String.IsNullOrEmpty(usersProfileDataRetrieved.XmlName) && usersProfileDataRetrieved.XmlName != "NA")
                    {
                        payingusersLevelXmls = usersProfileDataRetrieved.XmlName.Trim().Split(',');

                        if (payingusersLevelXmls != null && payingusersLevelXmls.Length > 0)
                        {
                            foreach (string level in payingusersLevelXmls)
                            {
                                if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                {
                                    DownloadPayingUserLevelXML(level, "christmascookie-test/special-levels");
                                }
                                else
                                {
                                    DownloadPayingUserLevelXML(level, "christmascookie/special-levels");
                                }
                            }
                        }
                    }

                    // Coin is written after any pending credit above, so the saved balance already
                    // includes it.
                    usersProfileDataRetrieved.Coin = UserProfile.CurrencyBalance;

                    // A successful save clears isExtraCoinsAdded so the next server adjustment can
                    // apply. With shouldUpdateRequest set, it also decreases the request counter
                    // and hides the sync indicator before reporting Success.
                    Context.SaveAsync(usersProfileDataRetrieved, (res) => {
                        if (res.Exception != null)
                        {
                            DebugLogs("UpdateUserProfileData SaveAsync", res.Exception.Message);

                            if (callback != null)
                                callback(RequestStatus.Exception);
                        }
                        else
                        {
                            isExtraCoinsAdded = false;
                            if (shouldUpdateRequest)
                            {
                                DecreaseRequestCounter();
                                DisableCommonSync();
                            }

                            if (callback != null)
                                callback(RequestStatus.Success);
                        }
                    }, null);
                }
            }
            else
            {
                // A failed load also releases the request counter and the sync indicator when
                // shouldUpdateRequest is set, then reports Exception.
                if (shouldUpdateRequest)
                {
                    DecreaseRequestCounter();
                    DisableCommonSync();
                }

                if (callback != null)
                    callback(RequestStatus.Exception);

                DebugLogs("UpdateUserProfileData LoadAsync", result.Exception.Message);
            }
        }, null);
    }

    #region Update Friends Score
    /// <summary>
    /// Get Max level score of friends
    /// </summary>
    public void GetUserFriendsLevelsScore(int levelNo)
    {
        // Fetches, for one level, the scores of friends who have reached it, issuing one query per
        // eligible friend.
        if (!Constants.AWSSync || !UserProfile.instance.isInternetAvailable())
        {
            return;
        }

        // Defers until the user type is known, then retries with the same level number.
        if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Null)
        {
            StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((obj) => {
                if (obj != IpAddressManager.GameUser.Null)
                {
                    GetUserFriendsLevelsScore(levelNo);
                }
            }));

            return;
        }

        // Needs a logged-in user and more than one friend entry. Otherwise the completion event
        // fires at once so listeners are not left waiting.
        if (FacebookHelper.instance.isUserLoggedIn() && FacebookHelper.instance.lstServerFriendData.Count > 1)
        {
            // The shared counter is reset before fan-out. Eligible friends have reached levelNo,
            // have a non-empty uniqueId and are not the player's own FB id.
            fetchedFriendsScoreCounter = 0;
            var totalLevelFriends = 0;
            var friends = FacebookHelper.instance.lstServerFriendData.FindAll(f => f.LastUnlockLevel >= levelNo && f.uniqueId != string.Empty && f.id != FacebookHelper.instance.MeId);
            totalLevelFriends = friends.Count;
            if (totalLevelFriends > 0)
            {
                foreach (var data in friends)
                {
                    // Each friend gets a fresh QueryRequest. totalLevelFriends travels with it so
                    // whichever query finishes last can detect completion.
                    GetUserFriendsLevelsScoreHelper(new QueryRequest(), null, data.uniqueId, levelNo, totalLevelFriends);
                }
            }
            else
            {
                if (OnFriendsLevelScoreCompleted != null)
                    OnFriendsLevelScoreCompleted(true);
            }
        }
        else
        {
            if (OnFriendsLevelScoreCompleted != null)
                OnFriendsLevelScoreCompleted(true);
        }
    }

    /// <summary>
    /// Most unlocked levels            UniqueId(fb_id),LevelNo,LastUnlockedLevel,MaxLevelScore(default is for level completed)
    /// Level replayed - default retry  UniqueId(fb_id),LevelNo,LastUnlockedLevel,MaxLevelScore
    /// Level replayed - coin used      UniqueId(fb_id),LevelNo,LastUnlockedLevel,MaxLevelScore
    /// </summary>
    /// <param name="request"></param>
    /// <param name="lastKeyEvaluated"></param>
    /// <param name="fb_id"></param>
    /// <param name="levelNo"></param>
    /// <param name="totalLevelFriends"></param>
    void GetUserFriendsLevelsScoreHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string fb_id, int levelNo, int totalLevelFriends)
    {
        // The key condition fixes both Unique_Id and LevelNo by equality; the level number is sent
        // as a numeric attribute string.
        var levelString = levelNo.ToString();
        request.TableName = UserLevelTableName;
        string keyConditionExpression;
        Dictionary<string, AttributeValue> expressionAttributeValues = new Dictionary<string, AttributeValue>();

        keyConditionExpression = "Unique_Id = :v_id AND LevelNo = :v_levelno";
        expressionAttributeValues.Add(":v_id", new AttributeValue { S = fb_id });
        expressionAttributeValues.Add(":v_levelno", new AttributeValue { N = levelString });

        request.KeyConditionExpression = keyConditionExpression;
        request.ExpressionAttributeValues = expressionAttributeValues;
        request.ScanIndexForward = false;//Get latest score
        // Null on the first call. Later pages pass the previous response's LastEvaluatedKey to
        // continue from there.
        request.ExclusiveStartKey = lastKeyEvaluated;
        request.ReturnConsumedCapacity = "TOTAL";

        _client.QueryAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (var attributeList in result.Response.Items)
                {
                    FillFriendsLevelsData(attributeList);
                }
                // A non-empty LastEvaluatedKey means more pages remain, so the same request object
                // is reused with the new start key. Only the final page increments the counter, so
                // each friend counts once.
                lastKeyEvaluated = result.Response.LastEvaluatedKey;

                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetUserFriendsLevelsScoreHelper(request, result.Response.LastEvaluatedKey, fb_id, levelNo, totalLevelFriends);
                }
                else
                {
                    fetchedFriendsScoreCounter++;
                    // When the count reaches the number of queried friends, the event fires and
                    // the level is recorded in lstFetchedLevelNo.
                    if (fetchedFriendsScoreCounter == totalLevelFriends)
                    {
                        if (OnFriendsLevelScoreCompleted != null)
                            OnFriendsLevelScoreCompleted(true);

                        FacebookHelper.instance.lstFetchedLevelNo.Add(levelNo);
                    }
                }
            }
            else
            {

                // A failed query is only logged and does not increment the counter, so completion
                // for that level is not signalled by this call.
                DebugLogs("GetUserFriendsLevelsScoreHelper", result.Exception.Message);
            }
        }, null
        );
    }

    /// <summary>
    /// Turns one query item into FriendsLevelData and merges it into FacebookHelper's list. Unknown
    /// attributes are ignored, and numeric ones are parsed from their N strings.
    /// </summary>
    public void FillFriendsLevelsData(Dictionary<string, AttributeValue> attributeList)
    {
        var friendData = new FriendsLevelData();

        foreach (KeyValuePair<string, AttributeValue> kvp in attributeList)
        {
            string attributeName = kvp.Key;
            AttributeValue value = kvp.Value;
            switch (attributeName)
            {
                case "Unique_Id":
                    friendData.Unique_Id = value.S;
                    break;
                case "FB_Id":
                    friendData.FB_Id = value.S;
                    break;
                case "LevelNo":
                    friendData.LevelNo = int.Parse(value.N);
                    break;
                case "LevelScore":
                    friendData.LevelScore = int.Parse(value.N);
                    break;
            }
        }
        // Items with no score or a zero score are skipped.
        if (friendData.LevelScore > 0)
        {
            // The merge is keyed on Unique_Id plus LevelNo and keeps the higher score. For
            // example, a stored 800 with an incoming 1200 becomes 1200, but an incoming 500 leaves
            // 800.
            var index = FacebookHelper.instance.lstFriendsLevelData.FindIndex(f => f.Unique_Id == friendData.Unique_Id && f.LevelNo == friendData.LevelNo);

            if (index > -1)
            {
                if (FacebookHelper.instance.lstFriendsLevelData[index].LevelScore < friendData.LevelScore)
                {
                    FacebookHelper.instance.lstFriendsLevelData[index].LevelScore = friendData.LevelScore;
                }
            }
            else
            {
                // A new entry takes the friend's FB id from the server friend list, matched on
                // uniqueId.
                var serverData = FacebookHelper.instance.lstServerFriendData.Find(f => f.uniqueId == friendData.Unique_Id);
                FacebookHelper.instance.lstFriendsLevelData.Add(new FriendsLevelData(serverData.id, friendData.LevelNo, friendData.LevelScore, friendData.Unique_Id));
            }
        }
    }
    #endregion

    #region Mixpanel Events
    /// <summary>
    /// Counts launches in the "FirstTimeLaunchAfterInstalled" preference, incrementing it only when
    /// sync and internet are available.
    /// </summary>
    public void CheckIfUserWithAdIdExist(string AdId)
    {
        if (!Constants.AWSSync || !UserProfile.instance.isInternetAvailable())
        {
            return;
        }

        int trackFistTimeLaunch = PlayerPrefs.GetInt("FirstTimeLaunchAfterInstalled", 0);
        trackFistTimeLaunch++;
        PlayerPrefs.SetInt("FirstTimeLaunchAfterInstalled", trackFistTimeLaunch);

        // Starts the paged advertising-id lookup with an empty request and no start key.
        CheckIfUserWithAdIdExistHelper(new QueryRequest(), null, AdId);
    }
    #endregion
}
