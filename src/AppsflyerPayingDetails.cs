/*
 * Maps one item of the gp_appsflyer_nonorganic_data DynamoDB table, keyed only by Unique_Id, with
 * members declared as public fields rather than properties.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("gp_appsflyer_nonorganic_data")]
public class AppsflyerPayingDetails
{
    [DynamoDBHashKey]
    public string Unique_Id;

    [DynamoDBProperty]
    public string MediaSource;

    [DynamoDBProperty]
    public string CampaignId;

    [DynamoDBProperty]
    public string CampaignName;

    [DynamoDBProperty]
    public int TotalInApp;

    [DynamoDBProperty]
    public int LastUnlockedLevel;

}
