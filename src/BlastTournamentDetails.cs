/*
 * Maps one row of the cc_tournaments DynamoDB table to public fields through the AWS SDK object
 * persistence model, keyed only by the Tournament_Id string.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("cc_tournaments")]
// ReSharper disable once CheckNamespace
public class BlastTournamentDetails
{
	[DynamoDBHashKey]
	public string Tournament_Id;
	[DynamoDBProperty]
	public string StartDate;
	[DynamoDBProperty]
	public string EndDate;
	[DynamoDBProperty]
	public string SloatStartTime;
	[DynamoDBProperty]
	public string Duration;
	[DynamoDBProperty]
	public int UserCount;
	[DynamoDBProperty]
	public int UserLimit;
	[DynamoDBProperty]
	public int SloatLimit;
}
