/*
 * Maps a cc_dynamic_offers_individuals_data row of one user's counters for an offer: coin and
 * bundle purchases split by source (shop, coin shop, LF banner, popup), popup views and clicks,
 * visits and button clicks.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("cc_dynamic_offers_individuals_data")]
// ReSharper disable once CheckNamespace
public class IndividualUserOfferData
{
	[DynamoDBHashKey]
	public string UniqueId;
	/// <summary>
	/// With UniqueId as hash key and OfferDate as range key, each user has one row per OfferDate
	/// string.
	/// </summary>
	[DynamoDBRangeKey]
	public string OfferDate;
	[DynamoDBProperty]
	public int OfferId;
	[DynamoDBProperty]
	public string OfferStartDate;
	[DynamoDBProperty]
	public int CoinsPurchasedFromShop;
	[DynamoDBProperty]
	public int BundlesPurchasedFromShop;
	[DynamoDBProperty]
	public int CoinsPurchasedFromCoinShop;
	[DynamoDBProperty]
	public int BundlesPurchasedFromCoinShop;
	[DynamoDBProperty]
	public int CoinsPurchasedFromLFBanner;
	[DynamoDBProperty]
	public int BundlesPurchasedFromLFBanner;
	[DynamoDBProperty]
	public int PopupViewed;
	[DynamoDBProperty]
	public int PopupClicked;
	[DynamoDBProperty]
	public int CoinsPurchasedFromPopup;
	[DynamoDBProperty]
	public int BundlesPurchasedFromPopup;
	[DynamoDBProperty]
	public int TotalSalePurchases;
	[DynamoDBProperty]
	public int OfferByModule;
	/// <summary>
	/// Counters start at 0 on a new instance; the class holds values only, so any increment is made
	/// on the fields before saving.
	/// </summary>
	[DynamoDBProperty]
    public int CountDownButtonClick;
	[DynamoDBProperty]
	public int ShopVisit;
	[DynamoDBProperty]
	public int CoinShopVisit;
	[DynamoDBProperty]
	public int OfferStarted;
	[DynamoDBProperty]
	public string UpdatedDate;
	[DynamoDBProperty]
	public string UpdatedDateTime;
}
