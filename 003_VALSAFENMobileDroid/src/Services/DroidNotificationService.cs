/*
 * Builds and posts status bar notifications through the system NotificationManager, creating each
 * channel the first time it is used. Every notification starts in builder. Builder names the
 * channel after the Channels value and opens the app's launch activity on tap. It gives the status
 * channel low importance and every other channel high importance. The main notification and the
 * confirmation notification use fixed ids, so posting either again replaces the one shown.
 * Notifications by id cancel themselves when tapped. The confirmation notification records its
 * request id in the application configuration, replaces the tap action and adds two buttons.
 */
using Android.App;
using Android.Content;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Models.Notifications;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Droid.Helpers;
using VALSAFEN.Mobile.Droid.Receivers;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Status bar notifications: the ongoing main notification, notifications by id and the
    /// confirmation notification with accept/decline buttons.
    /// </summary>
    public class DroidNotificationService : INotificationService
    {
        /// <summary>
        /// Fixed ids let a later Notify replace, and Cancel remove, the same notification.
        /// </summary>
        public const int MainNotificationId = 1;
        public const int ConfirmationNotificationId = 2;

        private static Context context => Application.Context;

        private static NotificationManager notificationManager => (NotificationManager)context.GetSystemService(Context.NotificationService);

        private static Notification.Builder builder(Channels channel, string title, string text)
        {
            var manager = notificationManager;
            // The channel is created only when it is missing. An existing channel is reused with
            // whatever settings it already has.
            if (manager.GetNotificationChannel(channel.ToString()) == null)
            {
                manager.CreateNotificationChannel(new NotificationChannel(channel.ToString(), channel.ToString(),
                    channel == Channels.StatusChannel ? NotificationImportance.Low : NotificationImportance.High));
            }

            // Immutable is required for PendingIntents from Android 12 on. With request code 0 and
            // UpdateCurrent, every notification shares one launch intent.
            return new Notification.Builder(context, channel.ToString())
                .SetSmallIcon(Resource.Drawable.ic_launcher)
                .SetContentTitle(title)
                .SetContentText(text)
                .SetContentIntent(PendingIntent.GetActivity(context, 0, context.PackageManager.GetLaunchIntentForPackage(context.PackageName),
                    PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable));
        }

        public void ShowNotificationById(string title, string text, int notificationId)
        {
            notificationManager.Notify(notificationId, builder(Channels.DefaultChannel, title, text).SetAutoCancel(true).Build());
        }

        /// <summary>
        /// An alarm state (lifecheck, man-down, pre-alarm) goes to the alarm channel, the rest to the status channel.
        /// </summary>
        public void ShowMainNotification(string title, string text, StatusNotificationType type)
        {
            // Every type other than None counts as an alarm state.
            var channel = type == StatusNotificationType.None ? Channels.StatusChannel : Channels.NewAlarmChannel;
            notificationManager.Notify(MainNotificationId, builder(channel, title, text).SetOngoing(true).Build());
        }

        public void ClearNotification(int notificationId) => notificationManager.Cancel(notificationId);

        public void ClearNotifications() => notificationManager.CancelAll();

        public void ClearConfirmationNotification() => ClearNotification(ConfirmationNotificationId);

        /// <summary>
        /// The request's id is kept until the answer is sent.
        /// </summary>
        public void ShowConfirmationNotification(DialogData data)
        {
            // The id is saved before the notification is posted, so it is already set whenever a
            // button can be pressed.
            Config.Application.ConfirmationNotificationId = data.ConfirmationId;
            // The tap intent set here replaces the launch intent that builder attached. Each
            // button is added with icon 0 and gets its own action PendingIntent.
            var notification = builder(Channels.ConfirmationChannel, data.Title, data.Message)
                .SetContentIntent(ConfirmationIntentHelper.GetTapIntent(context, data))
                .AddAction(0, data.AcceptBtnCaption, ConfirmationIntentHelper.GetActionIntent(context, DroidConfirmationNotificationReceiver.AcceptAction, 1))
                .AddAction(0, data.DeclineBtnCaption, ConfirmationIntentHelper.GetActionIntent(context, DroidConfirmationNotificationReceiver.DeclineAction, 2))
                .Build();
            notificationManager.Notify(ConfirmationNotificationId, notification);
        }
    }
}
