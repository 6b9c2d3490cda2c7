/// <summary>
/// Which file of a level is played: Level-N (Regular), Level-N_1 (Alternate), Level-N_MP
/// (MediumPlus) or Level-N_SP (SuperEasy).
/// </summary>
public enum LevelType
{
	Regular,
	Alternate,
	MediumPlus,
	SuperEasy
}
