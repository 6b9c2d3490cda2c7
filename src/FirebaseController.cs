/*
 * Owns Firebase start-up. Awake caches the RemoteConfig, Analytics and Messaging components in
 * static fields, and a successful dependency check raises OnFirebaseInitializedEvent, which those
 * components handle to do their own setup. Initialization is attempted 2.5 seconds after Start,
 * when IpAddressManager reports the user type, or when SetUserAge is called, and it proceeds only
 * for Live users. RemoteConfig calls back through SetRemoteConfigServiceReady to raise the second
 * event.
 */
using System;
using Firebase.Analytics;
using UnityEngine;

[RequireComponent (typeof (RemoteConfig))]
[RequireComponent (typeof (Analytics))]
[RequireComponent (typeof (Messaging))]
public class FirebaseController : MonoBehaviour {
    public static FirebaseController Instance;
    public static RemoteConfig remoteConfig;
    public static Analytics analytics;
    public static Messaging messaging;
    protected bool firebaseInitialized = false;
    public static event Action OnFirebaseInitializedEvent;
    public static event Action OnFirebaseRemoteConfigServiceReady;
    public bool ageVerificationRequired = true;
    /// <summary>
    /// Stays UnavailableOther until the async dependency check returns.
    /// </summary>
    Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

    private void Awake () {
        // The static references are set in Awake so other components can use them from their own
        // Start methods or event handlers.
        Instance = this;
        remoteConfig = GetComponent<RemoteConfig> ();
        analytics = GetComponent<Analytics> ();
        messaging = GetComponent<Messaging> ();
    }

    private void OnEnable () {
        IpAddressManager.OnUserTypeDefined += OnUserTypeDefined;
    }

    private void OnDisable () {
        IpAddressManager.OnUserTypeDefined -= OnUserTypeDefined;
    }

    private void OnUserTypeDefined () {
        // The user type must already be known, and the flag stops a completed initialization from
        // being repeated.
        if (!firebaseInitialized && IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Unkown) {
            if (CanInitializeFirebase (PlayerPrefs.GetInt ("userage", 0)))
                InitializeFirebase ();
        }
    }

    private void Start () {
        int userAge = PlayerPrefs.GetInt ("userage", 0);
        if (CanInitializeFirebase (userAge) && !firebaseInitialized) {
            // Invoked by name, so renaming InitializeFirebase silently stops this delayed call.
            Invoke ("InitializeFirebase", 2.5f);
        }
    }

    private void InitializeFirebase () {
        if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live) {
            Firebase.FirebaseApp.CheckAndFixDependenciesAsync ().ContinueWith ((task) => {
                dependencyStatus = task.Result;
                if (dependencyStatus == Firebase.DependencyStatus.Available) {
                    // Set only when the check succeeds, so after a failed check later triggers can
                    // still try again.
                    firebaseInitialized = true;
                    if (OnFirebaseInitializedEvent != null) {
                        OnFirebaseInitializedEvent ();
                    }
                    Debug.Log("test init firebase complete");

                } else {
                    Debug.Log ("Firebase Analytics : Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        } else {
            Debug.Log ("Firebase Analytics :: LocalUser Detected or live build detected");
        }
    }

    public void SetUserAge () {
        if (!firebaseInitialized && IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Unkown) {
            if (CanInitializeFirebase (PlayerPrefs.GetInt ("userage", 0)))
                InitializeFirebase ();
        }
    }

    bool CanInitializeFirebase (int userAge) {
        bool canInitialize = false;
        canInitialize = true;

        return canInitialize;
    }

    public void SetRemoteConfigServiceReady () {
        if (OnFirebaseRemoteConfigServiceReady != null) {
            OnFirebaseRemoteConfigServiceReady ();
        }
    }
}
