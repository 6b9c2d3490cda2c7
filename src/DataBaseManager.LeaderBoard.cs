/*
 * Finds leaderboard rivals and their level scores in DynamoDB for the player's level slot.
 * CheckExistingUserLastUnlockedLevel scans the profile table page by page for other players whose
 * LastUnlockedLevel reaches the slot's last level. It sorts them by that level into
 * ReferenceUserList and raises OnReferenceUserForLeaderBoardFetched. GetLevelScoreFronUID then
 * queries every user in FinalUserList for scores over this slot and the next, merging them into
 * LeaderBoardDetails. It raises OnUserLevelScoreFetched once each query has finished, whether it
 * succeeded or failed. The three flags keep a second fetch from starting while one is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.DynamoDBv2.Model;
using UnityEngine;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
    #region LeaderBoard

    /// <summary>
    /// Raised when the other players chosen as leaderboard rivals are in
    /// LeaderBoardManager_LC.ReferenceUserList.
    /// </summary>
    public static event Action OnReferenceUserForLeaderBoardFetched;

    /// <summary>
    /// Raised when the level scores of the rivals in LeaderBoardManager_LC.FinalUserList are in
    /// LeaderBoardManager_LC.LeaderBoardDetails.
    /// </summary>
    public static event Action OnUserLevelScoreFetched;

    /// <summary>
    /// A leaderboard fetch is running; LeaderBoardManager_LC clears these when it has written the
    /// fetched scores, so a new fetch can start.
    /// </summary>
    [HideInInspector]
    public bool doFetchDataForLeaderBoard, isFetchingDataOnLaunch, isFetchingDataOnLevelComplete;

    /// <summary>
    /// Reset at the start of each GetLevelScoreFronUID run and compared against that run's user
    /// count.
    /// </summary>
    int fetchedLeaderBoardUsersCounter;

    /// <summary>
    /// The player's 25-level slot (LeaderBoardManager_LC.levelSlotLimit): its first and last level.
    /// </summary>
    void GetLeaderBoardSlot(out int minLevel, out int maxLevel)
    {
        // A limit of zero or less falls back to 25, which also keeps the division below from being
        // by zero.
        int slotLimit = LeaderBoardManager_LC.Instance.levelSlotLimit > 0 ? LeaderBoardManager_LC.Instance.levelSlotLimit : 25;
        // Rounds the last unlocked level up to a multiple of the limit, counting level 0 as 1.
        // With limit 25 and level 37, (37+24)/25 = 2, so max is 50 and min is 26. With level 25,
        // max is 25 and min is 1.
        maxLevel = ((Mathf.Max(UserProfile.LastUnlokedLevel, 1) + slotLimit - 1) / slotLimit) * slotLimit;
        minLevel = maxLevel - (slotLimit - 1);
    }

    /// <summary>
    /// Looks for other players who have already unlocked every level of the player's slot, to be
    /// the rivals on its leaderboards, closest progress first.
    /// </summary>
    public void CheckExistingUserLastUnlockedLevel()
    {
        // Without sync or internet nothing is fetched, no flag is set and no event is raised.
        if (!Constants.AWSSync || !UserProfile.instance.isInternetAvailable())
        {
            return;
        }

        // Only one fetch at a time; a call during a running fetch is dropped, not queued.
        if (doFetchDataForLeaderBoard || isFetchingDataOnLaunch || isFetchingDataOnLevelComplete)
        {
            return;
        }

        // A device seen as Local is re-checked by a coroutine, and the fetch restarts only if the
        // check finds another user type.
        if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Local)
        {
            StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((obj) =>
            {
                if (obj != IpAddressManager.GameUser.Local)
                {
                    CheckExistingUserLastUnlockedLevel();
                }
            }));
            return;
        }

        // Set before the first scan so that calls made while pages are still arriving are turned
        // away.
        doFetchDataForLeaderBoard = true;
        LeaderBoardManager_LC.Instance.ReferenceUserList.Clear();

        int minLevel, maxLevel;
        GetLeaderBoardSlot(out minLevel, out maxLevel);
        // Rivals must have unlocked at least the slot's last level, so they can have scores for
        // all of its levels.
        CheckExistingUserLastUnlockedLevelHelper(null, maxLevel, new List<KeyValuePair<int, ReferenceUserClassForLeaderBoard>>());
    }

    void CheckExistingUserLastUnlockedLevelHelper(Dictionary<string, AttributeValue> lastKeyEvaluated, int slotLastLevel, List<KeyValuePair<int, ReferenceUserClassForLeaderBoard>> lstUsers)
    {
        // The filter is applied after DynamoDB reads a page, so a page can return no items and
        // still carry a LastEvaluatedKey; paging goes on regardless.
        var request = new ScanRequest
        {
            TableName = UserProfileTableName,
            ExclusiveStartKey = lastKeyEvaluated,
            FilterExpression = "#level >= :level",
            ProjectionExpression = "#id, #name, #avatar, #level",
            ExpressionAttributeNames = new Dictionary<string, string>
            {
                {"#id", "Unique_Id"},
                {"#name", "UserName"},
                {"#avatar", "AvatarId"},
                {"#level", "LastUnlockedLevel"}
            },
            ExpressionAttributeValues = new Dictionary<string, AttributeValue>
            {
                {":level", new AttributeValue {N = slotLastLevel.ToString()}}
            }
        };

        _client.ScanAsync(request, (result) =>
        {
            if (result.Exception != null)
            {
                doFetchDataForLeaderBoard = false;
                DebugLogs("CheckExistingUserLastUnlockedLevel", result.Exception.Message);
                return;
            }

            foreach (var item in result.Response.Items)
            {
                var user = new ReferenceUserClassForLeaderBoard();
                int lastUnlockedLevel = 0;
                foreach (var kvp in item)
                {
                    switch (kvp.Key)
                    {
                        case "Unique_Id": user.UniqueId = kvp.Value.S; break;
                        case "UserName": user.userName = kvp.Value.S; break;
                        // An unparsable number becomes 0.
                        case "AvatarId": user.avatarId = kvp.Value.N.TryParseInt(0); break;
                        case "LastUnlockedLevel": lastUnlockedLevel = kvp.Value.N.TryParseInt(0); break;
                    }
                }
                // Rows without an id and the player's own row are skipped.
                if (!string.IsNullOrEmpty(user.UniqueId) && user.UniqueId != UserProfile.uniqueId)
                {
                    lstUsers.Add(new KeyValuePair<int, ReferenceUserClassForLeaderBoard>(lastUnlockedLevel, user));
                }
            }

            lastKeyEvaluated = result.Response.LastEvaluatedKey;
            // Each further page recurses with the same list, so users from all pages add up before
            // sorting.
            if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
            {
                CheckExistingUserLastUnlockedLevelHelper(lastKeyEvaluated, slotLastLevel, lstUsers);
                return;
            }

            // Ascending by unlocked level puts the players nearest the slot first.
            foreach (var user in lstUsers.OrderBy(f => f.Key))
            {
                LeaderBoardManager_LC.Instance.ReferenceUserList.Add(user.Value);
            }

            // With no listener nothing else would continue the fetch, so the flag is cleared here.
            // With a listener it stays set for the listener to clear.
            if (OnReferenceUserForLeaderBoardFetched != null)
            {
                OnReferenceUserForLeaderBoardFetched();
            }
            else
            {
                doFetchDataForLeaderBoard = false;
            }
        });
    }

    /// <summary>
    /// Reads the scores of the rivals in LeaderBoardManager_LC.FinalUserList for the levels of the
    /// player's slot and the next one, into LeaderBoardManager_LC.LeaderBoardDetails.
    /// </summary>
    public void GetLevelScoreFronUID()
    {
        List<ReferenceUserClassForLeaderBoard> users = LeaderBoardManager_LC.Instance.FinalUserList;
        fetchedLeaderBoardUsersCounter = 0;

        // With no rivals or no internet the event is still raised, so whatever waits on it carries
        // on with the details as they are.
        if (users.Count == 0 || !UserProfile.instance.isInternetAvailable())
        {
            if (OnUserLevelScoreFetched != null)
            {
                OnUserLevelScoreFetched();
            }
            return;
        }

        int minLevel, maxLevel;
        GetLeaderBoardSlot(out minLevel, out maxLevel);
        // Widens the range to cover the next slot as well. For example, 26..50 becomes 26..75.
        maxLevel += maxLevel - minLevel + 1;

        // Iterates over a copy of FinalUserList and starts one query per user, each with its own
        // score dictionary. The user count is fixed now for the completion check.
        foreach (var user in users.ToList())
        {
            GetLevelScoreFronUIDHelper(null, user, minLevel, maxLevel, new Dictionary<int, int>(), users.Count);
        }
    }

    void GetLevelScoreFronUIDHelper(Dictionary<string, AttributeValue> lastKeyEvaluated, ReferenceUserClassForLeaderBoard user, int minLevel, int maxLevel, Dictionary<int, int> levelDetails, int totalUsers)
    {
        var request = new QueryRequest
        {
            TableName = UserLevelTableName,
            KeyConditionExpression = "Unique_Id = :v_id AND LevelNo BETWEEN :v_min AND :v_max",
            ProjectionExpression = "LevelNo, LevelScore",
            ExpressionAttributeValues = new Dictionary<string, AttributeValue>
            {
                {":v_id", new AttributeValue {S = user.UniqueId}},
                {":v_min", new AttributeValue {N = minLevel.ToString()}},
                {":v_max", new AttributeValue {N = maxLevel.ToString()}}
            },
            ExclusiveStartKey = lastKeyEvaluated
        };

        _client.QueryAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (var item in result.Response.Items)
                {
                    // A missing or unparsable LevelNo or LevelScore reads as 0, and the check
                    // below drops those entries.
                    int levelNo = item.ContainsKey("LevelNo") ? item["LevelNo"].N.TryParseInt(0) : 0;
                    int levelScore = item.ContainsKey("LevelScore") ? item["LevelScore"].N.TryParseInt(0) : 0;
                    if (levelNo > 0 && levelScore > 0)
                    {
                        levelDetails[levelNo] = levelScore;
                    }
                }

                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    // The return skips the counter, so a user is counted only after their last
                    // page.
                    GetLevelScoreFronUIDHelper(lastKeyEvaluated, user, minLevel, maxLevel, levelDetails, totalUsers);
                    return;
                }

                // A user with no positive scores in the range gets no leaderboard entry.
                if (levelDetails.Count > 0)
                {
                    // An existing entry is merged: fetched levels overwrite, levels not fetched
                    // are kept, and the name and avatar are refreshed.
                    LeaderBoard details = LeaderBoardManager_LC.LeaderBoardDetails.Find(o => o.uId == user.UniqueId);
                    if (details == null)
                    {
                        LeaderBoardManager_LC.LeaderBoardDetails.Add(new LeaderBoard(user.UniqueId, user.userName, levelDetails, user.avatarId));
                    }
                    else
                    {
                        foreach (var level in levelDetails)
                        {
                            details.levelDetails[level.Key] = level.Value;
                        }
                        details.userName = user.userName;
                        details.avatarId = user.avatarId;
                    }
                }
            }
            else
            {
                // A failed page drops that user's scores for this run, including those from
                // earlier pages.
                DebugLogs("GetLevelScoreFronUID", result.Exception.Message);
            }

            // Every rival counts once, answered or failed, so the scores are written in any case.
            fetchedLeaderBoardUsersCounter++;
            // Equality means the event fires once, on the reply that completes the count.
            if (fetchedLeaderBoardUsersCounter == totalUsers && OnUserLevelScoreFetched != null)
            {
                OnUserLevelScoreFetched();
            }
        });
    }

    #endregion
}
