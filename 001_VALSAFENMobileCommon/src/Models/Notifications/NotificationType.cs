namespace VALSAFEN.Mobile.Common.Models.Notifications
{
    /// <summary>
    /// Kind of a push notification; names the DTO its Data holds.
    /// </summary>
    public enum NotificationType
    {
        AlarmChanged,
        BeaconUuid,
        Configuration,
        Confirmation,
        Message,
        OrganizationMode,
        PackageMode,
        ResetEvent,
        Token,
        Tracking,
        UserProfile
    }
}
