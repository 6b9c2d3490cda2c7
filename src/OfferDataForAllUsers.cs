/*
 * Maps a cc_dynamic_offers_all_data row of totals for one offer across all users: affected users,
 * purchases by source split into coins and bundles, popup views and clicks, per-platform counts
 * and visits.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("cc_dynamic_offers_all_data")]
// ReSharper disable once CheckNamespace
public class OfferDataForAllUsers
{
	/// <summary>
	/// OfferTitle is the only key, so two offers sharing a title share one row of totals.
	/// </summary>
	[DynamoDBHashKey]
	public string OfferTitle;
	[DynamoDBProperty]
	public int TotalAffectedUsers;
	[DynamoDBProperty]
	public int TotalPurchaseFromCoinShop;
	[DynamoDBProperty]
	public int CoinsPurchasedFromCoinShop;
	[DynamoDBProperty]
	public int BundlesPurchasedFromCoinShop;
	[DynamoDBProperty]
	public int TotalPurchaseFromShop;
	[DynamoDBProperty]
	public int CoinsPurchasedFromShop;
	[DynamoDBProperty]
	public int BundlesPurchasedFromShop;
	[DynamoDBProperty]
	public int TotalPurchaseFromLFBanner;
	[DynamoDBProperty]
	public int CoinsPurchasedFromLFBanner;
	[DynamoDBProperty]
	public int BundlesPurchasedFromLFBanner;
	[DynamoDBProperty]
	public int PopupViewed;
	[DynamoDBProperty]
	public int PopupClicked;
	[DynamoDBProperty]
	public int TotalPurchaseFromPopup;
	[DynamoDBProperty]
	public int CoinsPurchasedFromPopup;
	[DynamoDBProperty]
	public int BundlesPurchasedFromPopup;
	/// <summary>
	/// Amazon, Google, Ios, Samsung and Facebook are plain int counts, one field per platform name.
	/// </summary>
	[DynamoDBProperty]
	public int Amazon;
	[DynamoDBProperty]
	public int Google;
	[DynamoDBProperty]
	public int Ios;
	[DynamoDBProperty]
	public int Samsung;
	[DynamoDBProperty]
    public int Facebook;
	[DynamoDBProperty]
	public int ShopVisit;
	[DynamoDBProperty]
	public int CoinShopVisit;
	[DynamoDBProperty]
	public int CountDownButtonClick;
}
