// Stand-in setting for the game's own web servers: the one host (scheme://host:port) the game's URLs are sent to.
using System;

/// <summary>
/// Where the game's own web endpoints live. Host is, in order: the value set here (GameServerStandIn.Start sets it to
/// its own address), the environment variable GAME_SERVER_HOST, or http://127.0.0.1:8765.
/// </summary>
public static class ServerSettings
{
    public const string EnvironmentVariable = "GAME_SERVER_HOST";
    public const int DefaultPort = 8765;
    static string host;

    public static string Host
    {
        get
        {
            if (!string.IsNullOrEmpty(host)) return host;
            var env = Environment.GetEnvironmentVariable(EnvironmentVariable);
            return !string.IsNullOrEmpty(env) ? env.TrimEnd('/') : "http://127.0.0.1:" + DefaultPort;
        }
        set { host = value?.TrimEnd('/'); }
    }
}
