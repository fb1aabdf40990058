using Android.App;
using Android.Content;
using Android.OS;

namespace VALSAFEN.Mobile.Droid.Observers
{
    /// <summary>
    /// Checks the internet connection once a minute: an alarm sends DroidConnectionCheckReceiver,
    /// whose Next runs the check and arms the next alarm.
    /// </summary>
    public class DroidConnectionCheckObserver : IConnectionCheckObserver
    {
        private const int _RequestCode = 453;
        private const long _IntervalMs = 60 * 1000;
        private readonly IConnectionChecker _connectionChecker;

        public DroidConnectionCheckObserver(IConnectionChecker connectionChecker)
        {
            _connectionChecker = connectionChecker;
        }

        public bool IsRunning { get; private set; }

        private static Context context => Application.Context;

        private static PendingIntent pendingIntent => PendingIntent.GetBroadcast(context, _RequestCode,
            new Intent(context, typeof(Receivers.DroidConnectionCheckReceiver)), PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);

        private static AlarmManager alarmManager => (AlarmManager)context.GetSystemService(Context.AlarmService);

        public void Run()
        {
            IsRunning = true;
            Next();
        }

        public void Stop()
        {
            IsRunning = false;
            alarmManager.Cancel(pendingIntent);
        }

        /// <summary>
        /// The check runs on in the background; nobody waits for it.
        /// </summary>
        public void Next()
        {
            if (!IsRunning)
                return;
            alarmManager.SetExactAndAllowWhileIdle(AlarmType.ElapsedRealtimeWakeup, SystemClock.ElapsedRealtime() + _IntervalMs, pendingIntent);
            _ = _connectionChecker.IsReachable(true);
        }
    }
}
