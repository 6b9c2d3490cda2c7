using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// One row per cheat the anti-cheat toolkit reported, keyed by player and the time it was seen.
/// </summary>
[DynamoDBTable("cc_anticheat_data")]
public class AntiCheatToolKitData
{
    [DynamoDBHashKey]
    public string UniqueId { get; set; }

    [DynamoDBRangeKey]
    public string CheatingDate { get; set; }

    [DynamoDBProperty]
    public string CheatingType { get; set; }
}
