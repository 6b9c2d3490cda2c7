using System;

/// <summary>
/// One reward of an event or tournament: what it gives (Id) and how much (Value), read from the
/// cloud's "Type_Count" strings.
/// </summary>
[Serializable]
public class RewardDetails
{
	public GameRewardType Id;
	public int Value;

	public RewardDetails(GameRewardType _id, int _value)
	{
		Id = _id;
		Value = _value;
	}
}
