using UnityEngine;

/// <summary>
/// Analytics events (Google Analytics). Events are written to the log only.
/// </summary>
public class GoogleAnalyticsManager : MonoBehaviour {

	static GoogleAnalyticsManager _instance;

	public static GoogleAnalyticsManager instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<GoogleAnalyticsManager>();
				if (_instance == null)
					_instance = new GameObject("GoogleAnalyticsManager").AddComponent<GoogleAnalyticsManager>();
			}
			return _instance;
		}
	}

	public void GoogleAnalyticsLogEvents (string category, string action, string label, int value) {
		Debug.Log("GA event: " + category + " / " + action + " / " + label + " / " + value);
	}
}
