/*
 * Maps a feedback record in the cc_feedbackdata DynamoDB table, keyed by Unique_Id plus
 * RegisterDate so one user can hold several records; every attribute, numeric ones included, is a
 * string.
 */
using UnityEngine;
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("cc_feedbackdata")]
public class FeedbackData
{
    #region **constructor**
    public FeedbackData()
	{
	}
    #endregion

    #region **paramaters**

    [DynamoDBHashKey]
    public string Unique_Id { get; set; }

    /// <summary>
    /// As a string range key, RegisterDate orders a user's records lexically, and two saves with
    /// the same Unique_Id and RegisterDate address the same item.
    /// </summary>
    [DynamoDBRangeKey]
    public string RegisterDate { get; set; }

    [DynamoDBProperty]
    public string AppVersion { get; set; }

    [DynamoDBProperty]
    public string OS { get; set; }

    [DynamoDBProperty]
    public string Platform { get; set; }

    [DynamoDBProperty]
    public string Model { get; set; }

    [DynamoDBProperty]
    public string IsPaying { get; set; }

    [DynamoDBProperty]
    public string Comment { get; set; }

    [DynamoDBProperty]
    public string AppsflyerId { get; set; }

    [DynamoDBProperty]
    public string FacebookId { get; set; }

    /// <summary>
    /// Level and coin counts are held as strings, so they are stored as DynamoDB strings and
    /// callers must convert them.
    /// </summary>
    [DynamoDBProperty]
    public string LastUnlockedLevel { get; set; }

    [DynamoDBProperty]
    public string Coin { get; set; }

    [DynamoDBProperty]
    public string PurchasedCoin { get; set; }

    [DynamoDBProperty]
    public string SpentCoin { get; set; }

    [DynamoDBProperty]
    public string FreeCoin { get; set; }

    [DynamoDBProperty]
    public string UserName { get; set; }

    [DynamoDBProperty]
    public string AdvertisingId { get; set; }

    [DynamoDBProperty]
    public string UpdatedDateTime { get; set; }

    #endregion
}
