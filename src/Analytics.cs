/*
 * Wraps Firebase Analytics for the game. Once FirebaseController reports that Firebase is ready,
 * it turns collection on, sets session timing and logs the main screen. Other code then calls its
 * methods to log tutorial, level and virtual-currency events, and to set user properties and
 * screen names. PlayerPrefs keys make each tutorial step and each level event fire at most once on
 * a device. A per-session ad history kept in PlayerPrefs is updated by Firebase_UpdateAdLoadedFlag
 * and Firebase_SetuserAdwatchCount, and every 14 days it is reduced to the AdWatcher user
 * property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;

public class Analytics : MonoBehaviour {
    /// <summary>
    /// A session must last 20 seconds before Firebase counts it, and 60 seconds of inactivity ends
    /// it; InitializeFirebaseAnalytics applies both values.
    /// </summary>
    private TimeSpan minSessionDuration = new TimeSpan (0, 0, 20);
    private TimeSpan maxSessionDuration = new TimeSpan (0, 0, 60);

    /// <summary>
    /// Setup runs only if this component is enabled at the moment FirebaseController raises its
    /// initialized event.
    /// </summary>
    private void OnEnable () {
        FirebaseController.OnFirebaseInitializedEvent += OnFirebaseInitialized;
    }

    private void OnDisable () {
        FirebaseController.OnFirebaseInitializedEvent -= OnFirebaseInitialized;
    }

    private void OnFirebaseInitialized () {
        InitializeFirebaseAnalytics ();
    }

    private void InitializeFirebaseAnalytics () {
        FirebaseAnalytics.SetAnalyticsCollectionEnabled (true);
        FirebaseAnalytics.SetMinimumSessionDuration (minSessionDuration);
        FirebaseAnalytics.SetSessionTimeoutDuration (maxSessionDuration);
        // Goes through the static reference that FirebaseController.Awake sets, so the main screen
        // is recorded as soon as collection starts.
        FirebaseController.analytics.LogScreenName (ScreenName.main_screen.ToString ());
        Debug.Log("test firebase analytis init");
    }

    public void SetUserId (string UserId) {
        ShowLogs ("Log UserId : " + UserId);
        // Expects a colon in the id and sends the text after the first colon, up to any second
        // colon; for example "guest:4711" sends "4711". An id without a colon throws
        // IndexOutOfRangeException before anything is sent.
        UserId = UserId.Split (':') [1];
        FirebaseAnalytics.SetUserId (UserId);
    }

    public void BeginTutorial () {
        // The PlayerPrefs flag makes this a one-time event, so later calls do nothing.
        if (!PlayerPrefs.HasKey ("fbase_begin_tut")) {
            ShowLogs ("Log Tutorial Start ");
            PlayerPrefs.SetInt ("fbase_begin_tut", 1);
            FirebaseAnalytics.LogEvent (FirebaseAnalytics.EventTutorialBegin);
        }
    }

    public void EndTutorial () {
        // Completion is logged only once, and only after BeginTutorial has set its flag, so an end
        // without a logged begin is dropped.
        if (!PlayerPrefs.HasKey ("fbase_end_tut") && PlayerPrefs.HasKey("fbase_begin_tut")) {
            ShowLogs ("Log Tutorial End ");
            PlayerPrefs.SetInt ("fbase_end_tut", 1);
            FirebaseAnalytics.LogEvent (FirebaseAnalytics.EventTutorialComplete);
        }
    }

    public void LogLevelStart (int level) {
        // fbase_levelstart holds the highest level already logged, so replays and lower levels are
        // skipped. With 5 stored, level 5 does nothing, and level 8 logs and stores 8, after which
        // 6 and 7 are never logged.
        if (PlayerPrefs.GetInt ("fbase_levelstart", 0) < level) {
            // The current_level user property is updated only on this same first-time path.
            SetUserProperty (UserProperty.current_level, level.ToString ());
            ShowLogs ("Log level Start " + level);
            PlayerPrefs.SetInt ("fbase_levelstart", level);
            Parameter[] param = {
                new Parameter (FirebaseAnalytics.ParameterLevel, ((long) level)),
                new Parameter (FirebaseAnalytics.ParameterLevelName, "Level_" + level)
            };
            FirebaseAnalytics.LogEvent ("level_start", param);
        }
    }

    public void LogLevelEnd (int level) {
        // Uses the same high-water-mark rule as LogLevelStart but with its own key, so starts and
        // ends are tracked independently.
        if (PlayerPrefs.GetInt ("fbase_levelend", 0) < level) {
            ShowLogs ("Log level End " + level);
            PlayerPrefs.SetInt ("fbase_levelend", level);
            Parameter[] param = {
                new Parameter (FirebaseAnalytics.ParameterLevel, ((long) level)),
                new Parameter (FirebaseAnalytics.ParameterLevelName, "Level_" + level)
            };
            FirebaseAnalytics.LogEvent ("level_end", param);
            // The same parameter array is reused for the standard level-up event, so each new
            // level end produces two events.
            FirebaseAnalytics.LogEvent (FirebaseAnalytics.EventLevelUp, param);
        }
    }

    public void LogVirtualCurrencySpent (VirtualCurrency currency, VirtualItem item, int value) { // Spent
        ShowLogs ("Log Currancy Spent :" + currency + ":" + item + ":" + value);
        Parameter[] param = {
            new Parameter (FirebaseAnalytics.ParameterVirtualCurrencyName, currency.ToString ()),
            new Parameter (FirebaseAnalytics.ParameterItemName, item.ToString ()),
            new Parameter (FirebaseAnalytics.ParameterValue, ((long) value)),
        };
        FirebaseAnalytics.LogEvent (FirebaseAnalytics.EventSpendVirtualCurrency, param);
    }

    public void LogVirtualCurrencyEarn (VirtualCurrency currency, int value) { // Earn
        ShowLogs ("Log Currancy Earn :" + currency + ":" + value);
        Parameter[] param = {
            new Parameter (FirebaseAnalytics.ParameterVirtualCurrencyName, currency.ToString ()),
            new Parameter (FirebaseAnalytics.ParameterValue, ((long) value)),
        };
        FirebaseAnalytics.LogEvent (FirebaseAnalytics.EventEarnVirtualCurrency, param);
    }

    public void LogEventWithMultipleParameters (string eventName, Parameter[] parameterList) {
        FirebaseAnalytics.LogEvent (eventName, parameterList);
    }

    public void LogEventWithSingleParameter (string eventName, string parameterName, string value) {
        FirebaseAnalytics.LogEvent (eventName, parameterName, value);
    }

    public void LogEventWithoutParameters (string eventName) {
        FirebaseAnalytics.LogEvent (eventName);
    }

    public void SetUserProperty (UserProperty property, string value) {
        ShowLogs ("Log Userproperty : " + property + ", value : " + value);
        FirebaseAnalytics.SetUserProperty (property.ToString (), value);
    }

    public void LogScreenName (string ScreenName) {
        ShowLogs ("Log ScreenName : " + ScreenName);
        FirebaseAnalytics.SetCurrentScreen (ScreenName, null);
    }

    public void OnPowerPurchase (int itemId, VirtualCurrency currency, int count) {
        // Maps numeric item ids to VirtualItem names; id 5 and any unlisted id log nothing.
        switch (itemId) {
            case (1):
                LogVirtualCurrencySpent (currency, VirtualItem.Hammer, count);
                break;
            case (2):
                LogVirtualCurrencySpent (currency, VirtualItem.HorizontalStripe, count);
                break;
            case (3):
                LogVirtualCurrencySpent (currency, VirtualItem.Shuffle, count);
                break;
            case (4):
                LogVirtualCurrencySpent (currency, VirtualItem.VerticleStripe, count);
                break;
            case (6):
                LogVirtualCurrencySpent (currency, VirtualItem.MovesPlus, count);
                break;
            case (7):
                LogVirtualCurrencySpent (currency, VirtualItem.Rainbow, count);
                break;
            case (8):
                LogVirtualCurrencySpent (currency, VirtualItem.Bomb, count);
                break;
        }
    }

    private void ShowLogs (string msg) {

    }

    // Firebase Analytic section 
    public void Firebase_SetuserAdwatchCount (bool DoIncreaseAdwatchValue = false) {
        // The stored history is a string of "session,count" pairs joined by ';', such as
        // "12,-1;13,0;14,2". A count of -1 means nothing has been recorded for that session, 0 is
        // set by Firebase_UpdateAdLoadedFlag, and higher numbers count calls made with
        // DoIncreaseAdwatchValue.
        int CurrentSession = SessionManager.Instance.SessionCount;
        ShowLogs ("Firebase :: Firebase_SetuserAdwatchCount , sessionnumber " + CurrentSession + " : ,DoIncreaseAdwatchValue:" + DoIncreaseAdwatchValue);
        // On the first call this stamps the server time as the start of the 14-day window and
        // seeds the history with the current session.
        if (PlayerPrefs.GetString ("fbase_AdWatchers", string.Empty) == string.Empty) {
            PlayerPrefs.SetString ("fbase_AdWatchers", IpAddressManager.Instance.GetCurrentServerTime ().ToString ());
            PlayerPrefs.SetString ("fbase_AdSessionCount", CurrentSession + ",-1");
        }

        DateTime lastCheckdDate;
        // If the stored time fails to parse, lastCheckdDate stays DateTime.MinValue, the
        // difference is huge and the summary branch runs at once. The round trip through ToString
        // and TryParse uses the current culture both ways.
        DateTime.TryParse (PlayerPrefs.GetString ("fbase_AdWatchers", IpAddressManager.Instance.GetCurrentServerTime ().ToString ()), out lastCheckdDate);
        DateTime currentDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime ();
        TimeSpan difference = currentDateTime.Subtract (lastCheckdDate);
        ShowLogs ("firebase :: Diff Days :: " + difference.TotalDays);
        Dictionary<int, int> SessionInfo = new Dictionary<int, int> ();
        if (difference.TotalDays >= 14) {
            // mean 2 week has been complete
            string AdSession = PlayerPrefs.GetString ("fbase_AdSessionCount", CurrentSession + ",-1");
            // Entries are parsed with 0 and -1 as the fallbacks passed to TryParseInt. Each entry
            // needs a comma or the [1] index throws, and a duplicate session keeps its first
            // count.
            string[] dataArray = AdSession.Split (';');
            foreach (var item in dataArray) {
                int sessionNumber = ExtentionMenthods.TryParseInt (item.Split (',') [0], 0);
                int adViewCount = ExtentionMenthods.TryParseInt (item.Split (',') [1], -1);
                if (!SessionInfo.ContainsKey (sessionNumber)) {
                    SessionInfo.Add (sessionNumber, adViewCount);
                }
            }
            // Orders the entries newest session first, so the loop below looks at the most recent
            // sessions.
            SessionInfo = SessionInfo.OrderByDescending (o => o.Key).ToDictionary (t => t.Key, t => t.Value);
            int TotalAdViews = 0;
            int counter = 0;
            bool IsViewed = false;
            // Adds every value, -1 included, to TotalAdViews. It stops at the third session if a
            // view was seen by then, or after five sessions with none; if the first view appears
            // at the fourth session or later, it runs to the end. For "5,-1;6,2;7,4": 7 gives 4, 6
            // gives 6, 5 gives 5, then it stops at 3, the average is 5/3 ≈ 1.67, and AdWatcher
            // becomes "<2".
            foreach (KeyValuePair<int, int> item in SessionInfo) {
                counter++;
                if (item.Value > -1)
                    IsViewed = true;
                TotalAdViews += item.Value;
                if (IsViewed && counter == 3) // get 3 view session
                {
                    break;
                }

                if (!IsViewed && counter >= 5) {
                    break;
                }
            }

            // No examined session had a value above -1, so the property is set to "0".
            if (!IsViewed) {
                FirebaseController.analytics.SetUserProperty (UserProperty.AdWatcher, "0");
            } else {
                // counter is the number of sessions examined, not the number that had views.
                float AverageAdViews = (float) TotalAdViews / (float) counter;
                if (AverageAdViews >= 2) {
                    FirebaseController.analytics.SetUserProperty (UserProperty.AdWatcher, ">2");
                } else {
                    FirebaseController.analytics.SetUserProperty (UserProperty.AdWatcher, "<2");
                }
            }
            // Starts a new 14-day window and replaces the history with only the current session at
            // -1; a count already stored for that session is not carried over.
            PlayerPrefs.SetString ("fbase_AdWatchers", IpAddressManager.Instance.GetCurrentServerTime ().ToString ());
            PlayerPrefs.SetString ("fbase_AdSessionCount", CurrentSession + ",-1");
            ShowLogs ("Firebase Analytics Do Update Values  :: AddSession string " + CurrentSession + ",-1 :: " + PlayerPrefs.GetString ("fbase_AdWatchers", string.Empty));
        } else {
            // Within the window, the history is parsed, the current session is given an entry if
            // it lacks one, its count is optionally bumped, and the history is written back sorted
            // by session number.
            string AdSession = PlayerPrefs.GetString ("fbase_AdSessionCount", CurrentSession + ",-1");
            string[] dataArray = AdSession.Split (';');
            foreach (var item in dataArray) {
                int sessionNumber = ExtentionMenthods.TryParseInt (item.Split (',') [0], 0);
                int adViewCount = ExtentionMenthods.TryParseInt (item.Split (',') [1], -1);
                if (!SessionInfo.ContainsKey (sessionNumber)) {
                    SessionInfo.Add (sessionNumber, adViewCount);
                }
            }
            // first update the ad view count 
            if (!SessionInfo.ContainsKey (CurrentSession))
                SessionInfo.Add (CurrentSession, -1);

            // update value if ad_watch has been called 
            if (DoIncreaseAdwatchValue) {
                int Value = SessionInfo[CurrentSession];
                // -1 becomes 1 because the first view counts as one; 0 becomes 1 and 2 becomes 3.
                Value = Value == -1 ? 1 : ++Value;
                SessionInfo[CurrentSession] = Value;
            }

            // now sort by session 
            SessionInfo = SessionInfo.OrderBy (o => o.Key).ToDictionary (t => t.Key, t => t.Value);
            // Rebuilds the "session,count;..." string; SessionInfo always holds the current
            // session here, so the result is never empty.
            AdSession = string.Empty;
            int counter = 0;
            foreach (KeyValuePair<int, int> item in SessionInfo) {
                if (counter == 0)
                    AdSession = item.Key + "," + item.Value;
                else
                    AdSession = AdSession + ";" + item.Key + "," + item.Value;
                counter++;
            }
            PlayerPrefs.SetString ("fbase_AdSessionCount", AdSession);
            ShowLogs ("Firebase Analytics :: Do Update Values , " + AdSession);
        }
    }

    /// <summary>
    /// Sets the current session's count to 0 so that the 14-day summary treats it as viewed. Only a
    /// session already present with a negative count is changed, and a missing session is not
    /// added. When the key is absent, the default seeds the current session at -1, which is then
    /// set to 0 and saved. The string is rewritten in parsed order, without sorting.
    /// </summary>
    public void Firebase_UpdateAdLoadedFlag () {
        int CurrentSession = SessionManager.Instance.SessionCount;
        ShowLogs ("Firebase Analytics :Session Number: " + CurrentSession);
        Dictionary<int, int> SessionInfo = new Dictionary<int, int> ();
        // first update the ad view count 
        string AdSession = PlayerPrefs.GetString ("fbase_AdSessionCount", CurrentSession + ",-1");
        string[] dataArray = AdSession.Split (';');
        foreach (var item in dataArray) {
            int sessionNumber = ExtentionMenthods.TryParseInt (item.Split (',') [0], 0);
            int adViewCount = ExtentionMenthods.TryParseInt (item.Split (',') [1], -1);
            if (!SessionInfo.ContainsKey (sessionNumber)) {
                SessionInfo.Add (sessionNumber, adViewCount);
            }
        }

        if (SessionInfo.ContainsKey (CurrentSession) && SessionInfo[CurrentSession] < 0) {
            SessionInfo[CurrentSession] = 0;

            AdSession = string.Empty;
            int counter = 0;
            foreach (KeyValuePair<int, int> item in SessionInfo) {
                if (counter == 0)
                    AdSession = item.Key + "," + item.Value;
                else
                    AdSession = AdSession + ";" + item.Key + "," + item.Value;
                counter++;
            }
            PlayerPrefs.SetString ("fbase_AdSessionCount", AdSession);
            ShowLogs ("Firebase Analytics :: AddSession string " + AdSession);
        }
    }
}
