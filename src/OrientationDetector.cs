/*
 * Keeps one persistent OrientationDetector that tracks the orientation the game should use and
 * broadcasts it through the static OnOrientationChanged event. It polls every 0.2 seconds and
 * chooses portrait unless DoAllowLandscapeOrientation is set. When it is set, the choice follows
 * the screen's shape if auto-rotation is on, or the device default orientation if it is off; both
 * settings come from an Android plugin via the current activity. Lock and unlock methods toggle
 * Unity's autorotate flags, and a lock stops the poll from raising events. Several entry points
 * re-read the plugin, apply the device default, lock or unlock, and re-raise the event.
 */
using System;
using UnityEngine;

public class OrientationDetector : MonoBehaviour {
    /// <summary>
    /// Set by the first Awake. Later copies on other objects destroy themselves, and the surviving
    /// object is kept across scene loads.
    /// </summary>
    public static OrientationDetector instance=null;
    public static OrientationDetector Instance => instance;
    public ScreenOrientation currentOrientation;
    ScreenOrientation orientation;
    /// <summary>
    /// isOrientationLocked keeps the poll from raising events. It is set by the lock methods and
    /// cleared only by an unlock that gets past its checks.
    /// </summary>
    [HideInInspector]
    public bool isFBDialogCalled,isOrientationLocked;
    /// <summary>
    /// A hard lock makes UnlockOrientation do nothing unless it is called with doForceUnlock.
    /// </summary>
    private bool isHardLocked;
    /// <summary>
    /// GetScreenAspect sets this flag to true when the long side over the short side exceeds 1.9,
    /// and does not set it back to false.
    /// </summary>
    [HideInInspector]
    public bool isExtraTallResolutionDetected;
    [HideInInspector]
    public float ScreenAspectRatio;
    /// <summary>
    /// Raised with the chosen orientation by CheckOrientation when the orientation changes, and by
    /// ChangeOrientation on demand. Subscribers must remove themselves, because a static event
    /// keeps them referenced.
    /// </summary>
    public static event Action<ScreenOrientation> OnOrientationChanged;
    /// <summary>
    /// This flag is static and shared. Start writes false to it before checking it, and every lock,
    /// unlock and orientation choice below depends on it.
    /// </summary>
    public static bool DoAllowLandscapeOrientation = false;
    private AndroidJavaClass pluginAutoRotation = null;
    private AndroidJavaObject activityAutoRotation = null;
    /// <summary>
    /// Auto-rotation permission and the default orientation string, both refreshed from the plugin.
    /// Only the exact string portrait selects Portrait; any other value selects LandscapeLeft.
    /// </summary>
    [HideInInspector]
    public bool IsAutoRotationActivated = true;
    public string DeviceDefaultOrientation = "portrait";    
    /// <summary>
    /// Poll interval, in seconds, for CheckOrientation.
    /// </summary>
    private float frequency = 0.2f;
    void Awake()
    {
        // A duplicate on another object destroys itself and returns before the plugin handles are
        // created.
        if(instance != null && instance.gameObject != gameObject)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
		AndroidJavaClass actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activityAutoRotation = actClass.GetStatic<AndroidJavaObject>("currentActivity");
        pluginAutoRotation = new AndroidJavaClass("com.lannolin.androidunityplugin.PluginUtilityCollection");            
    }
    void GetScreenAspect()
    {
        // The ratio is always the long side over the short side, so it is at least 1 in either
        // orientation. For example, 1920x1080 gives 1.78, below 1.9, while 2340x1080 gives 2.17,
        // which marks the screen extra tall.
        if (Screen.width > Screen.height)
        {
            ScreenAspectRatio = (float)Screen.width / (float)Screen.height;
        }
        else
        {
            ScreenAspectRatio = (float)Screen.height / (float)Screen.width;
        }
        if (ScreenAspectRatio > 1.9f)
        {
            isExtraTallResolutionDetected = true;
        }
    }

    /// <summary>
    /// Unity calls OnEnable after Awake and before Start, so the aspect flag is ready before Start
    /// and is measured again on each later enable.
    /// </summary>
    void OnEnable()
    {
        GetScreenAspect();
    }

