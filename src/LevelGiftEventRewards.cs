/*
 * Serializable record of one gift's level, box type and claim rewards; the constructor swaps in
 * the caller's list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelGiftEventRewards 
{
	public int Level;
	public LevelGiftEventController.GiftboxType GiftType;
	public List<RewardDetails> Rewards = new List<RewardDetails>();

	public LevelGiftEventRewards(int _level, LevelGiftEventController.GiftboxType _type,List<RewardDetails> _rewards)
	{
		Level = _level;
		GiftType = _type;
		Rewards = _rewards;
	}

}
