/*
 * Notification envelope in which Type tells how to read the Data string.
 */
namespace VALSAFEN.Mobile.Common.Models.Notifications
{
    public class NotificationDto
    {
        public NotificationType Type { get; set; }
        public string Data { get; set; }
    }
}
