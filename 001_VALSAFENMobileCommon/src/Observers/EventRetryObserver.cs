/*
 * Raises OnRetry from a one-minute timer while Config.Events.IsNeedResendEvent is set, and Stop
 * stops that timer. Run starts the timer only if it is not already running, so repeated calls
 * leave one schedule.
 */
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Utilities;
using System;

namespace VALSAFEN.Mobile.Common.Observers
{
    public class EventRetryObserver : IEventRetryObserver
    {
        public event EventHandler OnRetry;

        private readonly ITimerService _timerService;

        public EventRetryObserver(ITimerService timerService)
        {
            _timerService = timerService;
        }

        public void Run()
        {
            if (!_timerService.IsRunning)
            {
                _timerService.StartTimer((long)TimeSpan.FromMinutes(1).TotalMilliseconds, elapsedAction);
                Lo.Info(nameof(EventRetryObserver), $"{nameof(EventRetryObserver)} Running");
            }
            else
                Lo.Info(nameof(EventRetryObserver), $"{nameof(EventRetryObserver)} Already Running");
        }

        void elapsedAction()
        {
            Lo.Info(nameof(EventRetryObserver), $"{nameof(EventRetryObserver)} Retry");
            // The flag is read on each tick, so a later change takes effect without restarting the
            // observer.
            if (Config.Events.IsNeedResendEvent)
                OnRetry?.Invoke(this, EventArgs.Empty);
        }

        public void Stop()
        {
            _timerService.StopTimer();
            Lo.Info(nameof(EventRetryObserver), $"{nameof(EventRetryObserver)} Stoped");
        }
    }
}
