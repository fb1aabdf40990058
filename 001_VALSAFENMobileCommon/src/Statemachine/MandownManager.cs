/*
 * Runs the man-down pre-alarm and alarm over the state holder. RunPreAlarm sets PreAlarm and
 * starts a countdown timer whose ticks count _secondsLeft down. At zero the countdown stops and
 * fire asks the man-down service to raise the alarm, moving to Alarm or back to None. StopPreAlarm
 * and CancelEvent end it early, and RestoreMandown raises a stored alarm again after a restart.
 */
using System;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Statemachine.Interfaces;
using VALSAFEN.Mobile.Common.Utilities;

namespace VALSAFEN.Mobile.Common.Statemachine
{
    /// <summary>
    /// Man-down: a detected fall starts the pre-alarm countdown of PreMandownTimeoutIntervalSeconds;
    /// unless it is stopped in time the man-down alarm is raised through the man-down service.
    /// </summary>
    public class MandownManager : IMandownManager
    {
        private const string _Tag = nameof(MandownManager);
        private readonly ApplicationStateManager _manager;
        /// <summary>
        /// Seconds left in the pre-alarm; set only by RunPreAlarm and counted down by
        /// countdownTick.
        /// </summary>
        private int _secondsLeft;

        public MandownManager(ApplicationStateManager manager)
        {
            _manager = manager;
        }

        private MandownState current => _manager.Holder.CurrentMandownState;

        public bool IsTimeoutDialogOpened { get; set; }

        public void RunPreAlarm()
        {
            // Only starts from None, so a detection during a pre-alarm or alarm is ignored.
            if (current != MandownState.None)
            {
                return;
            }

            var services = ApplicationStateManager.Services;
            _manager.Holder.Set(MandownState.PreAlarm);
            services.ManDownService.StartPreAlarm();
            // Example: with 30 configured, the start notices carry 30, the ticks report 29 down to
            // 1, and the thirtieth tick raises the alarm; a value of 0 or less fires on the first
            // tick.
            _secondsLeft = Config.Application.PreMandownTimeoutIntervalSeconds;
            _manager.Notify(StateKind.CountdownStarted, _secondsLeft);
            _manager.Notify(StateKind.PreAlarm, _secondsLeft);
            _manager.Notify(StateKind.Emergency, Tuple.Create(EventKind.ManDownPreAlarm, _secondsLeft));
            _manager.Notify(StateKind.MandownCountdownTick, _secondsLeft);
            services.MandownCountdownTimerService.StartTimer(1000, countdownTick);
        }

        /// <summary>
        /// Runs as the timer's callback with nobody awaiting it, so a failing alarm is caught and
        /// logged here.
        /// </summary>
        private async void countdownTick()
        {
            _secondsLeft--;
            if (_secondsLeft > 0)
            {
                _manager.Notify(StateKind.MandownCountdownTick, _secondsLeft);
                return;
            }

            // The countdown is stopped before the alarm so no further tick can fire it a second
            // time.
            stopCountdown();
            try
            {
                await RunMandown();
            }
            catch (Exception ex)
            {
                Lo.Error(_Tag, ex, "Man-down alarm failed");
            }
        }

        private void stopCountdown()
        {
            var services = ApplicationStateManager.Services;
            services.MandownCountdownTimerService.StopTimer();
            if (services.ManDownService.IsPreAlarmRunning)
            {
                services.ManDownService.StopPreAlarm();
            }

            _manager.Notify(StateKind.CountdownStopped);
        }

        /// <summary>
        /// The user answered the pre-alarm: the countdown stops and man-down detection starts over.
        /// </summary>
        public void StopPreAlarm()
        {
            if (current != MandownState.PreAlarm)
            {
                return;
            }

            stopCountdown();
            _manager.Holder.Set(MandownState.None);
            _manager.Notify(StateKind.MandownResetTimer);
        }

        /// <summary>
        /// Does not check the state; the alarm's start time is now.
        /// </summary>
        public Task<bool> RunMandown()
        {
            return fire(false, ApplicationStateManager.Now);
        }

        public Task<bool> RestoreMandown()
        {
            // A pre-alarm left by a restart is not resumed; it is cleared and false is returned.
            if (current == MandownState.PreAlarm)
            {
                _manager.Holder.Set(MandownState.None);
            }

            return current == MandownState.Alarm
                ? fire(true, _manager.Holder.MandownStartedTimeSpan)
                : Task.FromResult(false);
        }

        private async Task<bool> fire(bool isRestore, long startedAt)
        {
            var isFired = await ApplicationStateManager.Services.ManDownService.FireManDown(isRestore);
            // A failed fire puts the state back to None, for a new alarm and for a restore alike.
            if (!isFired)
            {
                _manager.Holder.Set(MandownState.None);
                _manager.Notify(StateKind.AlarmNotStarted);
                return false;
            }

            // The start is stored only after the service succeeded; a restore writes back the
            // value it read.
            _manager.Holder.SetTime(nameof(IApplicationStateHolder.MandownStartedTimeSpan), startedAt);
            _manager.Holder.Set(MandownState.Alarm);
            _manager.Notify(StateKind.MandownFired);
            _manager.EventFired();
            return true;
        }

        public async Task<bool> CancelEvent()
        {
            var state = current;
            if (state == MandownState.None)
            {
                return false;
            }

            if (state == MandownState.PreAlarm)
            {
                stopCountdown();
            }

            _manager.Holder.Set(MandownState.None);
            // The service is asked only for a fired alarm, because || short-circuits; a pre-alarm
            // yields true. The state is already None during that await.
            var isCanceled = state != MandownState.Alarm || await ApplicationStateManager.Services.ManDownService.CancelEvent();
            _manager.Holder.SetTime(nameof(IApplicationStateHolder.MandownStartedTimeSpan), 0);
            _manager.Notify(StateKind.MandownCanceled);
            // EventEnded pairs with the EventFired in fire, so only a fired alarm ends the event.
            if (state == MandownState.Alarm)
            {
                _manager.EventEnded();
            }

            return isCanceled;
        }

        /// <summary>
        /// Man-down with rest-position detection needs a calibrated device; without it the setting
        /// is not usable and, if asked, the user is told so.
        /// </summary>
        public bool CheckMandownSettingAfterReworkingRestPositionLogic(bool showDialog)
        {
            var settings = Config.Application;
            // Valid unless all three hold: man-down on, rest position on, device not calibrated.
            // Man-down on with rest position off gives true without calibration.
            var isValid = !settings.IsMandownEnabled || !settings.IsRestPositionEnabled || settings.IsCalibrated;
            if (!isValid && showDialog)
            {
                ApplicationStateManager.Services.DialogService.ShowDialog(Resources.MandownTitle, Resources.MandownRestPositionHintForIs655, Resources.OK);
            }

            return isValid;
        }
    }
}
