using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// Clicks on the cross-promotion banners of one other game, one row per player and game title.
/// </summary>
[DynamoDBTable("cc_crossplatform_banners_data")]
public class CrossPlatformBannersData
{
    [DynamoDBHashKey]
    public string Unique_Id { get; set; }

    [DynamoDBRangeKey]
    public string GameTitle { get; set; }

    [DynamoDBProperty]
    public int ClickDownload { get; set; }

    /// <summary>
    /// 1 once the promoted game was found installed after a click.
    /// </summary>
    [DynamoDBProperty]
    public int DownloadStatus { get; set; }

    [DynamoDBProperty]
    public int IsPaying { get; set; }

    [DynamoDBProperty]
    public int FacebookLogin { get; set; }

    [DynamoDBProperty]
    public int Banner1 { get; set; }

    [DynamoDBProperty]
    public int Banner2 { get; set; }

    [DynamoDBProperty]
    public int Banner3 { get; set; }

    [DynamoDBProperty]
    public int Banner4 { get; set; }

    [DynamoDBProperty]
    public int EpisodeClick { get; set; }

    [DynamoDBProperty]
    public int LevelCompleteClick { get; set; }

    [DynamoDBProperty]
    public int LifeControllerClick { get; set; }

    [DynamoDBProperty]
    public string UpdatedDate { get; set; }

    [DynamoDBProperty]
    public string UpdatedDateTime { get; set; }
}
