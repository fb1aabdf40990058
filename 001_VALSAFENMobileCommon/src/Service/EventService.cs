using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Server;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;
using VALSAFEN.Mobile.Common.Utilities;

namespace VALSAFEN.Mobile.Common.Service
{
    /// <summary>
    /// Base of the event services. Sends ValsafenEventDto with battery, GPS, beacon and Wi-Fi data
    /// through IEventProxy, keeps events the server did not take and sends them again in order
    /// (before the next event, and on each EventRetryObserver tick; one queue for all the event
    /// services), and runs the alarm: the calling observer and the alarm sound.
    /// </summary>
    public abstract class EventService : IEventService
    {
        private const string _Tag = nameof(EventService);

        /// <summary>
        /// Local time the server last took an event.
        /// </summary>
        protected static DateTime lastEventSentTime;

        protected readonly IEventProxy _eventProxy;
        protected readonly IBeaconDataProvider _beaconDataProvider;
        protected readonly IApplicationStatusService _applicationStatusService;
        protected readonly ISoundPlayerBuilder _soundPlayerBuilder;
        protected readonly IDateTimeService _dateTimeService;
        protected readonly IDialogService _dialogService;
        protected readonly ICallingObserver _callingObserver;
        protected readonly IEventRetryObserver _eventRetryObserver;
        protected readonly ITimerService _repeatEventTimer;
        protected readonly IGpsDataProvider _gpsDataProvider;
        protected readonly IPermissionService _permissionService;
        protected readonly IBatteryService _batteryService;
        protected readonly IWifiManager _wifiManager;

        private static readonly List<ValsafenEventDto> _unsentEvents = new List<ValsafenEventDto>();
        private static readonly System.Threading.SemaphoreSlim _sendLock = new System.Threading.SemaphoreSlim(1);
        private static readonly List<IEventRetryObserver> _retryObservers = new List<IEventRetryObserver>();
        private ISoundPlayer _alarmPlayer;

        protected EventService(IEventProxy eventProxy, IBeaconDataProvider beaconDataProvider, IApplicationStatusService applicationStatusService, ISoundPlayerBuilder soundPlayerBuilder, IDateTimeService dateTimeService, IDialogService dialogService, ICallingObserver callingObserver, IEventRetryObserver eventRetryObserver, ITimerService repeatEventTimer, IGpsDataProvider gpsDataProvider, IPermissionService permissionService, IBatteryService batteryService, IWifiManager wifiManager)
        {
            _eventProxy = eventProxy;
            _beaconDataProvider = beaconDataProvider;
            _applicationStatusService = applicationStatusService;
            _soundPlayerBuilder = soundPlayerBuilder;
            _dateTimeService = dateTimeService;
            _dialogService = dialogService;
            _callingObserver = callingObserver;
            _eventRetryObserver = eventRetryObserver;
            _repeatEventTimer = repeatEventTimer;
            _gpsDataProvider = gpsDataProvider;
            _permissionService = permissionService;
            _batteryService = batteryService;
            _wifiManager = wifiManager;
            _eventRetryObserver.OnRetry += async (s, e) => await ResendUnsentEvents().ConfigureAwait(false);
            _retryObservers.Add(_eventRetryObserver);
        }

        /// <summary>
        /// The plain service has nothing to cancel; the alarm services send their cancel kind.
        /// </summary>
        public virtual Task<bool> CancelEvent()
        {
            StopAlarm();
            return Task.FromResult(true);
        }

        public virtual async Task RepeatEvent(EventKind eventType)
        {
            await SendEvent(eventType, _dateTimeService.GetUtcNowUnixMilliseconds()).ConfigureAwait(false);
        }

        public void StartAlarmtSound()
        {
            _alarmPlayer?.Stop();
            _alarmPlayer = _soundPlayerBuilder
                .SetPlaySound(r => r.PlayAlarmAudio())
                .SetStopSound(r => r.StopAlarmAudio())
                .SetSoundSettings(true, true, true)
                .Build();
            _alarmPlayer.Play();
        }

        /// <summary>
        /// Sends the event (unless restoring one sent before a restart). An alarm also starts the
        /// calling observer and, when that does not run, the alarm sound. Returns true when the
        /// alarm is raised (sent or waiting to be sent again), for other events when the server
        /// took it.
        /// </summary>
        protected async Task<bool> FireEvent(EventKind eventKind, long timestamp, bool isAlarm, bool isRestore)
        {
            if (isAlarm)
            {
                StartAlarm();
                _repeatEventTimer.StartTimer(Config.Application.LocationUpdateIntervalSeconds * 1000L, () => repeatAlarm(eventKind));
            }

            if (isRestore)
            {
                // Unsent events are kept in memory only: after a restart the restored alarm is sent again.
                if (Config.Events.IsNeedResendEvent && _unsentEvents.Count == 0)
                {
                    await RepeatEvent(eventKind).ConfigureAwait(false);
                }

                return true;
            }

            var state = await SendEvent(eventKind, timestamp).ConfigureAwait(false);
            return isAlarm || state != EventState.Unknown;
        }

