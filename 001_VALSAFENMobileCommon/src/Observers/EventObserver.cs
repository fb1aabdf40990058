/*
 * Runs a check once at Run and then on a one-minute timer. The check sends a low-battery status
 * and times out fired emergency, lifecheck and mandown events. The battery level uses hysteresis:
 * below 10 percent it sends at most once per hour, and only rising above 15 percent re-arms an
 * immediate send. An event fired more than 60 minutes ago is cancelled through the state machine
 * and a dialog is shown, with IsTimeoutDialogOpened set while it is open. A semaphore makes
 * overlapping checks wait for one another.
 */
using System;
using System.Threading;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;

namespace VALSAFEN.Mobile.Common.Observers
{
    public class EventObserver : IEventObserver
    {
        private const int LowBatteryLevelPercents = 10;
        private const int ResetLowBatteryLevelPercents = 15;
        private const int EventLifetimeMin = 60;
        private const int CheckEventIntervalMs = 60 * 1000; // 1 min

        private SemaphoreSlim _semaphore;
        private IApplicationStatusService _applicationStatusService;
        private ITimerService _eventTimer;
        private readonly IDialogService _dialogService;
        private IDateTimeService _dateTimeService;
        private readonly IBatteryService _batteryService;
        private DateTime _lowBatteryLastSentTime;

        public EventObserver(IDateTimeService dateTimeService, IBatteryService batteryService,
            IApplicationStatusService applicationStatusService, ITimerService eventTimer, IDialogService dialogService)
        {
            _dateTimeService = dateTimeService;
            _batteryService = batteryService;
            _applicationStatusService = applicationStatusService;
            _eventTimer = eventTimer;
            _dialogService = dialogService;
            // Back-dated by 99 hours so the first low reading sends at once.
            _lowBatteryLastSentTime = _dateTimeService.GetNowDateTime().AddHours(-99);
            _semaphore = new SemaphoreSlim(1);
        }

        public void Run()
        {
            CheckEvents();

            if (_eventTimer == null)
                throw new InvalidOperationException("Timer is null!");

            _eventTimer.StartTimer(CheckEventIntervalMs, CheckEvents);
        }

        public void Stop()
        {
            if (_eventTimer == null)
                throw new InvalidOperationException("Timer is null!");

            _eventTimer.StopTimer();
        }

        public async void CheckEvents()
        {
            // The semaphore is held across the awaited status send, cancel and dialog calls, so
            // the next tick waits for them to finish rather than running alongside.
            await _semaphore.WaitAsync();
            try
            {
                var now = DateTime.Now;

                // Start times are unix timestamps converted to local time, so they can be compared
                // with DateTime.Now below.
                var emergencyEventTime =
                    StateMachine.StateHolder.EmergencyStartedTimeSpan.ToUnixTime().ToLocalTime();

                var lifecheckEventTime =
                    StateMachine.StateHolder.LifecheckStartedTimeSpan.ToUnixTime().ToLocalTime();

                var mandownEventTime =
                    StateMachine.StateHolder.MandownStartedTimeSpan.ToUnixTime().ToLocalTime();

                var nowTime = _dateTimeService.GetNowDateTime();

                // Between 10 and 15 percent neither branch changes the send time, so the
                // once-per-hour limit survives a small recovery.
                if (_batteryService.BatteryLevel > ResetLowBatteryLevelPercents)
                {
                    _lowBatteryLastSentTime = nowTime.AddHours(-99);
                }

                if (_batteryService.BatteryLevel < LowBatteryLevelPercents)
                {
                    // Example: a status is sent at 10:00 at 8 percent. Still at 8 percent, 10:30
                    // gives 30 minutes and no send, while 11:01 gives 61 minutes and a second
                    // send.
                    if ((nowTime - _lowBatteryLastSentTime).TotalMinutes > EventLifetimeMin)
                    {
                        // The time is recorded before the send is awaited, so even a failed send
                        // waits an hour before the next attempt.
                        _lowBatteryLastSentTime = nowTime;
                        await _applicationStatusService.SendStatusLowBattery();
                    }
                }

                if (EventHelper.IsEmergencyFired)
                {
                    if ((now - emergencyEventTime).TotalMinutes > EventLifetimeMin)
                    {
                        // All three event kinds set the mandown state's flag, so OnOk clears the
                        // same flag for all three dialogs.
                        StateMachine.Manager.ChangeMandownState().IsTimeoutDialogOpened = true;
                        await StateMachine.Manager.ChangeEmergencyState().CancelEvent();
                        await _dialogService.ShowDialog(Resources.ApplicationNameTitle, Resources.EmergencyStopped, Resources.OK, OnOk);
                    }
                }

                if (EventHelper.IsLifecheckFired)
                {
                    // LifecheckOptionDelay is subtracted as minutes. With a delay of 5, a
                    // lifecheck fired 66 minutes ago gives 61 and is cancelled, while one fired 64
                    // minutes ago gives 59 and stays.
                    if ((now - lifecheckEventTime).TotalMinutes - Config.Events.LifecheckOptionDelay > EventLifetimeMin)
                    {
                        StateMachine.Manager.ChangeMandownState().IsTimeoutDialogOpened = true;
                        await StateMachine.Manager.ChangeLifecheckState().CancelEvent();
                        await _dialogService.ShowDialog(Resources.ApplicationNameTitle, Resources.LifecheckStopped, Resources.OK, OnOk);
                    }
                }

                if (EventHelper.IsMandownFired)
                {
                    if ((now - mandownEventTime).TotalMinutes > EventLifetimeMin)
                    {
                        StateMachine.Manager.ChangeMandownState().IsTimeoutDialogOpened = true;
                        await StateMachine.Manager.ChangeMandownState().CancelEvent();
                        await _dialogService.ShowDialog(Resources.ApplicationNameTitle, Resources.MandownStopped, Resources.OK, OnOk);
                    }
                }
            }
            finally
            {
                _semaphore.Release();
            }
        }

        private void OnOk()
        {
            StateMachine.Manager.ChangeMandownState().IsTimeoutDialogOpened = false;
        }
    }
}
