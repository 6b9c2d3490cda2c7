/*
 * Maps the player profile in the cc_userprofile DynamoDB table, one item per Unique_Id. The
 * parameterised constructor fills a core set of level, coin and identity members and leaves the
 * rest, such as powers, device data and LastPlayedDate, at null or 0 for the caller to fill before
 * saving.
 */
using System;

using UnityEngine;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.DocumentModel;

[DynamoDBTable("cc_userprofile")]
public class UsersProfileData 
{
    #region **constructor**
    public UsersProfileData() 
	{
	}

    /// <summary>
    /// gold goes to Coin and firstplayingtime to FirstPlayingDay; with only six arguments FreeCoin,
    /// PurchasedCoin and SpentCoin are 0 and UserType is "N".
    /// </summary>
    public UsersProfileData(string uniqueId, int lastUnlockedLevel, int gold, string fbId, string firstplayingtime, int shopOpenCount, int freeCoin = 0, int purchaseCoin = 0, int spentCoin = 0, string sellType = "0", string userType = "N")
    {
        Unique_Id = uniqueId;
        LastUnlockedLevel = lastUnlockedLevel;
        Coin = gold;
        FreeCoin = freeCoin;
        PurchasedCoin=purchaseCoin;
        SpentCoin = spentCoin;
        UserType = userType;
        FB_Id = fbId;
        FirstPlayingDay = firstplayingtime;
        ShopOpenCount = shopOpenCount;
    }
    #endregion

    #region **paramaters**
    /// <summary>
    /// Only key: a save for an existing Unique_Id addresses that profile rather than creating a
    /// second one.
    /// </summary>
    [DynamoDBHashKey]
    public string Unique_Id { get; set; }

    [DynamoDBProperty]
    public int LastUnlockedLevel { get; set; }

    [DynamoDBProperty]
    public int Coin { get; set; }

    [DynamoDBProperty]
    public int FreeCoin { get; set; }

    [DynamoDBProperty]
    public int PurchasedCoin { get; set; }

    [DynamoDBProperty]
    public int SpentCoin { get; set; }

    [DynamoDBProperty]
    public string UserType { get; set; }

    [DynamoDBProperty]
    public string FB_Id { get; set; }

    /// <summary>
    /// Unlike LevelData, neither constructor seeds these power strings, so they stay null until
    /// set.
    /// </summary>
    [DynamoDBProperty]
    public string SwapPower { get; set; }

    [DynamoDBProperty]
    public string WrapPower { get; set; }

    [DynamoDBProperty]
    public string HammerPower { get; set; }

    [DynamoDBProperty]
    public string FirstPlayingDay { get; set; }

    [DynamoDBProperty]
    public int ShopOpenCount { get; set; }

    [DynamoDBProperty]
    public string UserName { get; set; }

    [DynamoDBProperty]
    public string AdvertisingId { get; set; }

    [DynamoDBProperty]
    public int TotalInAppCount { get; set; }

    [DynamoDBProperty]
    public string Version { get; set; }

    [DynamoDBProperty]
    public string PlatForm { get; set; }

    [DynamoDBProperty]
    public string EmailId { get; set; }

    [DynamoDBProperty]
    public int LastLevelRetry { get; set; }

    [DynamoDBProperty]
    public string LastPlayedDate { get; set; }

    [DynamoDBProperty]
    public string DeviceInfo { get; set; }

    [DynamoDBProperty]
    public int TotalRescueCount { get; set; }

    [DynamoDBProperty]
    public int TotalMultiRescueCount { get; set; }

    [DynamoDBProperty]
    public int CoinsToAdd { get; set; }

    [DynamoDBProperty]
    public string LanguageCode { get; set; }

    [DynamoDBProperty]
    public string InstalledGames { get; set; }

    /// <summary>
    /// TotalSpentAmount and TotalPlayingDays are floats stored as DynamoDB numbers, so fractional
    /// values are kept.
    /// </summary>
    [DynamoDBProperty]
    public float TotalSpentAmount { get; set; }

    [DynamoDBProperty]
    public float TotalPlayingDays { get; set; }

    [DynamoDBProperty]
    public int ActivePlayingDays { get; set; }

    //Device Info
    [DynamoDBProperty]
    public int DeviceRam { get; set; }

    /// <summary>
    /// DeviceModel and DeviceOS are separate from the DeviceInfo string, and nothing in this class
    /// keeps them in step.
    /// </summary>
    [DynamoDBProperty]
    public string DeviceModel { get; set; }

    [DynamoDBProperty]
    public string DeviceOS { get; set; }

    [DynamoDBProperty]
    public string UpdatedDateTime { get; set; }

    [DynamoDBProperty]
    public float GameLoadingTime { get; set; }

    /// <summary>
    /// Personal fields such as IpAddress and EmailId are plain strings with no format enforced by
    /// this class.
    /// </summary>
    [DynamoDBProperty]
    public string IpAddress { get; set; }

    [DynamoDBProperty]
    public string CountryCode { get; set; }

    [DynamoDBProperty]
    public string FBEmailId { get; set; }

    [DynamoDBProperty]
    public string InstalledVersion { get; set; }

    [DynamoDBProperty]
    public string XmlName { get; set; }

    [DynamoDBProperty]
    public string HVStripePower { get; set; }

    [DynamoDBProperty]
    public string MovesPlusPower { get; set; }

    [DynamoDBProperty]
    public string RainbowPower { get; set; }

    #endregion
}
