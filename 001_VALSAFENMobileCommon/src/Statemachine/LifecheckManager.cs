/*
 * Runs the lifecheck countdown over the state holder and the timer service. RunLifecheck stores
 * the interval and start time, sets Countdown and starts the timer, and a reset runs the same
 * interval again from now. The timer's alarm callback goes through fire into fireLifecheck, which
 * asks the lifecheck service to raise the alarm and then moves to Alarm or back to None. The
 * holder's state, start time and interval are all the state there is, so RestoreLifecheck can pick
 * up after a restart. Every public entry checks the current state first and returns false when it
 * does not apply.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Statemachine.Interfaces;
using VALSAFEN.Mobile.Common.Utilities;

namespace VALSAFEN.Mobile.Common.Statemachine
{
    /// <summary>
    /// Lifecheck: a countdown the user confirms (reset) before it runs out; when it runs out the
    /// lifecheck service raises the alarm. Start time and interval are kept so a restart resumes it.
    /// </summary>
    public class LifecheckManager : ILifecheckManager
    {
        private const string _Tag = nameof(LifecheckManager);
        /// <summary>
        /// Holder key for the interval, written in milliseconds through SetTime and read back
        /// through GetTime.
        /// </summary>
        private const string _IntervalKey = "LifecheckInterval";

        /// <summary>
        /// Seconds before the alarm at which the phone vibrates and warns.
        /// </summary>
        private static readonly List<int> _vibrationSeconds = new List<int> { 60, 30, 10 };

        private readonly ApplicationStateManager _manager;

        public LifecheckManager(ApplicationStateManager manager)
        {
            _manager = manager;
        }

        private LifecheckState current => _manager.Holder.CurrentLifecheckState;

        /// <summary>
        /// Start of the countdown, or of the alarm once it has fired, and 0 when nothing runs;
        /// RestoreLifecheck reads it as Unix milliseconds.
        /// </summary>
        private long startedAt
        {
            get => _manager.Holder.LifecheckStartedTimeSpan;
            set => _manager.Holder.SetTime(nameof(IApplicationStateHolder.LifecheckStartedTimeSpan), value);
        }

        private TimeSpan interval
        {
            get => TimeSpan.FromMilliseconds(_manager.Holder.GetTime(_IntervalKey));
            set => _manager.Holder.SetTime(_IntervalKey, (long)value.TotalMilliseconds);
        }

        /// <summary>
        /// Only starts from None, so a second call while a countdown or alarm runs returns false.
        /// Interval and start are stored before the state changes, so a restore never finds
        /// Countdown without them.
        /// </summary>
        public Task<bool> RunLifecheck(TimeSpan interval)
        {
            if (current != LifecheckState.None)
            {
                return Task.FromResult(false);
            }

            this.interval = interval;
            startedAt = ApplicationStateManager.Now;
            _manager.Holder.Set(LifecheckState.Countdown);
            startCountdown(interval);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Same rules and the same countdown as a normal lifecheck.
        /// </summary>
        public Task<bool> RunDisconnectLifecheck(TimeSpan interval)
        {
            return RunLifecheck(interval);
        }

        /// <summary>
        /// Only a running countdown can be reset. The timer is stopped first so the old countdown
        /// cannot fire, then the full stored interval runs again from now, with LifecheckReset in
        /// place of the start notice.
        /// </summary>
        public Task<bool> ResetLifecheckCountdown()
        {
            if (current != LifecheckState.Countdown)
            {
                return Task.FromResult(false);
            }

            ApplicationStateManager.Services.LifecheckTimerService2.StopTimer();
            startedAt = ApplicationStateManager.Now;
            _manager.Notify(StateKind.LifecheckReset);
            startCountdown(interval, false);
            return Task.FromResult(true);
        }

        /// <summary>
        /// The warning points, warn, the alarm callback and tick go to the timer together, and the
        /// alarm callback always passes isRestore false. The start notice carries the local end
        /// time: 5 minutes left at 10:00 gives 10:05.
        /// </summary>
        private void startCountdown(TimeSpan timeLeft, bool notifyStart = true)
        {
            var services = ApplicationStateManager.Services;
            services.LifecheckTimerService2.StartTimer(_vibrationSeconds, warn, timeLeft, () => fire(false), tick);
            if (notifyStart)
            {
                _manager.Notify(StateKind.LifecheckCountdownStart, DateTime.Now.Add(timeLeft));
            }
        }

        private void warn()
        {
            var ringtoneService = ApplicationStateManager.Services.RingtoneService;
            ringtoneService.Vibration(VibrationPower.Default);
            ringtoneService.PlayLifecheckPreAlarmAudio();
        }

        private void tick(TimeSpan timeLeft)
        {
            _manager.Notify(StateKind.LifecheckCountdownTick, timeLeft);
        }

        /// <summary>
        /// The timer's alarm callback; a failure is logged, as nobody awaits it.
        /// </summary>
        private async void fire(bool isRestore)
        {
            try
            {
                await fireLifecheck(isRestore);
            }
            catch (Exception ex)
            {
                Lo.Error(_Tag, ex, "Lifecheck alarm failed");
            }
        }

        private async Task<bool> fireLifecheck(bool isRestore)
        {
            var services = ApplicationStateManager.Services;
            // The timer is stopped before the service call so no tick or second alarm arrives
            // while it is awaited. Any result but Fired ends the lifecheck: None, start 0,
            // AlarmNotStarted and false.
            services.LifecheckTimerService2.StopTimer();
            _manager.Notify(StateKind.LifecheckCountdownStop);

            var result = await services.LifecheckService.FireLifecheck(startedAt, isRestore);
            if (result != LifecheckResult.Fired)
            {
                _manager.Holder.Set(LifecheckState.None);
                startedAt = 0;
                _manager.Notify(StateKind.AlarmNotStarted);
                return false;
            }

            if (!isRestore)
            {
                // From now on the start is the alarm's, which the event observer ends after an hour.
                startedAt = ApplicationStateManager.Now;
            }

            _manager.Holder.Set(LifecheckState.Alarm);
            _manager.Notify(StateKind.LifecheckFired);
            _manager.EventFired();
            return true;
        }

        /// <summary>
        /// A countdown left by a restart goes on with the time it had left, or fires if that time has
        /// passed; a fired lifecheck is raised again.
        /// </summary>
        public async Task<bool> RestoreLifecheck()
        {
            switch (current)
            {
                case LifecheckState.Countdown:
                    // Worked example: start 10:00:00 UTC and interval 5 minutes; at 10:03:20 this
                    // gives 1:40, and the countdown resumes for 100 seconds; at 10:06 it is
                    // negative and the lifecheck fires at once.
                    var timeLeft = DateTimeOffset.FromUnixTimeMilliseconds(startedAt).Add(interval) - DateTimeOffset.UtcNow;
                    if (timeLeft > TimeSpan.Zero)
                    {
                        startCountdown(timeLeft);
                        return true;
                    }

                    // The alarm was never raised, so this is a fresh fire (isRestore false) and
                    // the alarm's start becomes now.
                    return await fireLifecheck(false);
                case LifecheckState.Alarm:
                    // A restore keeps the stored alarm start, which the service gets together with
                    // isRestore true.
                    return await fireLifecheck(true);
                default:
                    return false;
            }
        }

        public void CheckNotFinishedLifecheck()
        {
            // Only acts when a state is stored but the timer is not running, i.e. a countdown or
            // alarm left behind; the restore is started without waiting for its result.
            if (current != LifecheckState.None && !ApplicationStateManager.Services.LifecheckTimerService2.IsRunning)
            {
                _ = RestoreLifecheck();
            }
        }

        /// <summary>
        /// Stops the countdown, or ends the fired alarm through the service, its state first (as the
        /// emergency's).
        /// </summary>
        public async Task<bool> CancelEvent()
        {
            // The state is read once, so the later steps act on the state the call began with.
            var state = current;
            if (state == LifecheckState.None)
            {
                return false;
            }

            var services = ApplicationStateManager.Services;
            services.LifecheckTimerService2.StopTimer();
            // A countdown ends locally and returns true; only a fired alarm goes to the service.
            if (state != LifecheckState.Alarm)
            {
                end();
                return true;
            }

            // The state is cleared before the await, so the lifecheck already reads None during
            // the service call. The local end happens whatever the service answers; only the
            // return value reports it.
            _manager.Holder.Set(LifecheckState.None);
            var isCanceled = await services.LifecheckService.CancelEvent();
            startedAt = 0;
            _manager.Notify(StateKind.LifecheckCanceled);
            _manager.EventEnded();
            return isCanceled;
        }

        public async Task<bool> AbortRemoteLifecheckCountdown()
        {
            // Only for a countdown. The timer stops before the remote cancel is awaited, and true
            // is returned once that completes.
            if (current != LifecheckState.Countdown)
            {
                return false;
            }

            var services = ApplicationStateManager.Services;
            services.LifecheckTimerService2.StopTimer();
            await services.LifecheckService.CancelRemoteLifecheck();
            end();
            return true;
        }

        /// <summary>
        /// Ends a countdown that did not fire.
        /// </summary>
        private void end()
        {
            _manager.Holder.Set(LifecheckState.None);
            startedAt = 0;
            _manager.Notify(StateKind.LifecheckCountdownStop);
            _manager.Notify(StateKind.LifecheckCanceled);
        }
    }
}
