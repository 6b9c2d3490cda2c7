/*
 * Maps one shop-open event per user in the fb_shop_details DynamoDB table, using public fields.
 */
using UnityEngine;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.DocumentModel;

[DynamoDBTable("fb_shop_details")]

public class UserShopDetails 
{
    [DynamoDBHashKey]
    public string Unique_Id;

    /// <summary>
    /// Range key on the open count: each count yields a distinct item for a user, and reusing a
    /// count addresses the earlier one.
    /// </summary>
    [DynamoDBRangeKey]
    public int TotalShopOpenCount;

    [DynamoDBProperty]
    public float SpentTime;

    [DynamoDBProperty]
    public string ClickedInApp;

    [DynamoDBProperty]
    public int IsPaying;

    [DynamoDBProperty]
    public int TotalInApp;

    [DynamoDBProperty]
    public string OpenFrom;

    [DynamoDBProperty]
    public int OpenBeforePurchase;

    [DynamoDBProperty]
    public int LastUnlockedLevel;

    [DynamoDBProperty]
    public string OpenDate;

    [DynamoDBProperty]
    public string ScreenName;

    [DynamoDBProperty]
    public string UpdatedDate;

    [DynamoDBProperty]
    public string UpdatedDateTime;

}
