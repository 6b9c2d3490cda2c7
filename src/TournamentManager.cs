/*
 * Picks which level slot a level tournament uses and, in some cases, a shuffled play order for its
 * 5 or 10 levels, keeping slot history in PlayerPrefs so choices rotate across calls.
 * GetNewLevelSlotId reads the slot table in TournamentLevelSlotDetails and picks the progress band
 * that holds the player's last unlocked level. It then either records an unused slot in a "Slot_"
 * list, or, when that list is full or the band has one slot, rotates through a "usedSlots_" list
 * and fills RandomlevelDetails. The other methods read CurrentActiveTournaments to report the
 * running level tournament and its rewards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TournamentManager : Singleton<TournamentManager>
{

	public TournamentLevelsManager TournamentLevelSlotDetails;

	public List<TournamentTypes> CurrentActiveTournaments = new List<TournamentTypes>();

	public bool IsTournamentLevelRunning = false;

	public string RunningTournamentName = string.Empty;

	/// <summary>
	/// Filled by GetNewLevelSlotId: key is the 1-based play position, value is the level number
	/// shown there.
	/// </summary>
	public Dictionary<int, int> RandomlevelDetails = new Dictionary<int, int>();

	public List<int> HardLevels = new List<int>();


	/// <summary>
	/// Returns a "seqId_slotId" string and persists what it chose; "1_1" comes back for tournament
	/// types other than Level_5 and Level_10, and on a first call per tournament.
	/// </summary>
	public string GetNewLevelSlotId(TournamentTypes currentType)
    {

        if (TournamentLevelSlotDetails != null)
        {
			// Stretches the highest band's upper bound to the total level count, so players beyond
			// the authored ranges still fall into that band.
			int maxSeqId = TournamentLevelSlotDetails.lstAllSlots.Max(o => o.seqId);

			TournamentLevelSlotDetails.lstAllSlots.Find(o => o.seqId == maxSeqId).userProgress_Max = UserProfile.TotalLevels;
        }

	
		string levelseqId = "1_1";

		if (currentType == TournamentTypes.Level_5 || currentType == TournamentTypes.Level_10)
		{
			RandomlevelDetails.Clear();

			// Chooses the band whose min..max range contains the last unlocked level; with no
			// match the highest seqId band is used.
			TournamentLevelSlots currentSlots = TournamentLevelSlotDetails.lstAllSlots.Find(o => UserProfile.LastUnlokedLevel >= o.userProgress_Min && UserProfile.LastUnlokedLevel <= o.userProgress_Max);

			if (currentSlots == null)
            {
				int maxSeqId = TournamentLevelSlotDetails.lstAllSlots.Max(o => o.seqId);

				currentSlots = TournamentLevelSlotDetails.lstAllSlots.Find(o => o.seqId == maxSeqId);
			}



			if (currentSlots != null)
			{
				List<LevelSlotsDetails> lvlList = currentSlots.lstSlotDetails.FindAll(o => o.tournamentType == currentType);

				bool setDefaultValue = true;

				string tournamentName = currentType.ToString();

				if (PlayerPrefs.HasKey("Slot_" + tournamentName + "_" + currentSlots.seqId) && PlayerPrefs.HasKey("firstTimeUser_" + tournamentName))
				{
					// Each stored entry looks like "seq_slot", joined by ':'; only the part after
					// the underscore is kept. Example: "2_3:2_5" gives used slots [3, 5].
					List<int> usedSlots = PlayerPrefs.GetString("Slot_" + tournamentName + "_" + currentSlots.seqId, string.Empty).Split(':').ToList().Select(o => o.Split('_')[1].TryParseInt(-1)).ToList();

					// Random pick among slots not yet recorded. Example: slots 3, 5, 7 with [3, 5]
					// used gives "2_7" and the history becomes "2_3:2_5:2_7".
					if (lvlList.Count > 1 && usedSlots.Count < lvlList.Count)
					{
						List<LevelSlotsDetails> tempLvlList = lvlList.FindAll(o => !usedSlots.Contains(o.slotId)).ToList<LevelSlotsDetails>();

						if (tempLvlList.Count > 0)
						{
							setDefaultValue = false;

							levelseqId = currentSlots.seqId + "_" + tempLvlList[UnityEngine.Random.Range(0, tempLvlList.Count)].slotId;

							string tempvalue = PlayerPrefs.GetString("Slot_" + tournamentName + "_" + currentSlots.seqId, string.Empty);

							tempvalue = tempvalue + ":" + levelseqId;

							PlayerPrefs.SetString("Slot_" + tournamentName + "_" + currentSlots.seqId, tempvalue);


						}
					}
					else
					{
						// Reached when the band has one slot or every slot is already in the
						// "Slot_" history; a separate "usedSlots_" history is rotated instead,
						// restarting at the first slot when all have been used.
						LevelSlotsDetails levelSlotDetails = null;

						if (!PlayerPrefs.HasKey("usedSlots_" + tournamentName + "_" + currentSlots.seqId))
						{
							levelseqId = currentSlots.seqId + "_" + lvlList[0].slotId;

							PlayerPrefs.SetString("usedSlots_" + tournamentName + "_" + currentSlots.seqId, levelseqId);

							levelSlotDetails = lvlList[0];
						}
						else
						{

							List<int> usedRandomSlots = PlayerPrefs.GetString("usedSlots_" + tournamentName + "_" + currentSlots.seqId, string.Empty).Split(':').ToList().Select(o => o.Split('_')[1].TryParseInt(-1)).ToList();

							List<LevelSlotsDetails> tempLvlList = lvlList.FindAll(o => !usedRandomSlots.Contains(o.slotId));

							if (tempLvlList.Count > 0)
							{
								levelSlotDetails = tempLvlList[UnityEngine.Random.Range(0, tempLvlList.Count)];

								string tempvalue = PlayerPrefs.GetString("usedSlots_" + tournamentName + "_" + currentSlots.seqId, string.Empty);

								tempvalue = tempvalue + ":" + currentSlots.seqId + "_" + levelSlotDetails.slotId;

								PlayerPrefs.SetString("usedSlots_" + tournamentName + "_" + currentSlots.seqId, tempvalue);
							}
							else
							{
								levelseqId = currentSlots.seqId + "_" + lvlList[0].slotId;

								PlayerPrefs.SetString("usedSlots_" + tournamentName + "_" + currentSlots.seqId, levelseqId);

								levelSlotDetails = lvlList[0];
							}

						}

						setDefaultValue = false;

						levelseqId = currentSlots.seqId + "_" + levelSlotDetails.slotId;


						// Positions 1..5 or 1..10, shuffled in place to form the play order.
						List<int> availableLevels = new List<int>();

						int totalLvl = currentType == TournamentTypes.Level_5 ? 5 : 10;

						for (int level = 1; level <= totalLvl; level++)
						{
							availableLevels.Add(level);
						}

						availableLevels = ShuffleGenericList(availableLevels);


						List<int> levelToReturnFromData = new List<int>();


						Dictionary<int, LevelDifficulty> difficultiesdata = new Dictionary<int, LevelDifficulty>();

						// Levels come as a comma-separated list per difficulty; entries that parse
						// to 0 are dropped, and a level listed under several difficulties keeps
						// the first one seen.
						foreach (LevelDifficultiesData levelDifficultiesData in levelSlotDetails.lstLevelDifficulties)
                        {
							List<int> getValue = levelDifficultiesData.Levels.Split(',').Select(s => s.TryParseInt(0)).ToArray().ToList();

							getValue = getValue.FindAll(o => o != 0);

							

							foreach (var value in getValue)
							{
								if (!difficultiesdata.ContainsKey(value))
                                {
									levelToReturnFromData.Add(value);
									difficultiesdata.Add(value, levelDifficultiesData.levelDifficulty);
								}
							}
                        }

						// Any level from 1 to 5 (or 10) missing from the data is treated as
						// Medium, so every level in availableLevels has a difficulty.
						if (currentType == TournamentTypes.Level_5)
                        {
							List<int> tempLevels = new List<int> { 1, 2, 3, 4, 5 };

							levelToReturnFromData.ForEach((o) =>
							{
								if (tempLevels.Contains(o))
								{
									tempLevels.Remove(o);
								}
								
							});


							if (tempLevels.Count > 0)
                            {
								tempLevels.ForEach((o) =>
								{
									if (!difficultiesdata.ContainsKey(o))
                                    {
										difficultiesdata.Add(o, LevelDifficulty.Medium);

									}
								});

                            }
						}
                        else
                        {
							List<int> tempLevels = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

							levelToReturnFromData.ForEach((o) =>
							{
								if (tempLevels.Contains(o))
								{
									tempLevels.Remove(o);
								}

							});

							if (tempLevels.Count > 0)
							{
								tempLevels.ForEach((o) =>
								{
									if (!difficultiesdata.ContainsKey(o))
									{
										difficultiesdata.Add(o, LevelDifficulty.Medium);

									}
								});

							}
						}




						// Ensures the first level played is EasyMedium when any exists, by
						// swapping a random EasyMedium level into position 0. Example: order
						// [4,1,3,2,5], level 4 Hard, EasyMedium {2}: becomes [2,1,3,4,5].
						if (difficultiesdata.ContainsKey(availableLevels[0]))
                        {
							LevelDifficulty getDifficulty = difficultiesdata[availableLevels[0]];

							if (getDifficulty != LevelDifficulty.EasyMedium)
                            {
								List<int> getList = difficultiesdata.Where(o => o.Value == LevelDifficulty.EasyMedium).Select(k => k.Key).ToList();

								if (getList.Count > 0)
                                {
									int levelNo = getList[UnityEngine.Random.Range(0, getList.Count)];


									int getindex = availableLevels.FindIndex(o => o == levelNo);

									int getFirstValue = availableLevels[0];

									availableLevels[0] = levelNo;
									availableLevels[getindex] = getFirstValue;


                                }
                            }
                        }

						// Builds "1_2 : 2_1 : 3_3 ..." (position_level, joined by " : ") and saves
						// it alongside the in-memory map.
						string chnageRandomLevels = string.Empty;

						for (int i = 0; i < availableLevels.Count; i++)
                        {
							RandomlevelDetails.Add(i+1, availableLevels[i]);

							if (i == availableLevels.Count - 1)
                            {
								chnageRandomLevels += (i + 1).ToString() + "_" + availableLevels[i];
							}
                            else
                            {
								chnageRandomLevels += (i + 1).ToString() + "_" + availableLevels[i] + " : ";
							}

						}

						PlayerPrefs.SetString("levelTournament_randomlevels", chnageRandomLevels);
					}
				}
				else
				{
					// First call for this tournament: marks the user and records slot 1 of band 1,
					// regardless of the matched band.
					if (!PlayerPrefs.HasKey("firstTimeUser_" + tournamentName))
					{
						PlayerPrefs.SetInt("firstTimeUser_" + tournamentName, 1);

						levelseqId = 1 + "_" + 1;

						PlayerPrefs.SetString("Slot_" + tournamentName + "_" + 1, levelseqId + string.Empty);

						setDefaultValue = false;

                        Debug.LogError("SlotDetails :: Return from firstuser " + levelseqId);
                    }
				}

				// Fallback: uses the first slot of the matching type and replaces that band's
				// "Slot_" history with just that entry, so the rotation starts over.
				if (setDefaultValue)
				{
					levelseqId = currentSlots.seqId + "_" + lvlList[0].slotId;

					PlayerPrefs.SetString("Slot_" + tournamentName + "_" + currentSlots.seqId, levelseqId + string.Empty);

                    Debug.LogError("SlotDetails :: Return from getnewslot " + levelseqId);
                }

			}

		}

        
		return levelseqId;
	}



	bool isLevelTournamentRunning()
	{
		if (CurrentActiveTournaments.Contains(TournamentTypes.Level_5) || CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Level_5 wins when both level tournaments are active.
	/// </summary>
	TournamentTypes GetCurrentLevelTournament()
	{
		if (CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
		{
			return TournamentTypes.Level_5;
		}

		if (CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
		{
			return TournamentTypes.Level_10;
		}

		return TournamentTypes.None;
	}


	public string GetCurrentRunningLevelTournamentName()
    {
		if (CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
		{
			return TournamentTypes.Level_5.ToString();
		}

		if (CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
		{
			return TournamentTypes.Level_10.ToString();
		}

		return string.Empty;
	}



	/// <summary>
	/// Only active Level_5 or Level_10 tournaments return rewards, taken from
	/// LevelTournamentManager's current details; otherwise a new empty list.
	/// </summary>
	public List<RewardDetails> GetTournamentRewards(TournamentTypes type)
	{


		if (CurrentActiveTournaments.Contains(type))
		{
			if (type == TournamentTypes.Level_5 || type == TournamentTypes.Level_10)
			{
				return Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.rewards;
			}
		}

		return new List<RewardDetails>();
	}


	/// <summary>
	/// Shuffles in place and returns the same list: walking n down from the end, each position n is
	/// swapped with a random index in n..Count-1.
	/// </summary>
	public List<T> ShuffleGenericList<T>(List<T> list)
	{
		System.Random rng = new System.Random();

		int n = list.Count;

		while (n >= 1)
		{
			n--;
			int k = rng.Next(n, list.Count);
			var value = list[k];
			list[k] = list[n];
			list[n] = value;
		}

		return list;

	}
}
