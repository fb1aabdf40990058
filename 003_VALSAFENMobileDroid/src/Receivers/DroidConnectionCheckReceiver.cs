/*
 * Forwards every broadcast it receives to the connection check observer's Next, doing nothing
 * until the Ioc container is set.
 */
using Android.Content;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Droid.Observers;

namespace VALSAFEN.Mobile.Droid.Receivers
{
    [BroadcastReceiver]
    public class DroidConnectionCheckReceiver : BroadcastReceiver
    {
        public static DroidConnectionCheckReceiver Instance { get; } = new DroidConnectionCheckReceiver();

        public override void OnReceive(Context context, Intent intent)
        {
            // A broadcast that arrives before the container is set is dropped.
            if (Ioc.IsSet)
            {
                Ioc.Resolve<IConnectionCheckObserver>().Next();
            }
        }
    }
}
