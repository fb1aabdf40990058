/*
 * Runs lifechecks on top of EventService. A direct lifecheck fires at once unless an emergency or
 * man-down is already on. A remote one starts a countdown on the lifecheck timer, tells the server
 * through a status check, and fires the lifecheck when the timer runs out. The running flag is
 * static and shared by every instance. Every path that fires or cancels a lifecheck stops the
 * countdown first, so a pending timer cannot fire a second one.
 */
using System;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;

namespace VALSAFEN.Mobile.Common.Service
{
    /// <summary>
    /// Lifecheck alarm raised when a countdown ran out, the test lifecheck, and the remote
    /// lifecheck whose countdown runs on the lifecheck timer before it fires.
    /// </summary>
    public class LifecheckService : EventService, ILifecheckService
    {
        /// <summary>
        /// Null until a remote countdown first needs the timer.
        /// </summary>
        private ILifecheckTimerService _remoteTimer;

        public LifecheckService(IEventProxy eventProxy, IBeaconDataProvider beaconDataProvider, ISoundPlayerBuilder soundPlayerBuilder, IDateTimeService dateTimeService, IApplicationStatusService applicationStatusService, IDialogService dialogService, ICallingObserver callingObserver, IEventRetryObserver eventRetryObserver, ITimerService repeatEventTimer, IGpsDataProvider gpsDataProvider, IPermissionService permissionService, IBatteryService batteryService, IWifiManager wifiManager)
            : base(eventProxy, beaconDataProvider, applicationStatusService, soundPlayerBuilder, dateTimeService, dialogService, callingObserver, eventRetryObserver, repeatEventTimer, gpsDataProvider, permissionService, batteryService, wifiManager)
        {
        }

        /// <summary>
        /// True while a remote lifecheck counts down; the status report carries it.
        /// </summary>
        public static bool IsRemoteLifecheckRunning { get; private set; }

        /// <summary>
        /// Resolved from the container on first use and then kept.
        /// </summary>
        private ILifecheckTimerService remoteTimer => _remoteTimer ?? (_remoteTimer = Ioc.Resolve<ILifecheckTimerService>());

        public async Task<LifecheckResult> FireLifecheck(long lifecheckTimeStarted, bool isRestore = false)
        {
            if (EventHelper.IsEmergencyFired || EventHelper.IsMandownFired)
            {
                return LifecheckResult.AnotherAlarmIsOn;
            }

            // Clears the remote flag and timer before the alarm, so the status no longer reports a
            // countdown.
            stopRemoteCountdown();
            await FireEvent(EventKind.Lifecheck, lifecheckTimeStarted, true, isRestore).ConfigureAwait(false);
            return LifecheckResult.Fired;
        }

        public async Task<LifecheckResult> FireRemoteLifecheck(long lifecheckTimeStarted, TimeSpan countdown, bool isRestore = false)
        {
            if (EventHelper.IsEmergencyFired || EventHelper.IsMandownFired)
            {
                return LifecheckResult.AnotherAlarmIsOn;
            }

            // A restored countdown runs only for the time left.
            var left = isRestore
                ? countdown - TimeSpan.FromMilliseconds(_dateTimeService.GetUtcNowUnixMilliseconds() - lifecheckTimeStarted)
                : countdown;
            // Restore example: a 10 minute countdown started 4 minutes ago runs 6 more minutes.
            // One started 12 minutes ago has minus 2 minutes left and fires at once, stamped with
            // the current time rather than the original start.
            if (left <= TimeSpan.Zero)
            {
                return await FireLifecheck(_dateTimeService.GetUtcNowUnixMilliseconds()).ConfigureAwait(false);
            }

            IsRemoteLifecheckRunning = true;
            remoteTimer.StartTimer((long)left.TotalMilliseconds, async () =>
            {
                // Stops first so the flag is cleared even when FireLifecheck refuses because
                // another alarm is on.
                stopRemoteCountdown();
                await FireLifecheck(_dateTimeService.GetUtcNowUnixMilliseconds()).ConfigureAwait(false);
            });
            // Sent after the flag is set, so the status report shows the countdown as running.
            await _applicationStatusService.SendStatusCheck(true).ConfigureAwait(false);
            // NotFired means the countdown is running, not that the call failed.
            return LifecheckResult.NotFired;
        }

        public async Task<bool> FireTestLifecheck()
        {
            // Sent directly through SendEvent rather than FireEvent; true unless the resulting
            // state is Unknown.
            return await SendEvent(EventKind.TestLifecheck, _dateTimeService.GetUtcNowUnixMilliseconds()).ConfigureAwait(false) != Server.EventState.Unknown;
        }

        public async Task CancelRemoteLifecheck()
        {
            // Without a running countdown, nothing is sent.
            if (IsRemoteLifecheckRunning)
            {
                stopRemoteCountdown();
                await _applicationStatusService.SendStatusCheck(true).ConfigureAwait(false);
            }
        }

        public override Task<bool> CancelEvent()
        {
            stopRemoteCountdown();
            return CancelEvent(EventKind.CancelLifecheck);
        }

        private void stopRemoteCountdown()
        {
            IsRemoteLifecheckRunning = false;
            // Uses the field, not the lazy property, so stopping never resolves a timer that was
            // never started.
            _remoteTimer?.StopTimer();
        }
    }
}
