/*
 * Maps a cc_conditional_offers_data row that records, for one UniqueId and OfferDate, the offer
 * and condition ids, purchase figures, app version, platform and update timestamps.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("cc_conditional_offers_data")]
// ReSharper disable once CheckNamespace
public class ConditionalOfferData
{
	[DynamoDBHashKey]
	public string UniqueId;
	/// <summary>
	/// As range key, OfferDate gives each UniqueId one row per distinct date string, and saving an
	/// existing UniqueId and OfferDate pair updates that row instead of adding another.
	/// </summary>
	[DynamoDBRangeKey]
	public string OfferDate;
	
	[DynamoDBProperty]
	public int Offer_Id;
	[DynamoDBProperty]
	public float Max_IAP;
	[DynamoDBProperty]
	public int TotalPurchases;
	[DynamoDBProperty]
	public float TransactionsPercentage;
	[DynamoDBProperty]
	public int TransactionsToCheck;
	[DynamoDBProperty]
	public string MaxIAPInLastTransactions;
	[DynamoDBProperty]
	public string Condition_Id;
	[DynamoDBProperty]
	public string AppVersion;
	[DynamoDBProperty]
	public string Platform;
	[DynamoDBProperty]
	public string OfferGiven;
	[DynamoDBProperty]
	public int OfferByModule;
	[DynamoDBProperty]
	public string UpdatedDate;
	[DynamoDBProperty]
	public string UpdatedDateTime;
}
