/*
 * Shows and clears notifications by integer id, shows the main notification with a status type,
 * and shows or clears a confirmation notification built from DialogData.
 */
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Models.Notifications;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface INotificationService
    {
        void ShowNotificationById(string title, string text, int notificationId);
        void ShowMainNotification(string title, string text, StatusNotificationType type);
        void ClearNotification(int notificationId);
        void ClearNotifications();
        void ClearConfirmationNotification();
        void ShowConfirmationNotification(DialogData data);
    }
}
