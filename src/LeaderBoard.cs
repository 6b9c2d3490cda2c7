using System.Collections.Generic;

/// <summary>
/// One rival on the level leaderboards: the scores (level number to score) fetched for that player,
/// kept in LeaderBoardManager_LC.LeaderBoardDetails and in the band files of the leaderboard folder.
/// </summary>
public class LeaderBoard
{
	public string uId;
	public string userName;
	public Dictionary<int, int> levelDetails;
	public int avatarId;

	public LeaderBoard(string _uId, string _userName, Dictionary<int, int> _levelDetails, int _avatarId)
	{
		this.uId = _uId;
		this.userName = _userName;
		this.levelDetails = _levelDetails ?? new Dictionary<int, int>();
		this.avatarId = _avatarId;
	}
}
