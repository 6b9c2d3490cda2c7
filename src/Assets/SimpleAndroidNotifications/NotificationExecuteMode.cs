namespace Assets.SimpleAndroidNotifications
{
    /// <summary>
    /// Alarm timing for scheduled notifications, from the least to the most exact.
    /// </summary>
    public enum NotificationExecuteMode
    {
        /// <summary>
        /// Execute notification as inexact.
        /// </summary>
        Inexact = 0,

        /// <summary>
        /// Execute notification as exact.
        /// </summary>
        Exact,

        /// <summary>
        /// Execute notification as exact and allow while idle.
        /// </summary>
        ExactAndAllowWhileIdle
    }
}
