namespace Assets.SimpleAndroidNotifications
{
    /// <summary>
    /// Only one icon is defined, at zero.
    /// </summary>
    public enum NotificationIcon
    {
        /// <summary>
        /// Default unity icon.
        /// </summary>
        Icon_Notification = 0
    }
}
