/*
 * Handles the man-down sequence on top of EventService. StartPreAlarm plays a loud pre-alarm with
 * vibration and tells the server how many minutes remain. The pre-alarm ends through FireManDown,
 * through CancelEvent, or through ResetMandownEvent when the user responds. The two events let
 * subscribers react to a cancel and restart the man-down timer.
 */
using System;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Configuration;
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
    /// Man-down: the pre-alarm (sound, vibration, and the server told how long it lasts) while the
    /// state machine counts down, then the man-down alarm.
    /// </summary>
    public class ManDownService : EventService, IManDownService
    {
        /// <summary>
        /// Player of the running pre-alarm; null when none runs.
        /// </summary>
        private ISoundPlayer _preAlarmPlayer;

        public ManDownService(IEventProxy eventProxy, IBeaconDataProvider beaconDataProvider, ISoundPlayerBuilder soundPlayerBuilder, IDateTimeService dateTimeService, IApplicationStatusService applicationStatusService, IDialogService dialogService, ICallingObserver callingObserver, IEventRetryObserver eventRetryObserver, ITimerService repeatEventTimer, IGpsDataProvider gpsDataProvider, IPermissionService permissionService, IBatteryService batteryService, IWifiManager wifiManager)
            : base(eventProxy, beaconDataProvider, applicationStatusService, soundPlayerBuilder, dateTimeService, dialogService, callingObserver, eventRetryObserver, repeatEventTimer, gpsDataProvider, permissionService, batteryService, wifiManager)
        {
        }

        public event Action OnManDownEventCancel;

        public event Action OnManDownEventResetTimer;

        public bool IsPreAlarmRunning { get; private set; }

        public void StartPreAlarm()
        {
            // A second start while one runs, or a start after any event has fired, is ignored.
            if (IsPreAlarmRunning || EventHelper.IsFired)
            {
                return;
            }

            IsPreAlarmRunning = true;
            // Max volume, loudspeaker and headset routing are all on for the pre-alarm.
            _preAlarmPlayer = _soundPlayerBuilder
                .SetPlaySound(r => r.PlayPreAlarmAudio())
                .SetStopSound(r => r.StopPreAlarmAudio())
                .SetSoundSettings(true, true, true)
                .Build();
            _preAlarmPlayer.Play();
            // Vibration runs alongside the sound. The timeout sent below is rounded up to whole
            // minutes: 30 or 60 seconds give 1, 61 gives 2, and 0 gives 0. The send is not
            // awaited, so the pre-alarm does not wait for the server.
            _preAlarmPlayer.Vibrate(VibrationPower.High);

            // The server learns how many minutes are left before the man-down alarm.
            _ = SendEvent(EventKind.ManDownPreAlarm, _dateTimeService.GetUtcNowUnixMilliseconds(), (Config.Application.PreMandownTimeoutIntervalSeconds + 59) / 60);
        }

        public void StopPreAlarm()
        {
            // Can be called when nothing runs: the flag is cleared and the null player is skipped.
            IsPreAlarmRunning = false;
            _preAlarmPlayer?.Stop();
            _preAlarmPlayer = null;
        }

        public async Task<bool> FireManDown(bool isRestore = false)
        {
            // The pre-alarm stops even when the man-down is then refused because an emergency or
            // lifecheck is on.
            StopPreAlarm();
            if (EventHelper.IsEmergencyFired || EventHelper.IsLifecheckFired)
            {
                return false;
            }

            return await FireEvent(EventKind.ManDown, _dateTimeService.GetUtcNowUnixMilliseconds(), true, isRestore).ConfigureAwait(false);
        }

        public Task<bool> FireTestManDown()
        {
            // Test man-downs skip the conflict check and pass false for both flags.
            return FireEvent(EventKind.TestManDown, _dateTimeService.GetUtcNowUnixMilliseconds(), false, false);
        }

        public override Task<bool> CancelEvent()
        {
            StopPreAlarm();
            // Subscribers hear of the cancel before the cancel event is sent.
            OnManDownEventCancel?.Invoke();
            return CancelEvent(EventKind.CancelManDown);
        }

        public Task RepeatManDown()
        {
            return RepeatEvent(EventKind.ManDown);
        }

        /// <summary>
        /// The user moved or pressed a key during the pre-alarm: no alarm, and the man-down
        /// detection starts again.
        /// </summary>
        public void ResetMandownEvent()
        {
            StopPreAlarm();
            ResetTimerForManDown();
        }

        public void ResetTimerForManDown()
        {
            // Only raises the event and leaves the pre-alarm alone, unlike ResetMandownEvent.
            OnManDownEventResetTimer?.Invoke();
        }

        public void PreventManDownWithNotifier()
        {
            ResetMandownEvent();
            // The auto-released notifier finishes right after it starts, so no reference needs to
            // be kept to stop it.
            _soundPlayerBuilder.SetPlaySound(r => r.PlayCustomNotificationAudio()).SetAutoReleae(true).Build().Play();
        }
    }
}
