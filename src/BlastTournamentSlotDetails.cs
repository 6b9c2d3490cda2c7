/*
 * Maps a cc_tournament_slots row whose composite key pairs Unique_Id with Tournament_Id, so one
 * Unique_Id can hold one row per tournament.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("cc_tournament_slots")]
// ReSharper disable once CheckNamespace
public class BlastTournamentSlotDetails
{
	[DynamoDBHashKey]
	public string Unique_Id;
	[DynamoDBRangeKey]
	public string Tournament_Id;
	[DynamoDBProperty]
	public string UserName;
	[DynamoDBProperty]
	public string StartTime;
	[DynamoDBProperty]
	public string EndTime;
	[DynamoDBProperty]
	public int Score;
	[DynamoDBProperty]
	public int isClaim;
	[DynamoDBProperty]
	public int SlotNo;
}
