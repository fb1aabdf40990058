/*
 * Sends tracking events and switches GPS and beacon tracking on and off through the state machine,
 * relying on EventService for event delivery. SendTrackingData does nothing while an emergency is
 * fired; otherwise it fires a tracking event stamped with the current UTC time in Unix
 * milliseconds. StopInitialTracking stops beacons at once and GPS one second later, and
 * StartInitialTracking cancels that pending GPS stop before starting again. GetLastUpdateTime
 * reports the later of the last permanent GPS fix and the last sent event.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Service.Tracking;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using Plugin.Settings;

namespace VALSAFEN.Mobile.Common.Service
{
	public class TrackingService : EventService, ITrackingService, ITrackingDataProvider
	{
		private CancellationTokenSource _delayedStop;

		public TrackingService(IEventProxy eventProxy, IBeaconDataProvider beaconDataProvider, ISoundPlayerBuilder soundPlayerBuilder, IDateTimeService dateTimeService, IApplicationStatusService applicationStatusService, IDialogService dialogService, ICallingObserver callingObserver, IEventRetryObserver eventRetryObserver, ITimerService repeatEventTimer, IGpsDataProvider gpsDataProvider, IPermissionService permissionService, IBatteryService batteryService, IWifiManager wifiManager)
			: base(eventProxy, beaconDataProvider, applicationStatusService, soundPlayerBuilder, dateTimeService, dialogService, callingObserver, eventRetryObserver, repeatEventTimer, gpsDataProvider, permissionService, batteryService, wifiManager)
		{
		}

		public async Task<bool> SendTrackingData(bool isPermamentTracking = false)
		{
		    // While an emergency is active no tracking event is sent and the result is false.
		    if (EventHelper.IsEmergencyFired)
		    {
		        return false;
		    }
            
            var timestamp = DateTime.UtcNow.ToUnixTimeMilliseconds();
			// Permanent tracking sends RepeatedlyTrackingData, any other call sends TrackingData.
			return await FireEvent(isPermamentTracking ? EventKind.RepeatedlyTrackingData : EventKind.TrackingData,
				timestamp, false, false).ConfigureAwait(false);
		}

        public void StartInitialTracking()
        {
            // Cancelling the token drops a GPS stop queued by StopInitialTracking less than a
            // second ago, so a quick stop and start leaves GPS running.
            _delayedStop?.Cancel();
            if (Config.Application.IsGpsScanningEnabled)
            {
                // GPS starts only when GPS scanning is enabled in config, while beacon tracking
                // starts in every case.
                StateMachine.Manager.ChangeLocationTrackingStatus().StartTracking(true);
            }

            StateMachine.Manager.ChangeBeaconTrackingStatus().StartTracking();
        }

        public void StopInitialTracking()
        {
            if (Config.Application.IsGpsScanningEnabled)
            {
                // Stopping GPS is delayed by one second and runs on a task continuation, while the
                // beacon stop happens immediately; a start within that second cancels it.
                _delayedStop = new CancellationTokenSource();
                Task.Delay(1000, _delayedStop.Token).ContinueWith(t =>
                {
                    // Because of OnlyOnRanToCompletion this runs only if the delay finished; a
                    // cancelled delay skips the stop.
                    StateMachine.Manager.ChangeLocationTrackingStatus().StopTracking(true);
                }, TaskContinuationOptions.OnlyOnRanToCompletion);
            }

            StateMachine.Manager.ChangeBeaconTrackingStatus().StopTracking(false);
        }

        public DateTime GetLastUpdateTime()
        {
            // The stored UTC fix time is turned into local time before the comparison, so a fix at
            // 10:00 local and an event sent at 10:02 yields 10:02.
            var lastLocationTime = _gpsDataProvider.UtcTimeOfLastKnownPermamentLocation.ToLocalTime();
            return lastLocationTime > EventService.lastEventSentTime
                ? lastLocationTime
                : EventService.lastEventSentTime;
        }
    }
}
