using UnityEngine;

namespace LannoLin.Controllers
{
    /// <summary>
    /// The player's music and sound switches, kept in PlayerPrefs (1 on, 0 off; on by default).
    /// </summary>
    public static class AudioManager
    {
        public static bool isMusicEnabled
        {
            get { return PlayerPrefs.GetInt("isMusicEnabled", 1) == 1; }
            set { PlayerPrefs.SetInt("isMusicEnabled", value ? 1 : 0); }
        }

        public static bool isSoundEnabled
        {
            get { return PlayerPrefs.GetInt("isSoundEnabled", 1) == 1; }
            set { PlayerPrefs.SetInt("isSoundEnabled", value ? 1 : 0); }
        }
    }
}
