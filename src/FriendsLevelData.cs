/// <summary>
/// Plain in-memory holder for a friend's score on one level, with no DynamoDB mapping.
/// </summary>
public class FriendsLevelData
{
	public FriendsLevelData() 
	{}

	/// <summary>
	/// Leaves Unique_Id null; the four-argument overload below also sets it.
	/// </summary>
	public FriendsLevelData(string facebook_id, int levelNo, int levelScore)
	{
		FB_Id = facebook_id;
		LevelNo = levelNo;
		LevelScore = levelScore;
	}

    public FriendsLevelData(string facebook_id, int levelNo, int levelScore, string unique_id)
    {
        FB_Id = facebook_id;
        LevelNo = levelNo;
        LevelScore = levelScore;
        Unique_Id = unique_id;
    }

    public string FB_Id { get; set; }

    public int LevelNo { get; set; }

    public int LevelScore { get; set; }

    public string Unique_Id { get; set; }
}
