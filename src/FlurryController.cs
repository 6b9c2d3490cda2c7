/*
 * Provides one shared FlurryController, found in the scene or created on a new GameObject when
 * first requested, which only writes analytics events to the Unity log.
 */
using UnityEngine;

/// <summary>
/// Analytics events (Flurry). Events are written to the log only.
/// </summary>
public class FlurryController : MonoBehaviour {

	static FlurryController _instance;

	public static FlurryController instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<FlurryController>();
				if (_instance == null)
					_instance = new GameObject("FlurryController").AddComponent<FlurryController>();
			}
			return _instance;
		}
	}

	public void LogFlurryEvent (string eventName, string parameter = "", string value = "") {
		// The parameter and value are appended only when the parameter is non-empty; for example,
		// ("Win", "level", "3") logs "Flurry event: Win level=3".
		Debug.Log("Flurry event: " + eventName + (string.IsNullOrEmpty(parameter) ? "" : " " + parameter + "=" + value));
	}
}
