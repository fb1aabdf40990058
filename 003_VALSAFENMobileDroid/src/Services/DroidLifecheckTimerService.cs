using System;
using Android.App;
using Android.Content;
using Android.OS;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Lifecheck timer on the alarm manager, so it also fires while the phone sleeps; the action
    /// runs on the main thread every interval until StopTimer.
    /// </summary>
    public class DroidLifecheckTimerService : ILifecheckTimerService
    {
        private const int _RequestCode = 452;
        private static DroidLifecheckTimerService _armed;
        private long _intervalMs;
        private Action _elapsedAction;

        public bool IsRunning { get; private set; }

        private static Context context => Application.Context;

        private static AlarmManager alarmManager => (AlarmManager)context.GetSystemService(Context.AlarmService);

        private static PendingIntent pendingIntent => PendingIntent.GetBroadcast(context, _RequestCode,
            new Intent(context, typeof(AlarmReceiver)), PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);

        public void StartTimer(long intervalMs, Action elapsedAction)
        {
            StopTimer();
            _intervalMs = intervalMs;
            _elapsedAction = elapsedAction;
            IsRunning = true;
            _armed = this;
            arm();
        }

        public void StopTimer()
        {
            if (!IsRunning)
                return;
            IsRunning = false;
            _armed = null;
            alarmManager.Cancel(pendingIntent);
        }

        private void arm()
        {
            alarmManager.SetExactAndAllowWhileIdle(AlarmType.ElapsedRealtimeWakeup, SystemClock.ElapsedRealtime() + _intervalMs, pendingIntent);
        }

        /// <summary>
        /// Gets the alarm broadcast (on the main thread) and runs the armed timer's action.
        /// </summary>
        [BroadcastReceiver(Enabled = true, Exported = false)]
        public class AlarmReceiver : BroadcastReceiver
        {
            public override void OnReceive(Context context, Intent intent)
            {
                var timer = _armed;
                if (timer == null)
                    return;
                timer.arm();
                timer._elapsedAction();
            }
        }
    }
}
