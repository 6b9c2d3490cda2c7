using System;
using System.Collections.Generic;
using System.Linq;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using UnityEngine;

/// <summary>
/// The blast tournament: the tournament running now (cc_tournaments), the player's slot in it
/// (cc_tournament_slots: score, end time, slot number), the player's rank among the players of
/// that slot, and which tournament popup the map owes the player (start, closed, winner).
/// </summary>
public class TournamentController : Singleton<TournamentController>
{
	public enum TournamentScreen
	{
		Open,
		Close,
		Win
	}

	/// <summary>True when a tournament is running for the player, false when there is none or it is over.</summary>
	public static event Action<bool> OnTournamentDataFetched;
	public static event Action<TournamentScreen> OnTournamentScreenStatus;
	public static event Action OnTournamentRankUpdate;
	public static event Action OnTournamentScoreUpdate;

	public BlastTournamentDetails CurrentTournament;
	public BlastTournamentSlotDetails PlayerSlot;

	public int UserRank;
	public int TournamentTotalScore;

	/// <summary>A tournament is running now.</summary>
	public bool isTournamentAvailable;
	/// <summary>The player has a slot in it and the slot's time is not over.</summary>
	public bool isTournamentStarted;
	/// <summary>The player's slot time is over.</summary>
	public bool isTournamentCompleted;
	public bool doShowStartScreen, doShowCloseScreen, doShowRewardScreen;
	/// <summary>The reward or closed popup is pending; the map clears it when it shows one.</summary>
	public bool isRewardpopupViewed;

	/// <summary>Places of a slot that win a reward when the tournament closes.</summary>
	public int RewardedRanks = 3;

	IAmazonDynamoDB client;

	/// <summary>
	/// The same tables DataBaseManager reaches: Live players' in us-west-2, every other player's in
	/// us-west-1.
	/// </summary>
	IAmazonDynamoDB Client
	{
		get
		{
			if (client == null)
			{
				if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
				{
					client = new AmazonDynamoDBClient(new CognitoAWSCredentials("us-east-1:YOUR_STAGING_IDENTITY_POOL_ID", RegionEndpoint.USEast1), RegionEndpoint.USWest1);
				}
				else
				{
					client = new AmazonDynamoDBClient(new CognitoAWSCredentials("us-west-2:YOUR_LIVE_IDENTITY_POOL_ID", RegionEndpoint.USWest2), RegionEndpoint.USWest2);
				}
			}
			return client;
		}
	}

	/// <summary>
	/// Looks for the tournament running now and the player's slot in it.
	/// </summary>
	public void InitTournament()
	{
		if (!Constants.AWSSync || !UserProfile.instance.isInternetAvailable())
		{
			return;
		}

		FindRunningTournament(null);
	}

