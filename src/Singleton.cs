using UnityEngine;

/// <summary>
/// Base of the game's managers: Instance finds the one T in the scene and keeps it, so every
/// Singleton&lt;T&gt;.Instance (or T.Instance) call reaches the same object. Null while none exists.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
    }
}
