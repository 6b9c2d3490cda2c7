/// <summary>
/// What a reward gives. Reward strings from the cloud are "Type_Count" with Type one of these names
/// (Enum.Parse), and reward rows on screen are matched by the same names.
/// </summary>
public enum GameRewardType
{
	Coin,
	InfiniteLife,
	Wrap,
	Hammer,
	Swap,
	Plus,
	MovesPlus,
	Rainbow,
	Bomb,
	OnFire
}
