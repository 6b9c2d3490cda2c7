/// <summary>
/// Another player picked as a rival for the leaderboards (from cc_userprofile): whose level scores
/// are then fetched.
/// </summary>
public class ReferenceUserClassForLeaderBoard
{
	public string UniqueId;
	public string userName;
	public int avatarId;
}
