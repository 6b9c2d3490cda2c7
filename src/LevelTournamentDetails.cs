/// <summary>
/// A level tournament as stored in cc_level_tournament: its type (a TournamentTypes name or
/// "Random"), its window, the rewards ("Type_Count" entries, comma-separated) and the user counters.
/// </summary>
public class LevelTournamentDetails
{
    public int Id;
    public string EventType;
    public string StartDate;
    public string EndDate;
    public string Rewards;
    public int TotalUsers;
    public int UserLimit;
}
