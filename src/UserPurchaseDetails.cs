/*
 * Maps one purchase record per Order_Id in the cc_purchasedetails DynamoDB table; Unique_Id is an
 * ordinary attribute, so one user can own many items and finding them by user is not a key lookup
 * in this mapping.
 */
using UnityEngine;
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("cc_purchasedetails")]
public class UserPurchaseDetails 
{
    #region **constructor**
    public UserPurchaseDetails() 
	{
	}
    #endregion

    #region **paramaters**
    /// <summary>
    /// Saving the same Order_Id twice addresses one item.
    /// </summary>
    [DynamoDBHashKey]
    public string Order_Id { get; set; }

    [DynamoDBProperty]
    public string Unique_Id { get; set; }

    /// <summary>
    /// price and Baseprice are strings, while numeric fields such as PurchasedCoins, Verified and
    /// ProcessComplete are ints and are stored as DynamoDB numbers.
    /// </summary>
    [DynamoDBProperty]
    public string price { get; set; }

    [DynamoDBProperty]
    public string CurrancyCode { get; set; }

    [DynamoDBProperty]
    public string PurchaseDate { get; set; }

    [DynamoDBProperty]
    public int PurchasedCoins { get; set; }

    [DynamoDBProperty]
    public string InAppType { get; set; }

    [DynamoDBProperty]
    public string Plateform { get; set; }

    [DynamoDBProperty]
    public int PlayingDay { get; set; }

    [DynamoDBProperty]
    public int ProcessComplete { get; set; }

    [DynamoDBProperty]
    public string ProcessType { get; set; }

    [DynamoDBProperty]
    public int ShopOpenCount { get; set; }

    [DynamoDBProperty]
    public int Verified { get; set; }

    [DynamoDBProperty]
    public int LastUnlockedLevel { get; set; }

    [DynamoDBProperty]
    public int FBLogin { get; set; }

    [DynamoDBProperty]
    public int LevelRetry { get; set; }

    [DynamoDBProperty]
    public string Baseprice { get; set; }

    [DynamoDBProperty]
    public string UpdatedDateTime { get; set; }

    [DynamoDBProperty]
    public string sku { get; set; }

    [DynamoDBProperty]
    public string EventName { get; set; }

    #endregion

}
