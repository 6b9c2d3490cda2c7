using System;
using UnityEngine;


/// <summary>
/// Wraps the Android local-notification plugin. The plugin is created only on Android outside the
/// creator.
/// </summary>
public class NotificationController : MonoBehaviour
{
	#region PUBLIC_VARIABLES
	AndroidJavaClass pluginNotification;
	AndroidJavaObject activityNotification;
	public static NotificationController instance;
	string localNotificationClassName = string.Empty;
	#endregion
	#region PRIVATE_VARIABLES
	#endregion

	[HideInInspector] public bool isNotificationRegistered;

	void Awake()
	{
		// Only the first instance is stored, but every instance initializes the plugin.
		if (instance == null) {
			instance = this;
		}
		InitNotification ();
	}

	private void InitNotification ()
	{
		if (!GameEditor.withCreator && (Application.platform == RuntimePlatform.Android)) {
			

			localNotificationClassName = "com.unity3d.player.UnityPlayerNativeActivity";
			pluginNotification = new AndroidJavaClass ("com.lannolin.androidunityplugin.LocalNotification");
			AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			activityNotification = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");

			pluginNotification.CallStatic ("initialize", activityNotification,localNotificationClassName);
		}
	}

	/// <summary>
	/// Seths the notification.
	/// </summary>
	/// <param name="timeInSeconds">Time in seconds.</param>
	/// <param name="title">Title.</param>
	/// <param name="message">Message.</param>
	/// <param name="tag">Tag.</param>
	/// <param name="reward">Reward.</param>
	/// <param name="rewardType">Reward type.</param>
    /// <param name="notification_channel_id">Notification channel id.</param>
    /// <param name="notification_channel_name">notification_channel_name.</param>
	/// <param name="noti_id">Noti identifier.</param>
	/// <param name="allowBadge">If set to <c>true</c> allow badge.</param>
	public void setNotification (float timeInSeconds, string title, string message, string tag, string reward, string rewardType, string notification_channel_id, string notification_channel_name, int noti_id = 1, bool allowBadge = false)
	{
		
		if (!GameEditor.withCreator) {
			float setTimetoNoti = setTime((int)timeInSeconds);
			// The delay is shifted by setTime so the notification fires between 09:00 and 20:59
			// local time.
			pluginNotification.CallStatic ("SetLocalNotification",setTime((int)timeInSeconds), title, message, tag, reward, rewardType,notification_channel_id, notification_channel_name, noti_id );
		}
	}

	/// <summary>
	/// This moves the target hour into the daytime window in whole hours, keeping minutes. Fire at
	/// 22:15 adds 24-22+9 = 11 h, giving 09:15. Fire at 07:30 adds 2 h, giving 09:30. With
	/// isChangeTime, hours 21-22 move back to 20.
	/// </summary>
	private float setTime(int timeToRun, bool isChangeTime = false)
	{
		DateTime targetDate = System.DateTime.Now.AddSeconds (timeToRun);

		int hour = targetDate.Hour;
		int additionResult = 0;

		if (hour > 20) {
			if (isChangeTime) {
				if (hour < 23) {
					additionResult = 20 - hour;
				} else {
					additionResult = 24 - hour + 9;
				}
			} else {
				additionResult = 24 - hour + 9;
			}
		} else if (hour < 10) {
			additionResult = 9 - hour;
		}

		timeToRun += 3600 * additionResult;

		return timeToRun;
	}

	/// <summary>
	/// Gets the reward data.
	/// </summary>
	/// <returns>The reward data.</returns>
	public string getRewardData ()
	{
		// This returns "0" when running with the creator.
		string result = "0";
		if (!GameEditor.withCreator) {
            
            result = pluginNotification.CallStatic<string>("getRewardData");
			return result;
		}
		return result;

	}

	/// <summary>
	/// Checks the started from notification.
	/// </summary>
	/// <returns><c>true</c>, if started from notification was checked, <c>false</c> otherwise.</returns>
	public bool checkStartedFromNotification ()
	{
		// This always returns false off Android or when running with the creator.
		if (!GameEditor.withCreator && Application.platform == RuntimePlatform.Android) {
			bool status = pluginNotification.CallStatic<bool> ("onStart");
			return status;
		}
		return false;
	}

	/// <summary>
	/// Resets the notification.
	/// </summary>
	public void resetNotification ()
	{
	}
}
