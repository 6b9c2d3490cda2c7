using UnityEngine;

/// <summary>
/// The window hooks StackManager calls when a screen is shown or closed, run by the screen's
/// WindowTransition when it has one.
/// </summary>
public static partial class ExtentionMenthods
{
    /// <summary>Called by StackManager when a screen is shown: plays its opening transition, if it has one.</summary>
    public static void OnWindowSpawned(this GameObject gameObject)
    {
        WindowTransition transition = gameObject.GetComponent<WindowTransition>();
        if (transition != null)
            transition.OnWindowSpawn();
    }

    /// <summary>
    /// Called when a screen closes. A screen with a closing transition or delay hides or destroys
    /// itself when that ends and this returns true; otherwise it returns false and the caller
    /// removes the screen.
    /// </summary>
    public static bool OnWindowDepawned(this GameObject gameObject)
    {
        WindowTransition transition = gameObject.GetComponent<WindowTransition>();
        if (transition != null && (transition.doAnimateOnDespawn || transition.DespawnDelay > 0))
        {
            transition.OnWindowDespawn();
            return true;
        }
        return false;
    }
}
