/*
 * Maps a cc_trophy_tournament row keyed by an integer Id, holding a user total, start and end date
 * strings, rewards text, a level cap and one exclude-version string per store.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("cc_trophy_tournament")]
// ReSharper disable once CheckNamespace
public class TrophyTournamentDetails
{
    [DynamoDBHashKey]
    public int Id;
    [DynamoDBProperty]
    public int TotalUsers;
    [DynamoDBProperty]
    public string StartDate;
    [DynamoDBProperty]
    public string EndDate;
    [DynamoDBProperty]
    public string Rewards;
    [DynamoDBProperty]
    public int UptoLevels;
    [DynamoDBProperty]
    public string GoogleExcludeVersions;
    [DynamoDBProperty]
    public string IosExcludeVersions;
    [DynamoDBProperty]
    public string AmazonExcludeVersions;
    [DynamoDBProperty]
    public string SamsungExcludeVersions;

    /// <summary>
    /// Sets all four exclude-version strings to empty, so a newly built instance has no null in
    /// them.
    /// </summary>
    public TrophyTournamentDetails()
    {
        GoogleExcludeVersions = string.Empty;
        IosExcludeVersions = string.Empty;
        AmazonExcludeVersions = string.Empty;
        SamsungExcludeVersions = string.Empty;
    }
}