    void Start()
    {
        
        DoAllowLandscapeOrientation = false;
        if (DoAllowLandscapeOrientation)
        {
            if (!IsAutoRotationActivated)
            {
                if (DeviceDefaultOrientation == "portrait")
                {
                    Screen.orientation = ScreenOrientation.Portrait;
                    orientation = ScreenOrientation.Portrait;
                }
                else
                {
                    Screen.orientation = ScreenOrientation.LandscapeLeft;
                    orientation = ScreenOrientation.LandscapeLeft;
                }
                currentOrientation = orientation;
            }
            else
            {
                orientation = Screen.width > Screen.height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
                currentOrientation = orientation;
            }
        }
        else
        {
            currentOrientation = ScreenOrientation.Portrait;
        }
        // The plugin values are read only after the lock and the poll are set up, so the branch
        // above uses the field defaults: auto-rotation on and portrait.
        LockOrientation(true);
        InvokeRepeating("CheckOrientation", 0f, frequency);
        if(pluginAutoRotation != null)
        {
            IsAutoRotationActivated = pluginAutoRotation.CallStatic<bool>("getOrientationFlag", activityAutoRotation);
            DeviceDefaultOrientation = pluginAutoRotation.CallStatic<string>("getScreenOrientation", activityAutoRotation);
        }
    }

    /// <summary>
    /// Computes the wanted orientation and raises the event only when it differs from
    /// currentOrientation and no lock is held. With landscape disallowed, it forces Portrait and
    /// resets the default string to portrait.
    /// </summary>
    void CheckOrientation()
    {
        if (DoAllowLandscapeOrientation)
        {
            if (IsAutoRotationActivated)
            {
                orientation = Screen.width > Screen.height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
            }
            else
            {
                if (DeviceDefaultOrientation == "portrait")
                {
                    orientation = ScreenOrientation.Portrait;
                }
                else
                {
                    orientation = ScreenOrientation.LandscapeLeft;
                }

            }
        }
        else
        {
            DeviceDefaultOrientation = "portrait";
            orientation = ScreenOrientation.Portrait;
        }
        // Updating currentOrientation before raising the event means a repeated poll with the same
        // result stays silent.
        if (orientation != currentOrientation && !isOrientationLocked)
        {
            currentOrientation = orientation;
            if (OnOrientationChanged != null)
            {
                OnOrientationChanged(currentOrientation);
            }
        }			
    }

    /// <summary>
    /// Turns off all four autorotate directions and re-assigns the current Screen.orientation to
    /// pin the screen where it is. It does nothing when landscape is disallowed, so
    /// isOrientationLocked stays false in that case.
    /// </summary>
    public void LockOrientation(bool doHardLock=false)
    {
        if (DoAllowLandscapeOrientation)
        {
            if (doHardLock)
            {
                isHardLocked = true;
            }
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
            ScreenOrientation tempOrientation = Screen.orientation;
            Screen.orientation = tempOrientation;
            isOrientationLocked = true;
        }
    }

	/// <summary>
	/// Restores full auto-rotation only when the device allows it and no hard lock is held.
	/// doForceUnlock clears the hard lock first, so UnlockOrientation(true) always gets past that
	/// check.
	/// </summary>
	public void UnlockOrientation(bool doForceUnlock=false){
        if (DoAllowLandscapeOrientation)
        {
            if (doForceUnlock)
            {
                isHardLocked = false;
            }
            if (IsAutoRotationActivated && !isHardLocked)
            {
                Screen.autorotateToPortrait = true;
                Screen.autorotateToPortraitUpsideDown = true;
                Screen.autorotateToLandscapeLeft = true;
                Screen.autorotateToLandscapeRight = true;
                Screen.orientation = ScreenOrientation.AutoRotation;
                isOrientationLocked = false;
            }
        }        
	}

