/// <summary>
/// The kinds of tournament the game runs. The names are parsed from the saved tournament string and from the
/// cloud's event type (Enum.Parse), so they stay as written there.
/// </summary>
public enum TournamentTypes
{
	None,
	Level_5,
	Level_10,
	TrophyTournament
}
