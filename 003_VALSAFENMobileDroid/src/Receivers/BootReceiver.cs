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
            Intent notifyIntent = new Intent(context, typeof(SplashScreen));
            notifyIntent.PutExtra(Definitions.HideApp, true);
            notifyIntent.AddFlags(ActivityFlags.NewTask);
            context.ApplicationContext.StartActivity(notifyIntent);
        }
    }
}
