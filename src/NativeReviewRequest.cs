using System.Runtime.InteropServices;
using UnityEngine;

public class NativeReviewRequest
{
#if UNITY_IOS
	// Exposes an external, native function so it can be called from Unity as a normal function through a DLL.
	[DllImport("__Internal")]
	private static extern void RequestReview(string appleId);
#endif
	// Calls through to the native function on iOS; has no effect in the editor or on Android.
	public static void RequestReview()
	{
#if UNITY_EDITOR
        // Do nothing
#elif UNITY_ANDROID
        
#elif UNITY_IOS
        RequestReview("YOUR_APPLE_APP_ID");
#endif
    }
}
