/*
 * Maps one paying-user summary per Unique_Id in the gp_payinguserdetails DynamoDB table. The empty
 * constructor sets nothing, so strings start null and numbers 0 until the caller assigns them, and
 * attribute names come from the property names because no DynamoDBProperty here passes one.
 */
using System;

using UnityEngine;
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("gp_payinguserdetails")]
public class PayingUserData 
{
    #region **constructor**
    public PayingUserData() 
	{
	}
    #endregion

    #region **paramaters**
    /// <summary>
    /// Sole key, so a later save for the same Unique_Id addresses the existing item instead of
    /// adding one.
    /// </summary>
    [DynamoDBHashKey]
    public string Unique_Id { get; set; }

    [DynamoDBProperty]
    public int LastUnlockedLevel { get; set; }

    [DynamoDBProperty]
    public int LastLevelRetry { get; set; }

    /// <summary>
    /// Power values are strings, not numbers, so DynamoDB stores them as string attributes and
    /// compares them lexically.
    /// </summary>
    [DynamoDBProperty]
    public string HammerPower { get; set; }

    [DynamoDBProperty]
    public string VerticleStripe { get; set; }

    [DynamoDBProperty]
    public string HorizontalStripe { get; set; }

    [DynamoDBProperty]
    public string RainbowPower { get; set; }

    [DynamoDBProperty]
    public string BombPower { get; set; }

    [DynamoDBProperty]
    public string ShufflePower { get; set; }

    [DynamoDBProperty]
    public string MovesPlusPower { get; set; }

    [DynamoDBProperty]
    public int TotalRescueCount { get; set; }

    [DynamoDBProperty]
    public int TotalMultiRescueCount { get; set; }

    [DynamoDBProperty]
    public string UserType { get; set; }

    [DynamoDBProperty]
    public string FB_Id { get; set; }

    [DynamoDBProperty]
    public int PlayingDay { get; set; }

    [DynamoDBProperty]
    public int ShopOpenCount { get; set; }

    [DynamoDBProperty]
    public string AdvertisingId { get; set; }

    [DynamoDBProperty]
    public string Version { get; set; }

    [DynamoDBProperty]
    public string OfferId { get; set; }

    [DynamoDBProperty]
    public int Session { get; set; }

    [DynamoDBProperty]
    public string DeviceInfo { get; set; }

    [DynamoDBProperty]
    public string Platform { get; set; }

    [DynamoDBProperty]
    public string LastLevelStartDate { get; set; }

    /// <summary>
    /// Ints default to 0, so an unset maximum is written as 0.
    /// </summary>
    [DynamoDBProperty]
    public int MaxRetriesForAnyLevel { get; set; }

    [DynamoDBProperty]
    public int MaxSessionsForAnyLevel { get; set; }

    [DynamoDBProperty]
    public int LevelShopCount { get; set; }

    [DynamoDBProperty]
    public int LevelPurchaseCount { get; set; }

    [DynamoDBProperty]
    public int TotalInAppCount { get; set; }

    [DynamoDBProperty]
    public int LastLevelSession { get; set; }

    /// <summary>
    /// UpdatedDate and UpdatedDateTime are separate string attributes; the class keeps no link
    /// between them.
    /// </summary>
    [DynamoDBProperty]
    public string UpdatedDate { get; set; }

    [DynamoDBProperty]
    public string UpdatedDateTime { get; set; }

    #endregion

}
