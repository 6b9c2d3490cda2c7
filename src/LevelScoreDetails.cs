/// <summary>
/// One row of a level's leaderboard: a player's score on that level. rank is the place in the
/// list ranked by score (1 = best); rankToDisplay_anim is the place a row shows before it moves to
/// its rank.
/// </summary>
[System.Serializable]
public class LevelScoreDetails
{
	public string userName;
	public int avatarId;
	public int score;
	public int rank;
	public int rankToDisplay_anim;
	public string uID;

	public LevelScoreDetails()
	{
	}

	public LevelScoreDetails(string _userName, int _avatarId, int _score, int _rank, string _uID)
	{
		this.userName = _userName;
		this.avatarId = _avatarId;
		this.score = _score;
		this.rank = _rank;
		this.rankToDisplay_anim = _rank;
		this.uID = _uID;
	}
}
