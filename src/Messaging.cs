/*
 * Subscribes to FirebaseController's initialization event while enabled, and holds a topic name
 * set in the Inspector that defaults to "default".
 */
using UnityEngine;

public class Messaging : MonoBehaviour {
    [SerializeField] string topic = "default";

    private void OnEnable () {
        FirebaseController.OnFirebaseInitializedEvent += OnFirebaseInitialized;
    }

    private void OnDisable () {
        FirebaseController.OnFirebaseInitializedEvent -= OnFirebaseInitialized;
    }

    private void OnFirebaseInitialized () {

    }
}
