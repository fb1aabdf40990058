namespace VALSAFEN.Mobile.Common.Helpers
{
    /// <summary>
    /// Log/Telegram tags and intent extra names shared across the app.
    /// </summary>
    public static class Definitions
    {
        public const string Background = "Background";
        public const string Debug = "Debug";
        public const string InactiveTimeout = "InactiveTimeout";
        public const string PermamentLocation = "PermamentLocation";
        public const string Location = "Location";
        public const string Unhadled = "Unhandled";

        /// <summary>
        /// Intent extra: start the app hidden (after boot).
        /// </summary>
        public const string HideApp = "HideApp";

        /// <summary>
        /// Intent extra: the app was opened by tapping its notification.
        /// </summary>
        public const string NotificationTapAction = "NotificationTapAction";
    }
}
