using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// A level the server assigned to a player (the paying users' special level XMLs), one row per
/// player and level; LevelStatus turns 1 once the player has completed it.
/// </summary>
[DynamoDBTable("cc_assigned_levels")]
public class AssignLevelsData
{
    [DynamoDBHashKey]
    public string Unique_Id { get; set; }

    [DynamoDBRangeKey]
    public int LevelNo { get; set; }

    [DynamoDBProperty]
    public int LevelStatus { get; set; }

    [DynamoDBProperty]
    public string LevelCompleteDate { get; set; }

    [DynamoDBProperty]
    public string LevelType { get; set; }
}
