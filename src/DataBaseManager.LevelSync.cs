/*
 * Merges the player's level progress stored on the device with the copy fetched from the DynamoDB
 * level table, saves the merged result locally, and uploads the levels the server lacks or holds
 * with a lower score. CompareServerLevels walks the sorted server list against the local list and
 * builds two lists: level numbers whose local data changed, and level numbers still to upload.
 * Levels below the last unlocked one that have no score on either side get a random score and star
 * count drawn from their level XML. The upload list goes to UploadUserLevelData, which writes in
 * chained batches, and SyncCompleted then sets prefs and power flags and starts tournament
 * lookups. InsertUserPurchaseData separately saves one purchase record.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2.DataModel;
using System.Xml.Linq;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
	#region LEVEL

	/// <summary>
	/// Expects lstUserLocalLevelsData and lstUserServerLevelsData to be filled before it is called.
	/// It ends by replacing the server list with a fresh empty list and calling SyncCompleted.
	/// </summary>
	public void CompareServerLevels()
	{
		bool isLevelAddedOrChanged = false;
		// Sorted copies, so replacing or adding entries in lstMergeData does not touch the source
		// lists themselves.
		List<LevelData> lstMergeData = lstUserLocalLevelsData.OrderBy(f => f.LevelNo).ToList();
		List<LevelData> lstFetchedServerData = lstUserServerLevelsData.OrderBy(f => f.LevelNo).ToList();

		// Captured before the merge so SyncCompleted can tell whether the sync raised the last
		// unlocked level. When LevelDetails is empty, the previous value is kept.
		if (UserProfile.LevelDetails.Count > 0)
			lastUnlockedBeforeSync = UserProfile.LevelDetails.Max(o => o.LevelNo);

		// lstupdateIndex collects level numbers whose local data must be refreshed.
		// lstRemainingServerUpdates starts with every local level number and has entries removed
		// once the server is known to hold an equal or better copy.
		List<int> lstupdateIndex = new List<int>();
		List<int> lstRemainingServerUpdates = new List<int>();
		for (int i = 0; i < lstMergeData.Count; i++)
			lstRemainingServerUpdates.Add(lstMergeData[i].LevelNo);

		// Only the count is compared, not which numbers are present. For example, server entries
		// for levels 1, 2 and 5 with last unlocked level 4 give 3 < 4, so placeholders are added
		// for levels 3 and 4. If the count already reaches the last unlocked level, gaps are left
		// as they are.
		if (lstFetchedServerData.Count < UserProfile.LastUnlokedLevel)
		{
			for (int i = 1; i <= UserProfile.LastUnlokedLevel; i++)
			{
				int index = lstFetchedServerData.FindIndex(f => f.LevelNo == i);
				if (index < 0)
				{
					// Placeholder entry built with the player's ids, the episode for level i and
					// the current coin balance. It then goes through the same merge rules as real
					// server rows.
					LevelData data = new LevelData { EpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(i), Unique_Id = UserProfile.uniqueId, FB_Id = FacebookHelper.instance.MeId, LevelNo = i, TotalCoins = UserProfile.CurrencyBalance };
					lstFetchedServerData.Add(data);
				}
			}
		}

		for (int i = 0; i < lstFetchedServerData.Count; i++)
		{
			int localIndex = lstMergeData.FindIndex(f => f.LevelNo == lstFetchedServerData[i].LevelNo);
			if (localIndex > -1)
			{
				// A higher server score wins: the server object replaces the local one, and the
				// level is dropped from the upload list because the server already holds the best
				// copy.
				if (lstFetchedServerData[i].LevelScore > lstMergeData[localIndex].LevelScore)              // REPLACE local level with server
				{
					lstupdateIndex.Add(lstFetchedServerData[i].LevelNo);
					lstMergeData[localIndex] = lstFetchedServerData[i];
					int indexServer = lstRemainingServerUpdates.FindIndex(f => f == lstFetchedServerData[i].LevelNo);
					if (indexServer > -1)
					{
						lstRemainingServerUpdates.RemoveAt(indexServer);
					}
				}
				else if (lstFetchedServerData[i].LevelScore == lstMergeData[localIndex].LevelScore)
				{
					// Equal non-zero scores mean both sides agree, so nothing is uploaded. If the
					// server score is lower, no branch runs and the level stays in the upload
					// list, so the local copy is pushed.
					if (lstFetchedServerData[i].LevelScore > 0)
					{
						int indexServer = lstRemainingServerUpdates.FindIndex(f => f == lstFetchedServerData[i].LevelNo);
						if (indexServer > -1)
						{
							lstRemainingServerUpdates.RemoveAt(indexServer);
						}
					}
					else
					{
						// Both scores are zero. The last unlocked level is the one currently being
						// played, so it is left unscored.
						if (lstFetchedServerData[i].LevelNo == UserProfile.LastUnlokedLevel) // Do nothing
						{
						}
						else if (lstMergeData[localIndex].LevelNo <= UserProfile.TotalLevels && lstMergeData[localIndex].LevelNo < UserProfile.LastUnlokedLevel)
						{
							XDocument xDoc = null;
							// Loads the level definition from Resources/Xmls/Levels/Level-N. If
							// the asset is missing, the level is left unscored and is not marked
							// as updated.
							if (Resources.Load("Xmls/Levels/Level-"+ lstMergeData[localIndex].LevelNo) != null)
							{
								xDoc = XDocument.Parse(Resources.Load("Xmls/Levels/Level-"+ lstMergeData[localIndex].LevelNo).ToString());
							}
							if (xDoc != null)
							{
								// The Star element must hold at least three comma-separated
								// integers; fewer makes the indexing below throw. Indexes 0, 1 and
								// 2 act as the lower bound and the 2-star and 3-star thresholds.
								int[] starIntensity =  xDoc.Root.Element("Star").Value.Split(',').Select(int.Parse).ToArray();  // Random Star Generation
								int star = 1;
								int baseScore = UnityEngine.Random.Range(starIntensity[0], starIntensity[2]);
								// Worked example with Star "1000,2000,3000". For levels 1 to 20
								// the integer Range gives 3000 to 8999 with 3 stars. For later
								// levels the float Range gives 1000 to 4500, cast down: 3500 gives
								// 3 stars, 2500 gives 2, 1500 keeps 1.
								if(lstFetchedServerData[i].LevelNo <= 20)
								{
									star = 3;
									baseScore = UnityEngine.Random.Range(starIntensity[2], starIntensity[2] * 3);
								}
								else
								{
									baseScore = (int)UnityEngine.Random.Range(starIntensity[0], starIntensity[2] * 1.5f);
									if (baseScore >= starIntensity[2])
										star = 3;
									else if (baseScore >= starIntensity[1])
										star = 2;
								}
								// Written to both objects so the local save and the upload, which
								// reads lstMergeData, carry the same generated values.
								lstMergeData[localIndex].LevelStar = star;
								lstMergeData[localIndex].LevelScore = baseScore;
								
								lstFetchedServerData[i].LevelStar = star;
								lstFetchedServerData[i].LevelScore = baseScore;
								
								// Objectives must parse as at least two booleans; the second one
								// decides whether the level is tagged "Jelly" or "Other".
								bool[] objectives = xDoc.Root.Element("Objectives").Value.Split(',').Select(Boolean.Parse).ToArray();
				                if (objectives[1])                              
				                    lstFetchedServerData[i].ObjectiveType = "Jelly";
				                else
				                    lstFetchedServerData[i].ObjectiveType = "Other";

								lstupdateIndex.Add(lstFetchedServerData[i].LevelNo);
							}
						}
					}
				}
			}
			else
			{
				// The level exists only on the server. Levels at or below the last unlocked level
				// are merged under the rules below; later levels are taken from the server as they
				// are.
				if (lstFetchedServerData[i].LevelNo <= UserProfile.LastUnlokedLevel)
				{
					// Reset for each server entry. It is true only when a generated score must
					// still be uploaded.
					isLevelAddedOrChanged = false;
					// A zero-score server row below the last unlocked level gets a random score
					// through the same rules as the equal-scores case. The object is added to the
					// merged list and queued for upload.
					if (lstFetchedServerData[i].LevelScore == 0 && lstFetchedServerData[i].LevelNo != UserProfile.LastUnlokedLevel)
					{
						if (lstFetchedServerData[i].LevelNo <= UserProfile.TotalLevels) 
						{
							isLevelAddedOrChanged = true; 
							XDocument xDoc = null;
							if (Resources.Load("Xmls/Levels/Level-"+ lstFetchedServerData[i].LevelNo) != null)
							{
								xDoc = XDocument.Parse(Resources.Load("Xmls/Levels/Level-"+ lstFetchedServerData[i].LevelNo).ToString());
							}
							if (xDoc != null)
							{ 
								
								int[] starIntensity =  xDoc.Root.Element("Star").Value.Split(',').Select(int.Parse).ToArray();  // Random Star Generation
								int star = 1;
								int baseScore = UnityEngine.Random.Range(starIntensity[0], starIntensity[1]);
								if(lstFetchedServerData[i].LevelNo <= 20)
								{				
									star = 3;
									baseScore = UnityEngine.Random.Range(starIntensity[2], starIntensity[2] * 3);
								}
								else
								{
									baseScore = (int)UnityEngine.Random.Range(starIntensity[0], starIntensity[2] * 1.5f);
									if (baseScore >= starIntensity[2])
										star = 3;
									else if (baseScore >= starIntensity[1])
										star = 2;
								}
								
								LevelData _lvlData = lstFetchedServerData[i];
								_lvlData.LevelScore = baseScore;
								_lvlData.LevelStar = star;
									
								bool[] objectives = xDoc.Root.Element("Objectives").Value.Split(',').Select(Boolean.Parse).ToArray();
				                if (objectives[1])                              
				                    lstFetchedServerData[i].ObjectiveType = "Jelly";
				                else
				                    lstFetchedServerData[i].ObjectiveType = "Other";
									
								lstMergeData.Add(_lvlData);
								lstRemainingServerUpdates.Add(lstFetchedServerData[i].LevelNo);
							}
						}
					}
					else if (lstFetchedServerData[i].LevelNo != UserProfile.LastUnlokedLevel)
					{
						lstMergeData.Add(lstFetchedServerData[i]);
					}
					else
					{
						lstMergeData.Add(lstFetchedServerData[i]);
						int indexServer = lstRemainingServerUpdates.FindIndex(f => f == lstFetchedServerData[i].LevelNo);
						if (indexServer < 0)
						{
							lstRemainingServerUpdates.Add(lstFetchedServerData[i].LevelNo);
						}
					}
					lstupdateIndex.Add(lstFetchedServerData[i].LevelNo);
					// Only generated scores and the last unlocked level stay queued; every other
					// server-only level already matches the server.
					if (!isLevelAddedOrChanged && lstFetchedServerData[i].LevelNo != UserProfile.LastUnlokedLevel)
					{
						int indexServer = lstRemainingServerUpdates.FindIndex(f => f == lstFetchedServerData[i].LevelNo);
						if (indexServer > -1)
						{
							lstRemainingServerUpdates.RemoveAt(indexServer);
						}

					}
				}
				else
				{
					lstupdateIndex.Add(lstFetchedServerData[i].LevelNo);
					lstMergeData.Add(lstFetchedServerData[i]);
				}
			}
		}

		// Both lists are put into ascending level order before being handed to GameDataManager,
		// since entries appended during the loop land at the end.
		lstupdateIndex = lstupdateIndex.OrderBy(f => f).ToList();
		lstMergeData =  lstMergeData.OrderBy(f => f.LevelNo).ToList();

		// Applies the merged data for the listed levels and then writes the level XML. The code
		// after this reads UserProfile.LevelDetails, so this order is required.
		GameDataManager.instance.Update_Level_Data(lstupdateIndex, lstMergeData);
		UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.LevelXml);

		LevelData lastLevelData = UserProfile.instance.GetLevelData(UserProfile.LevelDetails.Count,UserProfile.instance.GetCurrentRunningSpecialTheme());
		// If the highest stored level is also the last unlocked one and already has a score, that
		// level is finished. It is queued for upload, and a default node is created for the next
		// level so the player can go on.
		if(UserProfile.LastUnlokedLevel == UserProfile.LevelDetails.Count && lastLevelData.LevelScore > 0)
		{
			int indexServer = lstRemainingServerUpdates.FindIndex(f => f == lastLevelData.LevelNo);
			if (indexServer < 0)
				lstRemainingServerUpdates.Add(lastLevelData.LevelNo);

			indexServer = lstMergeData.FindIndex(f => f.LevelNo == lastLevelData.LevelNo);
			if (indexServer < 0)
				lstMergeData.Add(lastLevelData);

			UserProfile.instance.CreatenodeWithDefaultValue(UserProfile.LastUnlokedLevel + 1, UserProfile.instance.GetCurrentRunningSpecialTheme());
		}
		// Nothing is sent when the upload list is empty.
		if (lstRemainingServerUpdates.Count > 0)
		{
			UploadUserLevelData(lstRemainingServerUpdates, lstMergeData);
		}
		// Max throws on an empty LevelDetails, so at least one level must be stored by this point.
		// The result is capped at TotalLevels; for example, 105 with 100 levels becomes 100.
		int lastLevel = UserProfile.LevelDetails.Max(o => o.LevelNo);
		lastLevel = lastLevel >= UserProfile.TotalLevels ? UserProfile.TotalLevels : lastLevel;
		UserProfile.SetLastUnlokedLevel(lastLevel);
		PlayerPrefs.SetInt("unlockedEpisode", UserProfile.instance.GetEpisodeNumberFromLevelNumber(lastLevel));
		// The episode screen is refreshed only while it is active and no level is being played.
		if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.gameObject.activeInHierarchy)
		{
			if (!(GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay))
			{
				EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
				StartCoroutine(EpisodeScreenManager.instance.callStatemanagerafterFBSync());
			}
		}

		//updating data in friends DataBase
		int index1 = FacebookHelper.instance.lstServerFriendData.FindIndex(f => f.id == FacebookHelper.instance.MeId);
		if (index1 > -1)
		{
			// Keeps the player's own row in the friends list in step with the new last unlocked
			// level.
			FacebookHelper.instance.lstServerFriendData[index1].LastUnlockLevel = UserProfile.LastUnlokedLevel;
		}
		if (lastLevel > 1)
		{
			PlayerPrefs.SetInt("StoryStep1Completed", 1);
		}
		// Rebuilt from the saved profile so the friends level data below reflects the merged
		// result.
		lstUserLocalLevelsData = UserProfile.LevelDetails;
		//for FriendsLevelData
		for (int i = 0; i < lstUserLocalLevelsData.Count; i++)
		{
			// Upserts one FriendsLevelData per level, keyed on the player's id and the level
			// number.
			int index = FacebookHelper.instance.lstFriendsLevelData.FindIndex(f => f.FB_Id == FacebookHelper.instance.MeId && f.LevelNo == lstUserLocalLevelsData[i].LevelNo);
			if (index == -1)
			{
				FacebookHelper.instance.lstFriendsLevelData.Add(new FriendsLevelData(FacebookHelper.instance.MeId, lstUserLocalLevelsData[i].LevelNo, lstUserLocalLevelsData[i].LevelScore, UserProfile.uniqueId));
			}
			else
			{
				FacebookHelper.instance.lstFriendsLevelData[index].FB_Id = FacebookHelper.instance.MeId;
				FacebookHelper.instance.lstFriendsLevelData[index].LevelNo = lstUserLocalLevelsData[i].LevelNo;
				FacebookHelper.instance.lstFriendsLevelData[index].LevelScore = lstUserLocalLevelsData[i].LevelScore;
				FacebookHelper.instance.lstFriendsLevelData[index].Unique_Id = UserProfile.uniqueId;
			}
		}
		PlayerPrefs.SetInt("NumberOfBrag", 1);
		//Update the Power availablity on FB user change
		if (FacebookHelper.instance.isUserChanged)
		{
			PlayerPrefs.SetInt("Power_1_Status", 0);
			PlayerPrefs.SetInt("Power_2_Status", 0);
			PlayerPrefs.SetInt("Power_3_Status", 0);
			PlayerPrefs.SetInt("Power_4_Status", 0);
			PlayerPrefs.SetInt("Power_7_Status", 0);
			PlayerPrefs.SetInt("Power_9_Status", 0);
			PlayerPrefs.SetInt("Power_11_Status", 0);
			PlayerPrefs.SetInt("Power_12_Status", 0);
		}
		// Leaves an empty list for the next fetch, so a later merge does not reuse stale server
		// rows.
		lstUserServerLevelsData.Clear();
		lstUserServerLevelsData = null;
		lstUserServerLevelsData = new List<LevelData>();

		SyncCompleted();
	}

	/// <summary>
	/// Final step of a sync: clears the in-progress flag, updates the sync icons and then runs the
	/// follow-up work that depends on the merged level data.
	/// </summary>
	void SyncCompleted()
	{
		//Completed
		isSyncInProgress = false;
		EnableSyncSuccessIcon();
		DisableCommonSync(false);
		isSyncBefore = true;
		PlayerPrefs.SetInt("BragLevel", UserProfile.LastUnlokedLevel);
		// At the final level, the game counts as complete only if that level has a score. If the
		// level has no data at all, a default node is created for it.
		if (UserProfile.LastUnlokedLevel == UserProfile.TotalLevels)
		{
			LevelData lastLevel = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel,UserProfile.instance.GetCurrentRunningSpecialTheme());

			if (lastLevel != null)
			{
				if (lastLevel.LevelScore > 0)
				{
					PlayerPrefs.SetInt("gameComplete", UserProfile.TotalLevels);
					PlayerPrefs.SetInt("LastLevelComplete_" + UserProfile.TotalLevels + "", 1);
				}
			}
			else
			{
				UserProfile.instance.CreatenodeWithDefaultValue(UserProfile.LastUnlokedLevel,UserProfile.instance.GetCurrentRunningSpecialTheme());
			}
		}
		else
		{
			PlayerPrefs.SetInt("gameComplete", 0);
		}
		
		////Power ability related for the existing user
		if (UserProfile.LastUnlokedLevel > 25)
		{
			PlayerPrefs.SetInt("Power_12_Status", 1);
		}
		
		if (UserProfile.LastUnlokedLevel > 50)
		{
			PlayerPrefs.SetInt("Power_3_Status", 1);
		}
		
		if (UserProfile.LastUnlokedLevel > 36)
		{
			PlayerPrefs.SetInt("Power_4_Status", 1);
		}
		
		if (UserProfile.GetTotalInAppCount() > 0)
		{
			GetCurrentUserInapp();
		}
		
		if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
		{
			DebugLogs("UId: ", UserProfile.uniqueId);
		}
		
		if (isExtraCoinsAdded)
		{
			UpdateUserProfileCoins(false,null);
		}
		
		CheckForTournaments();
		
		CalledFirstTime = false;

		UserProfile.instance.CheckIfOtherGameInstalled(true);

		// UpdateUserProfileData runs only when the sync raised the last unlocked level above the
		// value captured at the start of CompareServerLevels.
		if (UserProfile.LastUnlokedLevel > lastUnlockedBeforeSync)
		{
			UpdateUserProfileData();
		}

		// The pref makes GetPreviousVersionInAppData run only once per install.
		if (PlayerPrefs.GetInt("FirstTimeDataFetched", 0) == 0)
		{
			PlayerPrefs.SetInt("FirstTimeDataFetched", 1);
			GetPreviousVersionInAppData();
		}
	}

	/// <summary>
	/// Each tournament type is started only when the last unlocked level is above its own Constants
	/// threshold, and the checks are independent, so several can start in one call.
	/// </summary>
	public void CheckForTournaments()
	{
		if (UserProfile.LastUnlokedLevel > Constants.GiftTournament_Minlevel)
		{
			// Gift event: if gifts were completed and no gift levels are stored, completion is
			// reported for the stored event id; otherwise the event details are fetched.
			if (PlayerPrefs.GetInt ("CompletedGifts", 0) > 0 && string.IsNullOrEmpty(PlayerPrefs.GetString ("GiftEventLevels", string.Empty)))
			{
				UpdateGiftEventCompleteUser (PlayerPrefs.GetString ("GiftEventId", "0"), true);
			} 
			else
			{
				GetEpisodeLevelEventDetails();
			}
		}

		if (UserProfile.LastUnlokedLevel > Constants.BlastTournament_Minlevel)
		{
			TournamentController.Instance.InitTournament();
		}

		if (UserProfile.LastUnlokedLevel > Constants.TrophyTournamentMinlevel)
		{
			GetTrophyTournamentDetails();
		}
		
		if (UserProfile.LastUnlokedLevel > Constants.LevelTournament_Minlevel)
		{
			// A stored completion flag makes the call report completion for the saved tournament
			// id instead of fetching new details.
			if (PlayerPrefs.GetInt("LevelTournamentCompleted", 0) == 1)
			{
				UpdateLevelTournamentCompleteUser(PlayerPrefs.GetString("LevelTournamentId", "0"), true);
			}
			else
			{
				GetLevelTournamentDetails ();
			}
		}
	}
	
	#endregion

	public void GA_InappUserType()
	{
	}

	#region Common method

	void StartGame()
    {

    }

	/// <summary>
	/// GroupBy keeps each level number once, in the order it first appears, so [3,1,3,2] becomes
	/// [3,1,2]. The upload then starts from the first batch.
	/// </summary>
	void UploadUserLevelData(List<int> lstserverLevelNo, List<LevelData> lstLocalData)
	{
		lstserverLevelNo = lstserverLevelNo.GroupBy(f => f).Select(z => z.FirstOrDefault()).ToList(); // remove duplicate entries
		UploadUserLevelDataHelper(lstserverLevelNo, lstLocalData, 0);
	}

	/// <summary>
	/// Uploads one batch of up to 25 levels starting at loopStart. DynamoDB BatchWriteItem accepts
	/// at most 25 requests per call. The next batch is sent only from the success callback, so 60
	/// levels go out as [0,25), [25,50) and [50,60) in turn, and the first failure ends the chain.
	/// </summary>
	void  UploadUserLevelDataHelper(List<int> lstserverLevelNo, List<LevelData> lstLocalData, int loopStart)
	{
		if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Local)
		{
			List<WriteRequest> lstData = new List<WriteRequest>();
			int loopEnd = 0;
			loopEnd = loopStart + 25;
			if (loopEnd > lstserverLevelNo.Count)
			{
				loopEnd = lstserverLevelNo.Count;
			}
			for (int i = loopStart; i < loopEnd; i++)
			{
				// Level numbers with no entry in lstLocalData are skipped, so a batch can hold
				// fewer than 25 items.
				int index = lstLocalData.FindIndex(f => f.LevelNo == lstserverLevelNo[i]);
				if (index > -1)
				{
					LevelData tempData = lstLocalData.FindAll(f => f.LevelNo == lstserverLevelNo[i]).FirstOrDefault();
					// Each item is a full row for the level table, keyed by the player's ids and
					// the level number. Numeric fields are sent as N attributes, which take the
					// number as a string, and text fields as S attributes.
					var document = new Dictionary<string, AttributeValue>();
					
					document.Add("Unique_Id", new AttributeValue { S = UserProfile.uniqueId }); // string dataType
					document.Add("FB_Id", new AttributeValue { S = FacebookHelper.instance.MeId });// string dataType
					document.Add("LevelNo", new AttributeValue { N = tempData.LevelNo.ToString() });// integer dataType
					document.Add("CompTime", new AttributeValue { S = string.IsNullOrEmpty(tempData.CompTime.ToString()) ? "0" : tempData.CompTime.ToString() });//string dataType
					document.Add("LevelScore", new AttributeValue { N = tempData.LevelScore.ToString() });// integer dataType
					document.Add("LevelStar", new AttributeValue { N = tempData.LevelStar.ToString() });// integer dataType
					document.Add("LevelType", new AttributeValue { S = string.IsNullOrEmpty(tempData.LevelType.ToString()) ? "0" : tempData.LevelType.ToString() });//string dataType
					document.Add("RemainingMoves", new AttributeValue { N = tempData.RemainingMoves.ToString() });// integer dataType
					document.Add("StartTime", new AttributeValue { S = string.IsNullOrEmpty(tempData.StartTime.ToString()) ? "0" : tempData.StartTime.ToString() });//string dataType
					document.Add("RemainingObjectives", new AttributeValue { S = string.IsNullOrEmpty(tempData.RemainingObjectives) ? "NA" : tempData.RemainingObjectives });//string dataType
					document.Add("TotalSpentCoin", new AttributeValue { N = tempData.TotalSpentCoin.ToString() });// integer dataType
					document.Add("InGamePowerUsed", new AttributeValue { N = tempData.InGamePowerUsed.ToString() });// integer dataType
					document.Add("BoostPowerUsed", new AttributeValue { N = tempData.BoostPowerUsed.ToString() });// integer dataType
					document.Add("TotalRescueCount", new AttributeValue { N = tempData.TotalRescueCount.ToString() });// integer dataType
					document.Add("TotalMultiRescueCount", new AttributeValue { N = tempData.TotalMultiRescueCount.ToString() });// integer dataType
					document.Add("MaxRescueCount", new AttributeValue { N = tempData.MaxRescueCount.ToString() });// integer dataType
					document.Add("TotalLevelRetry", new AttributeValue { N = tempData.TotalLevelRetry.ToString() });// integer dataType
					document.Add("ObjectiveType", new AttributeValue { S = string.IsNullOrEmpty(tempData.ObjectiveType.ToString()) ? "0" : tempData.ObjectiveType.ToString() });//string dataType
					
					document.Add("HammerPower", new AttributeValue { S = tempData.HammerPower });// string dataType
					document.Add("SwapPower", new AttributeValue { S = tempData.SwapPower });// string dataType
					document.Add("WrapPower", new AttributeValue { S = tempData.WrapPower });// string dataType
					document.Add("HVStripePower", new AttributeValue { S = tempData.HVStripePower });// string dataType
					document.Add("MovesPlusPower", new AttributeValue { S = tempData.MovesPlusPower });// string dataType
					document.Add("RainbowPower", new AttributeValue { S = tempData.RainbowPower });// string dataType
					
					document.Add("LifeRefillCoins", new AttributeValue { N = tempData.LifeRefillCoins.ToString() });// integer dataType
					document.Add("TotalCoins", new AttributeValue { N = tempData.TotalCoins.ToString() });// integer dataType
					document.Add("PurchaseCount", new AttributeValue { N = tempData.PurchaseCount.ToString() });// integer dataType
					document.Add("ShopOpenCount", new AttributeValue { N = tempData.ShopOpenCount.ToString() });// integer dataType
					document.Add("Status", new AttributeValue { N = tempData.Status.ToString() });// integer dataType

					// The time stamp comes from the server clock helper, not the device clock.
					document.Add("UpdatedDateTime", new AttributeValue { S = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")});// string dataType

					PutRequest putRequest = new PutRequest { Item = document };
					WriteRequest data = new WriteRequest { PutRequest = putRequest };
					lstData.Add(data);
				}
			}
			
			Dictionary<string, List<WriteRequest>> requestItems = new Dictionary<string, List<WriteRequest>>();
			requestItems.Add(UserLevelTableName, lstData);
			
			// Asynchronous write. Success with more level numbers left recurses with loopEnd as
			// the new start; a failure is only logged, and the remaining batches are not sent.
			_client.BatchWriteItemAsync(requestItems, delegate(AmazonServiceResult<BatchWriteItemRequest, BatchWriteItemResponse> result)
			  {
				if (result.Exception == null)
				{
					if (loopEnd < lstserverLevelNo.Count)
					{
						UploadUserLevelDataHelper(lstserverLevelNo, lstLocalData, loopEnd);
					}
				}
				else
				{
					DebugLogs("UploadUserLevelDataHelper", result.Exception.Message);
				}
			});
		}
		else
		{
			// While the user type is Local nothing is written. The coroutine rechecks the type and
			// retries this same batch only if the user is no longer Local.
			StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((IpAddressManager.GameUser type) =>
			{
				if (type != IpAddressManager.GameUser.Local)
					UploadUserLevelDataHelper(lstserverLevelNo, lstLocalData, loopStart);
			}));
		}
	}
	/// <summary>
	/// Saves one purchase record for the product id stored in prefs, through the DynamoDB
	/// object-persistence context. The callback gets Success or Exception; with no internet it gets
	/// Exception at once.
	/// </summary>
	public void InsertUserPurchaseData(bool updateProcessComplete = false, Action<RequestStatus> callback = null)
	{
		if (UserProfile.instance.isInternetAvailable())
		{
			if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Local)
			{
				string id = PlayerPrefs.GetString("productId", string.Empty);
				// The SKU data for the stored product id must exist, and its rewardtext must be an
				// integer, or int.Parse throws before anything is saved.
				SkuData skuData = InAppDataManager.instance.GetSkuDataForKey(id);
				UserPurchaseDetails purchasedata = new UserPurchaseDetails
				{
					CurrancyCode = InAppDataManager.instance.CurrancyCode,
					Order_Id = InAppDataManager.instance.OrderReceiptId,
					Unique_Id = UserProfile.uniqueId,
					PurchasedCoins = int.Parse(skuData.rewardtext),
					InAppType = skuData.inappdescription,
					Plateform = UserProfile.instance.PlatForm,
					PlayingDay = UserProfile.instance.GetPlayingDay(),
					ProcessComplete = 0,
					ProcessType = "0",
					PurchaseDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
					ShopOpenCount = UserProfile.GetShopOpenCount(),
					Verified = 1,
					price = string.IsNullOrEmpty(skuData.price.ToString()) ? "0" : skuData.price.ToString(),					
					LastUnlockedLevel = UserProfile.LastUnlokedLevel,
					Baseprice = skuData.baseprice.ToString(),
					UpdatedDateTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
					sku = skuData.sku
				};
				if (updateProcessComplete)
				{
					// Marks the purchase as already processed when the caller says so; otherwise
					// it is saved with 0.
					purchasedata.ProcessComplete = 1;
				}
				// FBLogin is 0 only when MeId equals that fixed id, and 1 otherwise.
				int temp = FacebookHelper.instance.MeId == "1111111" ? 0 : 1;
				purchasedata.FBLogin = temp;
				// The retry count comes from the last unlocked level in the current special theme,
				// or 0 when no data exists for it.
				LevelData lastPlayedLevelData = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel, UserProfile.instance.GetCurrentRunningSpecialTheme());
				if(lastPlayedLevelData != null )
				{
					purchasedata.LevelRetry = lastPlayedLevelData.TotalLevelRetry;
				}
				else
				{
					purchasedata.LevelRetry = 0;
				}
				// EventName is chosen in order of precedence: a running special theme, then a gift
				// level with time remaining, then a started blast tournament, and "Regular"
				// otherwise.
				if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
				{
					purchasedata.EventName = UserProfile.instance.GetCurrentRunningSpecialTheme();
				}
				else if(LevelGiftEventTimerController.Instance.RemainingTime > 0 && LevelGiftEventController.Instance.CheckIfGiftLevel(UserProfile.LastUnlokedLevel))
				{
					purchasedata.EventName = "Gift";
				}
				else if (TournamentController.Instance.isTournamentStarted)
				{
					purchasedata.EventName = "Blast";
				}else
				{
					purchasedata.EventName = "Regular";
				}

				// Asynchronous save. The callback runs when the write finishes, and a failure is
				// logged before Exception is reported.
				Context.SaveAsync(purchasedata, delegate(AmazonDynamoDBResult result)
				   {
					if (result.Exception != null)
					{
						DebugLogs("InsertUserPurchaseData", result.Exception.Message);
						if (callback != null)
							callback(RequestStatus.Exception);
					}else
					{
						if (callback != null)
							callback(RequestStatus.Success);
					}
				});
			}
			else
			{
				// The retry calls InsertUserPurchaseData with no arguments, so it runs with the
				// defaults: ProcessComplete stays 0 and the first caller's callback is never
				// invoked.
				StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((IpAddressManager.GameUser type) =>
				{
					if (type != IpAddressManager.GameUser.Local)
						InsertUserPurchaseData();
				}));
			}
		}
		else
		{
			if (callback != null)
				callback(RequestStatus.Exception);
		}
	}
	#endregion
}
