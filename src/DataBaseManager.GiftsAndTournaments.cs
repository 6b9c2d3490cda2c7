/*
 * Reads and writes DynamoDB rows for gift events and level tournaments, and keeps per-player
 * tournament counters on the player's profile row. Scan results arrive as attribute maps, and the
 * Fill methods turn them into detail objects that join the in-memory lists only when their Id is
 * new. Each Update method sends one asynchronous UpdateItem request, guarded by the internet check
 * and Constants.AWSSync, and reports failures through DebugLogs. DebugLogs also re-checks the user
 * on signature errors and refreshes Cognito credentials on expired requests. The tournament
 * completion update goes on to push retry counters and can re-run the tournament lookup.
 */
using System;
using System.Collections.Generic;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using UnityEngine;
using AttributeValue = Amazon.DynamoDBv2.Model.AttributeValue;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
    public static bool allowTouch = true;

    #region Episode_Gift_Event

    /// <summary>
    /// Builds one EpisodeLevelEventDetails from a scanned row. Keys not named in the switch are
    /// ignored, and a key absent from the row leaves that property at its default. Numeric fields
    /// read the N string through TryParseInt or TryParseFloat, with the value in brackets as the
    /// argument. Text fields copy S as it is.
    /// </summary>
    public void FillEpisodeLevelEventData(Dictionary<string, AttributeValue> attributeList)
    {
        var item = new EpisodeLevelEventDetails();
        foreach (var pair in attributeList)
        {
            var attributeValue = pair.Value;

            switch (pair.Key)
            {
                case "Id":
                    item.Id = attributeValue.N.TryParseInt(1);
                    break;

                case "Duration":
                    item.Duration = attributeValue.N.TryParseFloat(48);
                    break;

                case "StartDate":
                    item.StartDate = attributeValue.S;
                    break;

                case "EndDate":
                    item.EndDate = attributeValue.S;
                    break;

                case "Level_CapLimit_1":
                    item.Level_CapLimit_1 = attributeValue.S;
                    break;

                case "Level_CapLimit_2":
                    item.Level_CapLimit_2 = attributeValue.S;
                    break;

                case "Level_CapLimit_3":
                    item.Level_CapLimit_3 = attributeValue.S;
                    break;

                case "Rewards":
                    item.Rewards = attributeValue.S;
                    break;

                case "TotalUsers":
                    item.TotalUsers = attributeValue.N.TryParseInt(1);
                    break;

                case "UserLimit":
                    item.UserLimit = attributeValue.N.TryParseInt(1);
                    break;
            }
        }

        // Deduplicates by Id, and the first item seen wins. A later row with an Id already in
        // lstEpisodeLevelEvents is dropped rather than merged, so repeated scans never refresh an
        // existing entry's values.
        var index = lstEpisodeLevelEvents.FindIndex(f => f.Id == item.Id);
        if (index == -1)
            lstEpisodeLevelEvents.Add(item);
    }

    public void UpdateGiftEventUserCount(int eventId)
    {
        // Skips the call when offline, when syncing is off, or when the Id is zero or negative, so
        // no request is built for an unset event.
        if (!UserProfile.instance.isInternetAvailable() || !Constants.AWSSync || eventId <= 0) return;

        // The SET expression reads the current TotalUsers and writes it back plus 1 in a single
        // server-side update. Two clients calling at the same time each add their own 1.
        var request = new UpdateItemRequest
        {
            TableName = "cc_gift_tournament_details",
            Key = new Dictionary<string, AttributeValue>
            {
                {"Id", new AttributeValue {N = eventId.ToString()}}
            },
            UpdateExpression = "SET #a = #a + :val",
            ExpressionAttributeNames = new Dictionary<string, string>
            {
                {"#a", "TotalUsers"}
            },
            ExpressionAttributeValues = new Dictionary<string, AttributeValue>
            {
                {":val", new AttributeValue {N = "1"}}
            }
        };

        _client.UpdateItemAsync(request, result =>
        {
            // Only failures are acted on. A successful increment needs no local follow-up.
            if (result.Exception != null)
            {
                DebugLogs("UpdateGiftEventUserCount", result.Exception.Message);
            }
            else
            {
            }
        });
    }

    /// <summary>
    /// Records that the player finished the gift event. The PlayerPrefs counter CompletedGifts
    /// chooses which per-tier attribute of the event row gets incremented.
    /// </summary>
    public void UpdateGiftEventCompleteUser(string eventId, bool doCheckForEvent = false)
    {
        // eventId arrives as a string and is sent unchanged as the key's N value. The
        // TryParseInt(0) check only lets through strings whose parsed value is above zero.
        if (!UserProfile.instance.isInternetAvailable() || !Constants.AWSSync || eventId.TryParseInt(0) <= 0) return;

        // ADD on a numeric attribute adds 1, or creates the attribute with value 1 if the row
        // lacks it. #a is left unset here and filled in by the branch below.
        var request = new UpdateItemRequest
        {
            TableName = "cc_gift_tournament_details",
            Key = new Dictionary<string, AttributeValue>
            {
                {"Id", new AttributeValue {N = eventId}}
            },
            UpdateExpression = "ADD #a :val",
            ExpressionAttributeValues = new Dictionary<string, AttributeValue>
            {
                {":val", new AttributeValue {N = "1"}}
            }
        };

        // A stored 3 maps to Gifts_3_Completed and a stored 2 maps to Gifts_2_Completed. Every
        // other value, including 0, 1 or anything above 3, falls through to Gifts_1_Completed.
        if (PlayerPrefs.GetInt("CompletedGifts", 0) == 3)
        {
            request.ExpressionAttributeNames = new Dictionary<string, string>
            {
                {"#a", "Gifts_3_Completed"}
            };
        }
        else if (PlayerPrefs.GetInt("CompletedGifts", 0) == 2)
        {
            request.ExpressionAttributeNames = new Dictionary<string, string>
            {
                {"#a", "Gifts_2_Completed"}
            };
        }
        else
        {
            request.ExpressionAttributeNames = new Dictionary<string, string>
            {
                {"#a", "Gifts_1_Completed"}
            };
        }

        _client.UpdateItemAsync(request, result =>
        {
            if (result.Exception != null)
            {
                DebugLogs("UpdateGiftEventCompleteUser", result.Exception.Message);
            }
            else
            {
                // The counter is reset only after the server confirms the write. A failed request
                // keeps the local count, so a later call reports the same tier again.
                PlayerPrefs.SetInt("CompletedGifts", 0);
                // On request, re-runs the episode event lookup once the completion is stored, so
                // the refreshed data follows the counted completion.
                if (doCheckForEvent)
                    GetEpisodeLevelEventDetails();
            }
        }
        );
    }

    /// <summary>
    /// Counts one press of the gift button on the event row. It uses the same guard and ADD pattern
    /// as the completion update.
    /// </summary>
    public void UpdateGiftButtonClick(string eventId)
    {
        if (!UserProfile.instance.isInternetAvailable() || !Constants.AWSSync || eventId.TryParseInt(0) <= 0) return;

        var request = new UpdateItemRequest
        {
            TableName = "cc_gift_tournament_details",
            Key = new Dictionary<string, AttributeValue>
            {
                {"Id", new AttributeValue {N = eventId}}
            },
            UpdateExpression = "ADD #a :val",
            ExpressionAttributeNames = new Dictionary<string, string>
            {
                {"#a", "GiftButtonClick"}
            },
            ExpressionAttributeValues = new Dictionary<string, AttributeValue>
            {
                {":val", new AttributeValue {N = "1"}}
            }
        };

        _client.UpdateItemAsync(request, result =>
        {
            if (result.Exception != null)
            {
                DebugLogs("UpdateGiftButtonClick", result.Exception.Message);
            }
            else
            {
            }
        });
    }

    #endregion

    #region Level_Tournament

    /// <summary>
    /// Starts a level tournament lookup unless a stored LevelTournamentStatus time is still in the
    /// future. The list is recreated before that check, so it is left empty even when the fetch is
    /// skipped.
    /// </summary>
    public void GetLevelTournamentDetails()
    {
        if (!Constants.AWSSync || !UserProfile.instance.isInternetAvailable()) return;

        lstLevelTournamentEvents = null;
        lstLevelTournamentEvents = new List<LevelTournamentDetails>();

        var isEmpty = true;
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("LevelTournamentStatus", string.Empty)))
        {
            // nextDay starts as the server time, but DateTime.TryParse always overwrites it. A
            // string that cannot be parsed gives DateTime.MinValue, which is never later than now,
            // so isEmpty stays true and the fetch still happens.
            var nextDay = Singleton<IpAddressManager>.Instance.GetCurrentServerTime();
            DateTime.TryParse(PlayerPrefs.GetString("LevelTournamentStatus", string.Empty), out nextDay);
            if (nextDay > Singleton<IpAddressManager>.Instance.GetCurrentServerTime())
            {
                isEmpty = false;
            }
        }

        // Taken together, this fetches when there is no stored status, when it cannot be parsed,
        // or when it is not after the current server time.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("LevelTournamentStatus", string.Empty)) || isEmpty)
        {
            DebugLogs("LevelTournamentStatus", " Fetching data");
            GetLevelTournamentDetailsHelper(null);
        }
    }

    /// <summary>
    /// Scans cc_level_tournament one page at a time. lastKeyEvaluated is null for the first page
    /// and the previous page's LastEvaluatedKey after that.
    /// </summary>
    public void GetLevelTournamentDetailsHelper(Dictionary<string, AttributeValue> lastKeyEvaluated)
    {
        // The time is formatted as fixed-width, zero-padded digits from year down to seconds. As a
        // result, DynamoDB's string comparison in the filter orders values by time, as long as the
        // stored StartDate and EndDate use the same format. The filter keeps rows that have
        // started and not yet ended.
        var request = new ScanRequest
        {
            TableName = "cc_level_tournament",
            ExpressionAttributeValues = new Dictionary<string, AttributeValue>
            {
                {":val", new AttributeValue {S = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")}}
            },
            FilterExpression = "StartDate <= :val AND EndDate > :val",
            ExclusiveStartKey = lastKeyEvaluated
        };

        // Each page is filtered after it is read, so a page can add no items and still return a
        // key for the next page. On an exception nothing is logged and paging stops.
        _client.ScanAsync(request, result =>
        {
            if (result.Exception == null)
            {
                foreach (var pair in result.Response.Items)
                {
                    FillLevelTournamentData(pair);
                }

                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                // Each recursive call builds a new request and so recomputes the current server
                // time for the filter.
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetLevelTournamentDetailsHelper(result.Response.LastEvaluatedKey);
                }
                else if (lstLevelTournamentEvents.Count == 1)
                {
                    // The chosen Id is stored before StartLevelTournament runs.
                    PlayerPrefs.SetString("LevelTournamentId", lstLevelTournamentEvents[0].Id.ToString());
                    Singleton<LevelTournamentManager>.Instance.StartLevelTournament(lstLevelTournamentEvents[0]);
                }
            }
        });
    }

    /// <summary>
    /// Works the same way as the episode Fill method but for LevelTournamentDetails. Rows with an
    /// Id already in lstLevelTournamentEvents are dropped, so a duplicate across scan pages is
    /// added once.
    /// </summary>
    public void FillLevelTournamentData(Dictionary<string, AttributeValue> attributeList)
    {
        var item = new LevelTournamentDetails();
        foreach (var pair in attributeList)
        {
            var attributeValue = pair.Value;

            switch (pair.Key)
            {
                case "Id":
                    item.Id = attributeValue.N.TryParseInt(1);
                    break;

                case "EventType":
                    item.EventType = attributeValue.S;
                    break;

                case "StartDate":
                    item.StartDate = attributeValue.S;
                    break;

                case "EndDate":
                    item.EndDate = attributeValue.S;
                    break;

                case "Rewards":
                    item.Rewards = attributeValue.S;
                    break;

                case "TotalUsers":
                    item.TotalUsers = attributeValue.N.TryParseInt(1);
                    break;

                case "UserLimit":
                    item.UserLimit = attributeValue.N.TryParseInt(1);
                    break;
            }
        }

        var index = lstLevelTournamentEvents.FindIndex(f => f.Id == item.Id);
        if (index == -1)
            lstLevelTournamentEvents.Add(item);
    }

    /// <summary>
    /// Delegates to AddTournamentUser. The method name is passed along so failures are logged under
    /// it.
    /// </summary>
    public void UpdateLevelTournamentUserCount(int eventId)
    {
        AddTournamentUser("cc_level_tournament", eventId, "UpdateLevelTournamentUserCount");
    }

    /// <summary>
    /// Counts one more player in the event row eventId of tableName (ADD creates TotalUsers at 1).
    /// </summary>
    void AddTournamentUser(string tableName, int eventId, string caller)
    {
        // The same guard as the other event updates: offline, syncing off, or an Id of zero or
        // less skips the request.
        if (!UserProfile.instance.isInternetAvailable() || !Constants.AWSSync || eventId <= 0) return;

        var request = new UpdateItemRequest
        {
            TableName = tableName,
            Key = new Dictionary<string, AttributeValue>
            {
                {"Id", new AttributeValue {N = eventId.ToString()}}
            },
            UpdateExpression = "ADD #a :val",
            ExpressionAttributeNames = new Dictionary<string, string>
            {
                {"#a", "TotalUsers"}
            },
            ExpressionAttributeValues = new Dictionary<string, AttributeValue>
            {
                {":val", new AttributeValue {N = "1"}}
            }
        };

        _client.UpdateItemAsync(request, result =>
        {
            if (result.Exception != null)
            {
                // caller labels the log entry, so each public wrapper shows up under its own name.
                DebugLogs(caller, result.Exception.Message);
            }
            else
            {
            }
        });
    }

    /// <summary>
    /// Marks the level tournament as completed for this player by adding 1 to Total_Completed on
    /// the event row. Follow-up work runs only after the write succeeds.
    /// </summary>
    public void UpdateLevelTournamentCompleteUser(string eventId, bool doCheckForEvent = false)
    {
        if (!UserProfile.instance.isInternetAvailable() || !Constants.AWSSync || eventId.TryParseInt(0) <= 0) return;

        var request = new UpdateItemRequest
        {
            TableName = "cc_level_tournament",
            Key = new Dictionary<string, AttributeValue>
            {
                {"Id", new AttributeValue {N = eventId}}
            },
            UpdateExpression = "ADD #a :val",
            ExpressionAttributeValues = new Dictionary<string, AttributeValue>
            {
                {":val", new AttributeValue {N = "1"}}
            },
            ExpressionAttributeNames = new Dictionary<string, string>
            {
                {"#a", "Total_Completed"}
            }
        };

        _client.UpdateItemAsync(request, result =>
        {
            if (result.Exception != null)
            {
                DebugLogs("UpdateLevelTournamentCompleteUser", result.Exception.Message);
            }
            else
            {
                DebugLogs("UpdateLevelTournamentCompleteUser Complated : doCheckForEvent", doCheckForEvent + string.Empty);
                // The local completion flag is cleared only on success. After a failure it stays
                // set.
                PlayerPrefs.SetInt("LevelTournamentCompleted", 0);
                // Both retry requests are built synchronously here, so each reads
                // TournamentRetries before the reset in UpdateUserTournamentTotalRetries' callback
                // can run. Both therefore send the same count.
                UpdateUserTournamentRetries();
                UpdateUserTournamentTotalRetries();
                // The optional refresh calls GetLevelTournamentDetails, which still skips the scan
                // while the stored LevelTournamentStatus time lies in the future.
                if (doCheckForEvent)
                    GetLevelTournamentDetails();
            }
        }
        );
    }

    /// <summary>
    /// Counts one press of the tournament button on the event row, using the same guard and ADD
    /// pattern as the other counters.
    /// </summary>
    public void UpdateLevelTournamenrtButtonClick(string eventId)
    {
        if (!UserProfile.instance.isInternetAvailable() || !Constants.AWSSync || eventId.TryParseInt(0) <= 0) return;

        var request = new UpdateItemRequest
        {
            TableName = "cc_level_tournament",
            Key = new Dictionary<string, AttributeValue>
            {
                {"Id", new AttributeValue {N = eventId}}
            },
            UpdateExpression = "ADD #a :val",
            ExpressionAttributeNames = new Dictionary<string, string>
            {
                {"#a", "TournamentButtonClick"}
            },
            ExpressionAttributeValues = new Dictionary<string, AttributeValue>
            {
                {":val", new AttributeValue {N = "1"}}
            }
        };

        _client.UpdateItemAsync(request, result =>
        {
            if (result.Exception != null)
            {
                DebugLogs("UpdateLevelTournamenrtButtonClick", result.Exception.Message);
            }
            else
            {
            }
        });
    }

    #endregion

    /// <summary>
    /// Adds 1 to the attribute named by tournamentType on this player's cc_userprofile row, keyed
    /// by UserProfile.uniqueId. Any string passed in becomes the attribute name, and ADD creates it
    /// at 1 the first time.
    /// </summary>
    public void UpdateUserTournamentCount(string tournamentType)
    {
        if (!UserProfile.instance.isInternetAvailable() || !Constants.AWSSync) return;

        var request = new UpdateItemRequest
        {
            TableName = "cc_userprofile",
            Key = new Dictionary<string, AttributeValue>
            {
                {"Unique_Id", new AttributeValue {S = UserProfile.uniqueId}}
            },
            UpdateExpression = "ADD #a :val",
            ExpressionAttributeNames = new Dictionary<string, string>
            {
                {"#a", tournamentType}
            },
            ExpressionAttributeValues = new Dictionary<string, AttributeValue>
            {
                {":val", new AttributeValue {N = "1"}}
            }
        };

        _client.UpdateItemAsync(request, result =>
        {
            if (result.Exception != null)
            {
                DebugLogs("UpdateUserTournamentCount", result.Exception.Message);
            }
            else
            {
            }
        });
    }

    /// <summary>
    /// SET replaces Level_5_Tournament_Retries with the retry count stored locally. For example, a
    /// stored 4 overwrites whatever the row held with 4. This call does not reset the local value.
    /// </summary>
    public void UpdateUserTournamentRetries()
    {
        if (!UserProfile.instance.isInternetAvailable() || !Constants.AWSSync) return;

        var request = new UpdateItemRequest
        {
            TableName = "cc_userprofile",
            Key = new Dictionary<string, AttributeValue>
            {
                {"Unique_Id", new AttributeValue {S = UserProfile.uniqueId}}
            },
            UpdateExpression = "SET #a = :val",
            ExpressionAttributeNames = new Dictionary<string, string>
            {
                {"#a", "Level_5_Tournament_Retries"}
            },
            ExpressionAttributeValues = new Dictionary<string, AttributeValue>
            {
                {":val", new AttributeValue {N = PlayerPrefs.GetInt("TournamentRetries", 0).ToString()}}
            }
        };

        _client.UpdateItemAsync(request, result =>
        {
            if (result.Exception != null)
            {
                DebugLogs("UpdateUserTournamentRetries", result.Exception.Message);
            }
            else
            {
            }
        });
    }

    /// <summary>
    /// ADD accumulates the local retry count into Level_5_Tournament_Total_Retries. For example, a
    /// total of 10 plus a stored 4 gives 14. A count of 0 leaves the total unchanged.
    /// </summary>
    public void UpdateUserTournamentTotalRetries()
    {
        if (!UserProfile.instance.isInternetAvailable() || !Constants.AWSSync) return;

        var request = new UpdateItemRequest
        {
            TableName = "cc_userprofile",
            Key = new Dictionary<string, AttributeValue>
            {
                {"Unique_Id", new AttributeValue {S = UserProfile.uniqueId}}
            },
            UpdateExpression = "ADD #a :val",
            ExpressionAttributeNames = new Dictionary<string, string>
            {
                {"#a", "Level_5_Tournament_Total_Retries"}
            },
            ExpressionAttributeValues = new Dictionary<string, AttributeValue>
            {
                {":val", new AttributeValue {N = PlayerPrefs.GetInt("TournamentRetries", 0).ToString()}}
            }
        };

        _client.UpdateItemAsync(request, result =>
        {
            if (result.Exception != null)
            {
                DebugLogs("UpdateUserTournamentTotalRetries", result.Exception.Message);
            }
            else
            {
                // The local count is reset only after the total has been written, so a failed
                // request keeps the retries for a later attempt.
                PlayerPrefs.SetInt("TournamentRetries", 0);
            }
        });
    }

    /// <summary>
    /// Turns entries of the form Type_Count into RewardDetails, keeping the input order. For "X_50"
    /// the first part must exactly match a GameRewardType member name, or Enum.Parse throws. The
    /// second part goes through TryParseInt(1), and parts after the second are ignored. An entry
    /// without an underscore throws on the [1] index.
    /// </summary>
    public List<RewardDetails> GetRewardsList(string[] rewards)
    {
        var currentRewards = new List<RewardDetails>();
        foreach (var reward in rewards)
        {
            currentRewards.Add(new RewardDetails((GameRewardType) Enum.Parse(typeof(GameRewardType), reward.Split('_')[0]), reward.Split('_')[1].TryParseInt(1)));
        }

        return currentRewards;
    }

    /// <summary>
    /// Logs only for non-Live user types. For all users it also reacts to two error texts, matched
    /// in lower case, and only while online.
    /// </summary>
    public void DebugLogs(string functionName, string message = null)
    {
        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
        {
            Debug.Log("Christmas Cookie " + functionName + string.Empty + message);
        }

        // A message mentioning a signature starts IpAddressManager's CheckForLocalUser coroutine
        // with a null argument.
        if (message != null && message.ToLower().Contains("signature") && UserProfile.instance.isInternetAvailable())
        {
            StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser(null));
        }

        // Clear AWS credentials if credential token is expired
        if (message != null && message.ToLower().Contains("request is expired") && UserProfile.instance.isInternetAvailable())
        {
            // The identity pool and region are chosen by user type: non-Live uses USEast1 and Live
            // uses USWest2.
            var credentials = new CognitoAWSCredentials(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live ? "YOUR_DEV_IDENTITY_POOL_ID" : "YOUR_LIVE_IDENTITY_POOL_ID", //AWS IdentityPoolId
                Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live ? Amazon.RegionEndpoint.USEast1 : Amazon.RegionEndpoint.USWest2);  // Region

            // Clearing first makes GetCredentialsAsync request new credentials instead of
            // returning cached ones.
            credentials.ClearCredentials();
            credentials.GetCredentialsAsync(result =>
            {
                if (result.Exception == null)
                {
                    // This recursive log message contains neither trigger phrase, so it cannot
                    // start another refresh.
                    DebugLogs("AmazonCognitoIdentityResult", "Credentials are refreshed");
                }
            });
        }
    }
}
