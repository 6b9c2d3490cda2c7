/*
 * Maps one user's result for one level in the cc_leveldata DynamoDB table, keyed by Unique_Id and
 * LevelNo. The constructor gives non-key attributes starting values, so the only null strings in a
 * new record are FB_Id and Unique_Id, and the caller must set Unique_Id and LevelNo before saving.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("cc_leveldata")]
public class LevelData
{
    /// <summary>
    /// Defaults: counters 0, Status 1, LevelType "M", ObjectiveType "Regular", the three time
    /// strings "0", every power string "0_0"; TotalLevelRetry is not assigned and keeps int's
    /// default of 0.
    /// </summary>
    public LevelData()
    {
        LevelStar = 0;
        LevelScore = 0;
        EpisodeNumber = 0;
        Status = 1;
        LevelType = "M";
        RemainingMoves = 0;
        RemainingObjectives = "0";
        ObjectiveType = "Regular";
        TotalCoins = 0;
        LifeRefillCoins = 0;
        HammerPower = "0_0";
        SwapPower = "0_0";
        WrapPower = "0_0";
        TotalSpentCoin = 0;
        InGamePowerUsed = 0;
        TotalRescueCount = 0;
        TotalMultiRescueCount = 0;
        MaxRescueCount = 0;
        StartTime = "0";
        CompTime = "0";
        UpdatedDateTime = "0";
        PurchaseCount = 0;
        ShopOpenCount = 0;
        Theme = string.Empty;

        BoostPowerUsed = 0;
        HVStripePower = "0_0";
        MovesPlusPower = "0_0";
        RainbowPower = "0_0";
    }

    [DynamoDBHashKey]
    public string Unique_Id { get; set; }

    /// <summary>
    /// Hash plus range key means one item per user per level; saving the same pair again addresses
    /// that item, and LevelNo is 0 if never set.
    /// </summary>
    [DynamoDBRangeKey]
    public int LevelNo { get; set; }

    [DynamoDBProperty]
    public int EpisodeNumber { get; set; }

    [DynamoDBProperty]
    public int Status { get; set; }

    [DynamoDBProperty]
    public int LevelStar { get; set; }

    [DynamoDBProperty]
    public int LevelScore { get; set; }

    [DynamoDBProperty]
    public string LevelType { get; set; }

    [DynamoDBProperty]
    public int RemainingMoves { get; set; }

    [DynamoDBProperty]
    public string StartTime { get; set; }

    [DynamoDBProperty]
    public string CompTime { get; set; }

    [DynamoDBProperty]
    public string FB_Id { get; set; }

    /// <summary>
    /// Held as a string, unlike RemainingMoves, and the constructor seeds it with "0".
    /// </summary>
    [DynamoDBProperty]
    public string RemainingObjectives { get; set; }

    [DynamoDBProperty]
    public int TotalSpentCoin { get; set; }

    [DynamoDBProperty]
    public int InGamePowerUsed { get; set; }

    [DynamoDBProperty]
    public int TotalRescueCount { get; set; }

    [DynamoDBProperty]
    public int TotalMultiRescueCount { get; set; }

    [DynamoDBProperty]
    public int MaxRescueCount { get; set; }

    [DynamoDBProperty]
    public int TotalLevelRetry { get; set; }

    [DynamoDBProperty]
    public string ObjectiveType { get; set; }

    /// <summary>
    /// Power fields are strings seeded with "0_0"; renaming any property changes the stored
    /// attribute name, since no DynamoDBProperty here gives an explicit name.
    /// </summary>
    [DynamoDBProperty]
    public string WrapPower { get; set; }

    [DynamoDBProperty]
    public string HammerPower { get; set; }

    [DynamoDBProperty]
    public string SwapPower { get; set; }

    [DynamoDBProperty]
    public int LifeRefillCoins { get; set; }

    [DynamoDBProperty]
    public int TotalCoins { get; set; }

    [DynamoDBProperty]
    public int PurchaseCount { get; set; }

    [DynamoDBProperty]
    public int ShopOpenCount { get; set; }

    [DynamoDBProperty]
    public string UpdatedDateTime { get; set; }

    [DynamoDBProperty]
    public string Theme { get; set; }

    [DynamoDBProperty]
    public int BoostPowerUsed { get; set; }

    [DynamoDBProperty]
    public string HVStripePower { get; set; }

    [DynamoDBProperty]
    public string MovesPlusPower { get; set; }

    [DynamoDBProperty]
    public string RainbowPower { get; set; }
}
