using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// One e-mail login per row, keyed by the e-mail address; Unique_Id points at the player's profile.
/// </summary>
[DynamoDBTable("gp_useremaildata")]
public class UserEmailData
{
    [DynamoDBHashKey]
    public string Email_Id { get; set; }

    [DynamoDBProperty]
    public string Unique_Id { get; set; }

    /// <summary>
    /// 1 once the address has been verified through the e-mailed link, else 0.
    /// </summary>
    [DynamoDBProperty]
    public int Verified { get; set; }

    [DynamoDBProperty]
    public string Password { get; set; }
}
