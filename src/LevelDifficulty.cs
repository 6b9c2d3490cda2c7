/// <summary>
/// Difficulty of a level: tournament slots (Medium, EasyMedium) and the special levels a
/// server sends to a player (Special).
/// </summary>
public enum LevelDifficulty
{
	EasyMedium,
	Medium,
	Special
}
