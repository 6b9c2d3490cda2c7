using UnityEngine;

namespace GameStartup
{
    /// <summary>The player's finger and the device's keys, fed to the engine's Input and the gesture library.</summary>
    public static class Touches
    {
        public static void Swipe(GameObject from, GameObject to) { Debug.Log("swipe " + from.name + " -> " + to.name); }
        public static void Touch(GameObject on) { Debug.Log("touch " + on.name); }
        public static void Click(GameObject on) { }
        public static void Back() { Engine.Frame(); }
    }
}