	void FindRunningTournament(Dictionary<string, AttributeValue> lastKeyEvaluated)
	{
		var request = new ScanRequest
		{
			TableName = "cc_tournaments",
			ExpressionAttributeValues = new Dictionary<string, AttributeValue>
			{
				{":val", new AttributeValue {S = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")}}
			},
			FilterExpression = "StartDate <= :val AND EndDate > :val",
			ExclusiveStartKey = lastKeyEvaluated
		};

		Client.ScanAsync(request, result =>
		{
			if (result.Exception != null)
			{
				Debug.Log("TournamentController InitTournament " + result.Exception.Message);
				return;
			}

			if (result.Response.Items.Count > 0)
			{
				OnTournamentFound(ReadTournament(result.Response.Items[0]));
			}
			else if (result.Response.LastEvaluatedKey != null && result.Response.LastEvaluatedKey.Count > 0)
			{
				FindRunningTournament(result.Response.LastEvaluatedKey);
			}
			else
			{
				CurrentTournament = null;
				isTournamentAvailable = false;
				isTournamentStarted = false;
				Singleton<TournamentTimerController>.Instance.StopTimer();
				RaiseDataFetched(false);
			}
		});
	}

	static BlastTournamentDetails ReadTournament(Dictionary<string, AttributeValue> item)
	{
		var details = new BlastTournamentDetails();
		foreach (var pair in item)
		{
			switch (pair.Key)
			{
				case "Tournament_Id": details.Tournament_Id = pair.Value.S ?? pair.Value.N; break;
				case "StartDate": details.StartDate = pair.Value.S; break;
				case "EndDate": details.EndDate = pair.Value.S; break;
				case "SloatStartTime": details.SloatStartTime = pair.Value.S; break;
				case "Duration": details.Duration = pair.Value.S ?? pair.Value.N; break;
				case "UserCount": details.UserCount = pair.Value.N.TryParseInt(0); break;
				case "UserLimit": details.UserLimit = pair.Value.N.TryParseInt(0); break;
				case "SloatLimit": details.SloatLimit = pair.Value.N.TryParseInt(0); break;
			}
		}
		return details;
	}

	void OnTournamentFound(BlastTournamentDetails details)
	{
		CurrentTournament = details;
		isTournamentAvailable = true;

		Singleton<DataBaseManager>.Instance.Context.LoadAsync<BlastTournamentSlotDetails>(UserProfile.uniqueId, details.Tournament_Id, result =>
		{
			if (result.Exception != null)
			{
				Debug.Log("TournamentController slot " + result.Exception.Message);
				return;
			}

			PlayerSlot = result.Result;
			DateTime now = Singleton<IpAddressManager>.Instance.GetCurrentServerTime();

			if (PlayerSlot == null)
			{
				// Not joined yet: the tournament runs until its end date and the map offers it.
				DateTime endTime;
				if (!DateTime.TryParse(details.EndDate, out endTime) || endTime <= now)
				{
					isTournamentAvailable = false;
					RaiseDataFetched(false);
					return;
				}
				isTournamentStarted = false;
				isTournamentCompleted = false;
				TournamentTotalScore = 0;
				doShowStartScreen = true;
				Singleton<TournamentTimerController>.Instance.TournamentRemainingTime = (endTime - now).TotalSeconds;
				Singleton<TournamentTimerController>.Instance.StartTimer();
				RaiseDataFetched(true);
				RaiseScreenStatus(TournamentScreen.Open);
				return;
			}

			TournamentTotalScore = PlayerSlot.Score;
			if (OnTournamentScoreUpdate != null)
			{
				OnTournamentScoreUpdate();
			}

			DateTime slotEnd;
			if (!DateTime.TryParse(PlayerSlot.EndTime, out slotEnd))
			{
				DateTime.TryParse(details.EndDate, out slotEnd);
			}

			UpdateRank(() =>
			{
				if (slotEnd > now)
				{
					isTournamentStarted = true;
					isTournamentCompleted = false;
					doShowStartScreen = false;
					Singleton<TournamentTimerController>.Instance.TournamentRemainingTime = (slotEnd - now).TotalSeconds;
					Singleton<TournamentTimerController>.Instance.StartTimer();
					RaiseDataFetched(true);
				}
				else
				{
					OnTournamentTimeOver();
				}
			});
		});
	}

	/// <summary>
	/// The player's place among the players of the same slot: 1 + the number of higher scores.
	/// </summary>
	void UpdateRank(Action done)
	{
		var scores = new List<int>();
		UpdateRankHelper(null, scores, done);
	}

	void UpdateRankHelper(Dictionary<string, AttributeValue> lastKeyEvaluated, List<int> scores, Action done)
	{
		var request = new ScanRequest
		{
			TableName = "cc_tournament_slots",
			FilterExpression = "Tournament_Id = :id AND SlotNo = :slot",
			ExpressionAttributeValues = new Dictionary<string, AttributeValue>
			{
				{":id", new AttributeValue {S = PlayerSlot.Tournament_Id}},
				{":slot", new AttributeValue {N = PlayerSlot.SlotNo.ToString()}}
			},
			ExclusiveStartKey = lastKeyEvaluated
		};

		Client.ScanAsync(request, result =>
		{
			if (result.Exception == null)
			{
				foreach (var item in result.Response.Items)
				{
					if (item.ContainsKey("Unique_Id") && item["Unique_Id"].S != PlayerSlot.Unique_Id)
					{
						scores.Add(item.ContainsKey("Score") ? item["Score"].N.TryParseInt(0) : 0);
					}
				}

				if (result.Response.LastEvaluatedKey != null && result.Response.LastEvaluatedKey.Count > 0)
				{
					UpdateRankHelper(result.Response.LastEvaluatedKey, scores, done);
					return;
				}

				UserRank = 1 + scores.Count(o => o > TournamentTotalScore);
				if (OnTournamentRankUpdate != null)
				{
					OnTournamentRankUpdate();
				}
			}
			else
			{
				Debug.Log("TournamentController rank " + result.Exception.Message);
			}

			done();
		});
	}

	/// <summary>
	/// The player's tournament time is over: a place within RewardedRanks of a joined, unclaimed
	/// slot owes the winner popup, anything else the closed popup.
	/// </summary>
	public void OnTournamentTimeOver()
	{
		bool wasRunning = isTournamentStarted || isTournamentAvailable;
		isTournamentStarted = false;
		doShowStartScreen = false;
		Singleton<TournamentTimerController>.Instance.StopTimer();

		if (PlayerSlot != null)
		{
			isTournamentCompleted = true;
			if (PlayerSlot.isClaim == 0 && UserRank > 0 && UserRank <= RewardedRanks)
			{
				doShowRewardScreen = true;
				isRewardpopupViewed = true;
				RaiseScreenStatus(TournamentScreen.Win);
			}
			else
			{
				doShowCloseScreen = true;
				isRewardpopupViewed = true;
				RaiseScreenStatus(TournamentScreen.Close);
			}
		}

		isTournamentAvailable = false;
		if (wasRunning)
		{
			RaiseDataFetched(false);
		}
	}

	void RaiseDataFetched(bool status)
	{
		if (OnTournamentDataFetched != null)
		{
			OnTournamentDataFetched(status);
		}
	}

	void RaiseScreenStatus(TournamentScreen screen)
	{
		if (OnTournamentScreenStatus != null)
		{
			OnTournamentScreenStatus(screen);
		}
	}
}
