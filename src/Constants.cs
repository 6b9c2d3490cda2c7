using UnityEngine;

/// <summary>
/// Game-wide settings read and set across the game.
/// </summary>
public static class Constants
{
    public static string GameName { get { return Application.productName; } }
    public static string AppVersion { get { return Application.version; } }

    // Level source: "Res" loads the bundled levels from Resources; any other value names a level
    // designer whose test levels are loaded from the creators' server.
    public static string currentUser = "Res";

    public static bool isBetaCopy = false;

    // Cloud sync of the player's data; turned off for players under 13.
    public static bool AWSSync = true;
    public static bool isAgeAbove13 = false;

    public static bool showHelp = true;
    public static bool isRescueUsed = false;
    public static bool hasSetOrthosizeFor9x9 = false;

    // Last unlocked level above which each event opens: the remote config's defaults until its fetch sets them.
    public static int GiftTournament_Minlevel = 15;
    public static int TrophyTournamentMinlevel = 20;
    public static int LevelTournament_Minlevel = 30;
    public static int BlastTournament_Minlevel = 30;
}
