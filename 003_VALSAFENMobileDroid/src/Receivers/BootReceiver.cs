/*
 * On any broadcast it receives, starts the splash screen as a new task with the HideApp extra set
 * to true, using the application context.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using VALSAFEN.Mobile.Common.Helpers;

namespace VALSAFEN.Mobile.Droid.Receivers
{
    [Register("com.fendemex.valsafen.mobile.BootReceiver")]
    public class BootReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            Intent splashIntent = new Intent(context, typeof(SplashScreen));
            splashIntent.PutExtra(Definitions.HideApp, true);
            // A receiver's context is not an activity, so starting an activity from it needs
            // NewTask.
            splashIntent.AddFlags(ActivityFlags.NewTask);
            context.ApplicationContext.StartActivity(splashIntent);
        }
    }
}
