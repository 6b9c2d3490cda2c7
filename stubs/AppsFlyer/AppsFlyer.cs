// Stand-in for the AppsFlyer Unity plugin (AppsFlyer): install id and in-app events, logged to a local file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// AppsFlyer tracking. The device's AppsFlyer id is made once ("{epoch ms}-{random}") and kept in
/// {persistentDataPath}/appsflyer_id.txt; after init each rich event is a line of {persistentDataPath}/appsflyer.log.
/// </summary>
public class AppsFlyer
{
    static readonly object gate = new object();
    static string devKey, appId;
    static bool debug, initialized;

    static AppsFlyer() { Engine.OnReset += () => { lock (gate) { devKey = appId = null; debug = initialized = false; } }; }

    public static void setAppsFlyerKey(string key) { lock (gate) devKey = key; }
    public static void setIsDebug(bool shouldEnable) { lock (gate) debug = shouldEnable; }
    public static void setAppID(string appleAppId) { lock (gate) appId = appleAppId; }

    public static void init(string key)
    {
        lock (gate)
        {
            if (string.IsNullOrEmpty(key)) { Debug.LogWarning("[AppsFlyer] init without a dev key: tracking stays off"); return; }
            devKey = key;
            initialized = true;
            Write("init id=" + getAppsFlyerId());
        }
    }

    public static string getAppsFlyerId()
    {
        lock (gate)
        {
            var path = Path.Combine(Application.persistentDataPath, "appsflyer_id.txt");
            if (File.Exists(path)) return File.ReadAllText(path).Trim();
            var id = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(CultureInfo.InvariantCulture) + "-" +
                     ((long)(new System.Random().NextDouble() * long.MaxValue)).ToString(CultureInfo.InvariantCulture);
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(path, id);
            return id;
        }
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        lock (gate)
        {
            if (!initialized) { Debug.LogWarning("[AppsFlyer] event " + eventName + " dropped: the SDK is not initialized"); return; }
            Write("event " + eventName + string.Concat((eventValues ?? new Dictionary<string, string>()).Select(kv => " " + kv.Key + "=" + kv.Value)));
        }
    }

    static void Write(string line)
    {
        if (debug) Debug.Log("[AppsFlyer] " + line);
        // Events only go to this local log, where the AppsFlyer SDK sends them to its servers.
        File.AppendAllText(Path.Combine(Application.persistentDataPath, "appsflyer.log"),
            DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture) + " " + line + Environment.NewLine);
    }
}
