// Stand-in for the Firebase Unity SDK (Firebase, Firebase.Analytics): the app's dependency check, and analytics that log each event to a local file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableDisabled, UnavailableInvalid, UnavailableMissing, UnavailablePermission, UnavailableUpdaterequired, UnavailableUpdating, UnavailableOther }

    public sealed class FirebaseApp
    {
        /// <summary>Everything Firebase needs is on this machine: answers Available, on the player loop's next frame.</summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            var tcs = new TaskCompletionSource<DependencyStatus>();
            // Every call answers Available and fixes nothing; the real check can report other
            // statuses, for example when Google Play services are missing or out of date on
            // Android.
            Engine.RunLater(() => tcs.SetResult(DependencyStatus.Available));
            return tcs.Task;
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { Name = parameterName; Value = parameterValue; }
        internal string Name { get; }
        internal object Value { get; }
        public override string ToString() => Name + "=" + Convert.ToString(Value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Analytics: each call is written, while collection is enabled, as a line of {persistentDataPath}/firebase_analytics.log
    /// ("{UTC time} event NAME k=v ...", "user_id ...", "user_property NAME=VALUE", "screen NAME") and to the debug log.
    /// </summary>
    public static class FirebaseAnalytics
    {
        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string EventLevelUp = "level_up";
        public const string EventSpendVirtualCurrency = "spend_virtual_currency";
        public const string EventTutorialBegin = "tutorial_begin";
        public const string EventTutorialComplete = "tutorial_complete";
        public const string ParameterItemName = "item_name";
        public const string ParameterLevel = "level";
        public const string ParameterLevelName = "level_name";
        public const string ParameterValue = "value";
        public const string ParameterVirtualCurrencyName = "virtual_currency_name";

        static readonly object gate = new object();
        static bool collectionEnabled = true;

        static FirebaseAnalytics() { Engine.OnReset += () => collectionEnabled = true; }

        static void Write(string line)
        {
            if (!collectionEnabled) return;
            lock (gate)
            {
                Debug.Log("[Firebase Analytics] " + line);
                var path = Path.Combine(Application.persistentDataPath, "firebase_analytics.log");
                // Events go only to this local log and to the debug log, whereas the real SDK
                // sends them to Firebase.
                File.AppendAllText(path, DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture) + " " + line + Environment.NewLine);
            }
        }

        public static void SetAnalyticsCollectionEnabled(bool enabled) { lock (gate) collectionEnabled = enabled; }
        public static void SetMinimumSessionDuration(TimeSpan timeSpan) => Write("session minimum_duration=" + timeSpan.TotalSeconds.ToString(CultureInfo.InvariantCulture) + "s");
        public static void SetSessionTimeoutDuration(TimeSpan timeSpan) => Write("session timeout=" + timeSpan.TotalSeconds.ToString(CultureInfo.InvariantCulture) + "s");
        public static void SetUserId(string userId) => Write("user_id " + userId);
        public static void SetUserProperty(string name, string property) => Write("user_property " + name + "=" + property);
        public static void SetCurrentScreen(string screenName, string screenClass) => Write("screen " + screenName + (screenClass != null ? " class=" + screenClass : ""));

        public static void LogEvent(string name) => Write("event " + name);
        public static void LogEvent(string name, string parameterName, string parameterValue) => Write("event " + name + " " + new Parameter(parameterName, parameterValue));
        public static void LogEvent(string name, string parameterName, long parameterValue) => Write("event " + name + " " + new Parameter(parameterName, parameterValue));
        public static void LogEvent(string name, string parameterName, double parameterValue) => Write("event " + name + " " + new Parameter(parameterName, parameterValue));
        public static void LogEvent(string name, params Parameter[] parameters) => Write("event " + name + string.Concat((parameters ?? new Parameter[0]).Select(p => " " + p)));
    }
}
