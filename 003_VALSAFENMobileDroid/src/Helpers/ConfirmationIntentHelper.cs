using Android.App;
using Android.Content;
using VALSAFEN.Mobile.Common.Models.Notifications;
using VALSAFEN.Mobile.Droid.Receivers;

namespace VALSAFEN.Mobile.Droid.Helpers
{
    /// <summary>
    /// Builds and reads the intents of the confirmation notification: a tap opens the app with the
    /// dialog data, the accept/decline buttons go to DroidConfirmationNotificationReceiver.
    /// </summary>
    public static class ConfirmationIntentHelper
    {
        private const string _AcceptBtnCaption = "acceptBtnCaption";
        private const string _DeclineBtnCaption = "declineBtnCaption";
        private const string _Message = "message";
        private const string _Title = "title";

        public static bool IsTapIntent(Intent intent)
        {
            return intent != null && intent.GetBooleanExtra(DroidConfirmationNotificationReceiver.TapAction, false);
        }

        public static DialogData GetDialogData(Intent intent)
        {
            return new DialogData
            {
                Title = intent.GetStringExtra(_Title),
                Message = intent.GetStringExtra(_Message),
                AcceptBtnCaption = intent.GetStringExtra(_AcceptBtnCaption),
                DeclineBtnCaption = intent.GetStringExtra(_DeclineBtnCaption)
            };
        }

        /// <summary>
        /// Opens the launcher activity with the dialog data, so the user can answer in the app.
        /// </summary>
        public static PendingIntent GetTapIntent(Context context, DialogData data)
        {
            var intent = context.PackageManager.GetLaunchIntentForPackage(context.PackageName);
            intent.PutExtra(DroidConfirmationNotificationReceiver.TapAction, true);
            intent.PutExtra(_Title, data.Title);
            intent.PutExtra(_Message, data.Message);
            intent.PutExtra(_AcceptBtnCaption, data.AcceptBtnCaption);
            intent.PutExtra(_DeclineBtnCaption, data.DeclineBtnCaption);
            intent.AddFlags(ActivityFlags.NewTask);

            return PendingIntent.GetActivity(context, 0, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
        }

        /// <summary>
        /// An explicit broadcast to the receiver (implicit ones no longer reach manifest receivers).
        /// </summary>
        public static PendingIntent GetActionIntent(Context context, string action, int requestCode)
        {
            var intent = new Intent(context, typeof(DroidConfirmationNotificationReceiver)).SetAction(action);

            return PendingIntent.GetBroadcast(context, requestCode, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
        }
    }
}
