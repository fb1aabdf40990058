/*
 * Controls GPS and beacon tracking for the state machine. Both managers fetch the current tracker
 * from the services on every use, wire its events to the manager's notices once per instance, and
 * mirror On/Off in the holder with a notice only on a real transition. LocationTrackingManager
 * keeps initial tracking in a flag that only StopTracking(true) clears, so other stops cannot end
 * alarm tracking. BeaconTrackingManager refuses to stop while the monitor, continuous scanning or,
 * on request, a fired alarm still needs it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Service.Tracking;
using VALSAFEN.Mobile.Common.Service.Tracking.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine.Interfaces;
using VALSAFEN.Mobile.Common.ViewModels;

namespace VALSAFEN.Mobile.Common.Statemachine
{
    /// <summary>
    /// GPS tracking through IGpsTracker. Initial tracking (while an alarm runs) and the other
    /// tracking (the tracking screen, permanent tracking) are kept apart: the GPS stops only when
    /// neither needs it. The tracker's events reach the listeners as TrackingUpdate,
    /// PermamentLocationUpdate, SingleTrackingUpdate, LocationAccuracyChanged and
    /// LocationTrackingFailedToStart.
    /// </summary>
    public class LocationTrackingManager : ILocationTrackingManager
    {
        private static readonly TimeSpan _singleLocationTimeout = TimeSpan.FromSeconds(30);

        private readonly ApplicationStateManager _manager;
        private IGpsTracker _subscribedTracker;
        /// <summary>
        /// Set by any StartTracking(true) and cleared only by StopTracking(true); a non-initial
        /// start never clears it.
        /// </summary>
        private bool _isInitialTracking;

        public LocationTrackingManager(ApplicationStateManager manager)
        {
            _manager = manager;
        }

        /// <summary>
        /// Tracking switched on by the user or the status; permanent tracking leaves it alone.
        /// </summary>
        public bool IsTrackingEnabled { get; set; }

        public bool IsSystemGpsProviderEnabled => ApplicationStateManager.Services.SystemGpsProvider.IsSystemGpsProviderEnabled;

        private IGpsTracker tracker
        {
            get
            {
                var gpsTracker = ApplicationStateManager.Services.GpsTracker;
                // The services may hand out a new tracker. Its events are wired only the first
                // time it is seen, so notices are not doubled.
                if (gpsTracker != _subscribedTracker)
                {
                    _subscribedTracker = gpsTracker;
                    gpsTracker.TrackingUpdated += (s, location) => _manager.Notify(StateKind.TrackingUpdate, location);
                    gpsTracker.PermamentLocationUpdated += (s, location) => _manager.Notify(StateKind.PermamentLocationUpdate, new GpsLocationEventArgs(location));
                    gpsTracker.SingleLocationUpdated += (s, location) => _manager.Notify(StateKind.SingleTrackingUpdate, location);
                    gpsTracker.LocationAccuracyChanged += (s, isGood) => _manager.Notify(StateKind.LocationAccuracyChanged, isGood);
                    gpsTracker.FailedToStartTracking += () => _manager.Notify(StateKind.LocationTrackingFailedToStart);
                }

                return gpsTracker;
            }
        }

        public void StartTracking(bool initial)
        {
            _isInitialTracking |= initial;
            var gpsTracker = tracker;
            if (!gpsTracker.IsTracking)
            {
                gpsTracker.Start();
            }

            // The holder state and notice change only on a real transition, so repeated starts
            // send one notice.
            if (_manager.Holder.CurrentLocationTracking != LocationTracking.On)
            {
                _manager.Holder.Set(LocationTracking.On);
                _manager.Notify(StateKind.LocationTrackingStarted);
            }
        }

        public void StopTracking(bool initial)
        {
            if (initial)
            {
                _isInitialTracking = false;
            }

            // Examples: during an alarm, StopTracking(false) returns because the initial flag is
            // set. When the alarm ends, StopTracking(true) clears the flag but keeps the GPS on if
            // IsTrackingEnabled. StopTracking(false) with tracking enabled and no alarm does stop
            // it, because IsTrackingEnabled only guards the initial stop.
            if (_isInitialTracking || (initial && IsTrackingEnabled) || _manager.Holder.CurrentLocationTracking == LocationTracking.Off)
            {
                return;
            }

            tracker.Stop();
            _manager.Holder.Set(LocationTracking.Off);
            _manager.Notify(StateKind.LocationTrackingStopped);
        }

        public void StartTrackingFuncktionTest() => tracker.StartFunctionTest();

        public void StopTrackingFuncktionTest() => tracker.StopFunctionTest();

        /// <summary>
        /// Waits up to 30 seconds for a fix, starting the GPS for it if it is off; without a fix
        /// the last known location is returned.
        /// </summary>
        public async Task<GpsLocation> GetSingleLocation()
        {
            var gpsTracker = tracker;
            var found = new TaskCompletionSource<GpsLocation>();
            // Either event completes the wait, and TrySetResult ignores any later fix.
            EventHandler<GpsLocation> onLocation = (s, location) => found.TrySetResult(location);
            gpsTracker.SingleLocationUpdated += onLocation;
            gpsTracker.LocationUpdated += onLocation;
            var wasTracking = gpsTracker.IsTracking;
            if (!wasTracking)
            {
                gpsTracker.Start();
            }

            // Returns at the first fix or after 30 seconds, whichever comes first.
            await Task.WhenAny(found.Task, Task.Delay(_singleLocationTimeout));

            gpsTracker.SingleLocationUpdated -= onLocation;
            gpsTracker.LocationUpdated -= onLocation;
            // The GPS is stopped only if this call started it and no tracking was switched on in
            // the meantime.
            if (!wasTracking && _manager.Holder.CurrentLocationTracking == LocationTracking.Off)
            {
                gpsTracker.Stop();
            }

            // Falls back to the data provider's last known location when no fix came in time.
            return found.Task.IsCompleted ? found.Task.Result : ApplicationStateManager.Services.GpsDataProvider.LastKnownLocation;
        }

        public bool CheckSystemGpsLocationState()
        {
            var gpsProvider = ApplicationStateManager.Services.SystemGpsProvider;
            // The system GPS state is refreshed before it is read.
            gpsProvider.CheckSystemGpsState();
            return gpsProvider.IsSystemGpsProviderEnabled;
        }
    }

    /// <summary>
    /// Beacon tracking through IBeaconManager; found beacons reach the listeners as BeaconUpdate.
    /// Continuous scanning (setting, beacon scan mode or beacon-controlled mode) and the beacon monitor
    /// keep it on.
    /// </summary>
    public class BeaconTrackingManager : IBeaconTrackingManager
    {
        private readonly ApplicationStateManager _manager;
        private IBeaconManager _subscribedBeaconManager;
        /// <summary>
        /// Set by StartBeaconMonitor and cleared by StoptBeaconMonitor; while it is set,
        /// StopTracking keeps tracking on.
        /// </summary>
        private bool _isMonitorRunning;

        public BeaconTrackingManager(ApplicationStateManager manager)
        {
            _manager = manager;
        }

        /// <summary>
        /// Any one of these keeps tracking on: the setting, an enabled beacon scan mode, or the
        /// beacon-controlled mode behavior.
        /// </summary>
        private bool isContinuousScanning => Config.Application.IsContinuousScanning || _manager.ChangeScanMode().IsBeaconScanEnabled ||
                                             _manager.Holder.CurrentApplicationModeBehaviorState == ApplicationModeBehavior.BeaconControl;

        private IBeaconManager beaconManager
        {
            get
            {
                var manager = ApplicationStateManager.Services.BeaconManager;
                if (manager != _subscribedBeaconManager)
                {
                    _subscribedBeaconManager = manager;
                    manager.BeaconsFound += beacons => _manager.Notify<List<BeaconData>>(StateKind.BeaconUpdate, beacons);
                }

                return manager;
            }
        }

        public void StartTracking()
        {
            var manager = beaconManager;
            if (!manager.IsTracking)
            {
                manager.BeaconTrakingStart();
            }

            if (_manager.Holder.CurrentBeaconTracking != BeaconTracking.On)
            {
                _manager.Holder.Set(BeaconTracking.On);
                _manager.Notify(StateKind.BeaconTrackingStarted);
            }
        }

        public void StopTracking(bool stopIfAlarm = true)
        {
            // Returns without stopping when asked to spare a fired alarm, while the monitor runs,
            // or while scanning is continuous. The default stopIfAlarm true stops tracking during
            // an alarm too.
            if ((!stopIfAlarm && EventHelper.IsFired) || _isMonitorRunning || isContinuousScanning)
            {
                return;
            }

            stop();
        }

        /// <summary>
        /// Skips every guard and is used after the guards have passed or for a forced restart. The
        /// stop is always sent to the beacon manager; the state changes only if tracking was on.
        /// </summary>
        private void stop()
        {
            beaconManager.BeaconTrakingStop();
            if (_manager.Holder.CurrentBeaconTracking != BeaconTracking.Off)
            {
                _manager.Holder.Set(BeaconTracking.Off);
                _manager.Notify(StateKind.BeaconTrackingStopped);
            }
        }

        public void StartBeaconMonitor()
        {
            _isMonitorRunning = true;
            StartTracking();
        }

        public void StoptBeaconMonitor()
        {
            _isMonitorRunning = false;
            // Passes false, so a fired alarm keeps tracking after the monitor ends.
            StopTracking(false);
        }

        public void CheckContinuousScanningState(bool withRestart)
        {
            // When scanning is not continuous this is a guarded stop, so the monitor or an alarm
            // can still keep tracking on.
            if (!isContinuousScanning)
            {
                StopTracking(false);
                return;
            }

            if (withRestart)
            {
                // A restart stops without the guards, even while the monitor runs, and tracking
                // starts again below.
                stop();
            }

            StartTracking();
        }
    }
}
