// Stand-in for the Firebase Unity SDK (Firebase.RemoteConfig, the static API): the defaults the game sets, overridden by the values of a local JSON file when fetched and activated.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }
    public enum FetchFailureReason { Invalid, Throttled, Error }

    public struct ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; }
        public FetchFailureReason LastFetchFailureReason { get; internal set; }
    }

    /// <summary>
    /// Holds only the text; the real ConfigValue also reports whether a value came from the server,
    /// from a default or from the static empty value.
    /// </summary>
    public struct ConfigValue
    {
        readonly string text;
        internal ConfigValue(string text) { this.text = text; }
        public string StringValue => text ?? string.Empty;
        public IEnumerable<byte> ByteArrayValue => Encoding.UTF8.GetBytes(StringValue);
        public long LongValue => Convert.ToInt64(StringValue, CultureInfo.InvariantCulture);
        public double DoubleValue => Convert.ToDouble(StringValue, CultureInfo.InvariantCulture);
        public bool BooleanValue
        {
            get
            {
                var s = StringValue.Trim().ToLowerInvariant();
                if (s == "1" || s == "true" || s == "t" || s == "yes" || s == "y" || s == "on") return true;
                if (s == "0" || s == "false" || s == "f" || s == "no" || s == "n" || s == "off" || s == "") return false;
                throw new FormatException("[" + StringValue + "] is not a valid boolean.");
            }
        }
    }

    /// <summary>
    /// Remote Config. The project's server-side values are the file {persistentDataPath}/firebase_remote_config.json, a JSON
    /// object of parameter names and values ({"spin_timer": 24, "fix_inter_ads_levels": "8,13"}); no file means no
    /// server-side parameters. FetchAsync reads it (served from the cache while the last fetch is younger than the
    /// given expiration), ActivateFetched makes it the active values, GetValue answers active, then default, then static.
    /// </summary>
    public static class FirebaseRemoteConfig
    {
        static readonly object gate = new object();
        static Dictionary<string, string> defaults = new Dictionary<string, string>();
        static Dictionary<string, string> active = new Dictionary<string, string>();
        static Dictionary<string, string> fetched;
        static DateTime lastFetch = DateTime.MinValue;
        static ConfigInfo info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };

        static FirebaseRemoteConfig()
        {
            Engine.OnReset += () =>
            {
                lock (gate)
                {
                    defaults = new Dictionary<string, string>(); active = new Dictionary<string, string>(); fetched = null; activatedFrom = null;
                    lastFetch = DateTime.MinValue; info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };
                }
            };
        }

        static string Text(object v)
        {
            switch (v)
            {
                case null: return string.Empty;
                case string s: return s;
                case bool b: return b ? "true" : "false";
                case IEnumerable<byte> bytes: return Encoding.UTF8.GetString(bytes.ToArray());
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return v.ToString();
            }
        }

        public static void SetDefaults(IDictionary<string, object> defaultsMap)
        {
            lock (gate) defaults = (defaultsMap ?? new Dictionary<string, object>()).ToDictionary(kv => kv.Key, kv => Text(kv.Value));
        }

        public static ConfigInfo Info { get { lock (gate) return info; } }

        public static IEnumerable<string> Keys
        {
            get { lock (gate) return active.Keys.Union(defaults.Keys).ToList(); }
        }

        public static ConfigValue GetValue(string key)
        {
            lock (gate)
            {
                if (key != null && active.TryGetValue(key, out var a)) return new ConfigValue(a);
                if (key != null && defaults.TryGetValue(key, out var d)) return new ConfigValue(d);
                return new ConfigValue(string.Empty);
            }
        }

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            var tcs = new TaskCompletionSource<bool>();
            lock (gate) info.LastFetchStatus = LastFetchStatus.Pending;
            Engine.RunLater(() =>
            {
                lock (gate)
                {
                    var now = DateTime.UtcNow;
                    if (fetched != null && now - lastFetch < cacheExpiration)
                        info.LastFetchStatus = LastFetchStatus.Success; // served from the cache
                    else if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        // A fetch fails here only when the device is offline or the file can't be
                        // read, and the reason is always Error; the real service can also answer
                        // Throttled when fetches come too often.
                        info.LastFetchStatus = LastFetchStatus.Failure;
                        info.LastFetchFailureReason = FetchFailureReason.Error;
                    }
                    else
                    {
                        try
                        {
                            fetched = ReadServerValues();
                            lastFetch = now;
                            info.LastFetchStatus = LastFetchStatus.Success;
                        }
                        catch (Exception ex)
                        {
                            Debug.LogWarning("[Remote Config] fetch failed: " + ex.Message);
                            info.LastFetchStatus = LastFetchStatus.Failure;
                            info.LastFetchFailureReason = FetchFailureReason.Error;
                        }
                    }
                }
                tcs.SetResult(true);
            });
            return tcs.Task;
        }

        /// <summary>Makes the fetched values the active ones; false when nothing new was fetched since the last activation.</summary>
        public static bool ActivateFetched()
        {
            lock (gate)
            {
                if (fetched == null || ReferenceEquals(fetched, activatedFrom)) return false;
                active = new Dictionary<string, string>(fetched);
                activatedFrom = fetched;
                return true;
            }
        }
        static Dictionary<string, string> activatedFrom;

        static Dictionary<string, string> ReadServerValues()
        {
            var path = Path.Combine(Application.persistentDataPath, "firebase_remote_config.json");
            var values = new Dictionary<string, string>();
            if (!File.Exists(path)) return values;
            foreach (var p in JObject.Parse(File.ReadAllText(path)).Properties())
                values[p.Name] = p.Value.Type == JTokenType.String ? (string)p.Value
                    : p.Value.Type == JTokenType.Boolean ? ((bool)p.Value ? "true" : "false")
                    : p.Value.Type == JTokenType.Null ? string.Empty
                    : p.Value.ToString(Newtonsoft.Json.Formatting.None);
            return values;
        }
    }
}
