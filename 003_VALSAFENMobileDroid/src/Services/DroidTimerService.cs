/*
 * Runs an action on the main thread every interval until stopped. The next post is made only after
 * the action returns, so each interval is counted from the end of the previous run. A run number
 * tags every post, and StopTimer and StartTimer bump it, so posts from an earlier start do nothing
 * when they fire. Restart starts again with the last interval and action.
 */
using System;
using Android.OS;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Repeating timer on the main thread: the action runs every interval until StopTimer.
    /// </summary>
    public class DroidTimerService : ITimerService
    {
        private readonly Android.OS.Handler _handler = new Android.OS.Handler(Looper.MainLooper);
        private long _intervalMs;
        private Action _elapsedAction;
        private int _run;

        public bool IsRunning { get; private set; }

        public void StartTimer(long intervalMs, Action elapsedAction)
        {
            StopTimer();
            _intervalMs = intervalMs;
            _elapsedAction = elapsedAction;
            IsRunning = true;
            // The current run number is captured, so only this start's chain stays live.
            schedule(_run);
        }

        public void StopTimer()
        {
            IsRunning = false;
            _run++;
        }

        public void Restart()
        {
            // There is nothing to restart before the first StartTimer.
            if (_elapsedAction != null)
                StartTimer(_intervalMs, _elapsedAction);
        }

        private void schedule(int run)
        {
            _handler.PostDelayed(() =>
            {
                // A stop or restart since this post makes it stale.
                if (run != _run)
                    return;
                _elapsedAction();
                // Checked again because the action may itself stop or restart the timer.
                // Re-posting in that case would leave two chains running.
                if (run == _run)
                    schedule(run);
            }, _intervalMs);
        }
    }
}
