/*
 * Declares the enums nested in the DataBaseManager partial class: request stages, a request
 * status, a long list of named constants with Amazon and Samsung variants of the AvgRetry entries,
 * and level load conditions.
 */
using System;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.Runtime;
using UnityEngine;
using Newtonsoft.Json.Linq;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
    #region Class Members
    /// <summary>
    /// Values run from Sending = 0 to NotDefined = 5 in declaration order, so reordering members
    /// changes any value cast to or from int.
    /// </summary>
    public enum RequestStages
    {
        Sending,
        Updating,
        Cancelled,
        Successful,
        Exception,
        NotDefined
    };

    /// <summary>
    /// Numbering starts at 1, so default(RequestStatus) is 0 and matches no named member; Exception
    /// is 2.
    /// </summary>
    public enum RequestStatus
    {
        Success = 1,
        Exception
    };

    /// <summary>
    /// Members take implicit values from 0, e.g. Google_Update_Version = 0 and LimitedOfferCapLimit
    /// = 35; inserting a member mid-list shifts every later value.
    /// </summary>
    public enum FBConstants
    {
        Google_Update_Version,
        Amazon_Update_Version,
        Samsung_Update_Version,
        IOS_Update_Version,
        BigBanner_Name,
        SmallBanner_Name,
        Ads_Min_Last_Unlocked_Level,
        AvgRetry_LevelUpto_20,
        AvgRetry_LevelUpto_30,
        AvgRetry_LevelUpto_40,
        AvgRetry_LevelUpto_60,
        AvgRetry_LevelUpto_80,
        AvgRetry_LevelUpto_100,
        AvgRetry_LevelUpto_120,
        AvgRetry_LevelUpto_140,
        AvgRetry_LevelUpto_160,
        AvgRetry_LevelUpto_180,
        AvgRetry_AlternateLevel,
        Session_Duration,
        Star_1_Reward_Range,
        Star_2_Reward_Range,
        Star_3_Reward_Range,
        Check_Level_Difficulty,
        Level_20_to_25_Avg_Objective,
        Level_26_to_35_Avg_Objective,
        Level_36_to_50_Avg_Objective,
        LevelUpto_20_SPL_Video_Watch_Count,
        LevelUpto_40_SPL_Video_Watch_Count,
        LevelUpto_60_SPL_Video_Watch_Count,
        LevelUpto_80_SPL_Video_Watch_Count,
        LevelUpto_100_SPL_Video_Watch_Count,
        LevelUpto_120_SPL_Video_Watch_Count,
        LevelUpto_140_SPL_Video_Watch_Count,
        LevelUpto_160_SPL_Video_Watch_Count,
        LevelUpto_180_SPL_Video_Watch_Count,
        LimitedOfferCapLimit,

        /// <summary>
        /// Each Amazon member sits a fixed 29 above its unsuffixed AvgRetry_LevelUpto counterpart
        /// (AvgRetry_LevelUpto_20 = 7, AvgRetry_LevelUpto_20_Amazon = 36); AvgRetry_AlternateLevel
        /// has no platform variant.
        /// </summary>
        AvgRetry_LevelUpto_20_Amazon,
        AvgRetry_LevelUpto_30_Amazon,
        AvgRetry_LevelUpto_40_Amazon,
        AvgRetry_LevelUpto_60_Amazon,
        AvgRetry_LevelUpto_80_Amazon,
        AvgRetry_LevelUpto_100_Amazon,
        AvgRetry_LevelUpto_120_Amazon,
        AvgRetry_LevelUpto_140_Amazon,
        AvgRetry_LevelUpto_160_Amazon,
        AvgRetry_LevelUpto_180_Amazon,

        /// <summary>
        /// Samsung members sit 39 above their unsuffixed counterparts, e.g.
        /// AvgRetry_LevelUpto_20_Samsung = 46, ending at 55.
        /// </summary>
        AvgRetry_LevelUpto_20_Samsung,
        AvgRetry_LevelUpto_30_Samsung,
        AvgRetry_LevelUpto_40_Samsung,
        AvgRetry_LevelUpto_60_Samsung,
        AvgRetry_LevelUpto_80_Samsung,
        AvgRetry_LevelUpto_100_Samsung,
        AvgRetry_LevelUpto_120_Samsung,
        AvgRetry_LevelUpto_140_Samsung,
        AvgRetry_LevelUpto_160_Samsung,
        AvgRetry_LevelUpto_180_Samsung
    };

    /// <summary>
    /// The explicit start at 1 gives Paying_Level_LQ_50 = 1 through Non_Paying_Level_Retry_GQ_70 =
    /// 4, so 0 is not a named value.
    /// </summary>
    public enum LevelLoadCondition
    {
        Paying_Level_LQ_50 = 1,
        Level_23,
        Non_Paying_Level_GT_50,
        Non_Paying_Level_Retry_GQ_70
    };
    #endregion
}