    /// <summary>
    /// Works like LockOrientation but forces Portrait instead of keeping the current orientation.
    /// </summary>
    public void LockToPortrait(bool doHardLock = false)
    {
        if (DoAllowLandscapeOrientation)
        {
            if (doHardLock)
            {
                isHardLocked = true;
            }
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
            Screen.orientation = ScreenOrientation.Portrait;
            isOrientationLocked = true;
        }
    }
    /// <summary>
    /// Refreshes the plugin values and applies them. Without auto-rotation, the screen is set to
    /// the device default and hard-locked; otherwise a forced unlock is done. This method raises no
    /// event.
    /// </summary>
    public void CheckDefaultOrientation()
    {
        if (pluginAutoRotation != null)
        {
            IsAutoRotationActivated = pluginAutoRotation.CallStatic<bool>("getOrientationFlag", activityAutoRotation);
            DeviceDefaultOrientation = pluginAutoRotation.CallStatic<string>("getScreenOrientation", activityAutoRotation);
        }
        if (DoAllowLandscapeOrientation)
        {
            if (!IsAutoRotationActivated)
            {
                if (DeviceDefaultOrientation == "portrait")
                {
                    Screen.orientation = ScreenOrientation.Portrait;
                    currentOrientation = ScreenOrientation.Portrait;
                }
                else
                {
                    Screen.orientation = ScreenOrientation.LandscapeLeft;
                    currentOrientation = ScreenOrientation.LandscapeLeft;
                }
                LockOrientation(true);
            }
            else
            {
                UnlockOrientation(true);
            }
        }
    }
    /// <summary>
    /// On regaining focus, runs the same refresh as CheckDefaultOrientation. In the locked path, it
    /// also schedules ChangeOrientation 0.2 seconds later.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (pluginAutoRotation != null)
            {
                IsAutoRotationActivated = pluginAutoRotation.CallStatic<bool>("getOrientationFlag", activityAutoRotation);
                DeviceDefaultOrientation = pluginAutoRotation.CallStatic<string>("getScreenOrientation", activityAutoRotation);
            }
            if (DoAllowLandscapeOrientation)
            {
                if (!IsAutoRotationActivated)
                {
                    if (DeviceDefaultOrientation == "portrait")
                    {
                        Screen.orientation = ScreenOrientation.Portrait;
                        currentOrientation = ScreenOrientation.Portrait;
                    }
                    else
                    {
                        Screen.orientation = ScreenOrientation.LandscapeLeft;
                        currentOrientation = ScreenOrientation.LandscapeLeft;
                    }
                    LockOrientation(true);
                    // Because currentOrientation was written directly, the poll sees no change and
                    // would stay silent, so the event is raised explicitly after the delay.
                    Invoke("ChangeOrientation", 0.2f);
                }
                else
                {
                    UnlockOrientation(true);
                }
            }
        }
        
    }
    /// <summary>
    /// Uses the cached plugin values without re-reading them. It takes a soft lock, which a plain
    /// UnlockOrientation call can later undo.
    /// </summary>
    public void CheckOrientationAfter()
    {
        if (DoAllowLandscapeOrientation && !IsAutoRotationActivated)
        {
            if (DeviceDefaultOrientation == "portrait")
            {
                Screen.orientation = ScreenOrientation.Portrait;
                currentOrientation = ScreenOrientation.Portrait;
            }
            else
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                currentOrientation = ScreenOrientation.LandscapeLeft;
            }
            LockOrientation();
            Invoke("ChangeOrientation", 0.2f);            
        }
    }
    /// <summary>
    /// Raises the event with currentOrientation whether or not a lock is held, unlike the poll.
    /// </summary>
    void ChangeOrientation()
    {
        if (OnOrientationChanged != null)
        {
            OnOrientationChanged(currentOrientation);
        }
    }
    /// <summary>
    /// Runs the same refresh as CheckDefaultOrientation, then schedules ChangeOrientation with zero
    /// delay, even when landscape is disallowed.
    /// </summary>
    public void callOrientationChangedEvent()
    {
        if (pluginAutoRotation != null)
        {
            IsAutoRotationActivated = pluginAutoRotation.CallStatic<bool>("getOrientationFlag", activityAutoRotation);
            DeviceDefaultOrientation = pluginAutoRotation.CallStatic<string>("getScreenOrientation", activityAutoRotation);
        }
        if (DoAllowLandscapeOrientation)
        {
            if (!IsAutoRotationActivated)
            {
                if (DeviceDefaultOrientation == "portrait")
                {
                    Screen.orientation = ScreenOrientation.Portrait;
                    currentOrientation = ScreenOrientation.Portrait;
                }
                else
                {
                    Screen.orientation = ScreenOrientation.LandscapeLeft;
                    currentOrientation = ScreenOrientation.LandscapeLeft;
                }
                LockOrientation(true);
            }
            else
            {
                UnlockOrientation(true);
            }
        }
        Invoke("ChangeOrientation", 0f);
    }
}
