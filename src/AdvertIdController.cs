/*
 * Fetches an identifier for the device through a native Android plugin when the component is
 * enabled, and keeps it in a public field for other code to read.
 */
using UnityEngine;

public class AdvertIdController : Singleton<AdvertIdController> {



	[HideInInspector]
	public string AdvertisingId = string.Empty;


	AndroidJavaClass pluginPermission;
	AndroidJavaObject activityPermission;



    void OnEnable()
    {

        if (Application.platform == RuntimePlatform.Android)
        {

            pluginPermission = new AndroidJavaClass("com.lannolin.androidunityplugin.PluginUtilityCollection");
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            // The current Unity activity is passed into each plugin call.
            activityPermission = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

        AdvertisingId = GetAdIdFunction();
    }


    public string GetAdIdFunction()
    {
        AdvertisingId = pluginPermission.CallStatic<string>("GetDeviceAdvertisingID", activityPermission);
		// When no advertising id comes back, null or empty alike, the plugin's device id is used
		// instead.
		if (string.IsNullOrEmpty (AdvertisingId)) {
			AdvertisingId = pluginPermission.CallStatic<string>("GetDeviceID", activityPermission);
		}

		return AdvertisingId;
    }

}
