/*
 * Counts a lifecheck interval down against a fixed deadline on the boot-relative elapsed clock
 * rather than by counting ticks. StartTimer and StopTimer both bump a shared run number, and each
 * countdown captures that number when it starts. Ticks still queued from an earlier run see that
 * the numbers differ and end without reporting, vibrating or alarming.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Lifecheck countdown: ticks every second on the main thread with the time left, vibrates
    /// when the seconds left are one of the vibration marks, and starts the alarm at zero.
    /// </summary>
    public class DroidLifecheckTimerService2 : ILifecheckTimerService2
    {
        private const long _TickMs = 1000;
        private readonly Android.OS.Handler _handler = new Android.OS.Handler(Looper.MainLooper);
        /// <summary>
        /// Run generation. A posted tick acts only while its captured copy still equals this value.
        /// </summary>
        private int _run;

        public bool IsRunning { get; private set; }

        public void StartTimer(List<int> vibrationIntervalSec, Action vibration, TimeSpan alarmInterval, Action alarmStart, Action<TimeSpan> timerTickAction)
        {
            StopTimer();
            IsRunning = true;
            var run = _run;
            // SystemClock.ElapsedRealtime keeps counting through deep sleep, so a tick that runs
            // late still reads the true time remaining.
            var end = SystemClock.ElapsedRealtime() + (long)alarmInterval.TotalMilliseconds;

            void tick()
            {
                if (run != _run)
                    return;

                var left = TimeSpan.FromMilliseconds(Math.Max(0, end - SystemClock.ElapsedRealtime()));
                // Rounded to the nearest second. For example, 2.6 s left gives 3, and 0.4 s left
                // gives 0, which ends the countdown at once.
                var secondsLeft = (int)Math.Round(left.TotalSeconds);
                if (secondsLeft <= 0)
                {
                    IsRunning = false;
                    // Retires this run before the callbacks, so no tick already posted for it can
                    // act again.
                    _run++;
                    timerTickAction?.Invoke(TimeSpan.Zero);
                    alarmStart?.Invoke();
                    return;
                }

                timerTickAction?.Invoke(left);
                // The vibration marks are matched against the rounded seconds left, not a tick
                // count. With marks [10, 5], vibration runs on the ticks that read 10 and 5.
                if (vibrationIntervalSec != null && vibrationIntervalSec.Contains(secondsLeft))
                    vibration?.Invoke();
                _handler.PostDelayed(tick, _TickMs);
            }

            _handler.Post(tick);
        }

        public void StopTimer()
        {
            IsRunning = false;
            _run++;
        }
    }
}
