/*
 * Maps an other_game_bannernew row giving one game's package and iOS app id, icon and banner names
 * and a priority, keyed by GameName.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("other_game_bannernew")]
// ReSharper disable once CheckNamespace
public class OtherGamesBanner
{
    [DynamoDBHashKey]
    public string GameName;

    [DynamoDBProperty]
    public string PackageName;

    [DynamoDBProperty]
    public string IosAppId;

    [DynamoDBProperty]
    public string IconName;

    [DynamoDBProperty]
    public string BannerName;

    /// <summary>
    /// Held as a string, so ordering by it without parsing compares text, placing "10" before "9".
    /// </summary>
    [DynamoDBProperty]
    public string OtherGamePriority;

    [DynamoDBProperty]
    public int ID;
}
