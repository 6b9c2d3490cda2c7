/*
 * Runs the level gift event: three gifts (wood, silver, gold) placed at levels ahead of the
 * player's last unlocked level, each with its own rewards, inside a timed window. State lives in
 * GiftEventLevels (comma-separated levels, with "0" for a claimed gift), GiftEventRewards and
 * lstLevelGiftDetails. These are mirrored in PlayerPrefs so that InitLevelGiftEvent can rebuild
 * the list after a restart. AssignLevelGiftEvent creates an event only when none is stored, and
 * InitLevelGiftEvent or CheckIfGiftLevelCompleted mark a reached gift through rewardForLevel,
 * which ClaimLevelGift then pays out. CallOnGiftTimerComplete clears all of it, and the static
 * events tell the popups when to open or close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelGiftEventController : Singleton<LevelGiftEventController> 
{	
	public static event Action OnLevelGiftTimerStopped;
	public static event Action OnLevelGiftEventStarted;
	public static event Action OnLevelGiftEventCompleted;
	public static event Action<string> OnLevelGiftCollected;

	/// <summary>
	/// Set only where the event timer is started; it gates CheckIfGiftLevelCompleted.
	/// </summary>
	private bool doCheckGiftEvent;
	[HideInInspector] public bool doShowRewardScreen;
	[HideInInspector] public bool doShowCloseScreen;
	[HideInInspector] public bool doShowStartScreen;
	[HideInInspector] public string GiftEventCompletionTime = string.Empty;
	public string GiftEventLevels = string.Empty;
	public string GiftEventRewards = string.Empty;
	/// <summary>
	/// Level of the gift waiting to be claimed, kept as text and matched against Level.ToString().
	/// </summary>
	private string rewardForLevel = "0";

	[SerializeField] public List<LevelGiftEventRewards> lstLevelGiftDetails = new List<LevelGiftEventRewards>();

	public enum GiftboxType
	{
		Wood,
		Silver,
		Gold,
		None
	}


	private void OnEnable()
	{
		GiftEventLevels  		= PlayerPrefs.GetString("GiftEventLevels",string.Empty);
		GiftEventCompletionTime = PlayerPrefs.GetString("GiftEventCompleteTime",string.Empty);
		// Format: gifts are separated by ";" in wood, silver, gold order, rewards within a gift by
		// ",", and each reward is written "Type_Count". The default gives wood one Bomb, silver
		// Rainbow and OnFire, and gold Bomb, MovesPlus and Hammer.
		GiftEventRewards 		= PlayerPrefs.GetString("GiftEventRewards","Bomb_1;Rainbow_1,OnFire_1;Bomb_1,MovesPlus_1,Hammer_1");
	}

	public void AssignLevelGiftEvent(string Level_CapLimit_1,string Level_CapLimit_2,string Level_CapLimit_3,int GiftEventId,double duration)
	{	
		// A new event starts only past the minimum level and only when no event is stored.
		if(UserProfile.LastUnlokedLevel > Constants.GiftTournament_Minlevel && string.IsNullOrEmpty(GiftEventLevels))
		{
			string[] rewards = GiftEventRewards.Split(';');
			lstLevelGiftDetails = null;
			lstLevelGiftDetails = new List<LevelGiftEventRewards>();

			int currentlevel = UserProfile.LastUnlokedLevel;

			// Each cap is "min_max" and must contain "_". Random.Range with ints excludes max, so
			// at last unlocked level 40 with "2_4" the first gift lands on 42 or 43.
			int limit_1 =  Level_CapLimit_1.Split('_')[0].TryParseInt(2);
			int limit_2 =  Level_CapLimit_1.Split('_')[1].TryParseInt(4);
			int Giftlevel_1 =  currentlevel + UnityEngine.Random.Range(limit_1,limit_2);
			// A gift that would fall on a level where level % 25 is 24 moves one level later, e.g.
			// 49 becomes 50.
			if(Giftlevel_1 % 25 == 24)
			{
				Giftlevel_1++;
			}
			
			limit_1 =  Level_CapLimit_2.Split('_')[0].TryParseInt(7);
			limit_2 =  Level_CapLimit_2.Split('_')[1].TryParseInt(10);
			int Giftlevel_2 =  currentlevel + UnityEngine.Random.Range(limit_1,limit_2);
			if(Giftlevel_2 % 25 == 24)
			{
				Giftlevel_2++;
			}
			
			limit_1 =  Level_CapLimit_3.Split('_')[0].TryParseInt(15);
			limit_2 =  Level_CapLimit_3.Split('_')[1].TryParseInt(18);
			int Giftlevel_3 =  currentlevel + UnityEngine.Random.Range(limit_1,limit_2);
			if(Giftlevel_3 % 25 == 24)
			{
				Giftlevel_3++;
			}

			// Nothing is assigned when the gold gift's level plus one exceeds TotalLevels.
			if(IsLastGiftLevelInEpisode(Giftlevel_3))
			{
				string[] level1 = rewards[0].Split(',');
				lstLevelGiftDetails.Add(new LevelGiftEventRewards(Giftlevel_1,GiftboxType.Wood,GetLevelRewards(level1)));

				string[] level2 = rewards[1].Split(',');
				lstLevelGiftDetails.Add(new LevelGiftEventRewards(Giftlevel_2,GiftboxType.Silver,GetLevelRewards(level2)));

				string[] level3 = rewards[2].Split(',');
				lstLevelGiftDetails.Add(new LevelGiftEventRewards(Giftlevel_3,GiftboxType.Gold,GetLevelRewards(level3)));

				// The list and the levels are filled before the timer check; when the timer is
				// inactive and no reward is pending, the branch below undoes them through
				// CallOnGiftTimerComplete.
				GiftEventLevels = Giftlevel_1 +"," + Giftlevel_2 + "," + Giftlevel_3;

				// If GiftEventCompletionTime does not parse, TryParse sets time to
				// DateTime.MinValue, so timeDiff is negative and the timer stays off.
				DateTime time  = IpAddressManager.Instance.GetCurrentServerTime();
				DateTime.TryParse(GiftEventCompletionTime,out time);
				TimeSpan timeDiff = time - IpAddressManager.Instance.GetCurrentServerTime();

				bool isTimerActive = false;
				// Local users need any time left; other users need at least two hours left.
				if(IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Local)
				{
					isTimerActive = timeDiff.TotalSeconds > 0 ? true : false;
				}
				else
				{
					isTimerActive = timeDiff.TotalSeconds > 0 && timeDiff.TotalHours >= 2 ? true : false;		// check for 2 hrs
				}

				if(isTimerActive)
				{
					Singleton<LevelGiftEventTimerController>.Instance.RemainingTime = timeDiff.TotalSeconds;
					Singleton<LevelGiftEventTimerController>.Instance.StartTimer();
					doCheckGiftEvent = true;
					
					Singleton<DataBaseManager>.Instance.UpdateUserTournamentCount("Gift_Tournament");
					Singleton<DataBaseManager>.Instance.UpdateGiftEventUserCount(GiftEventId);

					doShowStartScreen = true;
					
					if(OnLevelGiftEventStarted != null)
					{
						OnLevelGiftEventStarted();
					}
					
					// Persists the event. GiftEventCompleteUnbiased is server time now plus
					// duration hours, and InitLevelGiftEvent passes it to
					// UserProfile.GetEventCompletionTime together with GiftEventCompletionTime.
					PlayerPrefs.SetString("GiftEventLevels", GiftEventLevels);
					PlayerPrefs.SetString ("GiftEventCompleteTime",GiftEventCompletionTime);
					PlayerPrefs.SetString("GiftEventRewards",GiftEventRewards);
					DateTime temp = IpAddressManager.Instance.GetCurrentServerTime();
					temp = temp.AddHours(duration);
					PlayerPrefs.SetString("GiftEventCompleteUnbiased",temp.ToString());
				}
				else if(!doShowRewardScreen)
				{
					CallOnGiftTimerComplete();
				}
			}
		}
	}
	

	/// <summary>
	/// Rebuilds lstLevelGiftDetails from the stored strings. A slot at or above the last unlocked
	/// level is still ahead and is listed. A lower slot other than "0" was passed without a claim:
	/// it becomes rewardForLevel, and doShowRewardScreen is set.
	/// </summary>
	public void InitLevelGiftEvent()
	{	
		if(!string.IsNullOrEmpty(GiftEventLevels))
		{
			string[] rewards = GiftEventRewards.Split(';');
			string[] levels = GiftEventLevels.Split(',');

			lstLevelGiftDetails = null;
			lstLevelGiftDetails = new List<LevelGiftEventRewards>();
			if(levels[0].TryParseInt(0) >= UserProfile.LastUnlokedLevel)
			{
				string[] level1 = rewards[0].Split(',');
				lstLevelGiftDetails.Add(new LevelGiftEventRewards(levels[0].TryParseInt(0),GiftboxType.Wood,GetLevelRewards(level1)));
			}
			else if(levels[0] != "0")
			{
				doShowRewardScreen = true;
				rewardForLevel = levels[0];
				string[] level1 = rewards[0].Split(',');
				lstLevelGiftDetails.Add(new LevelGiftEventRewards(levels[0].TryParseInt(0),GiftboxType.Wood,GetLevelRewards(level1)));
			}

			if(levels[1].TryParseInt(0) >= UserProfile.LastUnlokedLevel)
			{
				string[] level2 = rewards[1].Split(',');
				lstLevelGiftDetails.Add(new LevelGiftEventRewards(levels[1].TryParseInt(0),GiftboxType.Silver,GetLevelRewards(level2)));
			}
			else if(levels[1] != "0")
			{
				// A second passed gift replaces the first: slot 0 is set to "0" and the list is
				// restarted. Example: "42,48,60" at level 50 gives rewardForLevel "48" and list
				// entries 48 and 60, stored as "0,48,60".
				if(doShowRewardScreen)
				{
					levels[0] = "0";
					lstLevelGiftDetails = null;
					lstLevelGiftDetails = new List<LevelGiftEventRewards>();
				}
				else
					doShowRewardScreen = true;

				rewardForLevel = levels[1];
				string[] level2 = rewards[1].Split(',');
				lstLevelGiftDetails.Add(new LevelGiftEventRewards(levels[1].TryParseInt(0),GiftboxType.Silver,GetLevelRewards(level2)));
			}

			if(levels[2].TryParseInt(0) >= UserProfile.LastUnlokedLevel)
			{
				string[] level3 = rewards[2].Split(',');
				lstLevelGiftDetails.Add(new LevelGiftEventRewards(levels[2].TryParseInt(0),GiftboxType.Gold,GetLevelRewards(level3)));
			}
			else if(levels[2] != "0")
			{
				// A passed gold gift likewise restarts the list, so it becomes the only pending
				// entry.
				if(doShowRewardScreen)
				{
					lstLevelGiftDetails = null;
					lstLevelGiftDetails = new List<LevelGiftEventRewards>();
				}
				else
					doShowRewardScreen = true; 

				rewardForLevel = levels[2];
				string[] level3 = rewards[2].Split(',');
				lstLevelGiftDetails.Add(new LevelGiftEventRewards(levels[2].TryParseInt(0),GiftboxType.Gold,GetLevelRewards(level3)));
			}
			
			// GiftEventLevels is rewritten because the steps above may have set slot 0 to "0".
			if(lstLevelGiftDetails.Count > 0)
			{
				PlayerPrefs.SetString("GiftEventLevels", levels[0]+"," + levels[1] + "," + levels[2]);
				GiftEventLevels = levels[0]+"," + levels[1] + "," + levels[2];

				// The timer resumes only with time left; an expired event with no reward pending
				// raises doShowCloseScreen instead of being cleared here.
				DateTime time  = UserProfile.instance.GetEventCompletionTime(GiftEventCompletionTime,"GiftEventCompleteUnbiased");
				DateTime serverTime  = UserProfile.instance.GetCurrentTime();
				TimeSpan timeDiff = time - serverTime;

				if(timeDiff.TotalSeconds > 0)
				{
					Singleton<LevelGiftEventTimerController>.Instance.RemainingTime = timeDiff.TotalSeconds;
					Singleton<LevelGiftEventTimerController>.Instance.StartTimer();
					doCheckGiftEvent = true;
				}
				else if(!doShowRewardScreen)
				{
					doShowCloseScreen = true;
				}
			}
			else if(!doShowRewardScreen)
			{
				// No gift is left and none is pending, so the event is ended.
				CallOnGiftTimerComplete();
			}
		}
	}


	/// <summary>
	/// An empty levelNo looks up rewardForLevel. Matching is by text, so the argument must be the
	/// plain decimal level; null is returned when nothing matches.
	/// </summary>
	public LevelGiftEventRewards GetCompletedLevelRewardDetails(string levelNo = "")
	{
		int index = -1;
		if(string.IsNullOrEmpty(levelNo))
			index = lstLevelGiftDetails.FindIndex(f => f.Level.ToString() == rewardForLevel);
		else
			index = lstLevelGiftDetails.FindIndex(f => f.Level.ToString() == levelNo);

		if(index > -1)
			return lstLevelGiftDetails[index];

		return null;
	}

	
	/// <summary>
	/// Each "Type_Count" entry becomes one RewardDetails, e.g. "Hammer_1" gives Hammer with count
	/// 1. Enum.Parse throws on a type name that GameRewardType lacks.
	/// </summary>
	private List<RewardDetails> GetLevelRewards(string[] rewards)
	{
		List<RewardDetails> lstRewards = new List<RewardDetails>();
		foreach(string rewardData in rewards)
		{
			RewardDetails temp = new RewardDetails((GameRewardType)Enum.Parse(typeof(GameRewardType),rewardData.Split('_')[0]),rewardData.Split('_')[1].TryParseInt(1));
			lstRewards.Add(temp);
		}
		
		return lstRewards;
	}
	

	/// <summary>
	/// True while lastGiftLevel + 1 stays within TotalLevels: with 100 levels, 99 passes and 100
	/// fails.
	/// </summary>
	private bool IsLastGiftLevelInEpisode(int lastGiftLevel)
	{
		if((lastGiftLevel + 1) > UserProfile.TotalLevels)
		{
			return false;
		}
		return true;
	}


	
	/* ------------------------ Events section -------------------------*/

	public void OnTimerStopped()
	{
		// Timer-stopped fires whenever it has subscribers; completion fires only while gifts
		// remain in the list.
		if(OnLevelGiftTimerStopped != null)
		{
			OnLevelGiftTimerStopped();
		}

		if(lstLevelGiftDetails.Count > 0 && OnLevelGiftEventCompleted != null)		// LevelGiftEventStart:OnDisable()
		{
			OnLevelGiftEventCompleted();
		}
	}

	public void CheckIfGiftLevelCompleted(int levelNo)
	{
		// Only while a timer-backed event runs, and only on an exact match with a listed gift, is
		// the finished level marked for the reward screen.
		if(doCheckGiftEvent)
		{
			int index = lstLevelGiftDetails.FindIndex(f => f.Level == levelNo);
			if(index > -1)
			{
				doShowRewardScreen = true;
				rewardForLevel = lstLevelGiftDetails[index].Level.ToString();
			}
		}
	}

	/// <summary>
	/// Adds each reward's count to the matching power slot (1-8), the coins to the balance and the
	/// infinite-life hours to the infinite-lives timer.
	/// </summary>
	public void ClaimLevelGift()
	{
		// Uses the rewardForLevel set by InitLevelGiftEvent or CheckIfGiftLevelCompleted; nothing
		// happens when no entry matches.
		int index = lstLevelGiftDetails.FindIndex(f => f.Level == rewardForLevel.TryParseInt(0));
		if(index > -1)
		{
			foreach(RewardDetails reward in lstLevelGiftDetails[index].Rewards)
			{
				switch(reward.Id)
				{
				// Wrap, Hammer, Swap, Plus, MovesPlus and Rainbow add to power slots 1 to 6 in
				// that order. Reward types not listed in this switch are skipped.
				case GameRewardType.Wrap:
					UserProfile.instance.SetPowerCount(1, UserProfile.instance.GetPowerCount(1) + reward.Value);
					break;
				case GameRewardType.Hammer:
					UserProfile.instance.SetPowerCount(2, UserProfile.instance.GetPowerCount(2) + reward.Value);
					break;
				case GameRewardType.Swap:
					UserProfile.instance.SetPowerCount(3, UserProfile.instance.GetPowerCount(3) + reward.Value);
					break;
				case GameRewardType.Plus:
					UserProfile.instance.SetPowerCount(4, UserProfile.instance.GetPowerCount(4) + reward.Value);
					break;
				case GameRewardType.MovesPlus:
					UserProfile.instance.SetPowerCount(5, UserProfile.instance.GetPowerCount(5) + reward.Value);
					break;
				case GameRewardType.Rainbow:
					UserProfile.instance.SetPowerCount(6, UserProfile.instance.GetPowerCount(6) + reward.Value);
					break;
				// These four go through UserProfile.UpdateCollectedRewards instead of a power
				// slot.
				case GameRewardType.Bomb:
				case GameRewardType.OnFire:
				case GameRewardType.Coin:
				case GameRewardType.InfiniteLife:
					UserProfile.instance.UpdateCollectedRewards(reward.Id, reward.Value);
					break;
				}
			}

			// CompletedGifts counts claims; CallOnGiftTimerComplete reports to the database only
			// when this count is above 0.
			int totalGifts = PlayerPrefs.GetInt("CompletedGifts",0);
			totalGifts = totalGifts + 1;
			PlayerPrefs.SetInt("CompletedGifts",totalGifts);

			lstLevelGiftDetails.RemoveAt(index);

			// Claiming the last remaining gift ends the event. Otherwise the claimed level becomes
			// "0", so "42,48,60" after claiming "48" is stored as "42,0,60".
			if(lstLevelGiftDetails.Count == 0)
			{
				CallOnGiftTimerComplete();
			}
			else
			{
				string[] level = GiftEventLevels.Split(',');
				string temp = string.Empty;
				for(int i = 0; i < level.Length ; i++)
				{
					if(level[i] == rewardForLevel)
						level[i] = "0";

					if(temp == string.Empty)
						temp = level[i];
					else 
						temp = temp + "," + level[i];
				}
				GiftEventLevels = temp;
				PlayerPrefs.SetString("GiftEventLevels",GiftEventLevels);
			}

			// CallOnGiftTimerComplete does not reset rewardForLevel, so listeners still receive
			// the claimed level.
			if(OnLevelGiftCollected != null)
			{
				OnLevelGiftCollected(rewardForLevel);
			}
		}
	}
	
	/// <summary>
	/// Ends the event: empties the stored and in-memory levels and rewards, and resets every flag.
	/// The GiftEventCompleteTime, GiftEventCompleteUnbiased and CompletedGifts prefs are left as
	/// they are.
	/// </summary>
	public void CallOnGiftTimerComplete()
	{
		PlayerPrefs.SetString("GiftEventLevels",string.Empty);
		PlayerPrefs.SetString("GiftEventRewards",string.Empty);
		lstLevelGiftDetails = null;
		lstLevelGiftDetails = new List<LevelGiftEventRewards>();
		GiftEventCompletionTime = string.Empty;
		GiftEventLevels = string.Empty;
		GiftEventRewards = string.Empty;
		doCheckGiftEvent = false;
		doShowCloseScreen = false;
		doShowRewardScreen = false;
		doShowStartScreen = false;

		if(PlayerPrefs.GetInt("CompletedGifts",0) > 0)
		{
			Singleton<DataBaseManager>.Instance.UpdateGiftEventCompleteUser(PlayerPrefs.GetString("GiftEventId","0"),false);
		}
	}

	/// <summary>
	/// The box of the first gift at or after the level; None when no gift is left there.
	/// </summary>
	public GiftboxType GetNextGiftBoxType(int levelNo)
	{
		int index = lstLevelGiftDetails.FindIndex(f => f.Level >= levelNo);
		if(index > -1)
		{
			return lstLevelGiftDetails[index].GiftType;
		}

		return GiftboxType.None;
	}

	public bool CheckIfGiftLevel(int levelNo)
	{
		// Exact match only; claimed gifts are removed from the list, so they return false.
		int index = lstLevelGiftDetails.FindIndex(f => f.Level == levelNo);
		if(index > -1)
		{
			return true;
		}

		return false;
	}
}
