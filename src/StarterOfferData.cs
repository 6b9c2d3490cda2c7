/*
 * Maps a cc_starter_offers_data row recording a starter offer shown to a user, with platform, app
 * version, purchase status, play progress and update timestamps.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("cc_starter_offers_data")]
// ReSharper disable once CheckNamespace
public class StarterOfferData
{
	[DynamoDBHashKey]
	public string UniqueId;
	[DynamoDBProperty]
    public string OfferType;
	[DynamoDBProperty]
	public string OfferShownDate;

	/// <summary>
	/// As range key, changing PopupViewed on a loaded object and saving it writes a separate row
	/// instead of updating the old one.
	/// </summary>
	[DynamoDBRangeKey]
	public int PopupViewed { get; set; }
	[DynamoDBProperty]
	public string Plateform { get; set; }
	[DynamoDBProperty]
	public string AppVersion;
	[DynamoDBProperty]
	public int PurchaseStatus;
	[DynamoDBProperty]
	public int SessionCount { get; set; }
	[DynamoDBProperty]
    public int LastUnlockedLevel { get; set; }
	[DynamoDBProperty]
    public int LastLevelRetry { get; set; }
	[DynamoDBProperty]
    public int PlayingDay { get; set; }
	[DynamoDBProperty]
	public string UpdatedDate;
	[DynamoDBProperty]
	public string UpdatedDateTime;
}
