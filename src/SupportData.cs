/*
 * Maps a support request in the cc_supportdata DynamoDB table: the same string fields as
 * FeedbackData plus Email, QueryType and UpdatedDate, keyed by Unique_Id and RegisterDate so one
 * user can file several.
 */
using UnityEngine;
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("cc_supportdata")]
public class SupportData 
{
    #region **constructor**
    public SupportData()
	{
	}
    #endregion

    #region **paramaters**

    [DynamoDBHashKey]
    public string Unique_Id { get; set; }

    /// <summary>
    /// Requests sharing both Unique_Id and RegisterDate address one item, so RegisterDate must
    /// differ per request to keep them apart.
    /// </summary>
    [DynamoDBRangeKey]
    public string RegisterDate { get; set; }

    [DynamoDBProperty]
    public string Email { get; set; }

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
    /// Counts are declared as strings, so the mapping itself accepts any text.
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
    public string QueryType { get; set; }

    [DynamoDBProperty]
    public string UpdatedDate { get; set; }

    [DynamoDBProperty]
    public string UpdatedDateTime { get; set; }

    #endregion
}
