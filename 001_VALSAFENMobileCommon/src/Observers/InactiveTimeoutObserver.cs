/*
 * Counts down the configured inactive timeout once per Run. When it elapses, the observer asks the
 * state machine to activate the application mode, raises OnInactiveTimeoutPassed and stops itself.
 * Each step is logged through the shared logger instance.
 */
using System;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Service;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;

namespace VALSAFEN.Mobile.Common.Observers
{
    public class InactiveTimeoutObserver : IInactiveTimeoutObserver
    {
        private readonly ITimerService _timerService;

        public event EventHandler OnInactiveTimeoutPassed;

        public bool IsRunning { get; private set; }

        public int InactiveTimeout => Config.Application.InactiveTimeout;

        public InactiveTimeoutObserver(ITimerService timerService)
        {
            _timerService = timerService;
        }

        public void Run()
        {
            IsRunning = true;
            // Config gives minutes, so 15 becomes 15 * 60000 = 900000 ms.
            _timerService.StartTimer((long)TimeSpan.FromMinutes(InactiveTimeout).TotalMilliseconds, elapsedAction);
            TelegramLogger.Instance.SentMessage(Definitions.InactiveTimeout, $"Run: {InactiveTimeout}");
        }

        void elapsedAction()
        {
            TelegramLogger.Instance.SentMessage(Definitions.InactiveTimeout, "elapsedAction");
            StateMachine.Manager.ChangeApplicationModeState().TryToActivate();
            OnInactiveTimeoutPassed?.Invoke(this, new EventArgs());
            // Stop clears IsRunning and stops the timer after every elapse, so a new countdown
            // needs another Run.
            Stop();
        }

        public void Stop()
        {
            IsRunning = false;
            _timerService.StopTimer();
            TelegramLogger.Instance.SentMessage(Definitions.InactiveTimeout, "Stop");
        }
    }
}
