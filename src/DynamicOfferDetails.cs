/*
 * Maps a cc_dynamic_offers row describing one offer, keyed only by the integer OfferId: its store
 * Sku, title and description, discount values, coin and power-up quantities, and hour-based
 * timing.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("cc_dynamic_offers")]
// ReSharper disable once CheckNamespace
public class DynamicOfferDetails
{
	[DynamoDBHashKey]
	public int OfferId;
	[DynamoDBProperty]
	public string Type;
	
	[DynamoDBProperty]
	public string Sku;
	[DynamoDBProperty]
	public string Title;
	
	[DynamoDBProperty]
	public string Description;
	
	[DynamoDBProperty]
	public int DiscountValue;
	[DynamoDBProperty]
	public int CoinsDiscountValue;
	
	[DynamoDBProperty]
	public int Coins;
	[DynamoDBProperty]
	public int BundleCoins;
	[DynamoDBProperty]
	public int HammerPower;
	[DynamoDBProperty]
	public int PlusPower;
	[DynamoDBProperty]
	public int SwapPower;
	[DynamoDBProperty]
	public int MovesPlusPower;
	[DynamoDBProperty]
	public int RainbowPower;
	[DynamoDBProperty]
	public int BombPower;
	[DynamoDBProperty]
	public int InfiniteLife;
	
	/// <summary>
	/// Hours and CountdownHours are floats, so fractional values such as 1.5 hours can be stored.
	/// </summary>
	[DynamoDBProperty]
	public float Hours;
	
	[DynamoDBProperty]
	public string DynamoDBName;
	
	[DynamoDBProperty]
	public float CountdownHours;
}
