/*
 * Maps a cc_spot_ad_individual_data row holding two popup view counts for one UniqueId, one from
 * LC and one from Episode.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("cc_spot_ad_individual_data")]
// ReSharper disable once CheckNamespace
public class SpotAdIndividualData
{
    [DynamoDBHashKey]
    public string UniqueId;
    [DynamoDBProperty]
    public int PopupViewedFromLC;
    [DynamoDBProperty]
    public int PopupViewedFromEpisode;
}