        protected void StartAlarm()
        {
            _callingObserver.Run();
            if (!_callingObserver.IsRunning)
            {
                StartAlarmtSound();
            }
        }

        /// <summary>
        /// While the alarm runs, it is sent again at each location interval with the latest location,
        /// unless earlier events still wait to be sent.
        /// </summary>
        private async void repeatAlarm(EventKind eventKind)
        {
            if (_unsentEvents.Count == 0)
            {
                await RepeatEvent(eventKind).ConfigureAwait(false);
            }
        }

        protected void StopAlarm()
        {
            _repeatEventTimer.StopTimer();
            _callingObserver.Stop();
            _alarmPlayer?.Stop();
            _alarmPlayer = null;
        }

        /// <summary>
        /// Sends the cancel kind after stopping the alarm; true when the server took it.
        /// </summary>
        protected async Task<bool> CancelEvent(EventKind cancelKind)
        {
            StopAlarm();
            var state = await SendEvent(cancelKind, _dateTimeService.GetUtcNowUnixMilliseconds()).ConfigureAwait(false);
            return state != EventState.Unknown;
        }

        /// <summary>
        /// Earlier unsent events go first so the server sees them in order; while they cannot be
        /// sent, the new event waits behind them and Unknown is returned.
        /// </summary>
        protected async Task<EventState> SendEvent(EventKind eventKind, long timestamp, int countDownMinutes = 0)
        {
            var eventDto = new ValsafenEventDto
            {
                EventTimestamp = timestamp,
                EventKind = eventKind,
                Battery = _batteryService.BatteryLevel,
                Location = getLocationData(),
                CountDownMinutes = countDownMinutes
            };

            await _sendLock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (!await sendQueued().ConfigureAwait(false))
                {
                    enqueue(eventDto);
                    return EventState.Unknown;
                }

                var state = await send(eventDto).ConfigureAwait(false);
                if (state == EventState.Unknown)
                {
                    enqueue(eventDto);
                }

                return state;
            }
            finally
            {
                _sendLock.Release();
            }
        }

        protected async Task ResendUnsentEvents()
        {
            await _sendLock.WaitAsync().ConfigureAwait(false);
            try
            {
                await sendQueued().ConfigureAwait(false);
            }
            finally
            {
                _sendLock.Release();
            }
        }

        private async Task<bool> sendQueued()
        {
            while (_unsentEvents.Count > 0)
            {
                if (await send(_unsentEvents[0]).ConfigureAwait(false) == EventState.Unknown)
                {
                    return false;
                }

                _unsentEvents.RemoveAt(0);
            }

            if (Config.Events.IsNeedResendEvent)
            {
                Config.Events.IsNeedResendEvent = false;
                _retryObservers.ForEach(o => o.Stop());
                Ioc.Resolve<IStatusBarService>()?.HideAlarmNotSentProblems();
            }

            return true;
        }

        private void enqueue(ValsafenEventDto eventDto)
        {
            _unsentEvents.Add(eventDto);
            Config.Events.IsNeedResendEvent = true;
            Ioc.Resolve<IStatusBarService>()?.ShowAlarmNotSentProblems();
            _eventRetryObserver.Run();
        }

        private async Task<EventState> send(ValsafenEventDto eventDto)
        {
            try
            {
                var state = await _eventProxy.SendEvent(eventDto).ConfigureAwait(false);
                if (state != EventState.Unknown)
                {
                    lastEventSentTime = _dateTimeService.GetNowDateTime();
                }

                return state;
            }
            catch (Exception ex)
            {
                Lo.Error(_Tag, ex, "SendEvent {0} failed", eventDto.EventKind);
                return EventState.Unknown;
            }
        }

        private LocationData getLocationData()
        {
            var locationData = new LocationData();
            var gpsLocation = _gpsDataProvider.LastKnownLocation;
            if (GpsLocation.IsNullOrEmpty(gpsLocation))
            {
                // Before the GPS runs (an alarm's first event), the phone's last known fix.
                gpsLocation = Ioc.Resolve<IGps>()?.LastLocation;
            }

            if (!GpsLocation.IsNullOrEmpty(gpsLocation))
            {
                locationData.GpsData = new List<GpsPosition> { gpsLocation.ToGpsPosition() };
            }

            var beacons = _beaconDataProvider.BeaconPositions;
            if (beacons != null && beacons.Count > 0)
            {
                locationData.BeaconData = beacons.ToList();
            }

            var wifi = _wifiManager.IsWifiEnabled ? _wifiManager.GetNetworkData() : null;
            if (!string.IsNullOrEmpty(wifi?.Bssid))
            {
                (locationData.BeaconData ?? (locationData.BeaconData = new List<BeaconPosition>())).Add(new BeaconPosition
                {
                    BeaconId = wifi.Bssid,
                    Address = wifi.Ssid,
                    Strength = (int)wifi.SignalStrength,
                    Timestamp = wifi.Timestamp,
                    Type = BeaconType.WiFi
                });
            }

            return locationData;
        }
    }
}
