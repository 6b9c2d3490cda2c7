/// <summary>
/// Plain in-memory holder for a friend's id, name, level and coin, with no DynamoDB mapping.
/// </summary>
public class FriendsAllData
{
	public FriendsAllData()
	{}

	public FriendsAllData(string facebook_id, string name)
	{
		FB_Id = facebook_id;
        Name = name;
	}
    /// <summary>
    /// Each constructor sets two members; the rest stay null or 0.
    /// </summary>
    public FriendsAllData(string _FB_Id,  int _LastUnlockedLevel)
    {
        FB_Id = _FB_Id;
        LastUnlockedLevel = _LastUnlockedLevel;
    }

	public string FB_Id { get; set; }

	public int LastUnlockedLevel { get; set; }

    public string Name { get; set; }

    public string Unique_Id { get; set; }

    public int Coin { get; set; }
}
