/*
 * Fetches Firebase Remote Config once Firebase is ready and copies the values into public fields
 * read by the ad, tournament, spin and offer code. The fields start with built-in values. After a
 * successful fetch the values are activated, the key list is cached, and InitializeAdFrequency
 * overwrites each field, using a fallback literal when a key is absent. Tournament minimum levels
 * are also pushed into Constants, and FirebaseController is then told the service is ready; a
 * failed or pending fetch leaves everything at its starting value.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using Firebase.RemoteConfig;
using System.Threading.Tasks;

public class RemoteConfig : MonoBehaviour {
    /// <summary>
    /// Becomes true only after a successful fetch has filled remoteConfigKeys and the fields.
    /// </summary>
    [HideInInspector] public bool isServiceReady = false;
    /// <summary>
    /// Cache expiration passed to FetchAsync, so values fetched within the last 12 hours are reused
    /// instead of contacting the server.
    /// </summary>
    TimeSpan dataRefreshTimeSpan = new TimeSpan (12, 0, 0);
    /// <summary>
    /// A snapshot of the keys taken after activation. The getters treat any key missing from it as
    /// absent, so before a successful fetch every getter returns its default.
    /// </summary>
    List<string> remoteConfigKeys = new List<string> ();
    [HideInInspector] public int life_ads_per_session = 3;
    [HideInInspector] public int boost_ads_per_session = 3;
    [HideInInspector] public int rescue_ads_per_session = 4;
    [HideInInspector] public int video_ads_cap_level = 10;
    /// <summary>
    /// Kept as raw comma-separated text; inter_ads_fix_levels holds the parsed list.
    /// </summary>
    [HideInInspector] public string fix_inter_ads_levels = "8,13";
    [HideInInspector] public int inter_ads_cap_level = 12;
    [HideInInspector] public int inter_ads_interval = 3;
    [HideInInspector] public int inter_ads_retry_count = 4;
    [HideInInspector] public int inter_ads_paying_days_interval = 3;
    [HideInInspector] public int minlevel_trophy = 20;
    [HideInInspector] public int minlevel_blast = 30;
    [HideInInspector] public int minlevel_blast_gameon = 30;
    [HideInInspector] public int minlevel_gift = 15;
    [HideInInspector] public int minlevel_leveltournament = 30;
    [HideInInspector] public int spin_timer = 48;
    [HideInInspector] public int spin_purchase_coin = 10;
    [HideInInspector] public int startupoffer_level = 11;
    [HideInInspector] public bool isstartuopfferenable = true;
    [HideInInspector] public string spotad_icon_popupcolor = "yellow";
    [HideInInspector]
    public List<int> inter_ads_fix_levels = new List<int> () {
        8,
        13
    };

    [HideInInspector]
    public bool isshow_puzzle_clash = true;
    [HideInInspector]
    public int puzzle_clash_ads_interval = 5;
    [HideInInspector]
    public bool ispuzzle_clash_pre_register = true;
    [HideInInspector]
    public int currentholidaysalecount = 10;

    /// <summary>
    /// Raw text behind lstpuzzle_clash_ads_fix_session, refreshed from the "puzzle_clash_ads_fix"
    /// key.
    /// </summary>
    string puzzle_clash_ads_fix_session = "2,3,5";
    [HideInInspector]
    public List<int> lstpuzzle_clash_ads_fix_session = new List<int> () {
        2,
        3,
        5
    };

    string puzzle_clash_ads_fix_level = "4";
    [HideInInspector]
    public List<int> lstpuzzle_clash_ads_fix_level = new List<int> () {
        4
    };
    
    private void OnEnable () {
        // Reset on every enable, before any fetched value can replace it.
        isshow_puzzle_clash = true;
        FirebaseController.OnFirebaseInitializedEvent += OnFirebaseInitialized;
    }

    private void OnDisable () {
        FirebaseController.OnFirebaseInitializedEvent -= OnFirebaseInitialized;
    }

    private void OnFirebaseInitialized () {
        InitializeFirebaseRemoteConfig ();
    }

    private void InitializeFirebaseRemoteConfig () {
        System.Collections.Generic.Dictionary<string, object> defaults = new System.Collections.Generic.Dictionary<string, object> ();
        // The only in-app default registered with Remote Config; every other field relies on the
        // fallbacks in InitializeAdFrequency.
        defaults.Add ("spotad_banner_selection", "BP_1,CC_1,ICP_1,FCB_1,GP_1,BS_1");
        FirebaseRemoteConfig.SetDefaults (defaults);
        FetchDataAsync ();
    }

    public Task FetchDataAsync () {
        // The continuation runs whatever the outcome, and FetchComplete decides what to do from
        // FirebaseRemoteConfig.Info rather than from the task.
        Task fetchTask = FirebaseRemoteConfig.FetchAsync (dataRefreshTimeSpan);
        return fetchTask.ContinueWith (FetchComplete);
    }

    private void FetchComplete (Task fetchTask) {
        var info = FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus) {
            case LastFetchStatus.Success:
                // Activation must come before FetchAllKeys so that the keys and values read are
                // the fetched ones. FetchAllKeys must finish before the ready signal so that
                // listeners see the updated fields.
                FirebaseRemoteConfig.ActivateFetched ();
                FetchAllKeys ();
                FirebaseController.Instance.SetRemoteConfigServiceReady ();
                break;
            // Failures, throttling and pending fetches change nothing: isServiceReady stays false
            // and the fields keep their current values.
            case LastFetchStatus.Failure:
                switch (info.LastFetchFailureReason) {
                    case FetchFailureReason.Error:
                        break;
                    case FetchFailureReason.Throttled:
                        break;
                }

                break;
            case LastFetchStatus.Pending:
                break;
        };
    }
    /// <summary>
    /// All the getters share this rule: the cached key list decides, so a key missing from it
    /// returns defaultValue even after a fetch.
    /// </summary>
    public string GetStringValue (string key, string defaultValue = "") {
        if (remoteConfigKeys.Contains (key)) {
            return FirebaseRemoteConfig.GetValue (key).StringValue;
        } else {
            return defaultValue;
        }
    }

    public bool GetBoolValue (string key, bool defaultValue = false) {
        if (remoteConfigKeys.Contains (key)) {
            return FirebaseRemoteConfig.GetValue (key).BooleanValue;
        } else {
            return defaultValue;
        }
    }

    public long GetLongValue (string key, long defaultValue = 0) {
        if (remoteConfigKeys.Contains (key)) {
            return FirebaseRemoteConfig.GetValue (key).LongValue;
        } else {
            return defaultValue;
        }
    }

    public double GetDoubleValue (string key, double defaultValue = 0) {
        if (remoteConfigKeys.Contains (key)) {
            return FirebaseRemoteConfig.GetValue (key).DoubleValue;
        } else {
            return defaultValue;
        }
    }

    /// <summary>
    /// Returns null, not an empty sequence, when the key is absent.
    /// </summary>
    public System.Collections.IEnumerable GetByteArrayValue (string key) {
        if (remoteConfigKeys.Contains (key)) {
            return FirebaseRemoteConfig.GetValue (key).ByteArrayValue;
        }
        return null;
    }

    public void FetchAllKeys () {
        remoteConfigKeys = FirebaseRemoteConfig.Keys.ToList ();
        isServiceReady = true;
        InitializeAdFrequency ();
    }

    private void InitializeAdFrequency () {
        // Each long is cast to int with no range check. Fallbacks here can differ from the field
        // initializers; for example, boost_ads_per_session starts at 3 but becomes 2 when the key
        // is absent after a fetch.
        life_ads_per_session = (int) FirebaseController.remoteConfig.GetLongValue ("life_ads_per_session", 3);
        boost_ads_per_session = (int) FirebaseController.remoteConfig.GetLongValue ("boost_ads_per_session", 2);
        rescue_ads_per_session = (int) FirebaseController.remoteConfig.GetLongValue ("rescue_ads_per_session", 3);
        video_ads_cap_level = (int) FirebaseController.remoteConfig.GetLongValue ("video_ads_cap_level", 12);
        inter_ads_cap_level = (int) FirebaseController.remoteConfig.GetLongValue ("inter_ads_cap_level", 12);
        fix_inter_ads_levels = FirebaseController.remoteConfig.GetStringValue ("fix_inter_ads_levels", "8,13");
        inter_ads_interval = (int) FirebaseController.remoteConfig.GetLongValue ("inter_ads_interval", 3);
        inter_ads_retry_count = (int) FirebaseController.remoteConfig.GetLongValue ("inter_ads_retry_count", 4);
        inter_ads_paying_days_interval = (int) FirebaseController.remoteConfig.GetLongValue ("inter_ads_paying_days_interval", 3);
        minlevel_leveltournament = (int) FirebaseController.remoteConfig.GetLongValue ("minlevel_leveltournament", 30);
        minlevel_gift = (int) FirebaseController.remoteConfig.GetLongValue ("minlevel_gift", 15);
        minlevel_blast = (int) FirebaseController.remoteConfig.GetLongValue ("minlevel_blast", 30);
        minlevel_trophy = (int) FirebaseController.remoteConfig.GetLongValue ("minlevel_trophy", 20);
        // Keeps Constants in step with the fetched tournament thresholds; code that reads
        // Constants before a successful fetch sees whatever Constants already held.
        Constants.LevelTournament_Minlevel = minlevel_leveltournament;
        Constants.GiftTournament_Minlevel = minlevel_gift;
        Constants.BlastTournament_Minlevel = minlevel_blast;
        Constants.TrophyTournamentMinlevel = minlevel_trophy;
        spotad_icon_popupcolor = FirebaseController.remoteConfig.GetStringValue ("spotad_icon_popupcolor", "yellow");
        // Non-numeric entries, including an empty value, are skipped so the fields assigned after
        // it still update.
        inter_ads_fix_levels = FirebaseController.remoteConfig.GetStringValue ("fix_inter_ads_levels", "8,13").Split (',').Where (s => { int v; return int.TryParse (s, out v); }).Select (int.Parse).ToList ();
        startupoffer_level = (int) FirebaseController.remoteConfig.GetLongValue ("startupoffer_level", 11);
        isstartuopfferenable = FirebaseController.remoteConfig.GetBoolValue ("isstartuopfferenable", true);
        spin_timer = (int) FirebaseController.remoteConfig.GetLongValue ("spin_timer", 48);
        spin_purchase_coin = (int) FirebaseController.remoteConfig.GetLongValue ("spin_purchase_coin", 10);
        isshow_puzzle_clash = FirebaseController.remoteConfig.GetBoolValue ("isshow_puzzle_clash", true);
        puzzle_clash_ads_fix_session = FirebaseController.remoteConfig.GetStringValue ("puzzle_clash_ads_fix", "2,3,5");
        // Reads the key again with the text just read as the fallback, so the result matches
        // puzzle_clash_ads_fix_session. Unlike the filtered parse above, every entry must parse as
        // an int: "2,3,5" gives [2,3,5], while "2,,5" throws FormatException and leaves the
        // remaining fields unassigned.
        lstpuzzle_clash_ads_fix_session = FirebaseController.remoteConfig.GetStringValue ("puzzle_clash_ads_fix", ("" + puzzle_clash_ads_fix_session)).Split (',').Select (int.Parse).ToList ();
        puzzle_clash_ads_interval = (int) FirebaseController.remoteConfig.GetLongValue ("puzzle_clash_ads_interval", 11);
        currentholidaysalecount = (int) FirebaseController.remoteConfig.GetLongValue ("currentholidaysalecount", 11);
        ispuzzle_clash_pre_register = FirebaseController.remoteConfig.GetBoolValue ("ispuzzle_clash_pre_register", true);
        puzzle_clash_ads_fix_level = FirebaseController.remoteConfig.GetStringValue ("puzzle_clash_ads_fix_level", "4");
        // Follows the same parsing rule as the session list: "4" gives [4] and "4,9" gives [4,9].
        lstpuzzle_clash_ads_fix_level = FirebaseController.remoteConfig.GetStringValue ("puzzle_clash_ads_fix_level", ("" + puzzle_clash_ads_fix_level)).Split (',').Select (int.Parse).ToList ();

    }
}
