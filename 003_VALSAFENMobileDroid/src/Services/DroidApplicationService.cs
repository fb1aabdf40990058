/*
 * Closes the app and brings it back to the front. Closing first runs PrepareClosing, which tells
 * the status observer that the app stopped and clears the notifications. It then finishes the
 * current activity on its UI thread.
 */
using Android.App;
using Android.Content;
using Plugin.CurrentActivity;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Utilities;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Closing and showing the app: closing reports the stop to the server, removes the
    /// notifications and finishes the activity.
    /// </summary>
    public class DroidApplicationService : IApplicationService
    {
        private const string _Tag = nameof(DroidApplicationService);

        public void PrepareClosing()
        {
            // Both services are resolved with a null check. If one is not available its step is
            // skipped and the other still runs.
            Ioc.Resolve<IStatusObserver>()?.SendAppStoped();
            Ioc.Resolve<INotificationService>()?.ClearNotifications();
        }

        public void CloseApp(bool manual = false)
        {
            Lo.Info(_Tag, "CloseApp manual={0}", manual);
            PrepareClosing();
            var activity = CrossCurrentActivity.Current.Activity;
            // Finish must run on the activity's UI thread. If there is no current activity nothing
            // is finished, but PrepareClosing has already run.
            activity?.RunOnUiThread(activity.Finish);
        }

        public void ShowApp()
        {
            var context = Application.Context;
            var intent = context.PackageManager.GetLaunchIntentForPackage(context.PackageName);
            // NewTask is needed because the intent is started from the application context rather
            // than an activity. ReorderToFront brings an existing instance forward instead of
            // stacking a new one.
            intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ReorderToFront);
            context.StartActivity(intent);
        }
    }
}
