/// <summary>
/// A gift tournament as stored in cc_gift_tournament_details: its window, the level caps of its
/// three gifts, the rewards and the user counters.
/// </summary>
public class EpisodeLevelEventDetails
{
    public int Id;
    public float Duration;
    public string StartDate;
    public string EndDate;
    public string Level_CapLimit_1;
    public string Level_CapLimit_2;
    public string Level_CapLimit_3;
    public string Rewards;
    public int TotalUsers;
    public int UserLimit;
}
